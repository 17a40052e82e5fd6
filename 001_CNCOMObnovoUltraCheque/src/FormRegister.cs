/*
 * Collects registration details through _hasher. The constructor shows the machine code from
 * hashGetDriveID read-only, loads the stored user, company and email values, then localizes the
 * title and every Label and Button. OK writes the four trimmed entries back through the Hasher
 * setters and closes with OK; the key field starts empty.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using CN.COM.Obnovo.UltraForms.Application;
using CN.COM.Obnovo.UltraForms.UserInterface;
using CN.COM.Obnovo.UltraForms.Utility;

namespace CN.COM.Obnovo.UltraCheque
{
    /// <summary>
    /// 注册窗口: shows this machine's code and stores the registration the user enters; the
    /// licence check compares the stored key again at its next turn.
    /// </summary>
    public class FormRegister : UltraForm
    {
        private Label lblMachineCode;
        private TextBox txtMachineCode;
        private Label lblUserName;
        private TextBox txtUserName;
        private Label lblCompany;
        private TextBox txtCompany;
        private Label lblEmail;
        private TextBox txtEmail;
        private Label lblRegisterKey;
        private TextBox txtRegisterKey;
        private Button btnOK;
        private Button btnCancel;
        private Hasher _hasher = new Hasher();

        public FormRegister()
        {
            InitializeComponent();
            txtMachineCode.Text = _hasher.hashGetDriveID();
            txtUserName.Text = _hasher.GetUserValue();
            txtCompany.Text = _hasher.GetCompanyValue();
            txtEmail.Text = _hasher.GetEmailValue();

            IServiceContainer sc = (IServiceContainer)GetService(typeof(IServiceContainer));
            if (sc != null)
            {
                IResourcesService rs = (IResourcesService)sc.GetService(typeof(IResourcesService));
                Text = rs.GetString(GetType().ToString().Replace(".", "_"));
                foreach (Control control in Controls)
                {
                    // Text boxes are left out because they already hold the values loaded above;
                    // labels and buttons are keyed by their Name.
                    if (control is Label || control is Button)
                        control.Text = rs.GetString(control.Name);
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            _hasher.SetUserValue(txtUserName.Text.Trim());
            _hasher.SetCompanyValue(txtCompany.Text.Trim());
            _hasher.SetEmailValue(txtEmail.Text.Trim());
            // The key is stored as entered, with no check in this form; the dialog closes with OK
            // whatever it holds.
            _hasher.SetRegistryValue(txtRegisterKey.Text.Trim());
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Lays out one row and derives both control names from name, so Email gives lblEmail and
        /// txtEmail, which also serve as the localization keys; the label sits 3 pixels below the
        /// box top.
        /// </summary>
        private static void Place(Label label, TextBox textBox, string name, int top, int tabIndex)
        {
            label.Location = new Point(12, top + 3);
            label.Name = "lbl" + name;
            label.Size = new Size(120, 21);
            label.Text = name;
            textBox.Location = new Point(138, top);
            textBox.Name = "txt" + name;
            textBox.Size = new Size(260, 21);
            textBox.TabIndex = tabIndex;
        }

        private void InitializeComponent()
        {
            lblMachineCode = new Label();
            txtMachineCode = new TextBox();
            lblUserName = new Label();
            txtUserName = new TextBox();
            lblCompany = new Label();
            txtCompany = new TextBox();
            lblEmail = new Label();
            txtEmail = new TextBox();
            lblRegisterKey = new Label();
            txtRegisterKey = new TextBox();
            btnOK = new Button();
            btnCancel = new Button();
            SuspendLayout();
            Place(lblMachineCode, txtMachineCode, "MachineCode", 15, 0);
            txtMachineCode.ReadOnly = true;
            Place(lblUserName, txtUserName, "UserName", 45, 1);
            Place(lblCompany, txtCompany, "Company", 75, 2);
            Place(lblEmail, txtEmail, "Email", 105, 3);
            Place(lblRegisterKey, txtRegisterKey, "RegisterKey", 135, 4);
            //
            // btnOK
            //
            btnOK.Location = new Point(242, 172);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(75, 23);
            btnOK.TabIndex = 5;
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += btnOK_Click;
            //
            // btnCancel
            //
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(323, 172);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 6;
            btnCancel.UseVisualStyleBackColor = true;
            //
            // FormRegister
            //
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(412, 208);
            Controls.AddRange(new Control[] { lblMachineCode, txtMachineCode, lblUserName, txtUserName, lblCompany, txtCompany,
                lblEmail, txtEmail, lblRegisterKey, txtRegisterKey, btnOK, btnCancel });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormRegister";
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
