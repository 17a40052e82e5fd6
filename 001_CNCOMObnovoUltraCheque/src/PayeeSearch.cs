/*
 * A modal dialog for picking a payee. It loads payees into a read-only, single-row grid through a
 * BindingSource and lets the user narrow the list by code, contact person and company. Choosing
 * goes through OK or a double-click on cell content, and both lead to OnFinshSelected, which
 * stores the row's payee ID, sets DialogResult.OK and closes the form. The caller then reads
 * SelectedPayeeId. Labels and headers get localized text when a resources service is found.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using CN.COM.Obnovo.UltraForms.UserInterface;
using CN.COM.Obnovo.UltraForms.Application;
using System.ComponentModel.Design;
using static CN.COM.Obnovo.DataBase.AppProvider;
using CN.COM.Obnovo.DataBase.Entities;

namespace CN.COM.Obnovo.UltraCheque
{
    public class PayeeSearch : UltraForm
    {
        private System.Windows.Forms.DataGridView dgCompany;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.BindingSource bs;
        private Label lblSCode;
        private TextBox txtCode;
        private Label lblSCompany;
        private TextBox txtCompany;
        private Button btnSearch;
        private Label lblSContactPerson;
        private TextBox txtContactPerson;
        private Label lblMsg;
        private DataGridViewTextBoxColumn lblCode;
        private DataGridViewTextBoxColumn colCompanyId;
        private DataGridViewTextBoxColumn ComapnyId;
        private DataGridViewTextBoxColumn lblAddress;
        private DataGridViewTextBoxColumn lblCompany;
        private DataGridViewTextBoxColumn lblContactPerson;
        private DataGridViewTextBoxColumn lblPhone;
        private DataGridViewTextBoxColumn lblFax;
        private DataGridViewTextBoxColumn lblEmail;

        /// <summary>
        /// Holds the PayeeID of the chosen row and stays unset until a selection succeeds.
        /// </summary>
        private string _payeeId;

        public PayeeSearch()
        {
            this.InitializeComponent();
            // All three filters are null for the first fill of the grid; Search later passes the
            // typed values instead.
            List<Payee> payeeCol = Payees.GetPayeeCollection(null,null,null);

            bs = new BindingSource();
            bs.DataSource = payeeCol;
            this.dgCompany.DataSource = bs;

            // Localization runs only when the form can reach a service container; without one, the
            // labels keep their designer text.
            IServiceContainer container = (IServiceContainer)GetService(typeof(IServiceContainer));
            if (container != null)
            {
                IResourcesService resService = (IResourcesService)container.GetService(typeof(IResourcesService));
                this.SetLabelText(resService);
            }
        }

        private void SetLabelText(IResourcesService rs)
        {
            // Each column's Name doubles as its resource key, so renaming a column in the designer
            // changes which string its header gets.
            foreach (DataGridViewColumn dc in this.dgCompany.Columns)
            {
                dc.HeaderText = rs.GetString(dc.Name);
            }

            this.btnOK.Text = rs.GetString("btnOK");
            this.btnCancel.Text = rs.GetString("btnCancel");
            this.btnSearch.Text = rs.GetString("btnSearch");
            this.lblMsg.Text = rs.GetString("Record_Top100");
            this.lblSCode.Text = rs.GetString("lblCode");
            this.lblSCompany.Text = rs.GetString("lblCompany");
            this.lblSContactPerson.Text = rs.GetString("lblContactPerson");
        }

        private void InitializeComponent()
        {
            this.dgCompany = new System.Windows.Forms.DataGridView();
            this.lblCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCompanyId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ComapnyId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblAddress = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblCompany = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblContactPerson = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblPhone = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblFax = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblEmail = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblSCode = new System.Windows.Forms.Label();
            this.txtCode = new System.Windows.Forms.TextBox();
            this.lblSCompany = new System.Windows.Forms.Label();
            this.txtCompany = new System.Windows.Forms.TextBox();
            this.btnSearch = new System.Windows.Forms.Button();
            this.lblSContactPerson = new System.Windows.Forms.Label();
            this.txtContactPerson = new System.Windows.Forms.TextBox();
            this.lblMsg = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dgCompany)).BeginInit();
            this.SuspendLayout();
            // 
            // dgCompany
            // 
            this.dgCompany.AllowUserToAddRows = false;
            this.dgCompany.AllowUserToDeleteRows = false;
            this.dgCompany.AllowUserToOrderColumns = true;
            this.dgCompany.BackgroundColor = System.Drawing.Color.AliceBlue;
            this.dgCompany.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.RaisedHorizontal;
            this.dgCompany.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgCompany.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.lblCode,
            this.colCompanyId,
            this.ComapnyId,
            this.lblAddress,
            this.lblCompany,
            this.lblContactPerson,
            this.lblPhone,
            this.lblFax,
            this.lblEmail});
            this.dgCompany.Location = new System.Drawing.Point(12, 83);
            this.dgCompany.MultiSelect = false;
            this.dgCompany.Name = "dgCompany";
            this.dgCompany.ReadOnly = true;
            this.dgCompany.RowTemplate.Height = 23;
            this.dgCompany.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgCompany.Size = new System.Drawing.Size(673, 267);
            this.dgCompany.TabIndex = 5;
            this.dgCompany.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgCompany_CellDoubleClick);
            this.dgCompany.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgCompany_CellContentDoubleClick);
            this.dgCompany.DoubleClick += new System.EventHandler(this.dgCompany_DoubleClick);
            // 
            // lblCode
            // 
            this.lblCode.DataPropertyName = "PayeeCode";
            this.lblCode.HeaderText = "編號";
            this.lblCode.Name = "lblCode";
            this.lblCode.ReadOnly = true;
            this.lblCode.Width = 40;
            // 
            // colCompanyId
            // 
            this.colCompanyId.DataPropertyName = "PayeeID";
            this.colCompanyId.HeaderText = "ID";
            this.colCompanyId.Name = "colCompanyId";
            this.colCompanyId.ReadOnly = true;
            this.colCompanyId.Visible = false;
            // 
            // ComapnyId
            // 
            this.ComapnyId.DataPropertyName = "CompanyID";
            this.ComapnyId.HeaderText = "ComapnyId";
            this.ComapnyId.Name = "ComapnyId";
            this.ComapnyId.ReadOnly = true;
            this.ComapnyId.Visible = false;
            // 
            // lblAddress
            // 
            this.lblAddress.DataPropertyName = "Address";
            this.lblAddress.HeaderText = "Address";
            this.lblAddress.Name = "lblAddress";
            this.lblAddress.ReadOnly = true;
            this.lblAddress.Visible = false;
            // 
            // lblCompany
            // 
            this.lblCompany.DataPropertyName = "Company";
            this.lblCompany.HeaderText = "Company";
            this.lblCompany.Name = "lblCompany";
            this.lblCompany.ReadOnly = true;
            this.lblCompany.Width = 240;
            // 
            // lblContactPerson
            // 
            this.lblContactPerson.DataPropertyName = "ContactPerson";
            this.lblContactPerson.HeaderText = "Contact Person";
            this.lblContactPerson.Name = "lblContactPerson";
            this.lblContactPerson.ReadOnly = true;
            this.lblContactPerson.Width = 120;
            // 
            // lblPhone
            // 
            this.lblPhone.DataPropertyName = "Phone";
            this.lblPhone.HeaderText = "Phone";
            this.lblPhone.Name = "lblPhone";
            this.lblPhone.ReadOnly = true;
            this.lblPhone.Width = 120;
            // 
            // lblFax
            // 
            this.lblFax.DataPropertyName = "Fax";
            this.lblFax.HeaderText = "Fax";
            this.lblFax.Name = "lblFax";
            this.lblFax.ReadOnly = true;
            this.lblFax.Visible = false;
            this.lblFax.Width = 120;
            // 
            // lblEmail
            // 
            this.lblEmail.DataPropertyName = "Email";
            this.lblEmail.HeaderText = "Email";
            this.lblEmail.Name = "lblEmail";
            this.lblEmail.ReadOnly = true;
            this.lblEmail.Width = 120;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(487, 367);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "button1";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(610, 367);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "button1";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // lblSCode
            // 
            this.lblSCode.Location = new System.Drawing.Point(12, 9);
            this.lblSCode.Name = "lblSCode";
            this.lblSCode.Size = new System.Drawing.Size(99, 21);
            this.lblSCode.TabIndex = 4;
            this.lblSCode.Text = "lblCode";
            // 
            // txtCode
            // 
            this.txtCode.Location = new System.Drawing.Point(117, 9);
            this.txtCode.Name = "txtCode";
            this.txtCode.Size = new System.Drawing.Size(155, 21);
            this.txtCode.TabIndex = 1;
            // 
            // lblSCompany
            // 
            this.lblSCompany.Location = new System.Drawing.Point(12, 36);
            this.lblSCompany.Name = "lblSCompany";
            this.lblSCompany.Size = new System.Drawing.Size(99, 21);
            this.lblSCompany.TabIndex = 4;
            this.lblSCompany.Text = "lblCompany";
            // 
            // txtCompany
            // 
            this.txtCompany.Location = new System.Drawing.Point(117, 36);
            this.txtCompany.Name = "txtCompany";
            this.txtCompany.Size = new System.Drawing.Size(439, 21);
            this.txtCompany.TabIndex = 3;
            // 
            // btnSearch
            // 
            this.btnSearch.Location = new System.Drawing.Point(610, 31);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(75, 23);
            this.btnSearch.TabIndex = 4;
            this.btnSearch.Text = "Search";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // lblSContactPerson
            // 
            this.lblSContactPerson.Location = new System.Drawing.Point(278, 9);
            this.lblSContactPerson.Name = "lblSContactPerson";
            this.lblSContactPerson.Size = new System.Drawing.Size(117, 21);
            this.lblSContactPerson.TabIndex = 4;
            this.lblSContactPerson.Text = "lblContactPerson";
            // 
            // txtContactPerson
            // 
            this.txtContactPerson.Location = new System.Drawing.Point(401, 9);
            this.txtContactPerson.Name = "txtContactPerson";
            this.txtContactPerson.Size = new System.Drawing.Size(155, 21);
            this.txtContactPerson.TabIndex = 2;
            // 
            // lblMsg
            // 
            this.lblMsg.ForeColor = System.Drawing.Color.OrangeRed;
            this.lblMsg.Location = new System.Drawing.Point(12, 61);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new System.Drawing.Size(544, 21);
            this.lblMsg.TabIndex = 4;
            this.lblMsg.Text = "lblCompany";
            // 
            // PayeeSearch
            // 
            this.AcceptButton = this.btnSearch;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(699, 422);
            this.Controls.Add(this.txtCompany);
            this.Controls.Add(this.txtContactPerson);
            this.Controls.Add(this.txtCode);
            this.Controls.Add(this.lblMsg);
            this.Controls.Add(this.lblSCompany);
            this.Controls.Add(this.lblSContactPerson);
            this.Controls.Add(this.lblSCode);
            this.Controls.Add(this.btnSearch);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.dgCompany);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PayeeSearch";
            ((System.ComponentModel.ISupportInitialize)(this.dgCompany)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void dgCompany_DoubleClick(object sender, EventArgs e)
        {
           
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.OnFinshSelected();
        }

        private void OnFinshSelected()
        {
            if (dgCompany.SelectedRows.Count > 0)
            {
                // MultiSelect is off and whole rows are selected, so index 0 is the single chosen
                // row. The value comes from the hidden colCompanyId column, which is bound to
                // PayeeID.
                _payeeId = dgCompany.SelectedRows[0].Cells["colCompanyId"].Value.ToString();
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else
            {
                // When no row is selected, the dialog stays open and the Grid_Selected message is
                // shown through the UI service.
                IUltraUIService uiService = (IUltraUIService)GetService(typeof(IUltraUIService));
                IResourcesService res = (IResourcesService)GetService(typeof(IResourcesService));

                uiService.ReportError(res.GetString("Grid_Selected"), "", true);
            }
        }

        public string SelectedPayeeId
        {
            get { return _payeeId; }
            set { _payeeId = value; }
        }

        private void dgCompany_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
        }

        private void dgCompany_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            this.OnFinshSelected();
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            // Arguments go in the order code, contact person, company, which differs from the
            // on-screen layout, and each filter is trimmed first. Because AcceptButton is
            // btnSearch, pressing Enter also runs this.
            List<Payee> payeeCol = Payees.GetPayeeCollection(txtCode.Text.Trim(), txtContactPerson.Text.Trim(), txtCompany.Text.Trim());
            bs = new BindingSource();
            bs.DataSource = payeeCol;
            this.dgCompany.DataSource = bs;
        }
    }

    
}
