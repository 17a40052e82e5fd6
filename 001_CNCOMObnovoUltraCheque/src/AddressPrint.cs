/*
 * Lets a user pick payees from a searchable grid and print their address, contact and company
 * values with a layout chosen from one format group. Initialize resolves the format group from its
 * parameter, fills the layout combo and loads a shared template data set. OnCommand fills that
 * template once per selected row, copies each filled row into an empty data set with the same
 * schema, and hands it with the layout XML to a print form. The template is marked accepted on
 * load and rolled back after each print, so each print starts from its loaded values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using CN.COM.Obnovo.Common;
using CN.COM.Obnovo.DataBase;
using CN.COM.Obnovo.DataBase.Entities;
using CN.COM.Obnovo.UltraForms.UserInterface;
using CN.COM.Obnovo.UltraCheque.Common;

namespace CN.COM.Obnovo.UltraCheque
{
	public class AddressPrint : UltraBaseForm
	{
		private DataGridView dgCompany;
		private BindingSource bs;
		private Label lblSCode;
		private TextBox txtCode;
		private Label lblSCompany;
		private TextBox txtCompany;
		private Button btnSearch;
		private Label lblSContactPerson;
		private TextBox txtContactPerson;
		private Label lblMsg;

		private string _payeeId;
		private FormatInfo _formatInfo;
		private DataGridViewTextBoxColumn lblCode;
		/// <summary>
		/// Hidden column bound to PayeeId. OnCommand reads it by name to look up each selected
		/// payee.
		/// </summary>
		private DataGridViewTextBoxColumn colCompanyId;
		private DataGridViewTextBoxColumn ComapnyId;
		private DataGridViewTextBoxColumn lblAddress;
		private DataGridViewTextBoxColumn lblCompany;
		private DataGridViewTextBoxColumn lblContactPerson;
		private DataGridViewTextBoxColumn lblPhone;
		private DataGridViewTextBoxColumn lblFax;
		private DataGridViewTextBoxColumn lblEmail;
		private ComboBox cbbFormat;
		/// <summary>
		/// Same instance as the one cached by FormCommon, so edits made here are seen by any other
		/// user of the same id until they are rejected.
		/// </summary>
		private DataSet _defaultFormat;
		private Label lblFormat;

		public AddressPrint()
		{
			AddToolButtons(new string[] { "Print" });
			InitializeComponent();

			// Initial grid fill with no filter values. A search later replaces this binding.
			List<Payee> data = AppProvider.Payees.GetPayeeCollection(null, null, null);

			bs = new BindingSource();
			bs.DataSource = data;
			dgCompany.DataSource = bs;

		}

		public override void Initialize(string param)
		{
			// With an empty parameter the form is closed and base.Initialize is skipped.
			if (String.IsNullOrEmpty(param))
			{
				IUltraUIService ultraUIService = (IUltraUIService)this.GetService(typeof(IUltraUIService));
				ultraUIService.ReportError(_resourceService.GetString("error_FormParam"), "", false);
				this.Close();

				return;
			}
			// A null result means the parameter names no known format group, and that case is
			// handled the same way as an empty parameter.
			_formatInfo = AppProvider.Formats.GetFormatInfoById(param);
			if (_formatInfo != null)
			{
				BuildList();
				_defaultFormat = FormCommon.GetSchemaByID(param);
				// Marks the loaded values as original, so the RejectChanges call after printing
				// restores them.
				_defaultFormat.AcceptChanges();
			}
			else
			{
				IUltraUIService ultraUIService = (IUltraUIService)this.GetService(typeof(IUltraUIService));
				ultraUIService.ReportError(_resourceService.GetString("error_FormParam"), "", false);
				this.Close();

				return;
			}
			base.Initialize(param);
		}

		private void BuildList()
		{
			// Layouts of the current group. The combo shows Name and yields FormatId, which
			// OnCommand passes to GetFormatById.
			List<Format> formatCol = AppProvider.Formats.GetFormatCollection(_formatInfo.FormatInfoId);
			BindingSource bs = new BindingSource();
			bs.DataSource = formatCol;

			cbbFormat.DataSource = bs;
			cbbFormat.DisplayMember = "Name";
			cbbFormat.ValueMember = "FormatId";
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			SetToolButtonValid("Print", true);
		}

		protected override void OnCommand(string commandName)
		{
			if (commandName.Equals("Print") && cbbFormat.SelectedValue != null)
			{

				Format format = AppProvider.Formats.GetFormatById(cbbFormat.SelectedValue.ToString());
				DataSet ds = new DataSet();
				// Clone copies the tables and schema but no rows, so ds starts empty and gains one
				// row per selected payee in each of the three tables.
				ds = _defaultFormat.Clone();
				foreach (DataGridViewRow item in dgCompany.SelectedRows)
				{
					string id = item.Cells["colCompanyId"].Value.ToString();
					Payee payee = AppProvider.Payees.GetPayeeById(id);
					// Only row 0 of each template table is used. Its value cell is overwritten and
					// its whole ItemArray is copied, so its other columns carry over unchanged.
					// Two selected payees give two rows each in address, contact and company.
					_defaultFormat.Tables["address"].Rows[0]["value"]=payee.Address ;
					ds.Tables["address"].Rows.Add(_defaultFormat.Tables["address"].Rows[0].ItemArray);

					_defaultFormat.Tables["contact"].Rows[0]["value"] = payee.ContactPerson;
					ds.Tables["contact"].Rows.Add(_defaultFormat.Tables["contact"].Rows[0].ItemArray);

					_defaultFormat.Tables["company"].Rows[0]["value"] = payee.Company;
					ds.Tables["company"].Rows.Add(_defaultFormat.Tables["company"].Rows[0].ItemArray);
				}
				ds.AcceptChanges();

				//clear and reject all Modify
				_defaultFormat.RejectChanges();

				// The selected-row count passed here matches the number of rows added to each
				// table.
				PrintListForm printForm = new PrintListForm(_formatInfo.FormatInfoId, format.FormatXml, ds, dgCompany.SelectedRows.Count);
				IFormManager formManager = (IFormManager)this.GetService(typeof(IFormManager));
				formManager.ShowPrintForm(printForm);
			}
			else
			{
				IUltraUIService ultraUIService = (IUltraUIService)this.GetService(typeof(IUltraUIService));
				ultraUIService.ReportError("Address Fromat is Required", "", true);
			}
			base.OnCommand(commandName);
		}

		protected override void OnResetLanguage()
		{
			foreach (DataGridViewColumn item in dgCompany.Columns)
			{
				// Column names double as resource keys, so renaming a grid column changes which
				// string its header gets.
				item.HeaderText = _resourceService.GetString(item.Name);
			}

			btnSearch.Text = _resourceService.GetString("btnSearch");
			lblMsg.Text = _resourceService.GetString("Record_Top100");
			lblSCode.Text = _resourceService.GetString("lblCode");
			lblSCompany.Text = _resourceService.GetString("lblCompany");
			lblSContactPerson.Text = _resourceService.GetString("lblContactPerson");
		}

		protected override void OnSetControlReadOnly()
		{
			txtCode.ReadOnly = false;
			txtCode.BackColor = Globals.EditableColor;

			txtCompany.ReadOnly = false;
			txtCompany.BackColor = Globals.EditableColor;

			txtContactPerson.ReadOnly = false;
			txtContactPerson.BackColor = Globals.EditableColor;

			btnSearch.Enabled = true;

			cbbFormat.Enabled = true;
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
			this.lblSCode = new System.Windows.Forms.Label();
			this.txtCode = new System.Windows.Forms.TextBox();
			this.lblSCompany = new System.Windows.Forms.Label();
			this.txtCompany = new System.Windows.Forms.TextBox();
			this.btnSearch = new System.Windows.Forms.Button();
			this.lblSContactPerson = new System.Windows.Forms.Label();
			this.txtContactPerson = new System.Windows.Forms.TextBox();
			this.lblMsg = new System.Windows.Forms.Label();
			this.cbbFormat = new System.Windows.Forms.ComboBox();
			this.lblFormat = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.BaseErrorProvider)).BeginInit();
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
			this.dgCompany.Location = new System.Drawing.Point(12, 132);
			this.dgCompany.Name = "dgCompany";
			this.dgCompany.ReadOnly = true;
			this.dgCompany.RowTemplate.Height = 23;
			this.dgCompany.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.dgCompany.Size = new System.Drawing.Size(673, 267);
			this.dgCompany.TabIndex = 5;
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
			this.colCompanyId.DataPropertyName = "PayeeId";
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
			// lblSCode
			// 
			this.lblSCode.Location = new System.Drawing.Point(12, 56);
			this.lblSCode.Name = "lblSCode";
			this.lblSCode.Size = new System.Drawing.Size(99, 21);
			this.lblSCode.TabIndex = 4;
			this.lblSCode.Text = "lblCode";
			// 
			// txtCode
			// 
			this.txtCode.Location = new System.Drawing.Point(117, 56);
			this.txtCode.Name = "txtCode";
			this.txtCode.Size = new System.Drawing.Size(155, 21);
			this.txtCode.TabIndex = 1;
			// 
			// lblSCompany
			// 
			this.lblSCompany.Location = new System.Drawing.Point(12, 83);
			this.lblSCompany.Name = "lblSCompany";
			this.lblSCompany.Size = new System.Drawing.Size(99, 21);
			this.lblSCompany.TabIndex = 4;
			this.lblSCompany.Text = "lblCompany";
			// 
			// txtCompany
			// 
			this.txtCompany.Location = new System.Drawing.Point(117, 83);
			this.txtCompany.Name = "txtCompany";
			this.txtCompany.Size = new System.Drawing.Size(439, 21);
			this.txtCompany.TabIndex = 3;
			// 
			// btnSearch
			// 
			this.btnSearch.Location = new System.Drawing.Point(610, 78);
			this.btnSearch.Name = "btnSearch";
			this.btnSearch.Size = new System.Drawing.Size(75, 23);
			this.btnSearch.TabIndex = 4;
			this.btnSearch.Text = "Search";
			this.btnSearch.UseVisualStyleBackColor = true;
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			// 
			// lblSContactPerson
			// 
			this.lblSContactPerson.Location = new System.Drawing.Point(278, 56);
			this.lblSContactPerson.Name = "lblSContactPerson";
			this.lblSContactPerson.Size = new System.Drawing.Size(117, 21);
			this.lblSContactPerson.TabIndex = 4;
			this.lblSContactPerson.Text = "lblContactPerson";
			// 
			// txtContactPerson
			// 
			this.txtContactPerson.Location = new System.Drawing.Point(401, 56);
			this.txtContactPerson.Name = "txtContactPerson";
			this.txtContactPerson.Size = new System.Drawing.Size(155, 21);
			this.txtContactPerson.TabIndex = 2;
			// 
			// lblMsg
			// 
			this.lblMsg.ForeColor = System.Drawing.Color.OrangeRed;
			this.lblMsg.Location = new System.Drawing.Point(12, 108);
			this.lblMsg.Name = "lblMsg";
			this.lblMsg.Size = new System.Drawing.Size(544, 21);
			this.lblMsg.TabIndex = 4;
			this.lblMsg.Text = "lblCompany";
			// 
			// cbbFormat
			// 
			this.cbbFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbbFormat.FormattingEnabled = true;
			this.cbbFormat.Location = new System.Drawing.Point(166, 405);
			this.cbbFormat.Name = "cbbFormat";
			this.cbbFormat.Size = new System.Drawing.Size(457, 20);
			this.cbbFormat.TabIndex = 6;
			// 
			// lblFormat
			// 
			this.lblFormat.Location = new System.Drawing.Point(61, 406);
			this.lblFormat.Name = "lblFormat";
			this.lblFormat.Size = new System.Drawing.Size(99, 21);
			this.lblFormat.TabIndex = 4;
			this.lblFormat.Text = "lblFormat";
			// 
			// AddressPrint
			// 
			this.ClientSize = new System.Drawing.Size(702, 463);
			this.Controls.Add(this.cbbFormat);
			this.Controls.Add(this.txtCompany);
			this.Controls.Add(this.txtContactPerson);
			this.Controls.Add(this.dgCompany);
			this.Controls.Add(this.txtCode);
			this.Controls.Add(this.lblMsg);
			this.Controls.Add(this.lblFormat);
			this.Controls.Add(this.lblSCompany);
			this.Controls.Add(this.lblSContactPerson);
			this.Controls.Add(this.lblSCode);
			this.Controls.Add(this.btnSearch);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddressPrint";
			this.Controls.SetChildIndex(this.btnSearch, 0);
			this.Controls.SetChildIndex(this.lblSCode, 0);
			this.Controls.SetChildIndex(this.lblSContactPerson, 0);
			this.Controls.SetChildIndex(this.lblSCompany, 0);
			this.Controls.SetChildIndex(this.lblFormat, 0);
			this.Controls.SetChildIndex(this.lblMsg, 0);
			this.Controls.SetChildIndex(this.txtCode, 0);
			this.Controls.SetChildIndex(this.dgCompany, 0);
			this.Controls.SetChildIndex(this.txtContactPerson, 0);
			this.Controls.SetChildIndex(this.txtCompany, 0);
			this.Controls.SetChildIndex(this.cbbFormat, 0);
			((System.ComponentModel.ISupportInitialize)(this.BaseErrorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgCompany)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#region Public Property


		public string SelectedPayeeId
		{
			get { return _payeeId; }
			set { _payeeId = value; }
		}
		#endregion

		private void btnSearch_Click(object sender, EventArgs e)
		{
			// Empty boxes are sent as empty strings after trimming, while the constructor sends
			// null. A new BindingSource replaces the old one instead of refreshing it.
			List<Payee> data = AppProvider.Payees.GetPayeeCollection(txtCode.Text.Trim(), txtContactPerson.Text.Trim(), txtCompany.Text.Trim());
			bs = new BindingSource();
			bs.DataSource = data;
			dgCompany.DataSource = bs;
		}

		public override string GetFormParam()
		{
			if (_formatInfo != null)
			{
				// Upper-cased id of the format group, or an empty string while Initialize has not
				// found one.
				return _formatInfo.FormatInfoId.ToUpper();
			}
			return "";
		}


	}
}
