/*
 * Identifies a hub client only by its connection id. Equality, the hash code and the string form
 * all derive from ConnectionId, so two instances with the same id count as one key in a set or
 * dictionary.
 */
using System;

namespace Common.Internal
{
    public abstract class HubClient : IEquatable<HubClient>
    {
        public string ConnectionId { get; set; }

        public HubClient(string connectionid)
        {
            ConnectionId = connectionid;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // This is a fixed offset plus the id's hash, and it requires ConnectionId to be
                // non-null.
                return (19 * 87) + ConnectionId.GetHashCode();
            }
        }

        public override bool Equals(object obj)
        {
            var o = obj as HubClient;
            if (o == null)
                return false;
            return Equals(o);
        }

        public bool Equals(HubClient other)
        {
            if (other == null)
                return false;

            // String == is an ordinal, case-sensitive comparison.
            return ConnectionId == other.ConnectionId;
        }

        public override string ToString()
        {
            return ConnectionId;
        }
    }
}
