/*
 * Tests receipts end to end in the shared program. Each test gets its own receipt layout from
 * Steps.AddLayout and a PrintReceipts form opened through menu 2300. Dispose sets Answer to OK,
 * disposes open print windows and the form. One test saves a receipt for a new payer, reopens the
 * form and finds the receipt through ContentSearch, then prints it and checks the log row. The
 * other test shows that an empty payer with a zero amount is refused and nothing is stored.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using CN.COM.Obnovo.DataBase;
using CN.COM.Obnovo.DataBase.Entities;
using CN.COM.Obnovo.UltraCheque;
using Xunit;

namespace UltraCheque.Tests
{
    /// <summary>
    /// Receipts: PrintReceipts opened from its menu, driven through its toolbar, printed through
    /// PrintForm with a log row.
    /// </summary>
    [Collection("Program")]
    public class ReceiptJobTests : IDisposable
    {
        private const string ReceiptInfo = "8d3f5a1e-2b4c-4f6d-9e7a-1c2b3d4e5f60";
        private readonly TestProgram _program;
        private readonly Format _layout;
        private PrintReceipts _form;

        public ReceiptJobTests(ProgramFixture fixture)
        {
            _program = fixture.Program;
            // Messages from earlier tests are cleared so this test sees only its own.
            _program.Messages.Clear();
            // A new layout per test, so content queries by layout see only this test's receipts.
            _layout = Steps.AddLayout(ReceiptInfo, null);
            _form = _program.OpenForm<PrintReceipts>(2300);
        }

        public void Dispose()
        {
            _program.Answer = DialogResult.OK;
            foreach (Form child in _program.Window.MdiChildren.OfType<PrintForm>())
                child.Dispose();
            _form.Dispose();
        }

        [Fact]
        public void ReceiptFromNewPayerIsSavedFoundAgainPrintedAndLogged()
        {
            string code = Steps.Code("R"), payer = "Payer " + code;
            NewReceipt(code, payer, "560");
            _form.Set("cbbFeeItem", "Membership").Set("cbbCategory", "Fees");
            ((DateTimePicker)_form.Controls.Find("dtpDate", true)[0]).Value = new DateTime(2026, 4, 1);
            // The amount 560 is written out in Chinese words as soon as it is entered.
            Assert.Equal("伍佰陸拾元整", _form.Get("txtDollars"));
            _form.Press("Save");

            Content saved = Steps.Newest(_layout);
            // Content2 holds the date as yyyy-MM-dd, ContentNum the amount and Content4 the fee
            // item.
            Assert.Equal(new object[] { code, "2026-04-01", "1", "Membership", 560.0, "Fees" },
                new object[] { saved.ContentCode, saved.Content2, saved.Content3, saved.Content4, saved.ContentNum, saved.Category });
            // Content1 is the id of the payee created for the new payer.
            Assert.Equal(payer, AppProvider.Payees.GetPayeeById(saved.Content1).Company);

            _form.Dispose();
            // A fresh form, so what the search shows comes from the database, not from the saved
            // form.
            _form = _program.OpenForm<PrintReceipts>(2300);
            _program.OnDialog<ContentSearch>(search => search.Pick("lblCode", code));
            _form.Press("Search");
            Assert.Equal(new[] { code, payer, "560.00", "Membership", "伍佰陸拾元整" },
                new[] { "txtCode", "ccbPay", "txtHK", "cbbFeeItem", "txtDollars" }.Select(name => _form.Get(name)));

            _form.Press("Print");
            PrintForm print = _program.Window.MdiChildren.OfType<PrintForm>().Single();
            // The print labels show the date as dd-MM-yyyy and the amount with two decimals.
            Assert.Equal(new[] { payer, "01-04-2026", "伍佰陸拾元整", "560.00", "Membership" },
                new[] { "company", "date", "dollar", "amount", "desc" }.Select(name => Steps.Label(print, name).Value));
            // The start time picks out the PDF this print writes.
            DateTime start = DateTime.Now;
            Assert.Contains(false, Steps.PrintToPrinter(print));
            Assert.True(Steps.StrokesAcross(Steps.NewPdf(start, 1)).Single() >= 5, "the Chinese words are legible on the printed page");

            // Printing added a log row with the receipt's code and its content XML.
            ContentLog log = AppProvider.Contents.GetContentLogCollection(saved.FormatInfoId).Single(l => l.ContentId == saved.ContentId);
            Assert.Equal(code, log.ContentCode);
            Assert.Contains(">Membership<", log.ContentXml);
        }

        [Fact]
        public void ReceiptWithoutPayerOrAmountIsRefused()
        {
            // "." is how a user starts typing ".5"; the Chinese words wait for a number.
            NewReceipt(Steps.Code("E"), "", ".");
            // An amount of 0 is refused just like the empty payer.
            _form.Set("txtHK", "0");
            _form.Press("Save");

            // The form stays in New mode and both fields carry an error.
            Assert.Equal("New", _form.Mode());
            Assert.All(new[] { "ccbPay", "txtHK" }, name => Assert.NotEqual("", Steps.Error(_form, name)));
            Assert.Empty(AppProvider.Contents.GetContentCollection(_layout.FormatInfoId, _layout.FormatId));
        }

        private void NewReceipt(string code, string payer, string amount)
        {
            // Starts a new receipt on this test's layout, chosen by FormatId, then fills code,
            // payer and amount.
            _form.Press("New");
            ((ComboBox)_form.Controls.Find("cbbFormat", true)[0]).SelectedValue = _layout.FormatId;
            _form.Set("txtCode", code).Set("ccbPay", payer).Set("txtHK", amount);
        }
    }
}
