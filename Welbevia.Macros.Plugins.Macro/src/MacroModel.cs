/*
 * Holds one macro's editable state (its identity, name, type and an ordered list of event view
 * models) and keeps it in step with a MacroClient. FetchData loads the events once from the client
 * and builds a view model for each contract event. While doing so, it pairs each press with its
 * release and each loop start with its end through LinkedToEvent. Save turns the list back into a
 * contract macro and sends it. Duration reads the total timing of the events and rescales it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Contract.MacroLib;
using Welbevia.Macros.Common.Log;
using System.Windows.Input;
using System.Windows;
using Welbevia.Macros.Common.Clients;
using Welbevia.Macros.Common.Utilities;
using Welbevia.Macros.Plugins.Macro.EventViewModels;
using MacroClient = Ixtelin.Welbevia.Common.MacroClient;

namespace Welbevia.Macros.Plugins.Macro
{
    class MacroModel
    {
        public KeyBindsViewModel keyBindsVM { get; set; } = new KeyBindsViewModel();
        public ObservableCollection<IMacroEventViewModel> MacroEvents { get; set; } = new ObservableCollection<IMacroEventViewModel>();

        MacrosLog logger;
        string name;
        MacroClient macroClient;
        /// <summary>
        /// Set only after a successful load, so later FetchData calls return early instead of
        /// adding the same events again.
        /// </summary>
        bool fetched;

        public MacroModel(Guid guid, string name, MacroType type = MacroType.Normal)
        {
            logger = new MacrosLog();

            Guid = guid;
            this.name = name;
            Type = type;
            macroClient = new MacroClient();
            fetched = false;
        }

        public string Name
        {
            get => name;
            set
            {
                name = value;
                // Every assignment sends a rename to the client, even when the value is unchanged.
                macroClient.Rename(new Contract.MacroLib.Macro() { Guid = Guid, Name = value });
            }
        }
        public Guid Guid { get; }
        public MacroType Type { get; set; }
        public IMacroEventViewModel SelectedMacroEvent { get; set; }
        /// <summary>
        /// Total run time: each event's Delay plus, for mouse movements only, their own Duration.
        /// The match is on the exact runtime type, so subclasses of MouseMovementViewModel add only
        /// their Delay.
        /// </summary>
        public int Duration
        {
            get
            {
                int sum = 0;
                foreach (IMacroEventViewModel e in MacroEvents)
                {
                    sum += e.Delay;
                    if (e.GetType() == typeof(MouseMovementViewModel))
                        sum += (e as MouseMovementViewModel).Duration;
                }
                return sum;
            }
            // Does nothing on an empty list. A value of zero clears all timings. If the current
            // total is zero, the value is spread evenly over the delays. Otherwise every delay and
            // movement duration is scaled by value / Duration. Any rounding remainder then goes
            // onto the first event.
            set
            {
                if (MacroEvents.Count == 0)
                    return;
                int sum = 0;
                if (value == 0)
                {
                    foreach (IMacroEventViewModel e in MacroEvents)
                    {
                        e.Delay = 0;
                        if (e.GetType() == typeof(MouseMovementViewModel))
                            (e as MouseMovementViewModel).Duration = 0;
                    }
                }
                else if (Duration == 0)
                {
                    // Integer division. For example, a value of 1000 over 3 events gives 333 each,
                    // so sum is 999 and the last step adds 1 to the first event.
                    int d = Convert.ToInt32(value / MacroEvents.Count);
                    foreach (IMacroEventViewModel e in MacroEvents)
                    {
                        e.Delay = d;
                        sum += d;
                    }
                }
                else
                {
                    // Example: a current total of 200 and a value of 300 give r = 1.5, so a Delay
                    // of 50 becomes 75. Convert.ToInt32 rounds midpoints to the even integer.
                    double r = (double)value / Duration;
                    foreach (IMacroEventViewModel e in MacroEvents)
                    {
                        int d = Convert.ToInt32(e.Delay * r);
                        e.Delay = d;
                        sum += d;
                        if (e.GetType() == typeof(MouseMovementViewModel))
                        {
                            var m = e as MouseMovementViewModel;
                            m.Duration = Convert.ToInt32(m.Duration * r);
                            sum += m.Duration;
                        }
                    }
                }
                // Puts the rounding leftover on the first event, so the getter then returns
                // exactly value. In the zero branch both sum and value are 0, so this adds
                // nothing.
                MacroEvents[0].Delay += (value - sum);
            }
        }
        
        public void Save()
        {
            Contract.MacroLib.Macro macro = new Contract.MacroLib.Macro()
            {
                Guid = Guid,
                Name = Name,
                Type = Type
            };

            // save all MacroEvents into macro's events list
            foreach (IMacroEventViewModel e in MacroEvents)
            {
                // Events whose conversion returns null are left out of the saved macro.
                var vm = e.ConvertToContract();
                if (vm != null)
                    macro.MacroEvents.Add(vm);
            }
            macroClient.Set(macro);
        }

        public void FetchData()
        {
            if (fetched)
                return;
            Contract.MacroLib.Macro macro = macroClient.GetEventsById(Guid);
            // A null result leaves fetched false, so a later call tries again.
            if (macro == null)
                return;
            // Opening events (presses and loop starts) that are still waiting for their closing
            // partner. LinkedToEvent removes each one once it is matched.
            List<IMacroEventViewModel> pool = new List<IMacroEventViewModel>();
            foreach (MacroEvent me in macro.MacroEvents)
            {
                IMacroEventViewModel item = null;
                // An unknown type leaves item null, and that event is skipped.
                switch ((MacroEventType)me.Type)
                {
                    case MacroEventType.KeyEvent:
                        item = new KeystrokeViewModel(me.KeyEvent.State);
                        item.LoadContract(me);

                        // A press goes into the pool. Any other state tries to pair with an
                        // earlier pooled press of the same kind.
                        if (me.KeyEvent.State == (int)ButtonAction.Press)
                            pool.Add(item as KeystrokeViewModel);
                        else
                            LinkedToEvent(pool, item);
                        break;
                    case MacroEventType.MouseEvent:
                        item = new MouseButtonViewModel(me.MouseEvent.State);
                        item.LoadContract(me);
                        if (me.MouseEvent.State == (int)ButtonAction.Press)
                            pool.Add(item as MouseButtonViewModel);
                        else
                            LinkedToEvent(pool, item);
                        break;
                    case MacroEventType.MouseMovement:
                        item = new MouseMovementViewModel();
                        item.LoadContract(me);
                        break;
                    case MacroEventType.Text:
                        item = new TextViewModel();
                        item.LoadContract(me);
                        break;
                    case MacroEventType.Command:
                        item = new CommandViewModel();
                        item.LoadContract(me);
                        break;
                    case MacroEventType.Loop:
                        item = new LoopViewModel(me.Loop.Type);
                        item.LoadContract(me);
                        if (me.Loop.Type == (int)LoopCommand.Loop)
                            pool.Add(item as LoopViewModel);
                        else
                            LinkedToEvent(pool, item);
                        break;
                    case MacroEventType.MacroGroup:
                        item = new GroupViewModel();
                        item.LoadContract(me);
                        break;
                    default:
                        break;
                }
                if (item != null)
                    MacroEvents.Add(item);
            }
            fetched = true;
        }

        /// <summary>
        /// Builds a new model with the same Guid, name and type, then reloads the events from the
        /// client. This instance's in-memory events are not copied, so unsaved edits are not
        /// carried over.
        /// </summary>
        public MacroModel Duplicate()
        {
            MacroModel copy = new MacroModel(Guid, Name, Type);
            copy.FetchData();
            return copy;
        }

        /// <summary>
        /// Pairs a closing event with the first pooled event of the same runtime type: loops match
        /// on Count, all others on Description. The link is set both ways, and the partner is
        /// removed from the pool so it pairs only once. If nothing matches, item stays unlinked.
        /// </summary>
        private void LinkedToEvent(List<IMacroEventViewModel> pool, IMacroEventViewModel item)
        {
            IMacroEventViewModel linked = null;
            if (item.GetType() == typeof(LoopViewModel))
                linked = pool.Where(i => i.GetType() == item.GetType()).Where(i => i as LoopViewModel != null).FirstOrDefault(i => (i as LoopViewModel).Count == (item as LoopViewModel).Count);
            else
                linked = pool.Where(i => i.GetType() == item.GetType()).FirstOrDefault(i => i.Description == item.Description);
            if (linked == null)
                return;
            item.LinkedViewModel = linked;
            linked.LinkedViewModel = item;
            pool.Remove(linked);
        }
    }
}
