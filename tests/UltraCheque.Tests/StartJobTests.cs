/*
 * Tests the login dialog and the main window's menus through the shared TestProgram, which records
 * messages and closes modal dialogs from a timer instead of waiting for a user. The login test
 * builds its own FormLogin. The menu tests work on the main window the fixture already opened,
 * where admin is logged in. The last test reads SystemMenus.xml, clicks every menu of type "Form"
 * and checks which screen or dialog opened.
 */
using System.Linq;
using System.Windows.Forms;
using CN.COM.Obnovo.DataBase;
using CN.COM.Obnovo.UltraCheque;
using CN.COM.Obnovo.UltraForms.Security;
using Xunit;

namespace UltraCheque.Tests
{
    /// <summary>
    /// The start: the login, and the main window's menus from SystemMenus.xml.
    /// </summary>
    [Collection("Program")]
    public class StartJobTests
    {
        private readonly TestProgram _program;

        public StartJobTests(ProgramFixture fixture)
        {
            _program = fixture.Program;
        }

        [Fact]
        public void LoginRefusesAWrongPasswordAndTakesTheRightOne()
        {
            using (FormLogin login = new FormLogin())
            {
                login.Show();
                login.Set("txtUserName", "admin").Set("txtPassword", "wrong");
                // The refusal is expected to show a modal dialog inside Press. The handler must be
                // queued first, so the timer can close the dialog and let Press return.
                _program.OnDialog<Form>(message => message.Close());
                login.Press("btnOK");
                Assert.NotEqual(DialogResult.OK, login.DialogResult);
                // A refused login clears the password box and keeps the user name.
                Assert.Equal("", login.Get("txtPassword"));

                login.Set("txtPassword", "admin");
                login.Press("btnOK");
                Assert.Equal(DialogResult.OK, login.DialogResult);
                Assert.Equal("admin", UltraSecurityContext.Current.CurrentUser.UserID);
                // A successful login also selects a company, and this expects its code to be
                // "001".
                Assert.Equal("001", AppProvider.System.CurrentCompany.CompanyCode);
            }
        }

        [Fact]
        public void MenusFollowSystemMenusInSortOrderWithTheirTexts()
        {
            ToolStripItemCollection items = _program.Window.MainMenuStrip.Items;
            Assert.Equal(new[] { "System", "Print", "Layouts", "Users", "Tools" }, items.Cast<ToolStripItem>().Select(i => i.Text));
            Assert.Equal(new[] { "Company Profiles", "Language", "Exit" },
                ((ToolStripMenuItem)items[0]).DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));

            // OpenForm clicks menu_2100 and returns the PrintContent MDI child, or throws with the
            // recorded messages.
            PrintContent cheques = _program.OpenForm<PrintContent>(2100);
            Assert.Equal("66E10DA9-7206-4064-8F51-103705D11C91", cheques.GetFormParam());
            // Disposing the child keeps it out of MdiChildren for later tests.
            cheques.Dispose();
        }

        [Fact]
        public void EveryFormMenuOpensItsScreen()
        {
            // Cleared so the final Assert.Empty sees only messages raised by these clicks.
            _program.Messages.Clear();
            var menus = new CN.COM.Obnovo.UltraForms.Schema.MenuShema();
            menus.ReadXml(System.IO.Path.Combine(Application.StartupPath, "SystemMenus.xml"));
            foreach (var menu in menus.MenuItems.Rows.Cast<CN.COM.Obnovo.UltraForms.Schema.MenuShema.MenuItemsRow>().Where(m => m.MenuType == "Form"))
            {
                string opened = null;
                // An action type that is not an UltraBaseForm is expected to open as a modal
                // dialog, so a one-shot handler records its type and closes it. UltraBaseForm
                // screens open as MDI children instead.
                if (!typeof(CN.COM.Obnovo.UltraForms.UserInterface.UltraBaseForm).IsAssignableFrom(typeof(MainForm).Assembly.GetType(menu.MenuAction)))
                    _program.OnDialog<Form>(dialog => { opened = dialog.GetType().FullName; dialog.Close(); });
                _program.ClickMenu(menu.MenuID);
                // Children are disposed so the next menu sees only its own screen. If nothing
                // opened, opened stays null and the assert fails.
                foreach (Form child in _program.Window.MdiChildren)
                {
                    opened = child.GetType().FullName;
                    child.Dispose();
                }
                Assert.Equal(menu.MenuAction, opened);
            }
            Assert.Empty(_program.Messages);
        }
    }
}
