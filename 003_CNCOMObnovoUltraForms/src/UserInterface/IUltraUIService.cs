/*
 * Reports errors as warnings or errors, and shows messages whose chosen button the caller gets
 * back.
 */
using System.Windows.Forms;

namespace CN.COM.Obnovo.UltraForms.UserInterface
{
    public interface IUltraUIService
    {
        void ReportError(string message, string caption, bool isWarning);

        DialogResult ShowMessage(string message, string caption, MessageBoxIcon icon, MessageBoxButtons buttons);
    }
}
