namespace CN.COM.Obnovo.UltraCheque
{
    partial class FormImport
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.btnFloder = new System.Windows.Forms.Button();
            this.fbdOldPath = new System.Windows.Forms.FolderBrowserDialog();
            this.txtOldPath = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.btnStart = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.pbBar = new System.Windows.Forms.ProgressBar();
            this.label3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnFloder
            // 
            this.btnFloder.Location = new System.Drawing.Point(381, 45);
            this.btnFloder.Name = "btnFloder";
            this.btnFloder.Size = new System.Drawing.Size(75, 23);
            this.btnFloder.TabIndex = 0;
            this.btnFloder.Text = "選擇路徑";
            this.btnFloder.UseVisualStyleBackColor = true;
            this.btnFloder.Click += new System.EventHandler(this.button1_Click);
            // 
            // txtOldPath
            // 
            this.txtOldPath.Location = new System.Drawing.Point(12, 47);
            this.txtOldPath.Name = "txtOldPath";
            this.txtOldPath.ReadOnly = true;
            this.txtOldPath.Size = new System.Drawing.Size(363, 21);
            this.txtOldPath.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(13, 28);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(446, 16);
            this.label1.TabIndex = 2;
            this.label1.Text = "請選擇舊版本的數據庫資料夾：";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(10, 71);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(446, 35);
            this.label2.TabIndex = 2;
            this.label2.Text = "例：C:\\Program Files\\ValdaLor\\IEC40\\Data";
            // 
            // btnStart
            // 
            this.btnStart.Enabled = false;
            this.btnStart.Location = new System.Drawing.Point(87, 270);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(94, 23);
            this.btnStart.TabIndex = 3;
            this.btnStart.Text = "開始導入數據";
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(221, 270);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(94, 23);
            this.btnClose.TabIndex = 4;
            this.btnClose.Text = "關閉";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // pbBar
            // 
            this.pbBar.Enabled = false;
            this.pbBar.Location = new System.Drawing.Point(12, 185);
            this.pbBar.Name = "pbBar";
            this.pbBar.Size = new System.Drawing.Size(360, 23);
            this.pbBar.TabIndex = 5;
            // 
            // label3
            // 
            this.label3.Enabled = false;
            this.label3.Location = new System.Drawing.Point(10, 163);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(446, 19);
            this.label3.TabIndex = 6;
            this.label3.Text = "進度：";
            // 
            // FormImport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(467, 324);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.pbBar);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtOldPath);
            this.Controls.Add(this.btnFloder);
            this.Name = "FormImport";
            this.Text = "FormImport";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnFloder;
        private System.Windows.Forms.FolderBrowserDialog fbdOldPath;
        private System.Windows.Forms.TextBox txtOldPath;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.ProgressBar pbBar;
        private System.Windows.Forms.Label label3;
    }
}
