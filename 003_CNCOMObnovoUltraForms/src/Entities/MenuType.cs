namespace CN.COM.Obnovo.UltraForms.Entities
{
    /// <summary>
    /// 菜单类型
    /// </summary>
    public enum MenuType
    {
        /// <summary>
        /// 无动作
        /// </summary>
        Nothing,
        /// <summary>
        /// 打开窗体
        /// </summary>
        Form,
        /// <summary>
        /// 执行功能命令
        /// </summary>
        Function
    }
}
