/*
 * Static helpers for lighting-effect names and for the device flags of a linked game. GetNewName
 * and GetNewCopiedName each count an index up from 1 and call IsDuplicatedName until a candidate
 * is unused. IsDuplicatedName loads the light packs through a new LightingEffectsClient on every
 * check. AssignDeviceIcon reads a GameSignature's linked product IDs, matches them against the
 * plugged devices in the application settings, and sets device-kind flags on that same
 * GameSignature. It also uses IsChromaInstalled to decide IsChromaModule.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Contract.LightingEffectsLib;
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.LinkedGamesModel
{
    public static class ChromaUtilityHelper
    {
        /// <summary>
        /// Function to Get New Profile Name
        /// </summary>
        /// <returns></returns>
        public static string GetNewName()
        {
            // Starts at 1, so the first candidate is "Chroma Effect 1"; if "Chroma Effect 1" and
            // "Chroma Effect 2" exist, the third pass returns "Chroma Effect 3".
            int currentIndex = 1;
            // The loop has no bound: it exits only when a candidate is not already taken.
            while (true)
            {
                string newName = string.Format("Chroma Effect {0}", currentIndex);

                if (!IsDuplicatedName(newName))
                {
                    return newName;
                }

                currentIndex++;
            }
        }

        /// <summary>
        /// Check if Chroma is installed
        /// </summary>
        public static bool IsChromaInstalled
        {
            get
            {
                // Both sides are lowered before comparing, so a module name that differs only in
                // case still counts as installed.
                return ApplicationSetting.GetApplicationSettingInstance().OptionalInstalledModules.Any(x => x.Name.ToLower().Equals(Constants.IXTELIN_CHROMA_MODULE.ToLower()));
            }
        }

        /// <summary>
        /// Function to Get New Copied Profile Name 
        /// </summary>
        /// <param name="targetName"></param>
        /// <returns></returns>
        public static string GetNewCopiedName(string targetName)
        {
            // Example: for "Wave" with "Wave (1)" already present, the result is "Wave (2)"; the
            // index restarts at 1 on every call and ignores any number already inside targetName.
            int currentIndex = 1;
            while (true)
            {
                string newName = string.Format("{0} ({1})", targetName, currentIndex);

                if (!IsDuplicatedName(newName))
                {
                    return newName;
                }

                currentIndex++;
            }
        }

        /// <summary>
        /// Check if there is a duplicated name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private static bool IsDuplicatedName(string name)
        {
            // Every check loads the full light-pack list synchronously, and == on strings is an
            // ordinal, case-sensitive match, so "wave" and "Wave" are different names here.
            var s = new LightingEffectsClient().LoadLightPacsSync().FirstOrDefault(p => p.Name == name);
            return s != null;
        }

        /// <summary>
        /// Flags are only ever set to true in this method; a flag already true on gameSigInfo is
        /// not cleared here.
        /// </summary>
        public static void AssignDeviceIcon(Model.GameSignature gameSigInfo)
        {
            if (gameSigInfo.GameSignatureInfo.LinkedDevices != null)
            {
                if (gameSigInfo.GameSignatureInfo.LinkedDevices.Count > 0)
                {
                    List<Contract.Common.Device> devicesInList = new List<Contract.Common.Device>();

                    foreach (var device in gameSigInfo.GameSignatureInfo.LinkedDevices)
                    {
                        // LinkedDevices holds product IDs; an ID with no matching plugged device
                        // adds null, which the later steps filter out, so an unplugged device sets
                        // no flag.
                        devicesInList.Add(ApplicationSetting.GetApplicationSettingInstance().PlugedDevices.FirstOrDefault(d => d.Product_ID == device));
                    }

                    // Distinct means two linked devices of the same type set their flag once; any
                    // type without a case below, including 2, sets nothing in the switch.
                    var uniqueDeviceTypes = devicesInList.Where(t => t != null).Select(t => t.Type).Distinct();

                    if (uniqueDeviceTypes.Count() > 0)
                    {
                        foreach (var deviceType in uniqueDeviceTypes)
                        {
                            switch (deviceType)
                            {
                                case 1:
                                    gameSigInfo.IsMouse = true;
                                    break;
                                case 3:
                                    gameSigInfo.IsAudio = true;
                                    break;
                                case 4:
                                    gameSigInfo.IsKeyPad = true;
                                    break;
                                case 5:
                                    gameSigInfo.IsMousePad = true;
                                    break;
                                case 6:
                                    gameSigInfo.IsGameController = true;
                                    break;
                                case 7:
                                    gameSigInfo.IsChroma = true;
                                    break;
                                case 11:
                                    gameSigInfo.IsMousePlusMat = true;
                                    break;
                            }
                        }
                    }

                    // Type 2 devices are split further: a device instance in remap category type 8
                    // marks IsSystem, and every other type 2 device marks IsKeyBoard.
                    foreach (var device in devicesInList.Where(d => d != null && d.Type == 2u))
                    {
                        Ixtelin.Welbevia.Common.DeviceInstance instance = Common.DeviceHelper.GetDeviceInstance(device);
                        if (instance.IsRemapCategory && instance.RemapCategoryType == 8) // for system 
                        {
                            gameSigInfo.IsSystem = true;
                        }
                        else
                        {
                            gameSigInfo.IsKeyBoard = true;
                        }
                    }
                }
            }
            // This runs outside the LinkedDevices checks, so a game with no linked devices still
            // gets IsChromaModule when its light pack Guid is non-empty and the module is
            // installed.
            if (gameSigInfo.GameSignatureInfo.LinkedLightPack != Guid.Empty && IsChromaInstalled)
            {
                gameSigInfo.IsChromaModule = true;
            }
        }
    }
}
