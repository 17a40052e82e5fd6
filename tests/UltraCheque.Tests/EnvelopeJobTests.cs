/*
 * Tests the envelope job end to end. Payees and layouts are stored through the data provider,
 * AddressPrint searches them and prints, and PrintListForm's pages are rendered to bitmaps and
 * compared as PNG text with envelopes drawn one at a time. The helpers reach PrintListForm's
 * private print document and page counter by reflection, and render through a preview controller
 * so that no printer is needed. The grey alignment border is found by pixel colour.
 * KeepingPrintLayout restores the stored print preferences after an action, and AcceptDialogs
 * closes the modal dialogs the action opens. These helpers are internal so that other print job
 * tests can reuse them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CN.COM.Obnovo.DataBase;
using CN.COM.Obnovo.DataBase.Entities;
using CN.COM.Obnovo.UltraCheque;
using CN.COM.Obnovo.UltraCheque.Common;
using CN.COM.Obnovo.UltraForms.Services;
using Xunit;

namespace UltraCheque.Tests
{
    /// <summary>
    /// Envelopes: AddressPrint opened from its menu lists the payees, and Print shows one envelope a
    /// payee in PrintListForm. Also the helpers both print jobs use to look at PrintListForm's pages.
    /// </summary>
    [Collection("Program")]
    public class EnvelopeJobTests : IDisposable
    {
        /// <summary>
        /// Format kind id for envelopes; its default schema supplies the company, contact and
        /// address tables that the tests fill.
        /// </summary>
        public const string EnvelopeInfoId = "0f94fcb5-bd44-40ea-9833-3b549f0e5f62";
        private readonly TestProgram _program;
        /// <summary>
        /// A tag per instance, because xUnit builds a new instance for each test, so each test's
        /// payee and layout codes differ.
        /// </summary>
        private readonly string _tag = "E" + Environment.TickCount % 100000;

        public EnvelopeJobTests(ProgramFixture fixture)
        {
            _program = fixture.Program;
            _program.Messages.Clear();
        }

        public void Dispose()
        {
            // Disposes only the two form types these tests open, leaving the shared window's other
            // MDI children alone.
            foreach (Form child in _program.Window.MdiChildren)
                if (child is AddressPrint || child is PrintListForm)
                    child.Dispose();
        }

        [Fact]
        public void ThreeChosenPayeesGiveThreeEnvelopesWithTheirOwnValues()
        {
            // Moves the company field to 30,20 on a page 220 wide, so the drawn pages depend on
            // this layout and not only on the defaults.
            Format layout = MakeLayout(EnvelopeInfoId, _tag, "company", 30, 20, 220);
            // Four payees, but only the first three have contacts starting with "Mr "; the fourth,
            // "Ms 4", should be left out by the contact search.
            Payee[] payees = Enumerable.Range(1, 4).Select(i => MakePayee(_tag + i, "Company " + i + " " + _tag,
                (i < 4 ? "Mr " : "Ms ") + i, i + " Harbour Road")).ToArray();
            AddressPrint form = _program.OpenForm<AddressPrint>(2400);
            form.Set("txtCode", _tag).Set("txtContactPerson", "Mr");
            form.Press("btnSearch");
            DataGridView grid = (DataGridView)form.Controls.Find("dgCompany", true)[0];
            // The search on the tag and on "Mr" must give payees 1 to 3 only.
            Assert.Equal(3, grid.Rows.Count);
            grid.SelectAll();
            ((ComboBox)form.Controls.Find("cbbFormat", true)[0]).SelectedValue = layout.FormatId;

            // Print opens modal dialogs, so the timer in AcceptDialogs must accept them or the
            // call would not return.
            AcceptDialogs(() => form.Press("Print"));

            List<string> pages = Pages(_program.Window.MdiChildren.OfType<PrintListForm>().Single());
            List<string> expected = payees.Take(3).Select(p => Envelope(layout, p)).ToList();
            // The three expected envelopes must differ; otherwise the comparison below could pass
            // with one payee's values printed three times.
            Assert.Equal(3, expected.Distinct().Count());
            // Both lists are sorted, so only which pages come out is checked, not their order.
            Assert.Equal(expected.OrderBy(s => s), pages.OrderBy(s => s));
        }

        [Fact]
        public void PrintWithoutALayoutIsRefused()
        {
            MakePayee(_tag, "No Layout Ltd", "Mr No", "1 Road");
            AddressPrint form = _program.OpenForm<AddressPrint>(2400);
            form.Set("txtCode", _tag).Press("btnSearch");
            ((ComboBox)form.Controls.Find("cbbFormat", true)[0]).SelectedIndex = -1;

            // With no layout selected, Print is expected to show one message and to open no
            // PrintListForm.
            form.Press("Print");

            Assert.Equal(new[] { "Address Fromat is Required" }, _program.Messages);
            Assert.Empty(_program.Window.MdiChildren.OfType<PrintListForm>());
        }

        [Fact]
        public void LayoutButtonsPlaceTheEnvelopeAndAreKeptForTheNextPrint()
        {
            // A layout 160 wide leaves room to centre it: the expected left is (page width - 160)
            // / 2.
            Format layout = MakeLayout(EnvelopeInfoId, _tag, "company", 60, 45, 160);
            Payee payee = MakePayee(_tag, "Kept Ltd", "Ms Kept", "9 Road");
            KeepingPrintLayout(_program, () =>
            {
                PrintListForm form = Open(layout, payee);
                // Each button is followed by a fresh render, so the border position after that
                // press is read on its own.
                form.Press("tsbVL");
                PointF vl = Border(form);
                form.Press("tsbHC");
                PointF hc = Border(form);
                form.Press("tsbPaperDown");
                PointF down = Border(form);
                string page = Pages(form)[0];
                form.Close();

                // Millimetres of the page as PrintListForm reckons them (hundredths of an inch / 3.9).
                Assert.Equal(new PointF(0, 0), vl, new Near());
                // Centred means equal space on each side; on a page of 210 mm, (210 - 160) / 2 =
                // 25 mm.
                Assert.Equal(new PointF((_pageWidth - 160) / 2, 0), hc, new Near());
                Assert.Equal(new PointF(hc.X, _pageHeight - 110 - 4), down, new Near());
                // The preferences must hold the layout the buttons left behind, read back as 2.
                Assert.Equal(2, ((PrintInfo)Preferences().GetValue("PrintInfo")).PrintLayout);
                // A second form for the same payee must draw the same page, which shows the
                // placement was kept and not reset.
                PrintListForm next = Open(layout, payee);
                Assert.Equal(page, Pages(next)[0]);
                next.Close();
            });
        }

        /// <summary>
        /// Runs the action, then puts the kept print layout, margin and paper-down back as they were
        /// for the tests that follow.
        /// </summary>
        internal static void KeepingPrintLayout(TestProgram program, Action action)
        {
            // This is the same store that Preferences reads; the values before the action come
            // from it, or from a new PrintInfo when nothing is stored yet.
            PreferencesStore store = ((IPreferencesService)program.App.GetService(typeof(IPreferencesService))).GetPreferencesStore(typeof(PrintInfo));
            PrintInfo before = (PrintInfo)store.GetValue("PrintInfo") ?? new PrintInfo();
            // The three values are kept as plain copies, so restoring them does not depend on
            // whether the store returns the same object that the action changes.
            int layout = before.PrintLayout;
            float margin = before.PageMargin;
            bool down = before.PaperDown;
            try
            {
                action();
            }
            finally
            {
                // The object in the store after the action is changed and stored back, so other
                // settings the action saved stay as they are.
                PrintInfo kept = (PrintInfo)store.GetValue("PrintInfo");
                kept.PrintLayout = layout;
                kept.PageMargin = margin;
                kept.PaperDown = down;
                store.SetValue("PrintInfo", kept);
            }
        }

        /// <summary>
        /// Page size in millimetres, set by Border's measuring handler and read by the assertions
        /// that follow it.
        /// </summary>
        private float _pageWidth, _pageHeight;

        /// <summary>
        /// The top left corner of the first page's grey alignment border in millimetres, found by its
        /// colour.
        /// </summary>
        private PointF Border(PrintListForm form)
        {
            // A handler added for this one render reads the page's dpi and bounds; PageBounds is
            // in hundredths of an inch, so 827 becomes about 212 mm.
            float dpi = 0;
            PrintDocument document = Document(form);
            PrintPageEventHandler measure = (s, e) =>
            {
                dpi = e.Graphics.DpiX;
                _pageWidth = e.PageBounds.Width / 3.9f;
                _pageHeight = e.PageBounds.Height / 3.9f;
            };
            document.PrintPage += measure;
            Bitmap page = Render(form)[0];
            document.PrintPage -= measure;
            // Both start at MaxValue so the first grey pixel sets them; the smallest x and y over
            // all grey pixels give the border's top left corner.
            int left = int.MaxValue, top = int.MaxValue;
            for (int y = 0; y < page.Height; y++)
                for (int x = 0; x < page.Width; x++)
                {
                    Color c = page.GetPixel(x, y);
                    // Grey only: red, green and blue equal and strictly between 150 and 240, which
                    // leaves out white paper and black text.
                    if (c.R == c.G && c.G == c.B && c.R > 150 && c.R < 240)
                    {
                        left = Math.Min(left, x);
                        top = Math.Min(top, y);
                    }
                }
            // Pixels per millimetre: at 96 dpi, 96 / 25.4 ≈ 3.78, so a left of 189 pixels is 50
            // mm.
            float mm = dpi / 25.4f;
            return new PointF(left / mm, top / mm);
        }

        /// <summary>
        /// Treats points as equal within 1 mm on each axis, to absorb rounding between pixels and
        /// millimetres.
        /// </summary>
        private class Near : IEqualityComparer<PointF>
        {
            public bool Equals(PointF a, PointF b)
            {
                return Math.Abs(a.X - b.X) < 1 && Math.Abs(a.Y - b.Y) < 1;
            }

            public int GetHashCode(PointF p)
            {
                // Every point gets the same hash, because points within the tolerance must hash
                // alike and a tolerance cannot be split into buckets.
                return 0;
            }
        }

        private PreferencesStore Preferences()
        {
            return ((IPreferencesService)_program.App.GetService(typeof(IPreferencesService))).GetPreferencesStore(typeof(PrintInfo));
        }

        private Payee MakePayee(string code, string company, string contact, string address)
        {
            // The payee belongs to the current company; the phone and blank fields are fixed
            // because no test checks them.
            Payee payee = new Payee(Guid.NewGuid().ToString(), AppProvider.System.CurrentCompany.CompanyId, code, company,
                address, contact, "2345 6789", "", "");
            AppProvider.Payees.InsertPayee(payee, "admin");
            return payee;
        }

        /// <summary>
        /// A layout stored through the provider from the default layout of the format kind, with one
        /// field moved and the width given, as PrintFormat saves a designed layout.
        /// </summary>
        internal static Format MakeLayout(string formatInfoId, string code, string field, int x, int y, int width)
        {
            // The edits go on a copy, leaving the DataSet that GetSchemaByID returned as it was;
            // row 0 of Format holds the page width, and row 0 of the field's table holds its
            // position.
            DataSet schema = FormCommon.GetSchemaByID(formatInfoId).Copy();
            schema.Tables["Format"].Rows[0]["width"] = width;
            schema.Tables[field].Rows[0]["x"] = x;
            schema.Tables[field].Rows[0]["y"] = y;
            Format layout = new Format(Guid.NewGuid().ToString(), formatInfoId, AppProvider.System.CurrentCompany.CompanyId,
                code, "Layout " + code, schema.GetXml(), "");
            layout.FormatCode1 = code;
            // Stored before any form is opened, so the form's list of layouts can include it.
            AppProvider.Formats.InsertFormat(layout, "admin");
            return layout;
        }

        /// <summary>
        /// One envelope for one payee, drawn by a PrintListForm of its own.
        /// </summary>
        private string Envelope(Format layout, Payee payee)
        {
            // Fills all three value tables from the payee and draws with a form that is never
            // shown and is disposed afterwards; Single fails unless exactly one page comes out.
            DataSet values = FormCommon.GetSchemaByID(EnvelopeInfoId).Copy();
            values.Tables["company"].Rows[0]["value"] = payee.Company;
            values.Tables["contact"].Rows[0]["value"] = payee.ContactPerson;
            values.Tables["address"].Rows[0]["value"] = payee.Address;
            using (PrintListForm form = new PrintListForm(EnvelopeInfoId, layout.FormatXml, values, 1))
                return Pages(form).Single();
        }

        private PrintListForm Open(Format layout, Payee payee)
        {
            // Only the company value is filled, and the form is shown before it is returned, for
            // the toolbar presses that follow.
            DataSet values = FormCommon.GetSchemaByID(EnvelopeInfoId).Copy();
            values.Tables["company"].Rows[0]["value"] = payee.Company;
            PrintListForm form = new PrintListForm(EnvelopeInfoId, layout.FormatXml, values, 1);
            form.Show();
            return form;
        }

        /// <summary>
        /// Runs the action while a timer accepts each modal dialog it shows (the trial notice, the
        /// print dialog, "Print Finished", a preview error), as a user presses OK.
        /// </summary>
        internal static void AcceptDialogs(Action action)
        {
            // Every 100 ms, the tick clicks the accept button of each visible modal dialog other
            // than FormRegister, or its first button when it has none; a Windows Forms timer ticks
            // on the UI thread, so it fires inside the modal loops that the action opens.
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    // ToList copies OpenForms first, because a click may close a form and change
                    // the collection during the loop.
                    foreach (Form dialog in Application.OpenForms.Cast<Form>().ToList())
                        if (dialog.Visible && dialog.Modal && !(dialog is FormRegister))
                            (dialog.AcceptButton ?? dialog.Controls.OfType<Button>().First()).PerformClick();
                };
                timer.Start();
                // The timer is disposed when the action returns, so dialogs opened later are left
                // to the test.
                action();
            }
        }

        internal static PrintDocument Document(PrintListForm form)
        {
            // pdMain is private, so it is read by reflection; handlers added to the returned
            // document see the form's own printing, as Border relies on.
            return (PrintDocument)typeof(PrintListForm).GetField("pdMain", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        /// <summary>
        /// The pages of the form's document, printed through a PreviewPrintController from the
        /// first page (the form's page counter set to 0, as its own callers do).
        /// </summary>
        internal static List<Bitmap> Render(PrintListForm form)
        {
            // _currnetPage is set to 0 before printing so the document starts at the first page,
            // and set to 0 again afterwards so the form's next print also starts there.
            FieldInfo counter = typeof(PrintListForm).GetField("_currnetPage", BindingFlags.Instance | BindingFlags.NonPublic);
            PrintDocument document = Document(form);
            // A preview controller keeps each printed page as an image instead of sending it to a
            // printer.
            PreviewPrintController preview = new PreviewPrintController();
            counter.SetValue(form, 0);
            document.PrintController = preview;
            document.Print();
            counter.SetValue(form, 0);
            return preview.GetPreviewPageInfo().Select(p => (Bitmap)p.Image).ToList();
        }

        /// <summary>
        /// The pages as PNG (base 64), to compare them whole.
        /// </summary>
        internal static List<string> Pages(PrintListForm form)
        {
            // PNG is lossless, so two pages give the same string only when every pixel matches.
            return Render(form).Select(page =>
            {
                using (MemoryStream png = new MemoryStream())
                {
                    page.Save(png, ImageFormat.Png);
                    return Convert.ToBase64String(png.ToArray());
                }
            }).ToList();
        }
    }
}
