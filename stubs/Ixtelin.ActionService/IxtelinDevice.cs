// Stand-in for Ixtelin.ActionService.IxtelinDevice (vendor client library of the Ixtelin central
// service, not in the repo): a device as the update client knows it, by vendor, product and edition.
namespace Ixtelin.ActionService
{
    public class IxtelinDevice
    {
        public IxtelinDevice(uint pid, byte edition, uint vid)
        {
            Pid = pid;
            Edition = edition;
            Vid = vid;
            DeviceName = string.Format("{0:X4}:{1:X4}.{2}", vid, pid, edition);
        }

        /// <summary>
        /// A device as an app lists it for feedback: with its display name (null or empty keeps
        /// the ids as text) and an optional image.
        /// </summary>
        public IxtelinDevice(uint pid, byte edition, uint vid, string name, byte[] image)
            : this(pid, edition, vid)
        {
            if (!string.IsNullOrEmpty(name))
                DeviceName = name;
            Image = image;
        }

        public byte[] Image { get; }

        public uint Pid { get; }

        public byte Edition { get; }

        public uint Vid { get; }

        /// <summary>
        /// No name travels with a registration here, so it is the ids as text ("1532:0233.0").
        /// </summary>
        public string DeviceName { get; }
    }
}
