using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using CN.COM.Obnovo.UltraForms.UserInterface;
using CN.COM.Obnovo.UltraForms;
using CN.COM.Obnovo.DataBase;
using CN.COM.Obnovo.DataBase.Entities;
using CN.COM.Obnovo.UltraForms.Application;
using CN.COM.Obnovo.UltraForms.Security;

namespace CN.COM.Obnovo.UltraCheque
{
    public class FormPassword : UltraForm
    {
        #region Contructor

        public FormPassword()
        {
            InitializeComponent();

            // Acquire the service and check it
            IServiceContainer container =
                (IServiceContainer)GetService(typeof(IServiceContainer));
            if (container != null)
            {
                // Service must be defined in main assembly itself.
                _resourceService =
                    (IResourcesService)container.GetService(typeof(IResourcesService));
                SetLabelText(_resourceService);
            }
        }
        #endregion

        #region Override

        private void SetLabelText(IResourcesService rs)
        {
            this.btnOK.Text = rs.GetString("btnOK");
            this.btnCancel.Text = rs.GetString("btnCancel");
            this.lblOldPassword.Text = rs.GetString("lblOldPassword");
            this.lblNewPassword.Text = rs.GetString("lblNewPassword");
            this.lblConfirmed.Text = rs.GetString("lblConfirmed");
            
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _resourceService = null;
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Private Variables
        private const float ruleRate = 3.9f;
        private Label lblOldPassword;
        private TextBox txtOldPassword;
        private Label lblNewPassword;
        private TextBox txtNewPassword;
        private Label lblConfirmed;
        private TextBox txtConfirmed;
        private Button btnCancel;
        private ErrorProvider MyErrorProvider;
        private IContainer components;
        private Button btnOK;
        private IResourcesService  _resourceService;

        #endregion

        #region UI

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblOldPassword = new System.Windows.Forms.Label();
            this.txtOldPassword = new System.Windows.Forms.TextBox();
            this.lblNewPassword = new System.Windows.Forms.Label();
            this.txtNewPassword = new System.Windows.Forms.TextBox();
            this.lblConfirmed = new System.Windows.Forms.Label();
            this.txtConfirmed = new System.Windows.Forms.TextBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.MyErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.MyErrorProvider)).BeginInit();
            this.SuspendLayout();
// lblOldPassword
// 
            this.lblOldPassword.Location = new System.Drawing.Point(12, 25);
            this.lblOldPassword.Name = "lblOldPassword";
            this.lblOldPassword.Size = new System.Drawing.Size(111, 21);
            this.lblOldPassword.TabIndex = 4;
            this.lblOldPassword.Text = "lblOldPassword";
// 
// txtOldPassword
// 
            this.txtOldPassword.Location = new System.Drawing.Point(129, 22);
            this.txtOldPassword.MaxLength = 20;
            this.txtOldPassword.Name = "txtOldPassword";
            this.txtOldPassword.Size = new System.Drawing.Size(197, 21);
            this.txtOldPassword.TabIndex = 1;
            this.txtOldPassword.UseSystemPasswordChar = true;
            this.txtOldPassword.Validated += new System.EventHandler(this.txtOldPassword_Validated);
// lblNewPassword
// 
            this.lblNewPassword.Location = new System.Drawing.Point(12, 64);
            this.lblNewPassword.Name = "lblNewPassword";
            this.lblNewPassword.Size = new System.Drawing.Size(111, 21);
            this.lblNewPassword.TabIndex = 4;
            this.lblNewPassword.Text = "lblNewPassword";
// 
// txtNewPassword
// 
            this.txtNewPassword.Location = new System.Drawing.Point(129, 61);
            this.txtNewPassword.MaxLength = 20;
            this.txtNewPassword.Name = "txtNewPassword";
            this.txtNewPassword.Size = new System.Drawing.Size(197, 21);
            this.txtNewPassword.TabIndex = 2;
            this.txtNewPassword.UseSystemPasswordChar = true;
// lblConfirmed
// 
            this.lblConfirmed.Location = new System.Drawing.Point(12, 97);
            this.lblConfirmed.Name = "lblConfirmed";
            this.lblConfirmed.Size = new System.Drawing.Size(111, 21);
            this.lblConfirmed.TabIndex = 4;
            this.lblConfirmed.Text = "lblConfirmed";
// 
// txtConfirmed
// 
            this.txtConfirmed.Location = new System.Drawing.Point(129, 97);
            this.txtConfirmed.MaxLength = 20;
            this.txtConfirmed.Name = "txtConfirmed";
            this.txtConfirmed.Size = new System.Drawing.Size(197, 21);
            this.txtConfirmed.TabIndex = 3;
            this.txtConfirmed.UseSystemPasswordChar = true;
// 
// btnCancel
// 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(251, 153);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "button1";
            this.btnCancel.UseVisualStyleBackColor = true;
// 
// btnOK
// 
            this.btnOK.Location = new System.Drawing.Point(128, 153);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "button1";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
// MyErrorProvider
// 
            this.MyErrorProvider.ContainerControl = this;
// FormPassword
// 
            this.ClientSize = new System.Drawing.Size(351, 188);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtConfirmed);
            this.Controls.Add(this.txtNewPassword);
            this.Controls.Add(this.txtOldPassword);
            this.Controls.Add(this.lblConfirmed);
            this.Controls.Add(this.lblNewPassword);
            this.Controls.Add(this.lblOldPassword);
            this.Name = "FormPassword";
            ((System.ComponentModel.ISupportInitialize)(this.MyErrorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Private Fields

        protected override void OnClosing(CancelEventArgs e)
        {
        }

        private bool ValidationRecord()
        {
            bool bValidation = true;
            if (string.IsNullOrEmpty(this.txtOldPassword.Text.Trim()))
            {
                this.MyErrorProvider.SetError(this.txtOldPassword, 
                    _resourceService.GetStringFormat("Validation_Required", this.lblOldPassword.Text));
                bValidation = false;
            }
            else
            {
                if (!AppProvider.Users.CheckOldPassword(UltraSecurityContext.Current.CurrentUser,txtOldPassword.Text))
                {
                    MyErrorProvider.SetError(txtOldPassword,"Old Password is Incorrect");
                    bValidation = false;
                }
                else
                {
                    this.MyErrorProvider.SetError(this.txtOldPassword, "");
                    
                }
            }
            #region 
            if (string.IsNullOrEmpty(this.txtNewPassword.Text.Trim()))
            {
                this.MyErrorProvider.SetError(this.txtNewPassword,  
                    _resourceService.GetStringFormat("Validation_Required", this.lblNewPassword.Text));
                bValidation = false;
            }
            else
            {
                if (!txtNewPassword.Text.Equals(txtConfirmed.Text))
                {
                    MyErrorProvider.SetError(txtConfirmed,
                            _resourceService.GetString("Validation_Password"));
                    bValidation = false;
                }
                else
                {
                    this.MyErrorProvider.SetError(this.txtNewPassword, "");
                    this.MyErrorProvider.SetError(this.txtConfirmed, "");
                }
            }

            #endregion
            return bValidation;
        }
        #endregion

        #region EventHandler

        private void txtOldPassword_Validated(object sender, System.EventArgs e)
        {
        }

        
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            if(ValidationRecord())
            {
                AppProvider.Users.UpdateUserPassword(UltraSecurityContext.Current.CurrentUser, txtNewPassword.Text);
                this.Close();
            }
            
        }
        #endregion

    }
}
