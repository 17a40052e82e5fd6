/*
 * A Windows Forms record screen for writing, storing and printing receipt contents that belong to
 * one format-info group, picked by the string passed to Initialize. Initialize loads that group,
 * fills the lookup combo boxes and loads a default schema; the overridden record hooks
 * (ReceiveRecordCount, GoToRecord, DeleteRecord, ValidationRecord) load and remove stored Content
 * rows by row number. Saving turns the control values into a Content object whose XML comes from
 * GenerateFormatXml, which fills the selected format's dataset. Print saves first, then opens a
 * print form whose printer event writes a ContentLog entry. Changing the amount or the language
 * radio rewrites the amount-in-words box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using CN.COM.Obnovo.UltraForms.UserInterface;
using CN.COM.Obnovo.DataBase;
using CN.COM.Obnovo.UltraForms.Security;
using System.IO;
using CN.COM.Obnovo.Common;

using CN.COM.Obnovo.UltraForms.Application;
using CN.COM.Obnovo.DataBase.Entities;
using CN.COM.Obnovo.UltraCheque.Common;
namespace CN.COM.Obnovo.UltraCheque
{
    public class PrintReceipts : UltraBaseForm
    {

        private System.Windows.Forms.Label lblCode;
        private System.Windows.Forms.TextBox txtCode;
        private ComboBox cbbFormat;
        private Label lblFormat;
        private Label lblCompany;
        private Label lblCategory;
        private ComboBox cbbCategory;
        private Label lblRemark;
        private TextBox txtRemark;
        private Label lblDate;
        private DateTimePicker dtpDate;
        private Label lblDollars;
        private TextBox txtDollars;
        private Label lblHK;
        private UltralEditor txtHK;
        private GroupBox groupBox1;
        private RadioButton rdoChinese;
        private RadioButton rdoEnglish;
        private ComboBox ccbPay;



        /// <summary>
        /// Set only by Initialize from its param; its FormatInfoId scopes every lookup, count, code
        /// and save, and it stays null if Initialize fails.
        /// </summary>
        private FormatInfo _formatInfo;
        /// <summary>
        /// Schema dataset for the group; GenerateFormatXml clones its table layout and fills it
        /// with each format's XML.
        /// </summary>
        private DataSet _defaultFormat;
        private Label lblFeeItem;
        private ComboBox cbbFeeItem;

        /// <summary>
        /// The record on screen: set by GoToRecord, replaced by SaveContent, and read by Print, the
        /// print log handler and DeleteRecord.
        /// </summary>
        private Content _currentContent;

        public PrintReceipts()
            : base()
        {
            this.AddToolButtons(new string[] { "Back", "Next", "Search", "New", "Edit", "Save", "Delete", "Print" });
            InitializeComponent();
        }

        // 进行保存操作
        private void SaveContent()
        {
            // Control values map to Content fields as follows: format id, payee id (Content1),
            // date string (Content2), "1" for Chinese or "0" for English (Content3), fee item
            // (Content4), amount, XML, code, category and remark; GoToRecord reads them back in
            // this layout.
            Content tempContent;
            if (FormMode.Equals("New"))
            {
                _currentContent = new Content(Guid.NewGuid().ToString(), _formatInfo.FormatInfoId, AppProvider.System.CurrentCompany.CompanyId, cbbFormat.SelectedValue.ToString()
                    , ccbPay.SelectedValue.ToString(), dtpDate.Value.ToString(Globals.GetDateFormat()), rdoChinese.Checked ? "1" : "0", cbbFeeItem.Text,
                    Convert.ToDouble(txtHK.Text), GenerateFormatXml(), txtCode.Text, cbbCategory.Text, txtRemark.Text);
                AppProvider.Contents.InsertContent(_currentContent, UltraSecurityContext.Current.CurrentUser.UserID);
            }
            else
            {
                // Edit mode keeps the loaded record's id, format info and company, so changing the
                // company later does not move an existing record.
                tempContent = new Content(_currentContent.ContentId, _currentContent.FormatInfoId, _currentContent.CompanyId, cbbFormat.SelectedValue.ToString()
                    , ccbPay.SelectedValue.ToString(), dtpDate.Value.ToString(Globals.GetDateFormat()), rdoChinese.Checked ? "1" : "0", cbbFeeItem.Text,
                    Convert.ToDouble(txtHK.Text), GenerateFormatXml(), txtCode.Text, cbbCategory.Text, txtRemark.Text);
                AppProvider.Contents.SaveContent(tempContent, UltraSecurityContext.Current.CurrentUser.UserID);
                // Replaced only after SaveContent returns, so a failed save leaves the previously
                // loaded record in place.
                _currentContent = tempContent;
            }
        }
       
        protected override void OnCommand(string commandName)
        {
            // The form's own handling runs first; base.OnCommand runs afterwards for every
            // command.
            if (commandName.Equals("Save"))
            {  // 保存
                SaveContent();
            }
            else if (commandName.Equals("New"))
            { // 新建
                // A new record starts with Chinese words, and if a format is selected it gets the
                // next code for that format.
                rdoChinese.Checked = true;
                if(cbbFormat.SelectedValue != null)
                {
                    txtCode.Text = AppProvider.Contents.GenerateMaxContentCode(_formatInfo.FormatInfoId, cbbFormat.SelectedValue.ToString());
                }
            }
            else if (commandName.Equals("Search"))
            { // 搜索

                ContentSearch frmSearch = new ContentSearch(_formatInfo);
                IFormManager frmService = (IFormManager)this.GetService(typeof(IFormManager));

                if (DialogResult.OK == frmService.ShowDialog(frmSearch))
                {
                    // Turns the chosen content id into the row number GoToRecord expects, and
                    // stores it in CurrentRecordNum so that record navigation continues from
                    // there.
                    int currentrow = AppProvider.Contents.GetRowNumByContentId(frmSearch.SelectedContentId, _formatInfo.FormatInfoId);
                    CurrentRecordNum = currentrow;
                    GoToRecord(currentrow);
                }
            }
            else if (commandName.Equals("Print"))
            { // 打印

                // Saving first makes the printed XML match the fields on screen, and in New mode
                // it also creates _currentContent, which the log handler needs.
                SaveContent();
                PrintForm printForm = new PrintForm(_formatInfo.FormatInfoId, _currentContent.ContentXml);
                printForm.OnPrintToPrinter += new EventHandler(pf_OnPrintToPrinter);
                IFormManager frmService = (IFormManager)this.GetService(typeof(IFormManager));
                frmService.ShowPrintForm(printForm);
            }
            base.OnCommand(commandName);
            // Focus is set after base.OnCommand so the code box has focus once the base handling
            // of New has finished.
            if (commandName.Equals("New")) txtCode.Focus();
        }

        void pf_OnPrintToPrinter(object sender, EventArgs e)
        {
            // The log gets id -1 and a snapshot of the saved record's code, XML, category and
            // remark, stamped with local DateTime.Now.
            ContentLog cLog = new ContentLog(-1, AppProvider.System.CurrentCompany.CompanyId, _currentContent.ContentId, _formatInfo.FormatInfoId
                      , _currentContent.FormatId, _currentContent.ContentCode, _currentContent.ContentXml, _currentContent.Category
                      , _currentContent.Remark, UltraSecurityContext.Current.CurrentUser.UserID, DateTime.Now);
            AppProvider.Contents.InsertContentLog(cLog);
        }

        private string GenerateFormatXml()
        {
            DataSet set = new DataSet();
            // DataSet.Clone copies only the schema, so the rows come solely from the selected
            // format's XML read next.
            set = _defaultFormat.Clone();
            // 加载对应格式的配置信息
            Format format = AppProvider.Formats.GetFormatById(cbbFormat.SelectedValue.ToString());
            using (StringReader reader = new StringReader(format.FormatXml))
            {
                set.ReadXml(reader);
            }

            // The format XML must give at least one row in each of the company, date, dollar,
            // amount and desc tables, or Rows[0] throws. The placeholder payee gives an empty
            // company.
            set.Tables["company"].Rows[0]["value"] = ((Payee)ccbPay.SelectedItem).Company;
            String dateMask = (String)Globals.GetRowValue(set.Tables["date"].Rows[0], "mask");
            set.Tables["date"].Rows[0]["value"] = String.IsNullOrEmpty(dateMask) ? dtpDate.Value.ToString(Globals.GetDateFormat()) : dtpDate.Value.ToString(dateMask);
            set.Tables["dollar"].Rows[0]["value"] = txtDollars.Text;
            String mask = (String)Globals.GetRowValue(set.Tables["amount"].Rows[0], "mask");
            // With no mask, "##,###.00" is used: 1234.5 becomes "1,234.50", and 0.5 becomes ".50"
            // because # drops the leading zero.
            set.Tables["amount"].Rows[0]["value"] = String.IsNullOrEmpty(mask) ? Convert.ToDouble(txtHK.Text).ToString("##,###.00") : Convert.ToDouble(txtHK.Text).ToString(mask);
            set.Tables["desc"].Rows[0]["value"] = cbbFeeItem.Text;
            // AcceptChanges marks the edited values as unchanged before GetXml serializes the
            // whole set.
            set.AcceptChanges();

            return set.GetXml();
        }



        public override void Initialize(string param)
        {
            IUltraUIService uiSvc;

            // An empty param or an unknown format info both report error_FormParam and close the
            // form; base.Initialize runs only when the lookup succeeds.
            if (String.IsNullOrEmpty(param))
            {
                uiSvc = (IUltraUIService)GetService(typeof(IUltraUIService));
                uiSvc.ReportError(this._resourceService.GetString("error_FormParam"), "", false);

                this.Close();
            }
            else
            {
                _formatInfo = AppProvider.Formats.GetFormatInfoById(param);

                if (_formatInfo != null)
                {
                    // BuildList needs _formatInfo already set, because every list it loads is
                    // scoped by FormatInfoId.
                    BuildList();
                    _defaultFormat = FormCommon.GetSchemaByID(param);
                }
                else
                {
                    uiSvc = (IUltraUIService)GetService(typeof(IUltraUIService));
                    uiSvc.ReportError(this._resourceService.GetString("error_FormParam"), "", false);
                    this.Close();

                    return;
                }
                base.Initialize(param);
            }
        }

        /// <summary>
        /// Rebinds all four combo boxes from the database; GoToRecord calls it too, so payees added
        /// during validation and new categories show up.
        /// </summary>
        private void BuildList()
        {
            List<Format> list = AppProvider.Formats.GetFormatCollection(_formatInfo.FormatInfoId);
            BindingSource bind = new BindingSource();
            bind.DataSource = list;
            cbbFormat.DataSource = bind;
            cbbFormat.DisplayMember = "Name";
            cbbFormat.ValueMember = "FormatId";

            List<Payee> payeeList = AppProvider.Payees.GetPayeeCollection();
            // Placeholder payee "-1" at index 0 stands for no payee; SetControlBlankValue selects
            // it and ValidationRecord treats it as unset.
            Payee item = new Payee("-1", "", "", "");
            payeeList.Insert(0, item);
            BindingSource bind2 = new BindingSource();
            bind2.DataSource = payeeList;
            ccbPay.DataSource = bind2;
            ccbPay.DisplayMember = "Company";
            ccbPay.ValueMember = "PayeeId";

           List<String> list2 = AppProvider.Contents.GetCateoryCollection(_formatInfo.FormatInfoId);
           // The leading empty string lets category stay blank; these string lists need no Display
           // or ValueMember.
           list2.Insert(0, "");
            BindingSource bind3 = new BindingSource();
            bind3.DataSource = list2;
            cbbCategory.DataSource = bind3;

            List<String> list3 = AppProvider.Contents.GetContent4Collection(_formatInfo.FormatInfoId);
            list3.Insert(0, "");
            BindingSource bind4 = new BindingSource();
            bind4.DataSource = list3;
            cbbFeeItem.DataSource = bind4;
        }

        private void InitializeComponent()
        {
            this.lblCode = new System.Windows.Forms.Label();
            this.txtCode = new System.Windows.Forms.TextBox();
            this.cbbFormat = new System.Windows.Forms.ComboBox();
            this.lblFormat = new System.Windows.Forms.Label();
            this.lblCompany = new System.Windows.Forms.Label();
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
            this.lblFeeItem = new System.Windows.Forms.Label();
            this.cbbFeeItem = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.BaseErrorProvider)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblCode
            // 
            this.lblCode.Location = new System.Drawing.Point(230, 296);
            this.lblCode.Name = "lblCode";
            this.lblCode.Size = new System.Drawing.Size(83, 21);
            this.lblCode.TabIndex = 1;
            this.lblCode.Text = "lblCode";
            // 
            // txtCode
            // 
            this.txtCode.Location = new System.Drawing.Point(316, 296);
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
            // lblCompany
            // 
            this.lblCompany.BackColor = System.Drawing.Color.Transparent;
            this.lblCompany.Location = new System.Drawing.Point(232, 80);
            this.lblCompany.Name = "lblCompany";
            this.lblCompany.Size = new System.Drawing.Size(83, 21);
            this.lblCompany.TabIndex = 1;
            this.lblCompany.Text = "lblCompany";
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
            this.lblDate.Location = new System.Drawing.Point(360, 44);
            this.lblDate.Name = "lblDate";
            this.lblDate.Size = new System.Drawing.Size(107, 21);
            this.lblDate.TabIndex = 1;
            this.lblDate.Text = "lblDate";
            // 
            // dtpDate
            // 
            this.dtpDate.CustomFormat = "dd/MM/yyyy";
            this.dtpDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpDate.Location = new System.Drawing.Point(467, 44);
            this.dtpDate.Name = "dtpDate";
            this.dtpDate.Size = new System.Drawing.Size(200, 21);
            this.dtpDate.TabIndex = 7;
            // 
            // lblDollars
            // 
            this.lblDollars.BackColor = System.Drawing.Color.Transparent;
            this.lblDollars.Location = new System.Drawing.Point(447, 135);
            this.lblDollars.Name = "lblDollars";
            this.lblDollars.Size = new System.Drawing.Size(65, 21);
            this.lblDollars.TabIndex = 1;
            this.lblDollars.Text = "lblDollars";
            // 
            // txtDollars
            // 
            this.txtDollars.Location = new System.Drawing.Point(518, 135);
            this.txtDollars.MaxLength = 200;
            this.txtDollars.Multiline = true;
            this.txtDollars.Name = "txtDollars";
            this.txtDollars.Size = new System.Drawing.Size(255, 94);
            this.txtDollars.TabIndex = 0;
            this.txtDollars.TabStop = false;
            this.txtDollars.Validated += new System.EventHandler(this.txtCode_Validated);
            // 
            // lblHK
            // 
            this.lblHK.BackColor = System.Drawing.Color.Transparent;
            this.lblHK.Location = new System.Drawing.Point(232, 135);
            this.lblHK.Name = "lblHK";
            this.lblHK.Size = new System.Drawing.Size(83, 21);
            this.lblHK.TabIndex = 1;
            this.lblHK.Text = "lblHK";
            // 
            // txtHK
            // 
            this.txtHK.Format = "0.00";
            this.txtHK.IsDecimal = true;
            this.txtHK.Location = new System.Drawing.Point(317, 135);
            this.txtHK.MaxValue = 0D;
            this.txtHK.MinValue = 0D;
            this.txtHK.Name = "txtHK";
            this.txtHK.Size = new System.Drawing.Size(111, 21);
            this.txtHK.TabIndex = 4;
            this.txtHK.Text = "0.00";
            this.txtHK.Value = 0D;
            this.txtHK.TextChanged += new System.EventHandler(this.txtHK_TextChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.rdoChinese);
            this.groupBox1.Controls.Add(this.rdoEnglish);
            this.groupBox1.Location = new System.Drawing.Point(232, 237);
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
            this.ccbPay.Location = new System.Drawing.Point(316, 80);
            this.ccbPay.Name = "ccbPay";
            this.ccbPay.Size = new System.Drawing.Size(457, 20);
            this.ccbPay.TabIndex = 2;
            // 
            // lblFeeItem
            // 
            this.lblFeeItem.BackColor = System.Drawing.Color.Transparent;
            this.lblFeeItem.Location = new System.Drawing.Point(232, 107);
            this.lblFeeItem.Name = "lblFeeItem";
            this.lblFeeItem.Size = new System.Drawing.Size(83, 21);
            this.lblFeeItem.TabIndex = 1;
            this.lblFeeItem.Text = "lblFeeITem";
            // 
            // cbbFeeItem
            // 
            this.cbbFeeItem.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cbbFeeItem.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cbbFeeItem.FormattingEnabled = true;
            this.cbbFeeItem.Location = new System.Drawing.Point(316, 107);
            this.cbbFeeItem.Name = "cbbFeeItem";
            this.cbbFeeItem.Size = new System.Drawing.Size(457, 20);
            this.cbbFeeItem.TabIndex = 3;
            // 
            // PrintReceipts
            // 
            this.ClientSize = new System.Drawing.Size(796, 326);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.txtHK);
            this.Controls.Add(this.dtpDate);
            this.Controls.Add(this.cbbFeeItem);
            this.Controls.Add(this.cbbCategory);
            this.Controls.Add(this.ccbPay);
            this.Controls.Add(this.cbbFormat);
            this.Controls.Add(this.lblCategory);
            this.Controls.Add(this.lblHK);
            this.Controls.Add(this.lblDollars);
            this.Controls.Add(this.lblRemark);
            this.Controls.Add(this.lblFormat);
            this.Controls.Add(this.txtDollars);
            this.Controls.Add(this.txtRemark);
            this.Controls.Add(this.txtCode);
            this.Controls.Add(this.lblFeeItem);
            this.Controls.Add(this.lblCompany);
            this.Controls.Add(this.lblDate);
            this.Controls.Add(this.lblCode);
            this.Name = "PrintReceipts";
            this.Controls.SetChildIndex(this.lblCode, 0);
            this.Controls.SetChildIndex(this.lblDate, 0);
            this.Controls.SetChildIndex(this.lblCompany, 0);
            this.Controls.SetChildIndex(this.lblFeeItem, 0);
            this.Controls.SetChildIndex(this.txtCode, 0);
            this.Controls.SetChildIndex(this.txtRemark, 0);
            this.Controls.SetChildIndex(this.txtDollars, 0);
            this.Controls.SetChildIndex(this.lblFormat, 0);
            this.Controls.SetChildIndex(this.lblRemark, 0);
            this.Controls.SetChildIndex(this.lblDollars, 0);
            this.Controls.SetChildIndex(this.lblHK, 0);
            this.Controls.SetChildIndex(this.lblCategory, 0);
            this.Controls.SetChildIndex(this.cbbFormat, 0);
            this.Controls.SetChildIndex(this.ccbPay, 0);
            this.Controls.SetChildIndex(this.cbbCategory, 0);
            this.Controls.SetChildIndex(this.cbbFeeItem, 0);
            this.Controls.SetChildIndex(this.dtpDate, 0);
            this.Controls.SetChildIndex(this.txtHK, 0);
            this.Controls.SetChildIndex(this.groupBox1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.BaseErrorProvider)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        protected override bool ValidationRecord()
        {

            
            // Every check runs even after one fails, so all error icons are set or cleared in one
            // pass; read-only or disabled controls are skipped.
            Boolean isValidated = true;

            if (String.IsNullOrEmpty(txtCode.Text.Trim()) && !txtCode.ReadOnly)
            {
                BaseErrorProvider.SetError(txtCode, _resourceService.GetStringFormat("Validation_Required", lblCode.Text));
                isValidated = false;
            }
            else
            {
                BaseErrorProvider.SetError(txtCode, "");
            }
            if ((String.IsNullOrEmpty(txtHK.Text) || Convert.ToDouble(txtHK.Text) <= 0) && !txtHK.ReadOnly)
            {
                BaseErrorProvider.SetError(txtHK, _resourceService.GetStringFormat("Validation_Required", lblHK.Text));
                isValidated = false;
            }
            else
            {
                BaseErrorProvider.SetError(txtHK, "");
            }

            if (cbbFormat.SelectedValue == null && cbbFormat.Enabled)
            {
                BaseErrorProvider.SetError(cbbFormat, _resourceService.GetStringFormat("Validation_NoInDb", lblFormat.Text, cbbFormat.Text));
                isValidated = false;
            }
            else
            {
                BaseErrorProvider.SetError(cbbFormat, "");
            }

            // When no real payee is selected but text was typed, a new payee is inserted in the
            // database, added to the bound list and selected. This happens during validation,
            // whatever the earlier checks returned.
            if ((ccbPay.SelectedValue == null || ccbPay.SelectedValue.ToString() == "-1") && ccbPay.Enabled)
            {
                if (String.IsNullOrEmpty(ccbPay.Text))
                {
                    BaseErrorProvider.SetError(ccbPay, _resourceService.GetStringFormat("Validation_Required", lblCompany.Text));
                    isValidated = false;
                }
                else
                {
                    Payee payee = new Payee(Guid.NewGuid().ToString(),AppProvider.System.CurrentCompany.CompanyId,AppProvider.Contents.GeneratePayeeCode (_formatInfo.FormatInfoId),
                        ccbPay.Text);
                    AppProvider.Payees.InsertPayee(payee,UltraSecurityContext.Current.CurrentUser.UserID);
                    BindingSource bind=(BindingSource) ccbPay.DataSource;
                    bind.Add(payee);
                    ccbPay.SelectedValue = payee.PayeeId;

                    BaseErrorProvider.SetError(ccbPay, "");
                }
            }

            return isValidated;
        }

        protected override void SetControlBlankValue(Control.ControlCollection controls)
        {
            base.SetControlBlankValue(controls);
            // The base blanks the controls first; these lines then restore the empty list entries,
            // the "-1" payee and a zero amount.
            cbbCategory.SelectedItem = "";
            ccbPay.SelectedValue = "-1";
            cbbFeeItem.SelectedItem = "";
            txtHK.Text = "0";
        }

        protected override void SetControlReadOnly(Control.ControlCollection controls, bool isReadOnly)
        {
            base.SetControlReadOnly(controls, isReadOnly);
            // The words box is always read-only because the amount handlers fill it, and the
            // format combo stays enabled in every mode.
            txtDollars.ReadOnly = true;
            txtDollars.BackColor = Globals.ReadOnlyColor;
            cbbFormat.Enabled = true;
        }

        protected override int ReceiveRecordCount()
        {
            return AppProvider.Contents.GetContentCount(_formatInfo.FormatInfoId);
        }

        protected override void GoToRecord(int rownum)
        {
            // The lists are rebuilt before selecting values, so saved payees or categories that
            // are new since the last load can be found.
            BuildList();

            Content content = AppProvider.Contents.GetContentByRowNum(rownum, _formatInfo.FormatInfoId);
            this._currentContent = content;
            // Format is set before the code because the format-change handler may regenerate
            // txtCode in New or Edit mode; the stored code set next overwrites it.
            cbbFormat.SelectedValue = content.FormatId;
            txtCode.Text = content.ContentCode;
            cbbCategory.SelectedItem = content.Category;
            cbbFeeItem.SelectedItem = content.Content4;
            txtRemark.Text = content.Remark;
            ccbPay.SelectedValue = content.Content1;
            // Content2 is parsed with Convert.ToDateTime under the current culture.
            dtpDate.Value = Convert.ToDateTime(content.Content2);
            txtHK.Value = content.ContentNum;
            // The radio is set after the amount, and the rdoEnglish CheckedChanged handler
            // rebuilds the words box.
            if (content.Content3.Equals("1"))
            {
                rdoChinese.Checked = true;
            }
            else
            {
                rdoEnglish.Checked = true;
            }
            cbbFormat.Focus();
        }

        protected override bool DeleteRecord()
        {
            // Reports success without checking the outcome of the delete.
            AppProvider.Contents.DeleteContent(_currentContent);
            return true;
        }
       
       
        
        private void txtCode_Validated(object sender, EventArgs e)
        {

        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Fills from (220,70) to the right edge, ending 70 px above the bottom edge (Height -
            // 140 tall); base.OnPaint then draws any Paint handlers on top.
            e.Graphics.FillRectangle(Brushes.PowderBlue, 220, 70, Width - 220, Height - 140);
            base.OnPaint(e);
        }

        private void txtHK_TextChanged(object sender, EventArgs e)
        {
            // Blank amount text leaves the words box unchanged. In English mode, parse errors from
            // partial input are ignored; in Chinese mode, decimal.TryParse skips invalid text.
            if(txtHK.Text.Trim()!="")
            {       
                if (rdoEnglish.Checked)
                {
                    try
                    {
                        txtDollars.Text = DecimalToUpper.NumberToString(Convert.ToDouble(txtHK.Text));
                    }
                    catch
                    {
                    }
                }   
                else                                  
                {
                    if (decimal.TryParse(txtHK.Text, out decimal amount)) txtDollars.Text = DecimalToUpper.ToUpper(amount);
                }
            }
        }


        /// <summary>
        /// Wired only to rdoEnglish, but the two radios share groupBox1, so checking Chinese
        /// unchecks English and also raises this handler.
        /// </summary>
        private void rdoEnglish_CheckedChanged(object sender, EventArgs e)
        {
            if (txtHK.Text.Trim() != "")
            {
                if (rdoEnglish.Checked)
                {
                    try
                    {
                        txtDollars.Text = DecimalToUpper.NumberToString(Convert.ToDouble(txtHK.Text));
                    }
                    catch
                    {
                    }
                }
                else
                {
                    if (decimal.TryParse(txtHK.Text, out decimal amount)) txtDollars.Text = DecimalToUpper.ToUpper(amount);
                }
            }
        }

        public override string GetFormParam()
        {
            if (this._formatInfo != null)
            {
                // Upper-cased group id; the result is "" before Initialize succeeds.
                return _formatInfo.FormatInfoId.ToUpper();
            }
            return "";
        }

        private void cbbFormat_SelectedValueChanged(object sender, EventArgs e)
        {
            // The code is regenerated only while creating or editing, so browsing records keeps
            // each stored code.
            if (FormMode.Equals("New") || FormMode.Equals("Edit"))
            {
                txtCode.Text = AppProvider.Contents.GenerateMaxContentCode(_formatInfo.FormatInfoId, cbbFormat.SelectedValue.ToString());
            }
        }

    }
}
