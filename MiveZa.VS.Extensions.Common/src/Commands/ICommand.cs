/*
 * Shared contracts for add-in commands: CommandActionType tags the kind of action, ICommand runs
 * it with an optional argument, and ILogger receives log text.
 */
namespace MiveZa.VS.Extensions.Common.Commands
{
    public enum CommandActionType
    {
        menu,
        program,
        window,
        dialog
    }

    /// <summary>
    /// 命令控件动作
    /// </summary>
    public interface ICommand
    {
        void Execute(object arg = null);
    }

    /// <summary>
    /// 日志对象
    /// </summary>
    public interface ILogger
    {
        void WriteLog(string text);
    }
}
