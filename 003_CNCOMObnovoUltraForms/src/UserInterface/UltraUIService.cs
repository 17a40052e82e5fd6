/*
 * Both methods pass the main window as the owner, so each message box is modal to it.
 */
using System;
using System.Windows.Forms;

namespace CN.COM.Obnovo.UltraForms.UserInterface
{
    /// <summary>
    /// Shows errors and questions as message boxes over the main window.
    /// </summary>
    public class UltraUIService : IUltraUIService
    {
        private IServiceProvider _serviceProvider;
        private UltraAppWindow _appWindow;

        public UltraUIService(IServiceProvider serviceProvider, UltraAppWindow appWindow)
        {
            _serviceProvider = serviceProvider;
            _appWindow = appWindow;
        }

        public void ReportError(string message, string caption, bool isWarning)
        {
            // Warnings and errors differ only in their icon; the box has a single OK button, so
            // its result is dropped.
            MessageBox.Show(_appWindow, message, caption, MessageBoxButtons.OK,
                isWarning ? MessageBoxIcon.Warning : MessageBoxIcon.Error);
        }

        public DialogResult ShowMessage(string message, string caption, MessageBoxIcon icon, MessageBoxButtons buttons)
        {
            // MessageBox.Show takes the buttons before the icon, the reverse of this method's
            // parameter order.
            return MessageBox.Show(_appWindow, message, caption, buttons, icon);
        }
    }
}
