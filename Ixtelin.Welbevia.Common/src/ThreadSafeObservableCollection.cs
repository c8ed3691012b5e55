/*
 * Raises collection-change notifications so that subscribers owned by a WPF dispatcher thread run
 * on that thread. OnCollectionChanged walks the invocation list one delegate at a time. A handler
 * whose target is a DispatcherObject without access from the calling thread is run through that
 * object's Dispatcher at DataBind priority. Every other handler is called directly on the raising
 * thread.
 */
using System.Collections.Specialized;
using System.Collections.ObjectModel;

using System.Windows.Threading;

namespace Ixtelin.Welbevia.Common
{
    public class ThreadSafeObservableCollection<T> : ObservableCollection<T>
    {
        public override event NotifyCollectionChangedEventHandler CollectionChanged;

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            using (BlockReentrancy())
            {
                var eventHandler = CollectionChanged;
                if (eventHandler == null)
                    return;

                // Handlers are invoked one by one rather than through the multicast delegate, so
                // each subscriber's thread can be checked; Dispatcher.Invoke waits for each
                // marshalled handler before the next runs.
                var delegates = eventHandler.GetInvocationList();
                // Walk through invocation list
                foreach (var d in delegates)
                {
                    var dispatcherObject = d.Target as DispatcherObject;
                    // If the subscriber is a DispatcherObject and different thread
                    if (dispatcherObject != null && dispatcherObject.CheckAccess() == false)
                    {
                        // Invoke handler in the target dispatcher's thread                        
                        dispatcherObject.Dispatcher.Invoke(DispatcherPriority.DataBind, d, this, e);
                    }
                    else  // Execute handler as is
                        ((NotifyCollectionChangedEventHandler)d)(this, e);
                }
            }
        }
    }
}
