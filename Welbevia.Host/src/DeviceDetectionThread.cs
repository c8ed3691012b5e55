/*
 * Moves device arrival and removal events onto one background thread, which calls
 * IDeviceDetectionService.UpdateDevice for each in queue order. Enqueue is called from the
 * window's message handler. It filters removals against a set of pids that the service itself
 * reported through DeviceRemovedHost and later cleared through DeviceAddedHost, so a removal
 * already announced by the service is not queued. An AutoResetEvent wakes the worker after each
 * Add.
 */
using Common.Host;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Diagnostics;

namespace Welbevia.Host
{
    public class DeviceDetectionThread
    {
        /// <summary>
        /// Each item is (vid, pid, wParam type).
        /// </summary>
        BlockingCollection<Tuple<uint, uint, uint>> _queue = new BlockingCollection<Tuple<uint, uint, uint>>();
        /// <summary>
        /// Used as a set of pids; the byte value carries no meaning.
        /// </summary>
        ConcurrentDictionary<uint, byte> _collection = new ConcurrentDictionary<uint, byte>();
        readonly IDeviceDetectionService _deviceUpdate;
        Thread _main;
        volatile bool _bDone = false;
        readonly AutoResetEvent _event = new AutoResetEvent(false);
        
        public DeviceDetectionThread()
        {
            // If the service is not registered, events are still queued and dequeued, but
            // UpdateDevice is never called.
            _deviceUpdate = BootStrapper.Instance.ServiceProvider.GetService(typeof(IDeviceDetectionService)) as IDeviceDetectionService;
            if (_deviceUpdate != null)
            {
                _deviceUpdate.DeviceAddedHost += new OnDeviceAddedNative(_deviceUpdate_DeviceAddedHost);
                _deviceUpdate.DeviceRemovedHost += new OnDeviceRemovedNative(_deviceUpdate_DeviceRemovedHost);
            }

            _main = new Thread(new ThreadStart(ThreadImpl));
            // A background thread, so it does not keep the process alive on exit.
            _main.IsBackground = true;
            _main.Start();
        }

        private void _deviceUpdate_DeviceAddedHost(UInt32 pid, UInt32 eid, Int64 handle)
        {
            if (_collection.ContainsKey(pid))
            {
                byte outv = 0x0;
                if (!_collection.TryRemove(pid, out outv))
                {
                    Trace.TraceInformation(string.Format("Arrival: {0} failed to be removed from collection.", pid));
                }
            }
        }

        private void _deviceUpdate_DeviceRemovedHost(UInt32 pid, UInt32 eid, Int64 handle)
        {
            // dummy value
            byte outv = 0x0;
            _collection.TryAdd(pid, outv);
        }

        /// <summary>
        /// Sets the flag, wakes the worker so it can observe it, then waits for the worker to
        /// finish.
        /// </summary>
        ~DeviceDetectionThread()
        {
            _bDone = true;
            _event.Set();
            _main.Join();
        }

        /// <summary>
        /// Only sets the flag and signals nothing. The worker exits after its current item, or
        /// after whatever next sets the event.
        /// </summary>
        public void Stop()
        {
            _bDone = true;
        }
        /// <summary>
        /// Example: a removal for a pid is dropped if the same removal is still queued. An arrival
        /// is always queued, whether or not its pid is in the set. The Any check walks a snapshot
        /// of the queue without consuming items.
        /// </summary>
        public void Enqueue(uint vid, uint pid, uint type)
        {
            // No duplicate removes on the queue

            if (type == Win32PInvoke.DBT_DEVICEREMOVECOMPLETE && _queue.Any(x => x.Item1 == vid && x.Item2 == pid && x.Item3 == Win32PInvoke.DBT_DEVICEREMOVECOMPLETE))
            {
                Trace.TraceInformation(string.Format("Remove: {0} already in the queue. Ignoring...", pid));
                return;
            }

            // arrivals are always added to the queue
            if (type == Win32PInvoke.DBT_DEVICEARRIVAL)
            {
                if (_collection.ContainsKey(pid))
                    Trace.TraceInformation(string.Format("Arrival: {0} found in the collection. Clear for next device remove event.", pid));
                else
                    Trace.TraceInformation(string.Format("Arrival: {0} not in collection. Process it anyway.", pid));
            }
            // Removals may be considered if really missing from the system, but only
            // if this is NOT an internal switch from Ixtelin-Bootloader Mode back to Ixtelin-Normal Mode
            // Switching back appear as removal, but a subsequently arrival event should follow shortly afterwards
            else if (type == Win32PInvoke.DBT_DEVICEREMOVECOMPLETE)
            {
                // Example: once the service raises DeviceRemovedHost for pid 5, a window removal
                // for pid 5 returns here. It keeps doing so until DeviceAddedHost for pid 5 clears
                // the entry.
                if (_collection.ContainsKey(pid))
                {
                    Trace.TraceInformation(string.Format("Remove: {0} already in the collection. Ignoring.", pid));
                    return;
                }
                Trace.TraceInformation(string.Format("Remove: {0} not in collection. Process it.", pid));
            }

            // Add comes before Set, so the worker finds the item when it wakes.
            _queue.Add(Tuple.Create(vid, pid, type));
            _event.Set();
        }
        private void ThreadImpl()
        {
            while (!_bDone)
            {
                // If Set happens between the Count check and WaitOne, the AutoResetEvent stays
                // signalled and WaitOne returns at once, so no queued item waits for another
                // event.
                if (_queue.Count > 0 && !_bDone)
                {
                    var item = _queue.Take();
                    Trace.TraceInformation(String.Format("UpdateDevice: pid: {0} type {1}", item.Item2, item.Item3));
                    _deviceUpdate?.UpdateDevice(item.Item1, item.Item2, item.Item3);
                    Trace.TraceInformation("~UpdateDevice");
                }
                else
                {
                    _event.WaitOne();
                }
            }
        }
    }
}
