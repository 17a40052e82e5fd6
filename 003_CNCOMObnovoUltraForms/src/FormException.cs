using System;


namespace CN.COM.Obnovo.UltraForms
{
    /// <summary>
    /// 后台异常类(继承系统异常类)
    /// </summary>
    [Serializable]
    public class FormException : Exception
    {
        /// <summary>
        /// 指定异常信息,初始化后台异常类
        /// </summary>
        /// <param name="message_">异常信息</param>
        public FormException(string message_) : base(message_)
        {
        }

        /// <summary>
        /// 指定异常信息以及内部代码,初始化后台异常类
        /// </summary>
        /// <param name="message_">异常信息</param>
        /// <param name="innerException_">内部异常代码</param>
        public FormException(string message_, Exception innerException_) : base(message_, innerException_)
        {
        }
    }
}
