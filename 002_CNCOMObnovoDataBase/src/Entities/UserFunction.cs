/*
 * Holds one user's permission flags for a function and a control as a plain data object with no
 * logic. The ten-argument constructor fills the three ids, IsAllow and the six action flags, and
 * every property simply reads or writes its backing field.
 */
namespace CN.COM.Obnovo.DataBase.Entities
{
    /// <summary>
    /// 与用户相关的功能
    /// </summary>
    public class UserFunction : BaseEntity
    {
        #region 属性

        /// <summary>
        /// Set only by the ten-argument constructor or the setters; the parameterless constructor
        /// leaves all of these at their defaults, null strings and false flags, so the object can
        /// be filled property by property.
        /// </summary>
        private string _controlId;
        private string _userId;
        private string _functionId;
        private bool _isAllow;
        /// <summary>
        /// Each action flag is independent; nothing here ties them to IsAllow or to AllSelect, so
        /// any such rule has to be enforced by callers.
        /// </summary>
        private bool _search;
        private bool _new;
        private bool _edit;
        private bool _delete;
        private bool _print;
        private bool _save;

        /// <summary>
        /// Set by neither constructor, so it stays false until assigned, and changing it does not
        /// alter the individual action flags.
        /// </summary>
        private bool _allSelect = false;

        /// <summary>
        /// Also left null by both constructors; only its setter fills it.
        /// </summary>
        private string _functionName;

        #endregion

        /// <summary>
        /// 所有权限
        /// </summary>
        public bool AllSelect 
        {
            get { return _allSelect; }
            set { _allSelect = value; }
        }
        /// <summary>
        /// UserFuntion对应的功能名称
        /// </summary>
        public string FunctionName
        {
            get { return _functionName; }
            set { _functionName = value; }
        }


        /// <summary>
        /// 创建无参的UserFunction实例
        /// </summary>
        public UserFunction()
        {
        }

        /// <summary>
        /// 创建一个带参的UserFunction实例
        /// </summary>
        /// <param name="controlId"></param>
        /// <param name="userId"></param>
        /// <param name="functionId"></param>
        /// <param name="isAllow"></param>
        /// <param name="search"></param>
        /// <param name="new"></param>
        /// <param name="edit"></param>
        /// <param name="delete"></param>
        /// <param name="print"></param>
        /// <param name="save"></param>
        public UserFunction(string controlId, string userId, string functionId, bool isAllow, bool search, bool @new, bool edit, bool delete, bool print, bool save)
        {
            _controlId = controlId;
            _userId = userId;
            _functionId = functionId;
            _isAllow = isAllow;
            _search = search;
            // @new is the escaped keyword parameter that carries the New flag.
            _new = @new;
            _edit = edit;
            _delete = delete;
            _print = print;
            _save = save;
        }

        #region

        /// <summary>
        /// 获取或设置控件ID
        /// </summary>
        public string ControlId
        {
            // Like every property that follows, a straight field pass-through with no validation,
            // so null ids are accepted as given.
            get { return _controlId; }
            set { _controlId = value; }
        }

        /// <summary>
        /// 获取或设置用户ID
        /// </summary>
        public string UserId
        {
            get { return _userId; }
            set { _userId = value; }
        }

        /// <summary>
        /// 获取或设置功能ID
        /// </summary>
        public string FunctionId
        {
            get { return _functionId; }
            set { _functionId = value; }
        }

        /// <summary>
        /// 是否允许
        /// </summary>
        public bool IsAllow
        {
            get { return _isAllow; }
            set { _isAllow = value; }
        }

        /// <summary>
        /// 设置或获取查询权限
        /// </summary>
        public bool Search
        {
            get { return _search; }
            set { _search = value; }
        }

        /// <summary>
        /// 设置或获取新建权限
        /// </summary>
        public bool New
        {
            get { return _new; }
            set { _new = value; }
        }

        /// <summary>
        /// 设置或获取编辑权限
        /// </summary>
        public bool Edit
        {
            get { return _edit; }
            set { _edit = value; }
        }

        /// <summary>
        /// 设置或获取删除权限
        /// </summary>
        public bool Delete
        {
            get { return _delete; }
            set { _delete = value; }
        }

        /// <summary>
        /// 设置或获取打印权限
        /// </summary>
        public bool Print
        {
            get { return _print; }
            set { _print = value; }
        }

        /// <summary>
        /// 获取或设置保存权限
        /// </summary>
        public bool Save
        {
            get { return _save; }
            set { _save = value; }
        }
        #endregion
    }
}
