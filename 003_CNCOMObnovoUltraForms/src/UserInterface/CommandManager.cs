/*
 * Component that collects Command objects on behalf of the owner ICommandHandler passed to its
 * constructor. The command list is created on the first AddCommand. Dispose drops all held
 * references.
 */
using System;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Collections;


namespace CN.COM.Obnovo.UltraForms.UserInterface
{
    public class CommandManager : System.ComponentModel.Component,ICommandManager
    {
        private IServiceProvider _serviceProvider;

        private ICommandHandler _ownerCommandHandler;

        private System.Collections.ArrayList _arrCommand;

        public CommandManager(IServiceProvider serviceProvider,
            ICommandHandler ownerCommandHandler)
        {
            _serviceProvider = serviceProvider;
            _ownerCommandHandler = ownerCommandHandler;
        }
        #region ICommandManager Members

        public void AddCommand(UltraForms.UserInterface.Command command)
        {
            // The list is allocated lazily and stays null until the first add. ArrayList accepts
            // duplicates and null, so no checks happen here.
            if (_arrCommand == null)
            {
                _arrCommand = new ArrayList();
            }
            _arrCommand.Add(command);
        }

        public void AddGlobalCommandHandler(ICommandHandler handler)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool InvokeCommand(Type commandGroup, int commandID)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        
        #endregion

        protected override void Dispose(bool disposing)
        {
            // References are cleared only on an explicit Dispose, not on the finalizer path. The
            // base Dispose runs last.
            if (disposing)
            {
                _serviceProvider = null;
                _ownerCommandHandler = null;
                _arrCommand = null;
            }
            base.Dispose(disposing);
        }
    }
}
