/*
 * Builds the application's main menu from a typed menu DataSet read from SystemMenus.xml and turns
 * menu clicks into form or command actions. LoadMenus reads the file and calls BuildMenus, which
 * adds the top-level items and calls the recursive BuildSubMenus for each one's children. Each
 * item is stored in a Hashtable under its control name, which is also its resource key. Clicks,
 * language changes and disposal all go through that table. The constructor also creates a
 * FormManager and registers it as the IFormManager service, and Dispose removes that registration.
 */
#region NameSpaces
using System;
using System.IO;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Windows;
using System.Windows.Forms;
using System.Collections;
using CN.COM.Obnovo.UltraForms.Entities;
using CN.COM.Obnovo.UltraForms.Schema;
using CN.COM.Obnovo.UltraForms.Properties;
using CN.COM.Obnovo.UltraForms.Application;
using CN.COM.Obnovo.UltraForms.Utility;
using System.Text;
#endregion

namespace CN.COM.Obnovo.UltraForms.UserInterface
{
    /// <summary>
    /// Browser Menu Management
    /// </summary>
    public class MenuManager : Component, IMenuManager
    {
        #region Field

        /// <summary>
        /// The list of UltraMenu
        /// </summary>
        Hashtable _htblMenus;

        /// <summary>
        /// The system's ServiceProvider.
        /// </summary>
        IServiceProvider _serviceProvider = null;

        /// <summary>
        /// The system’s main window
        /// </summary>
        UltraAppWindow _appWindow;

        /// <summary>
        /// Gives localized menu text keyed by the menu control's Name and raises the
        /// language-change event that relabels every item.
        /// </summary>
        IResourcesService _resourceService = null;

        /// <summary>
        /// Created in the constructor and published as IFormManager. It opens Form menus and
        /// receives Function commands after the main window.
        /// </summary>
        FormManager _formManager;

        #endregion

        #region Constructor
        /// <summary>
        /// Create a new instance of <see cref="MenuManager"/>
        /// </summary>
        /// <param name="serviceProvider">The system's ServiceProvider</param>
        /// <param name="appWindow">The system’s main window</param>
        public MenuManager(IServiceProvider serviceProvider, UltraAppWindow appWindow)
        {
            _serviceProvider = serviceProvider;
            _appWindow = appWindow;
            // The FormManager is created even when serviceProvider is null, but it is only
            // registered when a service container is available.
            _formManager = new FormManager(serviceProvider, appWindow);
            if (_serviceProvider != null)
            {
                _resourceService = (IResourcesService)serviceProvider.GetService(typeof(IResourcesService));
                // Dispose removes this subscription, so the manager stops relabeling menus after
                // disposal.
                _resourceService.OnLanaguageChanged += new EventHandler(_resourceService_OnLanaguageChanged);
                IServiceContainer container = (IServiceContainer)_serviceProvider.GetService(typeof(IServiceContainer));
                if (container != null)
                {
                    container.AddService(typeof(IFormManager), _formManager);
                }
            }
            // The table maps keys such as "menu_5" to UltraMenu objects. It is filled only by
            // BuildMenus and BuildSubMenus.
            _htblMenus = new Hashtable();
        }

        /// <summary>
        /// Language of the update menu
        /// </summary>
        private void _resourceService_OnLanaguageChanged(object sender, EventArgs e)
        {
            // The control's Name is used again as the resource key, so each item gets the same key
            // it was first labeled with.
            foreach (Object obj in _htblMenus.Values)
            {
                UltraMenu objMenu = obj as UltraMenu;
                if (objMenu != null)
                {
                    objMenu.MenuItem.Text = _resourceService.GetString(objMenu.MenuItem.Name);
                }
            }
        }
        #endregion

        #region MenuManager members
        /// <summary>
        /// Load the main menu of the system
        /// </summary>
        /// <param name="menu">Menu that need to load</param>
        public void LoadMenus(MenuStrip menu)
        {
            try
            {
                #region load the workbench menu
                MenuShema menuDS = new MenuShema();
                // The menu file must be in the application's startup folder.
                string menuFile = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "SystemMenus.xml");
                menuDS.ReadXml(menuFile);
                BuildMenus(menu, menuDS);
                menuDS = null;
                #endregion
            }
            catch
            {
                IUltraUIService uis = (IUltraUIService)_serviceProvider.GetService(typeof(IUltraUIService));
                // The user sees a localized error message, and the bare throw then passes the
                // original exception and stack trace on to the caller.
                uis.ReportError("", _resourceService.GetString("error_loadMenu"), false);
                throw;
            }
        }

        /// <summary>
        /// Load menus
        /// </summary>
        /// <param name="menu">MenuStrip control</param>
        /// <param name="menuDS">Menu configuration data source</param>
        public void BuildMenus(MenuStrip menu, MenuShema menuDS)
        {
            // Only rows with ParentID 0 become top-level items, ordered by the Sort column in
            // ascending order. All deeper rows are reached through BuildSubMenus.
            DataRow[] rows = menuDS.MenuItems.Select("ParentID = 0", "Sort");           
            foreach (DataRow row in rows)
            {
                #region create parent menus
                MenuShema.MenuItemsRow menuRow = (MenuShema.MenuItemsRow)row;

                //Create model UltraMenu objects
                UltraMenu objMenu = new UltraMenu(menuRow.MenuID,
                                                menuRow.MenuName,
                                                (MenuType)Enum.Parse(typeof(MenuType), menuRow.MenuType, true),
                                                 menuRow.MenuAction,
                                                 menuRow.ParentID,
                                                 menuRow.Sort);

                //Create the ToolStripMenuItem of the corresponding menu
                ToolStripMenuItem submenu = new ToolStripMenuItem();
                // The name "menu_" plus MenuID is both the resource key and the Hashtable key. If
                // two rows share a MenuID, Hashtable.Add throws ArgumentException, and LoadMenus
                // reports and rethrows it.
                submenu.Name = "menu_" + menuRow.MenuID;
                submenu.Text = _resourceService.GetString(submenu.Name);
                submenu.Tag = menuRow.MenuID;
                menu.Items.Add(submenu);

                //Maintaining UltraMenu objects using Hashtable
                _htblMenus.Add(submenu.Name, objMenu);
                objMenu.MenuItem = submenu;
                // A null ActionParamters column is stored as an empty string, so form and command
                // handlers never get null parameters.
                objMenu.ActionParameters = (menuRow.IsActionParamtersNull() ? "" : menuRow.ActionParamters);

                //No action set Nothing
                if (!objMenu.MenuType.Equals(MenuType.Nothing))
                {
                    // Items of type Nothing get no Click handler, which is why menuItem_Click can
                    // assume every sender has an actionable type.
                    submenu.Click += new EventHandler(menuItem_Click);
                }
                #endregion

                #region create sub menus
                // The row's MenuID becomes the parent filter one level down. For example, MenuID 5
                // collects the rows with ParentID=5 into the drop-down of "menu_5".
                BuildSubMenus(menuRow.MenuID, submenu, menuDS);
                #endregion
            }
        }

        /// <summary>
        /// Menu item click action
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void menuItem_Click(object sender, EventArgs e)
        {
            // The item is found by its control Name, the same key used when it was added to the
            // table.
            ToolStripMenuItem menu = (ToolStripMenuItem)sender;
            UltraMenu objMenu = (UltraMenu)_htblMenus[menu.Name];

            #region 购买注册验证
            //购买注册验证
            Hasher hs = new Hasher();

            Random rm = new Random();
            // Next(10) returns a value from 0 to 9, so the authorization check runs on about one
            // click in ten, only when the value is 1. On the other nine values the menu action
            // runs without a check.
            int randomInt = rm.Next(10);
            if (randomInt == 1)
            {
                bool isChecked = hs.CompareAuthorizationKey();
                if (!isChecked)
                {
                    // If authorization fails, the menu action is skipped completely for this
                    // click.
                    ShowRegisterWindow();//显示注册窗口
                    return;
                }
            }

            #endregion

            // Only Form and Function types do anything here. Any other parsed MenuType falls
            // through without an action.
            switch (objMenu.MenuType)
            {
                case MenuType.Form:
                    OnMenuFormAction(objMenu);
                    break;
                case MenuType.Function:
                    OnMenuFunctionAction(objMenu);
                    break;
            }
        }

        /// <summary>
        /// Form Menu Action
        /// </summary>
        /// <param name="objMenu">Menu object</param>
        void OnMenuFormAction(UltraMenu objMenu)
        {
            // MenuId, MenuAction and the parameters, which are never null, are passed on unchanged
            // to the FormManager.
            _formManager.ShowForm(objMenu.MenuId, objMenu.MenuAction, objMenu.ActionParameters);
        }

        /// <summary>
        /// Function Menu Action
        /// </summary>
        /// <param name="objMenu">Menu object</param>
        void OnMenuFunctionAction(UltraMenu objMenu)
        {
            ((ICommandHandler)_appWindow).HandleCommand(objMenu);
            // The main window, cast to ICommandHandler, handles the command first, and then the
            // FormManager gets the same UltraMenu.
            _formManager.HandleCommands(objMenu);
        }

        /// <summary>
        /// Build recursive submenu
        /// </summary>
        /// <param name="parentId">Parent ID</param>
        /// <param name="parentMenu">Parent menu ID</param>
        /// <param name="menuDS">Menu configuration data source</param>
        public void BuildSubMenus(int parentId, ToolStripMenuItem parentMenu, MenuShema menuDS)
        {
            // The filter is built from the parent's MenuID and sorted by Sort. A parent with no
            // children returns no rows, which ends the recursion.
            DataRow[] rows = menuDS.MenuItems.Select(string.Format("ParentID={0}", parentId), "Sort");
            foreach (DataRow row in rows)
            {
                // Each row is processed the same way as in BuildMenus, except that the new item
                // goes into the parent's DropDownItems.
                MenuShema.MenuItemsRow menuRow = (MenuShema.MenuItemsRow)row;

                //Create model UltraMenu objects
                UltraMenu objMenu = new UltraMenu(menuRow.MenuID,
                                                menuRow.MenuName,
                                                (MenuType)Enum.Parse(typeof(MenuType), menuRow.MenuType, true),
                                                 menuRow.MenuAction,
                                                 menuRow.ParentID,
                                                 menuRow.Sort);


                //Create the ToolStripMenuItem of the corresponding menu
                ToolStripMenuItem submenu = new ToolStripMenuItem();
                submenu.Name = "menu_" + menuRow.MenuID;
                submenu.Text = _resourceService.GetString(submenu.Name);
                submenu.Tag = menuRow.MenuID;
                // Adding the item to the parent's drop-down before recursing means deeper levels
                // attach under an item that is already in the menu tree.
                parentMenu.DropDownItems.Add(submenu);

                //Maintaining UltraMenu objects using Hashtable
                _htblMenus.Add(submenu.Name, objMenu);
                objMenu.MenuItem = submenu;
                objMenu.ActionParameters = (menuRow.IsActionParamtersNull() ? "" : menuRow.ActionParamters);

                //No action set Nothing 
                if (!objMenu.MenuType.Equals(MenuType.Nothing))
                {
                    submenu.Click += new EventHandler(menuItem_Click);
                }
                #region Build recursive submenu
                // Recursion depth follows the nesting of ParentID chains in the data.
                BuildSubMenus(menuRow.MenuID, submenu, menuDS);
                #endregion
            }
        }

        /// <summary>
        /// Release resources
        /// </summary>
        /// <param name="disposing">If it is true, manually destroyed</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The container is looked up before _serviceProvider is cleared, because it can no
                // longer be reached afterwards.
                IServiceContainer container = _serviceProvider == null ? null : (IServiceContainer)_serviceProvider.GetService(typeof(IServiceContainer));
                _serviceProvider = null;
                _appWindow = null;
                this._htblMenus = null;
                if (_resourceService != null)
                    _resourceService.OnLanaguageChanged -= new EventHandler(_resourceService_OnLanaguageChanged);
                _resourceService = null;
                if (container != null)
                {
                    // This undoes the registration made in the constructor, so other services
                    // cannot get this FormManager after disposal.
                    container.RemoveService(typeof(IFormManager));
                }
                _formManager = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 显示激活码窗口
        /// </summary>
        public void ShowRegisterWindow()
        {
            // The work is passed to the main window. The click handler calls this when an
            // authorization check fails.
            _appWindow.ShowRegisterWindow();
        }

        #endregion 
    }
}
