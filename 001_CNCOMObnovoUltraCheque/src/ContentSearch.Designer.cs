using System.ComponentModel;
using System.Windows.Forms;
using CN.COM.Obnovo.UltraForms.UserInterface;
using CN.COM.Obnovo.UltraForms.Security;
using CN.COM.Obnovo.DataBase;
using CN.COM.Obnovo.DataBase.Entities;
using CN.COM.Obnovo.UltraForms.Application;
using System.Collections.Generic;
using System;


namespace CN.COM.Obnovo.UltraCheque
{
    /// <summary>
    /// Company 選擇窗口
    /// </summary>
    public class ContentSearch : UltraForm   
    {
        #region 建構式

        /// <summary>
        /// 建立ContentSearch實例
        /// </summary>
        public ContentSearch(FormatInfo formatInfo)
        {
            InitializeComponent();
            _formatInfo = formatInfo;
            List<Content> contents = AppProvider.Contents.GetContentCollection(
                    _formatInfo.FormatInfoId, null, null, null,null);
            bs = new BindingSource();
            bs.DataSource = contents;
            dgCompany.DataSource = bs;
// Get the Multi Language Resource Service
            System.ComponentModel.Design.IServiceContainer  container =
                (System.ComponentModel.Design.IServiceContainer )GetService(typeof(System.ComponentModel.Design.IServiceContainer));
// Acquire the service and check it
            if (container != null)
            {
                // Service must be defined in main assembly itself.
                IResourcesService resourceService = (IResourcesService)container.GetService(
                    typeof(IResourcesService));
                SetLabelText(resourceService);
            }    
        }

        private void SetLabelText(IResourcesService rs)
        {
            foreach (DataGridViewColumn column in this.dgCompany.Columns)
            {
                column.HeaderText = rs.GetString(column.Name);
            }
            this.btnOK.Text = rs.GetString("btnOK");
            this.btnCancel.Text = rs.GetString("btnCancel");
            this.btnSearch.Text = rs.GetString("btnSearch");
            this.lblMsg.Text = rs.GetString("Record_Top100");
            this.lblSCode.Text = rs.GetString("lblCode");
            this.lblsCompany.Text = rs.GetString("lblCompany");
            this.lblsFormat.Text = rs.GetString("lblFormat");
            _lblText = rs.GetString("AccountNo");
            if (!_isFormatCode)
                this.lblsCategory.Text = rs.GetString("lblCategory");
            else
                this.lblsCategory.Text = rs.GetString("AccountNo");
        }
        
        #endregion

        #region 私有變數

        private DataGridView dgCompany;
        private Button btnOK;
        private Button btnCancel;

        private BindingSource  bs;
        private Label lblSCode;
        private TextBox txtCode;
        private Label lblsCompany;
        private TextBox txtCompany;
        private Button btnSearch;
        private Label lblsFormat;
        private TextBox txtFormt;
        private DataGridViewTextBoxColumn lblCode;
        private DataGridViewTextBoxColumn FormatInfoId;
        private DataGridViewTextBoxColumn colCompanyId;
        private DataGridViewTextBoxColumn ComapnyId;
        private DataGridViewTextBoxColumn lblFormat;
        private DataGridViewTextBoxColumn lblRemark;
        private DataGridViewTextBoxColumn lblCompany;
        private DataGridViewTextBoxColumn lblCategory;
        private DataGridViewTextBoxColumn Content2;
        private DataGridViewTextBoxColumn Content3;
        private DataGridViewTextBoxColumn Content4;
        private DataGridViewTextBoxColumn lblContentNum;
        private DataGridViewTextBoxColumn ContentXml;
        private Label lblMsg;
        private string  _contentId;

        #endregion
        private Label lblsCategory;
        private TextBox txtCategory;
        private FormatInfo _formatInfo;
        private bool _isFormatCode = false;

        public bool IsFormatCode
        {
            get { return _isFormatCode; }
            set 
            { 
                _isFormatCode = value;
                if (_isFormatCode) 
                    lblsCategory.Text = _lblText;
            }
        }
        private void InitializeComponent()
        {
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            this.dgCompany = new System.Windows.Forms.DataGridView();
            this.lblCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FormatInfoId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCompanyId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ComapnyId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblFormat = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblRemark = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblCompany = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblCategory = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Content2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Content3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Content4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblContentNum = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ContentXml = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblSCode = new System.Windows.Forms.Label();
            this.txtCode = new System.Windows.Forms.TextBox();
            this.lblsCompany = new System.Windows.Forms.Label();
            this.txtCompany = new System.Windows.Forms.TextBox();
            this.btnSearch = new System.Windows.Forms.Button();
            this.lblsFormat = new System.Windows.Forms.Label();
            this.txtFormt = new System.Windows.Forms.TextBox();
            this.lblMsg = new System.Windows.Forms.Label();
            this.lblsCategory = new System.Windows.Forms.Label();
            this.txtCategory = new System.Windows.Forms.TextBox();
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
            this.FormatInfoId,
            this.colCompanyId,
            this.ComapnyId,
            this.lblFormat,
            this.lblRemark,
            this.lblCompany,
            this.lblCategory,
            this.Content2,
            this.Content3,
            this.Content4,
            this.lblContentNum,
            this.ContentXml});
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
            // 
            // lblCode
            // 
            this.lblCode.DataPropertyName = "ContentCode";
            this.lblCode.HeaderText = "編號";
            this.lblCode.Name = "lblCode";
            this.lblCode.ReadOnly = true;
            // 
            // FormatInfoId
            // 
            this.FormatInfoId.DataPropertyName = "FormatInfoId";
            this.FormatInfoId.HeaderText = "Format Info id";
            this.FormatInfoId.Name = "FormatInfoId";
            this.FormatInfoId.ReadOnly = true;
            this.FormatInfoId.Visible = false;
            // 
            // colCompanyId
            // 
            this.colCompanyId.DataPropertyName = "ContentId";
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
            // lblFormat
            // 
            this.lblFormat.DataPropertyName = "FormatId";
            this.lblFormat.HeaderText = "Name";
            this.lblFormat.Name = "lblFormat";
            this.lblFormat.ReadOnly = true;
            this.lblFormat.Width = 200;
            // 
            // lblRemark
            // 
            this.lblRemark.DataPropertyName = "Remark";
            this.lblRemark.HeaderText = "Remark";
            this.lblRemark.Name = "lblRemark";
            this.lblRemark.ReadOnly = true;
            this.lblRemark.Visible = false;
            this.lblRemark.Width = 400;
            // 
            // lblCompany
            // 
            this.lblCompany.DataPropertyName = "Content1";
            this.lblCompany.HeaderText = "Content1";
            this.lblCompany.Name = "lblCompany";
            this.lblCompany.ReadOnly = true;
            this.lblCompany.Width = 200;
            // 
            // lblCategory
            // 
            this.lblCategory.DataPropertyName = "Category";
            this.lblCategory.HeaderText = "Category";
            this.lblCategory.Name = "lblCategory";
            this.lblCategory.ReadOnly = true;
            // 
            // Content2
            // 
            this.Content2.DataPropertyName = "Content2";
            this.Content2.HeaderText = "Content2";
            this.Content2.Name = "Content2";
            this.Content2.ReadOnly = true;
            this.Content2.Visible = false;
            // 
            // Content3
            // 
            this.Content3.DataPropertyName = "Content3";
            this.Content3.HeaderText = "Content3";
            this.Content3.Name = "Content3";
            this.Content3.ReadOnly = true;
            this.Content3.Visible = false;
            // 
            // Content4
            // 
            this.Content4.DataPropertyName = "Conten4";
            this.Content4.HeaderText = "Content4";
            this.Content4.Name = "Content4";
            this.Content4.ReadOnly = true;
            this.Content4.Visible = false;
            // 
            // lblContentNum
            // 
            this.lblContentNum.DataPropertyName = "ContentNum";
            dataGridViewCellStyle4.Format = "##,###.00";
            this.lblContentNum.DefaultCellStyle = dataGridViewCellStyle4;
            this.lblContentNum.HeaderText = "ContentNum";
            this.lblContentNum.Name = "lblContentNum";
            this.lblContentNum.ReadOnly = true;
            // 
            // ContentXml
            // 
            this.ContentXml.DataPropertyName = "ContentXml";
            this.ContentXml.HeaderText = "ContentXml";
            this.ContentXml.Name = "ContentXml";
            this.ContentXml.ReadOnly = true;
            this.ContentXml.Visible = false;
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
            // lblsCompany
            // 
            this.lblsCompany.Location = new System.Drawing.Point(12, 36);
            this.lblsCompany.Name = "lblsCompany";
            this.lblsCompany.Size = new System.Drawing.Size(99, 21);
            this.lblsCompany.TabIndex = 4;
            this.lblsCompany.Text = "lblCompany";
            // 
            // txtCompany
            // 
            this.txtCompany.Location = new System.Drawing.Point(117, 36);
            this.txtCompany.Name = "txtCompany";
            this.txtCompany.Size = new System.Drawing.Size(155, 21);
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
            // lblsFormat
            // 
            this.lblsFormat.Location = new System.Drawing.Point(311, 9);
            this.lblsFormat.Name = "lblsFormat";
            this.lblsFormat.Size = new System.Drawing.Size(117, 21);
            this.lblsFormat.TabIndex = 4;
            this.lblsFormat.Text = "lblFormat";
            // 
            // txtFormt
            // 
            this.txtFormt.Location = new System.Drawing.Point(434, 9);
            this.txtFormt.Name = "txtFormt";
            this.txtFormt.Size = new System.Drawing.Size(155, 21);
            this.txtFormt.TabIndex = 2;
            // 
            // lblMsg
            // 
            this.lblMsg.ForeColor = System.Drawing.Color.OrangeRed;
            this.lblMsg.Location = new System.Drawing.Point(12, 61);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new System.Drawing.Size(544, 21);
            this.lblMsg.TabIndex = 4;
            this.lblMsg.Text = "lblMsg";
            // 
            // lblsCategory
            // 
            this.lblsCategory.Location = new System.Drawing.Point(311, 36);
            this.lblsCategory.Name = "lblsCategory";
            this.lblsCategory.Size = new System.Drawing.Size(117, 21);
            this.lblsCategory.TabIndex = 4;
            this.lblsCategory.Text = "lblCategory";
            // 
            // txtCategory
            // 
            this.txtCategory.Location = new System.Drawing.Point(434, 33);
            this.txtCategory.Name = "txtCategory";
            this.txtCategory.Size = new System.Drawing.Size(155, 21);
            this.txtCategory.TabIndex = 2;
            // 
            // ContentSearch
            // 
            this.AcceptButton = this.btnSearch;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(699, 422);
            this.Controls.Add(this.txtCompany);
            this.Controls.Add(this.txtCategory);
            this.Controls.Add(this.txtFormt);
            this.Controls.Add(this.txtCode);
            this.Controls.Add(this.lblMsg);
            this.Controls.Add(this.lblsCompany);
            this.Controls.Add(this.lblsCategory);
            this.Controls.Add(this.lblsFormat);
            this.Controls.Add(this.lblSCode);
            this.Controls.Add(this.btnSearch);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.dgCompany);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ContentSearch";
            ((System.ComponentModel.ISupportInitialize)(this.dgCompany)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #region 事件處理章程
        /// <summary>
        /// OK按鈕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            this.OnFinshSelected();
        }

        /// <summary>
        /// 完成選擇
        /// </summary>
        private void OnFinshSelected()
        {
            if (this.dgCompany.SelectedRows.Count <= 0)
            {
                IUltraUIService service =
                    (IUltraUIService)GetService(typeof(IUltraUIService));

                IResourcesService resourceService = 
                    (IResourcesService)GetService(typeof(IResourcesService));
                 
                service.ReportError(resourceService.GetString("Grid_Selected"), "", true);
                

            }
            else
            {
                this._contentId  = this.dgCompany.SelectedRows[0].Cells["colCompanyId"].Value.ToString();
                 DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void dgCompany_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            
        }

        private void dgCompany_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            this.OnFinshSelected();
        }

        #endregion

        private void btnSearch_Click(object sender, System.EventArgs e)
        {
            List<Content> contents;
            if (!_isFormatCode)
            {
                contents = AppProvider.Contents.GetContentCollection(
                       _formatInfo.FormatInfoId,
                       this.txtFormt.Text.Trim(), this.txtCode.Text.Trim(), this.txtCompany.Text.Trim(), txtCategory.Text.Trim());
            }
            else
            {
                contents =
                    AppProvider.Contents.GetContentCollectionByAccoutNo(
                        _formatInfo.FormatInfoId,
                        this.txtFormt.Text.Trim(), this.txtCode.Text.Trim(), this.txtCompany.Text.Trim(), txtCategory.Text.Trim());
            }
                    bs = new BindingSource();
            bs.DataSource = contents;
            dgCompany.DataSource = bs;
        }

        public string SelectedContentId
        {
            get { return _contentId; }
            set { _contentId = value; }
        }
        private string _lblText;


    }
}
