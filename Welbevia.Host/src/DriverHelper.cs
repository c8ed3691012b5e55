/*
 * Extracts USB vendor and product ids from a device interface path by trying a fixed list of
 * layouts. Each parser requires the path to be longer than a sample template and checks literal
 * markers at fixed offsets, ignoring case. It then reads four hex digits at fixed positions
 * through StringToUshortHex. The bootloader parser instead returns constant ids.
 * GetIdFromDevicePath takes the first parser that succeeds, so their order decides which layout
 * claims a path.
 */
using System;
using Common.Host;
using System.Diagnostics;
using System.Globalization;

namespace Welbevia.Host
{
    public class DriverHelper
    {
        /// <summary>
        /// Vendor id that DebugServiceForm compares against to decide which device events to queue.
        /// </summary>
        public const UInt16 IXTELIN_VID = 0x1532;

        /// <summary>
        /// Parsers write vid before checking pid, so vid may already be changed when false is
        /// returned. A null path throws at the first Length check.
        /// </summary>
        public static bool GetIdFromDevicePath(string path, ref UInt16 vid, ref UInt16 pid)
        {
            bool bRV = false;

            // Order matters. "\\?\USB#VID_1532&PID_110D…" fails the hid and Bluetooth parsers and
            // is claimed by ParseDeviceBootloader, before ParseDeviceAudio would read it.
            if (ParseDeviceUSB(path, ref vid, ref pid))
                bRV = true;
            else if (ParseDeviceUSBSimple(path, ref vid, ref pid))
                bRV = true;
            else if (ParseDeviceBluetooth(path, ref vid, ref pid))
                bRV = true;
            else if (ParseDeviceBTLE(path, ref vid, ref pid))
                bRV = true;
            else if (ParseDeviceBootloader(path, ref vid, ref pid))
                bRV = true;
            else if (ParseDeviceUnknown(path, ref vid, ref pid))
                bRV = true;
            else if (ParseDeviceAudio(path, ref vid, ref pid))
                bRV = true;

            return bRV;
        }

        #region Ixtelin devices
        public static bool ParseDeviceUSB(string path, ref UInt16 vid, ref UInt16 pid)
        {
            // The template only sets a minimum length: the path must be longer than its 47
            // characters.
            string template = @"\\?\hid#vid_1532&pid_0116&mi_01&col01#7&1c1a20d";
            string value = path;
            if (value.Length <= template.Length)
                return false;

            if (!IsSubStringFoundAtThisLocation(value, @"\\?\hid#vid_", 0))
                return false;
            // "\\?\hid#vid_" is 12 characters, so the vendor digits are at 12–15, "&pid_" at 16–20
            // and the product digits at 21–24. For the template itself this yields vid 0x1532 and
            // pid 0x0116.
            var VID = value.Substring(12, 4);

            if (!IsSubStringFoundAtThisLocation(value, @"&pid_", 16))
                return false;
            var PID = value.Substring(21, 4);

            if (!StringToUshortHex(VID, ref vid))
                return false;
            if (!StringToUshortHex(PID, ref pid))
                return false;

            return true;
        }
        /// <summary>
        /// Same offsets as ParseDeviceUSB but a shorter 35-character template, so it also accepts
        /// paths of 36 to 47 characters.
        /// </summary>
        public static bool ParseDeviceUSBSimple(string path, ref UInt16 vid, ref UInt16 pid)
        {
            string template = @"\\?\hid#vid_1532&pid_0900#6&7ec57dd";
            string value = path;
            if (value.Length <= template.Length)
                return false;

            if (!IsSubStringFoundAtThisLocation(value, @"\\?\hid#vid_", 0))
                return false;
            var VID = value.Substring(12, 4);

            if (!IsSubStringFoundAtThisLocation(value, @"&pid_", 16))
                return false;
            var PID = value.Substring(21, 4);

            if (!StringToUshortHex(VID, ref vid))
                return false;
            if (!StringToUshortHex(PID, ref pid))
                return false;

            return true;
        }
        public static bool ParseDeviceBluetooth(string path, ref UInt16 vid, ref UInt16 pid)
        {
            // Device instance path:  HID\{00001124-0000-1000-8000-00805F9B34FB}_VID&00021532_PID&0014\8&327038EB&0&0000
            string template = @"\\?\hid#{00001124-0000-1000-8000-00805f9b34fb}_vid&00021532_pid&0014&col02#8&327038eb";
            string value = path;
            if (value.Length <= template.Length)
                return false;

            if (!IsSubStringFoundAtThisLocation(value, @"\\?\hid#{", 0))
                return false;

            // After "\\?\hid#{" (9 characters), a 36-character GUID and "}", the marker starts at
            // 46. Of the eight vid digits after "_vid&", only the last four (55–58) are read;
            // "_pid&" follows at 59 and the pid at 64–67.
            if (!IsSubStringFoundAtThisLocation(value, @"_vid", 46))
                return false;
            var VID = value.Substring(55, 4);

            if (!IsSubStringFoundAtThisLocation(value, @"_pid&", 59))
                return false;
            var PID = value.Substring(64, 4);

            if (!StringToUshortHex(VID, ref vid))
                return false;
            if (!StringToUshortHex(PID, ref pid))
                return false;

            return true;
        }
        public static bool ParseDeviceBTLE(string path, ref UInt16 vid, ref UInt16 pid)
        {
            // Device instance path:  HID\{00001812-0000-1000-8000-00805F9B34FB}_DEV_VID&021532_PID&0206_REV&0001_c4487a55cedc&COL01\9&1037F300&0&0000
            string template = @"\\?\hid#{00001812-0000-1000-8000-00805f9b34fb}_dev_vid&021532_pid&0206_rev&0001_c4487a55cedc&col01#9&1037f300&0&0000#";
            string value = path;
            if (value.Length <= template.Length)
                return false;

            if (!IsSubStringFoundAtThisLocation(value, @"\\?\hid#{", 0))
                return false;
            // Same GUID prefix. "_dev_vid&" spans 46–54, two digits are skipped, and the vid is
            // read at 57–60, with "_pid&" at 61 and the pid at 66–69.
            if (!IsSubStringFoundAtThisLocation(value, @"_dev_vid&", 46))
                return false;
            var VID = value.Substring(57, 4);

            if (!IsSubStringFoundAtThisLocation(value, @"_pid&", 61))
                return false;
            var PID = value.Substring(66, 4);

            if (!StringToUshortHex(VID, ref vid))
                return false;
            if (!StringToUshortHex(PID, ref pid))
                return false;

            return true;
        }
        public static bool ParseDeviceBootloader(string path, ref UInt16 vid, ref UInt16 pid)
        {
            /* Returning fixed VID/PID values here from Ixtelin Bootloader devices*/
            string template = @"USB\VID_1532&PID_110D";
            string value = path;
            if (value.Length <= template.Length)
                return false;

            // Accepts the backslash form at the very start, or the '#' form after any four leading
            // characters.
            if (!IsSubStringFoundAtThisLocation(value, template, 0))
            {
                template = @"USB#VID_1532&PID_110D";
                if (!IsSubStringFoundAtThisLocation(value, template, 4))
                    return false;
            }
            // The ids are fixed, not read from the path.
            vid = 0x1532;
            pid = 0x110D;

            return true;
        }
        public static bool ParseDeviceUnknown(string path, ref UInt16 vid, ref UInt16 pid)
        {
            string template = @"USB\VID_1532&PID_011D";
            string value = path;
            if (value.Length <= template.Length)
                return false;

            // "USB\VID_" is 8 characters: vid at 8–11, "&PID_" at 12–16, pid at 17–20.
            if (!IsSubStringFoundAtThisLocation(value, @"USB\VID_", 0))
                return false;
            var VID = value.Substring(8, 4);

            if (!IsSubStringFoundAtThisLocation(value, @"&PID_", 12))
                return false;
            var PID = value.Substring(17, 4);

            if (!StringToUshortHex(VID, ref vid))
                return false;
            if (!StringToUshortHex(PID, ref pid))
                return false;

            return true;
        }
        public static bool ParseDeviceAudio(string path, ref UInt16 vid, ref UInt16 pid)
        {
            string template = @"\\?\USB#VID_1532&PID_0510#00000000#";
            string value = path;
            if (value.Length <= template.Length)
                return false;

            // Same offsets as ParseDeviceUSB, with "USB#" in place of "hid#".
            if (!IsSubStringFoundAtThisLocation(value, @"\\?\USB#VID_", 0))
                return false;

            var VID = value.Substring(12, 4);

            if (!IsSubStringFoundAtThisLocation(value, @"&PID_", 16))
                return false;

            var PID = value.Substring(21, 4);

            if (!StringToUshortHex(VID, ref vid))
                return false;
            if (!StringToUshortHex(PID, ref pid))
                return false;

            return true;
        }
        #endregion


        /// <summary>
        /// Lowercases both strings and tests only the first occurrence. A marker that also appears
        /// earlier in the path fails even when present at the given index, and an absent marker
        /// (-1) never matches.
        /// </summary>
        public static bool IsSubStringFoundAtThisLocation(string baseSubstring, string subString, int index)
        {
            // Just prefer lowercase letters
            baseSubstring = baseSubstring.ToLower();
            subString = subString.ToLower();
            if (baseSubstring.IndexOf(subString) != index)
                return false;
            return true;
        }

        public static bool StringToUshortHex(string value, ref UInt16 result)
        {
            UInt16 num = 0;
            // Accepts hex digits only, with no "0x" prefix, and four digits always fit a UInt16.
            // On failure, result is left unchanged.
            if (!UInt16.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out num))
            {
                Trace.TraceError("StringToUshortHex: Failed to convert {0}", value);
                return false;
            }

            result = num;
            return true;
        }
    }
}
