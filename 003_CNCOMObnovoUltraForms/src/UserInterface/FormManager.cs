using System;
using System.Windows.Forms;
using CN.COM.Obnovo.DataBase;
using CN.COM.Obnovo.DataBase.Entities;
using CN.COM.Obnovo.UltraForms.Application;
using CN.COM.Obnovo.UltraForms.Entities;
using CN.COM.Obnovo.UltraForms.Security;

namespace CN.COM.Obnovo.UltraForms.UserInterface
{
    /// <summary>
    /// Opens the menus' forms inside the main window, after checking the current user's right to
    /// each, and hands Function menus to the open forms.
    /// </summary>
    public class FormManager : IFormManager
    {
        private IServiceProvider _serviceProvider;
        private UltraAppWindow _appWindow;

        public FormManager(IServiceProvider serviceProvider, UltraAppWindow appWindow)
        {
            _serviceProvider = serviceProvider;
            _appWindow = appWindow;
        }

        /// <summary>
        /// Makes the form whose class is named by menuAction, or brings the one this menu opened
        /// to the front.
        /// </summary>
        public void ShowForm(int menuId, string menuAction, string actionParameters)
        {
            foreach (Form child in _appWindow.MdiChildren)
            {
                UltraBaseForm openForm = child as UltraBaseForm;
                if (openForm != null && openForm.MenuId == menuId)
                {
                    openForm.Activate();
                    return;
                }
            }

            Function function = AppProvider.Security.GetFunctionByAction(menuAction);
            if (function == null || !UltraSecurityContext.Current.CheckFormPermission(function.FunctionId, FormAction.SetMaxPrivileges))
            {
                IResourcesService resourceService = (IResourcesService)_serviceProvider.GetService(typeof(IResourcesService));
                IUltraUIService uis = (IUltraUIService)_serviceProvider.GetService(typeof(IUltraUIService));
                uis.ReportError(resourceService.GetString("error_functionPermission"), "", true);
                return;
            }

            Form form = (Form)Activator.CreateInstance(FindFormType(menuAction));
            UltraBaseForm baseForm = form as UltraBaseForm;
            if (baseForm == null)
            {
                // A dialog such as the password or backup window.
                ShowDialog(form);
                // Mono: Application.Exit in a dialog (BackupForm's OK) closes every window but ends
                // only the dialog's loop; the main loop's quit message is lost with the main window.
                if (_appWindow.IsDisposed)
                    Environment.Exit(0);
                // Disposed here: Mono's finalizer would lay out the closed dialog on its own thread
                // as the program ends, and crash it.
                form.Dispose();
                return;
            }
            baseForm.FunctionEntity = function;
            baseForm.MenuId = menuId;
            baseForm.MdiParent = _appWindow;
            baseForm.Initialize(actionParameters);
            if (!baseForm.IsDisposed)
                baseForm.Show();
        }

        private static Type FindFormType(string typeName)
        {
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(typeName);
                if (type != null)
                    return type;
            }
            throw new FormException(typeName);
        }

        public DialogResult ShowDialog(Form form)
        {
            return form.ShowDialog(_appWindow);
        }

        public void ShowPrintForm(Form form)
        {
            form.MdiParent = _appWindow;
            // Mono gives toolbars an 11-point menu font, which makes the previews' text buttons wider
            // than designed and puts the last ones in the overflow menu: in the form's font, on a form
            // as wide as they need, at the main window's left edge, they all show.
            foreach (Control control in form.Controls)
                if (control is ToolStrip)
                {
                    control.Font = form.Font;
                    form.Width += Math.Max(0, control.PreferredSize.Width - control.Width);
                }
            form.StartPosition = FormStartPosition.Manual;
            form.Location = new System.Drawing.Point(0, 0);
            form.Show();
        }

        /// <summary>
        /// Hands a Function menu's command to every open form that handles commands.
        /// </summary>
        public void HandleCommands(UltraMenu menu)
        {
            foreach (Form child in _appWindow.MdiChildren)
            {
                ICommandHandler handler = child as ICommandHandler;
                if (handler != null)
                    handler.HandleCommand(menu);
            }
        }
    }
}
