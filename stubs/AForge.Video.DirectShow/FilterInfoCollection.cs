// Stand-in for AForge.Video.DirectShow.FilterInfoCollection (AForge.NET, not served by the
// registry). DirectShow's system device enumerator does not exist on this host, so the devices
// are the ones the OS lists itself: Video4Linux capture devices (/sys/class/video4linux) for
// VideoInputDevice; other categories have no OS list here and come out empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace AForge.Video.DirectShow
{
    public class FilterInfoCollection : CollectionBase
    {
        private const string Video4LinuxClass = "/sys/class/video4linux";

        public FilterInfoCollection(Guid category)
        {
            if (category == FilterCategory.VideoInputDevice)
            {
                foreach (FilterInfo info in VideoInputDevices(Video4LinuxClass))
                    InnerList.Add(info);
                InnerList.Sort();
            }
        }

        /// <summary>
        /// Every videoN node under the class folder, named by its "name" file (or the node name);
        /// the moniker is the device file.
        /// </summary>
        internal static IEnumerable<FilterInfo> VideoInputDevices(string classFolder)
        {
            List<FilterInfo> devices = new List<FilterInfo>();
            if (!Directory.Exists(classFolder))
                return devices;
            foreach (string node in Directory.GetFileSystemEntries(classFolder, "video*"))
            {
                string nodeName = Path.GetFileName(node);
                string name = nodeName;
                string nameFile = Path.Combine(node, "name");
                try
                {
                    if (File.Exists(nameFile))
                    {
                        string text = File.ReadAllText(nameFile).Trim();
                        if (text.Length > 0)
                            name = text;
                    }
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
                devices.Add(new FilterInfo(name, "/dev/" + nodeName));
            }
            return devices;
        }
    }
}
