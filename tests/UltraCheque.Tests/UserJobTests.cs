/*
 * Creates a user through FormUser (menu 4100) and checks what is stored, using AppProvider. It
 * then logs in as that user and checks that the toolbar and menus follow the granted rights. It
 * also changes the user's own password through FormPassword (menu 4200). xUnit makes a new
 * instance for each test: the constructor clears recorded messages, and Dispose closes open MDI
 * children and logs admin back in. Each test therefore starts as admin with an empty window.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using CN.COM.Obnovo.DataBase;
using CN.COM.Obnovo.UltraCheque;
using CN.COM.Obnovo.UltraForms.Security;
using Xunit;

namespace UltraCheque.Tests
{
    /// <summary>
    /// Users and their rights (FormUser), and the own password (FormPassword).
    /// </summary>
    [Collection("Program")]
    public class UserJobTests : IDisposable
    {
        private readonly TestProgram _program;
        /// <summary>
        /// A number in the name keeps users from different runs apart, e.g. TickCount 1234567 gives
        /// "clerk34567".
        /// </summary>
        private readonly string _userId = "clerk" + Environment.TickCount % 100000;

        public UserJobTests(ProgramFixture fixture)
        {
            _program = fixture.Program;
            _program.Messages.Clear();
        }

        public void Dispose()
        {
            foreach (Form child in _program.Window.MdiChildren)
                child.Dispose();
            // Tests log in as the clerk, so admin is restored for the next test.
            UltraSecurityContext.Current.LoginUser("admin", "admin");
        }

        /// <summary>
        /// A new user who may only search company profiles and change the own password: Save
        /// stores the user and a rights row for each function.
        /// </summary>
        private void SaveClerk()
        {
            FormUser form = _program.OpenForm<FormUser>(4100);
            form.Press("New");
            form.Set("txtUserName", _userId).Set("txtDisplayName", "Clerk").Set("txtEmail", "clerk@example.com")
                .Set("txtPassword", "pw1").Set("txtConfirmed", "pw1");
            // Find searches nested controls (true), and the first match is taken.
            DataGridView grid = (DataGridView)form.Controls.Find("dgUserFunction", true)[0];
            foreach (DataGridViewRow row in grid.Rows)
            {
                if (row.Cells["FunctionId"].Value.Equals("FN_COMPANY"))
                {
                    // The company function gets IsAllow and Search, and the password function gets
                    // only Edit; every other row keeps its defaults.
                    row.Cells["IsAllow"].Value = true;
                    row.Cells["Search"].Value = true;
                }
                if (row.Cells["FunctionId"].Value.Equals("FN_PASSWORD"))
                    row.Cells["Edit"].Value = true;
            }
            form.Press("Save");
            // Mode "Save" means the save passed validation; a refused save stays in "New", as the
            // validation test shows.
            Assert.Equal("Save", form.Mode());
            form.Dispose();
        }

        [Fact]
        public void UserSavedWithRightsMeetsThemAfterLogin()
        {
            SaveClerk();
            Assert.Equal("Clerk", AppProvider.Users.GetUser(_userId).Name);
            var rights = AppProvider.Security.GetUserControlFunctions(_userId);
            // One rights row is stored for every function, granted or not.
            Assert.Equal(AppProvider.Security.GetFunctionCollection().Count, rights.Count);
            var company = rights.Single(r => r.FunctionId == "FN_COMPANY");
            Assert.True(company.Search);
            Assert.False(company.Delete);
            FormUser users = _program.OpenForm<FormUser>(4100);
            // UserSearch runs modally inside Press, so the handler is queued first; Pick selects
            // the row whose lblUserName matches.
            _program.OnDialog<UserSearch>(search => search.Pick("lblUserName", _userId));
            users.Press("Search");
            Assert.Equal("Clerk", users.Get("txtDisplayName"));
            users.Dispose();

            // A wrong password throws UltraException and leaves admin logged in.
            Assert.Throws<CN.COM.Obnovo.Common.UltraException>(() => UltraSecurityContext.Current.LoginUser(_userId, "wrong"));
            Assert.Equal("admin", UltraSecurityContext.Current.CurrentUser.UserID);
            UltraSecurityContext.Current.LoginUser(_userId, "pw1");
            TestForm companies = _program.OpenForm<TestForm>(1100);
            ToolStrip toolBar = companies.Controls.OfType<ToolStrip>().Single();
            Assert.True(toolBar.Items["Search"].Visible && toolBar.Items["Search"].Enabled);
            // Assert.False on Visible && Enabled passes whether the button is hidden or only
            // disabled.
            Assert.False(toolBar.Items["Delete"].Visible && toolBar.Items["Delete"].Enabled);
            Assert.False(toolBar.Items["New"].Visible && toolBar.Items["New"].Enabled);

            // The clerk has no right on users, so the click opens no FormUser, and ShowMessage
            // records a message containing "permission".
            _program.ClickMenu(4100);
            Assert.DoesNotContain(_program.Window.MdiChildren, f => f is FormUser);
            Assert.Contains(_program.Messages, m => m.Contains("permission"));
        }

        [Fact]
        public void UserValidationRefusesMissingExistingAndUnconfirmed()
        {
            FormUser form = _program.OpenForm<FormUser>(4100);
            form.Press("New");
            // Three faults at once: an existing user name, an empty display name and a
            // confirmation that does not match.
            form.Set("txtUserName", "admin").Set("txtDisplayName", "").Set("txtPassword", "a").Set("txtConfirmed", "b");
            form.Press("Save");
            Assert.Equal("New", form.Mode());
            // BaseErrorProvider is a non-public field of UltraBaseForm, read by reflection to see
            // the error set on each box.
            ErrorProvider errors = (ErrorProvider)typeof(CN.COM.Obnovo.UltraForms.UserInterface.UltraBaseForm)
                .GetField("BaseErrorProvider", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form);
            foreach (string box in new[] { "txtUserName", "txtDisplayName", "txtConfirmed" })
                Assert.NotEqual("", errors.GetError(form.Controls.Find(box, true)[0]));
            _program.Answer = DialogResult.OK;
        }

        [Fact]
        public void OwnPasswordChangesOnlyWithTheOldOneConfirmed()
        {
            SaveClerk();
            UltraSecurityContext.Current.LoginUser(_userId, "pw1");
            bool refused = false;
            // The handler runs while FormPassword is modal inside ClickMenu(4200). The first OK
            // uses a wrong old password and the second uses the right one.
            _program.OnDialog<FormPassword>(f =>
            {
                f.Set("txtOldPassword", "wrong").Set("txtNewPassword", "pw2").Set("txtConfirmed", "pw2");
                f.Press("btnOK");
                // Counts as refused only if the form stayed open and pw1 still matches.
                refused = f.Visible && AppProvider.Users.CheckOldPassword(AppProvider.Users.GetUser(_userId), "pw1");
                f.Set("txtOldPassword", "pw1");
                f.Press("btnOK");
            });
            _program.ClickMenu(4200);
            Assert.True(refused);
            // After the second OK, pw1 no longer matches and a login with pw2 returns the clerk.
            Assert.False(AppProvider.Users.CheckOldPassword(AppProvider.Users.GetUser(_userId), "pw1"));
            Assert.Equal(_userId, UltraSecurityContext.Current.LoginUser(_userId, "pw2").UserID);
        }
    }
}
