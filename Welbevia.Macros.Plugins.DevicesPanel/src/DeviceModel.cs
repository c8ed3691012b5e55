/*
 * Immutable record of a device's product number, edition number and display name, fixed by the
 * constructor.
 */
namespace Welbevia.Macros.Plugins.DevicesPanel
{
    class DeviceModel
    {
        public DeviceModel(int pid, int editionId, string name)
        {
            Pid = pid;
            EditionId = editionId;
            Name = name;
        }

        public int Pid { get; }
        public int EditionId { get; }
        public string Name { get; }
    }
}
