/*
 * Numeric text box. When IsDecimal is true, KeyPress limits typing to digits, one dot, backspace
 * and a leading minus, and Leave parses the text into Value, checks the Min/Max range and raises
 * OnValueChanged. Setting Value always rewrites the text using Format. With IsDecimal false, both
 * handlers do nothing and the box acts as a plain text box.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace CN.COM.Obnovo.UltraForms.UserInterface
{
    public class UltralEditor : TextBox
    {
        private bool _isDecimal;
        
        /// <summary>
        /// Format string for the shown text. With the default "0.0", the value 2.345 is shown as
        /// "2.3".
        /// </summary>
        private string _format = "0.0";
        private double _value = 0;
        public event EventHandler OnValueChanged;
        /// <summary>
        /// The range check applies only when at least one bound is nonzero; with both at zero, any
        /// value is accepted.
        /// </summary>
        private double _minValue;
        private double _maxValue;

        public double MaxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; }
        }
        
        public double MinValue
        {
            get { return _minValue; }
            set { _minValue = value; }
        }

        /// <summary>
        /// The setter rewrites Text but does not raise OnValueChanged.
        /// </summary>
        public double Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
                this.Text = _value.ToString(_format);
            }
        }

        public string Format
        {
            get
            {
                return _format;
            }
            set
            {
                _format = value;
            }
        }

        public bool IsDecimal
        {
            get 
            {
                return _isDecimal; 
            }
            set 
            {
                _isDecimal = value;
            }
        }
                
        public UltralEditor()
        {
            this.KeyPress += new KeyPressEventHandler(UltralEditor_KeyPress);
            this.TextChanged += new EventHandler(UltralEditor_TextChanged);
            this.Leave += new EventHandler(UltralEditor_Leave);
            
        }

        void UltralEditor_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Empty text counts as 0. Text that cannot be parsed reports the exception message and
        /// keeps the old Value. When the new value equals Value, nothing else happens and the text
        /// is not reformatted.
        /// </summary>
        void UltralEditor_Leave(object sender, EventArgs e)
        {
            double newVal;
            if (IsDecimal)
            {
                if (this.Text.Trim() != "")
                {
                    try
                    {
                        newVal = Convert.ToDouble(this.Text);
                    }
                    catch (Exception ex)
                    {
                        IUltraUIService uis = (IUltraUIService)CN.COM.Obnovo.UltraForms.Application.UltraApplication.Current.ServiceProvider.GetService(typeof(IUltraUIService));
                        uis.ReportError(ex.Message, "", false);
                        newVal = Value;
                    }
                }
                else
                {
                    newVal = 0;
                }

                if (_value != newVal)
                {
                    if (_minValue != 0 || _maxValue != 0)
                    {
                        // An out-of-range value restores the old text, reports an error and takes
                        // focus back. The error names the label found by swapping "txt" for "lbl"
                        // in this control's Name, so txtPrice is reported through lblPrice.
                        if ((newVal < _minValue) || (newVal > _maxValue))
                        {
                            IUltraUIService uis = (IUltraUIService)CN.COM.Obnovo.UltraForms.Application.UltraApplication.Current.ServiceProvider.GetService(typeof(IUltraUIService));
                            CN.COM.Obnovo.UltraForms.Application.IResourcesService rs = (CN.COM.Obnovo.UltraForms.Application.IResourcesService)CN.COM.Obnovo.UltraForms.Application.UltraApplication.Current.ServiceProvider.GetService(typeof(CN.COM.Obnovo.UltraForms.Application.IResourcesService));
                            uis.ReportError(rs.GetStringFormat("Validation_MinMax",
                                rs.GetString(this.Name.Replace("txt", "lbl")), MinValue.ToString(_format), MaxValue.ToString(_format)),
                                    "", true);
                            this.Text = _value.ToString(_format);
                            this.Focus();
                            return;
                        }
                    }
                    _value = newVal;
                    if (OnValueChanged != null)
                    {
                        OnValueChanged(this, new EventArgs());
                    }
                    this.Text = _value.ToString(_format);
                }
            }
        }

        void UltralEditor_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (IsDecimal)
            {
                MaskDecimal(e);
            }
        }

        /// <summary>
        /// Lets the four listed control characters through as typed. Digits, dot, backspace and
        /// minus are handled below, and every other key is swallowed.
        /// </summary>
        private void MaskDecimal(KeyPressEventArgs e)
        {
            if ((e.KeyChar == (char)3) ||
                       (e.KeyChar == (char)22) ||
                       (e.KeyChar == (char)24) ||
                       (e.KeyChar == (char)26))
            {
                e.Handled = false;
            }
            else if (char.IsDigit(e.KeyChar) || e.KeyChar == '.' || e.KeyChar == '\b' || e.KeyChar == '-')
            {
                string txObj = this.Text;
                //如果key是. 并且arr中已经含有.了，那么则不处理
                if (e.KeyChar == '.')
                {
                    int index = txObj.IndexOf('.', 0);
                    if (index >= 0)
                    {
                        e.Handled = true;
                        return;
                    }
                }

                //判断文本框当中的值是否被选择
                if (this.SelectionLength == this.Text.Length)
                {
                    if (e.KeyChar != (char)22)
                        this.Text = null;
                }
                else
                {
                    // A partial selection, or a cursor strictly inside the text, is edited here
                    // and the key consumed. Minus skips this step, so it only reaches the
                    // leading-sign check below.
                    if (e.KeyChar != '-' && ReplaceSelectionOrInsert(e, this.Text.Length)) return;//如果是替换或者插入则直接返回
                }

                e.Handled = false;
                // The check uses the text after a whole selection is cleared, so a minus sign is
                // accepted only in an empty or wholly selected box.
                if (e.KeyChar == '-' && this.Text.Length > 0)
                { //表示不是在开始添加负数的。
                    e.Handled = true;
                }
            }
            else
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Applies the key by hand and returns true when text is selected or the cursor is strictly
        /// inside the text. With no selection at the start or end it returns false and leaves the
        /// default handling. Example: "12.5" with the cursor at 2 and key '3' gives "123.5" with
        /// the cursor at 3; backspace instead gives "1.5" with the cursor at 1.
        /// </summary>
        private bool ReplaceSelectionOrInsert(KeyPressEventArgs e, int len)
        {
            int start = this.SelectionStart;
            int length = this.SelectionLength;
            //如果有选择字符则替换选择的字符
            if (length > 0)
            {
                string str = this.Text.Remove(start, length);
                this.Text = e.KeyChar == '\b' ? str : str.Insert(start, e.KeyChar.ToString());
                e.Handled = true;
                //选中光标后的字符
                this.SelectionStart = e.KeyChar == '\b' ? start : start + 1;
                return true;
            }
            else
            {
                //如果没有选择并且不是第一次光标在中间输入则在该位置出入相应的字符
                if (length == 0 && this.SelectionStart > 0 && this.SelectionStart < len)
                {
                    string str = this.Text;
                    if (e.KeyChar == '\b')
                    {
                        this.Text = str.Remove(start - 1, 1);
                        this.SelectionStart = start - 1;
                    }
                    else
                    {
                        this.Text = str.Insert(start, e.KeyChar.ToString());
                        this.SelectionStart = start + 1;
                    }
                    e.Handled = true;
                    return true;
                }
                else
                    return false;
            }
        }
    }
}
