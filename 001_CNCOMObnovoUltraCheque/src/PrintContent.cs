/*
 * Edits, saves and prints cheque contents for a single format info, which Initialize loads from
 * its parameter before any list or record work. GoToRecord loads a stored Content by row number
 * and spreads its coded fields over the controls. SaveContent packs the controls back into a
 * Content, including an XML built by GenerateFormatXml from the selected format's layout. Print
 * saves first, then passes that XML to a print form, and each print to the printer writes a
 * ContentLog. _formatInfo, _defaultFormat and _currentContent are the state these methods share.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using static CN.COM.Obnovo.DataBase.AppProvider;
using CN.COM.Obnovo.DataBase.Entities;
using CN.COM.Obnovo.UltraForms.UserInterface;
using CN.COM.Obnovo.UltraForms.Security;
using CN.COM.Obnovo.UltraForms.Application;
using CN.COM.Obnovo.UltraCheque.Common;
using CN.COM.Obnovo.DataBase;
using CN.COM.Obnovo.Common;
using System.IO;
using System.Globalization;

namespace CN.COM.Obnovo.UltraCheque
{
    /// <summary>
    /// Record form for cheque contents; the base form drives navigation and the toolbar commands
    /// handled here.
    /// </summary>
    public class PrintContent : UltraBaseForm
    {


        public PrintContent()
        {
            // Toolbar buttons are registered before InitializeComponent builds the controls.
            AddToolButtons(new string[] { EditType.Back,
                                              EditType.Next,
                                              EditType.Search,
                                              EditType.New,
                                              EditType.Edit,
                                              EditType.Save,
                                              EditType.Delete,
                                              EditType.Print });
            InitializeComponent();
        }

        private void SaveContent()
        {
            // The two check boxes are packed into one code: crossed only gives "1", or order only
            // gives "2", both give "3", neither gives "". GoToRecord decodes the same values.
            string crossed = "";
            if (chkCrossed.Checked == true && chkOrOrder.Checked == true)
            {
                crossed = "3";
            }
            else if (chkCrossed.Checked == true && chkOrOrder.Checked == false)
            {
                crossed = "1";
            }
            else if (chkCrossed.Checked == false && chkOrOrder.Checked == true)
            {
                crossed = "2";
            }

            // An unchecked date is stored as an empty string, and GoToRecord reads that as "no
            // date".
            string date = "";
            if (chkDate.Checked == true)
            {
                date = this.dtpDate.Value.ToString(Globals.GetDateFormat());
            }
            // New mode creates a fresh Guid id and ties the record to this format info and the
            // current company.
            if (FormMode == EditType.New)
            {
                _currentContent = new Content(Guid.NewGuid().ToString(), this._formatInfo.FormatInfoId,
                                      CN.COM.Obnovo.DataBase.AppProvider.System.CurrentCompany.CompanyId, this.cbbFormat.SelectedValue.ToString(),
                                      this.ccbPay.SelectedValue.ToString(), date, this.rdoChinese.Checked == true ? "1" : "0", crossed,
                                      Convert.ToDouble(this.txtHK.Text), this.GenerateFormatXml(),
                                      this.txtCode.Text, cbbCategory.Text, txtRemark.Text);
                Contents.InsertContent(_currentContent, UltraSecurityContext.Current.CurrentUser.UserID);
            }
            else
            {
                // The loaded record's ContentId, FormatInfoId and CompanyId are reused so the
                // update hits the same row. _currentContent is replaced only after SaveContent
                // returns.
                Content ct = new Content(_currentContent.ContentId, _currentContent.FormatInfoId,
                                      _currentContent.CompanyId, this.cbbFormat.SelectedValue.ToString(),
                                      this.ccbPay.SelectedValue.ToString(), date, this.rdoChinese.Checked == true ? "1" : "0", crossed,
                                      Convert.ToDouble(this.txtHK.Text), this.GenerateFormatXml(),
                                      this.txtCode.Text, cbbCategory.Text, txtRemark.Text);
                Contents.SaveContent(ct, UltraSecurityContext.Current.CurrentUser.UserID);
                _currentContent = ct;
            }
        }

        /// <summary>
        /// Runs this form's own handling for each command first, then the base handling. New
        /// focuses the code box only after the base call returns.
        /// </summary>
        protected override void OnCommand(string commandName)
        {
            if (commandName.Equals(EditType.Save))
            {
                SaveContent();
            }
            if (commandName.Equals(EditType.New))
            {
                this.rdoChinese.Checked = true;
                // A content code can only be generated once a format is selected, because the
                // format id is part of the lookup.
                if (this.cbbFormat.SelectedValue != null)
                {
                    this.txtCode.Text = Contents.GenerateMaxContentCode(_formatInfo.FormatInfoId, cbbFormat.SelectedValue.ToString());
                }
            }
            if (commandName.Equals(EditType.Search))
            {
                // The search dialog returns a content id. That id is turned into a row number so
                // the base record pointer and the shown record move together.
                ContentSearch frm = new ContentSearch(_formatInfo);
                frm.IsFormatCode = true;
                IFormManager catchForm = (IFormManager)this.GetService(typeof(IFormManager));

                if (DialogResult.OK == catchForm.ShowDialog(frm))
                {
                    int rowNum = Contents.GetRowNumByContentId(frm.SelectedContentId, this._formatInfo.FormatInfoId);
                    this.CurrentRecordNum = rowNum;
                    this.GoToRecord(rowNum);
                }

            }
            if (commandName.Equals(EditType.Print))
            {
                // Saving before printing makes the print form get the XML of what is on screen
                // now, not the last stored version.
                this.SaveContent();
                PrintForm pf = new PrintForm(_formatInfo.FormatInfoId,_currentContent.ContentXml);
                // Only prints sent to the printer are logged, through this handler.
                pf.OnPrintToPrinter += new EventHandler(pf_OnPrintToPrinter);
                IFormManager manager = (IFormManager)this.GetService(typeof(IFormManager));
                manager.ShowPrintForm(pf);
            }
            base.OnCommand(commandName);
            if (commandName.Equals(EditType.New))
                this.txtCode.Focus();
        }

        /// <summary>
        /// 打印事件处理,记录打印记录
        /// </summary>
        void pf_OnPrintToPrinter(object sender, EventArgs e)
        {
            // Copies the current content's ids, code, XML, category and remark into a log entry,
            // with -1 as the first argument and the user id and local time of the print.
            ContentLog cl = new ContentLog(-1, CN.COM.Obnovo.DataBase.AppProvider.System.CurrentCompany.CompanyId, _currentContent.ContentId,
                                       _formatInfo.FormatInfoId, _currentContent.FormatId, _currentContent.ContentCode,
                                       _currentContent.ContentXml, _currentContent.Category, _currentContent.Remark,
                                       UltraSecurityContext.Current.CurrentUser.UserID, DateTime.Now);
            Contents.InsertContentLog(cl);
        }


        /// <summary>
        /// Fills the selected format's layout with the form values and returns it as XML. The
        /// payee, date, dollar, amount, acPayee and bearer tables must each have at least one row,
        /// or Rows[0] throws. Remark is filled only when present.
        /// </summary>
        private string GenerateFormatXml()
        {
            DataSet ds = new DataSet();
            // Clone copies only the schema of _defaultFormat, so the rows come just from the
            // selected format's FormatXml read below.
            ds =  this._defaultFormat.Clone();
            Format f = Formats.GetFormatById(cbbFormat.SelectedValue.ToString());
            using (StringReader sr = new StringReader(f.FormatXml))
            {
                ds.ReadXml(sr);
            }
            // The cast needs the selected payee item to be a Payee, which BuildList and
            // ValidationRecord arrange.
            ds.Tables["payee"].Rows[0]["value"] = ((Payee)ccbPay.SelectedItem).Company;
            string dateMask = (string)Globals.GetRowValue(ds.Tables["date"].Rows[0], "mask");
            CultureInfo ci = new CultureInfo("en-US");
            if (chkDate.Checked)
            {
                // An en-US culture keeps month and day names in English whatever the machine
                // culture is. A mask in the format row overrides the default date format.
                ds.Tables["date"].Rows[0]["value"] = string.IsNullOrEmpty(dateMask) ? this.dtpDate.Value.ToString(Globals.GetDateFormat(), ci.DateTimeFormat) : this.dtpDate.Value.ToString(dateMask, ci.DateTimeFormat);
            }
            else
            {
                ds.Tables["date"].Rows[0]["value"] = "";
            }
            if (ds.Tables.Contains("remark") && ds.Tables["remark"].Rows.Count > 0)
                ds.Tables["remark"].Rows[0]["value"] = txtRemark.Text;
            // The words text is copied as shown. It is set by the amount and language handlers
            // below.
            ds.Tables["dollar"].Rows[0]["value"] = txtDollars.Text;
            string amountMask = (string)Globals.GetRowValue(ds.Tables["amount"].Rows[0], "mask");
            // With no mask the amount gets grouping and two decimals: 1234.5 becomes "1,234.50",
            // and 0.5 becomes ".50" because '#' drops the leading zero.
            ds.Tables["amount"].Rows[0]["value"] = string.IsNullOrEmpty(amountMask) ? Convert.ToDouble(txtHK.Text).ToString("##,###.00") : Convert.ToDouble(txtHK.Text).ToString(amountMask);

            if (this.chkCrossed.Checked)
            {
                // Crossing stores an image file name in the acPayee row; the bearer row below gets
                // a fixed text instead.
                ds.Tables["acPayee"].Rows[0]["value"] = "acPayee.png";
            }
            else
            {
                ds.Tables["acPayee"].Rows[0]["value"] = "";
            }
            if (this.chkOrOrder.Checked)
            {
                ds.Tables["bearer"].Rows[0]["value"] = "XXXXXX";
            }
            else
            {
                ds.Tables["bearer"].Rows[0]["value"] = "";
            }
            // Accepting changes before GetXml leaves no pending row states on the DataSet.
            ds.AcceptChanges();
            return ds.GetXml();
        }

        /// <summary>
        /// The parameter is a format info id. An empty or unknown id reports an error and closes
        /// the form without calling base.Initialize.
        /// </summary>
        public override void Initialize(string param)
        {
            if (string.IsNullOrEmpty(param))
            {
                IUltraUIService u = (IUltraUIService)this.GetService(typeof(IUltraUIService));
                u.ReportError(_resourceService.GetString("error_FormParam"), "", false);
                this.Close();
            }
            else
            {
                _formatInfo = Formats.GetFormatInfoById(param);
                if (_formatInfo != null)
                {
                    BuildList();
                    // The schema is loaded after the lists are bound. Every later XML build clones
                    // it.
                    this._defaultFormat = FormCommon.GetSchemaByID(param);
                }
                else
                {
                    IUltraUIService u = (IUltraUIService)this.GetService(typeof(IUltraUIService));
                    u.ReportError(_resourceService.GetString("error_FormParam"), "", false);
                    this.Close();
                    return;
                }
                base.Initialize(param);
            }

        }

        /// <summary>
        /// Rebinds the format, payee and category combos from the database for the current format
        /// info.
        /// </summary>
        private void BuildList()
        {
            List<Format> list = Formats.GetFormatCollection(_formatInfo.FormatInfoId);
            BindingSource bs = new BindingSource();
            bs.DataSource = list;
            cbbFormat.DataSource = bs;
            cbbFormat.DisplayMember = "CodeName";
            cbbFormat.ValueMember = "FormatId";
            List<Payee> payeeList = Payees.GetPayeeCollection();
            // A placeholder payee with id "-1" and an empty company heads the list.
            // ValidationRecord treats it as no selection, and SetControlBlankValue selects it.
            Payee temp = new Payee("-1", "", "", "");
            payeeList.Insert(0, temp);
            BindingSource bs2 = new BindingSource();
            bs2.DataSource = payeeList;
            this.ccbPay.DataSource = bs2;
            this.ccbPay.DisplayMember = "Company";
            this.ccbPay.ValueMember = "PayeeId";
            List<string> cateList = Contents.GetCateoryCollection(_formatInfo.FormatInfoId);
            // An empty first category lets a record have no category; SetControlBlankValue selects
            // it.
            cateList.Insert(0, "");
            BindingSource bs1 = new BindingSource();
            bs1.DataSource = cateList;
            this.cbbCategory.DataSource = bs1;
        }

        #region Windows Form
        private System.Windows.Forms.Label lblChequeCode;
        private System.Windows.Forms.TextBox txtCode;
        private System.Windows.Forms.ComboBox cbbFormat;
        private System.Windows.Forms.Label lblFormat;
        private System.Windows.Forms.Label lblPay;

        private System.Windows.Forms.Label lblCategory;
        private System.Windows.Forms.ComboBox cbbCategory;

        private System.Windows.Forms.Label lblRemark;
        private System.Windows.Forms.TextBox txtRemark;

        private System.Windows.Forms.Label lblDate;
        private System.Windows.Forms.DateTimePicker dtpDate;

        private System.Windows.Forms.Label lblDollars;
        private System.Windows.Forms.TextBox txtDollars;

        private System.Windows.Forms.Label lblHK;
        private CN.COM.Obnovo.UltraForms.UserInterface.UltralEditor txtHK;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton rdoChinese;
        private System.Windows.Forms.RadioButton rdoEnglish;
        private System.Windows.Forms.ComboBox ccbPay;

        /// <summary>
        /// Set by Initialize; its id scopes every Contents and Formats query on this form.
        /// </summary>
        private CN.COM.Obnovo.DataBase.Entities.FormatInfo _formatInfo;


        /// <summary>
        /// Schema-only DataSet loaded in Initialize and cloned by each GenerateFormatXml call.
        /// </summary>
        System.Data.DataSet _defaultFormat;
        private CheckBox chkCrossed;
        private CheckBox chkOrOrder;
        private CheckBox chkDate;
        /// <summary>
        /// Record on screen, set by GoToRecord or SaveContent. It stays null until one of them
        /// runs, yet delete, print and update all read it.
        /// </summary>
        private Content _currentContent;



        /// <summary>
        /// Designer layout. The amount box raises TextChanged to rebuild the words, and the English
        /// radio and date check box wire their own handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblChequeCode = new System.Windows.Forms.Label();
            this.txtCode = new System.Windows.Forms.TextBox();
            this.cbbFormat = new System.Windows.Forms.ComboBox();
            this.lblFormat = new System.Windows.Forms.Label();
            this.lblPay = new System.Windows.Forms.Label();
  
            this.lblCategory = new System.Windows.Forms.Label();
            this.cbbCategory = new System.Windows.Forms.ComboBox();

            this.lblRemark = new System.Windows.Forms.Label();
            this.txtRemark = new System.Windows.Forms.TextBox();

            this.lblDate = new System.Windows.Forms.Label();
            this.dtpDate = new System.Windows.Forms.DateTimePicker();

            this.lblDollars = new System.Windows.Forms.Label();
            this.txtDollars = new System.Windows.Forms.TextBox();

            this.lblHK = new System.Windows.Forms.Label();
            this.txtHK = new CN.COM.Obnovo.UltraForms.UserInterface.UltralEditor();

            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rdoChinese = new System.Windows.Forms.RadioButton();
            this.rdoEnglish = new System.Windows.Forms.RadioButton();
            this.ccbPay = new System.Windows.Forms.ComboBox();
            this.chkCrossed = new System.Windows.Forms.CheckBox();
            this.chkOrOrder = new System.Windows.Forms.CheckBox();
            this.chkDate = new System.Windows.Forms.CheckBox();

            ((System.ComponentModel.ISupportInitialize)(this.BaseErrorProvider)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();



             #region Browse Controls
            // 
            // lblChequeCode
            // 
            this.lblChequeCode.Location = new System.Drawing.Point(230, 296);
            this.lblChequeCode.Name = "lblChequeCode";
            this.lblChequeCode.Size = new System.Drawing.Size(110, 21);
            this.lblChequeCode.TabIndex = 1;
            this.lblChequeCode.Text = "lblChequeCode";

            // 
            // txtCode
            // 
            this.txtCode.Location = new System.Drawing.Point(338, 296);
            this.txtCode.MaxLength = 20;
            this.txtCode.Name = "txtCode";
            this.txtCode.Size = new System.Drawing.Size(172, 21);
            this.txtCode.TabIndex = 1;
            this.txtCode.Validated += new System.EventHandler(this.txtCode_Validated);

            // 
            // cbbFormat
            // 
            this.cbbFormat.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cbbFormat.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cbbFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbFormat.FormattingEnabled = true;
            this.cbbFormat.Location = new System.Drawing.Point(12, 74);
            this.cbbFormat.Name = "cbbFormat";
            this.cbbFormat.Size = new System.Drawing.Size(191, 20);
            this.cbbFormat.TabIndex = 0;
            this.cbbFormat.SelectedValueChanged += new System.EventHandler(this.cbbFormat_SelectedValueChanged);

            // 
            // lblFormat
            // 
            this.lblFormat.BackColor = System.Drawing.Color.Transparent;
            this.lblFormat.Location = new System.Drawing.Point(12, 50);
            this.lblFormat.Name = "lblFormat";
            this.lblFormat.Size = new System.Drawing.Size(191, 21);
            this.lblFormat.TabIndex = 1;
            this.lblFormat.Text = "lblFormat";

            // 
            // lblPay
            // 
            this.lblPay.BackColor = System.Drawing.Color.Transparent;
            this.lblPay.Location = new System.Drawing.Point(232, 99);
            this.lblPay.Name = "lblPay";
            this.lblPay.Size = new System.Drawing.Size(83, 21);
            this.lblPay.TabIndex = 1;
            this.lblPay.Text = "lblPay";

            // 
            // lblCategory
            // 
            this.lblCategory.BackColor = System.Drawing.Color.Transparent;
            this.lblCategory.Location = new System.Drawing.Point(12, 107);
            this.lblCategory.Name = "lblCategory";
            this.lblCategory.Size = new System.Drawing.Size(125, 21);
            this.lblCategory.TabIndex = 1;
            this.lblCategory.Text = "lblCategory";

            // 
            // cbbCategory
            // 
            this.cbbCategory.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cbbCategory.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cbbCategory.FormattingEnabled = true;
            this.cbbCategory.Location = new System.Drawing.Point(14, 131);
            this.cbbCategory.Name = "cbbCategory";
            this.cbbCategory.Size = new System.Drawing.Size(191, 20);
            this.cbbCategory.TabIndex = 5;

            // 
            // lblRemark
            // 
            this.lblRemark.BackColor = System.Drawing.Color.Transparent;
            this.lblRemark.Location = new System.Drawing.Point(12, 160);
            this.lblRemark.Name = "lblRemark";
            this.lblRemark.Size = new System.Drawing.Size(181, 21);
            this.lblRemark.TabIndex = 1;
            this.lblRemark.Text = "lblRemark";

            // 
            // txtRemark
            // 
            this.txtRemark.Location = new System.Drawing.Point(14, 182);
            this.txtRemark.MaxLength = 4000;
            this.txtRemark.Multiline = true;
            this.txtRemark.Name = "txtRemark";
            this.txtRemark.Size = new System.Drawing.Size(191, 135);
            this.txtRemark.TabIndex = 6;
            this.txtRemark.Validated += new System.EventHandler(this.txtCode_Validated);

            // 
            // lblDate
            // 
            this.lblDate.Location = new System.Drawing.Point(458, 46);
            this.lblDate.Name = "lblDate";
            this.lblDate.Size = new System.Drawing.Size(128, 21);
            this.lblDate.TabIndex = 1;
            this.lblDate.Text = "lblDate";

            // 
            // dtpDate
            // 
            this.dtpDate.CustomFormat = "dd/MM/yyyy";
            this.dtpDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpDate.Location = new System.Drawing.Point(552, 41);
            this.dtpDate.Name = "dtpDate";
            this.dtpDate.Size = new System.Drawing.Size(200, 21);
            this.dtpDate.TabIndex = 8;

            // 
            // lblDollars
            // 
            this.lblDollars.BackColor = System.Drawing.Color.Transparent;
            this.lblDollars.Location = new System.Drawing.Point(232, 129);
            this.lblDollars.Name = "lblDollars";
            this.lblDollars.Size = new System.Drawing.Size(83, 21);
            this.lblDollars.TabIndex = 1;
            this.lblDollars.Text = "lblDollars";

            // 
            // txtDollars
            // 
            this.txtDollars.Location = new System.Drawing.Point(316, 126);
            this.txtDollars.MaxLength = 200;
            this.txtDollars.Multiline = true;
            this.txtDollars.Name = "txtDollars";
            this.txtDollars.Size = new System.Drawing.Size(283, 94);
            this.txtDollars.TabIndex = 6;
            this.txtDollars.TabStop = false;
            this.txtDollars.Validated += new System.EventHandler(this.txtCode_Validated);

            // 
            // lblHK
            // 
            this.lblHK.BackColor = System.Drawing.Color.Transparent;
            this.lblHK.Location = new System.Drawing.Point(605, 146);
            this.lblHK.Name = "lblHK";
            this.lblHK.Size = new System.Drawing.Size(83, 21);
            this.lblHK.TabIndex = 1;
            this.lblHK.Text = "lblHK";

            // 
            // txtHK
            // 
            this.txtHK.Format = "0.00";
            this.txtHK.IsDecimal = true;
            this.txtHK.Location = new System.Drawing.Point(647, 143);
            this.txtHK.MaxValue = 0;
            this.txtHK.MinValue = 0;
            this.txtHK.Name = "txtHK";
            this.txtHK.Size = new System.Drawing.Size(126, 21);
            this.txtHK.TabIndex = 4;
            this.txtHK.Text = "0.00";
            this.txtHK.Value = 0;
            this.txtHK.TextChanged += new System.EventHandler(this.txtHK_TextChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.rdoChinese);
            this.groupBox1.Controls.Add(this.rdoEnglish);
            this.groupBox1.Location = new System.Drawing.Point(232, 226);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(367, 38);
            this.groupBox1.TabIndex = 9;
            this.groupBox1.TabStop = false;
            // 
            // rdoChinese
            // 
            this.rdoChinese.AutoSize = true;
            this.rdoChinese.Location = new System.Drawing.Point(191, 16);
            this.rdoChinese.Name = "rdoChinese";
            this.rdoChinese.Size = new System.Drawing.Size(137, 16);
            this.rdoChinese.TabIndex = 0;
            this.rdoChinese.TabStop = true;
            this.rdoChinese.Text = "Currency To Chinese";
            this.rdoChinese.UseVisualStyleBackColor = true;
            // 
            // rdoEnglish
            // 
            this.rdoEnglish.AutoSize = true;
            this.rdoEnglish.Location = new System.Drawing.Point(7, 16);
            this.rdoEnglish.Name = "rdoEnglish";
            this.rdoEnglish.Size = new System.Drawing.Size(137, 16);
            this.rdoEnglish.TabIndex = 0;
            this.rdoEnglish.TabStop = true;
            this.rdoEnglish.Text = "Currency To English";
            this.rdoEnglish.UseVisualStyleBackColor = true;
            this.rdoEnglish.CheckedChanged += new System.EventHandler(this.rdoEnglish_CheckedChanged);
            // 
            // ccbPay
            // 
            this.ccbPay.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.ccbPay.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.ccbPay.FormattingEnabled = true;
            this.ccbPay.Location = new System.Drawing.Point(316, 96);
            this.ccbPay.Name = "ccbPay";
            this.ccbPay.Size = new System.Drawing.Size(363, 20);
            this.ccbPay.TabIndex = 2;

            // 
            // chkCrossed
            // 
            this.chkCrossed.AutoSize = true;
            this.chkCrossed.Location = new System.Drawing.Point(239, 46);
            this.chkCrossed.Name = "chkCrossed";
            this.chkCrossed.Size = new System.Drawing.Size(66, 16);
            this.chkCrossed.TabIndex = 10;
            this.chkCrossed.Text = "Crossed";
            this.chkCrossed.UseVisualStyleBackColor = true;
            // 
            // chkOrOrder
            // 
            this.chkOrOrder.AutoSize = true;
            this.chkOrOrder.Location = new System.Drawing.Point(701, 98);
            this.chkOrOrder.Name = "chkOrOrder";
            this.chkOrOrder.Size = new System.Drawing.Size(72, 16);
            this.chkOrOrder.TabIndex = 3;
            this.chkOrOrder.Text = "OR ORDER";
            this.chkOrOrder.UseVisualStyleBackColor = true;
            // 
            // chkDate
            // 
            this.chkDate.AutoSize = true;
            this.chkDate.Location = new System.Drawing.Point(758, 46);
            this.chkDate.Name = "chkDate";
            this.chkDate.Size = new System.Drawing.Size(15, 14);
            this.chkDate.TabIndex = 10;
            this.chkDate.UseVisualStyleBackColor = true;
            this.chkDate.CheckedChanged += new System.EventHandler(this.chkDate_CheckedChanged);
            #endregion






            // 
            // PrintContent
            // 
            this.ClientSize = new System.Drawing.Size(796, 326);

            this.Controls.Add(this.ccbPay);
            this.Controls.Add(this.chkOrOrder);
            this.Controls.Add(this.chkDate);
            this.Controls.Add(this.chkCrossed);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.txtHK);
            this.Controls.Add(this.dtpDate);
            this.Controls.Add(this.cbbCategory);
            this.Controls.Add(this.cbbFormat);
            this.Controls.Add(this.lblCategory);
            this.Controls.Add(this.lblHK);
            this.Controls.Add(this.lblDollars);
            this.Controls.Add(this.lblRemark);
            this.Controls.Add(this.lblFormat);
            this.Controls.Add(this.txtDollars);
            this.Controls.Add(this.txtRemark);
            this.Controls.Add(this.txtCode);
            this.Controls.Add(this.lblPay);
            this.Controls.Add(this.lblDate);
            this.Controls.Add(this.lblChequeCode);
            this.Name = "PrintContent";
            this.Controls.SetChildIndex(this.lblChequeCode, 0);
            this.Controls.SetChildIndex(this.lblDate, 0);
            this.Controls.SetChildIndex(this.lblPay, 0);
            this.Controls.SetChildIndex(this.txtCode, 0);
            this.Controls.SetChildIndex(this.txtRemark, 0);
            this.Controls.SetChildIndex(this.txtDollars, 0);
            this.Controls.SetChildIndex(this.lblFormat, 0);
            this.Controls.SetChildIndex(this.lblRemark, 0);
            this.Controls.SetChildIndex(this.lblDollars, 0);
            this.Controls.SetChildIndex(this.lblHK, 0);
            this.Controls.SetChildIndex(this.lblCategory, 0);
            this.Controls.SetChildIndex(this.cbbFormat, 0);
            this.Controls.SetChildIndex(this.cbbCategory, 0);
            this.Controls.SetChildIndex(this.dtpDate, 0);
            this.Controls.SetChildIndex(this.txtHK, 0);
            this.Controls.SetChildIndex(this.groupBox1, 0);
            this.Controls.SetChildIndex(this.chkCrossed, 0);
            this.Controls.SetChildIndex(this.chkDate, 0);
            this.Controls.SetChildIndex(this.chkOrOrder, 0);
            this.Controls.SetChildIndex(this.ccbPay, 0);

            ((System.ComponentModel.ISupportInitialize)(this.BaseErrorProvider)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion Windows Form




        /// <summary>
        /// Runs every check even after one fails, so each control's error icon is set or cleared.
        /// The method returns false if any check failed.
        /// </summary>
        protected override bool ValidationRecord()
        {
            bool result = true;
            if (string.IsNullOrEmpty(txtCode.Text.Trim()) && !txtCode.ReadOnly)
            {
                BaseErrorProvider.SetError(txtCode, _resourceService.GetStringFormat("Validation_Required", lblChequeCode.Text));
                result = false;
            }
            else BaseErrorProvider.SetError(txtCode, "");

            #region v2.0
            if ((string.IsNullOrEmpty(txtHK.Text) || Convert.ToDouble(txtHK.Text) <= 0) && !txtHK.ReadOnly)
            {
                BaseErrorProvider.SetError(txtHK, _resourceService.GetStringFormat("Validation_Required", lblHK.Text));
                result = false;
            }
            else 
                BaseErrorProvider.SetError(txtHK, "");

            if (cbbFormat.SelectedValue == null && cbbFormat.Enabled)
            {
                BaseErrorProvider.SetError(cbbFormat, _resourceService.GetStringFormat("Validation_NoInDb", lblFormat.Text, cbbFormat.Text));
                result = false;
            }
            else BaseErrorProvider.SetError(cbbFormat, "");
            #endregion


            // A missing or placeholder payee with typed text is not an error. The text becomes a
            // new payee that is inserted into the database, added to the combo's binding source
            // and selected, so validation itself writes data.
            if ((ccbPay.SelectedValue == null || ccbPay.SelectedValue.ToString() =="-1")
                  && ccbPay.Enabled)
            {      
                
                if (string.IsNullOrEmpty(ccbPay.Text))
                {
                    BaseErrorProvider.SetError(ccbPay, _resourceService.GetStringFormat("Validation_Required", lblPay.Text));
                    result = false;
                }
                else
                {
                    //Check and create an entry in system payee table
                    Payee p = new Payee(Guid.NewGuid().ToString(), CN.COM.Obnovo.DataBase.AppProvider.System.CurrentCompany.CompanyId, Contents.GeneratePayeeCode(_formatInfo.FormatInfoId), ccbPay.Text);
                    Payees.InsertPayee(p, UltraSecurityContext.Current.CurrentUser.UserID);
                    // Adding to the existing binding source makes the new payee selectable without
                    // rebuilding the list.
                    BindingSource bs2 = (BindingSource)this.ccbPay.DataSource;
                    bs2.Add(p);
                    this.ccbPay.SelectedValue = p.PayeeId;
                    BaseErrorProvider.SetError(this.ccbPay, "");
                }
            }
            else BaseErrorProvider.SetError(this.ccbPay, "");
            return result;
        }


        /// <summary>
        /// Only the Crossed caption is set here from resources; the rest is left to the base class.
        /// </summary>
        protected override void OnResetLanguage()
        {
            this.chkCrossed.Text = _resourceService.GetString("Crossed");
            base.OnResetLanguage();
        }



        /// <summary>
        /// After the base blanking, selects the empty category, the "-1" placeholder payee and a
        /// zero amount.
        /// </summary>
        protected override void SetControlBlankValue(Control.ControlCollection controls)
        {
            base.SetControlBlankValue(controls);
            this.cbbCategory.SelectedItem = "";
            this.ccbPay.SelectedValue = "-1";
            this.txtHK.Text = "0";
        }

        /// <summary>
        /// The words box stays read-only in every mode because it is derived from the amount. The
        /// date picker follows the date check box, and the format combo stays enabled whatever
        /// isReadOnly is.
        /// </summary>
        protected override void SetControlReadOnly(Control.ControlCollection controls, bool isReadOnly)
        {
            base.SetControlReadOnly(controls, isReadOnly);
            this.txtDollars.ReadOnly = true;
            this.txtDollars.BackColor = Globals.ReadOnlyColor;
            if (chkDate.Checked)
            {
                dtpDate.Enabled = true;
            }
            else
            {
                dtpDate.Enabled = false;
            }
            this.cbbFormat.Enabled = true;
        }

        /// <summary>
        /// The record count is scoped to the current format info, matching the row numbers
        /// GoToRecord uses.
        /// </summary>
        protected override int ReceiveRecordCount()
        {
            return Contents.GetContentCount(_formatInfo.FormatInfoId);
        }

        /// <summary>
        /// Lists are rebuilt first so payees or categories added since the last load are there
        /// before values are selected.
        /// </summary>
        protected override void GoToRecord(int rownum)
        {
            this.BuildList();
            Content content = Contents.GetContentByRowNum(rownum, _formatInfo.FormatInfoId);
            _currentContent = content;
            this.cbbFormat.SelectedValue = content.FormatId;
            this.cbbCategory.SelectedItem = content.Category;
            this.txtRemark.Text = content.Remark;

            // Content1 holds the payee id, Content2 the date string, Content3 the language and
            // Content4 the crossed code written by SaveContent.
            this.ccbPay.SelectedValue = content.Content1;
            this.txtCode.Text = content.ContentCode;

            if (string.IsNullOrEmpty(content.Content2))
            {
                this.chkDate.Checked = false;
                this.dtpDate.Enabled = false;
            }
            else
            {
                this.chkDate.Checked = true;
                // The picker is disabled in both branches. Only chkDate_CheckedChanged or
                // SetControlReadOnly turn it back on.
                this.dtpDate.Enabled = false;
                this.dtpDate.Value = Convert.ToDateTime(content.Content2);
            }
            this.txtHK.Value = content.ContentNum;
            //rdo Chinese & English
            if (content.Content3.Equals("1"))
            {
                this.rdoChinese.Checked = true;
            }
            else
            {
                this.rdoEnglish.Checked = true;
            }

            //Crossed and OR ORDER
            if (content.Content4.Equals("1"))
            {
                chkCrossed.Checked = true; chkOrOrder.Checked = false;
            }
            else if (content.Content4.Equals("2"))
            {
                chkCrossed.Checked = false; chkOrOrder.Checked = true;
            }
            else if (content.Content4.Equals("3"))
            {
                chkCrossed.Checked = true; chkOrOrder.Checked = true;
            }
            else
            {
                chkCrossed.Checked = false; chkOrOrder.Checked = false;
            }


            this.cbbFormat.Focus();
        }

        /// <summary>
        /// Deletes the record in _currentContent and reports success without checking a result.
        /// </summary>
        protected override bool DeleteRecord()
        {
            Contents.DeleteContent(_currentContent);
            return true;
        }


        /// <summary>
        /// Empty handler shared by the code, remark and words boxes.
        /// </summary>
        private void txtCode_Validated(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 绘制背景矩形
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Paints a band from x=220, y=80 under the payee and amount area. A form 800 wide and
            // 326 high gets a 580 by 166 band.
            e.Graphics.FillRectangle(Brushes.AntiqueWhite, 220, 80, this.Width - 220, this.Height - 160);
            base.OnPaint(e);
        }

        /// <summary>
        /// Keeps the words box in step with the amount. English goes through NumberToString, and a
        /// parse failure leaves the old words. Chinese uses decimal.TryParse and skips bad text.
        /// </summary>
        private void txtHK_TextChanged(object sender, EventArgs e)
        {
            if (txtHK.Text.Trim() !="")
            {
                if (this.rdoEnglish.Checked)
                {
                    try
                    {
                        this.txtDollars.Text = DecimalToUpper.NumberToString(Convert.ToDouble(txtHK.Text));
                    }
                    catch 
                    {
                        return;                        
                    }
                    
                }
                else
                {
                    if (decimal.TryParse(txtHK.Text, out decimal amount)) this.txtDollars.Text = DecimalToUpper.ToUpper(amount);
                }
            }
        }

        /// <summary>
        /// Only this radio has a handler. Because both radios share a group box, clicking Chinese
        /// unchecks English and still fires it, so either switch rebuilds the words.
        /// </summary>
        private void rdoEnglish_CheckedChanged(object sender, EventArgs e)
        {
            if (txtHK.Text.Trim() != "")
            {
                if (this.rdoEnglish.Checked)
                {
                    try
                    {
                        this.txtDollars.Text = DecimalToUpper.NumberToString(Convert.ToDouble(txtHK.Text));
                    }
                    catch
                    {
                        return;
                    }

                }
                else
                {
                    if (decimal.TryParse(txtHK.Text, out decimal amount)) this.txtDollars.Text = DecimalToUpper.ToUpper(amount);
                }
            }
        }

        /// <summary>
        /// Returns the format info id in upper case, or "" before Initialize has set it.
        /// </summary>
        public override string GetFormParam()
        {
            if (this._formatInfo != null)
            {
                return this._formatInfo.FormatInfoId.ToUpper();
            }
            else return "";
        }

        /// <summary>
        /// The picker is toggled only while creating or editing, so browsing mode never enables it.
        /// </summary>
        private void chkDate_CheckedChanged(object sender, EventArgs e)
        {
            if (FormMode == EditType.New || FormMode == EditType.Edit)
            {
                if (chkDate.Checked)
                {
                    dtpDate.Enabled = true;
                }
                else
                {
                    dtpDate.Enabled = false;
                }
            }
        }

        /// <summary>
        /// A format change in New or Edit mode replaces the code with the next one generated for
        /// that format, overwriting any typed code.
        /// </summary>
        private void cbbFormat_SelectedValueChanged(object sender, EventArgs e)
        {
            if (FormMode == EditType.New || FormMode == EditType.Edit)
            {
                this.txtCode.Text = Contents.GenerateMaxContentCode(_formatInfo.FormatInfoId, cbbFormat.SelectedValue.ToString());
            }

        }


  

    }
}
