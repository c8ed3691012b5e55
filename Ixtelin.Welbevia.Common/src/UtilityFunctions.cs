using Contract.Common;
using Contract.MacroLib;
using Contract.MappingsLib;
using Microsoft.Win32;
using Newtonsoft.Json;
using Ixtelin.Welbevia.Logging;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Keys = System.Windows.Forms.Keys;
using Path = System.IO.Path;

namespace Ixtelin.Welbevia.Common
{
  /// <summary>
  /// Common utility methods used by many UI elements.
  /// </summary>
  public static class UtilityFunctions
  {
    /// <summary>
    /// One shared converter turns the hex strings used by SetButtonAssignmentColor and the
    /// key-style methods into brushes. Being static, it is created once and reused by every call.
    /// </summary>
    private static BrushConverter converter = new BrushConverter();
    /// <summary>
    /// Five colors in "#RRGGBB" form, read by position; reordering or removing an entry changes
    /// which color any index refers to.
    /// </summary>
    public static List<string> onBoardMemSlotColors = new List<string>() { "#FF0000", "#00FF00", "#0041E6", "#00FFFF", "#FF7FFF" };
    /// <summary>
    /// Public, mutable and static, so every caller in the process sees and changes the same list; a
    /// List keeps duplicates and insertion order.
    /// </summary>
    public static List<string> profileNamesForErrorMsg = new List<string>();
    /// <summary>
    /// A HashSet, so adding an int that is already present leaves the set unchanged and returns
    /// false.
    /// </summary>
    public static HashSet<int> OBMErrorsInfoList = new HashSet<int>();
    /// <summary>
    /// Shared list of profile Guids; unlike the set above it keeps duplicates, so removing an id
    /// clears only its first occurrence.
    /// </summary>
    public static List<Guid> OBMProcessingProfilesIds = new List<Guid>();

    /// <summary>
    /// Maps upper-case category names to integer ids. Lookups use the default ordinal,
    /// case-sensitive comparer, so "Mouse" is not found while "MOUSE" gives 1. The ids are not
    /// contiguous: 10 and 12 to 20 are absent, and "MOUSE+MAT" (11) comes last. Entries 21 to 23
    /// must stay equal to the PluginTypeEnum members so that casts between the two line up.
    /// </summary>
    public static Dictionary<string, int> pluginListDictionary = new Dictionary<string, int>()
    {
      { "SYNAPSE", 0 },
      { "MOUSE", 1 },
      { "KEYBOARD", 2 },
      { "AUDIO", 3 },
      { "KEYPAD", 4 },
      { "MOUSEMAT", 5 },
      { "SETTING", 6 },
      { "CHROMA HDK", 7 },
      { "SYSTEM", 8 },
      { "ACCESSORY", 9 },
      { "MODULE", 21 },
      { "CUSTOM", 22 },
      { "COMPATIBLE DEVICES", 23 },
      { "PROFILES", 24 },
      { "MOUSE+MAT", 11 }
    };

    /// <summary>
    /// Kinds of tiles that are not devices, by their value in pluginListDictionary: installed
    /// software modules (MODULE), the online-service links (CUSTOM) and the compatible-devices link
    /// (COMPATIBLE DEVICES).
    /// </summary>
    public enum PluginTypeEnum
    {
      /// <summary>
      /// Casting a dictionary value such as 22 to this enum yields ONLINE_SERVICES, so these
      /// numbers must stay in step with pluginListDictionary.
      /// </summary>
      SOFTWARE_SETTINGS = 21,
      ONLINE_SERVICES = 22,
      BRISARIA_LINKS = 23,
    }

    /// <summary>
    /// Named product id numbers. The order carries no meaning, and casting a Product_ID that is not
    /// listed gives an unnamed enum value rather than an error.
    /// </summary>
    public enum DeviceID
    {
      BlackWidowChroma = 515,
      BlackWidowChromaV2 = 545,
      BlackWidowUltimate = 532,
      BlackWidowXChroma = 534,
      DeathAdderChroma = 67,
      Mamba = 68,
      MambaTE = 70,
      NagaEpicChroma = 62,
      Sophia = 96,
      Jill = 89,
      JillWireless = 90,
      AtherisBLE = 97,
      Atheris = 98,
      Firefly = 3072,
      ChromaBox = 3849,
      Gabbie = 99,
      Diva = 106,
      Natalie = 3844,
      Lucy = 3848,
      Piper = 100,
      GunMetal = 129,
      MercuryWhite = 128,
      Nadia = 103,
      MiaWired = 105,
      MatWithMiaWireless = 104,
      AbyssusElite = 107,
      ChloeRefresh = 108,
      DA6400 = 110
    }

        /// <summary>
        /// No explicit values, so the members are numbered 0 to 6 in declaration order (Breathing
        /// 0, AudioMeter 6). Inserting a member shifts every later number and changes the meaning
        /// of any stored integer.
        /// </summary>
        public enum LightingEffects
    {
      Breathing,
      Reactive,
      SpectrumCycling,
      Static,
      Wave,
      None,
      AudioMeter
    }

        #region event

        /// <summary>
        /// These events are static, so each subscriber stays referenced for the life of the process
        /// until it unsubscribes. Each one is raised only through its matching Raise method below.
        /// </summary>
        public static event EventHandler runAnimationForDpiStages;

    public static event EventHandler runAnimationForDpi;

    public static event EventHandler OpenResetWindow;
        // Theme changing event
        public static event Action<SynapseUiTheme> ThemeChange;

    public static event Action LanguageChange;

    public static event Action MacroDataLoaded;
    
        #endregion event

        #region values

        /// <summary>
        /// Refreshed from UserNavigationHistory.GetInstance() at the start of each navigation
        /// method, so it always points at the singleton the last call used.
        /// </summary>
        private static UserNavigationHistory objUserNavigationHistory;

    /// <summary>
    /// Null until GetAdvancedPresetColors first loads PresetColors.xml. AddtoColorCollection and
    /// RemoveAdvancedColorFromFile use it directly and expect it to be loaded.
    /// </summary>
    private static ObservableCollection<Color> userDefinedChromaStudioColors;

    /// <summary>
    /// Null until GetBasicPresetColors first loads QuickPresetColors.xml. SaveBasicColortoFile,
    /// RemoveColorFromFile and AddtoColorCollection expect it to be loaded.
    /// </summary>
    private static ObservableCollection<Color> userDefinedBasicColors;


        #endregion values
      
        #region Public methods
        /// <summary>
        /// Makes the first character of the input string uppercase and others lowercase.
        /// </summary>
        /// <param name="input">Input string.</param>
        /// <returns></returns>
        public static string FirstCharToUpper(this string input)
    {
      // Null or empty input is returned unchanged. Otherwise the whole string is lower-cased and
      // then only the first character is upper-cased with the current culture, so "hELLO wORLD"
      // becomes "Hello world".
      if (!string.IsNullOrEmpty(input))
      {
        input = input.ToLower();
        return input.First().ToString().ToUpper() + input.Substring(1);
      }
      else
        return input;
    }

    /// <summary>
    /// Undoes AddDeviceResources. It resolves the same product id, confirms that the resources
    /// assembly exists and reloads the string dictionary for the current language only to learn its
    /// keys. It then deletes those keys from the language dictionary and drops the merged
    /// dictionary with the same Source.
    /// </summary>
    public static void RemoveDeviceResources(Device device)
    {
      uint productId = device.Product_ID;
      // A nonzero ParentId replaces Product_ID in every folder, file name and pack URI below, so a
      // child device uses its parent's resources assembly.
      if (DeviceHelper.GetDeviceInstance(device).ParentId != 0)
      {
        productId = DeviceHelper.GetDeviceInstance(device).ParentId;
      }
      // Built relative to the base directory, two levels up. For example, product id 67 and
      // edition 2 give "..\..\Ixtelin.67_2.UI".
      string resourcesFolder = UtilityFunctions.GetBaseDirectoryPath() + @"..\..\Ixtelin." + productId + "_" + device.Edition_ID + ".UI";
      // A device without a UI folder has no resources to remove.
      bool blnResourcesFound = Directory.Exists(resourcesFolder) && Directory.GetFiles(resourcesFolder, "Ixtelin.Welbevia_" + productId + "_" + device.Edition_ID + ".Resources.dll").Any();
      // Both the folder and the assembly must exist; otherwise the method does nothing and neither
      // dictionary nor application resources change.
      if (blnResourcesFound)
      {
        string selectedLanguage = string.Empty;
        // An empty stored culture falls back to the operating system's UI culture name, for
        // example "de-DE". That name picks the StringResources.<culture>.xaml file.
        if (string.IsNullOrEmpty(ApplicationSetting._instance.CurrentCulture))
        {
          selectedLanguage = System.Globalization.CultureInfo.CurrentUICulture.Name;
        }
        else
        {
          selectedLanguage = ApplicationSetting._instance.CurrentCulture;
        }
        var resSource = new ResourceDictionary();
        // Setting Source loads the XAML from the referenced assembly; if that culture file is not
        // in the assembly the load throws, and nothing here catches it.
        resSource.Source = new Uri("pack://application:,,,/Ixtelin.Welbevia_" + productId + "_" + device.Edition_ID + ".Resources;component/Strings/StringResources." + selectedLanguage + ".xaml", UriKind.Absolute);

        // Only the keys are used here. Each key and value is turned into a string, so non-string
        // resources are keyed by their ToString text.
        foreach (var res in resSource.Cast<DictionaryEntry>().ToDictionary(r => r.Key.ToString(), r => r.Value.ToString()))
        {
          string value;
          // Only the exact name "en-US" selects EnglishDictionary; every other culture, "en-GB"
          // included, goes to OthersDictionary.
          if (selectedLanguage != "en-US")
          {
            ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.TryRemove(res.Key, out value);
          }
          else
          {
            ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.TryRemove(res.Key, out value);
          }
        }

        // Matches by Uri equality on Source, so only a merged dictionary loaded from this exact
        // language URI is removed.
        var mergedItem = Application.Current.Resources.MergedDictionaries.Where(p => p.Source == resSource.Source).FirstOrDefault();
        if (mergedItem != null)
        {
          Application.Current.Resources.MergedDictionaries.Remove(mergedItem);
        }        
      }
    }


    /// <summary>
    /// Loads, or replaces, the string dictionary of a device for the current language. It removes
    /// any merged dictionary of that device in any language, copies each string into the matching
    /// language dictionary with overwrite semantics, and merges the newly loaded dictionary into
    /// application resources.
    /// </summary>
    public static void AddDeviceResources(Device device)
    {
      // The logged path uses Product_ID directly, so for a child device it can differ from the
      // parent-based folder actually checked below.
      RzLogger.WriteLine("AddDeviceResources:" + GetBaseDirectoryPath() + @"..\..\Ixtelin." + device.Product_ID + "_" + device.Edition_ID+ ".UI");
      uint productId = device.Product_ID;
      if (DeviceHelper.GetDeviceInstance(device).ParentId != 0)
      {
        productId = DeviceHelper.GetDeviceInstance(device).ParentId;
      }
      string resourcesFolder = GetBaseDirectoryPath() + @"..\..\Ixtelin." + productId + "_" + device.Edition_ID + ".UI";
      bool blnResourcesFound = Directory.Exists(resourcesFolder) && Directory.GetFiles(resourcesFolder, "Ixtelin.Welbevia_" + productId + "_" + device.Edition_ID + ".Resources.dll").Any();
      if (blnResourcesFound)
      {
        string selectedLanguage = string.Empty;
        if (string.IsNullOrEmpty(ApplicationSetting._instance.CurrentCulture))
        {
          selectedLanguage = System.Globalization.CultureInfo.CurrentUICulture.Name;
        }
        else
        {
          selectedLanguage = ApplicationSetting._instance.CurrentCulture;
        }
        string resourcepath = "pack://application:,,,/Ixtelin.Welbevia_" + productId + "_" + device.Edition_ID + ".Resources;component/Strings/StringResources." + selectedLanguage + ".xaml";

        // The match uses the URI prefix without the culture, so a dictionary merged earlier for
        // another language of the same device is found too. This lets a language switch replace
        // it.
        var item = Application.Current.Resources.MergedDictionaries.Where(p => p.Source.AbsoluteUri.ToString().Contains("pack://application:,,,/Ixtelin.Welbevia_" + productId + "_" + device.Edition_ID + ".Resources;component/Strings/StringResources.")).FirstOrDefault();
        if (item != null)
        {
          if (Application.Current.Resources.MergedDictionaries.Contains(item))
          {
            Application.Current.Resources.MergedDictionaries.Remove(item);
          }
        }

        var resSource = new ResourceDictionary();
        resSource.Source = new Uri(resourcepath, UriKind.Absolute);
        // The strings are read from the freshly loaded dictionary, before it is merged, so the
        // language dictionaries and application resources hold the same values.
        foreach (var res in resSource.Cast<DictionaryEntry>().ToDictionary(r => r.Key.ToString(), r => r.Value.ToString()))
        {
          string value;
          if (selectedLanguage != "en-US")
          {
            // A ConcurrentDictionary TryAdd fails when the key already exists, so the TryRemove
            // first makes the new value win. For example, an old "Save" entry is dropped and the
            // new text is added.
            ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.TryRemove(res.Key, out value);
            ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.TryAdd(res.Key, res.Value);
          }
          else
          {
            ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.TryRemove(res.Key, out value);
            ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.TryAdd(res.Key, res.Value);
          }
        }

        // Adding the dictionary last makes its keys visible to DynamicResource lookups only after
        // the language dictionaries are already filled.
        if (!Application.Current.Resources.MergedDictionaries.Contains(resSource))        
        {
          Application.Current.Resources.MergedDictionaries.Add(resSource);
        }

      }
    }

    /// <summary>
    /// Same load-and-replace sequence as AddDeviceResources, keyed by module.Name. The folder is
    /// "..\..\Ixtelin.Welbevia.&lt;Name&gt;" and the assembly is
    /// "Ixtelin.Welbevia.&lt;Name&gt;.Resources.dll". There is no Directory.Exists check here, so a
    /// missing folder makes Directory.GetFiles throw DirectoryNotFoundException, which the catch
    /// below logs.
    /// </summary>
    public static void AddModuleResources(Module module)
    {
      try
      {
        if (Directory.GetFiles(UtilityFunctions.GetBaseDirectoryPath() + @"..\..\Ixtelin.Welbevia." + module.Name, "Ixtelin.Welbevia." + module.Name + ".Resources.dll").Any())
        {
          string selectedLanguage = string.Empty;
          if (string.IsNullOrEmpty(ApplicationSetting._instance.CurrentCulture))
          {
            selectedLanguage = System.Globalization.CultureInfo.CurrentUICulture.Name;
          }
          else
          {
            selectedLanguage = ApplicationSetting._instance.CurrentCulture;
          }

          string resourcepath = @"pack://application:,,,/Ixtelin.Welbevia." + module.Name + ".Resources;component/Strings/StringResources." + selectedLanguage + ".xaml";
          // Finds a dictionary of this module in any language by URI prefix, so switching culture
          // replaces the earlier dictionary instead of stacking a second one.
          var item = Application.Current.Resources.MergedDictionaries.Where(p => p.Source.AbsoluteUri.ToString().Contains(@"pack://application:,,,/Ixtelin.Welbevia." + module.Name + ".Resources;component/Strings/StringResources.")).FirstOrDefault();
          if (item != null && Application.Current.Resources.MergedDictionaries.Contains(item))
          {
            Application.Current.Resources.MergedDictionaries.Remove(item);
          }

          var resSource = new ResourceDictionary();
          resSource.Source = new Uri(resourcepath, UriKind.Absolute);
          // Each key is removed and then added again, so values from the newly loaded culture
          // overwrite earlier ones in the language dictionary.
          foreach (var res in resSource.Cast<DictionaryEntry>().ToDictionary(r => r.Key.ToString(), r => r.Value.ToString()))
          {
            string value;
            if (selectedLanguage != "en-US")
            {
              ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.TryRemove(res.Key, out value);
              ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.TryAdd(res.Key, res.Value);
            }
            else
            {
              ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.TryRemove(res.Key, out value);
              ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.TryAdd(res.Key, res.Value);
            }
          }
          if (!Application.Current.Resources.MergedDictionaries.Contains(resSource))
          {
            Application.Current.Resources.MergedDictionaries.Add(resSource);
          }
        }
      }
      catch (Exception ex)
      {
        // Any exception, such as a missing folder or a culture file absent from the assembly, is
        // only logged. Steps already done stay done, for example an old dictionary that was
        // already removed.
        RzLogger.WriteLine("Error wile AddModuleResources:" + ex.ToString());
      }
    }

        /// <summary>
        /// Raise the OpenResetWindow event
        /// </summary>
    public static void RaiseOpenResetWindowEvent()
    {
      // The handler is copied into a local first, so an unsubscribe on another thread between the
      // null check and the call cannot make the call fail. The sender is null because the event is
      // static.
      EventHandler handler = OpenResetWindow;
      if (handler != null)
      {
        handler(null, new EventArgs());
      }
    }

        /// <summary>
        /// Raise the runAnimationForDpi event
        /// </summary>
    public static void RaiseDpiEvent()
    {
      // Same copy-then-invoke pattern; subscribers of runAnimationForDpi get a null sender and
      // empty EventArgs.
      EventHandler handler = runAnimationForDpi;
      if (handler != null)
      {
        handler(null, new EventArgs());
      }
    }

        /// <summary>
        /// Raise the runAnimationForDpiStages event
        /// </summary>
    public static void RaiseDpiStagesEvent()
    {
      // Same copy-then-invoke pattern for runAnimationForDpiStages.
      EventHandler handler = runAnimationForDpiStages;
      if (handler != null)
      {
        handler(null, new EventArgs());
      }
    }

        /// <summary>
        /// Raises the Theme Changed Event
        /// </summary>
        /// <param name="t">Theme</param>
    public static void RaiseThemeChangedEvent(SynapseUiTheme t)
    {
      // Passes the new theme straight to every subscriber. With no subscribers nothing happens.
      Action<SynapseUiTheme> handler = ThemeChange;
      if (handler != null)
      {
        handler(t);
      }
    }

    /// <summary>
    /// Raises the Language Changed Event
    /// </summary>
    public static void RaiseLanguageChangedEvent()
    {
      // Takes no arguments, so subscribers must read the new culture from ApplicationSetting
      // themselves.
      Action handler = LanguageChange;
      if (handler != null)
      {
        handler();
      }
    }

    public static void RaiseMacroDataLoadedEvent()
    {
      // Raised with no payload. Subscribers read the loaded macro data from wherever it was stored
      // before this call.
      Action handler = MacroDataLoaded;
      if (handler != null)
      {
        handler();
      }
    }

    /// <summary>
    /// Assigns value from string to enum.
    /// </summary>
    /// <param name="duration">Input string.</param>
    /// <returns>Duration enum.</returns>
    public static EffectDuration AssignEffectDuration(string duration)
    {
      // Matching is exact and case-sensitive, so "Medium" or null falls to the default and yields
      // Short. AssignEffectDurationtoBackend produces exactly these lower-case strings, so the
      // pair round-trips.
      switch (duration)
      {
        case "short": return EffectDuration.Short;
        case "medium": return EffectDuration.Medium;
        case "long": return EffectDuration.Long;
        default: return EffectDuration.Short;
      }
    }

    /// <summary>
    /// Assign value from string to enum.
    /// </summary>
    /// <param name="value">Input string</param>
    /// <returns>Playbackstart enum.</returns>
    public static EffectPlaybackStart AssignPlaybackStartValue(string value)
    {
      // Only "auto" and "onkeypress" are recognised; any other text, including "OnKeyPress",
      // becomes Auto.
      switch (value)
      {
        case "auto": return EffectPlaybackStart.Auto;
        case "onkeypress": return EffectPlaybackStart.OnKeyPress;
        default: return EffectPlaybackStart.Auto;
      }
    }

    /// <summary>
    /// Checks if the mapping is valid and mapping group is not undefined.
    /// </summary>
    /// <param name="mapping">Input mapping</param>
    /// <returns>Return if mapping is valid</returns>
    public static bool IsValid(Mapping mapping)
    {
      // A mapping counts as valid only for the groups and sub-assignments listed. Keyboard, Macro
      // and Disable are accepted outright, while Mouse, Sensitivity and Multimedia are checked
      // against their own assignment. Invalid and any unlisted group return false.
      switch (mapping.MappingGroup)
      {
        case MappingGroup.Keyboard:
        case MappingGroup.Macro:
        case MappingGroup.Disable:
          return true;
        case MappingGroup.Mouse:
          // Reads MouseGroup only for Mouse mappings, so that sub-object must be set whenever
          // MappingGroup is Mouse. For example, a Click assignment returns true, and any
          // assignment outside the eight listed returns false.
          switch (mapping.MouseGroup.MouseAssignment)
          {
            case MouseAssignment.Click:
            case MouseAssignment.Menu:
            case MouseAssignment.ScrollClick:
            case MouseAssignment.Previous:
            case MouseAssignment.Next:
            case MouseAssignment.ScrollLeft:
            case MouseAssignment.ScrollRight:
            case MouseAssignment.DoubleClick: return true;
            default: return false;
          }
        case MappingGroup.Sensitivity:
          {
            // Only the three DPI assignments (down, up and clutch) pass; any other sensitivity
            // assignment makes the mapping invalid.
            switch (mapping.SensitivityGroup.SensitivityAssignment)
            {
              case SensitivityAssignment.DPI_Down:
              case SensitivityAssignment.DPI_Up:
              case SensitivityAssignment.DPI_Clutch:
                return true;
              default: return false;
            }
          }
        case MappingGroup.Multimedia:
          // The seven listed media actions pass; any other multimedia assignment returns false.
          switch (mapping.MultimediaGroup.MultimediaAssignment)
          {
            case MultimediaAssignment.Stop:
            case MultimediaAssignment.NextTrack:
            case MultimediaAssignment.PrevTrack:
            case MultimediaAssignment.Play:
            case MultimediaAssignment.VolumeDown:
            case MultimediaAssignment.VolumeUp:
            case MultimediaAssignment.MuteVolume:
              return true;
            default:
              return false;
          }
        default:
        case MappingGroup.Invalid:
          return false;
      }
    }

    /// <summary>
    /// Checks if the macro is valid and the events does not have the type undefined.
    /// </summary>
    /// <param name="macro">Input macro</param>
    /// <returns>Return true if the macro is valid else false</returns>
    public static bool IsValid(Macro macro)
    {
      // An empty event list passes and returns true. The first event whose type is outside the
      // three known kinds makes the whole macro invalid.
      foreach (var macroEvent in macro.MacroEvents)
      { 
        switch (macroEvent.Type)
        {
          case (int)MacroEventType.MouseMovement:
            // A mouse-movement event needs a non-empty MouseMovement list whose first element
            // carries the same MouseMovement type. Only that first element is checked.
            if (macroEvent.MouseMovement.Count<=0 || macroEvent.MouseMovement[0].Type != (uint)MacroEventType.MouseMovement)
            {
              return false;
            }
            break;
          case (int)MacroEventType.KeyEvent:
          case (int)MacroEventType.MouseEvent:
            break;
          default:
            return false;

        }
      }
      return true;
    }

    /// <summary>
    /// Assign value from string to enum.
    /// </summary>
    /// <param name="value">Input string.</param>
    /// <returns>Playbackend enum.</returns>
    public static EffectPlaybackEnd AssignPlaybackEndValue(string value)
    {
      // "Never" is capitalised, unlike "onkeypress" and "after 1 cycle". These strings must match
      // AssignPlaybackEndValuetoBackend exactly, and unknown text maps to Never.
      switch (value)
      {
        case "Never": return EffectPlaybackEnd.Never;
        case "after 1 cycle": return EffectPlaybackEnd.OneCycle;
        case "onkeypress": return EffectPlaybackEnd.OnKeyPress;
        default: return EffectPlaybackEnd.Never;
      }
    }

    /// <summary>
    /// Assigns string from enum input.
    /// </summary>
    /// <param name="duration">Input enum.</param>
    /// <returns>String value of the enum.</returns>
    public static string AssignEffectDurationtoBackend(EffectDuration duration)
    {
      // Inverse of AssignEffectDuration. An enum value outside the three members is written as
      // "short".
      switch (duration)
      {
        case EffectDuration.Short: return "short";
        case EffectDuration.Medium: return "medium";
        case EffectDuration.Long: return "long";
        default: return "short";
      }
    }

    /// <summary>
    /// Assigns string from enum input.
    /// </summary>
    /// <param name="value">Input string.</param>
    /// <returns>String value of the enum.</returns>
    public static string AssignPlaybackStartValuetoBackend(EffectPlaybackStart value)
    {
      // Inverse of AssignPlaybackStartValue; an undefined enum value is written as "auto".
      switch (value)
      {
        case EffectPlaybackStart.Auto: return "auto";
        case EffectPlaybackStart.OnKeyPress: return "onkeypress";
        default: return "auto";
      }
    }

    /// <summary>
    /// Assigns string from enum input.
    /// </summary>
    /// <param name="value">Input string.</param>
    /// <returns>String value of the enum.</returns>
    public static string AssignPlaybackEndValuetoBackend(EffectPlaybackEnd value)
    {
      // Inverse of AssignPlaybackEndValue; an undefined enum value is written as "Never".
      switch (value)
      {
        case EffectPlaybackEnd.Never: return "Never";
        case EffectPlaybackEnd.OneCycle: return "after 1 cycle";
        case EffectPlaybackEnd.OnKeyPress: return "onkeypress";
        default: return "Never";
      }
    }

    /// <summary>
    /// Finds the visual children from the root object.
    /// </summary>
    /// <typeparam name="T">Visual Child type</typeparam>
    /// <param name="rootObject">Root object.</param>
    /// <returns>Enumerator to the visual children elements</returns>
    public static IEnumerable<T> FindVisualChildren<T>(DependencyObject rootObject) where T : DependencyObject
    {
      // A null root yields an empty sequence. Otherwise this is a lazy, depth-first pre-order
      // walk: each matching child is yielded before its own descendants. The tree is read as it is
      // enumerated, so changes made while iterating are seen.
      if (rootObject != null)
      {
        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(rootObject); i++)
        {
          DependencyObject child = VisualTreeHelper.GetChild(rootObject, i);
          if (child != null && child is T)
            yield return (T)child;
          foreach (T childOfChild in FindVisualChildren<T>(child))
            yield return childOfChild;
        }
      }
    }

    /// <summary>
    /// Generic menthod for serializing an object to xml string.
    /// </summary>
    /// <typeparam name="T">Type of the object to serialize.</typeparam>
    /// <param name="value">The object to serialize.</param>
    /// <returns>Serialized object as a string in xml format.</returns>
    public static string DummySerialize<T>(this T value)
    {
      // Null returns an empty string. For a value type T this check is false, so the value is
      // serialized.
      if (value == null)
        return string.Empty;
      try
      {
        // XmlSerializer needs a public type with a parameterless constructor. Any failure,
        // including one in constructing the serializer, is rethrown wrapped with the original as
        // InnerException.
        var xmlserializer = new XmlSerializer(typeof(T));
        var stringWriter = new StringWriter();
        using (var writer = XmlWriter.Create(stringWriter))
        {
          xmlserializer.Serialize(writer, value);
          return stringWriter.ToString();
        }
      }
      catch (Exception ex)
      {
        throw new Exception("An error occurred", ex);
      }
    }

    /// <summary>
    /// Checks if the text has only numeric.
    /// </summary>
    /// <param name="text">Input text</param>
    /// <returns>Return if only numeric to be entered.</returns>
    public static bool onlyNumeric(string text)
    {
      // Returns true when the text contains at least one character other than a digit, '.' or '-'.
      // So "12.5" and "" give false and "12a" gives true. A null text makes Regex.IsMatch throw
      // ArgumentNullException.
      var tempRegex = new Regex("[^0-9.-]+");
      return tempRegex.IsMatch(text);
    }

    /// <summary>
    /// Converts DeviceInfo to Device structure.
    /// </summary>
    /// <param name="appDevice">DeviceInfo</param>
    /// <returns>Device</returns>
    public static Contract.Common.Device ConvertDevice(DeviceInfo appDevice)
    {
      // A null DeviceInfo gives null. Otherwise eleven scalar fields are copied, RegionId
      // included. LEDs is not copied.
      Contract.Common.Device device = new Contract.Common.Device();
      if (appDevice != null)
      {
        device.Edition_ID = appDevice.Edition_ID;
        device.Firmware_Version = appDevice.Firmware_Version;
        device.Handle = appDevice.Handle;
        device.Layout = appDevice.Layout;
        device.Name = appDevice.Name;
        device.Product_ID = appDevice.Product_ID;
        device.Serial_Number = appDevice.Serial_Number;
        device.SKU_ID = appDevice.SKU_ID;
        device.Type = appDevice.Type;
        device.Vendor_ID = appDevice.Vendor_ID;
        device.RegionId = appDevice.RegionId;
        return device;
      }
      else
      {
        return null;
      }
    }

    /// <summary>
    /// Converts Device to DeviceInfo structure.
    /// </summary>
    /// <param name="appDevice">Device</param>
    /// <returns>DeviceInfo</returns>
    public static DeviceInfo ConvertToDeviceInfo(Device appDevice)
    {
      // Dereferences appDevice without a check, so a null argument throws NullReferenceException.
      // LEDs always starts as a new empty list.
      DeviceInfo appDeviceInfo = new DeviceInfo()
      {
        Edition_ID = appDevice.Edition_ID,
        Firmware_Version = appDevice.Firmware_Version,
        Handle = appDevice.Handle,
        Layout = appDevice.Layout,
        Name = appDevice.Name,
        Product_ID = appDevice.Product_ID,
        Serial_Number = appDevice.Serial_Number,
        SKU_ID = appDevice.SKU_ID,
        Type = appDevice.Type,
        Vendor_ID = appDevice.Vendor_ID,
        RegionId = appDevice.RegionId,
        LEDs = new List<DeviceLED>(),
      };
      return appDeviceInfo;
    }

    /// <summary>
    /// Converts the input enum type to string from Synapse_resx
    /// </summary>
    /// <param name="value">Input enum</param>
    /// <returns>String from resx</returns>
    public static string GetLocalizedValue(this Enum value)
    {
      try
      {
        // The enum member name, not its number, is the resource key. A missing key gives null. A
        // resource that is not a string makes the cast throw; the catch logs it and also returns
        // null.
        return (string)Application.Current.TryFindResource(value.ToString());

      }
      catch (Exception ex)
      {
        RzLogger.WriteLine("GetLocalizedValue(): Key: " + value.ToString() + ", Exception: " + ex.ToString());
        return null;
      }
    }

    /// <summary>
    /// Copies a Device structure.
    /// </summary>
    /// <param name="appDevice">Device</param>
    /// <returns>Device</returns>
    public static Contract.Common.Device ConvertDevice(Device appDevice)
    {
      // Copies ten fields. RegionId is not among them, so the copy keeps the default RegionId.
      Contract.Common.Device device = new Contract.Common.Device()
          {
            Edition_ID = appDevice.Edition_ID,
            Firmware_Version = appDevice.Firmware_Version,
            Handle = appDevice.Handle,
            Layout = appDevice.Layout,
            Name = appDevice.Name,
            Product_ID = appDevice.Product_ID,
            Serial_Number = appDevice.Serial_Number,
            SKU_ID = appDevice.SKU_ID,
            Type = appDevice.Type,
            Vendor_ID = appDevice.Vendor_ID,
          };
      return device;
    }

    /// <summary>
    /// Method to Current Setting as a reusable code
    /// </summary>
    /// <param name="IsStartUp">string</param>
    /// <param name="Type">string</param>
    /// <param name="DeviceId">string</param>
    /// <param name="PluginImagesUpdated">string</param>
    /// <param name="WelcomeDismiss">string</param>
    /// <param name="CurrentCulture">string</param>
    /// <param name="CurrentCultureIndex">int</param>
    /// <param name="SensitivityMode">Nullable bool</param>
    /// <param name="IsSophiaFirstLoad">Nullable bool</param>
    /// <param name="IsJillFirstLoad">Nullable bool</param>
    /// <param name="LinkDevicePopup">Nullable bool</param>
    /// <param name="chromaAppFilterValue">string</param>
    /// <param name="showDisbaledApps">Nullable bool</param>
    /// <param name="showComptibleApps">Nullable bool</param>
    /// <param name="SystemStartUpLanguage">string</param>
    /// <param name="CalibrationDismiss">string</param>
    /// <param name="DashboardTutorialDismiss">string</param>
    /// <param name="IsSophiaHybridStorageFirstLoad">Nullable bool</param>
    /// <param name="IsSophiaIxtelinHypershiftFirstLoad">Nullable bool</param>
    /// <param name="IsJillHybridStorageFirstLoad">Nullable bool</param>
    /// <param name="IsJillIxtelinHypershiftFirstLoad">Nullable bool</param>
    /// <param name="IsGabbieIxtelinHypershiftFirstLoad">Nullable bool</param>
    /// <param name="IsMadisonIxtelinHypershiftFirstLoad">Nullable bool</param>
    /// <param name="IsPiperFirstLoad">Nullable bool</param>
    /// <param name="IsPiperHybridStorageFirstLoad">Nullable bool</param>
    /// <param name="IsPiperIxtelinHypershiftFirstLoad">Nullable bool</param>
    /// <param name="IsDivaIxtelinHyperShiftFirstLoad">Nullable bool</param>
    /// <param name="IsHybridStorageFirstLoad">Nullable bool</param>
    /// <param name="IsHypershiftFirstLoad">Nullable bool</param>
    /// <param name="IsFirstLoad">Nullable bool</param>
    [Obsolete]
    private static void UpdateSetting(
      string IsStartUp,
      string Type,
      string DeviceId,
      string PluginImagesUpdated,
      string WelcomeDismiss,
      String CurrentCulture,
      int CurrentCultureIndex,
      bool? SensitivityMode,
      bool? IsSophiaFirstLoad,
      bool? IsJillFirstLoad,
      bool? LinkDevicePopup,
      string chromaAppFilterValue,
      bool? showDisbaledApps,
      bool? showComptibleApps,
      string SystemStartUpLanguage,
      string CalibrationDismiss,
      string DashboardTutorialDismiss,
      bool? IsSophiaHybridStorageFirstLoad,
      bool? IsSophiaIxtelinHypershiftFirstLoad,
      bool? IsJillHybridStorageFirstLoad,
      bool? IsJillIxtelinHypershiftFirstLoad,
      bool? IsGabbieIxtelinHypershiftFirstLoad,
      bool? IsMadisonIxtelinHypershiftFirstLoad,
      bool? IsPiperFirstLoad = null,
      bool? IsPiperHybridStorageFirstLoad = null,
      bool? IsPiperIxtelinHypershiftFirstLoad = null,
      bool? IsDivaIxtelinHyperShiftFirstLoad = null,
      bool? IsHybridStorageFirstLoad = null,
      bool? IsHypershiftFirstLoad = null,
      bool? IsFirstLoad = null)
    {
      // Read-modify-write of ApplicationSetting.txt as loose JSON. Each argument is written only
      // if it differs from its "unchanged" marker: "" for strings, null for bools and -1 or below
      // for CurrentCultureIndex. A null string is not "", so it is written as JSON null; for
      // example, passing "" for Type and "2" for DeviceId changes only DeviceId.
      try
      {
        string outputstr;
        string fileName = UtilityFunctions.GetUISettingsPath() + "\\ApplicationSetting.txt";
        using (StreamReader r = new StreamReader(fileName))
        {
          dynamic uiSetting = JsonConvert.DeserializeObject(r.ReadToEnd());

          if (IsStartUp != "")
          {
            uiSetting["IsStartUp"] = IsStartUp;
          }
          if (Type != "")
          {
            uiSetting["Type"] = Type;
          }
          if (DeviceId != "")
          {
            uiSetting["DeviceId"] = DeviceId;
          }
          if (PluginImagesUpdated != "")
          {
            uiSetting["PluginImagesUpdated"] = PluginImagesUpdated;
          }
          if (WelcomeDismiss != "")
          {
            uiSetting["WelcomeDismiss"] = WelcomeDismiss;
          }
          if (CurrentCulture != "")
          {
            uiSetting["CurrentCulture"] = CurrentCulture;
          }
          if (CurrentCultureIndex > -1)
          {
            uiSetting["CurrentCultureIndex"] = CurrentCultureIndex;
          }
          if (SensitivityMode != null)
          {
            uiSetting["SensitivityMode"] = SensitivityMode;
          }
          if (IsSophiaFirstLoad != null)
          {
            uiSetting["IsSophiaFirstLoad"] = IsSophiaFirstLoad;
          }
          if (IsJillFirstLoad != null)
          {
            uiSetting["IsJillFirstLoad"] = IsJillFirstLoad;
          }
          if (IsPiperFirstLoad != null)
          {
            uiSetting["IsPiperFirstLoad"] = IsPiperFirstLoad;
          }
          if (LinkDevicePopup != null)
          {
            uiSetting["LinkDevicePopup"] = LinkDevicePopup;
          }
          if (chromaAppFilterValue != "")
          {
            uiSetting["ChromaAppsFilterValue"] = chromaAppFilterValue;
          }
          if (showDisbaledApps != null)
          {
            uiSetting["ShowDisabledApps"] = showDisbaledApps;
          }
          if (showComptibleApps != null)
          {
            uiSetting["ShowCompatibleApps"] = showComptibleApps;
          }
          if (SystemStartUpLanguage != "")
          {
            uiSetting["SystemStartUpLanguage"] = SystemStartUpLanguage;
          }
          if (CalibrationDismiss != "")
          {
            uiSetting["CalibrationDismiss"] = CalibrationDismiss;
          }
          if (DashboardTutorialDismiss != "")
          {
            uiSetting["DashboardTutorialDismiss"] = DashboardTutorialDismiss;
          }
          if (IsSophiaHybridStorageFirstLoad != null)
          {
            uiSetting["IsSophiaHybridStorageFirstLoad"] = IsSophiaHybridStorageFirstLoad;
          }
          if (IsPiperHybridStorageFirstLoad != null)
          {
            uiSetting["IsPiperHybridStorageFirstLoad"] = IsPiperHybridStorageFirstLoad;
          }
          if (IsPiperIxtelinHypershiftFirstLoad != null)
          {
            uiSetting["IsPiperIxtelinHypershiftFirstLoad"] = IsPiperIxtelinHypershiftFirstLoad;
          }
          if (IsSophiaIxtelinHypershiftFirstLoad != null)
          {
            uiSetting["IsSophiaIxtelinHypershiftFirstLoad"] = IsSophiaIxtelinHypershiftFirstLoad;
          }
          if (IsJillHybridStorageFirstLoad != null)
          {
            uiSetting["IsJillHybridStorageFirstLoad"] = IsJillHybridStorageFirstLoad;
          }
          if (IsJillIxtelinHypershiftFirstLoad != null)
          {
            uiSetting["IsJillIxtelinHypershiftFirstLoad"] = IsJillIxtelinHypershiftFirstLoad;
          }
          if (IsGabbieIxtelinHypershiftFirstLoad != null)
          {
            uiSetting["IsGabbieIxtelinHypershiftFirstLoad"] = IsGabbieIxtelinHypershiftFirstLoad;
          }
          if (IsMadisonIxtelinHypershiftFirstLoad != null)
          {
            uiSetting["IsMadisonIxtelinHypershiftFirstLoad"] = IsMadisonIxtelinHypershiftFirstLoad;
          }
          // The JSON is serialized while the reader is still in its using block, but the file is
          // written only after the reader is disposed, because the open reader would block the
          // write.
          outputstr = JsonConvert.SerializeObject(uiSetting, Newtonsoft.Json.Formatting.Indented);
        }
        if (!string.IsNullOrEmpty(outputstr))
        {
          // An empty serialization leaves the existing file untouched.
          File.WriteAllText(fileName, outputstr);
        }
      }
      catch (Exception ex)
      {
        RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine
            + "Exception: " + Environment.NewLine + ex.ToString());
      }
    }
        #region ApplicationSettings file
        /// <summary>
        /// Method to Get Current ApplicationSetting
        /// </summary>
        /// <returns>ApplicationSetting</returns>
    public static ApplicationSetting GetSetting()
    {
      try
      {
        // Wraps the singleton accessor so a failure is logged and yields null instead of
        // propagating.
        return ApplicationSetting.GetApplicationSettingInstance();
      }
      catch (Exception ex)
      {
        RzLogger.WriteLogs("Failed to get ApplicationSetting. " + ex);
        return null;
      }
    }

        /// <summary>
        /// Method to Update the ApplicationSetting file
        /// </summary>
        public static void UpdateSetting()
    {
      // Writes the whole in-memory ApplicationSetting singleton over ApplicationSetting.txt as
      // indented JSON. Properties changed only in the file since it was loaded are overwritten.
      try
      {
        string outputstr;
        string fileName = UtilityFunctions.GetUISettingsPath() + "\\ApplicationSetting.txt";

        outputstr = JsonConvert.SerializeObject(ApplicationSetting.GetApplicationSettingInstance(), Newtonsoft.Json.Formatting.Indented);

        if (!string.IsNullOrEmpty(outputstr))
        {
          File.WriteAllText(fileName, outputstr);
        }
      }
      catch (Exception ex)
      {
        RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine
            + "Exception: " + Environment.NewLine + ex.ToString());
      }
    }
        #endregion ApplicationSettings file

        #region User Navigation Manipulation

        /// <summary>
        /// Method to update the view usage history including ui type and data
        /// </summary>
        /// <param name="objUserNavModel">UserNavigation Tracking model</param>
    public static void UpdateUserNavigationHistory(UserNavigationModel objUserNavModel)
    {
      try
      {
        // Appends a node, dropping the oldest one only once the list already holds more than
        // MaxNode entries. With MaxNode 10, a list of 10 grows to 11; at 11 the first entry is
        // removed and one added, so the list stays at MaxNode + 1.
        objUserNavigationHistory = UserNavigationHistory.GetInstance();
        if (objUserNavigationHistory.UserNavigation.Count <= objUserNavigationHistory.MaxNode)
        {
          objUserNavigationHistory.AddNode(objUserNavModel);
        }
        else
        {
          // FirstOrDefault is the oldest entry, since nodes are appended at the end.
          objUserNavigationHistory.UserNavigation.Remove(objUserNavigationHistory.UserNavigation.FirstOrDefault());
          objUserNavigationHistory.AddNode(objUserNavModel);
        }
      }
      catch (Exception ex)
      {
        RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine
            + "Exception: " + Environment.NewLine + ex.ToString());
      }
    }

    /// <summary>
    /// Values 0 and 1 match the IsBackForward integer of TraceAndUpdateUserNavigationHistory; -1
    /// there means ordinary navigation.
    /// </summary>
    public enum BackForward : int
    {
      Backward = 0,
      Forward = 1,
    }

    /// <summary>
    /// Method to Trace and update the User Navigation history on backward and forward usage
    /// </summary>
    /// <param name="objUserNavModel">UserNavigatio model</param>
    /// <param name="IsBackForward">-1 for no-backfoeward; 0 for backward; 1 for forward</param>
    public static void TraceAndUpdateUserNavigationHistory(UserNavigationModel objUserNavModel, int IsBackForward)
    {
      try
      {
        objUserNavigationHistory = UserNavigationHistory.GetInstance();
        // Any negative value takes the ordinary-navigation branch below. 0 and 1 are arrow
        // presses, and any other positive value changes nothing but still sets IsHistoryUpdate.
        if (IsBackForward > -1)
        {
          //Back Forward arrow User Navigation
          if (IsBackForward == (int)BackForward.Backward)
          {
            // The current node is the one flagged IsCurrent. The flag moves one step back only
            // when the entry before it Equals the requested model; otherwise the history is left
            // as it is.
            var indexOfCurrent = objUserNavigationHistory.UserNavigation.FindIndex(p => p.IsCurrent.Equals(true));
            var nextModel = objUserNavigationHistory.UserNavigation[indexOfCurrent - 1];
            if (nextModel != null && nextModel.Equals(objUserNavModel))
            {
              // All flags are cleared first, so exactly one entry is current afterwards, even if
              // more than one was flagged before.
              objUserNavigationHistory.MakeIsCurrentFalse();
              objUserNavigationHistory.UserNavigation[indexOfCurrent - 1].IsCurrent = true;
              objUserNavigationHistory.UserNavigation[indexOfCurrent].IsCurrent = false;
            }
          }
          else if (IsBackForward == (int)BackForward.Forward)
          {
            var indexOfCurrent = objUserNavigationHistory.UserNavigation.FindIndex(p => p.IsCurrent.Equals(true));
            // At the last entry there is nothing to go forward to, so the method returns early
            // without setting IsHistoryUpdate.
            if (indexOfCurrent+1 >= objUserNavigationHistory.UserNavigation.Count)
              return;
            var nextModel = objUserNavigationHistory.UserNavigation[indexOfCurrent + 1];
            if (nextModel != null && nextModel.Equals(objUserNavModel))
            {
              objUserNavigationHistory.MakeIsCurrentFalse();
              objUserNavigationHistory.UserNavigation[indexOfCurrent + 1].IsCurrent = true;
              objUserNavigationHistory.UserNavigation[indexOfCurrent].IsCurrent = false;
            }
          }
        }
        else
        {
          //Normal User Navigation
          var indexOfCurrent = objUserNavigationHistory.UserNavigation.FindIndex(p => p.IsCurrent.Equals(true));
          // Re-navigating to the current entry with the same SelectedGrid is a no-op and returns
          // without marking the history as updated. Any() guards the empty list before indexing.
          if (objUserNavigationHistory.UserNavigation.Any() && objUserNavigationHistory.UserNavigation[indexOfCurrent].Equals(objUserNavModel) && objUserNavigationHistory.UserNavigation[indexOfCurrent].SelectedGrid == objUserNavModel.SelectedGrid)
          {
            return;
          }
          // True when the current entry is the last one. For example, with 5 entries and current
          // index 4, 5 > 4, so the model is simply appended.
          if (indexOfCurrent + 1 > objUserNavigationHistory.UserNavigation.Count-1)
          {
            //When he is in last of the UserNavigation, then just simple add at the end
            UpdateUserNavigationHistory(objUserNavModel);
          }
          else
          {
            // If the next entry already is the requested model, the current flag just advances
            // onto it. Otherwise the model is appended at the end, and the entries after the
            // current one stay in the list.
            if (objUserNavigationHistory.UserNavigation[indexOfCurrent + 1].Equals(objUserNavModel))
            {
              objUserNavigationHistory.UserNavigation[indexOfCurrent + 1].IsCurrent = true;
              objUserNavigationHistory.UserNavigation[indexOfCurrent].IsCurrent = false;
            }
            else
            {
              UpdateUserNavigationHistory(objUserNavModel);
            }
          }
        }
        // Reached by every branch that did not return early, telling readers of the history that
        // it changed.
        objUserNavigationHistory.IsHistoryUpdate = true;
      }
      catch (Exception ex)
      {
        RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine
            + "Exception: " + Environment.NewLine + ex.ToString());
      }
    }
        #endregion User Navigation Manipulation

        /// <summary>
        /// Method to find the child elements which is child to the parent
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="element"></param>
        /// <param name="sChildName"></param>
        /// <returns></returns>
    public static T FindElementByName<T>(FrameworkElement element, string sChildName)
            where T : FrameworkElement
    {
      // Depth-first search in child order that returns the first FrameworkElement of type T whose
      // Name equals sChildName (ordinal, case-sensitive). Children that are not FrameworkElements
      // are skipped together with their subtrees. Any exception is swallowed and whatever was
      // found so far, usually null, is returned.
      T childElement = default(T);

      try
      {
        var childElementCount = VisualTreeHelper.GetChildrenCount(element);
        for (int i = 0; i < childElementCount; i++)
        {
          var child = VisualTreeHelper.GetChild(element, i) as FrameworkElement;
          if (child == null)
            continue;
          if (child is T && child.Name.Equals(sChildName))
          {
            childElement = (T)child;
            break;
          }
          // The recursive result overwrites childElement on each sibling, so only a non-null
          // result stops the loop; otherwise the search goes on with the next child.
          childElement = FindElementByName<T>(child, sChildName);
          if (childElement != null)
            break;
        }
        return childElement;
      }
      catch (Exception e)
      {
        return childElement;
      }
    }

        /// <summary>
        /// Method to animate the Width of the panel between 0 and its full width
        /// </summary>
        /// <param name="objPanel"></param>
        /// <param name="show"></param>
        /// <param name="ButtonAssignmentPanelWidth"></param>
    public static void ShowHideButtonMapping(StackPanel objPanel, bool show,
      bool isButtonListVisible,
      bool isButtonAssignmentVisible,
      Rectangle dummyPlaceholder = null,
      double ButtonAssignmentPanelWidth = 227)
    {
      // Without an explicit placeholder it looks up "rectDummyButtonList" in the main window. If
      // neither is available, no animation runs and UpdateProductNamePosition is not called.
      if (dummyPlaceholder == null)
        dummyPlaceholder = FindElementByName<Rectangle>(Application.Current.MainWindow, "rectDummyButtonList");

      if (dummyPlaceholder != null)
      {
        DoubleAnimation da = new DoubleAnimation();
        da.BeginTime = TimeSpan.FromSeconds(0);
        da.Duration = TimeSpan.FromSeconds(0.5);
        da.AutoReverse = false;

        // The panel named "pnlButtonListing" animates between 0 and ButtonAssignmentPanelWidth
        // (227 by default); any other panel uses 440. The placeholder is shown only when a panel
        // other than the listing opens, and is collapsed on every hide.
        if (show)
        {
          if (objPanel.Name == "pnlButtonListing")
          {
            da.From = 0;
            da.To = ButtonAssignmentPanelWidth;
          }
          else
          {
            da.From = 0;
            da.To = 440;
            dummyPlaceholder.Visibility = Visibility.Visible;
          }
        }
        else
        {
          dummyPlaceholder.Visibility = Visibility.Collapsed;
          da.To = 0;
          if (objPanel.Name == "pnlButtonListing")
          {
            da.From = ButtonAssignmentPanelWidth;
          }
          else
          {
            da.From = 440;
          }
        }

        // The elastic ease-out shapes the 0.5-second width change; the end value is reached at the
        // end of the Duration.
        da.EasingFunction = new ElasticEase
        {
          EasingMode = EasingMode.EaseOut,
          Oscillations = 0,
          Springiness = 3,
        };
        // BeginAnimation replaces any animation already running on Width. With the default HoldEnd
        // fill, the animated value keeps overriding local Width assignments after it finishes.
        objPanel.BeginAnimation(FrameworkElement.WidthProperty, da);

        UpdateProductNamePosition(
          isButtonListVisible,
          isButtonAssignmentVisible);
      }
    }

    /// <summary>
    /// Method to Update the Position of the Product Name & Device in the Mapping Keyboard Window
    /// </summary>
    /// <param name="isButtonListVisible"></param>
    /// <param name="isButtonAssignmentVisible"></param>
    public static void UpdateProductNamePosition(
      bool isButtonListVisible,
      bool isButtonAssignmentVisible)
    {
      // The grid must exist in the main window, because its Margin is set without a null check.
      // The left margin is 1 plus 227 for the button list and 440 for the assignment panel, so
      // with both visible it is 668.
      Grid bottomPanelContainer = FindElementByName<Grid>(Application.Current.MainWindow, "bottomProductCover");
      double nLeftMargin = 1;
      if (isButtonListVisible)
      {
        nLeftMargin = nLeftMargin + 227;
      }
      if (isButtonAssignmentVisible)
      {
        nLeftMargin = nLeftMargin + 440;
      }
      bottomPanelContainer.Margin = new Thickness(nLeftMargin, 0, 0, 0);
    }

    /// <summary>
    /// Dual mode uses a fixed hex color. Otherwise the brush comes from the "solidIxtelin"
    /// resource, which is null if that key is absent.
    /// </summary>
    public static Brush SetButtonAssignmentColor(bool IsDualMode)
    {
      if (IsDualMode)
      {
        return converter.ConvertFromString("#FD8611") as Brush;
      }
      else
      {
        return Application.Current.TryFindResource("solidIxtelin") as Brush;
      }
    }

    /// <summary>
    /// Method to Find the Child
    /// </summary>
    /// <typeparam name="childItem"></typeparam>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static childItem FindVisualChild<childItem>(this DependencyObject obj)
            where childItem : DependencyObject
    {
      // Depth-first pre-order search that returns the first descendant of type childItem, not
      // counting obj itself, or null if there is none.
      for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
      {
        DependencyObject child = VisualTreeHelper.GetChild(obj, i);
        if (child != null && child is childItem)
          return (childItem)child;
        else
        {
          childItem childOfChild = FindVisualChild<childItem>(child);
          if (childOfChild != null)
            return childOfChild;
        }
      }
      return null;
    }

    /// <summary>
    /// Find a child from the Parent with the Name
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static DependencyObject FindChild(DependencyObject parent, string name)
    {
      // check if the parent matches the type and name (in case the root is matching)
      if (parent == null || string.IsNullOrEmpty(name))
        return null;
      // The root itself is checked first, so a parent that already has the name is returned.
      if (parent is FrameworkElement && (parent as FrameworkElement).Name == name)
        return parent;

      // iterate trhough all childern, recursively
      DependencyObject result = null;
      // Applying the template first creates the templated parts, so controls whose visual children
      // come from a template can be searched before they are rendered.
      if (parent is FrameworkElement)
      {
        (parent as FrameworkElement).ApplyTemplate();
      }
      int childrenCount = VisualTreeHelper.GetChildrenCount(parent);

      // Each child's subtree is searched in full before the next sibling; the first hit ends the
      // loop.
      for (int i = 0; i < childrenCount; i++)
      {
        result = FindChild(VisualTreeHelper.GetChild(parent, i), name);
        if (result != null) break;
      }
      return result;
    }

    /// <summary>
    /// Method to Update the default style of the button
    /// </summary>
    /// <param name="KeyName">KeyName</param>
    /// <param name="dualMode">dualMode</param>
    /// <param name="mapped">mapped</param>
    /// <param name="focused">focused or selected</param>
    /// <param name="disabled">If Windows key is Disabled from the MacOS Tab</param>
    /// <param name="disableAltF4">if AltF4 is disabled</param>
    /// <param name="disableAltTab">if disbaleAltTab is Disabled</param>
    public static void UpdateMappedKeyStyle(string KeyName, bool dualMode, bool mapped, bool focused, bool disabled, bool disableAltF4, bool disableAltTab)
    {
      // Restyles a named Border key in the main window. Disabled keys get a dark red fill and
      // border at 0.7 opacity, whether mapped or not. Mapped keys get a semi-transparent green, or
      // an orange fill in dual mode, at 0.8. Unmapped keys are transparent at 0.9 and have their
      // "_dual" panel collapsed. Focus only changes the border color, and on unmapped keys the
      // opacity too. A key that is not found is ignored.
      Border FNKeyName = FindElementByName<Border>(Application.Current.MainWindow, KeyName);
      if (FNKeyName != null)
      {
        StackPanel dualKeyAssignments = FindElementByName<StackPanel>(Application.Current.MainWindow, KeyName + "_dual");
        if (mapped)
        {
          if (!disabled)
          {
            // Key_Window and Key_Function are never re-enabled here, and nothing in this method
            // sets IsEnabled to false.
            if (KeyName != "Key_Window" && KeyName != "Key_Function")
            {
              FNKeyName.IsEnabled = true;
            }
            FNKeyName.Background = converter.ConvertFromString("#7F44D62C") as SolidColorBrush;
            FNKeyName.BorderBrush = converter.ConvertFromString("#7F44D62C") as SolidColorBrush;
            FNKeyName.Opacity = 0.8;
            if (dualMode)
            {
              FNKeyName.Background = converter.ConvertFromString("#e59400") as SolidColorBrush;
              FNKeyName.BorderBrush = converter.ConvertFromString("#e59400") as SolidColorBrush;
            }
            if (focused)
            {
              // Focus on a mapped key only brightens the border: orange in dual mode, otherwise
              // the fully opaque version of the green fill.
              FNKeyName.BorderBrush = dualMode ? converter.ConvertFromString("#e59400") as SolidColorBrush : converter.ConvertFromString("#FF44D62C") as SolidColorBrush;
            }
          }
          else
          {
            FNKeyName.Background = converter.ConvertFromString("#8E0E0E") as SolidColorBrush;
            FNKeyName.BorderBrush = converter.ConvertFromString("#8E0E0E") as SolidColorBrush;
            FNKeyName.Opacity = 0.7;
          }
        }
        else
        {
          if (!disabled)
          {
            if (KeyName != "Key_Window" && KeyName != "Key_Function")
            {
              FNKeyName.IsEnabled = true;
            }
            FNKeyName.Background = System.Windows.Media.Brushes.Transparent;
            FNKeyName.BorderBrush = System.Windows.Media.Brushes.Transparent;
            FNKeyName.Opacity = 0.9;
            // The dual-assignment panel is collapsed only on the unmapped, enabled path; the other
            // paths leave its visibility as it was.
            if (dualKeyAssignments != null)
            {
              dualKeyAssignments.Visibility = Visibility.Collapsed;
            }
            if (focused)
            {
              FNKeyName.BorderBrush = dualMode ? converter.ConvertFromString("#e59400") as SolidColorBrush : converter.ConvertFromString("#FF44D62C") as SolidColorBrush;
              FNKeyName.Opacity = 3;
            }
          }
          else
          {
            FNKeyName.Background = converter.ConvertFromString("#8E0E0E") as SolidColorBrush;
            FNKeyName.BorderBrush = converter.ConvertFromString("#8E0E0E") as SolidColorBrush;
            FNKeyName.Opacity = 0.7;
          }
        }
      }
    }

    #region Device_ID
    /// <summary>
    /// Two views, numbered 0 (TOPVIEW) and 1 (SIDEVIEW) by declaration order.
    /// </summary>
    public enum MambaDeviceView
    {
      TOPVIEW,
      SIDEVIEW
    }


    /// <summary>
    /// Method to Update the default style of the button
    /// </summary>
    /// <param name="KeyName">KeyName</param>
    /// <param name="dualMode">dualMode</param>
    /// <param name="mapped">mapped</param>
    /// <param name="focused">focused or selected</param>
    /// <param name="disabled">If Windows key is Disabled from the MacOS Tab</param>
    /// <param name="disableAltF4">if AltF4 is disabled</param>
    /// <param name="disableAltTab">if disbaleAltTab is Disabled</param>
    public static void UpdateMappedKeyStyleForSystem(string KeyName, bool dualMode, bool mapped, bool focused, bool disabled, bool disableAltF4, bool disableAltTab, bool isMultimediaMode, bool isFnKey)
    {
      // Same state table as UpdateMappedKeyStyle, plus one rule for function-row keys that depends
      // on the multimedia mode.
      Border FNKeyName = FindElementByName<Border>(Application.Current.MainWindow, KeyName);
      if (FNKeyName != null)
      {
        StackPanel dualKeyAssignments = FindElementByName<StackPanel>(Application.Current.MainWindow, KeyName + "_dual");
        if (mapped)
        {
          if (!disabled)
          {
            if (KeyName != "Key_Window" && KeyName != "Key_Function")
            {
              FNKeyName.IsEnabled = true;
            }
            FNKeyName.Background = converter.ConvertFromString("#7F44D62C") as SolidColorBrush;
            FNKeyName.BorderBrush = converter.ConvertFromString("#7F44D62C") as SolidColorBrush;
            FNKeyName.Opacity = 0.8;
            if (dualMode)
            {
              FNKeyName.Background = converter.ConvertFromString("#e59400") as SolidColorBrush;
              FNKeyName.BorderBrush = converter.ConvertFromString("#e59400") as SolidColorBrush;
            }
            if (focused)
            {
              FNKeyName.BorderBrush = dualMode ? converter.ConvertFromString("#e59400") as SolidColorBrush : converter.ConvertFromString("#FF44D62C") as SolidColorBrush;
            }
            // For an Fn key, the mapped highlight is cleared when exactly one of dualMode and
            // isMultimediaMode is true. For example, dual true with multimedia false gives a
            // transparent key, while both true keep the orange highlight.
            if (isFnKey && ((!dualMode && isMultimediaMode) || ((dualMode && !isMultimediaMode))))
            {
              FNKeyName.Background = System.Windows.Media.Brushes.Transparent;
              FNKeyName.BorderBrush = System.Windows.Media.Brushes.Transparent;
            }
          }
          else
          {
            FNKeyName.Background = converter.ConvertFromString("#8E0E0E") as SolidColorBrush;
            FNKeyName.BorderBrush = converter.ConvertFromString("#8E0E0E") as SolidColorBrush;
            FNKeyName.Opacity = 0.7;
          }
        }
        else
        {
          if (!disabled)
          {
            if (KeyName != "Key_Window" && KeyName != "Key_Function")
            {
              FNKeyName.IsEnabled = true;
            }
            FNKeyName.Background = System.Windows.Media.Brushes.Transparent;
            FNKeyName.BorderBrush = System.Windows.Media.Brushes.Transparent;
            FNKeyName.Opacity = 0.9;
            if (dualKeyAssignments != null)
            {
              dualKeyAssignments.Visibility = Visibility.Collapsed;
            }
            if (focused)
            {
              FNKeyName.BorderBrush = dualMode ? converter.ConvertFromString("#e59400") as SolidColorBrush : converter.ConvertFromString("#FF44D62C") as SolidColorBrush;
              FNKeyName.Opacity = 3;
            }
          }
          else
          {
            FNKeyName.Background = converter.ConvertFromString("#8E0E0E") as SolidColorBrush;
            FNKeyName.BorderBrush = converter.ConvertFromString("#8E0E0E") as SolidColorBrush;
            FNKeyName.Opacity = 0.7;
          }
        }
      }
    }

    /// <summary>
    /// Method to Update the default style of the button
    /// </summary>
    /// <param name="KeyName">KeyName</param>
    /// <param name="dualMode">dualMode</param>
    /// <param name="mapped">mapped</param>
    /// <param name="focused">focused or selected</param>
    /// <param name="disabled">If Windows key is Disabled from the MacOS Tab</param>
    /// <param name="disableAltF4">if AltF4 is disabled</param>
    /// <param name="disableAltTab">if disbaleAltTab is Disabled</param>
    public static void UpdateMappedKeyStyleForEUEnterKey(string KeyName, bool dualMode, bool mapped, bool focused, bool disabled, bool disableAltF4, bool disableAltTab)
    {
      // Same state table as UpdateMappedKeyStyle, but the key is a Path shape, so Fill and Stroke
      // are set in place of Background and BorderBrush.
      System.Windows.Shapes.Path FNKeyName = FindElementByName<System.Windows.Shapes.Path>(Application.Current.MainWindow, KeyName);
      if (FNKeyName != null)
      {
        StackPanel dualKeyAssignments = FindElementByName<StackPanel>(Application.Current.MainWindow, KeyName + "_dual");
        if (mapped)
        {
          if (!disabled)
          {
            if (KeyName != "Key_Window" && KeyName != "Key_Function")
            {
              FNKeyName.IsEnabled = true;
            }
            FNKeyName.Fill = converter.ConvertFromString("#7F44D62C") as SolidColorBrush;
            FNKeyName.Stroke = converter.ConvertFromString("#7F44D62C") as SolidColorBrush;
            FNKeyName.Opacity = 0.8;
            if (dualMode)
            {
              FNKeyName.Fill = converter.ConvertFromString("#e59400") as SolidColorBrush;
              FNKeyName.Stroke = converter.ConvertFromString("#e59400") as SolidColorBrush;
            }
            if (focused)
            {
              FNKeyName.Stroke = dualMode ? converter.ConvertFromString("#e59400") as SolidColorBrush : converter.ConvertFromString("#FF44D62C") as SolidColorBrush;
            }
          }
          else
          {
            FNKeyName.Fill = converter.ConvertFromString("#8E0E0E") as SolidColorBrush;
            FNKeyName.Stroke = converter.ConvertFromString("#8E0E0E") as SolidColorBrush;
            FNKeyName.Opacity = 0.7;
          }
        }
        else
        {
          if (!disabled)
          {
            if (KeyName != "Key_Window" && KeyName != "Key_Function")
            {
              FNKeyName.IsEnabled = true;
            }
            FNKeyName.Fill = System.Windows.Media.Brushes.Transparent;
            FNKeyName.Stroke = System.Windows.Media.Brushes.Transparent;
            FNKeyName.Opacity = 0.9;
            if (dualKeyAssignments != null)
            {
              dualKeyAssignments.Visibility = Visibility.Collapsed;
            }
            if (focused)
            {
              FNKeyName.Stroke = dualMode ? converter.ConvertFromString("#e59400") as SolidColorBrush : converter.ConvertFromString("#FF44D62C") as SolidColorBrush;
              FNKeyName.Opacity = 3;
            }
          }
          else
          {
            FNKeyName.Fill = converter.ConvertFromString("#8E0E0E") as SolidColorBrush;
            FNKeyName.Stroke = converter.ConvertFromString("#8E0E0E") as SolidColorBrush;
            FNKeyName.Opacity = 0.7;
          }
        }
      }
    }

    /// <summary>
    /// Update the polygon for device type Mouse
    /// </summary>
    /// <remarks>Since the names were given weird numbering eg: 0 comes after 9, & the character - & = comes in betrweewn 9 and 0, 
    /// this function is entirely hard coded with few exceptions at few places to give control to the functionality</remarks>
    /// <param name="KeyName">KeyName</param>
    /// <param name="dualMode">dualMode</param>
    /// <param name="mapped">mapped</param>
    /// <param name="focused">focused</param>
    public static void UpdateMappedKeyStyleForDeviceTypeMouse(string KeyName, bool dualMode, bool mapped, bool focused)
    {
      // Key names are remapped before the lookup: "0" becomes polygon 10, "-" becomes 11 and "="
      // becomes 12. Any other name, such as "5", is used as given, giving "KEY_5".
      string KeyNamePolygon = null;
      switch (KeyName)
      {
        case "0":
          KeyNamePolygon = "10";
          break;
        case "-":
          KeyNamePolygon = "11";
          break;
        case "=":
          KeyNamePolygon = "12";
          break;
        default:
          KeyNamePolygon = KeyName;
          break;
      }
      Polygon Key_01 = FindElementByName<Polygon>(Application.Current.MainWindow, "KEY_" + KeyNamePolygon);
      if (Key_01 != null)
      {
        if (mapped)
        {
          // A mapped key gets the same color for fill and stroke (orange in dual mode, otherwise
          // olive green) at 0.5 opacity. Focus then sets the stroke to bright green in either
          // mode.
          Key_01.Fill = dualMode ? converter.ConvertFromString("#e59400") as SolidColorBrush : converter.ConvertFromString("#577A1C") as SolidColorBrush;
          Key_01.Stroke = dualMode ? converter.ConvertFromString("#e59400") as SolidColorBrush : converter.ConvertFromString("#577A1C") as SolidColorBrush;
          Key_01.Opacity = 0.5;
          if (focused)
          {
            Key_01.Stroke = converter.ConvertFromString("#44D62C") as SolidColorBrush;
          }
        }
        else
        {
          Key_01.Fill = System.Windows.Media.Brushes.Transparent;
          Key_01.Stroke = System.Windows.Media.Brushes.Transparent;
          Key_01.Opacity = 0.9;
          // On an unmapped key, focus shows only a colored outline over the transparent fill.
          if (focused)
          {
            Key_01.Stroke = dualMode ? converter.ConvertFromString("#e59400") as SolidColorBrush : converter.ConvertFromString("#577A1C") as SolidColorBrush;
            Key_01.Opacity = 3;
          }
        }
      }
    }

    /// <summary>
    /// Windows 8.1 does not have the Remove with Where function. Hence created this method and tested, working
    /// </summary>
    /// <typeparam name="T">Generic Object</typeparam>
    /// <param name="Coll">Collection to Remove</param>
    /// <param name="Criteria">Criteria to Remove</param>
    public static void RemoveWhere<T>(ICollection<T> Coll, Func<T, bool> Criteria)
    {
      // The matches are copied to a list first, so the collection is not changed while Where is
      // still enumerating it. Every matching item is removed, and an empty collection is a no-op.
      foreach (var item in Coll.Where(Criteria).ToList())
      {
        Coll.Remove(item);
      }
    }

    /// <summary>
    /// Method for extracting child values of various modules
    /// </summary>
    /// <param name="modulename"></param>
    /// <param name="child"></param>
    /// <returns></returns>
    public static string GetModuleChildValues(string modulename,string child)
    {
      // Reads InstalledModules.xml from the base directory and finds the first module node whose
      // first child's text equals modulename. It returns the text of the last child of that node
      // named child, or null if no module or child matches. Only FileNotFoundException is caught;
      // other I/O or XML errors reach the caller.
      XmlReaderSettings settings = new XmlReaderSettings
      {
        IgnoreComments = true
      };
      XmlDocument doc = new XmlDocument();
      string moduleversion = null;
      try
      {
        using (XmlReader reader = XmlReader.Create(UtilityFunctions.GetBaseDirectoryPath() + "/InstalledModules.xml", settings))
        {
          doc.Load(reader);
          foreach (XmlNode node in doc.DocumentElement.ChildNodes)
          {
            if(node.FirstChild.InnerText == modulename)
            {
              foreach (XmlNode childNode in node)
              {
                if(childNode.Name == child)
                {
                  moduleversion = childNode.InnerText;
                }
              }
              // The search stops after the first module whose name matches, so later duplicates of
              // that module are ignored.
              break; 
            }
          }
        }
      }
      catch (FileNotFoundException ex)
      {
        RzLogger.WriteLogs("Unable to Load Installed Modules File");
      }
      return moduleversion;
    }

    /// <summary>
    /// Converts Argb Value and converts to color
    /// </summary>
    /// <param name="hex"></param>
    /// <returns></returns>
    public static System.Windows.Media.Color ConvertStringToColor(string hex)
    {
      // Starts from opaque white, so any component not parsed keeps the value 255. Eight hex
      // digits are read as AARRGGBB; otherwise the first six are read as RRGGBB with alpha 255.
      // For example, "#80FF0000" gives A=128, R=255, G=0, B=0. On a parse error the parts read
      // before the failure are kept and the rest stay 255.
      byte a = 255, r = 255, g = 255, b = 255;
      try
      {
        hex = hex.Replace("#", "");
        var start = 0;
        if (hex.Length == 8)
        {
          a = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
          start = 2;
        }
        r = byte.Parse(hex.Substring(start, 2), System.Globalization.NumberStyles.HexNumber);
        g = byte.Parse(hex.Substring(start + 2, 2), System.Globalization.NumberStyles.HexNumber);
        b = byte.Parse(hex.Substring(start + 4, 2), System.Globalization.NumberStyles.HexNumber);

        return System.Windows.Media.Color.FromArgb(a, r, g, b);
      }
      catch (Exception ex)
      {
        RzLogger.WriteLogs(ex.ToString());
      }

      return System.Windows.Media.Color.FromArgb(a, r, g, b);
    }

    /// <summary>
    /// Get the EnumValue from Enum
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="type"></param>
    /// <returns></returns>
    public static string ToEnumString<T>(T type)
    {
      var enumType = typeof(T);
      var name = Enum.GetName(enumType, type);
      // The enum member must carry exactly one EnumMemberAttribute, because Single throws for none
      // or several. A value with no named member makes GetName return null, and GetField then
      // throws.
      var enumMemberAttribute = ((EnumMemberAttribute[])enumType.GetField(name)
          .GetCustomAttributes(typeof(EnumMemberAttribute), true)).Single();
      return enumMemberAttribute.Value;
    }

    /// <summary>
    /// Get the String Description from Enum Values
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static string GetStringValue(this Enum value)
    {
      try
      {
        // A value with no matching field, such as a combined flags value, returns null. A field
        // without DescriptionAttribute makes attribute null, and the NullReferenceException is
        // caught, logged and turned into null.
        System.Reflection.FieldInfo fi = value.GetType().GetField(value.ToString());
        if (fi == null)
          return null;
        DescriptionAttribute attribute = (DescriptionAttribute)System.Reflection.CustomAttributeExtensions.GetCustomAttribute(
            fi, typeof(DescriptionAttribute));

        return attribute.Description;
      }
      catch (Exception ex)
      {
        RzLogger.WriteLine("GetStringValue(): Key: " + value.ToString() + ", Exception: " + ex.ToString());
        return null;
      }
    }

    #endregion Device_ID




    /// <summary>
    /// Walks up the visual tree to find the parent of give child
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="child"></param>
    /// <returns>The parent or </returns>
    /// <remarks>if not found usually when you reach till root</remarks>
    public static T FindParent<T>(DependencyObject child) where T : DependencyObject
    {
      //get parent item
      DependencyObject parentObject = VisualTreeHelper.GetParent(child);

      //we've reached the end of the tree
      if (parentObject == null) return null;

      //check if the parent matches the type we're looking for
      T parent = parentObject as T;
      // The child itself is never tested; the walk starts at its parent and returns the nearest
      // ancestor of type T, or null at the root.
      if (parent != null)
      {
        return parent;
      }
      else
      {
        return FindParent<T>(parentObject);
      }
    }

    /// <summary>
    /// Checks obj itself, then all of its direct children, and only then recurses into each child
    /// in order. A match one level down is therefore preferred over a deeper match in an earlier
    /// sibling's subtree.
    /// </summary>
    public static T FindDescendant<T>(this DependencyObject obj) where T : DependencyObject
    {
      if (obj is T)
      {
        return obj as T;
      }

      int childrenCount = VisualTreeHelper.GetChildrenCount(obj);
      if (childrenCount < 1)
      {
        return null;
      }

      for (int i = 0; i < childrenCount; i++)
      {
        DependencyObject child = VisualTreeHelper.GetChild(obj, i);
        if (child is T)
        {
          return child as T;
        }
      }

      for (int i = 0; i < childrenCount; i++)
      {
        DependencyObject child = VisualTreeHelper.GetChild(obj, i);
        DependencyObject grandChild = child.FindDescendant<T>();
        if (grandChild != null && grandChild is T)
        {
          return grandChild as T;
        }
      }
      return null;
    }

    /// <summary>
    /// Performs better deep copy then the NewtonSoft Deep Copy
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static T XMLDeepCopy<T>(T obj)
    {
      // Despite the name, the copy goes through BinaryFormatter, so every object in the graph must
      // be marked [Serializable]. Position is reset to 0 because Deserialize reads from the
      // current stream position, which is at the end after Serialize.
      using (MemoryStream stream = new MemoryStream())
      {
        BinaryFormatter formatter = new BinaryFormatter();
        formatter.Serialize(stream, obj);
        stream.Position = 0;
        return (T)formatter.Deserialize(stream);
      }
    }

    public static T DeepCopy<T>
      (this T source)
    {
      // A JSON round trip copies only what Json.NET serializes, usually public properties and
      // fields. A null source serializes to "null" and comes back as default(T).
      return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
    }

    public static string GetSerializedString<T>(this T source)
    {
      // Serializes with default Json.NET settings; null gives the text "null".
      return JsonConvert.SerializeObject(source);
    }
    /// <summary>
    /// Convert the first letter to Captilized
    /// for other parts the String is not affected
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public static string UppercaseFirst(string s)
    {
      // Check for empty string.
      if (string.IsNullOrEmpty(s))
      {
        // Unlike FirstCharToUpper, null gives an empty string and the rest of the text keeps its
        // case, so "hELLO" becomes "HELLO".
        return string.Empty;
      }
      // Return char and concat substring.
      return char.ToUpper(s[0]) + s.Substring(1);
    }


    /// <summary>
    /// Values 0 to 9 line up with the case numbers in GetNatashaLanguageCode, and GetStringValue
    /// returns each member's Description as its display name.
    /// </summary>
    public enum Languages
    {
      [Description("English")]
      English = 0,
      [Description("Deutsch")]
      German = 1,
      [Description("Español")]
      Spanish = 2,
      [Description("Français")]
      French = 3,
      [Description("日本語")]
      Japanese = 4,
      [Description("한국어")]
      Korean = 5,
      [Description("Português (Brasileiro)")]
      PortugueseBrazil = 6,
      [Description("Русский")]
      Russian = 7,
      [Description("中文(简体)")]
      ChineseSimplified = 8,
      [Description("中文(繁體)")]
      ChineseTraditional = 9
    }

    /// <summary>
    /// Gets the Language Code for calling ws-Natasha
    /// </summary>
    /// <returns></returns>
    public static string GetNatashaLanguageCode()
    {
      // Maps the stored culture index to a language code. For example, index 6 gives "pt-BR", and
      // any index outside 0 to 9 falls back to "en-EN".
      switch (ApplicationSetting.GetApplicationSettingInstance().CurrentCultureIndex)
      {
        case 0:
          return "en-EN";
        case 1:
          return "de-DE";
        case 2:
          return "es-ES";
        case 3:
          return "fr-FR";
        case 4:
          return "ja-JP";
        case 5:
          return "ko-KR";
        case 6:
          return "pt-BR";
        case 7:
          return "ru-RU";
        case 8:
          return "zh-CN";
        case 9:
          return "zh-CHT";
        default:
          return "en-EN";
      }
    }

    /// <summary>
    /// Creates the Linear Gradient Brush from a given RzPatternItem
    /// </summary>
    /// <param name="pattern">RzPatternItem</param>
    /// <returns>Equivalent Linear Gradient Brush</returns>
    public static LinearGradientBrush ToGradient(RzPatternItem pattern)
    {
      // A null pattern gives null. The brush runs left to right along the vertical middle, from
      // (0,0.5) to (1,0.5).
      if (pattern == null)
        return null;

      LinearGradientBrush brush = new LinearGradientBrush();
      brush.StartPoint = new Point(0, 0.5);
      brush.EndPoint = new Point(1, 0.5);
      foreach (RzPatternStop stop in pattern.Stops)
      {
        // Blank stops become Transparent. Other stops are built with FromRgb, so they are fully
        // opaque whatever Alpha the pattern holds.
        brush.GradientStops.Add(new GradientStop(stop.Color.IsBlank ? Colors.Transparent : Color.FromRgb(stop.Color.Red, stop.Color.Green, stop.Color.Blue), stop.Stop));
      }

      // A pattern with no stops gives null rather than an empty brush.
      if (brush.GradientStops.Count > 0)
      {
        return brush;
      }

      return null;
    }

    /// <summary>
    /// Function returns Gradient Brush from Colors and Offsets List
    /// </summary>
    /// <param name="colors"></param>
    /// <param name="offsets"></param>
    /// <returns></returns>
    public static LinearGradientBrush GetGradientColor(List<Contract.Common.RzColor> colors, List<uint> offsets)
    {
      // Mismatched list lengths give null after logging. A null list throws at Count.
      if (colors.Count != offsets.Count)
      {
        RzLogger.WriteLogs("Number of Colors and offsets not equal ");
        return null;
      }
      RzPatternItem pattern = new RzPatternItem();
      for (int i = 0; i < colors.Count; i++)
      {
        pattern.Stops.Add(new RzPatternStop()
        {
          Color = new Contract.Common.RzColor()
          {
            Red = colors[i].Red,
            Green = colors[i].Green,
            Blue = colors[i].Blue,
            Alpha = colors[i].Alpha,
            IsBlank = colors[i].IsBlank,
          },
          Stop = (offsets[i] / 100.0),
        });
      }
      return ToGradient(pattern);
    }

    /// <summary>
    /// Method to Separated the Colors and Offset from a Linera Gradient Brush
    /// </summary>
    /// <param name="colors"></param>
    /// <param name="offsets"></param>
    /// <param name="brush"></param>
    public static void GetColorsandOffsetsFromGradient(ref List<Contract.Common.RzColor> colors, ref List<uint> offsets, LinearGradientBrush brush)
    {
      // Both ref lists are replaced with new ones, so whatever the caller passed in is discarded.
      // A null brush returns two empty lists.
      colors = new List<Contract.Common.RzColor>();
      offsets = new List<uint>();
      if (brush != null)
      {
        foreach (GradientStop gd in brush.GradientStops)
        {
          // Only a stop exactly equal to Colors.Transparent becomes a blank color with alpha 0.
          // Every other stop is stored with alpha 255, whatever its real alpha.
          if (gd.Color == Colors.Transparent)
          {
            colors.Add(new Contract.Common.RzColor()
            {
              IsBlank = true,
              Alpha = 0
            });
          }
          else
          {
            colors.Add(new Contract.Common.RzColor()
            {
              Red = gd.Color.R,
              Blue = gd.Color.B,
              Green = gd.Color.G,
              Alpha = 255
            });
          }
          // The inverse of GetGradientColor's scaling, so an offset of 0.5 becomes 50.
          // Convert.ToUInt16 rounds to the nearest integer and throws OverflowException for a
          // negative offset.
          offsets.Add(Convert.ToUInt16(gd.Offset * 100));
        }
      }
    }

    /// <summary>
    /// Retrieves the First color in the Gradient
    /// required for chroma studio effects
    /// </summary>
    /// <param name="brush"></param>
    /// <returns></returns>
    public static Color GetFirstColorFromGradient(LinearGradientBrush brush)
    {
      // With a null brush or no stops, the result is default(Color), with A, R, G and B all 0.
      Color clr = default(Color);
      if (brush != null && brush.GradientStops.Count() > 0)
      {
        clr = brush.GradientStops[0].Color;
      }
      return clr;
    }

    /// <summary>
    /// Method to get the Hashcode for the LinearGradient
    /// </summary>
    /// <param name="aBrush1"></param>
    /// <returns></returns>
    public static int getGradientHashCode(LinearGradientBrush aBrush1)
    {
      // XORs each stop's color and offset hashes. Because XOR does not depend on order, reordered
      // stops give the same hash, and two identical stops contribute nothing. A null brush throws.
      int hashCode = 0;
      for (int i = 0; i < aBrush1.GradientStops.Count; ++i)
      {
        hashCode = hashCode ^ aBrush1.GradientStops[i].Color.GetHashCode() ^ aBrush1.GradientStops[i].Offset.GetHashCode();
      }
      return hashCode;
    }

    /// <summary>
    /// Method to compare two Linear Gradients
    /// </summary>
    /// <param name="aBrush1"></param>
    /// <param name="aBrush2"></param>
    /// <returns></returns>
    public static bool ComapreGradients(LinearGradientBrush aBrush1, LinearGradientBrush aBrush2)
    {
      // Null on either side gives false. Otherwise the brush-level properties and stop count must
      // match, and then the stops are compared pairwise in order; the first color or offset
      // mismatch returns false.
      if (aBrush1 != null && aBrush2 != null)
      {
        bool ret = true;
        ret = (aBrush1.ColorInterpolationMode == aBrush2.ColorInterpolationMode) && ret;
        ret = (aBrush1.EndPoint == aBrush2.EndPoint) && ret;
        ret = (aBrush1.MappingMode == aBrush2.MappingMode) && ret;
        ret = (aBrush1.Opacity == aBrush2.Opacity) && ret;
        ret = (aBrush1.StartPoint == aBrush2.StartPoint) && ret;
        ret = (aBrush1.SpreadMethod == aBrush2.SpreadMethod) && ret;
        ret = (aBrush1.GradientStops.Count == aBrush2.GradientStops.Count) && ret;
        if (ret)
        {
          if (aBrush1.GradientStops.Count == aBrush2.GradientStops.Count)
          {
            for (int i = 0; i < aBrush1.GradientStops.Count; ++i)
            {
              ret = (aBrush1.GradientStops[i].Color == aBrush2.GradientStops[i].Color) && ret;
              ret = (aBrush1.GradientStops[i].Offset == aBrush2.GradientStops[i].Offset) && ret;
              if (!ret)
                return ret;
            }
          }
        }
        return ret;
      }
      else
      {
        return false;
      }
    }


    #region CustomColorPicker

    /// <summary>
    /// Method to get the Preset colors for basic colors
    /// </summary>
    /// <returns></returns>
    public static ObservableCollection<Color> GetBasicPresetColors()
    {
      // Loaded from QuickPresetColors.xml only on the first call. If loading fails, the collection
      // stays empty but non-null, so later calls do not retry.
      if (userDefinedBasicColors == null)
      {
        LoadColorsFromFile(ref userDefinedBasicColors, "QuickPresetColors.xml");
      }
      return userDefinedBasicColors;
    }

    /// <summary>
    /// Method to get the Preset Colors for advanced Colors(Chroma Studio)
    /// </summary>
    /// <returns></returns>
    public static ObservableCollection<Color> GetAdvancedPresetColors()
    {
      // Same lazy load as the basic colors, from PresetColors.xml into the Chroma Studio
      // collection.
      if (userDefinedChromaStudioColors == null)
      {
        LoadColorsFromFile(ref userDefinedChromaStudioColors, "PresetColors.xml");
      }
      return userDefinedChromaStudioColors;
    }

    /// <summary>
    /// Loads the Colors from the File to the collection
    /// </summary>
    /// <param name="preColorsList"></param>
    /// <param name="filename"></param>
    private static void LoadColorsFromFile(ref ObservableCollection<Color> preColorsList, string filename)
    {
      XmlDocument doc = new XmlDocument();
      try
      {
        // The field has to be assigned here, through the ref parameter, before any reading,
        // because AddtoColorCollection adds to the static field itself rather than to
        // preColorsList.
        if (preColorsList == null)
        {
          preColorsList = new ObservableCollection<Color>();
        }
        using (XmlReader reader = XmlReader.Create(UtilityFunctions.GetUISettingsPath() + "\\" + filename))
        {
          doc.Load(reader);
          foreach (XmlNode node in doc.DocumentElement.ChildNodes)
          {
            // Only <Color> elements with non-empty text are considered; other elements are
            // skipped.
            if (node.Name == "Color" && node.HasChildNodes && node.FirstChild.Value != string.Empty)
            {
              string str = node.FirstChild.Value;
              // Accepts exactly six or three hex digits without '#', so an entry stored as
              // eight-digit ARGB or with a leading '#' is skipped.
              Regex colorHexRegex = new Regex(@"^(([0-9a-fA-F]{2}){3}|([0-9a-fA-F]){3})$");
              if (colorHexRegex.Match(str).Success)
              {
                // The file name alone chooses the target: "PresetColors.xml" fills the Chroma
                // Studio collection, and any other name fills the basic one.
                AddtoColorCollection(ConvertStringToColor(str), filename == "PresetColors.xml");
              }
            }
          }
          reader.Close();
        }
      }
      catch (Exception ex)
      {
        RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine
            + "Exception: " + Environment.NewLine + ex.ToString());
      }
    }

    /// <summary>
    /// Method to Save the Color to the File
    /// </summary>
    /// <param name="c"></param>
    /// <param name="filename"></param>
    public static void SaveColortoFile(Color c, string filename)
    {
      // The color is added to the in-memory collection before the file is touched, so it stays in
      // memory even if the write fails. Any file name other than "PresetColors.xml" goes into the
      // basic collection, which must already be loaded.
      AddtoColorCollection(c, filename == "PresetColors.xml");
      XmlDocument xmlFile = new XmlDocument();
      try
      {
        using (XmlReader reader = XmlReader.Create(UtilityFunctions.GetUISettingsPath() + "\\" + filename))
        {
          xmlFile.Load(reader);
          // The reader is closed before Save so the file is not still open for reading when it is
          // written back.
          reader.Close();
          XmlNode ColorsNode = xmlFile.DocumentElement;
          XmlNode childNode = xmlFile.CreateElement("Color");
          // Color.ToString() gives "#AARRGGBB", so Substring(3) keeps only RRGGBB; for example
          // "#FF123456" is stored as "123456", the six-digit form LoadColorsFromFile accepts.
          childNode.InnerText = c.ToString().Substring(3);
          ColorsNode.AppendChild(childNode);
          xmlFile.Save(UtilityFunctions.GetUISettingsPath() + "\\" + filename);
        }
      }
      catch (Exception ex)
      {
        RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine
            + "Exception: " + Environment.NewLine + ex.ToString());
      }
    }

    /// <summary>
    /// A Transparent previous color means a new preset and is simply appended. Otherwise the first
    /// file entry whose text equals the previous color's RRGGBB is rewritten in place.
    /// </summary>
    public static void SaveBasicColortoFile(Color c, Color previousColor)
    {
      //For new Color
      if (previousColor == Colors.Transparent)
      {
        UtilityFunctions.SaveColortoFile(c, "QuickPresetColors.xml");
        return;
      }
      //For Editing the Preset Color
      XmlDocument xmlFile = new XmlDocument();
      try
      {
        using (XmlReader reader = XmlReader.Create(UtilityFunctions.GetUISettingsPath() + "\\QuickPresetColors.xml"))
        {
          xmlFile.Load(reader);
          reader.Close();

          foreach (XmlNode node in xmlFile.DocumentElement.ChildNodes)
          {
            if (node.Name == "Color" && node.HasChildNodes && node.FirstChild.Value != string.Empty)
            {
              if (node.FirstChild.Value == previousColor.ToString().Substring(3))
              {
                node.FirstChild.Value = c.ToString().Substring(3);
                break;
              }
            }
          }

          xmlFile.Save(UtilityFunctions.GetUISettingsPath() + "\\QuickPresetColors.xml");
        }

        // The in-memory collection changes only after the file has been saved. Removing and
        // inserting at the same index keeps the edited color in its original position.
        var previouscolorpreset = userDefinedBasicColors.Where(p => p.Equals(previousColor)).FirstOrDefault();
        int index = userDefinedBasicColors.IndexOf(previouscolorpreset);
        userDefinedBasicColors.RemoveAt(index);
        userDefinedBasicColors.Insert(index, c);
      }
      catch (Exception ex)
      {
        RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine
            + "Exception: " + Environment.NewLine + ex.ToString());
      }
    }

    /// <summary>
    /// Removes the color from the File
    /// </summary>
    /// <param name="color"></param>
    public static void RemoveAdvancedColorFromFile(Color color)
    {
      // Removes the first PresetColors.xml entry whose text exactly equals the color's RRGGBB
      // string, then removes that color from the Chroma Studio collection.
      XmlDocument xmlFile = new XmlDocument();
      try
      {
        using (XmlReader reader = XmlReader.Create(UtilityFunctions.GetUISettingsPath() + "\\PresetColors.xml"))
        {
          xmlFile.Load(reader);
          reader.Close();

          foreach (XmlNode node in xmlFile.DocumentElement.ChildNodes)
          {
            if (node.Name == "Color" && node.HasChildNodes && node.FirstChild.Value != string.Empty)
            {
              if (node.FirstChild.Value == color.ToString().Substring(3))
              {
                // Only the first match is removed. The break also stops the loop over a child list
                // that the removal has just changed.
                xmlFile.DocumentElement.RemoveChild(node);
                break;
              }
            }
          }
          xmlFile.Save(UtilityFunctions.GetUISettingsPath() + "\\PresetColors.xml");
        }
        var colorpreset = userDefinedChromaStudioColors.Where(p => p.Equals(color)).FirstOrDefault();
        int index = userDefinedChromaStudioColors.IndexOf(colorpreset);
        userDefinedChromaStudioColors.RemoveAt(index);
      }
      catch (Exception ex)
      {
        RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine
            + "Exception: " + Environment.NewLine + ex.ToString());
      }
    }

    /// <summary>
    /// Removes the color from the file
    /// </summary>
    /// <param name="color"></param>
    public static void RemoveColorFromFile(Color color)
    {
      // Same removal as RemoveAdvancedColorFromFile, applied to QuickPresetColors.xml and the
      // basic collection.
      XmlDocument xmlFile = new XmlDocument();
      try
      {
        using (XmlReader reader = XmlReader.Create(UtilityFunctions.GetUISettingsPath() + "\\QuickPresetColors.xml"))
        {
          xmlFile.Load(reader);
          reader.Close();

          foreach (XmlNode node in xmlFile.DocumentElement.ChildNodes)
          {
            if (node.Name == "Color" && node.HasChildNodes && node.FirstChild.Value != string.Empty)
            {
              if (node.FirstChild.Value == color.ToString().Substring(3))
              {
                xmlFile.DocumentElement.RemoveChild(node);
                break;
              }
            }
          }
          xmlFile.Save(UtilityFunctions.GetUISettingsPath() + "\\QuickPresetColors.xml");
        }
        var colorpreset = userDefinedBasicColors.Where(p => p.Equals(color)).FirstOrDefault();
        int index = userDefinedBasicColors.IndexOf(colorpreset);
        userDefinedBasicColors.RemoveAt(index);
      }
      catch (Exception ex)
      {
        RzLogger.WriteLogs("Device Name: " + ApplicationSetting.GetApplicationSettingInstance().CurrentDevice.Name + Environment.NewLine
            + "Exception: " + Environment.NewLine + ex.ToString());
      }
    }

    /// <summary>
    /// Adds the Newly added color to the collection
    /// </summary>
    /// <param name="c"></param>
    private static void AddtoColorCollection(Color c, bool isadvance)
    {
      // The chosen collection must already be loaded by its Get*PresetColors method, or the Add
      // call throws NullReferenceException.
      if (isadvance == true)
      {
        userDefinedChromaStudioColors.Add(c);
      }
      else
      {
        userDefinedBasicColors.Add(c);
      }
    }

    /// <summary>
    /// Convert RzColor to Media.Color
    /// </summary>
    /// <param name="rzClr"></param>
    /// <returns></returns>
    public static Color RzColorToColor(Contract.Common.RzColor rzClr)
    {
      Color clr = new Color();
      // Non-blank colors are opaque, with alpha forced to 255 and the RzColor Alpha ignored; blank
      // colors become Colors.Transparent.
      if (!rzClr.IsBlank)
      {
        clr.R = rzClr.Red;
        clr.B = rzClr.Blue;
        clr.G = rzClr.Green;
        clr.A = 255;
      }
      else
      {
        clr = Colors.Transparent;
      }
      return clr;
    }
    #endregion

    /// <summary>
    /// Returns the Base Directory of the Application
    /// </summary>
    /// <returns></returns>
    public static string GetBaseDirectoryPath()
    {
      // This is the folder the running application was loaded from; the resource and module
      // lookups build their paths relative to it.
      return AppDomain.CurrentDomain.BaseDirectory;
    }

    /// <summary>
    /// returns the path of the Settings folder for storing the UI Settings of the Application. 
    /// This will remian same for all user accounts including all windows users
    /// </summary>
    /// <returns></returns>
    public static string GetUISettingsPath()
    {
      // Combines the machine-wide application-data folder with the "synapseui_settings" value from
      // the app config. If that key is missing, the null argument makes Path.Combine throw.
      return Path.Combine(
                          Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                          ConfigurationManager.AppSettings["synapseui_settings"]);
    }

    /// <summary>
    /// Only Special Keys are allowed to get mapped in the special keys category, hence checking if the key allowed or not
    /// </summary>
    /// <param name="keyCode"></param>
    /// <returns></returns>
    public static bool CheckSpecialKeyPress(Keys keyCode)
    {
      // Returns true only for the listed media, volume, Windows, sleep and None keys and the raw
      // key code 255; any other key, such as Keys.A, gives false.
      if (keyCode != Keys.MediaStop &&
          keyCode != Keys.MediaPreviousTrack
          && keyCode != Keys.MediaPlayPause
          && keyCode != Keys.MediaNextTrack
          && keyCode != Keys.LWin
          && keyCode != Keys.RWin
          && keyCode != Keys.VolumeDown
          && keyCode != Keys.VolumeUp
          && keyCode != Keys.VolumeMute
          && keyCode != Keys.Sleep
          && keyCode != (Keys)255
          && keyCode != Keys.None)
      {
        return false;
      }
      else
      {
        return true;
      }
    }
    #endregion
  }

}
