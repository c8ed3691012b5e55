// Stand-in for the Zentevik Hue bridge and its state machine in the service (not in the repo): one
// simulated bridge on the network with one entertainment group of three lights. Discovery finds it
// and pairs at once (the push link counts as pressed), so the client sees the statuses a real
// pairing goes through: PROCEDURE_STARTED, DONE_BRIDGEFOUND, PRESS_PUSH_LINK, PUSH_LINK_DONE,
// DONE_COMPLETED. Every status is raised as StatusChanged for the hub to pass on.
using System;
using System.Collections.Generic;
using System.Linq;
using Contract.ZentevikHue;

namespace ZentevikHueSimulator
{
    public class SimulatedHueBridge
    {
        private readonly object _lock = new object();
        private readonly Bridge _bridge;
        private bool _paired;
        private ZentevikHueStatus _status = ZentevikHueStatus.DISCOVER_NEEDED;

        public SimulatedHueBridge()
        {
            var group = new EntertainmentGroup
            {
                Name = "Entertainment area 1",
                ID = "1",
                LightBulbs = new List<LightBulb>
                {
                    new LightBulb { Name = "Hue color lamp 1", ID = "1", Model = "LCT015", IsON = true },
                    new LightBulb { Name = "Hue color lamp 2", ID = "2", Model = "LCT015", IsON = true },
                    new LightBulb { Name = "Hue lightstrip plus 1", ID = "3", Model = "LST002", IsON = true },
                }
            };
            _bridge = new Bridge
            {
                Name = "Simulated Hue bridge",
                ID = "001788FFFE000001",
                IPAddress = "127.0.0.1",
                EntertainmentGroups = new List<EntertainmentGroup> { group },
                ActiveEntertainmentGroupID = string.Empty,
                IsBridgeLightingEnabled = false,
            };
        }

        public event Action<ZentevikHueStatus> StatusChanged;

        public ZentevikHueStatus Status
        {
            get { lock (_lock) { return _status; } }
        }

        /// <summary>Looks for the bridge and pairs with it.</summary>
        public void Discover()
        {
            Raise(ZentevikHueStatus.PROCEDURE_STARTED);
            Raise(ZentevikHueStatus.DONE_BRIDGEFOUND);
            Raise(ZentevikHueStatus.PRESS_PUSH_LINK);
            Raise(ZentevikHueStatus.PUSH_LINK_DONE);
            lock (_lock)
            {
                _paired = true;
            }
            Raise(ZentevikHueStatus.DONE_COMPLETED);
        }

        public void Unpair()
        {
            lock (_lock)
            {
                _paired = false;
                _bridge.ActiveEntertainmentGroupID = string.Empty;
                _bridge.IsBridgeLightingEnabled = false;
            }
            Raise(ZentevikHueStatus.DISCOVER_NEEDED);
        }

        /// <summary>Selects an entertainment group of the paired bridge by its ID.</summary>
        public bool Select(string groupId)
        {
            bool found;
            lock (_lock)
            {
                found = _paired && _bridge.EntertainmentGroups.Any(g => g.ID == groupId);
                if (found)
                    _bridge.ActiveEntertainmentGroupID = groupId;
            }
            Raise(found ? ZentevikHueStatus.GROUP_SELECTED_DONE : ZentevikHueStatus.NO_GROUP_AVAILABLE);
            return found;
        }

        /// <summary>Turns the bridge's lighting on (streaming to the selected group) or off.</summary>
        public bool SetBridgeLighting(bool enabled)
        {
            bool ok;
            lock (_lock)
            {
                ok = _paired && (!enabled || !string.IsNullOrEmpty(_bridge.ActiveEntertainmentGroupID));
                if (ok)
                    _bridge.IsBridgeLightingEnabled = enabled;
            }
            if (!ok)
                Raise(_paired ? ZentevikHueStatus.SELECT_GROUP : ZentevikHueStatus.DISCOVER_NEEDED);
            else
                Raise(enabled ? ZentevikHueStatus.CONNECTED : ZentevikHueStatus.DISCONNECTED);
            return ok;
        }

        /// <summary>Reports the current state again: ALL_OK while paired, else DISCOVER_NEEDED.</summary>
        public void QueryStatus()
        {
            bool paired;
            lock (_lock)
            {
                paired = _paired;
            }
            Raise(paired ? ZentevikHueStatus.ALL_OK : ZentevikHueStatus.DISCOVER_NEEDED);
        }

        /// <summary>A copy of the paired bridge, or null before pairing.</summary>
        public Bridge GetBridge()
        {
            lock (_lock)
            {
                return _paired ? _bridge.Clone() : null;
            }
        }

        private void Raise(ZentevikHueStatus status)
        {
            lock (_lock)
            {
                _status = status;
            }
            StatusChanged?.Invoke(status);
        }
    }
}
