/*
 * The application's MDI main window. The constructor builds the menu strip and status strip, hands
 * them to the base window through MenuStripMain and StatusBarMain, and refreshes the status bar's
 * user and company texts whenever the resource service reports a language change. HandleCommand
 * answers the language and exit commands, and ShowRegisterWindow opens the registration dialog
 * modally.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CN.COM.Obnovo.UltraForms.Security;
using CN.COM.Obnovo.UltraForms.UserInterface;

namespace CN.COM.Obnovo.UltraCheque
{
    /// <summary>
    /// The main window: the menus of SystemMenus.xml, the forms they open, and a status bar with
    /// the user and the company.
    /// </summary>
    public class MainForm : UltraAppWindow
    {
        private MenuStrip msMain;
        private StatusStrip ssMain;
        private ToolStripStatusLabel tsslUser;
        private ToolStripStatusLabel tsslCompany;

        public MainForm()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates msMain and ssMain; before that call
            // both fields are null.
            MenuStripMain = msMain;
            StatusBarMain = ssMain;
            if (ResourceService != null)
                ResourceService.OnLanaguageChanged += delegate { OnResetLanguage(); };
        }

        protected override void OnResetLanguage()
        {
            tsslUser.Text = UltraSecurityContext.Current.CurrentUser.Name;
            tsslCompany.Text = ResourceService.GetCompanyName();
        }

        /// <summary>
        /// The Function menus: the three languages and exit.
        /// </summary>
        protected override bool HandleCommand(Command command)
        {
            switch (command.CommandID)
            {
                // IDs 1301 to 1303 select the .NET cultures English, simplified Chinese and
                // traditional Chinese; 1200 closes the window.
                case 1301:
                    ResourceService.SetLanguage("en");
                    break;
                case 1302:
                    ResourceService.SetLanguage("zh-CHS");
                    break;
                case 1303:
                    ResourceService.SetLanguage("zh-CHT");
                    break;
                case 1200:
                    Close();
                    break;
            }
            return true;
        }

        public override void ShowRegisterWindow()
        {
            using (FormRegister form = new FormRegister())
            {
                form.ShowDialog(this);
            }
        }

        private void InitializeComponent()
        {
            msMain = new MenuStrip();
            ssMain = new StatusStrip();
            tsslUser = new ToolStripStatusLabel();
            tsslCompany = new ToolStripStatusLabel();
            SuspendLayout();
            //
            // msMain
            //
            msMain.Location = new Point(0, 0);
            msMain.Name = "msMain";
            //
            // ssMain
            //
            ssMain.Items.AddRange(new ToolStripItem[] { tsslUser, tsslCompany });
            ssMain.Name = "ssMain";
            tsslUser.Name = "tsslUser";
            tsslCompany.Name = "tsslCompany";
            //
            // MainForm
            //
            ClientSize = new Size(1024, 720);
            Controls.Add(ssMain);
            Controls.Add(msMain);
            IsMdiContainer = true;
            MainMenuStrip = msMain;
            Name = "MainForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "UltraCheque";
            WindowState = FormWindowState.Maximized;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
