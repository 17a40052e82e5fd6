/*
 * Drives the cheque form PrintContent as a user does. Each test gets a fresh bank layout stored
 * through the providers and the form opened from its menu; it fills a cheque through the toolbar,
 * saves it, and reads it back through the search dialog or the stored XML. Printing goes through
 * PrintForm, whose private labels, document and margins are reached by reflection, and
 * PrintToPrinter answers its dialogs with a timer. Further tests cover amounts in words, key
 * filtering and masks, the mark codes, validation errors and PrintForm settings kept in a
 * preferences folder. Steps holds the helpers these and other test classes share.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using CN.COM.Obnovo.DataBase;
using CN.COM.Obnovo.DataBase.Entities;
using CN.COM.Obnovo.UltraCheque;
using CN.COM.Obnovo.UltraCheque.Common;
using CN.COM.Obnovo.UltraForms.Entities;
using CN.COM.Obnovo.UltraForms.Services;
using CN.COM.Obnovo.UltraForms.UserInterface;
using Xunit;

namespace UltraCheque.Tests
{
    /// <summary>
    /// Cheques: PrintContent opened from its menu, driven through its toolbar, printed through
    /// PrintForm with a log row.
    /// </summary>
    [Collection("Program")]
    public class ChequeJobTests : IDisposable
    {
        private const string ChequeInfo = "66E10DA9-7206-4064-8F51-103705D11C91";
        private readonly TestProgram _program;
        private readonly Format _layout;
        /// <summary>
        /// Not readonly: tests dispose and reopen the form to prove that values come back from
        /// storage.
        /// </summary>
        private PrintContent _form;

        public ChequeJobTests(ProgramFixture fixture)
        {
            _program = fixture.Program;
            _program.Messages.Clear();
            _layout = Steps.AddLayout(ChequeInfo, null);
            _form = _program.OpenForm<PrintContent>(2100);
        }

        public void Dispose()
        {
            _program.Answer = DialogResult.OK;
            foreach (Form child in _program.Window.MdiChildren.OfType<PrintForm>())
                child.Dispose();
            _form.Dispose();
        }

        [Fact]
        public void ChequeToNewPayeeIsSavedFoundAgainPrintedAndLogged()
        {
            string code = Steps.Code("Q"), payee = "Payee " + code;
            NewCheque(code, payee, "1234.56");
            // Check returns this, so the three boxes are set in one chain.
            Check("rdoEnglish", true).Check("chkCrossed", true).Check("chkDate", true);
            ((DateTimePicker)Find("dtpDate")).Value = new DateTime(2026, 3, 5);
            _form.Set("cbbCategory", "Rent").Set("txtRemark", "March rent");
            // The English words are already filled in before Save, so 1234.56 reads as one
            // thousand two hundred and thirty four dollars and fifty six cents.
            Assert.Equal("ONE THOUSAND TWO HUNDRED AND THIRTY FOUR DOLLARS AND FIFTY SIX CENTS ONLY", _form.Get("txtDollars"));
            _form.Press("Save");

            Content saved = Steps.Newest(_layout);
            // The date is stored as yyyy-MM-dd, and the crossed mark alone is stored as "1" in
            // Content4, as the mark-code theory below also shows.
            Assert.Equal(new object[] { code, "2026-03-05", "0", "1", 1234.56, "Rent", "March rent" },
                new object[] { saved.ContentCode, saved.Content2, saved.Content3, saved.Content4, saved.ContentNum, saved.Category, saved.Remark });
            // Content1 holds a payee id; the typed name became a new payee whose Company is that
            // name.
            Assert.Equal(payee, AppProvider.Payees.GetPayeeById(saved.Content1).Company);

            _form.Dispose();
            _form = _program.OpenForm<PrintContent>(2100);
            // The handler is registered before Search is pressed, so it picks the code when the
            // ContentSearch dialog opens.
            _program.OnDialog<ContentSearch>(search => search.Pick("lblCode", code));
            _form.Press("Search");
            Assert.Equal(new[] { code, payee, "1234.56", "Rent", "March rent", "True", "True", "2026-03-05" },
                new[] { _form.Get("txtCode"), _form.Get("ccbPay"), _form.Get("txtHK"), _form.Get("cbbCategory"), _form.Get("txtRemark"),
                    Checked("rdoEnglish").ToString(), Checked("chkCrossed").ToString(), ((DateTimePicker)Find("dtpDate")).Value.ToString("yyyy-MM-dd") });

            _form.Press("Print");
            PrintForm print = _program.Window.MdiChildren.OfType<PrintForm>().Single();
            Assert.Empty(Steps.InOverflow(print));
            // Printed values differ from stored ones: the date is shown as dd-MMM-yyyy, the amount
            // with a thousands separator, the crossed mark as an image name, and the bearer is
            // empty since or-order was not set.
            Assert.Equal(new[] { payee, "05-Mar-2026", "1,234.56", "acPayee.png", "", "March rent" },
                new[] { "payee", "date", "amount", "acPayee", "bearer", "remark" }.Select(name => Steps.Label(print, name).Value));
            Assert.Equal(new System.Drawing.Point(20, 22), Steps.Label(print, "payee").Location);
            List<bool> previews = Steps.PrintToPrinter(print);

            // At least one PrintPage went to the printer rather than to the preview.
            Assert.Contains(false, previews);
            // Single means printing wrote exactly one log row for this cheque, carrying its code
            // and the payee as element text.
            ContentLog log = AppProvider.Contents.GetContentLogCollection(saved.FormatInfoId).Single(l => l.ContentId == saved.ContentId);
            Assert.Equal(code, log.ContentCode);
            Assert.Contains(">" + payee + "<", log.ContentXml);
        }

        /// <summary>
        /// The cases cover zero, cents alone, a singular dollar and cent, inner zeros that the
        /// Chinese form writes as 零, and magnitudes up to trillions.
        /// </summary>
        [Theory]
        [InlineData(0, "ZERO DOLLARS ONLY", "零元整")]
        [InlineData(0.05, "ZERO DOLLARS AND FIVE CENTS ONLY", "伍分")]
        [InlineData(1.01, "ONE DOLLAR AND ONE CENT ONLY", "壹元零壹分")]
        [InlineData(1010, "ONE THOUSAND TEN DOLLARS ONLY", "壹仟零壹拾元整")]
        [InlineData(10005.3, "TEN THOUSAND FIVE DOLLARS AND THIRTY CENTS ONLY", "壹萬零伍元參角")]
        [InlineData(1234567.89, "ONE MILLION TWO HUNDRED AND THIRTY FOUR THOUSAND FIVE HUNDRED AND SIXTY SEVEN DOLLARS AND EIGHTY NINE CENTS ONLY", "壹佰貳拾參萬肆仟伍佰陸拾柒元捌角玖分")]
        [InlineData(100000001, "ONE HUNDRED MILLION ONE DOLLARS ONLY", "壹億零壹元整")]
        [InlineData(2000000000000, "TWO TRILLION DOLLARS ONLY", "貳萬億元整")]
        public void AmountIsWrittenInEnglishAndChineseWords(double amount, string english, string chinese)
        {
            Assert.Equal(english, DecimalToUpper.NumberToString(amount));
            // The double is cast to decimal for the Chinese form, so both methods see the same
            // amount.
            Assert.Equal(chinese, DecimalToUpper.ToUpper((decimal)amount));
        }

        [Fact]
        public void AmountTakesOnlyANumberAndTheLayoutMasksShapeDateAndAmount()
        {
            // A layout whose date and amount fields carry their own display masks.
            Format masked = Steps.AddLayout(ChequeInfo, set =>
            {
                set.Tables["date"].Rows[0]["mask"] = "d MMMM yyyy";
                set.Tables["amount"].Rows[0]["mask"] = "0.00";
            });
            _form.Dispose();
            // Reopened after the new layout is stored, so the fresh form can offer it.
            _form = _program.OpenForm<PrintContent>(2100);
            string code = Steps.Code("M");
            NewCheque(code, "Masks " + code, "12.5", masked);
            UltralEditor amount = (UltralEditor)Find("txtHK");
            amount.SelectionStart = amount.Text.Length;
            // With the caret after "12.5", the letter, the point and the minus sign are refused,
            // and the digit 7 is taken.
            Assert.Equal(new[] { true, true, true, false }, "a.-7".Select(key => Steps.Refused(amount, key)));

            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Even under zh-CN the date mask gives "9 July 2026" and the amount mask gives
            // "98765.40"; the earlier culture is restored in finally.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("zh-CN");
            try
            {
                _form.Set("txtHK", "98765.4");
                Check("chkDate", true);
                ((DateTimePicker)Find("dtpDate")).Value = new DateTime(2026, 7, 9);
                _form.Press("Save");
                Assert.Equal(new[] { "9 July 2026", "98765.40" }, Steps.Values(Steps.Newest(masked), "date", "amount"));

                _form.Press("Edit");
                Check("chkDate", false);
                _form.Press("Save");
                // Unchecking the date clears both the stored date column and the date field in the
                // XML.
                Assert.Equal("", Steps.Newest(masked).Content2);
                Assert.Equal(new[] { "" }, Steps.Values(Steps.Newest(masked), "date"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// Content4 stores crossed as 1 and or-order as 2, added together, with "" for neither, so
        /// both marks give "3". Crossed also sets the acPayee image, and or-order sets the bearer
        /// text.
        /// </summary>
        [Theory]
        [InlineData(false, false, "", "", "")]
        [InlineData(true, false, "1", "acPayee.png", "")]
        [InlineData(false, true, "2", "", "XXXXXX")]
        [InlineData(true, true, "3", "acPayee.png", "XXXXXX")]
        public void CrossedAndOrOrderMarksAreSavedAsACodeAndReadBack(bool crossed, bool orOrder, string stored, string acPayee, string bearer)
        {
            string code = Steps.Code("X");
            NewCheque(code, "Marks " + code, "10");
            // Saved first with the opposite marks, so the edit really changes each box.
            Check("chkCrossed", !crossed).Check("chkOrOrder", !orOrder);
            _form.Press("Save");
            _form.Press("Edit");
            Check("chkCrossed", crossed).Check("chkOrOrder", orOrder);
            _form.Press("Save");

            Content saved = Steps.Newest(_layout);
            Assert.Equal(stored, saved.Content4);
            Assert.Equal(new[] { acPayee, bearer }, Steps.Values(saved, "acPayee", "bearer"));
            // Flipped again on screen, so the values seen after Search must come from storage.
            Check("chkCrossed", !crossed).Check("chkOrOrder", !orOrder);
            _program.OnDialog<ContentSearch>(search => search.Pick("lblCode", code));
            _form.Press("Search");
            Assert.Equal(new[] { crossed, orOrder }, new[] { Checked("chkCrossed"), Checked("chkOrOrder") });
        }

        [Fact]
        public void SaveIsStoppedWithTheErrorBesideEachMissingField()
        {
            string code = Steps.Code("V");
            // An empty code, an empty payee and an amount of 0 must all be refused, and the form
            // stays in New mode.
            NewCheque("", "", "0");
            _form.Press("Save");
            Assert.Equal("New", _form.Mode());
            Assert.All(new[] { "txtCode", "ccbPay", "txtHK" }, name => Assert.NotEqual("", Steps.Error(_form, name)));

            _form.Set("txtCode", code).Set("ccbPay", "Valid " + code).Set("txtHK", "5");
            _form.Press("Save");
            // After a good save the form reports Save mode and every error text is cleared.
            Assert.Equal("Save", _form.Mode());
            Assert.All(new[] { "txtCode", "ccbPay", "txtHK" }, name => Assert.Equal("", Steps.Error(_form, name)));
            Assert.Equal(code, Steps.Newest(_layout).ContentCode);
        }

        [Fact]
        public void LayoutMarginAndPaperDownAreThereWhenPrintFormOpensAgain()
        {
            string xml = Steps.Layout(ChequeInfo, null).GetXml();
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "UltraChequeTests", Guid.NewGuid().ToString());
            object service = _program.App.GetService(typeof(IPreferencesService));
            // Preferences go to a new temp folder, so earlier runs leave no settings behind; the
            // registered service is kept for the finally block.
            UsePreferences(new PreferencesService(folder));
            try
            {
                using (PrintForm first = new PrintForm(ChequeInfo, xml))
                    first.Close();
                // The first form is opened and closed untouched; this second one must show tsbVL
                // checked and tsbHR unchecked.
                PrintForm second = new PrintForm(ChequeInfo, xml);
                Assert.Equal(new[] { true, false }, new[] { "tsbVL", "tsbHR" }.Select(name => Checked(second, name)));
                second.Show();
                second.Press("tsbHR");
                // Registered before tsbMargin is pressed; it sets 7.5 in the margin dialog and
                // confirms.
                _program.OnDialog<FormMargin>(margin =>
                {
                    ((NumericUpDown)margin.Controls.Find("nudMargin", true)[0]).Value = 7.5m;
                    margin.Press("btnOK");
                });
                second.Press("tsbMargin");
                second.Press("tsbPaperDown");
                second.Close();

                // The next run of the program reads them from the preferences file.
                UsePreferences(new PreferencesService(folder));
                using (PrintForm third = new PrintForm(ChequeInfo, xml))
                {
                    // Pressing tsbHR unchecked tsbVL, so the pair acts as a choice of one.
                    Assert.Equal(new[] { false, true, true }, new[] { "tsbVL", "tsbHR", "tsbPaperDown" }.Select(name => Checked(third, name)));
                    // margins is a private float field, and it must hold the 7.5 set in the
                    // dialog.
                    Assert.Equal(7.5f, (float)typeof(PrintForm).GetField("margins", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(third));
                }
            }
            finally
            {
                UsePreferences(service);
            }
        }

        /// <summary>
        /// Removes the service before adding, so the given instance replaces the registered one for
        /// later lookups.
        /// </summary>
        private void UsePreferences(object service)
        {
            _program.App.RemoveService(typeof(IPreferencesService));
            _program.App.AddService(typeof(IPreferencesService), service);
        }

        private static bool Checked(PrintForm print, string button)
        {
            return ((ToolStripButton)Steps.Item(print, button)).Checked;
        }

        private void NewCheque(string code, string payee, string amount, Format layout = null)
        {
            _form.Press("New");
            ((ComboBox)Find("cbbFormat")).SelectedValue = (layout ?? _layout).FormatId;
            _form.Set("txtCode", code).Set("ccbPay", payee).Set("txtHK", amount);
        }

        private Control Find(string name)
        {
            return _form.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// Works on a CheckBox or a RadioButton, while any other control fails the cast; it returns
        /// this for chaining.
        /// </summary>
        private ChequeJobTests Check(string name, bool value)
        {
            if (Find(name) is CheckBox)
                ((CheckBox)Find(name)).Checked = value;
            else
                ((RadioButton)Find(name)).Checked = value;
            return this;
        }

        private bool Checked(string name)
        {
            return Find(name) is CheckBox ? ((CheckBox)Find(name)).Checked : ((RadioButton)Find(name)).Checked;
        }
    }

    /// <summary>
    /// Steps the cheque and receipt tests share: a layout made through the providers from the
    /// default layout, the stored record, PrintForm's labels and its print to the printer.
    /// </summary>
    internal static class Steps
    {
        /// <summary>
        /// Makes unique record codes: prefix "Q", a tick count of 12345678 and a GUID starting
        /// "a1b2" give "Q345678a1b2". The GUID part keeps two codes made in the same tick apart.
        /// </summary>
        public static string Code(string prefix)
        {
            return prefix + (Environment.TickCount % 1000000) + Guid.NewGuid().ToString("N").Substring(0, 4);
        }

        public static DataSet Layout(string formatInfoId, Action<DataSet> change)
        {
            // Copy keeps the default layout's rows as well as its schema, so the change edits a
            // full layout.
            DataSet set = FormCommon.GetSchemaByID(formatInfoId).Copy();
            if (change != null)
                change(set);
            return set;
        }

        /// <summary>
        /// A bank layout as PrintFormat saves one: the default layout's XML under a new code.
        /// </summary>
        public static Format AddLayout(string formatInfoId, Action<DataSet> change)
        {
            string code = Code("L");
            Format layout = new Format(Guid.NewGuid().ToString(), AppProvider.Formats.GetFormatInfoById(formatInfoId).FormatInfoId,
                AppProvider.System.CurrentCompany.CompanyId, code, "Layout " + code, Layout(formatInfoId, change).GetXml(), "");
            layout.FormatCode1 = "";
            AppProvider.Formats.InsertFormat(layout, "admin");
            return layout;
        }

        public static Content Newest(Format layout)
        {
            // Relies on the collection listing the newest record first, then reloads that record
            // by id through GetContentById.
            Content newest = AppProvider.Contents.GetContentCollection(layout.FormatInfoId, layout.FormatId)[0];
            return AppProvider.Contents.GetContentById(newest.ContentId);
        }

        /// <summary>
        /// The value of each named field in a record's stored layout XML.
        /// </summary>
        public static string[] Values(Content content, params string[] tables)
        {
            // Clone gives the schema without rows, so ReadXml loads only the record's XML. A field
            // whose row is absent, such as a removed remark, throws.
            DataSet set = FormCommon.GetSchemaByID(content.FormatInfoId).Clone();
            set.ReadXml(new System.IO.StringReader(content.ContentXml));
            return tables.Select(table => set.Tables[table].Rows[0]["value"].ToString()).ToArray();
        }

        public static UltraLabel Label(PrintForm print, string name)
        {
            // _labels is PrintForm's private map from field name to label.
            var labels = (System.Collections.IDictionary)typeof(PrintForm).GetField("_labels", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(print);
            return (UltraLabel)labels[name];
        }

        public static ToolStripItem Item(Form form, string name)
        {
            // Searches the form's top-level tool strips in order; First throws when no strip has
            // the item.
            return form.Controls.OfType<ToolStrip>().Select(strip => strip.Items[name]).First(item => item != null);
        }

        /// <summary>
        /// Presses PrintForm's Print button as a user does: OK in the print dialog (the default
        /// printer) and in every message box. Returns, for each page printed, whether it went
        /// to a preview instead of the printer.
        /// </summary>
        public static List<bool> PrintToPrinter(PrintForm print)
        {
            PrintDocument document = (PrintDocument)typeof(PrintForm).GetField("pdMain", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(print);
            List<bool> previews = new List<bool>();
            document.PrintPage += (sender, e) => previews.Add(document.PrintController.IsPreview);
            // Press blocks inside the modal print dialog, but that dialog's message loop still
            // fires this timer. Every 100 ms the timer clicks each visible modal form's accept
            // button, or closes the form when it has none.
            using (System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                answer.Tick += (sender, e) =>
                {
                    // ToList takes a snapshot, since closing a dialog changes
                    // Application.OpenForms.
                    foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList())
                    {
                        if (dialog.AcceptButton != null)
                            dialog.AcceptButton.PerformClick();
                        else
                            dialog.Close();
                    }
                };
                answer.Start();
                print.Press("tsbPrint");
            }
            return previews;
        }

        /// <summary>
        /// The names of a preview's toolbar buttons that went to the toolbar's overflow menu.
        /// </summary>
        public static IEnumerable<string> InOverflow(Form preview)
        {
            return preview.Controls.OfType<ToolStrip>().SelectMany(strip => strip.Items.Cast<ToolStripItem>())
                .Where(item => item.Placement != ToolStripItemPlacement.Main).Select(item => item.Name);
        }

        /// <summary>
        /// The newest PDF of that many pages that the printer queue wrote to ~/PDF since start, once
        /// the queue is empty (other programs' jobs may land there too), or null.
        /// </summary>
        public static string NewPdf(DateTime start, int pages)
        {
            DirectoryInfo folder = new DirectoryInfo(Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF"));
            // Polls up to 100 times with 200 ms between tries, about 20 seconds, before returning
            // null.
            for (int i = 0; i < 100; i++, Thread.Sleep(200))
            {
                // Counts files written from one second before start onward.
                FileInfo pdf = folder.Exists ? folder.GetFiles("*.pdf").Where(f => f.LastWriteTime >= start.AddSeconds(-1))
                    .OrderByDescending(f => f.LastWriteTime).FirstOrDefault() : null;
                // A file is accepted only when lpstat -o reports no pending jobs and the file
                // holds exactly that many /Type /Page objects; (?!s) keeps the /Pages tree node
                // out of the count.
                if (pdf != null && Run("lpstat", "-o") == "" && Regex.Matches(File.ReadAllText(pdf.FullName), "/Type\\s*/Page(?!s)").Count == pages)
                    return pdf.FullName;
            }
            return null;
        }

        /// <summary>
        /// For each page of a PDF rendered at 300 dpi, the most strokes that one vertical line crosses
        /// within one line of text: five or more through a legible Chinese glyph such as 陳 or 伍,
        /// fewer through the same glyph filled into a block, or through Latin text.
        /// </summary>
        public static List<int> StrokesAcross(string pdf)
        {
            string prefix = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // pdftoppm writes one gray PGM per page, named from the random prefix; the files are
            // read back in name order.
            Run("pdftoppm", "-r 300 -gray \"" + pdf + "\" " + prefix);
            List<int> pages = new List<int>();
            foreach (string file in Directory.GetFiles(Path.GetTempPath(), Path.GetFileName(prefix) + "*.pgm").OrderBy(f => f))
            {
                byte[] data = File.ReadAllBytes(file);
                // The P5 header gives the width and height. The match ends on the single
                // whitespace after the maximum value, so header.Length is where the pixels begin.
                Match header = Regex.Match(Encoding.ASCII.GetString(data, 0, 40), "^P5\\s+(\\d+)\\s+(\\d+)\\s+\\d+\\s");
                int width = int.Parse(header.Groups[1].Value), height = int.Parse(header.Groups[2].Value), most = 0;
                // Each pixel is one byte, stored row after row, and a value below 128 counts as
                // ink.
                Func<int, int, bool> ink = (x, y) => data[header.Length + y * width + x] < 128;
                Func<int, bool> inkedRow = y => Enumerable.Range(0, width).Any(x => ink(x, y));
                for (int y = 0; y < height; y++)
                {
                    int top = y;
                    // A run of inked rows forms one band, taken as one line of text; y stops at
                    // the first blank row after it.
                    while (y < height && inkedRow(y))
                        y++;
                    for (int x = 0; x < width && y > top; x++)
                        most = Math.Max(most, Enumerable.Range(top, y - top).Count(r => ink(x, r) && (r == top || !ink(x, r - 1))));
                }
                pages.Add(most);
                File.Delete(file);
            }
            return pages;
        }

        private static string Run(string program, string arguments)
        {
            using (Process process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                // Output is read to the end before waiting, so a full output pipe cannot stall the
                // child process.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output.Trim();
            }
        }

        /// <summary>
        /// Whether the amount box refuses a key typed at the caret.
        /// </summary>
        public static bool Refused(TextBox box, char key)
        {
            KeyPressEventArgs e = new KeyPressEventArgs(key);
            // OnKeyPress is protected; invoking it through reflection still runs the box's
            // override, whose Handled flag marks the key as refused.
            typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { e });
            return e.Handled;
        }

        /// <summary>
        /// The error the record form shows beside a field.
        /// </summary>
        public static string Error(Form form, string name)
        {
            // BaseErrorProvider is UltraBaseForm's private error provider; GetError returns an
            // empty string for a control that has no error.
            ErrorProvider errors = (ErrorProvider)typeof(UltraBaseForm).GetField("BaseErrorProvider", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            return errors.GetError(form.Controls.Find(name, true)[0]);
        }
    }
}
