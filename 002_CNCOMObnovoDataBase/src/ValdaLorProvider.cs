using System;
using static CN.COM.Obnovo.Common.Globals;
using CN.COM.Obnovo.DataBase.Common;

namespace CN.COM.Obnovo.DataBase
{
    /// <summary>
    /// valdalor数据抽象类
    /// </summary>
    public abstract class ValdaLorProvider : DataAccess
    {
        #region 变量

        /// <summary>
        /// valdalor数据服务
        /// </summary>
        private static ValdaLorProvider _instance = null;
        /// <summary>
        /// Not set by the constructor, so it stays null until Assistance is assigned.
        /// </summary>
        private IValdaLorAssistance _assistance;

        #region 属性

        /// <summary>
        /// valdalor数据服务
        /// </summary>
        public static ValdaLorProvider Instance
        {
            get
            {
                // Created once, on first access, from the type in Settings.ValdaLor.ProviderType.
                // The type must derive from ValdaLorProvider and have a public parameterless
                // constructor.
                if (null == _instance)
                    _instance = (ValdaLorProvider)Activator.CreateInstance(Type.GetType(Settings.ValdaLor.ProviderType));
                return _instance;
            }
        }

        #endregion

        #region 构造函数

        /// <summary>
        /// 初始化ValdaLorProvider的新实例
        /// </summary>
        public ValdaLorProvider()
        {
            // The connection string comes from the security settings, not the ValdaLor ones.
            this.ConnectionString = Settings.Security.ConnectionString;
        }
               
        #endregion

        #region 抽象方法
        /// <summary>
        /// 开始数据迁移的方法
        /// </summary>
        /// <param name="path">数据库文件名称</param>
        /// <param name="userName">用户名</param>
        public abstract void startConverting(string path, string userName);

        #endregion
        #endregion

        #region 扩展属性

        /// <summary>
        /// 获取或设置valdalor的操作辅助类
        /// </summary>
        public IValdaLorAssistance Assistance
        {
            get { return _assistance; }
            set { _assistance = value; }
        }

        #endregion
    }
}
