/*
 * Calls the data providers through AppProvider against the shared program's database, one
 * behaviour per test. Each test makes its codes unique with a tick-count suffix, so rows left by
 * earlier runs or other tests do not collide with them. The checks cover company row numbering,
 * payee search and its cap, optional content fields, password checking and how a SQL error
 * arrives.
 */
using System;
using System.Data.SqlClient;
using CN.COM.Obnovo.DataBase;
using CN.COM.Obnovo.DataBase.Entities;
using Xunit;

namespace UltraCheque.Tests
{
    /// <summary>
    /// The providers as the program calls them through AppProvider, against the SQL Server
    /// stand-in and the database script.
    /// </summary>
    [Collection("Program")]
    public class ProviderTests
    {
        /// <summary>
        /// The fixture parameter is accepted but not kept; the tests reach the providers through
        /// the process-wide AppProvider.
        /// </summary>
        public ProviderTests(ProgramFixture fixture)
        {
        }

        [Fact]
        public void CompaniesAreNumberedInCodeOrder()
        {
            string prefix = "P" + Environment.TickCount % 100000;
            var second = new CompanyProfile(Guid.NewGuid().ToString(), prefix + "B", "Second", "二", "二");
            var first = new CompanyProfile(Guid.NewGuid().ToString(), prefix + "A", "First", "一", "一");
            int count = AppProvider.System.GetCompanyCount();
            AppProvider.System.InsertCompanyProfile(second, "admin");
            // B is inserted before A, yet A gets the lower row number: numbering follows code
            // order, not insertion order.
            AppProvider.System.InsertCompanyProfile(first, "admin");

            Assert.Equal(count + 2, AppProvider.System.GetCompanyCount());
            int row = AppProvider.System.GetRowNumByCompanyId(first.CompanyId);
            Assert.Equal(row + 1, AppProvider.System.GetRowNumByCompanyId(second.CompanyId));
            Assert.Equal("First", AppProvider.System.GetCompanyProfileByRowNum(row).CompanyName);
            Assert.True(AppProvider.System.CheckCodeExistence(prefix + "B"));
        }

        [Fact]
        public void PayeeSearchFiltersWithLike()
        {
            string tag = "Q" + Environment.TickCount % 100000;
            AppProvider.Payees.InsertPayee(new Payee(Guid.NewGuid().ToString(), AppProvider.System.CurrentCompany.CompanyId,
                tag + "1", "Acme " + tag, "1 Road", "Mr Lee", "", "", ""), "admin");
            AppProvider.Payees.InsertPayee(new Payee(Guid.NewGuid().ToString(), AppProvider.System.CurrentCompany.CompanyId,
                tag + "2", "Other " + tag, "2 Road", "Ms Chan", "", "", ""), "admin");

            // Only the payee whose contact is "Mr Lee" matches "Lee" together with the tag.
            var found = AppProvider.Payees.GetPayeeCollection(null, "Lee", tag);
            Assert.Single(found);
            Assert.Equal("Acme " + tag, found[0].Company);
            // The tag alone matches both payees.
            Assert.Equal(2, AppProvider.Payees.GetPayeeCollection(tag, null, null).Count);

            // The search shows the newest hundred (TOP 100).
            for (int i = 0; i < 100; i++)
                AppProvider.Payees.InsertPayee(new Payee(Guid.NewGuid().ToString(), AppProvider.System.CurrentCompany.CompanyId,
                    tag + "x" + i, "Many " + tag), "admin");
            // 102 payees now match, but the search returns 100.
            Assert.Equal(100, AppProvider.Payees.GetPayeeCollection(tag, null, null).Count);
        }

        [Fact]
        public void ContentWithoutItsOptionalFieldsIsStoredAndSaved()
        {
            Content content = new Content { ContentId = Guid.NewGuid().ToString(), FormatInfoId = "66E10DA9-7206-4064-8F51-103705D11C91",
                CompanyId = AppProvider.System.CurrentCompany.CompanyId, ContentCode = "N" + Environment.TickCount % 100000, Remark = "note" };
            AppProvider.Contents.InsertContent(content, "admin");
            // A null remark is saved and read back as an empty string.
            content.Remark = null;
            AppProvider.Contents.SaveContent(content, "admin");
            Assert.Equal("", AppProvider.Contents.GetContentById(content.ContentId).Remark);
        }

        [Fact]
        public void UserPasswordIsCheckedAgainstItsHash()
        {
            string id = "u" + Environment.TickCount % 100000;
            AppProvider.Users.InsertUser(new UltraUser(id, "Tester", "Accounts", "t@example.com"), "admin", "pw1");
            UltraUser user = AppProvider.Users.GetUser(id);
            Assert.Equal("Tester", user.Name);
            Assert.True(AppProvider.Users.CheckOldPassword(user, "pw1"));
            // A wrong password fails the check.
            Assert.False(AppProvider.Users.CheckOldPassword(user, "pw2"));
            Assert.True(AppProvider.Users.CheckUserIdExistence(id));
        }

        [Fact]
        public void SqlErrorArrivesAsSqlException()
        {
            var profile = new CompanyProfile(Guid.NewGuid().ToString(), "DUP" + Environment.TickCount % 100000, "A", "", "");
            AppProvider.System.InsertCompanyProfile(profile, "admin");
            // Inserting the same profile twice surfaces the database error as SqlException itself,
            // not wrapped in another type.
            Assert.Throws<SqlException>(() => AppProvider.System.InsertCompanyProfile(profile, "admin"));
        }
    }
}
