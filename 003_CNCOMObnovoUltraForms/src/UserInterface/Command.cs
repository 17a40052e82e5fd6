namespace CN.COM.Obnovo.UltraForms.UserInterface
{
    /// <summary>
    /// 命令对象
    /// </summary>
    public abstract class Command
    {
        /// <summary>
        /// Stays zero unless set; only UltraMenu's full constructor copies its menu id here.
        /// </summary>
        private int _commandId;

        /// <summary>
        /// 命令对象初始化
        /// </summary>
        public Command()
        { }
        /// <summary>
        /// 命令对象ID
        /// </summary>
        public int CommandID
        {
            get { return _commandId; }
            set { _commandId = value; }
        }
    }
}
