/*
 * A modal picker for a format record. The constructor fetches the formats for the given FormatInfo
 * from AppProvider.Formats, binds them to the read-only grid through a BindingSource and localizes
 * headers and buttons. OK and a row double-click both run OnFinshSelected, which either reports
 * that no row is chosen and keeps the dialog open, or stores the row's FormatId and closes with
 * OK. SelectedFormatId then returns it; Cancel closes through its DialogResult alone.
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
using CN.COM.Obnovo.UltraForms.Application;
using CN.COM.Obnovo.UltraForms.UserInterface;

namespace CN.COM.Obnovo.UltraCheque
{
    public class FormatSearch : UltraForm
    {
        private DataGridView dgCompany;
        private Button btnOK;
        private Button btnCancel;
        private BindingSource bsCompanys;
        private DataGridViewTextBoxColumn lblCode;
        private DataGridViewTextBoxColumn lblName;
        private DataGridViewTextBoxColumn lblAccountNo;
        private DataGridViewTextBoxColumn lblDescription;
        private string _formatId;

        /// <summary>
        /// Lists the company's layouts, as the two-argument form does with template false.
        /// </summary>
        public FormatSearch(FormatInfo formatInfo)
            : this(formatInfo, false)
        {
        }

        /// <summary>
        /// With template set, the list holds the kind's templates (TB_FORMAT_TEMPLATE) instead of
        /// the company's layouts.
        /// </summary>
        public FormatSearch(FormatInfo formatInfo, bool template)
        {
            InitializeComponent();
            // formatInfo is dereferenced at once, so it must not be null; its FormatInfoId picks
            // which formats are listed.
            List<Format> formats = template ? AppProvider.Formats.GetFormatTemplateCollection(formatInfo.FormatInfoId)
                : AppProvider.Formats.GetFormatCollection(formatInfo.FormatInfoId);

            bsCompanys = new BindingSource();
            bsCompanys.DataSource = formats;
            dgCompany.DataSource = bsCompanys;


            // Texts are localized only when a service container is available; otherwise the
            // designer texts stay.
            IServiceContainer sc = (IServiceContainer)GetService(typeof(IServiceContainer));
            if (sc != null)
            {
                IResourcesService rs = (IResourcesService)sc.GetService(typeof(IResourcesService));
                SetLabelText(rs);
            }
        }

        private void SetLabelText(IResourcesService rs)
        {
            // Headers are looked up by column Name, such as lblAccountNo, whose column shows the
            // FormatCode1 property.
            foreach (DataGridViewColumn col in dgCompany.Columns)
            {
                col.HeaderText = rs.GetString(col.Name);
            }
            btnOK.Text = rs.GetString("btnOK");
            btnCancel.Text = rs.GetString("btnCancel");
        }

        private void InitializeComponent()
        {
            dgCompany = new DataGridView();
            btnOK = new Button();
            btnCancel = new Button();
            lblCode = new DataGridViewTextBoxColumn();
            lblName = new DataGridViewTextBoxColumn();
            lblAccountNo = new DataGridViewTextBoxColumn();
            lblDescription = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)dgCompany).BeginInit();
            SuspendLayout();
            //
            // dgCompany
            //
            dgCompany.AllowUserToAddRows = false;
            dgCompany.AllowUserToDeleteRows = false;
            dgCompany.BackgroundColor = Color.AliceBlue;
            dgCompany.CellBorderStyle = DataGridViewCellBorderStyle.RaisedHorizontal;
            dgCompany.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgCompany.Columns.AddRange(new DataGridViewColumn[] {
                lblCode,
                lblName,
                lblAccountNo,
                lblDescription});
            dgCompany.Location = new Point(12, 12);
            dgCompany.MultiSelect = false;
            dgCompany.Name = "dgCompany";
            dgCompany.ReadOnly = true;
            dgCompany.RowTemplate.Height = 23;
            dgCompany.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgCompany.Size = new Size(673, 308);
            dgCompany.TabIndex = 0;
            dgCompany.CellDoubleClick += dgCompany_CellDoubleClick;
            //
            // btnOK
            //
            btnOK.Location = new Point(487, 340);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(75, 23);
            btnOK.TabIndex = 1;
            btnOK.Text = "button1";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += btnOK_Click;
            //
            // btnCancel
            //
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(610, 340);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 1;
            btnCancel.Text = "button1";
            btnCancel.UseVisualStyleBackColor = true;
            //
            // lblCode
            //
            lblCode.DataPropertyName = "FormatCode";
            lblCode.HeaderText = "Code";
            lblCode.Name = "lblCode";
            lblCode.ReadOnly = true;
            //
            // lblName
            //
            lblName.DataPropertyName = "Name";
            lblName.HeaderText = "Name";
            lblName.Name = "lblName";
            lblName.ReadOnly = true;
            lblName.Width = 210;
            //
            // lblAccountNo
            //
            lblAccountNo.DataPropertyName = "FormatCode1";
            lblAccountNo.HeaderText = "Account No";
            lblAccountNo.Name = "lblAccountNo";
            lblAccountNo.ReadOnly = true;
            lblAccountNo.Width = 200;
            //
            // lblDescription
            //
            lblDescription.DataPropertyName = "Description";
            lblDescription.HeaderText = "Description";
            lblDescription.Name = "lblDescription";
            lblDescription.ReadOnly = true;
            lblDescription.Width = 200;
            //
            // FormatSearch
            //
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(697, 375);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Controls.Add(dgCompany);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormatSearch";
            ((ISupportInitialize)dgCompany).EndInit();
            ResumeLayout(false);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            OnFinshSelected();
        }
        /// <summary>
        /// Called when [finsh selected].
        /// </summary>
        private void OnFinshSelected()
        {
            if (dgCompany.SelectedRows.Count <= 0)
            {
                IUltraUIService ui = (IUltraUIService)GetService(typeof(IUltraUIService));
                IResourcesService rs = (IResourcesService)GetService(typeof(IResourcesService));
                ui.ReportError(rs.GetString("Grid_Selected"), "", true);
            }
            else
            {
                // The row's DataBoundItem is the Format from the bound list, whether templates or
                // layouts were loaded.
                _formatId = ((Format)dgCompany.SelectedRows[0].DataBoundItem).FormatId;
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Holds the FormatId of the confirmed row; cancelling leaves it as it was.
        /// </summary>
        public string SelectedFormatId
        {
            get { return _formatId; }
            set { _formatId = value; }
        }

        /// <summary>
        /// A double-click on a row, not on a column header, confirms the selection as the OK button does.
        /// </summary>
        private void dgCompany_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0) OnFinshSelected();
        }
    }
}
