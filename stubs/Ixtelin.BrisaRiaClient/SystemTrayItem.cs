// Stand-in for Ixtelin.ActionService.SystemTrayItem (vendor client of the Ixtelin Central tray
// program, not in the repo): one entry of an app's tray menu (a device, with its profiles as
// sub-items). The tray program is not rebuilt, so PerformClick stands for the user's click.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Ixtelin.ActionService
{
    public class SystemTrayItem
    {
        private readonly object _lock = new object();
        private readonly List<SystemTrayItem> _subItems = new List<SystemTrayItem>();

        public SystemTrayItem(string text, string subText)
        {
            Id = Guid.NewGuid().ToString();
            Text = text;
            SubText = subText;
            Color = Color.Empty;
        }

        public event EventHandler Clicked;

        public string Id { get; }

        /// <summary>The Id of the item this one is a sub-item of, or null for a top entry.</summary>
        public string ParentId { get; private set; }

        public string Text { get; set; }

        public string SubText { get; set; }

        public Color Color { get; set; }

        public Image DisplayImage { get; set; }

        public IList<SystemTrayItem> ListSubItems()
        {
            lock (_lock)
            {
                return _subItems.ToList();
            }
        }

        public void AddSubItem(SystemTrayItem item)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));
            lock (_lock)
            {
                item.ParentId = Id;
                _subItems.Add(item);
            }
        }

        public bool RemoveSubItem(string id)
        {
            lock (_lock)
            {
                return _subItems.RemoveAll(i => i.Id == id) > 0;
            }
        }

        /// <summary>What the tray program does when the user clicks the entry.</summary>
        public void PerformClick()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
