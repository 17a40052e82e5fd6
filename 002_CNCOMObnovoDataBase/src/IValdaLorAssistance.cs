using System.Data.SqlClient;
using System.Data;
using System.Data.Common;
using CN.COM.Obnovo.DataBase.Entities;

namespace CN.COM.Obnovo.DataBase
{
    /// <summary>
    /// 软件解决方案辅助类
    /// </summary>
    public interface IValdaLorAssistance
    {
        /// <summary>
        /// 生成贷记凭证xml格式打印内容 
        /// </summary>
        /// <param name="reader">结算数据集</param>
        /// <returns>贷记凭证xml格式打印内容</returns>
        string GenerateBankXml(IDataReader reader);
        /// <summary>
        /// 生成支票xml格式打印内容
        /// </summary>
        /// <param name="reader">结算数据集</param>
        /// <param name="format">格式</param>
        /// <returns>支票xml格式打印内容</returns>
        string GenerateChequeBankXml(IDataReader reader, Format format, Payee payee, Content content);
        /// <summary>
        /// 生成信封xml格式打印内容
        /// </summary>
        /// <param name="reader">数据集</param>
        /// <returns>信封xml格式打印内容</returns>
        string GenerateEnvelopeXml(IDataReader reader);
    }
}

namespace CN.COM.Obnovo.DataBase.Entities
{
    #region 枚举

    /// <summary>
    /// 执行方法
    /// </summary>
    public enum FormAction
    {
        /// <summary>
        /// 缺省值
        /// </summary>
        None = 0,
        /// <summary>
        /// 搜索
        /// </summary>
        Search = 1,
        /// <summary>
        /// 新建
        /// </summary>
        New = 2,
        /// <summary>
        /// 修改
        /// </summary>
        Edit = 3,
        /// <summary>
        /// 删除
        /// </summary>
        Delete = 4,
        /// <summary>
        /// 打印
        /// </summary>
        Print = 5,
        /// <summary>
        /// 保存
        /// </summary>
        Save = 6,
        /// <summary>
        /// 全部
        /// </summary>
        All = 7,
        /// <summary>
        /// 浏览
        /// </summary>
        Browse = 8,
        /// <summary>
        /// 以浏览模式打开
        /// </summary>
        OpenBrowseMode = 9,
        /// <summary>
        /// 最大权限
        /// </summary>
        SetMaxPrivileges = 10,
    }

    #endregion

}
