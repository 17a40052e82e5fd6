/*
 * Drives the company profile form through its toolbar and checks the results against the data
 * provider. A new profile is saved and reached again by Back then Next. A save with an empty or
 * taken code keeps the form in New mode with one message each. Deleting the last profile by row
 * number leaves the one before it shown. Each test opens its own form after clearing the shared
 * program's messages, and Dispose sets the dialog answer back to OK before closing the form, so
 * tests in the Program collection start alike.
 */
using System;
using System.Windows.Forms;
using CN.COM.Obnovo.DataBase;
using CN.COM.Obnovo.UltraCheque;
using Xunit;

namespace UltraCheque.Tests
{
    /// <summary>
    /// Company profiles: TestForm opened from its menu, driven through its toolbar.
    /// </summary>
    [Collection("Program")]
    public class CompanyJobTests : IDisposable
    {
        private readonly TestProgram _program;
        private readonly TestForm _form;

        public CompanyJobTests(ProgramFixture fixture)
        {
            _program = fixture.Program;
            _program.Messages.Clear();
            _form = _program.OpenForm<TestForm>(1100);
        }

        public void Dispose()
        {
            _program.Answer = DialogResult.OK;
            _form.Dispose();
        }

        [Fact]
        public void NewCompanyIsSavedAndFoundAgainByNavigation()
        {
            // TickCount modulo 100000 gives a code of at most five digits after the prefix, so
            // repeated runs get different codes; for example, a TickCount of 123456789 gives
            // C56789.
            string code = "C" + Environment.TickCount % 100000;
            _form.Press("New");
            _form.Set("txtCode", code).Set("txtCompanyName", "Acme Ltd").Set("txtChnNmae", "艾克米").Set("txtChnTName", "艾克米");
            _form.Press("Save");

            // The saved row is found through its id and row number rather than through the form,
            // so the check reads what the provider stored.
            var stored = AppProvider.System.GetCompanyProfileByRowNum(
                AppProvider.System.GetRowNumByCompanyId(FindId(code)));
            Assert.Equal("艾克米", stored.ChineseName);

            _form.Press("Back");
            // Steps with Next from where Back leaves the form until the saved code is shown; the
            // loop has no bound of its own and relies on the save above having stored the record.
            while (_form.Get("txtCode") != code)
                _form.Press("Next");
            Assert.Equal("Acme Ltd", _form.Get("txtCompanyName"));
        }

        [Fact]
        public void SaveWithEmptyOrExistingCodeStaysInNew()
        {
            _form.Press("New");
            _form.Set("txtCode", "").Set("txtCompanyName", "No Code");
            _form.Press("Save");
            Assert.Equal("New", _form.Mode());
            _form.Set("txtCode", "001");
            _form.Press("Save");
            Assert.Equal("New", _form.Mode());
            // Two messages: one for the empty code and one for code 001, which this test takes to
            // be already stored.
            Assert.Equal(2, _program.Messages.Count);
            // FindId returns null when no stored profile has the code, so this shows that the
            // empty-code save stored nothing.
            Assert.Null(FindId(""));
        }

        [Fact]
        public void DeletingTheLastCompanyShowsTheOneBefore()
        {
            string code = "ZZ" + Environment.TickCount % 100000;
            _form.Press("New");
            _form.Set("txtCode", code).Set("txtCompanyName", "Last One");
            _form.Press("Save");
            int count = AppProvider.System.GetCompanyCount();
            // The handler is registered before Search is pressed so that it runs when the search
            // dialog opens, selecting the row whose lblCode shows the new code.
            _program.OnDialog<CompanySearch>(search => search.Pick("lblCode", code));
            _form.Press("Search");
            Assert.Equal(code, _form.Get("txtCode"));
            // Row count - 1 is read before the delete, as the profile the form should show once
            // the last row is gone.
            string before = AppProvider.System.GetCompanyProfileByRowNum(count - 1).CompanyCode;

            _form.Press("Delete");
            Assert.Null(FindId(code));
            Assert.Equal(before, _form.Get("txtCode"));
        }

        /// <summary>
        /// Scans the whole company collection for an exact code match and returns its id, or null
        /// when none matches; if codes repeat, the first match wins.
        /// </summary>
        private static string FindId(string code)
        {
            foreach (var company in AppProvider.System.GetCompanyCollection())
                if (company.CompanyCode == code)
                    return company.CompanyId;
            return null;
        }
    }
}
