/*
 * Extends the shared command manager so that loading also adds the configured Object Explorer
 * context menus, and disconnecting also detaches the Object Explorer accessor. The accessor comes
 * from a static factory once, at construction. It is then shared by menu registration, action
 * registration and disconnect.
 */
using System;
using MiveZa.SSMS.AddIn.Common;
using MiveZa.SSMS.Interface;
using MiveZa.VS.Extensions.Common.Commands;
using SqlSharp.Util;

namespace MiveZa.SqlSharp.SSMS
{
    public class CommandManager : MiveZa.VS.Extensions.Common.Commands.CommandManager
    {
        private readonly AddInCommandConfig _config;
        private readonly IObjectExplorerAccessor _objectExplorerAccessor;

        public CommandManager(AddInCommandConfig commandConfig):base(commandConfig)
        {
            this._config = commandConfig;
            _objectExplorerAccessor = SsmsAccessorFactory.ObjectExplorerAccessor;
            
        }

        public override void Load()
        {
            try
            {
                base.Load();
                // Runs only after base.Load succeeds. If one menu fails, the catch below stops the
                // loop, and the menus added before it stay in place.
                this._config.ObjectContextMenus.ForEach(AddObjectContextMenu);

            }
            catch(Exception ex)
            {
                // Load never rethrows: any failure is only written to the log.
                Logger.WriteLog(ex.Message+ Environment.NewLine+ ex.StackTrace);
            }
        }

        public void AppendObjectExplorerAction(ObjectContextEventHandler action)
        {
            _objectExplorerAccessor.Actions.Add(action);
        }

        private void AddObjectContextMenu(ObjectContextMenu menu)
        {
            _objectExplorerAccessor.AppendContextMenu(menu);
        }

        public override void Disconnect()
        {
            base.Disconnect();
            // Unlike Load, this method catches nothing, so a failure in base.Disconnect skips the
            // accessor disconnect and reaches the caller.
            _objectExplorerAccessor.Disconnect();
        }


    }
}
