/*
 * Modal picker that lists every user in a read-only grid and returns the one chosen. Users load in
 * the constructor. OK, or a double-click on a row, calls OnFinshSelected, which stores that row's
 * user id and closes with DialogResult.OK; the caller then reads SelectedUserId. Cancel closes
 * through the form's CancelButton without touching the id.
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
    public class UserSearch : UltraForm
    {
        private DataGridView dgCompany;
        private Button btnOK;
        private Button btnCancel;
        private BindingSource bsCompanys;
        private DataGridViewTextBoxColumn lblUserName;
        private DataGridViewTextBoxColumn lblDisplayName;
        private DataGridViewTextBoxColumn lblDepartment;
        private DataGridViewTextBoxColumn lblEmail;
        private string _userId;

        public UserSearch()
        {
            InitializeComponent();
            // The user list is fetched once, at construction; nothing here reloads the grid.
            List<UltraUser> users = AppProvider.Users.GetUserCollection();

            bsCompanys = new BindingSource();
            bsCompanys.DataSource = users;
            dgCompany.DataSource = bsCompanys;


            // Headers and button texts are translated only when a service container is found.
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
                // Each column's Name is its resource key, e.g. lblEmail.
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
            lblUserName = new DataGridViewTextBoxColumn();
            lblDisplayName = new DataGridViewTextBoxColumn();
            lblDepartment = new DataGridViewTextBoxColumn();
            lblEmail = new DataGridViewTextBoxColumn();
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
                lblUserName,
                lblDisplayName,
                lblDepartment,
                lblEmail});
            dgCompany.Location = new Point(12, 12);
            dgCompany.MultiSelect = false;
            dgCompany.Name = "dgCompany";
            dgCompany.ReadOnly = true;
            dgCompany.RowTemplate.Height = 23;
            dgCompany.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgCompany.Size = new Size(673, 308);
            dgCompany.TabIndex = 0;
            dgCompany.CellDoubleClick += dgCompany_CellDoubleClick;
            dgCompany.DoubleClick += dgCompany_DoubleClick;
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
            // lblUserName
            //
            lblUserName.DataPropertyName = "UserId";
            lblUserName.HeaderText = "User ID";
            lblUserName.Name = "lblUserName";
            lblUserName.ReadOnly = true;
            //
            // lblDisplayName
            //
            lblDisplayName.DataPropertyName = "Name";
            lblDisplayName.HeaderText = "Display Name";
            lblDisplayName.Name = "lblDisplayName";
            lblDisplayName.ReadOnly = true;
            lblDisplayName.Width = 210;
            //
            // lblDepartment
            //
            lblDepartment.DataPropertyName = "Department";
            lblDepartment.HeaderText = "Department";
            lblDepartment.Name = "lblDepartment";
            lblDepartment.ReadOnly = true;
            lblDepartment.Width = 200;
            //
            // lblEmail
            //
            lblEmail.DataPropertyName = "Email";
            lblEmail.HeaderText = "Email";
            lblEmail.Name = "lblEmail";
            lblEmail.ReadOnly = true;
            lblEmail.Width = 200;
            //
            // UserSearch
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
            Name = "UserSearch";
            ((ISupportInitialize)dgCompany).EndInit();
            ResumeLayout(false);
        }

        private void dgCompany_DoubleClick(object sender, EventArgs e)
        {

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
            // MultiSelect is off, so at most one row is selected; with none, an error is shown and
            // the dialog stays open.
            if (dgCompany.SelectedRows.Count <= 0)
            {
                IUltraUIService ui = (IUltraUIService)GetService(typeof(IUltraUIService));
                IResourcesService rs = (IResourcesService)GetService(typeof(IResourcesService));
                ui.ReportError(rs.GetString("Grid_Selected"), "", true);
            }
            else
            {
                // Column lblUserName is bound to the UserId property.
                _userId = dgCompany.SelectedRows[0].Cells["lblUserName"].Value.ToString();
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Null until a row is confirmed; nothing in this class reads a value set from outside.
        /// </summary>
        public string SelectedUserId
        {
            get { return _userId; }
            set { _userId = value; }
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
