/*
 * Exercises the cheque layout designer. A layout is built on the panel with a click, the buttons
 * and scripted font and file dialogs, then saved and found again through the search dialog. The
 * XML the form writes is read back and redrawn. XML lacking a field or a stored picture falls back
 * to the default schema and picture. Save checks are read from the form's error provider, and a
 * new layout is copied from a template inserted directly into the database. Private members of
 * PrintFormat, UltraBaseForm and UltraPanel are reached by reflection. Each test opens a fresh
 * form after clearing messages, and Dispose sets the dialog answer back to OK.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using CN.COM.Obnovo.Common;
using CN.COM.Obnovo.DataBase;
using CN.COM.Obnovo.DataBase.Entities;
using CN.COM.Obnovo.UltraCheque;
using CN.COM.Obnovo.UltraCheque.Common;
using CN.COM.Obnovo.UltraForms.Entities;
using CN.COM.Obnovo.UltraForms.UserInterface;
using Xunit;

namespace UltraCheque.Tests
{
    /// <summary>
    /// Print layouts: PrintFormat opened from its menu (Cheque Layouts), driven through its
    /// toolbar, its buttons and the layout panel; the font and picture dialogs are filled in
    /// as a user does.
    /// </summary>
    [Collection("Program")]
    public class FormatJobTests : IDisposable
    {
        /// <summary>
        /// Format kind id used for every schema and collection lookup in these tests.
        /// </summary>
        private const string Cheque = "66E10DA9-7206-4064-8F51-103705D11C91";
        /// <summary>
        /// Binding flags for the private instance members that are read and called by reflection
        /// below.
        /// </summary>
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
        private readonly TestProgram _program;
        private readonly PrintFormat _form;

        public FormatJobTests(ProgramFixture fixture)
        {
            _program = fixture.Program;
            _program.Messages.Clear();
            _form = _program.OpenForm<PrintFormat>(3100);
        }

        public void Dispose()
        {
            _program.Answer = DialogResult.OK;
            _form.Dispose();
        }

        [Fact]
        public void ChequeLayoutMadeFromTheDefaultIsFoundAgainAsSaved()
        {
            // The code comes from TickCount, so repeated runs use different codes; for example,
            // 4012345 gives L12345.
            string code = "L" + Environment.TickCount % 100000;
            string picture = Path.Combine(Path.GetTempPath(), code + ".png");
            // A 60 by 30 picture in one distinct colour, written to the temp folder for the file
            // dialog and found again in the panel's pixels below.
            using (Bitmap paper = new Bitmap(60, 30))
            {
                using (Graphics g = Graphics.FromImage(paper))
                    g.Clear(Color.FromArgb(10, 200, 30));
                paper.Save(picture);
            }
            _form.Press("New");
            _form.Set("txtCode", code).Set("txtName", "Bank cheque").Set("txtFormatCode1", "123-456");
            // The click on the paper comes before the arrow buttons and the font; after saving,
            // the payee label is expected at 25,25.
            ClickPaper(60, 25);
            for (int i = 0; i < 5; i++)
                _form.Press("btnLeftAdd");
            for (int i = 0; i < 3; i++)
                _form.Press("btnTopAdd");
            // The dialog handler is registered before btnFont is pressed, so it answers the font
            // dialog that the press opens.
            ChooseFont("DejaVu Serif", "Bold Italic", "10");
            _form.Press("btnFont");
            ChooseFile(picture);
            _form.Press("btnUpload");
            _form.Press("Save");
            // Mode Save after Save means the layout was stored; a failed check leaves the form in
            // New.
            Assert.Equal("Save", _form.Mode());

            _program.OnDialog<FormatSearch>(search => search.Pick("lblCode", code));
            _form.Press("Search");
            Assert.Equal("123-456", _form.Get("txtFormatCode1"));
            UltraLabel payee = Label("payee");
            Assert.Equal(new Point(25, 25), payee.Location);
            Assert.Equal("DejaVu Serif", payee.Font.Name);
            Assert.Equal(10f, payee.Font.Size);
            Assert.Equal(FontStyle.Bold | FontStyle.Italic, payee.Font.Style);
            Assert.Equal(code + ".png", _form.Get("txtFormatPicture"));
            // The stored picture bytes must equal the file's bytes exactly.
            Assert.Equal(File.ReadAllBytes(picture), Panel.Images);
            using (Bitmap screen = new Bitmap(Panel.Width, Panel.Height))
            {
                Panel.DrawToBitmap(screen, new Rectangle(Point.Empty, screen.Size));
                // A blank corner of the paper, 5 mm in: the uploaded picture shows through.
                Assert.Equal(Color.FromArgb(10, 200, 30).ToArgb(), screen.GetPixel(Pixels(5), Pixels(85)).ToArgb());
            }

            // Another picture chosen in an edit that is not saved leaves the saved layout's own.
            string imageId = ((UltraImage)typeof(PrintFormat).GetField("_currentImage", Private).GetValue(_form)).ImageId;
            // The image id is read while the saved layout is shown; after Edit and a new upload
            // with no Save, that image must still be in the store.
            _form.Press("Edit");
            ChooseFile(picture);
            _form.Press("btnUpload");
            Assert.NotNull(AppProvider.Formats.GetFormatImageById(imageId));
        }

        [Fact]
        public void LayoutXmlGivesBackEveryLabelAndThePageAsSaved()
        {
            _form.Press("New");
            // The page and three fields are set to values unlike the defaults, so drawing the
            // default schema must change the snapshot.
            Panel.SetLabelSize("Format", 0, 0, 200, 95);
            Panel.SetLabelSize("dollar", 33, 44, 99, 0);
            Panel.SetLabelFont("dollar", new Font("DejaVu Serif", 9.5f, FontStyle.Bold | FontStyle.Italic));
            Panel.SetLabelFont("date", new Font("DejaVu Sans Mono", 11f, FontStyle.Underline));
            string before = Snapshot();

            // GenerateFormatXml and DrawFormat are private and called through Invoke; drawing the
            // default schema in between shows that the last redraw comes from the XML and not from
            // what the panel kept.
            string xml = (string)Invoke("GenerateFormatXml");
            Invoke("DrawFormat", FormCommon.GetSchemaByID(Cheque));
            Assert.NotEqual(before, Snapshot());
            Draw(xml);
            Assert.Equal(before, Snapshot());
        }

        [Fact]
        public void AnOlderLayoutTakesTheDefaultsForWhatItLacks()
        {
            _form.Press("New");
            // Both fields are moved off their defaults, so only the field whose element stays in
            // the XML can keep its value.
            Panel.SetLabelSize("dollar", 33, 44, 99, 0);
            Panel.SetLabelSize("remark", 1, 2, 3, 0);
            string xml = (string)Invoke("GenerateFormatXml");
            // Saved before the remark field existed, with a picture since deleted from the store.
            xml = Regex.Replace(xml, "<remark>.*?</remark>", "", RegexOptions.Singleline);
            // Replaces the image element, empty or not, with a new GUID that no stored image has.
            xml = Regex.Replace(xml, "<image\\s*/>|<image>.*?</image>", "<image>" + Guid.NewGuid() + "</image>");

            Draw(xml);
            Assert.Equal(new Point(33, 44), Label("dollar").Location);
            DataRow remark = FormCommon.GetSchemaByID(Cheque).Tables["remark"].Rows[0];
            Assert.Equal(new Point(Convert.ToInt32(remark["x"]), Convert.ToInt32(remark["y"])), Label("remark").Location);
            Assert.Equal(Convert.ToInt32(remark["width"]), Label("remark").Width);
            // With the picture not found, the panel shows its default cheque picture and holds no
            // image bytes.
            Assert.Equal("default_cheque.png", Panel.Image);
            Assert.Null(Panel.Images);
        }

        [Fact]
        public void SaveChecksCodeAndNameAndAnExistingCodeOnlyForANewLayout()
        {
            string code = "V" + Environment.TickCount % 100000;
            _form.Press("New");
            // A single space must count as no code, because both error texts are expected to be
            // set.
            _form.Set("txtCode", " ").Set("txtName", "");
            _form.Press("Save");
            Assert.Equal("New", _form.Mode());
            Assert.NotEqual("", Error("txtCode"));
            Assert.NotEqual("", Error("txtName"));

            _form.Set("txtCode", code).Set("txtName", "First");
            _form.Press("Save");
            Assert.Equal("Save", _form.Mode());
            Assert.Equal("", Error("txtCode"));
            // Edit then Save on the same code must pass, because the check for an existing code
            // applies only to a new layout.
            _form.Press("Edit");
            _form.Press("Save");
            Assert.Equal("Save", _form.Mode());

            _form.Press("New");
            _form.Set("txtCode", code).Set("txtName", "Second");
            _form.Press("Save");
            Assert.Equal("New", _form.Mode());
            // The error on txtCode names the taken code, and the store still holds exactly one
            // layout with that code.
            Assert.Contains(code, Error("txtCode"));
            Assert.Single(AppProvider.Formats.GetFormatCollection(Cheque), f => f.FormatCode == code);
        }

        [Fact]
        public void NewFromATemplateTakesItsLayoutAndLeavesTheTemplate()
        {
            string code = "T" + Environment.TickCount % 100000;
            DataSet layout = FormCommon.GetSchemaByID(Cheque).Copy();
            layout.Tables["payee"].Rows[0]["x"] = 77;
            string templateId = Guid.NewGuid().ToString();
            // The template is inserted directly into TB_FORMAT_TEMPLATE by SQL, so New has a
            // template to offer.
            AddTemplate(templateId, code, "Bank template", layout.GetXml());

            // New is pressed with Answer set to Yes so that its prompt takes the template path,
            // and the search handler picks the template by code; Answer goes back to OK right
            // after.
            _program.Answer = DialogResult.Yes;
            _program.OnDialog<FormatSearch>(search => search.Pick("lblCode", code));
            _form.Press("New");
            _program.Answer = DialogResult.OK;
            // The copy takes the template's name and layout but not its code, which must be typed
            // before saving.
            Assert.Equal("", _form.Get("txtCode"));
            Assert.Equal("Bank template", _form.Get("txtName"));
            Assert.Equal(77, Label("payee").Location.X);
            _form.Set("txtCode", code);
            _form.Press("Save");

            Format copy = AppProvider.Formats.GetFormatCollection(Cheque).Single(f => f.FormatCode == code);
            // The saved copy gets an id of its own, while the template stays stored under its own
            // id and name.
            Assert.NotEqual(templateId, copy.FormatId);
            Assert.Contains("<x>77</x>", AppProvider.Formats.GetFormatById(copy.FormatId).FormatXml);
            Assert.Single(AppProvider.Formats.GetFormatTemplateCollection(Cheque), f => f.FormatId == templateId && f.Name == "Bank template");
        }

        private UltraPanel Panel
        {
            // Found by name on each use, because each test opens its own form.
            get { return (UltraPanel)_form.Controls.Find("ultraPanel1", true)[0]; }
        }

        private UltraLabel Label(string name)
        {
            return (UltraLabel)Panel.Labels[name];
        }

        private object Invoke(string method, params object[] args)
        {
            return typeof(PrintFormat).GetMethod(method, Private).Invoke(_form, args);
        }

        /// <summary>
        /// Reads a stored layout the way GoToRecord does and draws it.
        /// </summary>
        private void Draw(string xml)
        {
            // Clone copies the schema's tables without their rows, so ReadXml fills them only from
            // the stored XML, and tables the XML lacks stay empty.
            DataSet ds = FormCommon.GetSchemaByID(Cheque).Clone();
            using (StringReader reader = new StringReader(xml))
                ds.ReadXml(reader);
            Invoke("DrawFormat", ds);
        }

        private string Snapshot()
        {
            // Page size and, for each label sorted by name, its value, place, size, font, type and
            // mask, joined into one string that is equal only when all of these match.
            return Panel.PWidth + "x" + Panel.PHeight + ";" + string.Join(";", Panel.Labels.Values.Cast<UltraLabel>().OrderBy(l => l.Name)
                .Select(l => l.Name + "=" + l.Value + "@" + l.Location + " " + l.Width + "x" + l.Height + " " + l.Font.Name + " " + l.Font.Size + " " + l.Font.Style + " " + l.UltraType + " " + l.Mask));
        }

        private string Error(string control)
        {
            // BaseErrorProvider is UltraBaseForm's private field; GetError returns an empty string
            // when no error is set on the control.
            ErrorProvider errors = (ErrorProvider)typeof(UltraBaseForm).GetField("BaseErrorProvider", Private).GetValue(_form);
            return errors.GetError(_form.Controls.Find(control, true)[0]);
        }

        /// <summary>
        /// For example, with ruleRate 4, 5 mm gives (5 + 6) * 4 = 44 pixels.
        /// </summary>
        private int Pixels(int mm)
        {
            // The panel's scale: its ruler band of 6 mm, then the paper, at ruleRate pixels a mm.
            return (int)((mm + 6) * (float)typeof(UltraPanel).GetField("ruleRate", Private).GetValue(Panel));
        }

        /// <summary>
        /// A mouse click on the paper, x and y in millimetres.
        /// </summary>
        private void ClickPaper(int x, int y)
        {
            // OnMouseClick is protected, so it is invoked by reflection with a left click at the
            // paper position in pixels; DoEvents then lets the panel's handlers run.
            typeof(Control).GetMethod("OnMouseClick", Private).Invoke(Panel,
                new object[] { new MouseEventArgs(MouseButtons.Left, 1, Pixels(x), Pixels(y), 0) });
            Application.DoEvents();
        }

        /// <summary>
        /// On the next font dialog, picks the family, style and size in its lists and presses OK.
        /// </summary>
        private void ChooseFont(string family, string style, string size)
        {
            // Each list box is tried with all three values, so whichever list holds the family,
            // the style or the size selects it; the OK button then closes the dialog.
            _program.OnDialog<Form>(dialog =>
            {
                foreach (ListBox list in dialog.Controls.OfType<ListBox>())
                    foreach (string item in new[] { family, style, size })
                        if (list.Items.Contains(item))
                            list.SelectedItem = item;
                dialog.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            });
        }

        /// <summary>
        /// On the next file dialog, types the file name and presses Open.
        /// </summary>
        private void ChooseFile(string path)
        {
            _program.OnDialog<Form>(dialog =>
            {
                // The file name box is the only drop-down combo box in the dialog; Single throws
                // unless there is exactly one.
                dialog.Controls.OfType<ComboBox>().Single(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                dialog.Controls.OfType<Button>().Single(b => b.Text == "Open").PerformClick();
            });
        }

        private static void AddTemplate(string id, string code, string name, string xml)
        {
            // Uses the format connection string, so the template goes into the same store that the
            // provider reads.
            using (SqlConnection conn = new SqlConnection(Globals.Settings.Format.ConnectionString))
            {
                SqlCommand comm = new SqlCommand("INSERT INTO TB_FORMAT_TEMPLATE (FormatID, FormatInfoID, FormatCode, [Name], Description, FormatXml, CreatedBy, CreatedOn) VALUES (@FormatID, @FormatInfoID, @FormatCode, @Name, @Description, @FormatXml, @CreatedBy, @CreatedOn)", conn);
                comm.Parameters.Add("@FormatID", SqlDbType.VarChar).Value = id;
                comm.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = Cheque;
                comm.Parameters.Add("@FormatCode", SqlDbType.NVarChar).Value = code;
                comm.Parameters.Add("@Name", SqlDbType.NVarChar).Value = name;
                comm.Parameters.Add("@Description", SqlDbType.NVarChar).Value = "";
                // The layout goes in as an Xml parameter, and CreatedOn is local time.
                comm.Parameters.Add("@FormatXml", SqlDbType.Xml).Value = xml;
                comm.Parameters.Add("@CreatedBy", SqlDbType.NVarChar).Value = "admin";
                comm.Parameters.Add("@CreatedOn", SqlDbType.DateTime).Value = DateTime.Now;
                conn.Open();
                comm.ExecuteNonQuery();
            }
        }
    }
}
