/*
 * Command that ignores its argument and opens a new update-check form each time.
 */
using MiveZa.VS.Extensions.Common.Commands;

namespace MiveZa.SqlSharp.SSMS.Updating
{
    public class CheckUpdateCommand: ICommand
    {

        public void Execute(object arg = null)
        {
            new CheckUpdatesForm().Show();
        }

    }
}
