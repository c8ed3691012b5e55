/*
 * Records where each device sits by mapping a Device key to a DevPos. Both AddLayout overloads
 * build a fresh DevPos and store it under the device: one sets zero angle and offsets, the other
 * takes them as arguments. Equality and hashing look only at the X, Y and Z of each entry, so
 * layouts that differ only in angle or offsets count as equal.
 */
using System;
using System.Runtime.Serialization;
using Contract.Common;

namespace Contract.LightingEffectsLib
{
    [Serializable]
    [DataContract]
    public class DeviceLayout : ICloneable
    {
        public DeviceLayout()
        {
            DevPositions = new SerializableDictionary<Device, DevPos>();
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        public DeviceLayout Clone()
        {
            return this.Copy();
        }

        [DataMember(Order = 1)]
        public SerializableDictionary<Device, DevPos> DevPositions { get; set; }

        public void AddLayout(Device device, int x, int y, int z)
        {
            var tempPos = new DevPos();
            tempPos.X = x;
            tempPos.Y = y;
            tempPos.Z = z;
            tempPos.AlignmentOffsetX = 0;
            tempPos.AlignmentOffsetY = 0;
            tempPos.Angle = 0;

            // Assigning through the indexer rather than Add keeps one position per device, so
            // adding a device again replaces its earlier position.
            DevPositions[device] = tempPos;
        }

        public void AddLayout(Device device, int x, int y, int z, uint angle, ulong aligmentOffsetx,
            ulong alignmentOffsety)
        {
            var tempPos = new DevPos();
            tempPos.X = x;
            tempPos.Y = y;
            tempPos.Z = z;
            tempPos.AlignmentOffsetX = aligmentOffsetx;
            tempPos.AlignmentOffsetY = alignmentOffsety;
            tempPos.Angle = angle;

            DevPositions[device] = tempPos;
        }

        public override bool Equals(object obj)
        {
            var target = obj as DeviceLayout;
            if (target == null)
            {
                return false;
            }
            // Equal counts, together with every key here being found in target, mean both hold the
            // same device set, so no reverse check is needed.
            if (target.DevPositions.Count != DevPositions.Count)
            {
                return false;
            }

            foreach (var dev in DevPositions)
            {
                if (!target.DevPositions.ContainsKey(dev.Key))
                {
                    return false;
                }

                var tdev = target.DevPositions[dev.Key];

                // Angle and the alignment offsets are not compared.
                if (tdev.X != dev.Value.X ||
                    tdev.Y != dev.Value.Y ||
                    tdev.Z != dev.Value.Z)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Combines the X, Y and Z of every device regardless of order, matching Equals.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = DevPositions.Count;
                foreach (var dev in DevPositions)
                {
                    // Example: one device at X=1, Y=2, Z=3 gives 397 ^ 2 = 399, then 399*397 =
                    // 158403, then 158403 ^ 3 = 158400, plus the starting count 1 gives 158401.
                    // Summing the per-entry terms makes the result independent of dictionary
                    // order.
                    hash += ((dev.Value.X.GetHashCode() * 397) ^ dev.Value.Y.GetHashCode()) * 397 ^
                            dev.Value.Z.GetHashCode();
                }
                return hash;
            }
        }
    }
}
