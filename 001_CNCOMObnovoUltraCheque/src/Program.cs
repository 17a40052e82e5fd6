/*
 * Starts the program. It builds the service container under the user's application data folder,
 * turns unhandled UI-thread exceptions into error boxes, and shows the login dialog, returning at
 * once unless that dialog returns OK. Only after a login does it build the system index and run
 * the main window, whose forms find the services through UltraApplication.Current.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using CN.COM.Obnovo.DataBase;
using CN.COM.Obnovo.UltraCheque.Resources;
using CN.COM.Obnovo.UltraForms.Application;
using CN.COM.Obnovo.UltraForms.Services;

namespace CN.COM.Obnovo.UltraCheque
{
    /// <summary>
    /// The program's start: its services, the login, then the main window.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            UltraApplication app = CreateApplication(Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "UltraCheque"));
            IResourcesService resources = (IResourcesService)app.GetService(typeof(IResourcesService));
            // Shows the exception's message under a localized caption, and the message loop goes
            // on instead of the program ending.
            Application.ThreadException += delegate(object sender, ThreadExceptionEventArgs e)
            {
                MessageBox.Show(e.Exception.Message, resources.GetString("exception_application"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            };

            using (FormLogin login = new FormLogin())
            {
                if (login.ShowDialog() != DialogResult.OK)
                    return;
            }
            AppProvider.System.CreateSystemIndex();
            Application.Run(new MainForm());
        }

        /// <summary>
        /// Registers the services every window looks up: texts, kept preferences and the Excel
        /// export.
        /// </summary>
        public static UltraApplication CreateApplication(string preferencesFolder)
        {
            // The constructor sets UltraApplication.Current to this object, so it must exist
            // before any form looks up services.
            UltraApplication app = new UltraApplication();
            app.AddService(typeof(IResourcesService), new UltraResource());
            app.AddService(typeof(IPreferencesService), new PreferencesService(preferencesFolder));
            app.AddService(typeof(IOfficeService), new OfficeService(app));
            return app;
        }
    }
}
