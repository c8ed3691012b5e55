// Stand-in for Ixtelin.ActionService.SystemTrayRoot (vendor client of the Ixtelin Central tray
// program, not in the repo): the tray menu of one app, handed to the tray program with
// BrisaRiaClient.SetSystemTray.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtelin.ActionService
{
    public class SystemTrayRoot
    {
        private readonly object _lock = new object();
        private readonly List<SystemTrayItem> _items = new List<SystemTrayItem>();

        public SystemTrayRoot(IxtelinApps app)
        {
            App = app;
        }

        public IxtelinApps App { get; }

        /// <summary>The program the tray starts when its app entry is opened.</summary>
        public string LaunchPath { get; set; }

        public IList<SystemTrayItem> GetItems()
        {
            lock (_lock)
            {
                return _items.ToList();
            }
        }

        public void AddItem(SystemTrayItem item)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));
            lock (_lock)
            {
                if (_items.All(i => i.Id != item.Id))
                    _items.Add(item);
            }
        }

        public bool RemoveItem(string id)
        {
            lock (_lock)
            {
                return _items.RemoveAll(i => i.Id == id) > 0;
            }
        }
    }
}
