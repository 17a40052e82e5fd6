/*
 * Tests the batch cheque print. The constructor stores one bank layout and five cheques whose
 * codes share a per-instance tag, then opens ChequeBatchForm. One test picks the layout and a code
 * range, presses Print and compares the single PrintListForm's pages with each cheque drawn alone,
 * then prints them and checks the log rows and the PDF; the other test checks the three refusals.
 * Dispose closes any PrintListForm children and the form, so the next test starts without one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CN.COM.Obnovo.DataBase;
using CN.COM.Obnovo.DataBase.Entities;
using CN.COM.Obnovo.UltraCheque;
using CN.COM.Obnovo.UltraCheque.Common;
using Xunit;

namespace UltraCheque.Tests
{
    /// <summary>
    /// Batch cheques: ChequeBatchForm opened from its menu prints the stored cheques of one bank
    /// layout between two codes in one PrintListForm and logs each printed cheque.
    /// </summary>
    [Collection("Program")]
    public class BatchJobTests : IDisposable
    {
        private const string ChequeInfoId = "66E10DA9-7206-4064-8F51-103705D11C91";
        private readonly TestProgram _program;
        /// <summary>
        /// Keeps this instance's codes distinct: a tick count of 1234567 gives "B34567", and the
        /// cheque codes run from "B3456701" to "B3456705".
        /// </summary>
        private readonly string _tag = "B" + Environment.TickCount % 100000;
        private readonly Format _layout;
        private readonly List<Content> _cheques = new List<Content>();
        private readonly ChequeBatchForm _form;

        public BatchJobTests(ProgramFixture fixture)
        {
            _program = fixture.Program;
            _program.Messages.Clear();
            _layout = EnvelopeJobTests.MakeLayout(ChequeInfoId, _tag, "payee", 20, 22, 180);
            // Cheque 3 gets no remark, so its stored XML has no remark row.
            for (int i = 1; i <= 5; i++)
                _cheques.Add(MakeCheque(_tag + "0" + i, "陳大文 " + i + " " + _tag, i == 3 ? null : "Remark " + i));
            _form = _program.OpenForm<ChequeBatchForm>(2200);
        }

        public void Dispose()
        {
            foreach (Form child in _program.Window.MdiChildren)
                if (child is PrintListForm)
                    child.Dispose();
            _form.Dispose();
        }

        [Fact]
        public void RangeOfStoredChequesIsPrintedOnePageEachAndLogged()
        {
            Choose(_layout.FormatId, _tag + "02", _tag + "04");
            Assert.Equal(6, Combo("cbbCodeFrom").Items.Count);

            EnvelopeJobTests.AcceptDialogs(() => _form.Press("Print"));

            PrintListForm print = _program.Window.MdiChildren.OfType<PrintListForm>().Single();
            Assert.Empty(Steps.InOverflow(print));
            // Skip(1).Take(3) picks the cheques coded 02, 03 and 04; each page must equal that
            // cheque drawn alone by its own PrintListForm, in the same order.
            Assert.Equal(_cheques.Skip(1).Take(3).Select(Cheque), EnvelopeJobTests.Pages(print));

            // To the printer with the layout centred, which moves every page alike.
            var offsets = new List<string>();
            // Only pages sent to the printer record their graphics offset; preview pages are
            // ignored, so the count matches the printed pages.
            EnvelopeJobTests.Document(print).PrintPage += (s, e) =>
            {
                if (!((PrintDocument)s).PrintController.IsPreview)
                    offsets.Add(e.Graphics.Transform.OffsetX + "," + e.Graphics.Transform.OffsetY);
            };
            DateTime start = DateTime.Now;
            EnvelopeJobTests.KeepingPrintLayout(_program, () =>
            {
                print.Press("tsbHC");
                EnvelopeJobTests.AcceptDialogs(() => print.Press("tsbPrint"));
            });
            // Three printed pages with one distinct offset show that centring moved each page by
            // the same amount.
            Assert.Equal(3, offsets.Count);
            Assert.Single(offsets.Distinct());
            Assert.True(print.IsDisposed);
            // The log collection also holds rows from other tests and runs, so only this
            // instance's cheques are kept.
            List<ContentLog> logs = AppProvider.Contents.GetContentLogCollection(ChequeInfoId)
                .Where(l => _cheques.Any(c => c.ContentId == l.ContentId)).ToList();
            Assert.Equal(new[] { _tag + "02", _tag + "03", _tag + "04" }, logs.Select(l => l.ContentCode).OrderBy(c => c));
            // Waits for the three-page PDF written since start, and requires five or more strokes
            // on each page.
            Assert.All(Steps.StrokesAcross(Steps.NewPdf(start, 3)), strokes => Assert.True(strokes >= 5, "the Chinese payee is legible on each printed page"));
        }

        [Fact]
        public void NoBankNoStartOrStartAfterEndIsRefused()
        {
            // Each press adds one message: first with nothing chosen, then with only the layout
            // chosen, then with a start code after the end code.
            _form.Press("Print");
            Combo("cbbFormat").SelectedValue = _layout.FormatId;
            _form.Press("Print");
            Choose(_layout.FormatId, _tag + "04", _tag + "02");
            _form.Press("Print");

            Assert.Equal(new[] { "銀行不存在錯誤", "開始支票號碼錯誤錯誤", "結束支票號碼不能小於開始支票號碼錯誤" }, _program.Messages);
            Assert.Empty(_program.Window.MdiChildren.OfType<PrintListForm>());
            Assert.DoesNotContain(AppProvider.Contents.GetContentLogCollection(ChequeInfoId), l => l.ContentCode.StartsWith(_tag));
        }

        private void Choose(string formatId, string from, string to)
        {
            Combo("cbbFormat").SelectedValue = formatId;
            Combo("cbbCodeFrom").SelectedValue = from;
            Combo("cbbCodeTo").SelectedValue = to;
        }

        private ComboBox Combo(string name)
        {
            return (ComboBox)_form.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// A cheque stored through the provider as PrintContent saves one: the layout's XML with the
        /// cheque's values, and no remark row when it has no remark.
        /// </summary>
        private Content MakeCheque(string code, string payee, string remark)
        {
            // Clone takes the schema without rows, and the layout XML then supplies one row per
            // field, whose values are replaced here. The amount field holds the cheque's code, so
            // each page differs.
            DataSet values = FormCommon.GetSchemaByID(ChequeInfoId).Clone();
            values.ReadXml(new StringReader(_layout.FormatXml));
            values.Tables["payee"].Rows[0]["value"] = payee;
            values.Tables["amount"].Rows[0]["value"] = code;
            if (remark == null)
                values.Tables["remark"].Rows[0].Delete();
            else
                values.Tables["remark"].Rows[0]["value"] = remark;
            // Commits the edits and drops the deleted remark row, so GetXml leaves it out.
            values.AcceptChanges();
            Content cheque = new Content(Guid.NewGuid().ToString(), ChequeInfoId, AppProvider.System.CurrentCompany.CompanyId,
                _layout.FormatId, "", "", "0", "0", 100, values.GetXml(), code, "", remark ?? "");
            AppProvider.Contents.InsertContent(cheque, "admin");
            return cheque;
        }

        /// <summary>
        /// One cheque drawn alone by a PrintListForm from its stored XML.
        /// </summary>
        private string Cheque(Content cheque)
        {
            DataSet values = FormCommon.GetSchemaByID(ChequeInfoId).Clone();
            values.ReadXml(new StringReader(cheque.ContentXml));
            // Built from the layout XML and the cheque's stored values; the form must yield
            // exactly one page.
            using (PrintListForm form = new PrintListForm(ChequeInfoId, _layout.FormatXml, values, 1))
                return EnvelopeJobTests.Pages(form).Single();
        }
    }
}
