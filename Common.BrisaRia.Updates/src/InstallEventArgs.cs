/*
 * Carries a module name and a success flag, which the manager sets from the client's uninstall
 * result.
 */
using System;

namespace Common.BrisaRia.Updates
{
    public class InstallEventArgs : EventArgs
    {
        public string Name { get; set; }
        public Boolean Result { get; set; }

        public InstallEventArgs(string name, Boolean result)
        {
            Name = name;
            Result = result;
        }
    }
}
