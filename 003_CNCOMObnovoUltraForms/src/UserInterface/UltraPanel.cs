/*
 * Shows a print template as a sheet with millimetre rulers, an optional background image and
 * positioned labels, and lets the user select a label by clicking or by name. ruleRate is set from
 * the screen DPI in ComputeLayout. It turns the sheet's millimetre size into the control's pixel
 * size and turns click pixels back into millimetres. OnPaint switches to millimetre units, draws
 * the rulers, then shifts the origin by designWidth so the sheet, the background and the labels
 * drawn by DrawContent sit inside the ruler margin. Each selection or font change is reported
 * through OnLabelSelected, with the label or the panel as sender.
 */
using System;
using System.Collections.Specialized;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Runtime.InteropServices;
using CN.COM.Obnovo.UltraForms.Entities;
using System.IO;

namespace CN.COM.Obnovo.UltraForms.UserInterface
{
    public class UltraPanel : Panel
    {
        private Size imageSize;
        private Point screendpi;
        /// <summary>
        /// Ruler margin in millimetres along the top and left edges. It is added to the sheet size
        /// when sizing the control and subtracted from click positions.
        /// </summary>
        private const int designWidth = 6;

        /// <summary>
        /// Labels keyed by name. The dictionary is created by the first AddLabel and is null before
        /// that and after ResetLabels.
        /// </summary>
        private HybridDictionary _labels;
        /// <summary>
        /// Raw background image bytes; when present, OnPaint decodes these instead of loading the
        /// file named by Image.
        /// </summary>
        private byte[] _images = null;
        private bool selected = false;
        /// <summary>
        /// Pixels per millimetre: the control size is millimetres times this value, and click
        /// positions are divided by it. It starts at 3.78, and ComputeLayout changes it to 567/120
        /// (about 4.725) only when the horizontal DPI is exactly 120.
        /// </summary>
        private float ruleRate = 378f / 100;
        /// <summary>
        /// 模板图片数据
        /// </summary>
        public byte[] Images
        {
            get { return _images; }
            set { _images = value; }
        }
        /// <summary>
        /// 标签项目集合
        /// </summary>
        public HybridDictionary Labels
        {
            get { return _labels; }
            set { _labels = value; }
        }
        /// <summary>
        /// 初始化面板对象
        /// </summary>
        public UltraPanel()
        {
            this.imageSize = Size.Empty;
            this.screendpi = Point.Empty;
            this.Size = new Size(100, 100);

            // Opaque keeps the base class from painting a background, which OnPaint's grey fill
            // covers. With ResizeRedraw off, a resize alone does not repaint, so the PWidth and
            // PHeight setters invalidate explicitly.
            this.SetStyle(ControlStyles.ResizeRedraw, false);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.Opaque, true);
            // ComputeLayout reads Handle, which forces the window handle to be created inside the
            // constructor.
            ComputeLayout();//计算窗体
        }

        #region 添加Label
        /// <summary>
        /// 添加标签控件
        /// </summary>
        /// <param name="name">控件名称</param>
        /// <param name="value">控件内容</param>
        /// <param name="x">位于横坐标X</param>
        /// <param name="y">位于坐标Y</param>
        /// <param name="width">控件宽度</param>
        /// <param name="height">控件高度</param>
        public void AddLabel(string name, string value, int x, int y, int width, int height)
        {
            UltraLabel label = new UltraLabel(name, value, x, y, width, height, null);
            AddLabel(label);
        }
        /// <summary>
        /// 添加标签控件
        /// </summary>
        /// <param name="label">标签控件对象</param>
        public void AddLabel(UltraLabel label)
        {
            if (this._labels == null)
            {
                this._labels = new HybridDictionary();
            }
            // HybridDictionary.Add throws if a label with the same Name is already stored, and
            // also throws for a null Name.
            this._labels.Add(label.Name, label);
        }
        #endregion

        private void ComputeLayout()
        {
            // Only the horizontal DPI decides ruleRate, and the same rate is then used for both
            // axes. Any DPI other than 120 keeps the current rate.
            Graphics g = Graphics.FromHwndInternal(Handle);
            this.screendpi = new Point((int)g.DpiX, (int)g.DpiY);
            IntPtr hdc = g.GetHdc();
            if (screendpi.X == 120)
            {
                this.ruleRate = (float)567 / 120;
            }
            g.ReleaseHdcInternal(hdc);
            g.Dispose();
        }

        private static Point PhysicalToPixels(Point physical, Point dpi)
        {
            return new Point(PhysicalToPixels(physical.X, dpi.X), PhysicalToPixels(physical.Y, dpi.Y));
        }

        private static Size PhysicalToPixels(Size physicalSize, Point dpi)
        {
            return new Size(PhysicalToPixels(physicalSize.Width, dpi.X), PhysicalToPixels(physicalSize.Height, dpi.Y));
        }

        /// <summary>
        /// Multiplies by dpi, divides by 100 and truncates: 250 at dpi 96 gives 240.
        /// </summary>
        private static int PhysicalToPixels(int physicalSize, int dpi)
        {
            return (int)((physicalSize * dpi) / 100.0);
        }

        private static Point PixelsToPhysical(Point pixels, Point dpi)
        {
            return new Point(PixelsToPhysical(pixels.X, dpi.X), PixelsToPhysical(pixels.Y, dpi.Y));
        }

        private static Size PixelsToPhysical(Size pixels, Point dpi)
        {
            return new Size(PixelsToPhysical(pixels.Width, dpi.X), PixelsToPhysical(pixels.Height, dpi.Y));
        }

        /// <summary>
        /// Reverse of PhysicalToPixels, also truncating: 241 pixels at dpi 96 gives 251.04, cut to
        /// 251.
        /// </summary>
        private static int PixelsToPhysical(int pixels, int dpi)
        {
            return (int)((pixels * 100.0) / dpi);
        }

        //标签选择事件
        private EventHandler h;
        /// <summary>
        /// 标签控件选择事件
        /// </summary>
        public event EventHandler OnLabelSelected
        {
            add { this.h += value; }
            remove { this.h -= value; }
        }

        //鼠标点击事件
        protected override void OnMouseClick(MouseEventArgs e)
        {
            bool flag = false;
            // Blocks the UI thread for 200 ms before hit testing.
            Thread.Sleep(200);
            if (this._labels != null)
            {
                foreach (object obj in this._labels.Values)
                {
                    UltraLabel label = (UltraLabel)obj;
                    // Every label is cleared first, so only labels under the click end up
                    // selected. Overlapping labels can all be selected, and each one raises the
                    // event.
                    label.Selected = false;
                    // Converts the click to sheet millimetres: divide by ruleRate, then remove the
                    // margin. At 3.78, e.X = 100 gives 100 / 3.78 - 6 = 20.46, which
                    // Convert.ToInt32 rounds to 20.
                    if (label.CheckPoint(Convert.ToInt32(e.X / ruleRate - designWidth), Convert.ToInt32(e.Y / ruleRate - designWidth)))
                    {
                        label.Selected = true;
                        flag = true;
                        if (this.h != null)
                        {
                            this.h(label, new EventArgs()); 
                        }
                    }
                }
            }
            // A click that misses every label, including a click on a ruler, selects the sheet and
            // reports the panel itself.
            if (!flag)
            {
                this.selected = true;
                if (this.h != null)
                {
                    this.h(this, new EventArgs());
                }
            }
            else
            {
                this.selected = false ;
            }
            this.Invalidate();
            base.OnMouseClick(e);
        }
        //重绘模板画面
        protected override void OnPaint(PaintEventArgs pe)
        {
            //画刻度区域
            pe.Graphics.FillRectangle(Brushes.Gainsboro, 0, 0, this.Width, this.Height);
            // From here on, coordinates are millimetres, which is why the grey fill above still
            // uses the pixel Width and Height.
            pe.Graphics.PageUnit = GraphicsUnit.Millimeter;
            // DrawRuleBorder ends with ResetTransform, so the margin translation has to come after
            // this call or it would be wiped out.
            DrawRuleBorder(pe.Graphics);
            //画刻度
            pe.Graphics.TranslateTransform(designWidth, designWidth);

            pe.Graphics.FillRectangle(Brushes.White, 0, 0, pWidth, pHeight);
            //标签画面
            if (!string.IsNullOrEmpty(image))
            {
                Image backImage;
                // The bytes are used only when Image is also non-empty. The file under images/
                // next to the executable is read only when no bytes are set.
                if (_images != null)
                {
                    MemoryStream ms = new MemoryStream();
                    try
                    {
                        ms.Write(_images, 0, _images.Length);
                        ms.Position = 0;
                        // Copied while the stream is open, so the image outlives the stream.
                        using (Image stored = System.Drawing.Image.FromStream(ms))
                            backImage = new Bitmap(stored);
                    }
                    finally
                    {
                        if (ms != null)
                            ms.Dispose();
                    }
                }
                else
                {
                    string filePath = Path.Combine(System.Windows.Forms.Application.StartupPath, "images/" + image);
                    backImage = new Bitmap(filePath);
                }
                // The background is stretched over the whole sheet whatever its own size. It is
                // disposed at once because it is decoded again on every paint.
                pe.Graphics.DrawImage(backImage, 0, 0, pWidth, pHeight);
                backImage.Dispose();
            }

            if (this.selected)
            {
                pe.Graphics.DrawRectangle(Pens.Blue, 0, 0, pWidth, pHeight);
            }
            else
            {
                pe.Graphics.DrawRectangle(Pens.LightSlateGray, 0, 0, pWidth, pHeight);
            }
            DrawContent(pe.Graphics);
            base.OnPaint(pe);
        }

        /// <summary>
        /// Draws each label's border and then its text or image, in the millimetre, margin-shifted
        /// frame that OnPaint has set up.
        /// </summary>
        protected virtual void DrawContent(System.Drawing.Graphics g)
        {
            if (this._labels != null)
            {
                // Both pens are 0.2 wide in page units, which here means 0.2 mm.
                Pen p1 = new Pen(Color.LightGray, 0.2f);
                p1.DashStyle = DashStyle.Dot;
                Pen p = new Pen(Color.Blue, 0.2f);
                foreach (object obj in this._labels.Values)
                {
                    UltraLabel label = (UltraLabel)obj;
                    // Image labels are drawn in a frame rotated by -20 degrees about the sheet
                    // origin. The RotateTransform(20f) after the image is drawn restores the frame
                    // for the next label.
                    if (label.UltraType.Equals("image"))
                        g.RotateTransform(-20f);
                    if (label.Selected)//标签是否选择
                    {
                        g.DrawRectangle(p, label.Location.X, label.Location.Y, label.Width, label.Height);
                    }
                    else
                    {
                        //输出标签边框
                        g.DrawRectangle(p1, label.Location.X, label.Location.Y, label.Width, label.Height);
                    }
                    if (label.UltraType.Equals("normal"))
                    {
                        // The 0.5 mm offset keeps the text inside the label's border.
                        // Filled as a path of the font's size in millimetres: libgdiplus's DrawString ignores
                        // the millimetre page unit (it draws nothing into a rectangle), its paths follow it.
                        GraphicsPath text = new GraphicsPath();
                        // Converts the font size from points to millimetres: the 12-point default
                        // gives 12 × 25.4 / 72 ≈ 4.23 mm.
                        text.AddString(label.Value, label.Font.FontFamily, (int)label.Font.Style, label.Font.SizeInPoints * 25.4f / 72,
                            new PointF(label.Location.X + 0.5f, label.Location.Y + 0.5f), StringFormat.GenericDefault);
                        g.FillPath(Brushes.Black, text);
                    }
                    else if (label.UltraType.Equals("image"))
                    {
                        // For an image label, Value is a file name under schema/. The bitmap is
                        // loaded and disposed on every paint and is not scaled to the label's
                        // Width and Height.
                        string path = Path.Combine(System.Windows.Forms.Application.StartupPath, "schema/" + label.Value);
                        Image image = new Bitmap(path);
                        g.DrawImage(image, label.Location.X + 0.5f, label.Location.Y + 0.5f);
                        image.Dispose();
                        g.RotateTransform(20f);
                    }
                }
                p1.Dispose();
                p.Dispose();
            }
        }
        //画刻度
        protected virtual void DrawRuleBorder(Graphics g)
        {
            // Numbers mark every 10 mm and show centimetres, and each has a tick from 4.5 mm to
            // the 6 mm margin.
            Pen p = new Pen(Color.Black, 0.2f);
            Font f = new Font(FontFamily.GenericMonospace, 7);
            StringFormat format = new StringFormat();
            format.FormatFlags = StringFormatFlags.DirectionVertical;
            //横向
            g.TranslateTransform(designWidth, 0);
            // The top ruler is shifted by the margin so that 0 lines up with the sheet's left
            // edge. Because i starts at 10 and steps by 10, every pass writes i / 10, so 30 mm
            // reads 3.
            for (int i = 10; i < pWidth; i += 10)
            {
                if (i % 10 == 0)
                {//输出刻度尺数字
                    // A path, as the labels' text in DrawContent: libgdiplus's DrawString ignores the millimetre unit.
                    GraphicsPath digits = new GraphicsPath();
                    digits.AddString((i / 10).ToString(), f.FontFamily, (int)f.Style, f.SizeInPoints * 25.4f / 72, new PointF(i - 1, 1), StringFormat.GenericDefault);
                    g.FillPath(Brushes.Black, digits);
                    //输出刻度尺标线
                    g.DrawLine(p, i, 4.5f, i, 6);
                }
            }
            //竖向
            g.ResetTransform();
            g.TranslateTransform(0, designWidth);
            // The side ruler steps one millimetre at a time, and only multiples of 10 get a number
            // and a tick.
            for (int i = 1; i < pHeight; i += 1)
            {
                if (i % 10 == 0)
                {//输出刻度尺数字
                    GraphicsPath digits = new GraphicsPath();
                    digits.AddString((i / 10).ToString(), f.FontFamily, (int)f.Style, f.SizeInPoints * 25.4f / 72, new PointF(1, i - 1), format);
                    g.FillPath(Brushes.Black, digits);
                    //输出刻度尺标线
                    g.DrawLine(p, 4.5f, i, 6, i);
                }
            }
            g.ResetTransform();
            p.Dispose();
            f.Dispose();
            format.Dispose();
        }
        /// <summary>
        /// 设置标签控件的尺寸
        /// </summary>
        /// <param name="name">控件名</param>
        /// <param name="x">横坐标</param>
        /// <param name="y">纵坐标</param>
        /// <param name="width">控件宽度</param>
        /// <param name="height">控件高度</param>
        public virtual void SetLabelSize(string name, int x, int y, int width, int height)
        {
            // The template's own name resizes the sheet and ignores x and y. Any other stored name
            // moves that label and sets its width, leaving its height as it was. An unknown name
            // changes nothing but still repaints.
            if (name.Equals(ultraName))
            {
                PWidth = width;
                PHeight = height;
            }
            else if (this._labels != null && this._labels.Contains(name))
            {
                UltraLabel label = (UltraLabel)this._labels[name];
                label.Location = new Point(x, y);
                label.Width = width;
            }
            this.Invalidate();
        }

        /// <summary>
        /// 设置标签控件Font文字格式
        /// </summary>
        /// <param name="name">控件名</param>
        /// <param name="newFont">文字格式</param>
        public virtual void SetLabelFont(string name, Font newFont)
        {
            // After the font change, the label is reported through OnLabelSelected as sender, the
            // same way a selection is.
            if (this._labels.Contains(name))
            {
                UltraLabel label = (UltraLabel)this._labels[name];
                label.Font = newFont;
                if (this.h != null)
                {
                    this.h(label, new EventArgs());
                }
                this.Invalidate();
            }
        }

        /// <summary>
        /// 获取指定标签的Font(文字格式)
        /// </summary>
        /// <param name="name">标签控件名称</param>
        /// <returns>Font</returns>
        public virtual Font GetLabelFont(string name)
        {
            if (this._labels.Contains(name))
            {
                UltraLabel label = (UltraLabel)this._labels[name];
                // A label with no font of its own returns UltraLabel's default font; null is
                // returned only for a name that is not stored.
                return label.Font;
            }
            return null;
        }
        /// <summary>
        /// 设置当前控件
        /// </summary>
        /// <param name="name"></param>
        public virtual void SetSelectedLabel(string name)
        {
            // Uses the same selection rules as a click but matches by Name instead of position: a
            // name that matches no label selects the sheet and reports the panel.
            bool flag = false;
            if (this._labels != null)
            {
                foreach (object obj in this._labels.Values)
                {
                    UltraLabel label = (UltraLabel)obj;
                    //设置此元素为非焦点
                    label.Selected = false;
                    //判断名称看这是不是点击模板区域
                    if (label.Name.Equals(name))
                    {
                        label.Selected = true;
                        flag = true;
                        if (this.h != null)
                        {
                            this.h(label, new EventArgs());
                        }
                    }
                }
            }
            if (!flag)
            {
                this.selected = true;
                if (this.h != null)
                {
                    this.h(this, new EventArgs());
                }
            }
            else
            {
                this.selected = false;
            }
            this.Invalidate();
        }
        /// <summary>
        /// 重置画面
        /// </summary>
        public virtual void ResetLabels()
        {
            // Image, the background file name, is kept, so once the bytes are cleared the next
            // paint loads the file under images/. No repaint is requested here.
            this.Labels = null;
            this._images = null;
        }
        /// <summary>
        /// 模板图片
        /// </summary>
        public string Image
        {
            get { return image; }
            set { image = value; }
        }

        private string image;
        private string ultraName;
        /// <summary>
        /// 模板的名称
        /// </summary>
        public string UltraName
        {
            get { return ultraName; }
            set { ultraName = value; }
        }

        /// <summary>
        /// 选择按钮
        /// </summary>
        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }

        //图纸大小
        private Size pSize;
        /// <summary>
        /// 图纸大小
        /// </summary>
        public Size PSize
        {
            get { return pSize; }
            // Setting this only re-reads the DPI; the control's size still follows PWidth and
            // PHeight.
            set 
            { 
                pSize = value;
                ComputeLayout();//重新计算面板
            }
        }
        //图纸宽度
        private int pWidth;
        /// <summary>
        /// 图纸宽度，单位mm
        /// </summary>
        public int PWidth
        {
            get { return pWidth; }
            set 
            { 
                pWidth = value;
                // The control width covers the margin plus the sheet: a 100 mm sheet gives (100 +
                // 6) × 3.78 = 400.68, truncated to 400 pixels.
                this.Width = (int)((pWidth + designWidth) * this.ruleRate);
                this.Invalidate();
            }
        }
        //图纸高度
        private int pHeight;
        /// <summary>
        /// 图纸的高度，单位mm
        /// </summary>
        public int PHeight
        {
            get { return pHeight; }
            set 
            { 
                pHeight = value;
                // A later change to ruleRate does not resize the control until this is set again.
                this.Height = (int)((pHeight + designWidth) * this.ruleRate);
                this.Invalidate();
            }
        }
    }
}
