/*
 * Registers commands and global handlers, and runs a command found by its group type and ID.
 */
using System;

namespace CN.COM.Obnovo.UltraForms.UserInterface
{
    public interface ICommandManager
    {
        void AddCommand(Command command);

        void AddGlobalCommandHandler(ICommandHandler handler);

        bool InvokeCommand(Type commandGroup, int commandID);
    }
}
