/*
 * Fills a menu strip with the program's menus and opens the registration window.
 */
using System.Windows.Forms;

namespace CN.COM.Obnovo.UltraForms.UserInterface
{
    public interface IMenuManager
    {
        void LoadMenus(MenuStrip menu);

        void ShowRegisterWindow();
    }
}
