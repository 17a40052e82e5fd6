/*
 * Exercises the licence check on an unregistered copy: the register window that menu clicks bring
 * up, and the print refusal once the trial count passes thirty. The first test answers
 * FormRegister with a wrong key. It then reads back through Hasher what the window stored, and
 * deletes the registry subtree it wrote. The second test swaps the preferences service for one
 * that holds a print count of 31, and restores the original afterwards.
 */
using System;
using System.IO;
using System.Windows.Forms;
using CN.COM.Obnovo.UltraCheque.Common;
using CN.COM.Obnovo.UltraForms.Services;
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
            // Stays null until FormRegister has been shown and answered, which ends the loop
            // below.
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
                // The loop stops at 300 clicks, so a check that never appears fails the test
                // instead of hanging it; DoEvents lets the dialog handler run.
                english.PerformClick();
                Application.DoEvents();
            }
            try
            {
                Hasher hasher = new Hasher();
                Assert.Equal(hasher.hashGetDriveID(), machineCode);
                Assert.True(Hasher.checkCount);
                // The entered key and user name were saved where Hasher reads them, yet the key
                // does not match and checkCount stays set.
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

        [Fact]
        public void TrialRefusesToPrintPastThirty()
        {
            Assert.False(new Hasher().CompareAuthorizationKey());
            object service = _program.App.GetService(typeof(IPreferencesService));
            // A store in a fresh temp folder, so the program's own print count is left alone.
            var preferences = new PreferencesService(Path.Combine(Path.GetTempPath(), "UltraChequeTests", Guid.NewGuid().ToString()));
            preferences.GetPreferencesStore(typeof(PrintInfo)).SetValue("PrintInfo", new PrintInfo { PrintLayout = 4, PrintCount = 31 });
            _program.App.RemoveService(typeof(IPreferencesService));
            _program.App.AddService(typeof(IPreferencesService), preferences);
            try
            {
                string cheque = "66E10DA9-7206-4064-8F51-103705D11C91";
                using (PrintForm print = new PrintForm(cheque, Steps.Layout(cheque, null).GetXml()))
                {
                    bool logged = false;
                    print.OnPrintToPrinter += delegate { logged = true; };
                    print.Show();
                    // At a count of 31, PrintToPrinter yields no false, whereas the receipt print
                    // that goes through yields one; OnPrintToPrinter never fires.
                    Assert.DoesNotContain(false, Steps.PrintToPrinter(print));
                    Assert.False(logged);
                }
            }
            finally
            {
                _program.App.RemoveService(typeof(IPreferencesService));
                _program.App.AddService(typeof(IPreferencesService), service);
            }
        }
    }
}
