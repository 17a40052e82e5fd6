/*
 * A record-browsing form for company profiles built on UltraBaseForm, which calls back into this
 * class to count records, load one by row number, validate and delete. OnCommand adds Save, which
 * inserts or updates depending on FormMode. It also adds Search, which opens CompanySearch and
 * jumps to the chosen company's row. _currentProfile links these steps: GoToRecord sets it, and
 * both edit-mode Save and DeleteRecord read it.
 */
using System;
using System.Windows.Forms;
using CN.COM.Obnovo.UltraForms.UserInterface;
using static CN.COM.Obnovo.DataBase.AppProvider;
using CN.COM.Obnovo.DataBase.Entities;
using CN.COM.Obnovo.UltraForms;
using CN.COM.Obnovo.UltraForms.Security;

namespace CN.COM.Obnovo.UltraCheque
{
    public class TestForm : UltraBaseForm
    {
        private System.Windows.Forms.Label lblCode;
        private System.Windows.Forms.TextBox txtCompanyName;
        private System.Windows.Forms.Label lblChnName;
        private System.Windows.Forms.TextBox txtChnNmae;
        private System.Windows.Forms.Label lblChnTName;
        private System.Windows.Forms.TextBox txtChnTName;
        private System.Windows.Forms.Label lblPlease;
        private System.Windows.Forms.Label lblCompanyName;
        private System.Windows.Forms.TextBox txtCode;

        /// <summary>
        /// The profile shown on screen. Its CompanyId is kept when an edit is saved, and it is the
        /// object passed to delete.
        /// </summary>
        private CompanyProfile _currentProfile;

        public TestForm()
            : base(new string[] {"Back","Next","Search","New","Edit","Save","Delete","Print"}, true)
        {
            InitializeComponent();
        }

        protected override void OnCommand(string commandName)
        {
            if (commandName.Equals("Save"))
            {
                if (FormMode.Equals("New"))
                {
                    // In New mode the record gets a fresh GUID string as its CompanyId and is
                    // inserted under the current user's ID.
                    _currentProfile = new CompanyProfile(Guid.NewGuid().ToString(), txtCode.Text, txtCompanyName.Text, txtChnNmae.Text, txtChnTName.Text);
                    CN.COM.Obnovo.DataBase.AppProvider.System.InsertCompanyProfile(_currentProfile, UltraSecurityContext.Current.CurrentUser.UserID);
                }
                else
                {
                    // Otherwise a new profile object replaces the shown one, reusing its CompanyId
                    // so the save targets the same record.
                    CompanyProfile newProfile = new CompanyProfile(_currentProfile.CompanyId, txtCode.Text, txtCompanyName.Text, txtChnNmae.Text, txtChnTName.Text);
                    CN.COM.Obnovo.DataBase.AppProvider.System.SaveCompanyProfile(newProfile, UltraSecurityContext.Current.CurrentUser.UserID);
                    _currentProfile = newProfile;
                }
            }
            else if (commandName.Equals("Search"))
            {
                CompanySearch form = new CompanySearch();

                IFormManager formManger = (IFormManager)GetService(typeof(IFormManager));
                if (DialogResult.OK == formManger.ShowDialog(form))
                {
                    // The search dialog returns a company ID, which is turned into a row number;
                    // that number updates CurrentRecordNum and then loads the record.
                    int rownum = CN.COM.Obnovo.DataBase.AppProvider.System.GetRowNumByCompanyId(form.SelectedCompanyId);
                    CurrentRecordNum = rownum;
                    GoToRecord(rownum);
                }
            }
            // Runs for every command, including Save and Search, after the handling above.
            base.OnCommand(commandName);
        }

        private void InitializeComponent()
        {
            this.lblCode = new System.Windows.Forms.Label();
            this.txtCode = new System.Windows.Forms.TextBox();
            this.txtCompanyName = new System.Windows.Forms.TextBox();
            this.lblChnName = new System.Windows.Forms.Label();
            this.txtChnNmae = new System.Windows.Forms.TextBox();
            this.lblChnTName = new System.Windows.Forms.Label();
            this.txtChnTName = new System.Windows.Forms.TextBox();
            this.lblPlease = new System.Windows.Forms.Label();
            this.lblCompanyName = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.BaseErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // LblCode
            // 
            this.lblCode.Location = new System.Drawing.Point(12, 83);
            this.lblCode.Name = "lblCode";
            this.lblCode.Size = new System.Drawing.Size(128, 21);
            this.lblCode.TabIndex = 1;
            this.lblCode.Text = "lblCode";
            // 
            // TxtCode
            // 
            this.txtCode.Location = new System.Drawing.Point(142, 83);
            this.txtCode.MaxLength = 20;
            this.txtCode.Name = "txtCode";
            this.txtCode.Size = new System.Drawing.Size(172, 21);
            this.txtCode.TabIndex = 0;
            this.txtCode.Validated += new System.EventHandler(this.txtCode_Validated);
            // 
            // TxtCompanyName
            // 
            this.txtCompanyName.Location = new System.Drawing.Point(142, 167);
            this.txtCompanyName.MaxLength = 200;
            this.txtCompanyName.Name = "txtCompanyName";
            this.txtCompanyName.Size = new System.Drawing.Size(492, 21);
            this.txtCompanyName.TabIndex = 1;
            this.txtCompanyName.Validated += new System.EventHandler(this.txtCode_Validated);
            // 
            // lblChnName
            // 
            this.lblChnName.Location = new System.Drawing.Point(12, 208);
            this.lblChnName.Name = "lblChnName";
            this.lblChnName.Size = new System.Drawing.Size(128, 21);
            this.lblChnName.TabIndex = 1;
            this.lblChnName.Text = "lblChineseName";
            // 
            // txtChnNmae
            // 
            this.txtChnNmae.Location = new System.Drawing.Point(142, 208);
            this.txtChnNmae.MaxLength = 200;
            this.txtChnNmae.Name = "txtChnNmae";
            this.txtChnNmae.Size = new System.Drawing.Size(492, 21);
            this.txtChnNmae.TabIndex = 2;
            // 
            // lblChnTName
            // 
            this.lblChnTName.Location = new System.Drawing.Point(12, 245);
            this.lblChnTName.Name = "lblChnTName";
            this.lblChnTName.Size = new System.Drawing.Size(128, 21);
            this.lblChnTName.TabIndex = 1;
            this.lblChnTName.Text = "lblChineseTName";
            // 
            // txtChnTName
            // 
            this.txtChnTName.Location = new System.Drawing.Point(142, 245);
            this.txtChnTName.MaxLength = 200;
            this.txtChnTName.Name = "txtChnTName";
            this.txtChnTName.Size = new System.Drawing.Size(492, 21);
            this.txtChnTName.TabIndex = 3;
            // 
            // lblPlease
            // 
            this.lblPlease.Location = new System.Drawing.Point(12, 132);
            this.lblPlease.Name = "lblPlease";
            this.lblPlease.Size = new System.Drawing.Size(302, 21);
            this.lblPlease.TabIndex = 1;
            this.lblPlease.Text = "lblPlease";
            // 
            // lblCompanyName
            // 
            this.lblCompanyName.Location = new System.Drawing.Point(12, 170);
            this.lblCompanyName.Name = "lblCompanyName";
            this.lblCompanyName.Size = new System.Drawing.Size(128, 21);
            this.lblCompanyName.TabIndex = 1;
            this.lblCompanyName.Text = "lblCompanyName";
            // 
            // TestForm
            // 
            this.ClientSize = new System.Drawing.Size(692, 293);
            this.Controls.Add(this.txtChnTName);
            this.Controls.Add(this.txtChnNmae);
            this.Controls.Add(this.txtCompanyName);
            this.Controls.Add(this.txtCode);
            this.Controls.Add(this.lblPlease);
            this.Controls.Add(this.lblChnTName);
            this.Controls.Add(this.lblChnName);
            this.Controls.Add(this.lblCode);
            this.Controls.Add(this.lblCompanyName);
            this.Name = "TestForm";
            this.Controls.SetChildIndex(this.lblCompanyName, 0);
            this.Controls.SetChildIndex(this.lblCode, 0);
            this.Controls.SetChildIndex(this.lblChnName, 0);
            this.Controls.SetChildIndex(this.lblChnTName, 0);
            this.Controls.SetChildIndex(this.lblPlease, 0);
            this.Controls.SetChildIndex(this.txtCode, 0);
            this.Controls.SetChildIndex(this.txtCompanyName, 0);
            this.Controls.SetChildIndex(this.txtChnNmae, 0);
            this.Controls.SetChildIndex(this.txtChnTName, 0);
            ((System.ComponentModel.ISupportInitialize)(this.BaseErrorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        protected override bool ValidationRecord()
        {
            bool result = true;

            // Both the code check and the name check always run, so errors on code and name appear
            // together. Example: a code of three spaces trims to empty and, unless the box is
            // read-only, gets Validation_Required formatted with the label text.
            if (string.IsNullOrEmpty(txtCode.Text.Trim()) && !txtCode.ReadOnly)
            {
                BaseErrorProvider.SetError(txtCode, _resourceService.GetStringFormat("Validation_Required", lblCode.Text));
                result = false;
            }
            else
            {
                // Duplicate codes are rejected only when adding; when editing, the record keeps
                // its code without this check.
                if (FormMode.Equals("New") && CN.COM.Obnovo.DataBase.AppProvider.System.CheckCodeExistence(txtCode.Text) && !txtCode.ReadOnly)
                {
                    BaseErrorProvider.SetError(txtCode, _resourceService.GetStringFormat("Validation_Existence", txtCode.Text));
                    result = false;
                }
                else
                {
                    // An empty string clears any earlier error mark on the box.
                    BaseErrorProvider.SetError(txtCode, "");
                }
            }

            if (string.IsNullOrEmpty(txtCompanyName.Text.Trim()) && !txtCompanyName.ReadOnly)
            {
                BaseErrorProvider.SetError(txtCompanyName, _resourceService.GetStringFormat("Validation_Required", lblCompanyName.Text));
                result = false;
            }
            else
            {
                BaseErrorProvider.SetError(txtCompanyName, "");
            }

            return result;
        }

        protected override int ReceiveRecordCount()
        {
            return CN.COM.Obnovo.DataBase.AppProvider.System.GetCompanyCount();
        }

        protected override void GoToRecord(int rownum)
        {
            // Also updates _currentProfile, which edit-mode Save and DeleteRecord rely on.
            CompanyProfile profile = CN.COM.Obnovo.DataBase.AppProvider.System.GetCompanyProfileByRowNum(rownum);
            _currentProfile = profile;
            txtCode.Text = profile.CompanyCode;
            txtCompanyName.Text = profile.CompanyName;
            txtChnNmae.Text = profile.ChineseName;
            txtChnTName.Text = profile.ChineseNameT;
        }

        protected override bool DeleteRecord()
        {
            CN.COM.Obnovo.DataBase.AppProvider.System.DeleteCompanyProfile(_currentProfile);
            return true;
        }

        /// <summary>
        /// Wired to both the code box and the company name box, so leaving either one re-runs the
        /// whole record validation.
        /// </summary>
        private void txtCode_Validated(object sender, EventArgs e)
        {
            this.ValidationRecord();
        }
    }
}
