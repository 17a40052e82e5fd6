using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CN.COM.Obnovo.Common;
using CN.COM.Obnovo.UltraCheque;
using CN.COM.Obnovo.UltraForms.Application;
using CN.COM.Obnovo.UltraForms.Security;
using CN.COM.Obnovo.UltraForms.UserInterface;
using Xunit;

namespace UltraCheque.Tests
{
    /// <summary>
    /// The program as Program.Main joins it, against the SQL Server stand-in that test.sh starts
    /// on port 14331 (or ULTRACHEQUE_TEST_PORT): the settings of UltraCheque.exe.config, the services, the administrator
    /// logged in and the main window. Messages are recorded instead of shown.
    /// </summary>
    public class TestProgram : IDisposable, IUltraUIService
    {
        public readonly UltraApplication App;
        public readonly MainForm Window;
        public readonly List<string> Messages = new List<string>();
        public DialogResult Answer = DialogResult.OK;
        public int RegisterWindowsShown;
        private readonly Timer _dialogWatch = new Timer { Interval = 50 };
        private readonly List<KeyValuePair<Type, Action<Form>>> _dialogActions = new List<KeyValuePair<Type, Action<Form>>>();

        static TestProgram()
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(
                Path.Combine(System.Windows.Forms.Application.StartupPath, "UltraCheque.exe"));
            foreach (var field in typeof(Globals.Settings).GetFields())
            {
                var settings = (Globals.ProviderSettings)field.GetValue(null);
                ConnectionStringSettings entry = config.ConnectionStrings.ConnectionStrings[field.Name];
                settings.ConnectionString = entry.ConnectionString.Replace(",14330", "," + (Environment.GetEnvironmentVariable("ULTRACHEQUE_TEST_PORT") ?? "14331"));
                settings.ProviderType = entry.ProviderName;
            }
        }

        public TestProgram()
        {
            App = Program.CreateApplication(Path.Combine(Path.GetTempPath(), "UltraChequeTests", Guid.NewGuid().ToString()));
            UltraSecurityContext.Current.LoginUser("admin", "admin");
            CN.COM.Obnovo.DataBase.AppProvider.System.CurrentCompany = CN.COM.Obnovo.DataBase.AppProvider.System.GetCompanyProfileByRowNum(1);
            Window = new MainForm();
            App.RemoveService(typeof(IUltraUIService));
            App.AddService(typeof(IUltraUIService), this);
            Window.Show();
            _dialogWatch.Tick += WatchDialogs;
            _dialogWatch.Start();
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Runs the action on the next modal dialog of type T once it shows (in its own message
        /// loop), as a user would fill and close it.
        /// </summary>
        public void OnDialog<T>(Action<T> action) where T : Form
        {
            _dialogActions.Add(new KeyValuePair<Type, Action<Form>>(typeof(T), f => action((T)f)));
        }

        private void WatchDialogs(object sender, EventArgs e)
        {
            foreach (Form form in new List<Form>(System.Windows.Forms.Application.OpenForms.Cast<Form>()))
            {
                if (!form.Visible || !form.Modal)
                    continue;
                // The register window goes only to an action that asks for it by name.
                int index = _dialogActions.FindIndex(a => a.Key.IsInstanceOfType(form) && (a.Key == typeof(FormRegister) || !(form is FormRegister)));
                if (index >= 0)
                {
                    Action<Form> action = _dialogActions[index].Value;
                    _dialogActions.RemoveAt(index);
                    action(form);
                }
                else if (form is FormRegister)
                {
                    // The licence check of a menu click found no key: close the register window,
                    // the way a user without a key does.
                    RegisterWindowsShown++;
                    form.Close();
                }
            }
        }

        /// <summary>
        /// Clicks the menu item menu_{id} as a user would.
        /// </summary>
        /// <summary>
        /// Clicks the menu item menu_{id} as a user would, again while the licence check shows the
        /// register window instead.
        /// </summary>
        public void ClickMenu(int id)
        {
            ToolStripMenuItem item = FindMenu(Window.MainMenuStrip.Items, "menu_" + id);
            int shown;
            do
            {
                shown = RegisterWindowsShown;
                item.PerformClick();
                System.Windows.Forms.Application.DoEvents();
            } while (RegisterWindowsShown > shown);
        }

        public static ToolStripMenuItem FindMenu(ToolStripItemCollection items, string name)
        {
            foreach (ToolStripMenuItem item in items)
            {
                ToolStripMenuItem found = item.Name == name ? item : FindMenu(item.DropDownItems, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        public T OpenForm<T>(int menuId) where T : Form
        {
            ClickMenu(menuId);
            foreach (Form child in Window.MdiChildren)
                if (child is T)
                    return (T)child;
            throw new InvalidOperationException("menu " + menuId + " opened no " + typeof(T).Name + ": " + string.Join("; ", Messages));
        }

        public void ReportError(string message, string caption, bool isWarning)
        {
            Messages.Add(message + caption);
        }

        public DialogResult ShowMessage(string message, string caption, MessageBoxIcon icon, MessageBoxButtons buttons)
        {
            Messages.Add(message + caption);
            return Answer;
        }

        public void Dispose()
        {
            _dialogWatch.Dispose();
            foreach (Form child in Window.MdiChildren)
                child.Dispose();
            Window.Dispose();
            App.Dispose();
        }
    }
}
