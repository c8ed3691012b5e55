// Stand-in for Ixtelin.Updater.UpdateItem (vendor update client, not in the repo): the updates of
// one registered product, with the modules that bring them.
using System;
using System.Collections.Generic;

namespace Ixtelin.Updater
{
    public class UpdateItem
    {
        public string Name { get; set; }
        public string IconPath { get; set; }
        public string Description { get; set; }
        public string CurrentVersion { get; set; }
        /// <summary>The newest release date among the modules.</summary>
        public DateTime Date { get; set; }
        /// <summary>Size in bytes of all the modules.</summary>
        public long Size { get; set; }
        public string DisplaySize { get; set; }
        public List<UpdateModule> Modules { get; set; } = new List<UpdateModule>();
    }
}
