/*
 * Shows a print preview of a list of cheques and sends them to a printer. The constructor builds
 * one positioned, styled label per schema table from a format schema and an XML content string,
 * then restores the layout code, margin and paper-down flag from a preferences store. Each
 * PrintPage call works out where the cheque sits on the page, moves the origin there in
 * millimetres and draws the labels. For every label it takes the row at the shared page counter,
 * then advances that counter and uses it to set HasMorePages. The toolbar handlers change the
 * placement settings, reset the counter and redraw the preview; the settings are written back to
 * the store when the form closes.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Data.SqlClient;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Windows.Forms;
using CN.COM.Obnovo.UltraForms.Entities;
using CN.COM.Obnovo.UltraForms.UserInterface;
using CN.COM.Obnovo.Common;
using CN.COM.Obnovo.UltraForms.Utility;
using CN.COM.Obnovo.UltraForms.Services;
using CN.COM.Obnovo.UltraCheque.Common;
using System.IO;

namespace CN.COM.Obnovo.UltraCheque
{
    public class PrintListForm :UltraForm
    {
        /// <summary>
        /// PrintPage divides PageBounds width and height by this value and multiplies the margin by
        /// it; for example a bound of 1170 gives 300.
        /// </summary>
        private const float ruleRate = 3.9f;

        private System.Windows.Forms.PrintPreviewControl ppcPreview;
        private System.Drawing.Printing.PrintDocument pdMain;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private ToolStripButton tsbPrint;
        private ToolStripButton tsbHL;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton tsbHC;
        private ToolStripButton tsbHR;
        private ToolStripButton tsbVL;
        private ToolStripButton tsbVC;
        private ToolStripButton tsbVR;
        private String _contentXml;
        private DataSet _defaultFormat;
        private HybridDictionary _labels;
        private int pWidth, pHeight;
        /// <summary>
        /// Layout code 1 to 6: codes 1–3 set portrait and codes 4–6 set landscape, and PrintPage's
        /// switch uses the code to choose the placement; the default is 4.
        /// </summary>
        private int _checkP = 4;
        /// <summary>
        /// True only while tsbPrint_Click is printing, which stops PrintPage drawing the gray
        /// alignment border.
        /// </summary>
        private bool _startPrint;
        /// <summary>
        /// Index of the data row each label draws on the next page; it must go back to 0 before
        /// every preview or print, because each page moves it forward.
        /// </summary>
        private int _currnetPage = 0;
        /// <summary>
        /// Kept in the unscaled units FormMargin returns; PrintPage multiplies it by ruleRate only
        /// while it is working out positions.
        /// </summary>
        private float margins = 0;//页边距
        private IPreferencesService _preService;
        PrintInfo _Info;
        private int _totalPage = 0;//总页数
        /// <summary>
        /// When true, the cheque is pushed against the far edge of the page: the bottom for codes
        /// 1–3, the right for codes 4–6.
        /// </summary>
        private bool obverse = false;//是否需要翻转

        public event EventHandler OnPrintToPrinter;

        /// <summary>
        /// this() must run first so pdMain and the buttons exist, and _defaultFormat and
        /// _contentXml must be set before Initialize reads them.
        /// </summary>
        public PrintListForm(String formatInfoId, String contentXml, DataSet ds, int totalPage)
            : this()
        {
            _contentXml = contentXml;
            _defaultFormat = FormCommon.GetSchemaByID(formatInfoId);
            _ds = ds;
            _totalPage = totalPage;
            Initialize();
            _startPrint = false;

            //从rag 获取存取的打印layout和打印页边距参数
            _preService = (IPreferencesService)GetService(typeof(IPreferencesService));
            PreferencesStore store = _preService.GetPreferencesStore(typeof(PrintInfo));
            // Null on the first open; a default PrintInfo with layout 4 is then created and stored
            // at once.
            _Info = (PrintInfo)store.GetValue("PrintInfo");
            if (_Info == null)
            {
                _Info = new PrintInfo();
                _Info.PrintLayout = _checkP;
                this.tsbVL.Checked = true;
                store.SetValue("PrintInfo", _Info);//第一次打开后默认设置并存储到ragistry
                pdMain.DefaultPageSettings.Landscape = true;
            }
            else
            {
                _checkP = _Info.PrintLayout;
                margins = _Info.PageMargin;
                // A code outside 1–6 checks no button and leaves Landscape as it is, and PrintPage
                // then leaves both offsets at 0.
                switch (_checkP)
                {
                    case 1:
                        this.tsbHL.Checked = true;
                        pdMain.DefaultPageSettings.Landscape = false;
                        break;
                    case 2:
                        this.tsbHC.Checked = true;
                        pdMain.DefaultPageSettings.Landscape = false;
                        break;
                    case 3:
                        this.tsbHR.Checked = true;
                        pdMain.DefaultPageSettings.Landscape = false;
                        break;
                    case 4:
                        this.tsbVL.Checked = true;
                        pdMain.DefaultPageSettings.Landscape = true;
                        break;
                    case 5:
                        this.tsbVC.Checked = true;
                        pdMain.DefaultPageSettings.Landscape = true;
                        break;
                    case 6:
                        this.tsbVR.Checked = true;
                        pdMain.DefaultPageSettings.Landscape = true;
                        break;
                }
                // The only place that loads obverse from the store; PageMargin and PrintLayout are
                // read just above.
                if(_Info.PaperDown){
                    tsbPaperDown.Checked = true;
                    obverse = true;
                }
            }

            // With zero margins, PageBounds covers the whole sheet, and all positioning is done by
            // the translation in PrintPage.
            pdMain.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);//page margins equal 0 

        }

        /// <summary>
        /// Clone copies only the schema's structure, so the XML fills empty tables. A table with no
        /// content rows falls back to row 0 of the default schema, while ultraType is always read
        /// from the schema row. Format row 0 gives the cheque size; if that table is empty, Rows[0]
        /// throws.
        /// </summary>
        private void Initialize()
        {
            //Generate datasource from contentXml.
            DataSet _dsContent = _defaultFormat.Clone();
            using (StringReader reader = new StringReader(_contentXml))
            {
                _dsContent.ReadXml(reader);
            }

            //Create a labels from the datasource.
            DataTable _tableFormat = _dsContent.Tables["Format"];
            DataRow _rowFormat = _tableFormat.Rows[0];
            pWidth = Convert.ToInt32(Globals.GetRowValue(_rowFormat, "width"));
            pHeight = Convert.ToInt32(Globals.GetRowValue(_rowFormat, "height"));
           
            _labels = new HybridDictionary();
            foreach (DataRelation relation in _dsContent.Relations)
            {
                // Each relation named "Format_X" stands for table X; for example "Format_Payee"
                // gives a label keyed "Payee".
                string name = relation.RelationName.Replace("Format_", "");
                DataRow row;
                if (_dsContent.Tables[name].Rows.Count == 0)
                    row = _defaultFormat.Tables[name].Rows[0];
                else
                    row = _dsContent.Tables[name].Rows[0];

                DataRow rowSource = _defaultFormat.Tables[name].Rows[0];
                
                string mask = (string)Globals.GetRowValue(row, "mask");

                UltraLabel label = new UltraLabel(name,
                    Globals.GetRowValue(row, "value").ToString(),
                   Convert.ToInt32(Globals.GetRowValue(row, "x")),
                   Convert.ToInt32(Globals.GetRowValue(row, "y")),
                   Convert.ToInt32(Globals.GetRowValue(row, "width")),
                   Convert.ToInt32(Globals.GetRowValue(row, "height")),
                   mask);

                label.Font = new Font(Globals.GetRowValue(row, "fontName").ToString(),
                     (float)Convert.ToDouble(Globals.GetRowValue(row, "fontSize")),
                     (FontStyle)Enum.Parse(typeof(FontStyle), Globals.GetRowValue(row, "fontStyle").ToString()));
               
                label.UltraType = Globals.GetRowValue(rowSource, "ultraType").ToString();//根据schema定义生成label type
                _labels.Add(label.Name, label);
            }
        }

        public PrintListForm()
        {
            InitializeComponent();
            // Hooked here rather than in the designer code; ppcPreview and Print() both render
            // through this handler.
            pdMain.PrintPage += new PrintPageEventHandler(pdMain_PrintPage);
            Activate();
        }

        private void pdMain_PrintPage(object sender, PrintPageEventArgs e)
        {
            // For example, a page width of 1100 gives pw ≈ 282.05, which is compared with pWidth
            // in the same units.
            float pw = (e.PageBounds.Width / ruleRate);
            float ph = (e.PageBounds.Height / ruleRate);
            float leftPixel = 0, topPixel = 0;

            float tmpMargin=margins;//页边距
           
            // The original value is kept in tmpMargin and put back after the switch, so a
            // multi-page run does not multiply it again on each page.
            margins = margins * ruleRate; 

            switch (_checkP)
            {
                case 2: //水平中 
                    // Centring: with pw ≈ 282.05 and pWidth 200, leftPixel = (282.05 − 200) / 2 ≈
                    // 41.03.
                    leftPixel = (pw - pWidth) / 2;
                    if(obverse)topPixel = ph - (margins + pHeight+4);
                    else topPixel = margins;
                   
                    break;
                case 3: //水平右
                    leftPixel = pw - pWidth - margins;
                    if (obverse) topPixel = ph - (margins + pHeight + 4);
                    else topPixel = margins;
                    break;
                case 5: //垂直中
                    topPixel = (ph - pHeight) / 2 - 8;
                    if (obverse) leftPixel = pw - (margins + pWidth +4);
                    else leftPixel = margins;
                    break;
                case 6: //垂直右
                    topPixel = ph - pHeight - margins;
                    if (obverse) leftPixel = pw - (margins + pWidth + 4);
                    else leftPixel = margins;
                    break;
                case 1: //水平左
                    leftPixel = margins;
                    if (obverse) topPixel = ph - (margins + pHeight + 4);
                    else topPixel = margins;
                    break;
                case 4: //垂直左
                    if (obverse) leftPixel = pw - (margins + pWidth + 4);
                    else leftPixel = margins;
                    topPixel = margins;
                    break;
            }
            margins = tmpMargin;
            // Mono prints all pages on one Graphics, so the last page's translation is undone first.
            e.Graphics.ResetTransform();
            // PageUnit first: libgdiplus draws the first shape after a PageUnit change with a translation
            // made before it still in the old unit (.NET draws the same in either order).
            e.Graphics.PageUnit = GraphicsUnit.Millimeter;
            // The translation is made after PageUnit is set, so the offsets and all later label
            // coordinates count as millimetres.
            e.Graphics.TranslateTransform(leftPixel, topPixel);

            // The gray outline of the cheque is drawn in the preview only, as a guide for lining
            // up the paper.
            if (!_startPrint)
            {
                //Create  border for alignment.
                e.Graphics.DrawRectangle(Pens.LightGray,
                    0,0, pWidth,  pHeight);
            }

            //Draw the labels.
           DrawContent(e.Graphics,e); 

        }

        /// <summary>
        /// Draw the content ultralabels
        /// </summary>
        protected virtual void DrawContent(Graphics g, PrintPageEventArgs e)
        {
            // Each label table with rows must have at least _totalPage rows, because row
            // _currnetPage is indexed directly; a table with no rows is skipped.
            if (_labels != null)
            {
                foreach (Object o in _labels.Values)
                {
                    UltraLabel label = (UltraLabel)o;
                    if(!(_ds.Tables[label.Name].Rows.Count > 0 )) {
                        continue;
                    }
                    string value = _ds.Tables[label.Name].Rows[_currnetPage]["value"].ToString();

                    if (label.UltraType.Equals("normal"))//normal
                    {
                        StringFormat format = new StringFormat();
                        SizeF size = g.MeasureString(value, label.Font);
                        // For example, text measured 120 wide in a 40-wide label gives 3 lines,
                        // plus 6 makes 9, so the rectangle is nine label heights tall.
                        float dRow = size.Width / label.Width;//求需要的行数
                        dRow = dRow + 6;//避免显示溢出,rectangle的高度加6行
                        RectangleF rectangle =
                            new RectangleF(label.Location.X + 0.5f, label.Location.Y + 0.5f, label.Width, label.Height * (dRow));
                        //Draw the normal cheque.
                        // Filled as a path: libgdiplus's DrawString ignores the millimetre page unit (it draws
                        // nothing into a rectangle), its paths follow it. The path is built ten times larger, in
                        // tenths of a millimetre, and filled scaled back: on a printer page libgdiplus fills a path
                        // only to about one unit, which runs the strokes of Chinese glyphs together.
                        GraphicsPath text = new GraphicsPath();
                        // SizeInPoints × 254 / 72 turns points into tenths of a millimetre,
                        // matching the ×10 rectangle; 12 pt gives about 42.33.
                        text.AddString(value, label.Font.FontFamily, (int)label.Font.Style, label.Font.SizeInPoints * 254f / 72,
                            new RectangleF(rectangle.X * 10, rectangle.Y * 10, rectangle.Width * 10, rectangle.Height * 10), format);
                        // The scale is undone straight after the fill, so the next label is still
                        // placed in plain millimetres on the translated origin.
                        g.ScaleTransform(0.1f, 0.1f);
                        g.FillPath(Brushes.Black, text);
                        g.ScaleTransform(10, 10);
                    }
                    else if (label.UltraType.Equals("image") && !string.IsNullOrEmpty(value))
                    {
                        // The image is drawn in a frame turned −20° about the cheque's origin,
                        // then turned back; the file is read from the schema folder under the
                        // startup path, and a missing file makes Bitmap throw.
                        g.RotateTransform(-20);
                        string filename = Path.Combine(Application.StartupPath, "schema/" + value);
                        using (Image image = new Bitmap(filename))
                            g.DrawImage(image, label.Location.X + 0.5f, label.Location.Y + 0.5f);
                        g.RotateTransform(20);
                    }

                }
            }
            // Runs once per page whatever was drawn. With _totalPage 3, pages use rows 0, 1 and 2
            // and then stop; a _totalPage of 0 still prints one page. An override of this method
            // also takes over this page advance.
            _currnetPage++;
            //判断是否还需要继续打印下一页
            if (_currnetPage < _totalPage)
            {
                e.HasMorePages = true;
            }
            else
            {
                e.HasMorePages = false;
            } 
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// 设计器支持所需的方法 - 不要使用代码编辑器 
        /// 修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintListForm));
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
            this.ppcPreview.Size = new System.Drawing.Size(799, 414);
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
            this.toolStrip1.Size = new System.Drawing.Size(823, 72);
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
            // PrintListForm
            // 
            this.ClientSize = new System.Drawing.Size(823, 489);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.ppcPreview);
            this.Name = "PrintListForm";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// One handler serves all six layout buttons and tells them apart by Name. It clears every
        /// check, then checks the sender, so exactly one stays selected.
        /// </summary>
        private void tsbHL_Click(object sender, EventArgs e)
        {
            tsbHL.Checked = false;
            tsbHC.Checked = false;
            tsbHR.Checked = false;
            tsbVL.Checked = false;
            tsbVC.Checked = false;
            tsbVR.Checked = false;

            ToolStripButton tsb = (ToolStripButton)sender;
            tsb.Checked = true;
            switch (tsb.Name)
            {
                case "tsbHL":
                    _checkP = 1;
                    pdMain.DefaultPageSettings.Landscape = false;
                    break;
                case "tsbHC":
                    _checkP = 2;
                    pdMain.DefaultPageSettings.Landscape = false;
                    break;
                case "tsbHR":
                    _checkP = 3;
                    pdMain.DefaultPageSettings.Landscape = false;
                    break;
                case "tsbVL":
                    _checkP = 4;
                    pdMain.DefaultPageSettings.Landscape = true;
                    break;
                case "tsbVC":
                    _checkP = 5;
                    pdMain.DefaultPageSettings.Landscape = true;
                    break;
                case "tsbVR":
                    _checkP = 6;
                    pdMain.DefaultPageSettings.Landscape = true;
                    break;
            }
            //记录页码打印方向
            _Info.PrintLayout = _checkP;

            // The preview re-runs PrintPage from the first page, so the counter goes back to row
            // 0.
            _currnetPage = 0;
            ppcPreview.InvalidatePreview();//更新预览的标号
        }

        private void tsbPrint_Click(object sender, EventArgs e)
        {
            // When Hasher.checkCount is true, a PrintCount above 30 shows a message and stops;
            // otherwise a message is shown and printing goes ahead.
            if (Hasher.checkCount)
            {
                if (_Info.PrintCount >30)
                {
                    MessageBox.Show("您已列印30張支票，若需要繼續使用，請注冊本產品");
                    return;
                }
                else
                {
                    MessageBox.Show("試用版限定列印30張支票");
                }
            }
            // Counted before the dialog opens, so a cancelled dialog still adds one.
            _Info.PrintCount++;
            // Hides the alignment border and restarts at row 0 for the real print run.
            _startPrint = true;
            _currnetPage = 0;
            PrintDialog printDialog = new PrintDialog();
            printDialog.Document = pdMain;
            if (printDialog.ShowDialog().Equals(DialogResult.OK))
            {
                // Mono's PrintPreviewControl leaves its preview controller on the document (.NET puts
                // the old one back), so without this Print() only renders the preview again.
                pdMain.PrintController = new StandardPrintController();
                pdMain.Print();

                //已打印之后更新状态栏的Count
                if (OnPrintToPrinter != null)
                    OnPrintToPrinter(this, new EventArgs());

                MessageBox.Show("Print Finished");
            }
            // The form closes whether or not the dialog was accepted, and closing saves _Info.
            _startPrint = false;
            Close();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Saving here keeps the layout, margin, paper-down and print count for the next time
            // the form opens.
            PreferencesStore store = _preService.GetPreferencesStore(typeof(PrintInfo));
            store.SetValue("PrintInfo", _Info);
            base.OnClosing(e);
        }
        private ToolStripButton tsbMargin;
        private DataSet _ds;

        /// <summary>
        /// 设置打印的page margin
        /// </summary>
        private void tsbMargin_Click(object sender, EventArgs e)
        {
            IServiceContainer container = (IServiceContainer)GetService(typeof(IServiceContainer));
            IFormManager manager = (IFormManager)container.GetService(typeof(IFormManager));
            // The dialog starts from the stored margin, not the field, though the two match after
            // the constructor runs.
            FormMargin form = new FormMargin(_Info.PageMargin);
            form.ShowInTaskbar=false;
            form.Icon = this.Icon;
            if (form.ShowDialog(this).Equals(DialogResult.OK))
            {
                // Stored unscaled; PrintPage applies ruleRate on each page.
                margins = form.Margin1;
                _Info.PageMargin=margins;
                _currnetPage = 0;   
                ppcPreview.InvalidatePreview();//更新预览的标号
            }
        }

        private ToolStripButton tsbPaperDown;
        //翻转纸张，将第二张在第一张下方打印
        private void tsbPaperDown_Click(object sender, EventArgs e)
        {
            // Toggles the paper-down state and keeps the button, _Info.PaperDown and obverse in
            // step, then redraws from row 0.
            tsbPaperDown.Checked = !tsbPaperDown.Checked;
            _Info.PaperDown = tsbPaperDown.Checked;
            obverse = tsbPaperDown.Checked;

            _currnetPage = 0;
            ppcPreview.InvalidatePreview();//更新预览的标号
        }
    }
}
