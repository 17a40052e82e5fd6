/*
 * Edits a print layout: a page of set size, with an optional background image and a set of text
 * labels, each with its own position, size and font, kept as XML per format type and company.
 * Initialize reads the format type id, and an optional second code, from the form parameter. It
 * then loads that type's schema DataSet, which holds one default row per label table, and draws
 * it. Records are loaded by row number, their XML is read into a clone of that schema, and
 * DrawFormat draws them. Selecting the page or a label fills the Left/Top/Width/Height boxes,
 * which show panel units divided by ten, and every edit of those boxes or the step buttons writes
 * the values back to the selection. Saving rebuilds the XML from the labels now on the panel
 * through GenerateFormatXml.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.ComponentModel;

using CN.COM.Obnovo.UltraForms.UserInterface;
using CN.COM.Obnovo.UltraForms.Security;
using CN.COM.Obnovo.DataBase;
using CN.COM.Obnovo.Common;
using CN.COM.Obnovo.DataBase.Entities;
using CN.COM.Obnovo.UltraCheque.Common;
using CN.COM.Obnovo.UltraForms.Entities;

namespace CN.COM.Obnovo.UltraCheque
{
    /// <summary>
    /// Record navigation, validation, deletion and command handling are hooks of the base form;
    /// this class supplies them for format records of one format type.
    /// </summary>
    public class PrintFormat : UltraBaseForm
	{
        private Panel panel1;
        private UltralEditor txtLeft;
        private UltralEditor txtTop;
        private UltralEditor txtWidth;
        private UltralEditor txtHeight;
        private Label lblLeft;
        private Label lblTop;
        private Label lblWidth;
        private Label lblHeight;
        private ComboBox cbbLabels;
        private UltraPanel ultraPanel1;
        private TextBox txtFont;
        private Label lblFont;
        private FontDialog fontDialog;
        private Button btnFont;
        private Button btnTopSub;
        private Button btnLeftSub;
        private Button btnLeftAdd;
        private Button btnTopAdd;
        private Button btnWidthAdd;
        private Button btnWidthSub;
        private Button btnHeightAdd;
        private Button btnHeightSub;
        /// <summary>
        /// Format type chosen by Initialize; OnResetLanguage and GetFormParam treat null as no type
        /// loaded.
        /// </summary>
        private FormatInfo _formatInfo;
        private Label label1;
        private TextBox txtCode;
        private Label lblCode;
        private TextBox txtName;
        private Label lblName;
        private Label lblDescription;
        private TextBox txtDescription;
        /// <summary>
        /// Schema of the format type with one default row in the Format table and in each label
        /// table; it is cloned for structure when reading or writing XML, and it still supplies
        /// mask, ultraType and fallback values when drawing.
        /// </summary>
        private DataSet _defaultFormat;
        private Label lblFormatTitle;
        private Label lblFormatCode1;
        private TextBox txtFormatCode1;
        /// <summary>
        /// Record shown; after a template is loaded it holds the template, and Save in New mode
        /// replaces it with the inserted record.
        /// </summary>
        private Format _currentFormat;
        /// <summary>
        /// Record shown before a template was loaded; GoToRecord falls back to it when a row number
        /// returns no record.
        /// </summary>
        private Format _orgFormat;
        /// <summary>
        /// Second part of the form parameter, or empty; it names the extra code label and is
        /// appended again by GetFormParam.
        /// </summary>
        private String _formatCode1;
        /// <summary>
        /// Uploaded or stored background image; null while the panel shows a built-in image whose
        /// name starts with default_.
        /// </summary>
        private UltraImage _currentImage;
        private Label lblFormatPicture;
        private TextBox txtFormatPicture;
        private Button btnUpload;
        private OpenFileDialog pictureDialog;
        public PrintFormat()
        {
            // Three of these names, Save, New and Search, are the command strings OnCommand tests.
            AddToolButtons("Back", "Next", "Search", "New", "Edit", "Save", "Delete");
            //
            // Windows 窗体设计器支持所必需的
            //

            InitializeComponent();
            // Panel events are wired after InitializeComponent, because ultraPanel1 is created
            // there.
            ultraPanel1.OnLabelSelected += new EventHandler(ultraPanel1_OnLabelSelected);
            // A click on the panel moves focus to the combo box.
            ultraPanel1.MouseDown += new MouseEventHandler(ultraPanel1_MouseDown);
        }

        /// <summary>
        /// Handles Save, New and Search here, then passes every command, handled or not, on to the
        /// base form.
        /// </summary>
        protected override void OnCommand(string commandName)
        {
            if (commandName.Equals("Save"))
            {
                // FormMode decides insert or update: New makes a record with a fresh GUID under
                // the current company, while any other mode keeps the ids of the record shown.
                if (FormMode.Equals("New"))
                {
                    // The XML is built from the panel as it is now, so position, size and font
                    // changes made since loading are included.
                    _currentFormat = new Format(Guid.NewGuid().ToString(), _formatInfo.FormatInfoId, AppProvider.System.CurrentCompany.CompanyId, txtCode.Text, txtName.Text, GenerateFormatXml(), txtDescription.Text);
                    _currentFormat.FormatCode1 = txtFormatCode1.Text;
                    AppProvider.Formats.InsertFormat(_currentFormat, UltraSecurityContext.Current.CurrentUser.UserID);
                }
                else
                {
                    // A new Format object is built so that _currentFormat is replaced only after
                    // SaveFormat returns without throwing.
                    Format format = new Format(_currentFormat.FormatId, _currentFormat.FormatInfoId, _currentFormat.CompanyId, txtCode.Text, txtName.Text, GenerateFormatXml(), txtDescription.Text);
                    format.FormatCode1 = txtFormatCode1.Text;
                    AppProvider.Formats.SaveFormat(format, UltraSecurityContext.Current.CurrentUser.UserID);
                    _currentFormat = format;
                }
            }
            else if (commandName.Equals("New"))
            {
                IUltraUIService UIService = (IUltraUIService)this.GetService(typeof(IUltraUIService));
                // Yes starts from an existing layout chosen in a template search; No, or a
                // cancelled search, starts from the type's default layout.
                DialogResult result = UIService.ShowMessage(_resourceService.GetString("msg_FromExisting"), "", MessageBoxIcon.Question, MessageBoxButtons.YesNo);
                if (result.Equals(DialogResult.Yes))
                {
                    FormatSearch searchTool = new FormatSearch(_formatInfo, true);
                    IFormManager manager = (IFormManager)this.GetService(typeof(IFormManager));
                    if (DialogResult.OK == manager.ShowDialog(searchTool))
                    {
                        // The template's row number is looked up so GoToTemplateRecord can fetch
                        // the same record by position.
                        int rowNum = AppProvider.Formats.GetTemplateRowNumByFormatId(searchTool.SelectedFormatId, _formatInfo.FormatInfoId);
                        GoToTemplateRecord(rowNum);
                    }
                    else
                    {
                        DrawFormat(_defaultFormat);
                    }
                }
                else
                {
                    DrawFormat(_defaultFormat);
                }
            }
            else if (commandName.Equals("Search"))
            {
                // The search lists records of this format type only.
                FormatSearch searchTool = new FormatSearch(_formatInfo);
                IFormManager manager = (IFormManager)this.GetService(typeof(IFormManager));
                if (DialogResult.OK == manager.ShowDialog(searchTool))
                {
                    int rowNum = AppProvider.Formats.GetRowNumByFormatId(searchTool.SelectedFormatId, _formatInfo.FormatInfoId);
                    // CurrentRecordNum is updated together with the record shown.
                    CurrentRecordNum = rowNum;
                    GoToRecord(rowNum);
                }
            }
            base.OnCommand(commandName);
        }

        /// <summary>
        /// Param is "formatInfoId" or "formatInfoId,code1"; e.g. "ABC,XYZ" gives type id ABC and
        /// _formatCode1 XYZ. An empty param or an unknown id reports an error and closes the form
        /// without calling base.Initialize.
        /// </summary>
        public override void Initialize(string param)
        {
            
            if (string.IsNullOrEmpty(param))
            {
                IUltraUIService service = (IUltraUIService)this.GetService(typeof(IUltraUIService));
                service.ReportError(_resourceService.GetString("error_FormParam"), "", false);
                this.Close();

            }
            else
            {
                string formatinfoId = param;
                string[] formatPara = formatinfoId.Split(',');
                formatinfoId = formatPara[0];
                if (formatPara.Length > 1)
                {
                    _formatCode1 = formatPara[1];
                    // The label's Name becomes the code, and its text is that code looked up as a
                    // resource key.
                    lblFormatCode1.Name = _formatCode1;
                    lblFormatCode1.Text = _resourceService.GetString(_formatCode1);
                }
                else
                {
                    _formatCode1 = string.Empty;
                    // Without a second part the extra code box and its label are hidden.
                    lblFormatCode1.Visible = false;
                    txtFormatCode1.Visible = false;
                }
                _formatInfo = AppProvider.Formats.GetFormatInfoById(formatinfoId);
                if (_formatInfo != null)
                    _defaultFormat = FormCommon.GetSchemaByID(formatinfoId);
                else
                {
                    IUltraUIService service = (IUltraUIService)this.GetService(typeof(IUltraUIService));
                    service.ReportError(_resourceService.GetString("error_FormParam"), "", false);
                    this.Close();
                    return;
                }
                // Order matters: DrawDefaultFormat creates the combo items before OnResetLanguage
                // picks their display column, and base.Initialize runs last.
                DrawDefaultFormat();
                this.OnResetLanguage();
                base.Initialize(param);
            }
        }

        /// <summary>
        /// Clone copies tables and relations but no rows, so the output holds only the rows added
        /// here: one Format row and one row per relation, each with format_id 1 so that child rows
        /// attach to that parent. A relation named Format_X maps to table X and to the panel label
        /// named X.
        /// </summary>
        private string GenerateFormatXml()
        {
            DataSet ds = new DataSet();
            ds = _defaultFormat.Clone();
            DataTable dt = ds.Tables["Format"];
            DataRow drFormat = dt.NewRow();
            drFormat["width"] = ultraPanel1.PWidth;
            drFormat["height"] = ultraPanel1.PHeight;
            // An image id is stored only for an uploaded or stored image; built-in images leave
            // the field empty, and DrawFormat then takes the default image again.
            if (_currentImage != null)
                drFormat["image"] = _currentImage.ImageId;
            else
                drFormat["image"] = String.Empty;
            drFormat["format_id"] = 1;
            dt.Rows.Add(drFormat);

            foreach (DataRelation dr in ds.Relations)
            {
                string tableName = dr.RelationName.Replace("Format_", "");
                DataRow drNew = ds.Tables[tableName].NewRow();
                // Each relation needs a panel label of the same name; DrawFormat and
                // DrawDefaultFormat add one per relation.
                UltraLabel label = (UltraLabel)ultraPanel1.Labels[tableName];
                drNew["value"] = label.Value;
                // Location and size are stored in panel units, not in the tenths shown in the text
                // boxes.
                drNew["x"] = label.Location.X;
                drNew["y"] = label.Location.Y;
                drNew["width"] = label.Width;
                drNew["height"] = label.Height;
                drNew["fontName"] = label.Font.Name;
                drNew["fontSize"] = label.Font.Size;
                // Style is stored as its enum name, e.g. "Bold, Italic", which DrawFormat parses
                // back with Enum.Parse.
                drNew["fontStyle"] = label.Font.Style.ToString();
                drNew["format_id"] = 1;
                drNew["mask"] = label.Mask;
                drNew["ultraType"] = label.UltraType;
                drNew[tableName + "_text"] = "text1";
                ds.Tables[tableName].Rows.Add(drNew);
            }
            ds.AcceptChanges();
            // GetXml writes the data only, without the schema.
            return ds.GetXml();
        }

        /// <summary>
        /// Clears the panel and rebuilds it from a layout DataSet that has the schema of
        /// _defaultFormat. Text, position, size and font come from each table's first row, or from
        /// the default row when that table is empty. Mask and ultraType always come from the
        /// default row, so saved XML does not change them.
        /// </summary>
        private void DrawFormat(DataSet ds)
        {
            DataTable dtFormat = ds.Tables["Format"];
            DataRow drFormat = dtFormat.Rows[0];
            ultraPanel1.ResetLabels();
            // Page size comes from the first row of the Format table, which must exist.
            ultraPanel1.PWidth = Convert.ToInt32(Globals.GetRowValue(drFormat, "width"));
            ultraPanel1.PHeight = Convert.ToInt32(Globals.GetRowValue(drFormat, "height"));
            ultraPanel1.Image = Globals.GetRowValue(drFormat, "image") as string;
            // An empty name takes the default image. A name starting with default_ is used as it
            // is; any other value is taken as a stored image id and loaded, and when no image has
            // that id the default image name is used and _currentImage stays null.
            if (string.IsNullOrEmpty(ultraPanel1.Image))
                ultraPanel1.Image = Globals.GetRowValue(_defaultFormat.Tables["Format"].Rows[0], "image") as string;
            if (!ultraPanel1.Image.StartsWith("default_"))
            {
                UltraImage image = AppProvider.Formats.GetFormatImageById(ultraPanel1.Image);
                _currentImage = image;
                if (_currentImage != null)
                {
                    // For stored images, Image holds the display name and Images holds the bytes.
                    ultraPanel1.Image = image.ImageName;
                    ultraPanel1.Images = image.ImageContent;
                }
                else
                    ultraPanel1.Image = Globals.GetRowValue(_defaultFormat.Tables["Format"].Rows[0], "image") as string;
            }
            else
                _currentImage = null;
            // The picture box shows the image name, not its id.
            txtFormatPicture.Text = ultraPanel1.Image;
            ultraPanel1.UltraName = "Format";
            foreach (DataRelation dr in ds.Relations)
            {
                string tableName = dr.RelationName.Replace("Format_", "");
                DataRow drValue;
                // A layout whose XML has no row for a label uses that label's default row.
                if (ds.Tables[tableName].Rows.Count == 0)
                    drValue = _defaultFormat.Tables[tableName].Rows[0];
                else
                    drValue = ds.Tables[tableName].Rows[0];
                DataRow drType = _defaultFormat.Tables[tableName].Rows[0];
                string strItemMask = (string)Globals.GetRowValue(drType, "mask");
                UltraLabel label = new UltraLabel(tableName, Globals.GetRowValue(drValue, "value").ToString(), Convert.ToInt32(Globals.GetRowValue(drValue, "x")), Convert.ToInt32(Globals.GetRowValue(drValue, "y")), Convert.ToInt32(Globals.GetRowValue(drValue, "width")), Convert.ToInt32(Globals.GetRowValue(drValue, "height")), strItemMask);
                label.Font = new Font(Globals.GetRowValue(drValue, "fontName").ToString(), (float)Convert.ToDouble(Globals.GetRowValue(drValue, "fontSize"))
                    , (FontStyle)Enum.Parse(typeof(FontStyle), Globals.GetRowValue(drValue, "fontStyle").ToString()));
                label.UltraType = Globals.GetRowValue(drType, "ultraType").ToString();
                ultraPanel1.AddLabel(label);
            }
            // Selection starts on the page entry "Format".
            ultraPanel1.SetSelectedLabel("Format");
        }

        /// <summary>
        /// Draws the default layout at initialization and fills the combo box with one entry for
        /// the page and one per label table. Each entry carries the English and both Chinese names
        /// from the default rows.
        /// </summary>
        private void DrawDefaultFormat()
        {
            BindingSource bs = new BindingSource();
            List<CCBFormatInfo> listComBox = new List<CCBFormatInfo>();
            DataTable dtFormat = _defaultFormat.Tables["Format"];
            DataRow drFormat = dtFormat.Rows[0];
            ultraPanel1.PWidth = Convert.ToInt32(Globals.GetRowValue(drFormat, "width"));
            ultraPanel1.PHeight = Convert.ToInt32(Globals.GetRowValue(drFormat, "height"));
            ultraPanel1.Image = Globals.GetRowValue(drFormat, "image") as string;
            ultraPanel1.UltraName = "Format";
            txtFormatPicture.Text = ultraPanel1.Image;
            // The page entry's SysName "Format" matches the panel's UltraName, so selecting this
            // entry in the combo box selects the page.
            CCBFormatInfo defaultItem = new CCBFormatInfo("Format", Globals.GetRowValue(drFormat, "FormatName").ToString(), Globals.GetRowValue(drFormat, "chnName").ToString(), Globals.GetRowValue(drFormat, "chnTName").ToString());
            listComBox.Add(defaultItem);
            foreach (DataRelation dr in _defaultFormat.Relations)
            {

                string tableName = dr.RelationName.Replace("Format_", "");
                DataRow drValue = _defaultFormat.Tables[tableName].Rows[0];
                string strItemMask = (string)Globals.GetRowValue(drValue, "mask");
                UltraLabel label = new UltraLabel(tableName, Globals.GetRowValue(drValue, "value").ToString(), Convert.ToInt32(Globals.GetRowValue(drValue, "x")), Convert.ToInt32(Globals.GetRowValue(drValue, "y")), Convert.ToInt32(Globals.GetRowValue(drValue, "width")), Convert.ToInt32(Globals.GetRowValue(drValue, "height")), strItemMask);
                label.Font = new Font(Globals.GetRowValue(drValue, "fontName").ToString(), (float)Convert.ToDouble(Globals.GetRowValue(drValue, "fontSize"))
                    , (FontStyle)Enum.Parse(typeof(FontStyle), Globals.GetRowValue(drValue, "fontStyle").ToString()));
                label.UltraType = Globals.GetRowValue(drValue, "ultraType").ToString();
                ultraPanel1.AddLabel(label);
                // Each label's entry has SysName equal to the table name, which is also the
                // label's name on the panel.
                defaultItem = new CCBFormatInfo(tableName, Globals.GetRowValue(drValue, "name").ToString(), Globals.GetRowValue(drValue, "chnName").ToString(), Globals.GetRowValue(drValue, "chnTName").ToString());
                listComBox.Add(defaultItem);
            }
            bs.DataSource = listComBox;
            // DataSource is set before ValueMember, so SelectedIndexChanged can fire during
            // binding while ValueMember is still empty; cbbLabels_SelectedIndexChanged ignores
            // that case.
            cbbLabels.DataSource = bs;
            cbbLabels.ValueMember = "SysName";
            // English display is used until OnResetLanguage picks the culture.
            cbbLabels.DisplayMember = "EngName";
            ultraPanel1.SetSelectedLabel("Format");
        }

        /// <summary>
        /// The title and the combo display column follow the system culture: zh-CHS uses the
        /// simplified names, zh-CHT the traditional names, and any other culture the English names.
        /// Returns early when no format type has been loaded.
        /// </summary>
        protected override void OnResetLanguage()
        {
            if (_formatInfo == null)
                return;
            String culture = _resourceService.GetSystemCulture();
            if (culture.Equals("zh-CHS"))
            {
                this.Text = _formatInfo.FormatChnName;
                lblFormatTitle.Text = _formatInfo.FormatChnName;
                cbbLabels.DisplayMember = "ChnName";
            }
            else if (culture.Equals("zh-CHT"))
            {
                this.Text = _formatInfo.FormatChnTName;
                lblFormatTitle.Text = _formatInfo.FormatChnTName;
                cbbLabels.DisplayMember = "ChnTName";
            }
            else
            {
                this.Text = _formatInfo.FormatName;
                lblFormatTitle.Text = _formatInfo.FormatName;
                cbbLabels.DisplayMember = "EngName";
            }
            base.OnResetLanguage();
        }

        void ultraPanel1_MouseDown(object sender, MouseEventArgs e)
        {
            cbbLabels.Focus();
        }

        /// <summary>
        /// The panel raises this with itself as sender when the page is selected, or with an
        /// UltraLabel when a label is selected; the boxes then show tenths of panel units.
        /// </summary>
        void ultraPanel1_OnLabelSelected(object sender, EventArgs e)
        {
            if (sender is UltraPanel)
            {
                UltraPanel panel = (UltraPanel)sender;
                cbbLabels.SelectedValue = panel.UltraName;
                txtLeft.Value = 0;
                txtTop.Value = 0;
                // E.g. PWidth 250 shows as 25.0; in New or Edit mode the page's Width and Height
                // range from 4 to 29, i.e. 40 to 290 panel units, while Left and Top stay locked
                // at 0.
                txtWidth.Value = Convert.ToDouble(panel.PWidth)/10;
                txtHeight.Value = Convert.ToDouble(panel.PHeight)/10;
                if (!string.IsNullOrEmpty(this.FormMode) && (FormMode.Equals("New") || FormMode.Equals("Edit")))
                {
                    txtLeft.ReadOnly = true;
                    txtLeft.BackColor = Globals.ReadOnlyColor;
                    txtTop.ReadOnly = true;
                    txtTop.BackColor = Globals.ReadOnlyColor;
                    txtHeight.ReadOnly = false;
                    txtHeight.BackColor = Globals.EditableColor;
                    txtHeight.MinValue = 4;
                    txtHeight.MaxValue = 29;
                    txtWidth.MinValue = 4;
                    txtWidth.MaxValue = 29;
                    btnLeftAdd.Enabled = false;
                    btnLeftSub.Enabled = false;
                    btnTopAdd.Enabled = false;
                    btnTopSub.Enabled = false;
                    btnHeightAdd.Enabled = true;
                    btnHeightSub.Enabled = true;
                }
                // The page has no font, so in every mode the font box is cleared and the font
                // button is disabled.
                txtFont.Text = "";
                txtFont.ReadOnly = true;
                txtFont.BackColor = Globals.ReadOnlyColor;
                btnFont.Enabled = false;
            }
            else
            {
                UltraLabel label = (UltraLabel)sender;
                cbbLabels.SelectedValue = label.Name;
                txtLeft.Value = Convert.ToDouble(label.Location.X)/10;
                txtTop.Value = Convert.ToDouble(label.Location.Y)/10;
                txtWidth.Value = Convert.ToDouble(label.Width) / 10;
                // Labels keep their height: Height shows 0 and is read-only while editing.
                txtHeight.Value = 0;
                if (!string.IsNullOrEmpty(this.FormMode) && (FormMode.Equals("New") || FormMode.Equals("Edit")))
                {
                    txtHeight.ReadOnly = true;
                    txtHeight.BackColor = Globals.ReadOnlyColor;
                    txtLeft.BackColor = Globals.EditableColor;
                    txtTop.BackColor = Globals.EditableColor;
                    txtLeft.ReadOnly = false;
                    txtTop.ReadOnly = false;
                    // Limits come from the page size; e.g. PWidth 250 allows Left and Width up to
                    // 25.0, and Width must be at least 1.
                    txtWidth.MaxValue = Convert.ToDouble(ultraPanel1.PWidth) / 10;
                    txtWidth.MinValue = 1;
                    txtLeft.MaxValue = Convert.ToDouble(ultraPanel1.PWidth) / 10;
                    txtTop.MaxValue = Convert.ToDouble(ultraPanel1.PHeight) / 10;
                    btnLeftAdd.Enabled = true;
                    btnLeftSub.Enabled = true;
                    btnTopAdd.Enabled = true;
                    btnTopSub.Enabled = true;
                    btnHeightAdd.Enabled = false;
                    btnHeightSub.Enabled = false;
                    btnFont.Enabled = true;
                }
                txtFont.ReadOnly = true;
                txtFont.BackColor = Globals.ReadOnlyColor;
                // The font is shown as name, size and style, e.g. "Arial, 9,Bold".
                txtFont.Text = label.Font.Name + ", " + label.Font.Size + "," + label.Font.Style.ToString();
            }
        }

        /// <summary>
        /// Creates and places the controls and wires their events. Every value or text change of
        /// the four size boxes, the font box and the code, name, description and extra code boxes
        /// goes to txtLeft_TextChanged. All eight step buttons go to btnPosition_Click, which tells
        /// them apart by Name.
        /// </summary>
        private void InitializeComponent()
        {
            this.ultraPanel1 = new CN.COM.Obnovo.UltraForms.UserInterface.UltraPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.txtLeft = new CN.COM.Obnovo.UltraForms.UserInterface.UltralEditor();
            this.txtTop = new CN.COM.Obnovo.UltraForms.UserInterface.UltralEditor();
            this.txtWidth = new CN.COM.Obnovo.UltraForms.UserInterface.UltralEditor();
            this.txtHeight = new CN.COM.Obnovo.UltraForms.UserInterface.UltralEditor();
            this.lblLeft = new System.Windows.Forms.Label();
            this.lblTop = new System.Windows.Forms.Label();
            this.lblWidth = new System.Windows.Forms.Label();
            this.lblHeight = new System.Windows.Forms.Label();
            this.cbbLabels = new System.Windows.Forms.ComboBox();
            this.txtFont = new System.Windows.Forms.TextBox();
            this.lblFont = new System.Windows.Forms.Label();
            this.fontDialog = new System.Windows.Forms.FontDialog();
            this.btnFont = new System.Windows.Forms.Button();
            this.btnTopSub = new System.Windows.Forms.Button();
            this.btnLeftSub = new System.Windows.Forms.Button();
            this.btnLeftAdd = new System.Windows.Forms.Button();
            this.btnTopAdd = new System.Windows.Forms.Button();
            this.btnWidthAdd = new System.Windows.Forms.Button();
            this.btnWidthSub = new System.Windows.Forms.Button();
            this.btnHeightAdd = new System.Windows.Forms.Button();
            this.btnHeightSub = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.txtCode = new System.Windows.Forms.TextBox();
            this.lblCode = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblName = new System.Windows.Forms.Label();
            this.lblDescription = new System.Windows.Forms.Label();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.lblFormatTitle = new System.Windows.Forms.Label();
            this.lblFormatCode1 = new System.Windows.Forms.Label();
            this.txtFormatCode1 = new System.Windows.Forms.TextBox();
            this.lblFormatPicture = new System.Windows.Forms.Label();
            this.txtFormatPicture = new System.Windows.Forms.TextBox();
            this.btnUpload = new System.Windows.Forms.Button();
            this.pictureDialog = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.BaseErrorProvider)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraPanel1
            // 
            this.ultraPanel1.Image = null;
            this.ultraPanel1.Images = null;
            this.ultraPanel1.Labels = null;
            this.ultraPanel1.Location = new System.Drawing.Point(0, 0);
            this.ultraPanel1.Name = "ultraPanel1";
            this.ultraPanel1.PHeight = 0;
            this.ultraPanel1.PSize = new System.Drawing.Size(0, 0);
            this.ultraPanel1.PWidth = 0;
            this.ultraPanel1.Selected = false;
            this.ultraPanel1.Size = new System.Drawing.Size(540, 286);
            this.ultraPanel1.TabIndex = 1;
            this.ultraPanel1.TabStop = true;
            this.ultraPanel1.UltraName = null;
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.BackColor = System.Drawing.Color.Gainsboro;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.ultraPanel1);
            this.panel1.Location = new System.Drawing.Point(12, 180);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(837, 380);
            this.panel1.TabIndex = 4;
            // 
            // txtLeft
            // 
            this.txtLeft.Format = "0.0";
            this.txtLeft.IsDecimal = true;
            this.txtLeft.Location = new System.Drawing.Point(198, 569);
            this.txtLeft.MaxValue = 0D;
            this.txtLeft.MinValue = 0D;
            this.txtLeft.Name = "txtLeft";
            this.txtLeft.Size = new System.Drawing.Size(56, 21);
            this.txtLeft.TabIndex = 5;
            this.txtLeft.Text = "0.0";
            this.txtLeft.Value = 0;
            this.txtLeft.OnValueChanged += new System.EventHandler(this.txtLeft_TextChanged);
            // 
            // txtTop
            // 
            this.txtTop.Format = "0.0";
            this.txtTop.IsDecimal = true;
            this.txtTop.Location = new System.Drawing.Point(326, 569);
            this.txtTop.MaxValue = 0D;
            this.txtTop.MinValue = 0D;
            this.txtTop.Name = "txtTop";
            this.txtTop.Size = new System.Drawing.Size(56, 21);
            this.txtTop.TabIndex = 6;
            this.txtTop.Text = "0.0";
            this.txtTop.Value = 0;
            this.txtTop.OnValueChanged += new System.EventHandler(this.txtLeft_TextChanged);
            // 
            // txtWidth
            // 
            this.txtWidth.Format = "0.0";
            this.txtWidth.IsDecimal = true;
            this.txtWidth.Location = new System.Drawing.Point(457, 569);
            this.txtWidth.MaxValue = 0D;
            this.txtWidth.MinValue = 0D;
            this.txtWidth.Name = "txtWidth";
            this.txtWidth.Size = new System.Drawing.Size(56, 21);
            this.txtWidth.TabIndex = 7;
            this.txtWidth.Text = "0.0";
            this.txtWidth.Value = 0;
            this.txtWidth.OnValueChanged += new System.EventHandler(this.txtLeft_TextChanged);
            this.txtWidth.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtWidth_KeyDown);
            // 
            // txtHeight
            // 
            this.txtHeight.Format = "0.0";
            this.txtHeight.IsDecimal = true;
            this.txtHeight.Location = new System.Drawing.Point(588, 569);
            this.txtHeight.MaxValue = 0D;
            this.txtHeight.MinValue = 0D;
            this.txtHeight.Name = "txtHeight";
            this.txtHeight.Size = new System.Drawing.Size(56, 21);
            this.txtHeight.TabIndex = 8;
            this.txtHeight.Text = "0.0";
            this.txtHeight.Value = 0;
            this.txtHeight.OnValueChanged += new System.EventHandler(this.txtLeft_TextChanged);
            // 
            // lblLeft
            // 
            this.lblLeft.Location = new System.Drawing.Point(140, 572);
            this.lblLeft.Name = "lblLeft";
            // 14 px high, not 12, here and for the other one-line labels: Mono draws no text in a label
            // lower than a line of its font (13 px).
            this.lblLeft.Size = new System.Drawing.Size(52, 14);
            this.lblLeft.TabIndex = 6;
            this.lblLeft.Text = "Left";
            // 
            // lblTop
            // 
            this.lblTop.Location = new System.Drawing.Point(260, 572);
            this.lblTop.Name = "lblTop";
            this.lblTop.Size = new System.Drawing.Size(60, 14);
            this.lblTop.TabIndex = 6;
            this.lblTop.Text = "Top";
            // 
            // lblWidth
            // 
            this.lblWidth.Location = new System.Drawing.Point(388, 572);
            this.lblWidth.Name = "lblWidth";
            this.lblWidth.Size = new System.Drawing.Size(62, 14);
            this.lblWidth.TabIndex = 6;
            this.lblWidth.Text = "Width";
            // 
            // lblHeight
            // 
            this.lblHeight.Location = new System.Drawing.Point(519, 572);
            this.lblHeight.Name = "lblHeight";
            this.lblHeight.Size = new System.Drawing.Size(68, 14);
            this.lblHeight.TabIndex = 6;
            this.lblHeight.Text = "Height";
            // 
            // cbbLabels
            // 
            this.cbbLabels.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbbLabels.FormattingEnabled = true;
            this.cbbLabels.Location = new System.Drawing.Point(13, 570);
            this.cbbLabels.Name = "cbbLabels";
            this.cbbLabels.Size = new System.Drawing.Size(121, 20);
            this.cbbLabels.TabIndex = 4;
            this.cbbLabels.SelectedIndexChanged += new System.EventHandler(this.cbbLabels_SelectedIndexChanged);
            // 
            // txtFont
            // 
            this.txtFont.Location = new System.Drawing.Point(704, 570);
            this.txtFont.Name = "txtFont";
            this.txtFont.Size = new System.Drawing.Size(114, 21);
            this.txtFont.TabIndex = 2;
            this.txtFont.TabStop = false;
            this.txtFont.TextChanged += new System.EventHandler(this.txtLeft_TextChanged);
            // 
            // lblFont
            // 
            this.lblFont.Location = new System.Drawing.Point(650, 573);
            this.lblFont.Name = "lblFont";
            this.lblFont.Size = new System.Drawing.Size(46, 14);
            this.lblFont.TabIndex = 6;
            this.lblFont.Text = "Font";
            // 
            // fontDialog
            // 
            this.fontDialog.ShowEffects = false;
            // 
            // btnFont
            // 
            this.btnFont.Location = new System.Drawing.Point(824, 567);
            this.btnFont.Name = "btnFont";
            this.btnFont.Size = new System.Drawing.Size(25, 23);
            this.btnFont.TabIndex = 9;
            this.btnFont.Text = "...";
            this.btnFont.UseVisualStyleBackColor = true;
            this.btnFont.Click += new System.EventHandler(this.btnFont_Click);
            // 
            // btnTopSub
            // 
            this.btnTopSub.Font = new System.Drawing.Font("Wingdings 3", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.btnTopSub.Location = new System.Drawing.Point(897, 313);
            this.btnTopSub.Name = "btnTopSub";
            this.btnTopSub.Size = new System.Drawing.Size(25, 23);
            this.btnTopSub.TabIndex = 14;
            this.btnTopSub.Text = "r";
            this.btnTopSub.UseVisualStyleBackColor = true;
            this.btnTopSub.Click += new System.EventHandler(this.btnPosition_Click);
            // 
            // btnLeftSub
            // 
            this.btnLeftSub.Font = new System.Drawing.Font("Wingdings 3", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.btnLeftSub.Location = new System.Drawing.Point(872, 335);
            this.btnLeftSub.Name = "btnLeftSub";
            this.btnLeftSub.Size = new System.Drawing.Size(25, 23);
            this.btnLeftSub.TabIndex = 15;
            this.btnLeftSub.Text = "v";
            this.btnLeftSub.UseVisualStyleBackColor = true;
            this.btnLeftSub.Click += new System.EventHandler(this.btnPosition_Click);
            // 
            // btnLeftAdd
            // 
            this.btnLeftAdd.Font = new System.Drawing.Font("Wingdings 3", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.btnLeftAdd.Location = new System.Drawing.Point(921, 334);
            this.btnLeftAdd.Name = "btnLeftAdd";
            this.btnLeftAdd.Size = new System.Drawing.Size(25, 23);
            this.btnLeftAdd.TabIndex = 16;
            this.btnLeftAdd.Text = "w";
            this.btnLeftAdd.UseVisualStyleBackColor = true;
            this.btnLeftAdd.Click += new System.EventHandler(this.btnPosition_Click);
            // 
            // btnTopAdd
            // 
            this.btnTopAdd.Font = new System.Drawing.Font("Wingdings 3", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.btnTopAdd.Location = new System.Drawing.Point(897, 357);
            this.btnTopAdd.Name = "btnTopAdd";
            this.btnTopAdd.Size = new System.Drawing.Size(25, 23);
            this.btnTopAdd.TabIndex = 17;
            this.btnTopAdd.Text = "s";
            this.btnTopAdd.UseVisualStyleBackColor = true;
            this.btnTopAdd.Click += new System.EventHandler(this.btnPosition_Click);
            // 
            // btnWidthAdd
            // 
            this.btnWidthAdd.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.BaseErrorProvider.SetIconAlignment(this.btnWidthAdd, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
            this.btnWidthAdd.Location = new System.Drawing.Point(883, 284);
            this.btnWidthAdd.Margin = new System.Windows.Forms.Padding(0);
            this.btnWidthAdd.Name = "btnWidthAdd";
            this.btnWidthAdd.Size = new System.Drawing.Size(25, 23);
            this.btnWidthAdd.TabIndex = 10;
            this.btnWidthAdd.Text = "+";
            this.btnWidthAdd.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnWidthAdd.UseVisualStyleBackColor = true;
            this.btnWidthAdd.Click += new System.EventHandler(this.btnPosition_Click);
            // 
            // btnWidthSub
            // 
            this.btnWidthSub.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnWidthSub.Location = new System.Drawing.Point(909, 284);
            this.btnWidthSub.Margin = new System.Windows.Forms.Padding(1);
            this.btnWidthSub.Name = "btnWidthSub";
            this.btnWidthSub.Size = new System.Drawing.Size(25, 23);
            this.btnWidthSub.TabIndex = 11;
            this.btnWidthSub.Text = "-";
            this.btnWidthSub.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnWidthSub.UseVisualStyleBackColor = true;
            this.btnWidthSub.Click += new System.EventHandler(this.btnPosition_Click);
            // 
            // btnHeightAdd
            // 
            this.btnHeightAdd.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnHeightAdd.Location = new System.Drawing.Point(883, 384);
            this.btnHeightAdd.Margin = new System.Windows.Forms.Padding(0);
            this.btnHeightAdd.Name = "btnHeightAdd";
            this.btnHeightAdd.Size = new System.Drawing.Size(25, 22);
            this.btnHeightAdd.TabIndex = 12;
            this.btnHeightAdd.Text = "+";
            this.btnHeightAdd.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnHeightAdd.UseVisualStyleBackColor = true;
            this.btnHeightAdd.Click += new System.EventHandler(this.btnPosition_Click);
            // 
            // btnHeightSub
            // 
            this.btnHeightSub.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnHeightSub.Location = new System.Drawing.Point(909, 384);
            this.btnHeightSub.Margin = new System.Windows.Forms.Padding(1);
            this.btnHeightSub.Name = "btnHeightSub";
            this.btnHeightSub.Size = new System.Drawing.Size(25, 22);
            this.btnHeightSub.TabIndex = 13;
            this.btnHeightSub.Text = "-";
            this.btnHeightSub.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnHeightSub.UseVisualStyleBackColor = true;
            this.btnHeightSub.Click += new System.EventHandler(this.btnPosition_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(14, 101);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(91, 12);
            this.label1.TabIndex = 6;
            this.label1.Text = "Left";
            // 
            // txtCode
            // 
            this.txtCode.Location = new System.Drawing.Point(130, 68);
            this.txtCode.MaxLength = 20;
            this.txtCode.Name = "txtCode";
            this.txtCode.Size = new System.Drawing.Size(160, 21);
            this.txtCode.TabIndex = 0;
            this.txtCode.TextChanged += new System.EventHandler(this.txtLeft_TextChanged);
            // 
            // lblCode
            // 
            this.lblCode.Location = new System.Drawing.Point(14, 68);
            this.lblCode.Name = "lblCode";
            this.lblCode.Size = new System.Drawing.Size(91, 15);
            this.lblCode.TabIndex = 6;
            this.lblCode.Text = "Code";
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(130, 93);
            this.txtName.MaxLength = 200;
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(717, 21);
            this.txtName.TabIndex = 1;
            this.txtName.TextChanged += new System.EventHandler(this.txtLeft_TextChanged);
            // 
            // lblName
            // 
            this.lblName.Location = new System.Drawing.Point(14, 97);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(91, 17);
            this.lblName.TabIndex = 6;
            this.lblName.Text = "Name";
            // 
            // lblDescription
            // 
            this.lblDescription.Location = new System.Drawing.Point(14, 124);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(91, 14);
            this.lblDescription.TabIndex = 6;
            this.lblDescription.Text = "Description";
            // 
            // txtDescription
            // 
            this.txtDescription.Location = new System.Drawing.Point(130, 119);
            this.txtDescription.Multiline = true;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.Size = new System.Drawing.Size(717, 27);
            this.txtDescription.TabIndex = 3;
            this.txtDescription.TextChanged += new System.EventHandler(this.txtLeft_TextChanged);
            // 
            // lblFormatTitle
            // 
            this.lblFormatTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblFormatTitle.ForeColor = System.Drawing.Color.DarkRed;
            this.lblFormatTitle.Location = new System.Drawing.Point(126, 40);
            this.lblFormatTitle.Name = "lblFormatTitle";
            this.lblFormatTitle.Size = new System.Drawing.Size(635, 25);
            this.lblFormatTitle.TabIndex = 6;
            this.lblFormatTitle.Text = "Format";
            this.lblFormatTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblFormatCode1
            // 
            this.lblFormatCode1.Location = new System.Drawing.Point(309, 68);
            this.lblFormatCode1.Name = "lblFormatCode1";
            this.lblFormatCode1.Size = new System.Drawing.Size(91, 15);
            this.lblFormatCode1.TabIndex = 6;
            this.lblFormatCode1.Text = "Format Code1";
            // 
            // txtFormatCode1
            // 
            this.txtFormatCode1.Location = new System.Drawing.Point(406, 68);
            this.txtFormatCode1.MaxLength = 20;
            this.txtFormatCode1.Name = "txtFormatCode1";
            this.txtFormatCode1.Size = new System.Drawing.Size(441, 21);
            this.txtFormatCode1.TabIndex = 0;
            this.txtFormatCode1.TextChanged += new System.EventHandler(this.txtLeft_TextChanged);
            // 
            // lblFormatPicture
            // 
            this.lblFormatPicture.Location = new System.Drawing.Point(14, 156);
            this.lblFormatPicture.Name = "lblFormatPicture";
            this.lblFormatPicture.Size = new System.Drawing.Size(91, 14);
            this.lblFormatPicture.TabIndex = 18;
            this.lblFormatPicture.Text = "FormatPicture";
            // 
            // txtFormatPicture
            // 
            this.txtFormatPicture.Location = new System.Drawing.Point(130, 152);
            this.txtFormatPicture.MaxLength = 200;
            this.txtFormatPicture.Name = "txtFormatPicture";
            this.txtFormatPicture.Size = new System.Drawing.Size(615, 21);
            this.txtFormatPicture.TabIndex = 19;
            // 
            // btnUpload
            // 
            this.btnUpload.Location = new System.Drawing.Point(760, 151);
            this.btnUpload.Name = "btnUpload";
            this.btnUpload.Size = new System.Drawing.Size(87, 23);
            this.btnUpload.TabIndex = 9;
            this.btnUpload.Text = "Upload";
            this.btnUpload.UseVisualStyleBackColor = true;
            this.btnUpload.Click += new System.EventHandler(this.btnUpload_Click);
            // 
            // pictureDialog
            // 
            this.pictureDialog.Filter = " Image files (*.jpg)|*.jpg|(*.png)|*.png|(*.bmp)|*.bmp";
            // 
            // PrintFormat
            // 
            this.ClientSize = new System.Drawing.Size(962, 598);
            this.Controls.Add(this.txtFormatPicture);
            this.Controls.Add(this.lblFormatPicture);
            this.Controls.Add(this.btnTopAdd);
            this.Controls.Add(this.btnHeightSub);
            this.Controls.Add(this.btnHeightAdd);
            this.Controls.Add(this.btnWidthSub);
            this.Controls.Add(this.btnWidthAdd);
            this.Controls.Add(this.btnLeftSub);
            this.Controls.Add(this.btnTopSub);
            this.Controls.Add(this.btnLeftAdd);
            this.Controls.Add(this.btnUpload);
            this.Controls.Add(this.btnFont);
            this.Controls.Add(this.cbbLabels);
            this.Controls.Add(this.lblFont);
            this.Controls.Add(this.lblHeight);
            this.Controls.Add(this.lblWidth);
            this.Controls.Add(this.lblTop);
            this.Controls.Add(this.lblFormatTitle);
            this.Controls.Add(this.lblFormatCode1);
            this.Controls.Add(this.lblCode);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblLeft);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.txtFormatCode1);
            this.Controls.Add(this.txtCode);
            this.Controls.Add(this.txtFont);
            this.Controls.Add(this.txtHeight);
            this.Controls.Add(this.txtWidth);
            this.Controls.Add(this.txtTop);
            this.Controls.Add(this.txtLeft);
            this.Name = "PrintFormat";
            this.Controls.SetChildIndex(this.txtLeft, 0);
            this.Controls.SetChildIndex(this.txtTop, 0);
            this.Controls.SetChildIndex(this.txtWidth, 0);
            this.Controls.SetChildIndex(this.txtHeight, 0);
            this.Controls.SetChildIndex(this.txtFont, 0);
            this.Controls.SetChildIndex(this.txtCode, 0);
            this.Controls.SetChildIndex(this.txtFormatCode1, 0);
            this.Controls.SetChildIndex(this.txtName, 0);
            this.Controls.SetChildIndex(this.txtDescription, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.lblLeft, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.lblName, 0);
            this.Controls.SetChildIndex(this.lblDescription, 0);
            this.Controls.SetChildIndex(this.lblCode, 0);
            this.Controls.SetChildIndex(this.lblFormatCode1, 0);
            this.Controls.SetChildIndex(this.lblFormatTitle, 0);
            this.Controls.SetChildIndex(this.lblTop, 0);
            this.Controls.SetChildIndex(this.lblWidth, 0);
            this.Controls.SetChildIndex(this.lblHeight, 0);
            this.Controls.SetChildIndex(this.lblFont, 0);
            this.Controls.SetChildIndex(this.cbbLabels, 0);
            this.Controls.SetChildIndex(this.btnFont, 0);
            this.Controls.SetChildIndex(this.btnUpload, 0);
            this.Controls.SetChildIndex(this.btnLeftAdd, 0);
            this.Controls.SetChildIndex(this.btnTopSub, 0);
            this.Controls.SetChildIndex(this.btnLeftSub, 0);
            this.Controls.SetChildIndex(this.btnWidthAdd, 0);
            this.Controls.SetChildIndex(this.btnWidthSub, 0);
            this.Controls.SetChildIndex(this.btnHeightAdd, 0);
            this.Controls.SetChildIndex(this.btnHeightSub, 0);
            this.Controls.SetChildIndex(this.btnTopAdd, 0);
            this.Controls.SetChildIndex(this.lblFormatPicture, 0);
            this.Controls.SetChildIndex(this.txtFormatPicture, 0);
            ((System.ComponentModel.ISupportInitialize)(this.BaseErrorProvider)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
            
        }

        /// <summary>
        /// After binding, selects on the panel the page or label named by the chosen entry's
        /// SysName.
        /// </summary>
        private void cbbLabels_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(cbbLabels.ValueMember))
                return;
            ultraPanel1.SetSelectedLabel(((CCBFormatInfo)cbbLabels.SelectedItem).SysName);
        }

        /// <summary>
        /// Shared handler for many controls: it converts the four boxes back to panel units and
        /// applies them to the page or label selected in the combo box, e.g. Left 12.5 becomes 125.
        /// Text edits in the code, name or description boxes run it too and reapply the same
        /// values.
        /// </summary>
        private void txtLeft_TextChanged(object sender, EventArgs e)
        {
            // Convert.ToInt32 rounds to the nearest integer, so a sum of 0.1 steps such as
            // 12.499999 still gives 125.
            int left = Convert.ToInt32(txtLeft.Value * 10);
            int top = Convert.ToInt32(txtTop.Value * 10);
            int width = Convert.ToInt32(txtWidth.Value * 10);
            int height = Convert.ToInt32(txtHeight.Value * 10);
            ultraPanel1.SetLabelSize(((CCBFormatInfo)cbbLabels.SelectedItem).SysName, left, top, width, height);
        }

        private void txtWidth_KeyDown(object sender, KeyEventArgs e)
        { 
        }

        /// <summary>
        /// The dialog opens with the selected label's font, and the label gets the chosen font only
        /// on OK. Selecting the page disables this button.
        /// </summary>
        private void btnFont_Click(object sender, EventArgs e)
        {
            fontDialog.Font = ultraPanel1.GetLabelFont(((CCBFormatInfo)cbbLabels.SelectedItem).SysName);
            if (DialogResult.OK == fontDialog.ShowDialog(this))
            {
                ultraPanel1.SetLabelFont(((CCBFormatInfo)cbbLabels.SelectedItem).SysName, fontDialog.Font);
            }
        }

        /// <summary>
        /// Each button steps one box by 0.1, one panel unit, within that box's limits: Top and Left
        /// between 0 and MaxValue, Width and Height between MinValue and MaxValue, so e.g. Width
        /// 4.0 with MinValue 4 does not decrease. The four values are then applied to the
        /// selection, as in txtLeft_TextChanged.
        /// </summary>
        void btnPosition_Click(object sender, EventArgs e)
        {
            Button button = (Button)sender;
            if (button.Name.Equals("btnTopAdd"))
            {
                if (txtTop.Value < txtTop.MaxValue)
                {
                    txtTop.Value += 0.1;
                }
            }
            else if (button.Name.Equals("btnTopSub"))
            {
                if (txtTop.Value > 0)
                {
                    txtTop.Value -= 0.1;
                }
            }
            else if (button.Name.Equals("btnLeftAdd"))
            {
                if (txtLeft.Value < txtLeft.MaxValue)
                {
                    txtLeft.Value += 0.1;
                }
            }
            else if (button.Name.Equals("btnLeftSub"))
            {
                if (txtLeft.Value > 0)
                {
                    txtLeft.Value -= 0.1;
                }
            }
            else if (button.Name.Equals("btnWidthAdd"))
            {
                if (txtWidth.Value < txtWidth.MaxValue)
                {
                    txtWidth.Value += 0.1;
                }
            }
            else if (button.Name.Equals("btnWidthSub"))
            {
                if (txtWidth.Value > txtWidth.MinValue)
                {
                    txtWidth.Value -= 0.1;
                }
            }
            else if (button.Name.Equals("btnHeightAdd"))
            {
                if (txtHeight.Value < txtHeight.MaxValue)
                {
                    txtHeight.Value += 0.1;
                }
            }
            else if (button.Name.Equals("btnHeightSub"))
            {
                if (txtHeight.Value > txtHeight.MinValue)
                {
                    txtHeight.Value -= 0.1;
                }
            }
            int left = Convert.ToInt32(txtLeft.Value * 10);
            int top = Convert.ToInt32(txtTop.Value * 10);
            int width = Convert.ToInt32(txtWidth.Value * 10);
            int height = Convert.ToInt32(txtHeight.Value * 10);
            ultraPanel1.SetLabelSize(((CCBFormatInfo)cbbLabels.SelectedItem).SysName, left, top, width, height);
        }

        #region FormBase

        /// <summary>
        /// Checks every field before returning, so all failing boxes show their messages together.
        /// Code is required unless read-only, and in New mode it must not already exist for this
        /// format type. Name is required unless read-only. Fields that pass have their error
        /// cleared.
        /// </summary>
        protected override bool ValidationRecord()
        {
            bool isPass = true;
            if (string.IsNullOrEmpty(txtCode.Text.Trim()) && !txtCode.ReadOnly)
            {
                BaseErrorProvider.SetError(txtCode, _resourceService.GetStringFormat("Validation_Required", lblCode.Text));
                isPass = false;
            }
            else
            {
                if (FormMode.Equals("New") && AppProvider.Formats.CheckCodeExistence(txtCode.Text, _formatInfo.FormatInfoId) && !txtCode.ReadOnly)
                {
                    BaseErrorProvider.SetError(txtCode, _resourceService.GetStringFormat("Validation_Existence", txtCode.Text));
                    isPass = false;
                }
                else
                    BaseErrorProvider.SetError(txtCode, "");
            }

            if (string.IsNullOrEmpty(txtName.Text.Trim()) && !txtName.ReadOnly)
            {
                BaseErrorProvider.SetError(txtName, _resourceService.GetStringFormat("Validation_Required", lblName.Text));
                isPass = false;
            }
            else
                BaseErrorProvider.SetError(txtName, "");
            return isPass;
        }

        protected override int ReceiveRecordCount()
        {
            // The count is per format type, matching the row numbers GoToRecord uses.
            return AppProvider.Formats.GetFormatCount(_formatInfo.FormatInfoId);
        }

        /// <summary>
        /// Loads the record at this row number within the format type. If there is none, it uses
        /// the record shown before a template was loaded, and if that is null too nothing changes.
        /// </summary>
        protected override void GoToRecord(int rownum)
        {
            Format currentFormat = AppProvider.Formats.GetFormatByRowNum(rownum, _formatInfo.FormatInfoId);
            if (currentFormat == null)
                currentFormat = _orgFormat;
            if (currentFormat != null)
            {
                _currentFormat = currentFormat;
                txtCode.Text = currentFormat.FormatCode;
                txtName.Text = currentFormat.Name;
                txtDescription.Text = currentFormat.Description;
                txtFormatCode1.Text = currentFormat.FormatCode1;
                // The XML is read into a clone of the default schema, so its tables and relations
                // match what DrawFormat expects.
                DataSet dsFormat = _defaultFormat.Clone();
                using (StringReader sr = new StringReader(currentFormat.FormatXml))
                {
                    dsFormat.ReadXml(sr);
                }
                DrawFormat(dsFormat);
            }
        }

        /// <summary>
        /// Fills the form from a template but leaves Code as it was, so the new record still needs
        /// its own code; the record shown before is kept in _orgFormat. Save in New mode then
        /// inserts a record with a new id and the template's layout.
        /// </summary>
        private void GoToTemplateRecord(int rownum)
        {
            Format currentFormat = AppProvider.Formats.GetFormatTemplateByRowNum(rownum, _formatInfo.FormatInfoId);
            _orgFormat = _currentFormat;
       
            _currentFormat = currentFormat;
            txtName.Text = currentFormat.Name;
            txtDescription.Text = currentFormat.Description;
            txtFormatCode1.Text = currentFormat.FormatCode1;
            DataSet dsFormat = _defaultFormat.Clone();
            using (StringReader sr = new StringReader(currentFormat.FormatXml))
            {
                dsFormat.ReadXml(sr);
            }
            DrawFormat(dsFormat);
        }

        protected override void OnSetControlReadOnly()
        {
            // The combo box is enabled here, so labels can still be selected and their values
            // viewed; the picture name changes only through Upload.
            cbbLabels.Enabled = true;
            txtFormatPicture.ReadOnly = true;
            txtFormatPicture.BackColor = Globals.ReadOnlyColor;
        }

        protected override bool DeleteRecord()
        {
            // Deletes _currentFormat; the method returns true unless DeleteFormat throws.
            AppProvider.Formats.DeleteFormat(_currentFormat);
            return true;
        } 

        #endregion

        /// <summary>
        /// Rebuilds the Initialize parameter in upper case, e.g. id abc with code1 xyz gives
        /// "ABC,XYZ"; the result is empty when no format type is loaded.
        /// </summary>
        public override string GetFormParam()
        {
            if (_formatInfo != null)
            {
                return _formatInfo.FormatInfoId.ToUpper() + (string.IsNullOrEmpty(_formatCode1) ? "" : "," + _formatCode1.ToUpper());
            }
            else
                return "";
        }

         /// <summary>
         /// Combo box item: SysName is the panel name of the page or label and serves as
         /// ValueMember; EngName, ChnName and ChnTName are the display columns chosen by
         /// OnResetLanguage.
         /// </summary>
         private class CCBFormatInfo
        {
            private String _name;
            private String _chnName;
            private String _chnTName;
            private String _engName;

            public string EngName
            {
                get { return _engName; }
                set { _engName = value; }
            }

            public string ChnTName
            {
                get { return _chnTName; }
                set { _chnTName = value; }
            }

            public String ChnName
            {
                get { return _chnName; }
                set { _chnName = value; }
            }

            public String SysName
            {
                get { return _name; }
                set { _name = value; }
            }

            /// <summary>
            /// The parameter order differs from the field order: the English name comes before the
            /// two Chinese names.
            /// </summary>
            public CCBFormatInfo(String name, String engName, String chnName, String chnTName)
            {
                _name = name;
                _chnName = chnName;
                _chnTName = chnTName;
                _engName = engName;
            }
        }

         /// <summary>
         /// Copies the chosen file into a new stored image whose id is a new GUID and whose name is
         /// the file name, then shows it on the panel. A layout refers to the image by id only
         /// after the next save through GenerateFormatXml.
         /// </summary>
         private void btnUpload_Click(object sender, EventArgs e)
         {
             if (pictureDialog.ShowDialog().Equals(DialogResult.OK))
             {
                 String filePath = pictureDialog.FileName;
                 // Only the file name, not the path, is shown and stored.
                 String fileName = Path.GetFileName(filePath);
                 txtFormatPicture.Text = fileName;
                 Byte[] imageContent = File.ReadAllBytes(pictureDialog.FileName);
                 UltraImage image = new UltraImage(Guid.NewGuid().ToString(), fileName);
                 image.ImageContent = imageContent;
                 AppProvider.Formats.InsertFormatImage(image);
                 // The previous image leaves the store only when it was uploaded since the layout or
                 // template was loaded or saved: a loaded one may still be named by saved layouts.
                 if (_currentImage != null && (_currentFormat == null || !_currentFormat.FormatXml.Contains(_currentImage.ImageId)))
                     AppProvider.Formats.DeleteFormatImage(_currentImage.ImageId);
                 // _currentImage is replaced only after the check above, which needs the previous
                 // image's id.
                 _currentImage = image;
                 ultraPanel1.Images = image.ImageContent;
                 // Invalidate makes the panel repaint with the new image bytes.
                 ultraPanel1.Invalidate();
             }
         }       
    }
}
