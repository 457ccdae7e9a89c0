/*
 * Runs a version check that prompts when no update is available or the check fails, in
 * reminder-only mode.
 */
using MiveZa.SqlSharper.CheckUpdate;
using SqlSharp.Framework;

namespace MiveZa.SqlSharper.Commands
{
    public class CheckUpdateCommand : ICommand
    {
        public void Execute()
        {
            new UpdateHelper
                    {
                        PromptWhenNoUpdate = true,
                        JustRemind = true,
                        PromptWhenFailed = true
                    }.CheckVersion();
        }
    }
}
