/*
 * Implemented by forms that take commands; FormManager passes Function menus to them.
 */
namespace CN.COM.Obnovo.UltraForms.UserInterface
{
    /// <summary>
    /// 命令处理者
    /// </summary>
    public interface ICommandHandler
    {
        bool HandleCommand(Command command);

        bool UpdateCommand(Command command);
    }
}
