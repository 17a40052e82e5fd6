/*
 * Logs a user in and picks the working company. The company combo is bound to AppProvider.System's
 * company list, and OK passes the entered credentials to UltraSecurityContext.Current.LoginUser.
 * Only when that call returns without an UltraException is the chosen company stored as
 * AppProvider.System.CurrentCompany and the dialog closed with OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using CN.COM.Obnovo.Common;
using CN.COM.Obnovo.DataBase;
using CN.COM.Obnovo.DataBase.Entities;
using CN.COM.Obnovo.UltraForms.Application;
using CN.COM.Obnovo.UltraForms.Security;
using CN.COM.Obnovo.UltraForms.UserInterface;

namespace CN.COM.Obnovo.UltraCheque
{
    /// <summary>
    /// Asks for the user id, password and company; a wrong login is reported and asked again.
    /// </summary>
    public class FormLogin : UltraForm
    {
        private Label lblUserName;
        private TextBox txtUserName;
        private Label lblPassword;
        private TextBox txtPassword;
        private Label lblCompany;
        private ComboBox cbbCompany;
        private Button btnOK;
        private Button btnCancel;

        public FormLogin()
        {
            InitializeComponent();
            List<CompanyProfile> companies = AppProvider.System.GetCompanyCollection();
            cbbCompany.DisplayMember = "CompanyName";
            cbbCompany.DataSource = companies;

            IServiceContainer sc = (IServiceContainer)GetService(typeof(IServiceContainer));
            if (sc != null)
            {
                IResourcesService rs = (IResourcesService)sc.GetService(typeof(IResourcesService));
                // The title key is the full type name with dots replaced by underscores,
                // CN_COM_Obnovo_UltraCheque_FormLogin.
                Text = rs.GetString(GetType().ToString().Replace(".", "_"));
                lblUserName.Text = rs.GetString("lblUserName");
                lblPassword.Text = rs.GetString("lblPassword");
                lblCompany.Text = rs.GetString("lblCompany");
                btnOK.Text = rs.GetString("btnOK");
                btnCancel.Text = rs.GetString("btnCancel");
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Only the user id is trimmed; the password is passed exactly as typed.
                UltraSecurityContext.Current.LoginUser(txtUserName.Text.Trim(), txtPassword.Text);
            }
            catch (UltraException ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Only the password is cleared, so the user id and company stay for the next try.
                txtPassword.Text = "";
                return;
            }
            // SelectedItem is a CompanyProfile because the combo is bound to the list itself, with
            // CompanyName only shown.
            AppProvider.System.CurrentCompany = (CompanyProfile)cbbCompany.SelectedItem;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            lblUserName = new Label();
            txtUserName = new TextBox();
            lblPassword = new Label();
            txtPassword = new TextBox();
            lblCompany = new Label();
            cbbCompany = new ComboBox();
            btnOK = new Button();
            btnCancel = new Button();
            SuspendLayout();
            //
            // lblUserName
            //
            lblUserName.Location = new Point(12, 18);
            lblUserName.Name = "lblUserName";
            lblUserName.Size = new Size(100, 21);
            lblUserName.Text = "User ID";
            //
            // txtUserName
            //
            txtUserName.Location = new Point(118, 15);
            txtUserName.Name = "txtUserName";
            txtUserName.Size = new Size(180, 21);
            txtUserName.TabIndex = 0;
            //
            // lblPassword
            //
            lblPassword.Location = new Point(12, 48);
            lblPassword.Name = "lblPassword";
            lblPassword.Size = new Size(100, 21);
            lblPassword.Text = "Password";
            //
            // txtPassword
            //
            txtPassword.Location = new Point(118, 45);
            txtPassword.Name = "txtPassword";
            txtPassword.PasswordChar = '*';
            txtPassword.Size = new Size(180, 21);
            txtPassword.TabIndex = 1;
            //
            // lblCompany
            //
            lblCompany.Location = new Point(12, 78);
            lblCompany.Name = "lblCompany";
            lblCompany.Size = new Size(100, 21);
            lblCompany.Text = "Company";
            //
            // cbbCompany
            //
            cbbCompany.DropDownStyle = ComboBoxStyle.DropDownList;
            cbbCompany.Location = new Point(118, 75);
            cbbCompany.Name = "cbbCompany";
            cbbCompany.Size = new Size(180, 21);
            cbbCompany.TabIndex = 2;
            //
            // btnOK
            //
            btnOK.Location = new Point(142, 112);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(75, 23);
            btnOK.TabIndex = 3;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += btnOK_Click;
            //
            // btnCancel
            //
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(223, 112);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 4;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            //
            // FormLogin
            //
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(312, 148);
            Controls.Add(lblUserName);
            Controls.Add(txtUserName);
            Controls.Add(lblPassword);
            Controls.Add(txtPassword);
            Controls.Add(lblCompany);
            Controls.Add(cbbCompany);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormLogin";
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
