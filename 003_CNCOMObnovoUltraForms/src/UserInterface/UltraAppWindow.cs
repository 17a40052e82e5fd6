/*
 * Main application window that builds a command manager and a menu manager from
 * UltraApplication.Current and registers them, together with a UI service, in the application's
 * service container. The status and menu strips are registered as services whenever their
 * properties are set. Assigning the menu strip also makes the menu manager load menus into it.
 * Commands that arrive through ICommandHandler go to the overridable HandleCommand. On load, the
 * language reset hook runs before the base Load logic. Dispose removes the registrations by type.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using CN.COM.Obnovo.UltraForms.Application;

namespace CN.COM.Obnovo.UltraForms.UserInterface
{
    public class UltraAppWindow : UltraForm, ICommandHandler
    {
        #region field

        private StatusStrip _statusBarMain;
        private MenuStrip _menuStripMain;
        private CommandManager _commandManager;
        private MenuManager _menuManager;
        private UltraUIService _uiServer;
        private IResourcesService _resService;

        #endregion

        #region ctor

        public UltraAppWindow()
        {
            // Both managers are created before the container lookup, so they exist even when no
            // container is found.
            _commandManager = new CommandManager(UltraApplication.Current, this);
            _menuManager = new MenuManager(UltraApplication.Current, this);
            // GetService is UltraForm's override, which asks UltraApplication.Current. If no
            // container is returned, nothing is registered and _uiServer and _resService stay
            // null.
            var serviceContainer = (IServiceContainer) GetService(typeof (IServiceContainer));
            if (serviceContainer != null)
            {
                this._uiServer = new UltraUIService(this.ServiceProvider, this);
                serviceContainer.AddService(typeof (IUltraUIService), this._uiServer);
                serviceContainer.AddService(typeof (ICommandManager), _commandManager);
                serviceContainer.AddService(typeof (IMenuManager), _menuManager);
                // The resource service is read only once, here, so a resource service registered
                // later is never seen by this window.
                this._resService = (IResourcesService) serviceContainer.GetService(typeof (IResourcesService));
            }
        }

        #endregion

        protected override void OnLoad(EventArgs e)
        {
            // OnResetLanguage runs before base.OnLoad, so texts a subclass sets there are in place
            // before any Load handlers run.
            this.ResetLanauage();
            base.OnLoad(e);
        }

        internal void ResetLanauage()
        {
            OnResetLanguage();
        }

        protected virtual void OnResetLanguage()
        {
        }

        bool ICommandHandler.HandleCommand(Command command)
        {
            return HandleCommand(command);
        }

        bool ICommandHandler.UpdateCommand(Command command)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #region method

        /// <summary>
        /// By default every command is reported as handled.
        /// </summary>
        protected virtual bool HandleCommand(Command command)
        {
            // this is where you would deal with commands from the UI.
            return true;
        }

        #endregion
        //显示注册窗口
        public virtual void ShowRegisterWindow()
        {
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Services are removed by type, whatever instance is registered under that type at
                // the time.
                var serviceContainer = (IServiceContainer) GetService(typeof (IServiceContainer));
                if (serviceContainer != null)
                {
                    serviceContainer.RemoveService(typeof (StatusStrip));
                    serviceContainer.RemoveService(typeof (MenuStrip));
                    serviceContainer.RemoveService(typeof (ICommandManager));
                    serviceContainer.RemoveService(typeof (IMenuManager));
                    serviceContainer.RemoveService(typeof (IUltraUIService));
                }
            }
            // The base call comes last because UltraForm.Dispose clears its service provider,
            // after which GetService returns null and the removals above could not run.
            base.Dispose(disposing);
        }

        #region

        public StatusStrip StatusBarMain
        {
            get { return _statusBarMain; }
            set
            {
                _statusBarMain = value;
                var serviceContainer = (IServiceContainer) GetService(typeof (IServiceContainer));
                if (serviceContainer != null)
                {
                    // Setting the property to null removes the StatusStrip registration instead of
                    // leaving the old strip in the container.
                    if (_statusBarMain != null)
                        serviceContainer.AddService(typeof (StatusStrip), _statusBarMain);
                    else
                        serviceContainer.RemoveService(typeof (StatusStrip));
                }
            }
        }

        public MenuStrip MenuStripMain
        {
            get { return _menuStripMain; }
            set
            {
                _menuStripMain = value;
                var serviceContainer = (IServiceContainer) GetService(typeof (IServiceContainer));
                if (serviceContainer != null)
                {
                    // LoadMenus runs only when a container exists and the new strip is not null.
                    // Clearing the property only removes the registration.
                    if (_menuStripMain != null)
                    {
                        serviceContainer.AddService(typeof (MenuStrip), _menuStripMain);
                        _menuManager.LoadMenus(_menuStripMain);
                    }
                    else
                    {
                        serviceContainer.RemoveService(typeof (MenuStrip));
                    }
                }
            }
        }

        /// <summary>
        /// This is null when no service container was available at construction.
        /// </summary>
        protected IResourcesService ResourceService
        {
            get { return this._resService; }
        }

        protected IMenuManager MenuManager
        {
            get { return this._menuManager; }
        }

        #endregion
    }
}
