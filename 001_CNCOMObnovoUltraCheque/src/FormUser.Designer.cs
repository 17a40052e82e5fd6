namespace CN.COM.Obnovo.UltraCheque
{
    partial class FormUser
    {
        private System.Windows.Forms.Label lblUserName;
        private System.Windows.Forms.Label lblDisplayName;
        private System.Windows.Forms.TextBox txtDisplayName;
        private System.Windows.Forms.Label lblEmail;
        private System.Windows.Forms.TextBox txtEmail;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.Label lblDepartment;
        private System.Windows.Forms.ComboBox cbbDepartment;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Label lblConfirmed;
        private System.Windows.Forms.TextBox txtConfirmed;
        private System.Windows.Forms.DataGridView dgUserFunction;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.DataGridViewTextBoxColumn FunctionName;
        private System.Windows.Forms.DataGridViewCheckBoxColumn AllSelect;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Search;
        private System.Windows.Forms.DataGridViewCheckBoxColumn New;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Edit;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Save;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Delete;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Print;
        private System.Windows.Forms.DataGridViewCheckBoxColumn IsAllow;
        private System.Windows.Forms.DataGridViewTextBoxColumn FunctionId;
        private System.Windows.Forms.DataGridViewTextBoxColumn UserId;
        private System.Windows.Forms.DataGridViewTextBoxColumn ControlId;

        private void InitializeComponent()
        {
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.lblUserName = new System.Windows.Forms.Label();
            this.lblDisplayName = new System.Windows.Forms.Label();
            this.txtDisplayName = new System.Windows.Forms.TextBox();
            this.lblEmail = new System.Windows.Forms.Label();
            this.txtEmail = new System.Windows.Forms.TextBox();
            this.lblDepartment = new System.Windows.Forms.Label();
            this.cbbDepartment = new System.Windows.Forms.ComboBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.lblConfirmed = new System.Windows.Forms.Label();
            this.txtConfirmed = new System.Windows.Forms.TextBox();
            this.dgUserFunction = new System.Windows.Forms.DataGridView();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.FunctionName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AllSelect = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Search = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.New = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Edit = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Save = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Delete = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Print = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.IsAllow = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.FunctionId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UserId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ControlId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.BaseErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgUserFunction)).BeginInit();
            this.SuspendLayout();
            // 
            // txtUserName
            // 
            this.txtUserName.Location = new System.Drawing.Point(154, 53);
            this.txtUserName.MaxLength = 20;
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(197, 21);
            this.txtUserName.TabIndex = 1;
            this.txtUserName.Validated += new System.EventHandler(this.txtCode_Validated);
            // 
            // lblUserName
            // 
            this.lblUserName.Location = new System.Drawing.Point(12, 53);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(128, 21);
            this.lblUserName.TabIndex = 3;
            this.lblUserName.Text = "lblUserName";
            // 
            // lblDisplayName
            // 
            this.lblDisplayName.Location = new System.Drawing.Point(12, 112);
            this.lblDisplayName.Name = "lblDisplayName";
            this.lblDisplayName.Size = new System.Drawing.Size(128, 21);
            this.lblDisplayName.TabIndex = 3;
            this.lblDisplayName.Text = "lblDisplayName";
            // 
            // txtDisplayName
            // 
            this.txtDisplayName.Location = new System.Drawing.Point(154, 112);
            this.txtDisplayName.MaxLength = 200;
            this.txtDisplayName.Name = "txtDisplayName";
            this.txtDisplayName.Size = new System.Drawing.Size(197, 21);
            this.txtDisplayName.TabIndex = 3;
            this.txtDisplayName.Validated += new System.EventHandler(this.txtCode_Validated);
            // 
            // lblEmail
            // 
            this.lblEmail.Location = new System.Drawing.Point(10, 148);
            this.lblEmail.Name = "lblEmail";
            this.lblEmail.Size = new System.Drawing.Size(128, 21);
            this.lblEmail.TabIndex = 3;
            this.lblEmail.Text = "lblEmail";
            // 
            // txtEmail
            // 
            this.txtEmail.Location = new System.Drawing.Point(152, 148);
            this.txtEmail.MaxLength = 50;
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.Size = new System.Drawing.Size(199, 21);
            this.txtEmail.TabIndex = 4;
            // 
            // lblDepartment
            // 
            this.lblDepartment.Location = new System.Drawing.Point(402, 53);
            this.lblDepartment.Name = "lblDepartment";
            this.lblDepartment.Size = new System.Drawing.Size(128, 21);
            this.lblDepartment.TabIndex = 3;
            this.lblDepartment.Text = "lblDepartment";
            // 
            // cbbDepartment
            // 
            this.cbbDepartment.FormattingEnabled = true;
            this.cbbDepartment.Location = new System.Drawing.Point(518, 53);
            this.cbbDepartment.Name = "cbbDepartment";
            this.cbbDepartment.Size = new System.Drawing.Size(229, 20);
            this.cbbDepartment.TabIndex = 2;
            // 
            // lblPassword
            // 
            this.lblPassword.Location = new System.Drawing.Point(402, 112);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(110, 21);
            this.lblPassword.TabIndex = 3;
            this.lblPassword.Text = "lblPassword";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(518, 112);
            this.txtPassword.MaxLength = 200;
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(229, 21);
            this.txtPassword.TabIndex = 6;
            this.txtPassword.UseSystemPasswordChar = true;
            this.txtPassword.Validated += new System.EventHandler(this.txtCode_Validated);
            // 
            // lblConfirmed
            // 
            this.lblConfirmed.Location = new System.Drawing.Point(402, 148);
            this.lblConfirmed.Name = "lblConfirmed";
            this.lblConfirmed.Size = new System.Drawing.Size(110, 21);
            this.lblConfirmed.TabIndex = 3;
            this.lblConfirmed.Text = "lblConfirmed";
            // 
            // txtConfirmed
            // 
            this.txtConfirmed.Location = new System.Drawing.Point(518, 148);
            this.txtConfirmed.MaxLength = 200;
            this.txtConfirmed.Name = "txtConfirmed";
            this.txtConfirmed.Size = new System.Drawing.Size(229, 21);
            this.txtConfirmed.TabIndex = 7;
            this.txtConfirmed.UseSystemPasswordChar = true;
            this.txtConfirmed.Validated += new System.EventHandler(this.txtCode_Validated);
            // 
            // dgUserFunction
            // 
            this.dgUserFunction.AllowUserToAddRows = false;
            this.dgUserFunction.AllowUserToDeleteRows = false;
            this.dgUserFunction.BackgroundColor = System.Drawing.Color.GhostWhite;
            this.dgUserFunction.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgUserFunction.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.FunctionName,
            this.AllSelect,
            this.Search,
            this.New,
            this.Edit,
            this.Save,
            this.Delete,
            this.Print,
            this.IsAllow,
            this.FunctionId,
            this.UserId,
            this.ControlId});
            this.dgUserFunction.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dgUserFunction.Location = new System.Drawing.Point(14, 190);
            this.dgUserFunction.Name = "dgUserFunction";
            this.dgUserFunction.RowTemplate.Height = 23;
            this.dgUserFunction.Size = new System.Drawing.Size(733, 252);
            this.dgUserFunction.TabIndex = 8;
            this.dgUserFunction.CellMouseUp += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgUserFunction_CellMouseUp);
            this.dgUserFunction.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgUserFunction_CellValueChanged);
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Location = new System.Drawing.Point(518, 87);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(108, 16);
            this.checkBox1.TabIndex = 5;
            this.checkBox1.Text = "Reset Password";
            this.checkBox1.UseVisualStyleBackColor = true;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // FunctionName
            // 
            this.FunctionName.DataPropertyName = "FunctionName";
            this.FunctionName.HeaderText = "FunctionName";
            this.FunctionName.Name = "FunctionName";
            this.FunctionName.ReadOnly = true;
            this.FunctionName.Width = 200;
            // 
            // AllSelect
            // 
            this.AllSelect.DataPropertyName = "AllSelect";
            this.AllSelect.HeaderText = "All Select";
            this.AllSelect.Name = "AllSelect";
            // 
            // Search
            // 
            this.Search.DataPropertyName = "Search";
            this.Search.HeaderText = "Search";
            this.Search.Name = "Search";
            this.Search.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Search.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Search.Width = 80;
            // 
            // New
            // 
            this.New.DataPropertyName = "New";
            this.New.HeaderText = "New";
            this.New.Name = "New";
            this.New.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.New.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.New.Width = 80;
            // 
            // Edit
            // 
            this.Edit.DataPropertyName = "Edit";
            this.Edit.HeaderText = "Edit";
            this.Edit.Name = "Edit";
            this.Edit.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Edit.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Edit.Width = 80;
            // 
            // Save
            // 
            this.Save.DataPropertyName = "Save";
            this.Save.HeaderText = "Save";
            this.Save.Name = "Save";
            this.Save.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Save.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Save.Width = 80;
            // 
            // Delete
            // 
            this.Delete.DataPropertyName = "Delete";
            this.Delete.HeaderText = "Delete";
            this.Delete.Name = "Delete";
            this.Delete.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Delete.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Delete.Width = 80;
            // 
            // Print
            // 
            this.Print.DataPropertyName = "Print";
            this.Print.HeaderText = "Print";
            this.Print.Name = "Print";
            this.Print.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Print.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Print.Width = 80;
            // 
            // IsAllow
            // 
            this.IsAllow.DataPropertyName = "IsAllow";
            this.IsAllow.HeaderText = "IsAllow";
            this.IsAllow.Name = "IsAllow";
            this.IsAllow.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.IsAllow.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.IsAllow.Visible = false;
            this.IsAllow.Width = 60;
            // 
            // FunctionId
            // 
            this.FunctionId.DataPropertyName = "FunctionId";
            this.FunctionId.HeaderText = "FunctionId";
            this.FunctionId.Name = "FunctionId";
            this.FunctionId.Visible = false;
            // 
            // UserId
            // 
            this.UserId.DataPropertyName = "UserId";
            this.UserId.HeaderText = "UserId";
            this.UserId.Name = "UserId";
            this.UserId.Visible = false;
            // 
            // ControlId
            // 
            this.ControlId.DataPropertyName = "ControlId";
            this.ControlId.HeaderText = "ControlId";
            this.ControlId.Name = "ControlId";
            this.ControlId.Visible = false;
            // 
            // FormUser
            // 
            this.ClientSize = new System.Drawing.Size(769, 445);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.dgUserFunction);
            this.Controls.Add(this.cbbDepartment);
            this.Controls.Add(this.lblEmail);
            this.Controls.Add(this.lblConfirmed);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.lblDisplayName);
            this.Controls.Add(this.lblDepartment);
            this.Controls.Add(this.lblUserName);
            this.Controls.Add(this.txtConfirmed);
            this.Controls.Add(this.txtEmail);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.txtDisplayName);
            this.Controls.Add(this.txtUserName);
            this.Name = "FormUser";
            this.Controls.SetChildIndex(this.txtUserName, 0);
            this.Controls.SetChildIndex(this.txtDisplayName, 0);
            this.Controls.SetChildIndex(this.txtPassword, 0);
            this.Controls.SetChildIndex(this.txtEmail, 0);
            this.Controls.SetChildIndex(this.txtConfirmed, 0);
            this.Controls.SetChildIndex(this.lblUserName, 0);
            this.Controls.SetChildIndex(this.lblDepartment, 0);
            this.Controls.SetChildIndex(this.lblDisplayName, 0);
            this.Controls.SetChildIndex(this.lblPassword, 0);
            this.Controls.SetChildIndex(this.lblConfirmed, 0);
            this.Controls.SetChildIndex(this.lblEmail, 0);
            this.Controls.SetChildIndex(this.cbbDepartment, 0);
            this.Controls.SetChildIndex(this.dgUserFunction, 0);
            this.Controls.SetChildIndex(this.checkBox1, 0);
            ((System.ComponentModel.ISupportInitialize)(this.BaseErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgUserFunction)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
