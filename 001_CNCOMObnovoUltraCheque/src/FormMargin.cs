/*
 * Edits one margin value: the constructor seeds the spin box with the current margin, OK and
 * Cancel close the dialog through their DialogResult settings alone, and the caller reads Margin1
 * afterwards.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using CN.COM.Obnovo.UltraForms.Application;
using CN.COM.Obnovo.UltraForms.UserInterface;

namespace CN.COM.Obnovo.UltraCheque
{
    /// <summary>
    /// Asks for the page margin (PrintInfo.PageMargin) that PrintForm and PrintListForm keep between
    /// the paper's edge and the printed layout.
    /// </summary>
    public class FormMargin : UltraForm
    {
        private Label lblMargin;
        private NumericUpDown nudMargin;
        private Button btnOK;
        private Button btnCancel;

        public FormMargin(float margin)
        {
            InitializeComponent();
            // The margin must lie within the spin box's 0 to 100 range, since NumericUpDown throws
            // for a value outside it.
            nudMargin.Value = (decimal)margin;

            IServiceContainer sc = (IServiceContainer)GetService(typeof(IServiceContainer));
            if (sc != null)
            {
                IResourcesService rs = (IResourcesService)sc.GetService(typeof(IResourcesService));
                Text = rs.GetString(GetType().ToString().Replace(".", "_"));
                lblMargin.Text = rs.GetString("lblMargin");
                btnOK.Text = rs.GetString("btnOK");
                btnCancel.Text = rs.GetString("btnCancel");
            }
        }

        public float Margin1
        {
            // Returns the spin box value whichever button closed the dialog, so DialogResult tells
            // whether it was confirmed.
            get { return (float)nudMargin.Value; }
        }

        private void InitializeComponent()
        {
            lblMargin = new Label();
            nudMargin = new NumericUpDown();
            btnOK = new Button();
            btnCancel = new Button();
            ((ISupportInitialize)nudMargin).BeginInit();
            SuspendLayout();
            //
            // lblMargin
            //
            lblMargin.AutoSize = true;
            lblMargin.Location = new Point(12, 18);
            lblMargin.Name = "lblMargin";
            lblMargin.Text = "Margin";
            //
            // nudMargin
            //
            nudMargin.DecimalPlaces = 1;
            nudMargin.Location = new Point(120, 16);
            nudMargin.Maximum = 100;
            nudMargin.Name = "nudMargin";
            nudMargin.Size = new Size(80, 21);
            nudMargin.TabIndex = 0;
            //
            // btnOK
            //
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(44, 56);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(75, 23);
            btnOK.TabIndex = 1;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            //
            // btnCancel
            //
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(125, 56);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 2;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            //
            // FormMargin
            //
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(220, 92);
            Controls.Add(lblMargin);
            Controls.Add(nudMargin);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormMargin";
            StartPosition = FormStartPosition.CenterParent;
            ((ISupportInitialize)nudMargin).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
