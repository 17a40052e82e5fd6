/*
 * A small dialog whose OK button starts a separate backup program and then shuts down this
 * application. Its button and label texts are localized through the resource service, which is
 * found via the form's service container.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel.Design;

using CN.COM.Obnovo.UltraForms.Application;
using CN.COM.Obnovo.DataBase;
using CN.COM.Obnovo.UltraForms.UserInterface;

namespace CN.COM.Obnovo.UltraCheque
{
	/// <summary>
	/// <para>Class Name:BackupForm.</para>
	/// <para>Description:starts the database backup tool and closes the application.</para>
	/// </summary>
	public class BackupForm : UltraForm
	{
		private const float ruleRate = 3.9f;
		private IResourcesService _resourceService;

		/// <summary>
		/// Initializes a new instance of the UltraCheque.BackupForm class.
		/// </summary>
		public BackupForm()
		{
			InitializeComponent();

			// If no container is available, SetLabelText is skipped and the buttons keep the
			// designer text.
			IServiceContainer serviceContainer = (IServiceContainer)this.GetService(typeof(IServiceContainer));
			if (serviceContainer != null)
			{
				_resourceService = (IResourcesService)serviceContainer.GetService(typeof(IResourcesService));
				SetLabelText(_resourceService);
			}
		}

		/// <summary>
		/// Sets the text of the labels and buttons that appear on this dialog.
		/// </summary>
		/// <param name="rs">The resource service to pull the strings from.</param>
		private void SetLabelText(IResourcesService rs)
		{
			btnOK.Text = rs.GetString("btnOK");
			btnCancel.Text = rs.GetString("btnCancel");
			lblOldPassword.Text = rs.GetString("lblOldPassword");
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_resourceService = null;
				// components is created in InitializeComponent, which the constructor runs first,
				// so it is set by the time Dispose is called.
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lblOldPassword = new System.Windows.Forms.Label();
			this.txtOldPassword = new System.Windows.Forms.TextBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.MyErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this.MyErrorProvider)).BeginInit();
			this.SuspendLayout();
			// 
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
			this.txtOldPassword.Size = new System.Drawing.Size(279, 21);
			this.txtOldPassword.TabIndex = 1;
			this.txtOldPassword.UseSystemPasswordChar = true;
			this.txtOldPassword.Validated += new System.EventHandler(this.txtOldPassword_Validated);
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
			// 
			// MyErrorProvider
			// 
			this.MyErrorProvider.ContainerControl = this;
			// 
			// BackupForm
			// 
			this.ClientSize = new System.Drawing.Size(490, 188);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.txtOldPassword);
			this.Controls.Add(this.lblOldPassword);
			this.Name = "BackupForm";
			((System.ComponentModel.ISupportInitialize)(this.MyErrorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#region Private Methods

		/// <summary>
		/// Empty override with no base call, so the Closing event is not raised for this form.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
		}

		#endregion

		private System.Windows.Forms.Label lblOldPassword;
		private System.Windows.Forms.TextBox txtOldPassword;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.ErrorProvider MyErrorProvider;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btnOK;

		private void txtOldPassword_Validated(object sender, EventArgs e)
		{

		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// The program is started by file name alone, and the call does not wait for it to
			// finish. Application.Exit then closes this application's forms while the backup
			// program keeps running.
			System.Diagnostics.Process.Start("BackupDB.exe");
			Application.Exit();
			
		}
	}
}
