/*
 * Shows a print preview of a cheque-style form and prints it. The constructor loads a layout
 * schema by id, merges the content XML into it as positioned labels, and restores the saved
 * layout, margin and paper-down choices. The PrintPage handler then places the form on the page in
 * millimetres, and DrawContent renders each label either as a filled text path or as a rotated
 * image. Toolbar handlers change the layout code, margin and paper-down flag, record them in the
 * shared PrintInfo and re-render the preview. The print button sends the same document to a
 * printer, and closing the form writes PrintInfo back to the preferences store.
 */
namespace CN.COM.Obnovo.UltraCheque
{
    using CN.COM.Obnovo.Common;
    using CN.COM.Obnovo.UltraCheque.Common;
    using CN.COM.Obnovo.UltraForms;
    using CN.COM.Obnovo.UltraForms.Entities;
    using CN.COM.Obnovo.UltraForms.Services;
    using CN.COM.Obnovo.UltraForms.UserInterface;
    using CN.COM.Obnovo.UltraForms.Utility;
    using System;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.ComponentModel.Design.Serialization;
    using System.Data;
    using System.Data.SqlClient;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Printing;
    using System.IO;
    using System.Resources;
    using System.Windows.Forms;

    /// <summary>
    /// Preview-and-print window; both preview and printer output come from the single pdMain
    /// PrintPage handler, so anything drawn there appears in both.
    /// </summary>
    public class PrintForm : UltraForm
    {
        private PrintPreviewControl ppcPreview;
        private PrintDocument pdMain;
        /// <summary>
        /// Raw content XML; Initialize reads it into a copy of the schema's structure.
        /// </summary>
        private string _contentXml;
        private DataSet _defaultFormat;
        /// <summary>
        /// Labels keyed by label name, built by Initialize and drawn in DrawContent; Add throws if
        /// two labels share a name.
        /// </summary>
        private System.Collections.Specialized.HybridDictionary _labels;
        //纸张的宽度和高度
        private int pWidth;
        private int pHeight;
        /// <summary>
        /// PageBounds is in hundredths of an inch, and dividing by 3.9 turns it into roughly
        /// millimetres. For example, a width of 827 gives about 212.
        /// </summary>
        private const float ruleRate = 3.9f;
        private ToolStrip toolStrip1;
        private ToolStripButton tsbPrint;
        private ToolStripButton tsbHL;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton tsbHC;
        private ToolStripButton tsbHR;
        private ToolStripButton tsbVL;
        private ToolStripButton tsbVC;
        private ToolStripButton tsbVR;
        /// <summary>
        /// Set by the print button so that the next rendered page omits the gray outline; PrintPage
        /// clears it again.
        /// </summary>
        private bool _startPrint;
        private IPreferencesService _preService;
        private ToolStripButton tsbMargin;
        /// <summary>
        /// Persisted settings: layout code, margin, paper-down flag and print count.
        /// </summary>
        private PrintInfo _Info;
        private ToolStripButton tsbPaperDown;

        /// <summary>
        /// Raised only after a print job has been sent, not after a preview.
        /// </summary>
        public event EventHandler OnPrintToPrinter;

        /// <summary>
        /// Calls the parameterless constructor first, so pdMain and the toolbar buttons exist
        /// before the lines below touch them.
        /// </summary>
        public PrintForm(string formatInfoId, string contentXml)
            : this()
        {
            this._contentXml = contentXml;
            // The schema must exist before Initialize runs, since Initialize clones it and uses it
            // for fallback rows.
            this._defaultFormat = FormCommon.GetSchemaByID(formatInfoId);

            this.Initialize();
            this._startPrint = false;
            _preService = (IPreferencesService)GetService(typeof(IPreferencesService));
            PreferencesStore store = _preService.GetPreferencesStore(typeof(PrintInfo));
            _Info = (PrintInfo)store.GetValue("PrintInfo");
            // No stored settings: layout 4 (tsbVL, landscape) becomes the default and is stored at
            // once. The margin stays 0 and paper-down stays off.
            if (_Info == null)
            {
                this._Info = new PrintInfo();
                this._Info.PrintLayout = _checkP;
                this.tsbVL.Checked = true;
                store.SetValue("PrintInfo", _Info);
                this.pdMain.DefaultPageSettings.Landscape = true;
            }
            else
            {
                // Codes 1 to 3 are the portrait placements and 4 to 6 the landscape ones, matching
                // tsbHL_Click. Any other code leaves no button checked and the orientation
                // unchanged.
                _checkP = _Info.PrintLayout;
                margins = _Info.PageMargin;
                switch (_checkP)
                {
                    case 1:
                        this.tsbHL.Checked = true;
                        this.pdMain.DefaultPageSettings.Landscape = false;
                        break;
                    case 2:
                        this.tsbHC.Checked = true;
                        this.pdMain.DefaultPageSettings.Landscape = false;
                        break;
                    case 3:
                        this.tsbHR.Checked = true;
                        this.pdMain.DefaultPageSettings.Landscape = false;
                        break;
                    case 4:
                        this.tsbVL.Checked = true;
                        this.pdMain.DefaultPageSettings.Landscape = true;
                        break;
                    case 5:
                        this.tsbVC.Checked = true;
                        this.pdMain.DefaultPageSettings.Landscape = true;
                        break;
                    case 6:
                        this.tsbVR.Checked = true;
                        this.pdMain.DefaultPageSettings.Landscape = true;
                        break;
                }
                if (_Info.PaperDown)
                {
                    this.tsbPaperDown.Checked = true;
                    this.obverse = true;
                }
               
            }
            // Page margins are reset to zero after any restore; placement is done entirely by the
            // offsets computed in pdMain_PrintPage.
            this.pdMain.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);

        }

        private void Initialize()
        {
            // Clone copies only tables and relations, so the content XML fills an empty schema and
            // the default data stays intact for fallbacks.
            DataSet sche = _defaultFormat.Clone();
            using (StringReader sr = new StringReader(_contentXml))
            {
                sche.ReadXml(sr);
            }
            DataTable dt = sche.Tables["Format"];
            // The first Format row supplies the form's width and height, which PrintPage uses for
            // placement and for the outline.
            DataRow format = dt.Rows[0];
            pWidth = Convert.ToInt32(Globals.GetRowValue(format, "width"));
            pHeight = Convert.ToInt32(Globals.GetRowValue(format, "height"));

            this._labels = new System.Collections.Specialized.HybridDictionary();
            // Each relation named "Format_X" yields one label named X, read from the table of the
            // same name.
            foreach (DataRelation tr in sche.Relations)
            {
                string labelName = tr.RelationName.Replace("Format_", "");
                //根据content的列更新默认的列下面的数据
                //当content的列长度为零时 查看它是否为批注
                DataRow currentContentRow; //要使用的行
                // When the content has no row for a label, the default row is used instead, except
                // for "remark", which is then left out entirely.
                if (sche.Tables[labelName].Rows.Count == 0)
                {
                    if (labelName.Equals("remark"))
                    {
                        continue;
                    }
                    currentContentRow = _defaultFormat.Tables[labelName].Rows[0];
                }
                else
                {
                    currentContentRow = sche.Tables[labelName].Rows[0];
                }
                DataRow defaultRow = _defaultFormat.Tables[labelName].Rows[0];

                string mask = (string)Globals.GetRowValue(currentContentRow, "mask");
                UltraLabel ul = new UltraLabel(labelName,
                    Globals.GetRowValue(currentContentRow, "value").ToString(),
                 Convert.ToInt32(Globals.GetRowValue(currentContentRow, "x")),
                 Convert.ToInt32(Globals.GetRowValue(currentContentRow, "y")),
                 Convert.ToInt32(Globals.GetRowValue(currentContentRow, "width")),
                 Convert.ToInt32(Globals.GetRowValue(currentContentRow, "height")), mask);

                ul.Font = new Font(Globals.GetRowValue(currentContentRow, "fontName").ToString(),
                    (float)Convert.ToDouble(Globals.GetRowValue(currentContentRow, "fontSize")),
                    (FontStyle)Enum.Parse(typeof(FontStyle), Globals.GetRowValue(currentContentRow, "fontStyle").ToString()));
                // The label type always comes from the default row, even when the position and
                // text come from the content.
                ul.UltraType = Globals.GetRowValue(defaultRow, "ultraType").ToString();

                this._labels.Add(ul.Name, ul);
            }
        }

        /// <summary>
        /// Layout code 1 to 6, chosen by the placement buttons; 4 when nothing is stored.
        /// </summary>
        private int _checkP = 4;
        /// <summary>
        /// Page margin as stored in PrintInfo; PrintPage scales it by ruleRate only while it
        /// computes the offsets.
        /// </summary>
        private float margins =0;
        /// <summary>
        /// Paper-down flag: moves the form to the far edge of the page (the bottom in codes 1 to 3,
        /// the right in codes 4 to 6).
        /// </summary>
        private bool obverse = false;
        public PrintForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            this.pdMain.PrintPage += new PrintPageEventHandler(pdMain_PrintPage);
            this.Activate();
            
        }

        /// <summary>
        /// Computes the form's top-left offset from the page size, the layout code, the margin and
        /// the paper-down flag, then moves the origin there and draws.
        /// </summary>
        private void pdMain_PrintPage(object sender, PrintPageEventArgs e)
        {
            //设置预览的可印刷范围
            float sw = e.PageBounds.Width / ruleRate;
            float sh = e.PageBounds.Height / ruleRate;
            // Mono's PageBounds keep the paper's portrait size on a landscape page.
            if (e.PageSettings.Landscape && sw < sh) { float w = sw; sw = sh; sh = w; }
            float x=0f;
            float y=0f;
            // The scaled margin is written into the field and restored below, so repeated preview
            // renders do not multiply it again.
            float tmpMargins = margins;
            margins = margins * ruleRate;
            e.PageSettings.PaperSource.RawKind = (int)PaperSourceKind.Upper;

            switch (_checkP)
            {
                // Centred horizontally. For example, with sw 212 and pWidth 180, x = 16.
                // Paper-down puts the form at the bottom: y = sh - (scaled margin + pHeight + 4).
                case 2:
                    x = (sw - pWidth) / 2;
                    if (obverse)
                        y = (sh - (margins + pHeight + 4));
                    else
                        y = margins;
                    break;
                case 3:
                    x = sw - pWidth - margins;
                    if (obverse)
                        y = (sh - (margins + pHeight + 4));
                    else
                        y = margins;
                    break;
                // Centred vertically and raised by 8. For example, with sh 212 and pHeight 80, y =
                // 66 - 8 = 58. Paper-down moves the form to the right edge.
                case 5:
                    y = (sh - pHeight) / 2 - 8;
                    if (obverse)
                        x = (sw - (margins + pWidth+ 4));
                    else
                        x = margins;
                    break;
                case 6:
                    // Bottom-aligned, with the scaled margin below it; paper-down moves the form
                    // to the right edge.
                    y = sh - pHeight - margins;
                    if (obverse)
                        x = (sw - (margins + pWidth + 4));
                    else
                        x = margins;
                    break;
                case 1:
                    x = margins;
                    if (obverse)
                        y = (sh - (margins + pHeight + 4));
                    else
                        y = margins;
                    break;
                // Default layout: top-left corner at the scaled margin, or pushed to the right
                // edge when paper-down is set.
                case 4:
                    if (obverse)
                        x = (sw - (margins + pWidth + 4));
                    else
                        x = margins;
                    y = margins;
                    break;
            }
            margins = tmpMargins;
            // x and y are millimetres, like everything drawn after. PageUnit is set first: on a
            // printer page libgdiplus draws the first item after a later PageUnit change with the
            // translation still in the old unit.
            e.Graphics.PageUnit = GraphicsUnit.Millimeter;
            e.Graphics.TranslateTransform(x, y);
            // The outline marks the form's area in the preview and is skipped on the page rendered
            // for the printer.
            if (!_startPrint)
            {
                e.Graphics.DrawRectangle(Pens.LightGray, 0, 0, pWidth, pHeight);
            }
            else
            {
                _startPrint = false;
            }

            DrawContent(e.Graphics);
        }
        /// <summary>
        /// Draws every label relative to the origin set by PrintPage. Text is drawn only for type
        /// "normal" and pictures only for type "image"; any other type is skipped.
        /// </summary>
        protected virtual void DrawContent(Graphics g)
        {
            if (_labels != null)
            {
                foreach (object item in this._labels.Values)
                {
                    UltraLabel label = (UltraLabel)item;
                    if (label.UltraType.Equals("normal"))
                    {
                        StringFormat sf = new StringFormat();
                        SizeF size = g.MeasureString(label.Value, label.Font);

                        // The rectangle's height is stretched so that text wider than the label
                        // wraps instead of being cut off. For example, text 90 wide in a 60-wide
                        // label gives rate 1.5 + 6 = 7.5, so a height of 10 becomes 75.
                        float rate = size.Width / label.Width;
                        rate += 3f*2;

                        RectangleF rectangle = new RectangleF(label.Location.X + 0.5f, label.Location.Y + 0.5f,
                            label.Width, label.Height * rate);
                        // Filled as a path: libgdiplus's DrawString ignores the millimetre page unit (it draws
                        // nothing into a rectangle), its paths follow it. The path is built ten times larger, in
                        // tenths of a millimetre, and filled scaled back: on a printer page libgdiplus fills a path
                        // only to about one unit, which runs the strokes of Chinese glyphs together.
                        GraphicsPath text = new GraphicsPath();
                        // SizeInPoints * 254 / 72 converts points to tenths of a millimetre. For
                        // example, 12 pt gives about 42.3, which is 4.23 mm.
                        text.AddString(label.Value, label.Font.FontFamily, (int)label.Font.Style, label.Font.SizeInPoints * 254f / 72,
                            new RectangleF(rectangle.X * 10, rectangle.Y * 10, rectangle.Width * 10, rectangle.Height * 10), sf);
                        g.ScaleTransform(0.1f, 0.1f);
                        g.FillPath(Brushes.Black, text);
                        // Scaling by 10 undoes the 0.1 scale, so later labels are drawn in plain
                        // millimetres again.
                        g.ScaleTransform(10, 10);
                    }
                    else if (label.UltraType.Equals("image"))
                    {
                        if (string.IsNullOrEmpty(label.Value))
                            continue;
                       // Images are drawn rotated by -20 degrees around the form's origin and
                       // loaded from the schema folder under the startup path. The rotation is
                       // undone after each image.
                       g.RotateTransform(-20);
                       string filePath = Path.Combine(Application.StartupPath, "schema/"+label.Value);
                       using (Image _image = new Bitmap(filePath))
                           g.DrawImage(_image,label.Location.X + 0.5f, label.Location.Y + 0.5f);
                        g.RotateTransform(20);
                    }

                }
            }
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintForm));
            this.ppcPreview = new System.Windows.Forms.PrintPreviewControl();
            this.pdMain = new System.Drawing.Printing.PrintDocument();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsbPrint = new System.Windows.Forms.ToolStripButton();
            this.tsbMargin = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbHL = new System.Windows.Forms.ToolStripButton();
            this.tsbHC = new System.Windows.Forms.ToolStripButton();
            this.tsbHR = new System.Windows.Forms.ToolStripButton();
            this.tsbVL = new System.Windows.Forms.ToolStripButton();
            this.tsbVC = new System.Windows.Forms.ToolStripButton();
            this.tsbVR = new System.Windows.Forms.ToolStripButton();
            this.tsbPaperDown = new System.Windows.Forms.ToolStripButton();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ppcPreview
            // 
            this.ppcPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ppcPreview.Document = this.pdMain;
            this.ppcPreview.Location = new System.Drawing.Point(12, 75);
            this.ppcPreview.Name = "ppcPreview";
            this.ppcPreview.Size = new System.Drawing.Size(826, 434);
            this.ppcPreview.TabIndex = 0;
            // 
            // toolStrip1
            // 
            this.toolStrip1.BackColor = System.Drawing.SystemColors.GrayText;
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(48, 48);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbPrint,
            this.tsbMargin,
            this.tsbPaperDown,
            this.toolStripSeparator1,
            this.tsbHL,
            this.tsbHC,
            this.tsbHR,
            this.tsbVL,
            this.tsbVC,
            this.tsbVR});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(850, 72);
            this.toolStrip1.TabIndex = 2;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // tsbPrint
            // 
            this.tsbPrint.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.tsbPrint.Image = ((System.Drawing.Image)(resources.GetObject("tsbPrint.Image")));
            this.tsbPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbPrint.Name = "tsbPrint";
            this.tsbPrint.Size = new System.Drawing.Size(99, 69);
            this.tsbPrint.Text = "Print To Printer";
            this.tsbPrint.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tsbPrint.Click += new System.EventHandler(this.tsbPrint_Click);
            // 
            // tsbMargin
            // 
            this.tsbMargin.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.tsbMargin.Image = ((System.Drawing.Image)(resources.GetObject("tsbMargin.Image")));
            this.tsbMargin.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbMargin.Name = "tsbMargin";
            this.tsbMargin.Size = new System.Drawing.Size(87, 69);
            this.tsbMargin.Text = "Page Margin";
            this.tsbMargin.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tsbMargin.Click += new System.EventHandler(this.tsbMargin_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 72);
            // 
            // tsbHL
            // 
            this.tsbHL.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.tsbHL.Image = ((System.Drawing.Image)(resources.GetObject("tsbHL.Image")));
            this.tsbHL.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbHL.Name = "tsbHL";
            this.tsbHL.Size = new System.Drawing.Size(97, 69);
            this.tsbHL.Text = "Horizontal Left";
            this.tsbHL.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tsbHL.Click += new System.EventHandler(this.tsbHL_Click);
            // 
            // tsbHC
            // 
            this.tsbHC.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.tsbHC.Image = ((System.Drawing.Image)(resources.GetObject("tsbHC.Image")));
            this.tsbHC.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbHC.Name = "tsbHC";
            this.tsbHC.Size = new System.Drawing.Size(114, 69);
            this.tsbHC.Text = "Horizontal Center";
            this.tsbHC.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tsbHC.Click += new System.EventHandler(this.tsbHL_Click);
            // 
            // tsbHR
            // 
            this.tsbHR.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.tsbHR.Image = ((System.Drawing.Image)(resources.GetObject("tsbHR.Image")));
            this.tsbHR.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbHR.Name = "tsbHR";
            this.tsbHR.Size = new System.Drawing.Size(106, 69);
            this.tsbHR.Text = "Horizontal Right";
            this.tsbHR.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tsbHR.Click += new System.EventHandler(this.tsbHL_Click);
            // 
            // tsbVL
            // 
            this.tsbVL.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.tsbVL.Image = ((System.Drawing.Image)(resources.GetObject("tsbVL.Image")));
            this.tsbVL.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbVL.Name = "tsbVL";
            this.tsbVL.Size = new System.Drawing.Size(80, 69);
            this.tsbVL.Text = "Vertical Left";
            this.tsbVL.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tsbVL.Click += new System.EventHandler(this.tsbHL_Click);
            // 
            // tsbVC
            // 
            this.tsbVC.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.tsbVC.Image = ((System.Drawing.Image)(resources.GetObject("tsbVC.Image")));
            this.tsbVC.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbVC.Name = "tsbVC";
            this.tsbVC.Size = new System.Drawing.Size(97, 69);
            this.tsbVC.Text = "Vertical Center";
            this.tsbVC.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tsbVC.Click += new System.EventHandler(this.tsbHL_Click);
            // 
            // tsbVR
            // 
            this.tsbVR.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.tsbVR.Image = ((System.Drawing.Image)(resources.GetObject("tsbVR.Image")));
            this.tsbVR.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbVR.Name = "tsbVR";
            this.tsbVR.Size = new System.Drawing.Size(89, 69);
            this.tsbVR.Text = "Vertical Right";
            this.tsbVR.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tsbVR.Click += new System.EventHandler(this.tsbHL_Click);
            // 
            // tsbPaperDown
            // 
            this.tsbPaperDown.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.tsbPaperDown.Image = ((System.Drawing.Image)(resources.GetObject("tsbPaperDown.Image")));
            this.tsbPaperDown.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbPaperDown.Name = "tsbPaperDown";
            this.tsbPaperDown.Size = new System.Drawing.Size(83, 69);
            this.tsbPaperDown.Text = "Paper Down";
            this.tsbPaperDown.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.tsbPaperDown.Click += new System.EventHandler(this.tsbPaperDown_Click);
            // 
            // PrintForm
            // 
            this.ClientSize = new System.Drawing.Size(850, 509);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.ppcPreview);
            this.Name = "PrintForm";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Opens the margin dialog seeded with the stored margin; on OK the new value goes into
        /// both the field and PrintInfo, and the preview is re-rendered.
        /// </summary>
        private void tsbMargin_Click(object sender, EventArgs e)
        {
            IServiceContainer container = (IServiceContainer)GetService(typeof(IServiceContainer));
            IFormManager fman = (IFormManager)container.GetService(typeof(IFormManager));

            FormMargin fm = new FormMargin(_Info.PageMargin);
            fm.ShowInTaskbar = false;
            fm.Icon = this.Icon;

            if (fm.ShowDialog(this).Equals(DialogResult.OK))
            {
                margins = fm.Margin1;
                _Info.PageMargin = margins;
                this.ppcPreview.InvalidatePreview();
            }
            fm.Dispose();
        }

        /// <summary>
        /// Shared by all six placement buttons; it picks the layout code and orientation from the
        /// clicked button's Name, so the button names must stay as they are.
        /// </summary>
        private void tsbHL_Click(object sender, EventArgs e)
        {
            tsbHL.Checked = false;
            tsbHC.Checked = false;
            tsbHR.Checked = false;
            tsbVL.Checked = false;
            tsbVC.Checked = false;
            tsbVR.Checked = false;
            ToolStripButton currentButton = (ToolStripButton)sender;
            currentButton.Checked = true;
            int verticalBottom=0;
            switch (currentButton.Name)
            { 
                case "tsbHL":
                    _checkP = 1;
                    this.pdMain.DefaultPageSettings.Landscape = false;
                    break;
                case "tsbHC":
                    _checkP = 2;
                    this.pdMain.DefaultPageSettings.Landscape = false;
                    break;
                case "tsbHR":
                    _checkP =3;
                    this.pdMain.DefaultPageSettings.Landscape = false;
                    break;
                case "tsbVL":
                    _checkP = 4;
                    this.pdMain.DefaultPageSettings.Landscape = true;
                    break;
                case "tsbVC":
                    verticalBottom = 20;
                    _checkP = 5;
                    this.pdMain.DefaultPageSettings.Landscape = true;
                    break;
                case "tsbVR":
                    _checkP = 6;
                    this.pdMain.DefaultPageSettings.Landscape = true;
                    break;
            }
            // The third Margins argument, the top margin, is 20 only for tsbVC and 0 for every
            // other placement.
            this.pdMain.DefaultPageSettings.Margins = new Margins(0, 0, verticalBottom, 0);
            _Info.PrintLayout = _checkP;
            this.ppcPreview.InvalidatePreview();
        }

        /// <summary>
        /// When Hasher.checkCount is set, printing is refused once the stored count exceeds 30;
        /// otherwise a notice is shown and printing goes on.
        /// </summary>
        private void tsbPrint_Click(object sender, EventArgs e)
        {
            if (Hasher.checkCount)
            {
                if (_Info.PrintCount > 30)
                {
                    MessageBox.Show("您已列印30張支票，若需要繼續使用，請注冊本產品");
                    return;
                }
                else
                {
                    MessageBox.Show("試用版限定列印30張支票");
                }
            }
            // The count goes up and _startPrint is set before the dialog appears, so both happen
            // even if the dialog is cancelled.
            _Info.PrintCount++;
            _startPrint = true;
            PrintDialog printDialog = new PrintDialog();
            printDialog.Document = this.pdMain;
            if (printDialog.ShowDialog().Equals(DialogResult.OK))
            {
                // Mono's PrintPreviewControl leaves its preview controller on the document, so the
                // printer's controller is set back here, or Print would only render another preview.
                this.pdMain.PrintController = new StandardPrintController();
                this.pdMain.Print();
                if (OnPrintToPrinter != null)
                {
                    OnPrintToPrinter(this, new EventArgs());
                }
                MessageBox.Show("Print Finished");
            }
            // The form closes whether or not the print was confirmed, and OnClosing then saves the
            // updated count.
            this.Close();
        }

        /// <summary>
        /// Toggles the paper-down button and keeps obverse and PrintInfo in step with it before
        /// re-rendering the preview.
        /// </summary>
        private void tsbPaperDown_Click(object sender, EventArgs e)
        {
            this.tsbPaperDown.Checked=!this.tsbPaperDown.Checked;
            _Info.PaperDown = this.tsbPaperDown.Checked;
            this.obverse = this.tsbPaperDown.Checked;
            this.ppcPreview.InvalidatePreview();
        }

        /// <summary>
        /// Saves PrintInfo under the same key that the constructor reads, so the layout, margin,
        /// paper-down flag and print count carry over to the next PrintForm.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            PreferencesStore store = _preService.GetPreferencesStore(typeof(PrintInfo));

            store.SetValue("PrintInfo", _Info);
            base.OnClosing(e);
        }

    }
}
