// Stand-in for AForge.Video.DirectShow.FilterInfo (AForge.NET, not served by the registry): one
// capture device, by display name and moniker string.
using System;

namespace AForge.Video.DirectShow
{
    public class FilterInfo : IComparable
    {
        public FilterInfo(string name, string monikerString)
        {
            Name = name;
            MonikerString = monikerString;
        }

        public string Name { get; private set; }

        public string MonikerString { get; private set; }

        public int CompareTo(object value)
        {
            FilterInfo other = value as FilterInfo;
            if (other == null)
                return 1;
            return string.Compare(Name, other.Name, StringComparison.Ordinal);
        }
    }
}
