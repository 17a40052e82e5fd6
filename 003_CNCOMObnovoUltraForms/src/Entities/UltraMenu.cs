/*
 * Describes one menu command: an id, a display name, a type, an action string with optional
 * parameters, a parent id, a sort code and the ToolStripMenuItem that shows it. It derives from
 * Command so it can also be handled through the inherited CommandID.
 */
using CN.COM.Obnovo.UltraForms.UserInterface;
using System.Windows.Forms;

namespace CN.COM.Obnovo.UltraForms.Entities
{
    /// <summary>
    /// 菜单命令对象
    /// </summary>
    public class UltraMenu : UserInterface.Command
    {
        /// <summary>
        /// Only the full constructor copies this into CommandID. Setting MenuId later, or using the
        /// empty constructor, leaves CommandID unchanged, which is 0 by default.
        /// </summary>
        private int _menuId;
        private string _menuName;
        private MenuType _menuType;
        private string _menuAction;
        /// <summary>
        /// No constructor fills this, so it stays null until ActionParameters is assigned.
        /// </summary>
        private string _actionParameters;
        private int _parentId;
        private int _sort;
        /// <summary>
        /// Nothing here creates the item, so it is null until a caller assigns MenuItem.
        /// </summary>
        private ToolStripMenuItem _menuItem;

        public UltraMenu()
        {
        }
        /// <summary>
        /// 初始化菜单命令对象
        /// </summary>
        /// <param name="menuId">菜单编号</param>
        /// <param name="menuName">菜单名称</param>
        /// <param name="menuType">菜单类型</param>
        /// <param name="menuAction">菜单执行Action</param>
        /// <param name="parentId">菜单父编号</param>
        /// <param name="sort">排序编码</param>
        public UltraMenu(int menuId, string menuName, MenuType menuType, string menuAction, int parentId, int sort)
        {
            this._menuId = menuId;
            this._menuName = menuName;
            this._menuType = menuType;
            this._menuAction = menuAction;
            this._parentId = parentId;
            this._sort = sort;

            // Gives the base command the same number as the menu, so code that sees only Command
            // objects gets the menu id.
            this.CommandID = menuId;
        }
        /// <summary>
        /// 菜单Action参数
        /// </summary>
        public string ActionParameters
        {
            get { return _actionParameters; }
            set { _actionParameters = value; }
        }
        /// <summary>
        /// 菜单编号
        /// </summary>
        public int MenuId
        {
            get { return _menuId; }
            set { _menuId = value; }
        }
        /// <summary>
        /// 菜单名字
        /// </summary>
        public string MenuName
        {
            get { return _menuName; }
            set { _menuName = value; }
        }
        /// <summary>
        /// 菜单类型
        /// </summary>
        public MenuType MenuType
        {
            get { return _menuType; }
            set { _menuType = value; }
        }
        /// <summary>
        /// 菜单执行Action
        /// </summary>
        public string MenuAction
        {
            get { return _menuAction; }
            set { _menuAction = value; }
        }
        /// <summary>
        /// 菜单父编号
        /// </summary>
        public int ParentID
        {
            get { return _parentId; }
            set { _parentId = value; }
        }
        /// <summary>
        /// 菜单排序编码
        /// </summary>
        public int Sort
        {
            get { return _sort; }
            set { _sort = value; }
        }
        /// <summary>
        /// 菜单项：菜单显示元素
        /// </summary>
        public ToolStripMenuItem MenuItem
        {
            get { return _menuItem; }
            set { _menuItem = value; }
        }
    }
}
