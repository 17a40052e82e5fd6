/*
 * Supplies a lazily created provider for content records and print logs, picked by type name from
 * the content settings, plus shared helpers that turn IDataReader rows into Content and ContentLog
 * objects. A concrete subclass implements the abstract queries and hands its open readers to the
 * protected collection helpers. Those helpers loop over the rows and call the per-row mappers, so
 * every column name read there must be in whatever the subclass selects. Each instance takes its
 * connection string from the content settings when it is constructed.
 * GenerateMaxContentCode(string) is a pure string helper that increments the trailing number of a
 * code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CN.COM.Obnovo.DataBase.Entities;
using CN.COM.Obnovo.DataBase.Common;
using static CN.COM.Obnovo.Common.Globals;

namespace CN.COM.Obnovo.DataBase
{
    /// <summary>
    /// 格式制作数据抽象类
    /// </summary>
    public abstract class ContentProvider: DataAccess
    {
        #region 变量

        /// <summary>
        /// 支票制作数据服务
        /// </summary>
        private static ContentProvider _instance = null;
        #endregion

        #region 属性及方法

        #region 属性
        /// <summary>
        /// 支票制作数据服务
        /// </summary>
        public static ContentProvider Instance
        {
            get
            {
                // Built on first access: Type.GetType resolves the configured name and
                // Activator.CreateInstance calls its public parameterless constructor, so the
                // named type must derive from ContentProvider and be loadable; an unresolved name
                // makes Type.GetType return null and CreateInstance throw ArgumentNullException.
                if (null == _instance)
                    _instance = (ContentProvider)Activator.CreateInstance(Type.GetType(Settings.Content.ProviderType));
                // Later calls return the same object, so the provider type and its connection
                // string stay fixed after the first access.
                return _instance;
            }
        }

        #endregion

        #region 构造函数

        /// <summary>
        /// 初始化ContentProvider的新实例
        /// </summary>
        public ContentProvider()
        {
            // Runs for every subclass instance, so each provider starts with the content
            // connection string before any of its queries execute.
            this.ConnectionString = Settings.Content.ConnectionString;
        }

        #endregion

        #region 方法
        /// <summary>
        /// 根据一个IDataReader对象来获取一个支票制作对象
        /// </summary>
        /// <param name="reader">IDataReader对象</param>
        /// <returns>一个Content对象</returns>
        public virtual Content GetContentFormReader(IDataReader reader, bool isDetail)
        {
            Content content = new Content(reader["ContentID"].ToString()
                                         , reader["FormatInfoID"].ToString()
                                         , reader["CompanyID"].ToString()
                                         , reader["FormatID"].ToString()
                                         , reader["Content1"].ToString()
                                         , reader["Content2"].ToString()
                                         , reader["Content3"].ToString()
                                         , reader["Content4"].ToString()
                                         , reader["ContentNum"] == DBNull.Value ? 0 : Convert.ToDouble(reader["ContentNum"])
                                         , null
                                         , reader["ContentCode"].ToString()
                                         , reader["Category"].ToString()
                                         , null);
            // Only detail reads touch ContentXml and Remark, so list queries may leave those
            // columns out, but a caller passing true must select them or the column lookup fails.
            if (isDetail)
            {
                content.ContentXml = reader["ContentXml"].ToString();
                content.Remark = reader["Remark"].ToString();
            }
            return content;
        }


        /// <summary>
        /// 根据一个IDataReader对象来获取一个ContentLog对象
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public virtual ContentLog GetContentLogFromReader(IDataReader reader)
        {
            // Unlike the Content mapper, LogID and PrintedOn are converted with no DBNull check,
            // so a null in either makes Convert throw InvalidCastException; the row must also
            // carry ContentXml and Remark.
            return new ContentLog(Convert.ToInt32(reader["LogID"])
                                , reader["CompanyID"].ToString()
                                , reader["ContentID"].ToString()
                                , reader["FormatInfoID"].ToString()
                                , reader["FormatID"].ToString()
                                , reader["ContentCode"].ToString()
                                , reader["ContentXml"].ToString()
                                , reader["Category"].ToString()
                                , reader["Remark"].ToString()
                                , reader["PrintedBy"].ToString()
                                , Convert.ToDateTime(reader["PrintedOn"]));
        }

        /// <summary>
        /// 根据一个IDataReader对象创建一个ContentLog集合
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        protected virtual List<ContentLog> GetContentLogCollectionFromReader(IDataReader reader)
        {
            List<ContentLog> LogCollection=new List<ContentLog>();
            // Reads until Read returns false, so an empty result gives an empty list, never null;
            // the reader is neither opened nor closed here, so the caller owns and disposes it.
            while(reader.Read())
            {
                LogCollection.Add(this.GetContentLogFromReader(reader));
            }
            return LogCollection;
        }

        /// <summary>
        /// 根据一个IDataReader对象来创建一个支票制作集合
        /// </summary>
        /// <param name="reader">IDataReader对象</param>
        /// <returns>一个Content集合</returns>
        protected virtual List<Content> GetContentCollectionFromReader(IDataReader reader, bool isDetail)
        {
            List<Content> contentCollection = new List<Content>();
            // Same loop as the log helper; the one isDetail flag is passed to every row, so it
            // decides which columns are read for the whole set.
            while (reader.Read())
            {
                contentCollection.Add(this.GetContentFormReader(reader, isDetail));
            }

            return contentCollection;
        }
        /// <summary>
        /// 根据tdt_FormatContent 表里面Category 字段生成集合
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        protected virtual List<string> GetCategoryCollectionFromReader(IDataReader reader)
        {
            List<string> cateoryCollection = new List<string>();
            while (reader.Read())
            {
                // One string per row in reader order with duplicates kept, so any de-duplication
                // or sorting must come from the query itself.
                cateoryCollection.Add(reader["Category"].ToString());
            }
            return cateoryCollection;
        }

        /// <summary>
        /// 根据tdt_FormatContent 表里面Content4 字段生成集合
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        protected virtual List<string> GetContent4CollectionFromReader(IDataReader reader)
        {
            List<string> content4Collection = new List<string>();
            while (reader.Read())
            {
                // Same pattern as the Category helper: row order and duplicates come straight from
                // the query.
                content4Collection.Add(reader["Content4"].ToString());
            }
            return content4Collection;

        }

      

        #endregion

        #region 抽象方法

        /// <summary>
        /// 根据支票制作ID获取一个Content对象
        /// </summary>
        /// <param name="contentId">支票制作ID</param>
        /// <returns>一个Content对象</returns>
        public abstract Content GetContentById(string contentId);

        /// <summary>
        /// 保存一个支票制作对象
        /// </summary>
        /// <param name="content">一个支票制作对象</param>
        public abstract void SaveContent(Content content,string userName);

        /// <summary>
        /// 保存一个支持制作对象
        /// </summary>
        /// <param name="content"></param>
        public abstract void InsertContent(Content content, string userName);

        /// <summary>
        /// 保存一支票打印日志对象
        /// </summary>
        /// <param name="log">ContentLog对象</param>
        public abstract void InsertContentLog(ContentLog log);


        /// <summary>
        /// 删除一个支票制作对象
        /// </summary>
        /// <param name="content">Content对象</param>
        public abstract void DeleteContent(Content content);

        /// <summary>
        /// 检验支票代码是否存在
        /// </summary>
        /// <param name="contentCode">支票代码</param>
        /// <returns>true:存在 false:不存在</returns>
        public abstract bool CheckCodeExistence(string contentCode, string formatInfoId);

        /// <summary>
        /// 检验共享数据是否有
        /// </summary>
        /// <param name="contentId">支票制作ID</param>
        /// <returns>TRUE:存在 FALSE:不存在</returns>
        public abstract bool CheckHasExistence(string contentId, string formatInfoId);

        /// <summary>
        /// 获取类别
        /// </summary>
        /// <returns></returns>
        public abstract List<string> GetCateoryCollection(string formatInfoId);

        /// <summary>
        /// 获取Content4
        /// </summary>
        /// <returns></returns>
        public abstract List<string> GetContent4Collection(string formatInfoId);

        /// <summary>
        /// 获取支票制作所在的行数
        /// </summary>
        /// <param name="contentId">支票制作ID</param>
        /// <returns>支票制作所在的行数</returns>
        public abstract int GetRowNumByContentId(string contentId, string formatInfoId);

        /// <summary>
        /// 获取所有支票的集合
        /// </summary>
        /// <returns>支票制作集合</returns>
        public abstract List<Content> GetContentCollection(string formatInfoId);

        /// <summary>
        /// 获取一种类型的支票的集合
        /// </summary>
        /// <returns>支票制作集合</returns>
        public abstract List<Content> GetContentCollection(string formatInfoId, string formatId);

        /// <summary>
        /// 获取一种类型的支票的集合
        /// </summary>
        /// <returns>支票制作集合</returns>
        public abstract List<Content> GetContentCollection(string formatInfoId, string formatId, string startCode, string endCode);

        /// <summary>
        /// 获取查询结果的结合
        /// </summary>
        /// <returns>支票制作集合</returns>
        public abstract List<Content> GetContentCollection(string formatInfoId, string formatName, string contnetCode, string content1, string category);

     
        /// <summary>
        /// 获取查询结果的结合
        /// </summary>
        /// <returns>支票制作集合</returns>
        public abstract List<Content> GetContentCollectionByAccoutNo(string formatInfoId, string formatName, string contnetCode, string content1,string accountNO);

        /// <summary>
        /// 获取时间的支票的集合
        /// </summary>
        /// <returns>支票制作集合</returns>
        public abstract List<ContentLog> GetContentLogCollection(string formatInfoId, DateTime startDate, DateTime endDate);

        /// <summary>
        /// 获取时间的支票的集合
        /// </summary>
        /// <returns>支票制作集合</returns>
        public abstract List<ContentLog> GetContentLogCollection(string formatInfoId);

        /// <summary>
        /// 获取时间的支票的集合
        /// </summary>
        /// <returns>支票制作集合</returns>
        public abstract List<ContentLog> GetContentLogCollection(string formatInfoId, DateTime startDate, DateTime endDate, string formatId, string payeeId, string category);

        /// <summary>
        /// 获取时间的支票的集合
        /// </summary>
        /// <returns>支票制作集合</returns>
        public abstract List<ContentLog> GetContentLogCollection(string formatInfoId, string formatId, string payeeId, string category);

        /// <summary>
        /// 支票的数量
        /// </summary>
        /// <returns>支票数量</returns>
        public abstract int GetContentCount(string formatInfoId);

        /// <summary>
        /// 根据支票所在的行数获取支票
        /// </summary>
        /// <param name="rownum">行数</param>
        /// <returns>支票制作对象</returns>
        public abstract Content GetContentByRowNum(int rownum, string formatInfoId);

        /// <summary>
        /// 根据formatinfoid 生成maxconteid
        /// </summary>
        /// <returns></returns>
        public abstract string GeneratePayeeCode(string formatInfoId);

        /// <summary>
        /// 生成根据maxconteid生产最大的code
        /// </summary>
        /// <returns></returns>
        public abstract string GenerateMaxContentCode(string formatInfoId, string formatId);

        /// <summary>
        /// Returns the code after maxCode by incrementing its trailing digit run while keeping zero
        /// padding: "A007" gives "A008", "A99" gives "A100" and "ABC" gives "ABC001". A null
        /// maxCode throws at ToCharArray, and a digit run too large for a long makes long.Parse
        /// throw.
        /// </summary>
        public virtual string GenerateMaxContentCode(string maxCode)
        {
            char[] codeArr = maxCode.ToCharArray();
            int count = 0;
            string strNumber = "";
            // Scans backwards from the last character and stops at the first non-digit; index 0 is
            // never examined, so "123" takes only "23" and yields "124", and a one-character code
            // such as "5" finds no digits and yields "5001".
            for (int i = codeArr.Length - 1; i > 0; i--)
            {
                if (Char.IsDigit(codeArr[i]))
                {
                    // Prepending keeps the collected digits in their original left-to-right order.
                    strNumber = codeArr[i] + strNumber;
                    count++;
                }
                else
                {
                    break;
                }
            }

            // With no trailing digits, a fresh three-digit suffix is appended.
            if (count == 0)
            {
                return maxCode + "001";
            }
            else
            {

                long tempMax = long.Parse(strNumber) + 1;
                // If the incremented number is at least as long as the old run, it replaces the
                // run whole: "A99" has count 2, and 99 + 1 = 100 has length 3, giving "A100".
                if (tempMax.ToString().Length >= count)
                {
                    return maxCode.Substring(0, maxCode.Length - count) + tempMax.ToString() ;
                }
                else
                {
                    // Otherwise the number is shorter than the run because of leading zeros, so
                    // the run's leftmost characters are kept as padding: "A0099" has strNumber
                    // "0099" and tempMax 100, so "0" plus "100" gives "A0100".
                    return maxCode.Substring(0, maxCode.Length - count) + strNumber.Substring(0, strNumber.Length - tempMax.ToString().Length) + tempMax.ToString() ;
                }
                
            }
        }
         #endregion
        #endregion
    }
}
