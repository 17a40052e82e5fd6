using System.Windows.Forms;
using CN.COM.Obnovo.UltraCheque;
using CN.COM.Obnovo.UltraForms.Utility;
using Microsoft.Win32;
using Xunit;

namespace UltraCheque.Tests
{
    /// <summary>
    /// The licence check of the menu clicks and the register window. No key is made: the copy
    /// under test is unregistered, as every copy here.
    /// </summary>
    [Collection("Program")]
    public class LicenceJobTests
    {
        private readonly TestProgram _program;

        public LicenceJobTests(ProgramFixture fixture)
        {
            _program = fixture.Program;
        }

        [Fact]
        public void MenuCheckShowsRegisterWindowAndAWrongKeyStaysUnregistered()
        {
            string machineCode = null;
            _program.OnDialog<FormRegister>(f =>
            {
                machineCode = f.Get("txtMachineCode");
                f.Set("txtUserName", "Tester").Set("txtRegisterKey", "NOT-A-KEY");
                f.Press("btnOK");
            });
            ToolStripMenuItem english = TestProgram.FindMenu(_program.Window.MainMenuStrip.Items, "menu_1301");
            // One click in ten meets the check.
            for (int i = 0; i < 300 && machineCode == null; i++)
            {
                english.PerformClick();
                Application.DoEvents();
            }
            try
            {
                Hasher hasher = new Hasher();
                Assert.Equal(hasher.hashGetDriveID(), machineCode);
                Assert.True(Hasher.checkCount);
                Assert.Equal("NOT-A-KEY", hasher.GetRegistryValue());
                Assert.Equal("Tester", hasher.GetUserValue());
                Assert.False(hasher.CompareAuthorizationKey());
                Assert.True(Hasher.checkCount);
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Obnovo", false);
            }
        }
    }
}
