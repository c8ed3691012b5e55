/*
 * Keeps a locked list of operations looked up by Id, holding at most one entry per Id when entries
 * come in through Add.
 */
namespace Common.OnBoardMemLib
{
    using System.Collections.Generic;

    public class OnBoardMemOperations
    {
        object _lock = new object();
        List<OnBoardMemOperation> _operations = new List<OnBoardMemOperation>();

        public void Add(OnBoardMemOperation operation)
        {
            lock(_lock)
            {
                // Drops the existing entry with the same Id before appending, so the new operation
                // replaces it; the break matters because changing the list inside foreach makes
                // the next iteration throw.
                foreach(var item in _operations)
                {
                    if(item.Id == operation.Id)
                    {
                        _operations.Remove(item);
                        break;
                    }
                }

                _operations.Add(operation);
            }
        }

        /// <summary>
        /// Returns the first operation with this Id, or null when none is stored.
        /// </summary>
        public OnBoardMemOperation GetFirst(int id)
        {
            lock(_lock)
            {
                foreach(var item in _operations)
                {
                    if(item.Id == id)
                    {
                        return item;
                    }
                }

                return null;
            }
        }

        public void Remove(int id)
        {
            lock(_lock)
            {
                foreach(var item in _operations)
                {
                    if(item.Id == id)
                    {
                        _operations.Remove(item);
                        break;
                    }
                }
            }
        }
    }
}
