// Stand-in for Ixtelin.ActionService.FeedbackData (vendor client of the Ixtelin Central tray
// program, not in the repo): what a feedback report of an app carries besides the user's text.
using System.Collections.Generic;

namespace Ixtelin.ActionService
{
    public class FeedbackData
    {
        /// <summary>A folder of logs attached to a report, with the name shown for it.</summary>
        public class SupplementalItem
        {
            public SupplementalItem(string path, string name)
            {
                Path = path;
                Name = name;
            }

            public string Path { get; }

            public string Name { get; }
        }

        public bool IncludeLogs { get; set; }

        public string LogDirectory { get; set; }

        public List<SupplementalItem> SupplementalLogs { get; } = new List<SupplementalItem>();

        /// <summary>Free text sent with every report (the UI puts its version here).</summary>
        public string SupplementalData { get; set; }
    }
}
