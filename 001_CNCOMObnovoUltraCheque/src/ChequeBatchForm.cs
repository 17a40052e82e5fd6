/*
 * Lets the user pick a cheque format and a range of cheque codes, then merges those cheques into
 * one DataSet and opens it in a print preview. Initialize loads the format info and its schema
 * template, then fills the format list. Choosing a format fills the two code lists. The Print
 * command checks the choices, fetches the cheques in the range and copies one row per cheque into
 * a clone of the schema. When the preview sends the job to the printer, each printed cheque is
 * logged. Initialize must succeed before Print is used, since that path reads _formatInfo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using CN.COM.Obnovo.DataBase;
using CN.COM.Obnovo.DataBase.Entities;
using CN.COM.Obnovo.UltraCheque.Common;
using CN.COM.Obnovo.UltraForms.Application;
using CN.COM.Obnovo.UltraForms.UserInterface;
using System.IO;

namespace CN.COM.Obnovo.UltraCheque
{
    public class ChequeBatchForm : UltraBaseForm
    {
        /// <summary>
        /// Set by Initialize from its param and null until then; GetFormParam returns an empty
        /// string in that case.
        /// </summary>
        private FormatInfo _formatInfo;
        /// <summary>
        /// Schema template for the format info; Clone gives empty tables with the same relations,
        /// into which each cheque's XML is read.
        /// </summary>
        private DataSet _defaultFormat;
        private Label lblBank;
        private Label lblChequeCode;
        private ComboBox cbbFormat;
        private ComboBox cbbCodeFrom;
        private ComboBox cbbCodeTo;
        private Label lblTitle;
        /// <summary>
        /// Cheques of the last preview that was built, kept so the print event logs exactly those
        /// cheques.
        /// </summary>
        private List<Content> _currentResults;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChequeBatchForm"/> class.
        /// </summary>
        public ChequeBatchForm()
        {
            // OnCommand acts on a command named print, matched ignoring case.
            AddToolButtons(new[] { "Print" });
            InitializeComponent();
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Form.Load"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"></see> that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            // Labels are translated only when a service container is available.
            IServiceContainer sc = (IServiceContainer)GetService(typeof(IServiceContainer));
            if (sc != null)
            {
                ResetLabelText(Controls);
                OnResetLanguage();
            }
        }

        private void BuildList()
        {
            List<Format> listFormats = AppProvider.Formats.GetFormatCollection(_formatInfo.FormatInfoId);
            BindingSource binding = new BindingSource();
            // A placeholder Format with FormatId "-1" goes first; OnCommand rejects it and the
            // selection handler skips it, so it never loads cheques.
            Format all = new Format();
            all.FormatId = "-1";

            listFormats.Insert(0, all);
            binding.DataSource = listFormats;
            cbbFormat.DataSource = binding;
            cbbFormat.DisplayMember = "CodeName";
            cbbFormat.ValueMember = "FormatId";
        }

        private void BuildChequeList()
        {
            // Only called from the selection handler after it has checked that the value is a real
            // FormatId.
            List<Content> listContents = AppProvider.Contents.GetContentCollection(_formatInfo.FormatInfoId, cbbFormat.SelectedValue.ToString());
            Content all = new Content();
            all.ContentId = "-1";
            // Mono shows an item whose ContentCode is null by its type name (.NET shows it empty),
            // and that text would then pass as a start or end code.
            all.ContentCode = "";
            listContents.Insert(0, all);

            // Each combo box gets its own BindingSource over the same list, so they keep separate
            // current positions; one shared source would move both selections together.
            BindingSource binding = new BindingSource();
            binding.DataSource = listContents;
            cbbCodeFrom.DataSource = binding;
            cbbCodeFrom.DisplayMember = "ContentCode";
            cbbCodeFrom.ValueMember = "ContentCode";

            BindingSource binding1 = new BindingSource();
            binding1.DataSource = listContents;
            cbbCodeTo.DataSource = binding1;
            cbbCodeTo.DisplayMember = "ContentCode";
            cbbCodeTo.ValueMember = "ContentCode";
        }

        /// <summary>
        /// The first time the form gets shown, or every time.
        /// </summary>
        /// <param name="param">The param.</param>
        public override void Initialize(string param)
        {
            // A missing param closes the form without loading anything.
            if (string.IsNullOrEmpty(param))
            {
                IUltraUIService ui = (IUltraUIService)GetService(typeof(IUltraUIService));
                ui.ReportError(_resourceService.GetString("error_FormParam"), "", false);
                Close();
            }
            else
            {
                _formatInfo = AppProvider.Formats.GetFormatInfoById(param);
                if (_formatInfo != null)
                {
                    BuildList();

                    // Loaded only after the format info is found, so a failed lookup leaves
                    // _defaultFormat untouched.
                    _defaultFormat = FormCommon.GetSchemaByID(param);
                }
                else
                {
                    IUltraUIService ui = (IUltraUIService)GetService(typeof(IUltraUIService));
                    ui.ReportError(_resourceService.GetString("error_FormParam"), "", false);
                    Close();
                    return;
                }

                // Translation and base initialization run only when the format info was found.
                OnResetLanguage();
                base.Initialize(param);
            }
        }

        /// <summary>
        /// Sets the LabelText Value by Resources
        /// every time when language changed
        /// we should call it agin!
        /// </summary>
        protected override void OnResetLanguage()
        {
            // The title label and the window caption share the same resource text.
            lblTitle.Text = _resourceService.GetString("menu_" + menuId);
            Text = _resourceService.GetString("menu_" + menuId);
            base.OnResetLanguage();
        }

        /// <summary>
        /// Handle commmand operation
        /// </summary>
        /// <param name="commandName">The command name.</param>
        protected override void OnCommand(string commandName)
        {
            IUltraUIService ui = (IUltraUIService)GetService(typeof(IUltraUIService));
            if (commandName.Equals("print", StringComparison.InvariantCultureIgnoreCase))
            {
                // Checks run in the order format, start code, end code, and only the first failure
                // is reported. Codes are read from Text, so a typed code is accepted as well as
                // one picked from the list.
                if (cbbFormat.SelectedValue == null || cbbFormat.SelectedValue.Equals("-1"))
                    ui.ReportError("銀行不存在", "錯誤", false);
                else if (cbbCodeFrom.Text.Equals(""))
                {
                    ui.ReportError("開始支票號碼錯誤", "錯誤", false);
                }
                else if (cbbCodeTo.Text.Equals(""))
                {
                    ui.ReportError("結束支票號碼錯誤", "錯誤", false);
                }
                else
                {
                    List<Content> currentContents = AppProvider.Contents.GetContentCollection(_formatInfo.FormatInfoId,
                        cbbFormat.SelectedValue.ToString(), cbbCodeFrom.Text, cbbCodeTo.Text);
                    // An empty result is reported as a range whose end comes before its start.
                    if (currentContents.Count <= 0)
                    {
                        ui.ReportError("結束支票號碼不能小於開始支票號碼", "錯誤", false);
                    }
                    else
                    {
                        _currentResults = currentContents;
                        var dc = AppProvider.Formats.GetFormatById(cbbFormat.SelectedValue.ToString());
                        DataSet ds = new DataSet();
                        // Clone copies only the schema, so ds starts with empty tables that then
                        // get one row per cheque.
                        ds = _defaultFormat.Clone();

                        // Serial numbers start at 1 and follow the order returned, so the third
                        // cheque gets 3.
                        int si = 1;
                        foreach (Content content in currentContents)
                        {
                            DataSet tempDs = new DataSet();
                            // A fresh clone for each cheque keeps cheques apart, so Rows[0] below
                            // is always this cheque's own row.
                            tempDs = _defaultFormat.Clone();
                            using (StringReader stream = new StringReader(content.ContentXml))
                            {
                                tempDs.ReadXml(stream);
                            }


                            // Only the first Format row is taken; copying its values lets the row
                            // be added to a table of another DataSet.
                            object[] objArray = tempDs.Tables["Format"].Rows[0].ItemArray;
                            objArray[6] = si;//Serial
                            ds.Tables["Format"].Rows.Add(objArray);


                            //Details
                            foreach (DataRelation relation in tempDs.Relations)
                            {
                                // Detail tables are found through relation names, e.g. relation
                                // Format_Remark gives table Remark.
                                string tableName = relation.RelationName.Replace("Format_", "");

                                // Only the first detail row of each table is copied. PrintListForm
                                // picks the row by page number, so a cheque without a row (e.g. no
                                // remark) gets an empty one to keep the next cheques on their pages.
                                if (tempDs.Tables[tableName].Rows.Count > 0)
                                    ds.Tables[tableName].Rows.Add(tempDs.Tables[tableName].Rows[0].ItemArray);
                                else
                                    ds.Tables[tableName].Rows.Add(ds.Tables[tableName].NewRow());
                            }
                            si++;

                        }
                        // Marks every copied row as unchanged before the DataSet goes to the
                        // preview.
                        ds.AcceptChanges();

                        // The cheque count is passed with the merged data, in which each cheque
                        // takes one row in every table.
                        PrintListForm pf = new PrintListForm(_formatInfo.FormatInfoId, dc.FormatXml, ds, currentContents.Count);
                        pf.OnPrintToPrinter += pf_OnPrintToPrinter;
                        IFormManager manager = (IFormManager)GetService(typeof(IFormManager));
                        manager.ShowPrintForm(pf);
                    }
                }
            }
        }

        void pf_OnPrintToPrinter(object sender, EventArgs e)
        {
            foreach (Content content in _currentResults)
            {
                // One log entry per cheque of the last preview, with the current company, user and
                // time; -1 is passed as the log id.
                ContentLog log = new ContentLog(-1, AppProvider.System.CurrentCompany.CompanyId, content.ContentId, _formatInfo.FormatInfoId,
                    content.FormatId, content.ContentCode, content.ContentXml, content.Category, content.Remark,
                    UltraForms.Security.UltraSecurityContext.Current.CurrentUser.UserID, DateTime.Now);
                AppProvider.Contents.InsertContentLog(log);
            }
        }

        public override string GetFormParam()
        {
            if (_formatInfo != null)
            {
                // Upper-cased id, or an empty string when Initialize has not found a format info.
                return _formatInfo.FormatInfoId.ToUpper();
            }
            return "";
        }

        /// <summary>
        /// Designer layout; the only behavior wired here is the format list's selection handler.
        /// </summary>
        private void InitializeComponent()
        {
            lblTitle = new Label();
            lblBank = new Label();
            lblChequeCode = new Label();
            cbbFormat = new ComboBox();
            cbbCodeFrom = new ComboBox();
            cbbCodeTo = new ComboBox();
            ((ISupportInitialize)BaseErrorProvider).BeginInit();
            SuspendLayout();
            //
            // lblTitle
            //
            lblTitle.Font = new Font("Microsoft Sans Serif", 26.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblTitle.ForeColor = Color.Brown;
            lblTitle.Location = new Point(0, 35);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new Size(493, 40);
            lblTitle.TabIndex = 1;
            lblTitle.TextAlign = ContentAlignment.MiddleCenter;
            //
            // lblBank
            //
            lblBank.Location = new Point(31, 112);
            lblBank.Name = "lblBank";
            lblBank.Size = new Size(107, 21);
            lblBank.TabIndex = 2;
            lblBank.Text = "lblBank";
            //
            // lblChequeCode
            //
            lblChequeCode.Location = new Point(31, 174);
            lblChequeCode.Name = "lblChequeCode";
            lblChequeCode.Size = new Size(107, 21);
            lblChequeCode.TabIndex = 2;
            lblChequeCode.Text = "lblChequeCode";
            //
            // cbbFormat
            //
            cbbFormat.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            cbbFormat.AutoCompleteSource = AutoCompleteSource.ListItems;
            cbbFormat.FormattingEnabled = true;
            cbbFormat.Location = new Point(120, 109);
            cbbFormat.Name = "cbbFormat";
            cbbFormat.Size = new Size(331, 20);
            cbbFormat.TabIndex = 0;
            cbbFormat.SelectedValueChanged += cbbFormat_SelectedValueChanged;
            //
            // cbbCodeFrom
            //
            cbbCodeFrom.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            cbbCodeFrom.AutoCompleteSource = AutoCompleteSource.ListItems;
            cbbCodeFrom.FormattingEnabled = true;
            cbbCodeFrom.Location = new Point(120, 174);
            cbbCodeFrom.Name = "cbbCodeFrom";
            cbbCodeFrom.Size = new Size(142, 20);
            cbbCodeFrom.TabIndex = 1;
            //
            // cbbCodeTo
            //
            cbbCodeTo.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            cbbCodeTo.AutoCompleteSource = AutoCompleteSource.ListItems;
            cbbCodeTo.FormattingEnabled = true;
            cbbCodeTo.Location = new Point(288, 174);
            cbbCodeTo.Name = "cbbCodeTo";
            cbbCodeTo.Size = new Size(163, 20);
            cbbCodeTo.TabIndex = 2;
            //
            // ChequeBatchForm
            //
            ClientSize = new Size(493, 348);
            Controls.Add(cbbCodeTo);
            Controls.Add(cbbCodeFrom);
            Controls.Add(cbbFormat);
            Controls.Add(lblChequeCode);
            Controls.Add(lblBank);
            Controls.Add(lblTitle);
            Name = "ChequeBatchForm";
            Controls.SetChildIndex(lblTitle, 0);
            Controls.SetChildIndex(lblBank, 0);
            Controls.SetChildIndex(lblChequeCode, 0);
            Controls.SetChildIndex(cbbFormat, 0);
            Controls.SetChildIndex(cbbCodeFrom, 0);
            Controls.SetChildIndex(cbbCodeTo, 0);
            ((ISupportInitialize)BaseErrorProvider).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private void cbbFormat_SelectedValueChanged(object sender, EventArgs e)
        {
            // Both code lists are cleared first, so codes of the previous format never stay after
            // a change or on the placeholder.
            cbbCodeFrom.DataSource = null;
            cbbCodeTo.DataSource = null;
            // Only a string FormatId other than the placeholder loads cheques; any other
            // SelectedValue leaves the code lists empty.
            if (cbbFormat.SelectedValue != null && !cbbFormat.SelectedValue.Equals("-1") && cbbFormat.SelectedValue is string)
            {
                BuildChequeList();
            }
        }
    }
}
