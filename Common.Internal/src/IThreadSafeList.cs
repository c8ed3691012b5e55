/*
 * Set-like collection of reference-type items offering add, remove, a count and an enumerable
 * view.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Common.Internal
{
    public interface IThreadSafeList<TClass> where TClass : class
    {
        void Add(TClass item);
        void Remove(TClass item);

        int Count { get; }

        IEnumerable<TClass> List { get; }
    }
}
