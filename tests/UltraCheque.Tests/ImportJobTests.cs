/*
 * Builds the older program's data folder on disk as .dbf tables and checks what the import makes
 * of it, either through FormImport opened from menu 5100 or by calling
 * AppProvider.EasyProvider.startConverting directly. Each test writes a company table at a fresh
 * temp root. For each company code it also writes a folder of payee, bank, cheque and envelope
 * tables, with a data.dbc that lists their full field names; WriteDbf writes every table. A form
 * timer started in the constructor answers folder dialogs and closes message boxes while modal
 * windows run, keeping the box texts in _boxes for the assertions. Imported records are read back
 * through AppProvider, and Layout parses layout XML against the format's schema.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using CN.COM.Obnovo.DataBase;
using CN.COM.Obnovo.DataBase.Entities;
using CN.COM.Obnovo.UltraCheque;
using CN.COM.Obnovo.UltraCheque.Common;
using Xunit;

namespace UltraCheque.Tests
{
    /// <summary>
    /// Import of the older program's Visual FoxPro tables: FormImport opened from its menu, its
    /// folder dialog answered as a user would, and ODBCValdaLorProvider through the driver
    /// stand-in. The tables are written here (Big5 text, the long field names in a .dbc).
    /// </summary>
    [Collection("Program")]
    public class ImportJobTests : IDisposable
    {
        /// <summary>
        /// Format info id of the cheque layouts: Layout fetches the schema with it, and the format
        /// and content queries list what the import stored under it.
        /// </summary>
        private const string Cheque = "66E10DA9-7206-4064-8F51-103705D11C91";
        /// <summary>
        /// Format info id of the envelope layouts, used the same way as Cheque.
        /// </summary>
        private const string Envelope = "0f94fcb5-bd44-40ea-9833-3b549f0e5f62";
        private readonly TestProgram _program;
        /// <summary>
        /// Read when the instance is built, which xUnit does once per test, so Dispose can restore
        /// the current company after a test has switched to an imported one.
        /// </summary>
        private readonly CompanyProfile _company = AppProvider.System.CurrentCompany;
        /// <summary>
        /// A new GUID folder per instance keeps tests and runs from reading each other's tables.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "UltraChequeImport", Guid.NewGuid().ToString());
        /// <summary>
        /// Texts of the message boxes AnswerDialogs closed, in the order they appeared.
        /// </summary>
        private readonly List<string> _boxes = new List<string>();
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread even inside the modal loop of ShowDialog,
        /// so it can answer dialogs that the test code is blocked behind.
        /// </summary>
        private readonly Timer _dialogs = new Timer { Interval = 50 };

        public ImportJobTests(ProgramFixture fixture)
        {
            _program = fixture.Program;
            _dialogs.Tick += AnswerDialogs;
            _dialogs.Start();
        }

        public void Dispose()
        {
            // Disposing the timer first stops it from clicking into dialogs of the next test.
            _dialogs.Dispose();
            AppProvider.System.CurrentCompany = _company;
            // The root exists only if the test wrote old data; the recursive delete also removes
            // the per-company folders.
            if (Directory.Exists(_root))
                Directory.Delete(_root, true);
        }

        [Fact]
        public void ImportedCompanyShowsItsPayeesLayoutsAndCheques()
        {
            // A tick-count code keeps repeated runs from meeting a company already imported into
            // the shared database, and stays within the C10 width of ccode.
            string code = "IM" + Environment.TickCount % 100000;
            WriteOldData("Company.dbf", code);
            // OnDialog queues this body to run once the menu click below shows FormImport: choose
            // the root, start, close.
            _program.OnDialog<FormImport>(form =>
            {
                Choose(form, _root);
                form.Press("btnStart");
                form.Press("btnClose");
            });
            _program.ClickMenu(5100);

            // The timer caught this box while btnStart ran, which shows the conversion reached its
            // end.
            Assert.Contains("Completion of the conversion", _boxes);
            CompanyProfile company = AppProvider.System.GetCompanyCollection().Single(c => c.CompanyCode == code);
            Assert.Equal("歐博諾貿易", company.ChineseName);
            AppProvider.System.CurrentCompany = company;
            List<Payee> payees = AppProvider.Payees.GetPayeeCollection();
            Payee chan = payees.Single(p => p.Company == "陳大文");
            // The two address lines of the payee table come back joined by a newline: "香港中環" and
            // "10樓" give "香港中環\n10樓".
            Assert.Equal("香港中環\n10樓", AppProvider.Payees.GetPayeeById(chan.PayeeId).Address);
            // The second payee has an empty cid and is still imported, hence 2.
            Assert.Equal(2, payees.Count);
            // Single fails unless the one bank row became exactly one cheque format; its full
            // record is then loaded by id.
            Format bank = AppProvider.Formats.GetFormatById(AppProvider.Formats.GetFormatCollection(Cheque).Single().FormatId);
            // cbank, caccountno and cdescription become FormatCode, FormatCode1 and Name.
            Assert.Equal(new[] { "HSBC", "123-456", "匯豐銀行" }, new[] { bank.FormatCode, bank.FormatCode1, bank.Name });
            // nwidth 17.8 cm is stored as 178 mm; the schema that Layout applies types the column,
            // so it compares as the integer 178.
            Assert.Equal(178, Layout(Cheque, bank.FormatXml).Tables["Format"].Rows[0]["width"]);
            Format envelope = AppProvider.Formats.GetFormatById(AppProvider.Formats.GetFormatCollection(Envelope).Single().FormatId);
            Assert.Equal("DL", envelope.FormatCode);
            // The envelope table has no address text field; the imported layout's address element
            // holds this fixed text.
            Assert.Equal("The Ultra Cheque System Address", Layout(Envelope, envelope.FormatXml).Tables["address"].Rows[0]["value"]);
            List<Content> cheques = AppProvider.Contents.GetContentCollection(Cheque);
            Content first = AppProvider.Contents.GetContentById(cheques.Single(c => c.ContentCode == "000123").ContentId);
            // The cheque points at the imported bank format and payee by their new ids, keeps its
            // category, and its memo remark has "<br>" turned into a newline.
            Assert.Equal(new[] { bank.FormatId, chan.PayeeId, "辦公", "第一行\n二" }, new[] { first.FormatId, first.Content1, first.Category, first.Remark });
            Assert.Equal("陳大文", Layout(Cheque, first.ContentXml).Tables["payee"].Rows[0]["value"]);
            // Both cheque rows are imported, the second one despite its blank date.
            Assert.Equal(2, cheques.Count);
        }

        [Fact]
        public void FolderIsTakenOnlyWithCompanyDbfInAnyCase()
        {
            // An upper-case COMPANY.DBF with one company X1: the folder check has to find the file
            // whatever its case.
            WriteOldData("COMPANY.DBF", "X1");
            // X1 is a company subfolder with no company table, so picking it must be rejected.
            string noCompany = Path.Combine(_root, "X1");
            string[] picked = new string[2];
            _program.OnDialog<FormImport>(form =>
            {
                Choose(form, noCompany);
                // After the rejected folder, txtOldPath stays empty and btnStart disabled, so the
                // text reads "False".
                picked[0] = form.Get("txtOldPath") + form.Controls.Find("btnStart", true)[0].Enabled;
                Choose(form, _root);
                picked[1] = form.Get("txtOldPath") + form.Controls.Find("btnStart", true)[0].Enabled;
                form.Press("btnClose");
            });
            _program.ClickMenu(5100);

            Assert.Equal(new[] { "False", _root + "True" }, picked);
            // The rejection showed this box, which AnswerDialogs closed and recorded.
            Assert.Contains("不正確的數據庫資料夾，請重新選擇。", _boxes);
        }

        [Fact]
        public void ExistingCompanyCodeRollsTheWholeImportBack()
        {
            string code = "RB" + Environment.TickCount % 100000;
            // The company at row 1 supplies a code that is certainly in use.
            string existing = AppProvider.System.GetCompanyProfileByRowNum(1).CompanyCode;
            WriteOldData("Company.dbf", code, existing);
            using (new FormImport())
            {
                // Assert.Throws needs the exact type Exception, not a subclass, carrying this
                // message.
                Exception error = Assert.Throws<Exception>(() => AppProvider.EasyProvider.startConverting(_root, "admin"));
                Assert.Equal("Company code is exists!", error.Message);
            }
            // The new code, listed before the duplicate, is absent as well, so the failure undid
            // work already done instead of stopping partway.
            Assert.DoesNotContain(AppProvider.System.GetCompanyCollection(), c => c.CompanyCode == code);
        }

        [Fact]
        public void ChequeFlagsAndOldDatesAreStoredAsTheChequeFormReadsThem()
        {
            string code = "CF" + Environment.TickCount % 100000;
            // Four cheques that vary the bearer and payee-only flags and put dates on both sides
            // of 1960-01-01; the third has no date.
            WriteOldData("Company.dbf", new[] { code },
                new object[] { "1", "HSBC", "C1", new DateTime(2009, 3, 15), "陳大文", true, true, 12.5m, 2, "", "" },
                new object[] { "2", "HSBC", "C2", new DateTime(1959, 12, 31), "陳大文", false, true, 1m, 0, "", "" },
                new object[] { "3", "HSBC", "C3", null, "陳大文", true, false, 1m, 1, "", "" },
                new object[] { "4", "HSBC", "C4", new DateTime(1960, 1, 1), "陳大文", false, false, 1m, 2, "", "" });
            using (new FormImport())
                AppProvider.EasyProvider.startConverting(_root, "admin");

            // The content queries below run against the imported company, made current here;
            // Dispose restores the previous one.
            AppProvider.System.CurrentCompany = AppProvider.System.GetCompanyCollection().Single(c => c.CompanyCode == code);
            // Each cheque becomes "Content2|Content3|Content4|acPayee value|bearer value", ordered
            // by cheque number C1 to C4.
            var stored = AppProvider.Contents.GetContentCollection(Cheque).OrderBy(c => c.ContentCode)
                .Select(c => AppProvider.Contents.GetContentById(c.ContentId)).Select(c => string.Join("|", c.Content2, c.Content3, c.Content4,
                    Layout(Cheque, c.ContentXml).Tables["acPayee"].Rows[0]["value"], Layout(Cheque, c.ContentXml).Tables["bearer"].Rows[0]["value"]));
            // Read against the rows: a date before 1960 is dropped and Content3 is 1 only where a
            // date was kept; Content4 adds 2 for bearer and 1 for payee-only and is empty for
            // neither (T,T gives 3, F,T gives 1, T,F gives 2); payee-only puts acPayee.png in
            // acPayee, and bearer puts XXXXXX in bearer.
            Assert.Equal(new[] { "2009-03-15|1|3|acPayee.png|XXXXXX", "|0|1|acPayee.png|", "|0|2||XXXXXX", "1960-01-01|1|||" }, stored);
        }

        [Fact]
        public void LayoutSizesAreTheOldCentimetresInMillimetres()
        {
            using (FormImport form = new FormImport())
            {
                // The reader is already positioned on the bank row, so no table file is involved.
                DataSet bank = Layout(Cheque, form.GenerateBankXml(Reader(BankFields, BankRow)));
                // One bank layout moves the form's progress bar to 5.
                Assert.Equal(5, ((ProgressBar)form.Controls.Find("pbBar", true)[0]).Value);
                DataSet envelope = Layout(Envelope, form.GenerateEnvelopeXml(Reader(EnvelopeFields, EnvelopeRow)));

                // Centimetres times ten: 17.8 by 8.9 becomes 178 by 89.
                Assert.Equal(new object[] { 178, 89 }, Row(bank, "Format", "width", "height"));
                // From ndateleft 13.5, ndatetop 1 and ndatewidth 3.5; the font text ending ",10,B"
                // splits into name, size 10 and Bold.
                Assert.Equal(new object[] { 135, 10, 35, 6, "Arial", 10m, "Bold" }, Row(bank, "date", "x", "y", "width", "height", "fontName", "fontSize", "fontStyle"));
                // cdollarfont is empty, so the dollar box gets a default font, size 12, Regular.
                Assert.Equal(new object[] { "Microsoft Sans Serif", 12m, "Regular" }, Row(bank, "dollar", "fontName", "fontSize", "fontStyle"));
                Assert.Equal(new object[] { 148, 22, 38 }, Row(bank, "bearer", "x", "y", "width"));
                Assert.Equal(new object[] { 10, 27, 30, 15 }, Row(bank, "acPayee", "x", "y", "width", "height"));
                Assert.Equal(new object[] { 220, 110 }, Row(envelope, "Format", "width", "height"));
                Assert.Equal(new object[] { 110, 50, 90, 40, "Arial", "Bold" }, Row(envelope, "address", "x", "y", "width", "height", "fontName", "fontStyle"));
                // Letterhead fields 1, 1, 8 and 2 become the company box at 10, 10, 80 and 20.
                Assert.Equal(new object[] { 10, 10, 80, 20 }, Row(envelope, "company", "x", "y", "width", "height"));
                Assert.Equal(new object[] { 30, 30, 80 }, Row(envelope, "contact", "x", "y", "width"));
            }
        }

        // ------------------------------------------------------------------ helpers

        /// <summary>
        /// Picks the folder in FormImport's folder dialog: the dialog opens on it and the timer
        /// presses its OK button, as a user choosing it would.
        /// </summary>
        private static void Choose(Form import, string folder)
        {
            // fbdOldPath is private, so reflection presets its SelectedPath before btnFloder opens
            // the dialog.
            FolderBrowserDialog dialog = (FolderBrowserDialog)typeof(FormImport)
                .GetField("fbdOldPath", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(import);
            dialog.SelectedPath = folder;
            import.Press("btnFloder");
        }

        /// <summary>
        /// Presses OK in an open folder dialog and closes message boxes, keeping their texts.
        /// </summary>
        private void AnswerDialogs(object sender, EventArgs e)
        {
            // OpenForms is copied first because closing a box changes that collection during the
            // loop.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!form.Visible)
                    continue;
                // The dialogs are recognised by the names of non-public runtime form types; a
                // folder dialog is accepted through its AcceptButton.
                if (form.GetType().FullName == "System.Windows.Forms.CommonDialog+DialogForm")
                    ((Button)form.AcceptButton).PerformClick();
                else if (form.GetType().FullName == "System.Windows.Forms.MessageBox+MessageBoxForm")
                {
                    // The box text sits in a non-public field, so it is read by reflection before
                    // the box is closed.
                    _boxes.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form));
                    form.Close();
                }
            }
        }

        /// <summary>
        /// Clone copies the format's schema without rows, so ReadXml fills a fresh set whose
        /// columns are typed by the schema and leaves the DataSet from GetSchemaByID unfilled.
        /// </summary>
        private static DataSet Layout(string formatInfoId, string xml)
        {
            DataSet layout = FormCommon.GetSchemaByID(formatInfoId).Clone();
            layout.ReadXml(new StringReader(xml));
            return layout;
        }

        private static object[] Row(DataSet layout, string table, params string[] columns)
        {
            return columns.Select(c => layout.Tables[table].Rows[0][c]).ToArray();
        }

        /// <summary>
        /// Column names are the field names without their type part, and column types are the
        /// runtime types of the matching row values, so no value may be null; the reader is
        /// returned already on its one row.
        /// </summary>
        private static IDataReader Reader(string[] fields, object[] row)
        {
            DataTable table = new DataTable();
            foreach (string field in fields)
                table.Columns.Add(field.Split(' ')[0], row[table.Columns.Count].GetType());
            table.Rows.Add(row);
            IDataReader reader = table.CreateDataReader();
            reader.Read();
            return reader;
        }

        // The old program's tables: fields as "name type[length[.decimals]]", sizes in centimetres.
        private static readonly string[] PayeeFields = { "cid C10", "cpayee C60", "caddress1 C60", "caddress2 C60", "ccity C30", "ccountry C30", "ccontactperson C40" };
        private static readonly string[] BankFields = ("cbank C20,caccountno C20,cdescription C40,nwidth N7.2,nheight N7.2,ndateleft N7.2,ndatewidth N7.2,ndatetop N7.2,cdatefont C30," +
            "npayeeleft N7.2,npayeewidth N7.2,npayeetop N7.2,cpayeefont C30,ndollarleft N7.2,ndollarwidth N7.2,ndollartop N7.2,cdollarfont C30,namountleft N7.2,namountwidth N7.2," +
            "namounttop N7.2,camountfont C30,nbearerleft N7.2,nbearerwidth N7.2,nbearertop N7.2,npayeeonlyleft N7.2,npayeeonlytop N7.2,npayeeonlywidth N7.2,npayeeonlyheight N7.2").Split(',');
        private static readonly object[] BankRow = { "HSBC", "123-456", "匯豐銀行", 17.8m, 8.9m, 13.5m, 3.5m, 1m, "Arial,10,B", 2m, 11m, 2.2m, "Arial,12",
            2m, 12m, 3.2m, "", 13.5m, 3.5m, 4.2m, "Arial,12,B", 14.8m, 3.2m, 2.2m, 1m, 0.2m, 3m, 1.5m };
        /// <summary>
        /// Only the cheque table has a memo field, so only cheque.fpt is written.
        /// </summary>
        private static readonly string[] ChequeFields = { "cid C10", "cbank C20", "cchequeno C10", "ddate D", "cpayee C60", "lbearer L", "lpayeeonly L", "yamount Y", "nchange N1", "ccategory C20", "mremark M" };
        private static readonly string[] EnvelopeFields = ("cenvelope C20,cdescription C40,nwidth N7.2,nheight N7.2,naddressleft N7.2,naddresstop N7.2,naddresswidth N7.2,naddressheight N7.2," +
            "caddressfont C30,nletterheadleft N7.2,nletterheadtop N7.2,nletterheadwidth N7.2,nletterheadheight N7.2").Split(',');
        /// <summary>
        /// Envelope sizes in centimetres: 22 by 11, address at 11,5 sized 9 by 4, letterhead at 1,1
        /// sized 8 by 2.
        /// </summary>
        private static readonly object[] EnvelopeRow = { "DL", "DL 信封", 22m, 11m, 11m, 5m, 9m, 4m, "Arial,12,B", 1m, 1m, 8m, 2m };

        private void WriteOldData(string companyFile, params string[] codes)
        {
            WriteOldData(companyFile, codes,
                new object[] { "1", "HSBC", "000123", new DateTime(2009, 3, 15), "陳大文", true, false, 12345.67m, 2, "辦公", "第一行<br>二" },
                new object[] { "2", "HSBC", "000124", null, "ACME Supplies", false, true, 88m, 0, "", "" });
        }

        /// <summary>
        /// The older program's folder: the companies in companyFile (a free table) and per company a
        /// folder with payee, bank, cheque and envelope tables in a database container.
        /// </summary>
        private void WriteOldData(string companyFile, string[] codes, params object[][] cheques)
        {
            Directory.CreateDirectory(_root);
            // The company table is a free table with no dbc, one row per code, all with the same
            // names.
            WriteDbf(Path.Combine(_root, companyFile), new[] { "ccode C10", "cname C50", "cchinese C50" },
                codes.Select(c => new object[] { c, "Obnovo Trading", "歐博諾貿易" }).ToArray(), null);
            foreach (string code in codes)
            {
                string folder = Directory.CreateDirectory(Path.Combine(_root, code)).FullName;
                var tables = new Dictionary<string, string[]> { { "payee", PayeeFields }, { "bank", BankFields }, { "cheque", ChequeFields }, { "envelope", EnvelopeFields } };
                // Two payees; the second has an empty cid.
                WriteDbf(Path.Combine(folder, "payee.dbf"), PayeeFields, new[] {
                    new object[] { "P1", "陳大文", "香港中環", "10樓", "", "", "陳先生" },
                    new object[] { "", "ACME Supplies", "1 Main St", "", "", "", "Mr. Smith" } }, "data.dbc");
                WriteDbf(Path.Combine(folder, "bank.dbf"), BankFields, new[] { BankRow }, "data.dbc");
                WriteDbf(Path.Combine(folder, "cheque.dbf"), ChequeFields, cheques, "data.dbc");
                WriteDbf(Path.Combine(folder, "envelope.dbf"), EnvelopeFields, new[] { EnvelopeRow }, "data.dbc");
                // Each table gets a Table row with parentid 1, then one Field row per field whose
                // parentid is that table's objectid: payee is 1 with fields 2 to 8, bank is 9.
                var dbc = new List<object[]>();
                foreach (var table in tables)
                {
                    int id = dbc.Count + 1;
                    dbc.Add(new object[] { id, 1, "Table", table.Key });
                    // dbc.Count grows as each Field row is added, so the ids run on without gaps.
                    dbc.AddRange(table.Value.Select(f => new object[] { dbc.Count + 1, id, "Field", f.Split(' ')[0] }));
                }
                WriteDbf(Path.Combine(folder, "data.dbc"), new[] { "objectid I", "parentid I", "objecttype C10", "objectname C128" }, dbc.ToArray(), null);
            }
        }

        /// <summary>
        /// Writes a Visual FoxPro table (.dbf, Big5 code page mark) and its memo file (.fpt) when it
        /// has a memo field; dbc names the database container that keeps its long field names.
        /// </summary>
        private static void WriteDbf(string path, string[] fields, object[][] rows, string dbc)
        {
            Encoding big5 = Encoding.GetEncoding("big5");
            var names = fields.Select(f => f.Split(' ')[0]).ToArray();
            var types = fields.Select(f => f.Split(' ')[1][0]).ToArray();
            var sizes = fields.Select(f => f.Split(' ')[1].Substring(1)).Select((s, i) =>
                "DLMI".IndexOf(types[i]) >= 0 ? new[] { "8144"[("DLMI".IndexOf(types[i]))] - '0', 0 } : types[i] == 'Y' ? new[] { 8, 4 }
                : s.Split('.').Select(int.Parse).Concat(new[] { 0 }).Take(2).ToArray()).ToArray();
            // Memo blocks collect in memory after 512 bytes left for the .fpt header, so the first
            // memo starts at 64-byte block 8.
            var memo = new MemoryStream();
            memo.SetLength(512);
            memo.Position = 512;
            // 32 header bytes, 32 per field descriptor, one terminator and 263 bytes for the dbc
            // name, as written below; a record is one flag byte plus every field width.
            int headerLength = 32 + 32 * fields.Length + 1 + 263, recordLength = 1 + sizes.Sum(s => s[0]);
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                w.Write(new byte[] { 0x30, 126, 1, 1 });
                w.Write(rows.Length);
                w.Write((short)headerLength);
                w.Write((short)recordLength);
                w.Write(new byte[16]);
                // The flags byte is 2 when the table has a memo field, else 0.
                w.Write(new byte[] { (byte)(types.Contains('M') ? 2 : 0), 0x78, 0, 0 });
                // Each descriptor gives the field's offset in the record, starting at 1 after the
                // flag byte.
                for (int i = 0, offset = 1; i < fields.Length; offset += sizes[i][0], i++)
                {
                    // Names over ten characters are cut to eight plus the field index in two
                    // digits, so ccontactperson at index 6 becomes CCONTACT06; the full name is in
                    // the dbc.
                    w.Write(Encoding.ASCII.GetBytes((names[i].Length > 10 ? names[i].Substring(0, 8) + i.ToString("00") : names[i]).ToUpper().PadRight(11, '\0')));
                    w.Write((byte)types[i]);
                    w.Write(offset);
                    w.Write(new byte[] { (byte)sizes[i][0], (byte)sizes[i][1] });
                    w.Write(new byte[14]);
                }
                // 0x0D ends the descriptors; then the dbc name padded with zeros, or zeros alone
                // for a free table.
                w.Write((byte)0x0D);
                w.Write(Encoding.ASCII.GetBytes((dbc ?? "").PadRight(263, '\0')));
                foreach (object[] row in rows)
                {
                    // A space in the flag byte leaves the record undeleted.
                    w.Write((byte)' ');
                    for (int i = 0; i < fields.Length; i++)
                    {
                        object v = row[i];
                        switch (types[i])
                        {
                            // Numbers are right-aligned invariant text with the field's decimals:
                            // 17.8 in N7.2 becomes "  17.80".
                            case 'N': w.Write(Encoding.ASCII.GetBytes(Convert.ToDecimal(v).ToString("F" + sizes[i][1], System.Globalization.CultureInfo.InvariantCulture).PadLeft(sizes[i][0]))); break;
                            case 'L': w.Write((byte)((bool)v ? 'T' : 'F')); break;
                            // A null date is eight spaces, the blank date.
                            case 'D': w.Write(Encoding.ASCII.GetBytes(v == null ? "        " : ((DateTime)v).ToString("yyyyMMdd"))); break;
                            // Currency is a 64-bit integer of the amount times 10000, so 12.5
                            // becomes 125000.
                            case 'Y': w.Write((long)((decimal)v * 10000)); break;
                            case 'I': w.Write((int)v); break;
                            case 'M':
                                byte[] text = big5.GetBytes((string)v);
                                // The field holds the starting block, position over 64, or 0 for
                                // an empty memo that writes nothing to the .fpt.
                                w.Write(text.Length == 0 ? 0 : (int)(memo.Position / 64));
                                if (text.Length == 0)
                                    break;
                                // An 8-byte header precedes the text, with its length big-endian
                                // in the last two bytes, which holds lengths under 65536.
                                memo.Write(new byte[] { 0, 0, 0, 1, 0, 0, (byte)(text.Length >> 8), (byte)text.Length }, 0, 8);
                                memo.Write(text, 0, text.Length);
                                // Padding to the next multiple of 64 makes the next memo start on
                                // a block.
                                memo.SetLength((memo.Length + 63) / 64 * 64);
                                memo.Position = memo.Length;
                                break;
                            // Padding counts characters but Big5 Chinese characters take two
                            // bytes, so "香港中環" padded to 60 encodes to 64 bytes and only the first
                            // 60 are written.
                            default: w.Write(big5.GetBytes(((string)v).PadRight(sizes[i][0])), 0, sizes[i][0]); break;
                        }
                    }
                }
                w.Write((byte)0x1A);
            }
            if (types.Contains('M'))
            {
                byte[] fpt = memo.ToArray();
                // The block count, file length over 64, goes big-endian into bytes 2 and 3, and
                // byte 7 sets the 64-byte block size.
                fpt[2] = (byte)(fpt.Length / 64 >> 8);
                fpt[3] = (byte)(fpt.Length / 64);
                fpt[7] = 64;
                File.WriteAllBytes(Path.ChangeExtension(path, ".fpt"), fpt);
            }
        }
    }
}
