/*
 * Opens menu forms inside the main window, and shows dialogs and print previews over it.
 */
using System.Windows.Forms;

namespace CN.COM.Obnovo.UltraForms.UserInterface
{
    public interface IFormManager
    {
        void ShowForm(int menuId, string menuAction, string actionParameters);

        DialogResult ShowDialog(Form form);

        void ShowPrintForm(Form form);
    }
}
