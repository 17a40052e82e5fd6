/*
 * A modal picker for a company. The constructor binds the company list from AppProvider.System to
 * the read-only grid through a BindingSource and localizes its texts. OK and a row double-click
 * both go through OnFinshSelected, which either reports that no row is chosen and leaves the
 * dialog open, or records the row's CompanyId, returns OK and closes. The caller then reads
 * SelectedCompanyId; Cancel closes through its DialogResult alone.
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
    public class CompanySearch : UltraForm
    {
        private DataGridView dgCompany;
        private Button btnOK;
        private Button btnCancel;
        private BindingSource bsCompanys;
        private DataGridViewTextBoxColumn lblCode;
        private DataGridViewTextBoxColumn lblCompanyName;
        private DataGridViewTextBoxColumn lblChnName;
        private DataGridViewTextBoxColumn lblChnTName;
        private string _companyId;

        public CompanySearch()
        {
            InitializeComponent();
            List<CompanyProfile> companies = AppProvider.System.GetCompanyCollection();

            bsCompanys = new BindingSource();
            bsCompanys.DataSource = companies;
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
            foreach (DataGridViewColumn col in dgCompany.Columns)
            {
                // Each header is looked up by the column's Name, such as lblCode, not by its bound
                // property.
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
            lblCompanyName = new DataGridViewTextBoxColumn();
            lblChnName = new DataGridViewTextBoxColumn();
            lblChnTName = new DataGridViewTextBoxColumn();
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
                lblCompanyName,
                lblChnName,
                lblChnTName});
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
            lblCode.DataPropertyName = "CompanyCode";
            lblCode.HeaderText = "Code";
            lblCode.Name = "lblCode";
            lblCode.ReadOnly = true;
            //
            // lblCompanyName
            //
            lblCompanyName.DataPropertyName = "CompanyName";
            lblCompanyName.HeaderText = "Company Name";
            lblCompanyName.Name = "lblCompanyName";
            lblCompanyName.ReadOnly = true;
            lblCompanyName.Width = 210;
            //
            // lblChnName
            //
            lblChnName.DataPropertyName = "ChineseName";
            lblChnName.HeaderText = "Chinese Name";
            lblChnName.Name = "lblChnName";
            lblChnName.ReadOnly = true;
            lblChnName.Width = 200;
            //
            // lblChnTName
            //
            lblChnTName.DataPropertyName = "ChineseNameT";
            lblChnTName.HeaderText = "Traditional Chinese Name";
            lblChnTName.Name = "lblChnTName";
            lblChnTName.ReadOnly = true;
            lblChnTName.Width = 200;
            //
            // CompanySearch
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
            Name = "CompanySearch";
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
                // The grid is bound through bsCompanys, so the row's DataBoundItem is the
                // CompanyProfile from the list; with MultiSelect off, index 0 is the one selected
                // row.
                _companyId = ((CompanyProfile)dgCompany.SelectedRows[0].DataBoundItem).CompanyId;
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Holds the CompanyId of the confirmed row; cancelling leaves it as it was.
        /// </summary>
        public string SelectedCompanyId
        {
            get { return _companyId; }
            set { _companyId = value; }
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
