/*
 * Holds the observable state behind a mouse sensitivity (DPI) setting. DPILimit carries an allowed
 * range and step size, SensitivityStages describes one stage with its X/Y values, display name and
 * visibility, and MouseDPIModel groups five default stages with the selected stage, mode flags and
 * a limit. Every setter compares the incoming value with the stored one and calls
 * OnPropertyChanged with the property name, old value and new value only when they differ, so
 * assigning the current value raises nothing. Stage names are looked up by key in the application
 * settings: the English dictionary when CurrentCulture is "en-US", otherwise OthersDictionary.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.Model
{
  /// <summary>
  /// Range settings for DPI values; nothing in this class keeps Minimum at or below Maximum, or
  /// Steps above zero, so callers must keep those consistent.
  /// </summary>
  public class DPILimit : ObservableObjectModel
  {
    private int minimumValue;
    private int maximumValue;
    private int stepValue;
    private bool isXYEnable;

    /// <summary>
    /// Defaults give a range of 100 to 1000 in steps of 50 (19 reachable values), with separate X/Y
    /// enabled.
    /// </summary>
    public DPILimit()
    {
      isXYEnable = true;
      minimumValue = 100;
      maximumValue = 1000;
      stepValue = 50;
    }

    public int Minimum
    {
      get
      {
        return minimumValue;
      }

      set
      {
        if (minimumValue != value)
        {
          // The old value is captured before the field is overwritten so that listeners receive
          // both the previous and the new value.
          int temp = minimumValue;
          minimumValue = value;
          OnPropertyChanged("Minimum", temp, value);
        }
      }
    }

    public int Maximum
    {
      get
      {
        return maximumValue;
      }

      set
      {
        if (maximumValue != value)
        {
          int temp = maximumValue;
          maximumValue = value;
          OnPropertyChanged("Maximum", temp, value);
        }
      }
    }

    public int Steps
    {
      get
      {
        return stepValue;
      }

      set
      {
        if (stepValue != value)
        {
          int temp = stepValue;
          stepValue = value;
          OnPropertyChanged("Steps", temp, value);
        }
      }
    }

    public bool IsXY
    {
      get
      {
        return isXYEnable;
      }
      set
      {
        if (isXYEnable != value)
        {
          bool temp = isXYEnable;
          isXYEnable = value;
          OnPropertyChanged("IsXY", temp, value);
        }
      }
    }
  }

  /// <summary>
  /// Aggregates the stage list, the current selection and the screen's mode flags; its own X and Y
  /// are separate fields, and nothing here copies them to or from any stage.
  /// </summary>
  public class MouseDPIModel : ObservableObjectModel
  {
    private int numberOfStages;
    private int selectedStage;
    private List<SensitivityStages> stages;
    private DPILimit limitValue;
    private bool isKeyMapping;
    private bool isStages;
    private int xValue;
    private int yValue;
    private bool isXY;
    private bool isAnimation;
    private string thumbText;
    /// <summary>
    /// Starts true, while the other bool fields start false by default.
    /// </summary>
    private bool m_XYVisible = true;

    public MouseDPIModel()
    {
      // Assigned through the property rather than the field, so a true setting raises an IsStages
      // notification during construction; the same applies to IsAnimation below.
      IsStages = ApplicationSetting.GetApplicationSettingInstance().SensitivityMode;
      // Matches the five stages added at the end of the constructor; later changes to
      // NumberOfStages and to Stages are not kept in step with each other.
      numberOfStages = 5;
      // Starts at 1; nothing in this class checks the selection against the number of stages.
      selectedStage = 1;
      isKeyMapping = false;
      IsAnimation = true;
      limitValue = new DPILimit();
      stages = new List<SensitivityStages>();
      SensitivityStages Stage1 = new SensitivityStages();
      Stage1.IsXYSensitivity = false;
      Stage1.IsActive = true;
      Stage1.IsVisible = Visibility.Visible;
      // First throws if no entry has the key, so construction requires "Stage1" through "Stage5"
      // to be present in whichever dictionary the current culture selects.
      Stage1.StageName = ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US" ? ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Stage1").First().Value : ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Stage1").First().Value;
      // The key is stored alongside the resolved name so UpdateTranslations can look the name up
      // again after the culture changes.
      Stage1.NameLanguageKey = "Stage1";
      Stage1.X = 100;
      Stage1.Y = 100;
      SensitivityStages Stage2 = new SensitivityStages();
      // Stage2 is the first default with separate X and Y values (2000 and 1500); stages with
      // IsXYSensitivity false use equal X and Y.
      Stage2.IsXYSensitivity = true;
      Stage2.IsActive = true;
      Stage2.IsVisible = Visibility.Visible;
      Stage2.StageName = ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US" ? ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Stage2").First().Value : ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Stage2").First().Value;
      Stage2.NameLanguageKey = "Stage2";
      Stage2.X = 2000;
      Stage2.Y = 1500;
      SensitivityStages Stage3 = new SensitivityStages();
      Stage3.IsXYSensitivity = false;
      Stage3.IsActive = true;
      Stage3.IsVisible = Visibility.Visible;
      Stage3.StageName = ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US" ? ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Stage3").First().Value : ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Stage3").First().Value;
      Stage3.NameLanguageKey = "Stage3";
      Stage3.X = 3000;
      Stage3.Y = 3000;
      SensitivityStages Stage4 = new SensitivityStages();
      Stage4.IsXYSensitivity = true;
      // Stages 4 and 5 start inactive and hidden, so by default only the first three stages are
      // shown.
      Stage4.IsActive = false;
      Stage4.IsVisible = Visibility.Hidden;
      Stage4.StageName = ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US" ? ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Stage4").First().Value : ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Stage4").First().Value;
      Stage4.NameLanguageKey = "Stage4";
      Stage4.X = 4000;
      Stage4.Y = 3000;
      SensitivityStages Stage5 = new SensitivityStages();
      Stage5.IsXYSensitivity = false;
      Stage5.IsActive = false;
      Stage5.IsVisible = Visibility.Hidden;
      Stage5.StageName = ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US" ? ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "Stage5").First().Value : ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "Stage5").First().Value;
      Stage5.NameLanguageKey = "Stage5";
      Stage5.X = 5000;
      Stage5.Y = 5000;
      // Insertion order fixes list positions: Stage1 is at index 0 and Stage5 at index 4.
      stages.Add(Stage1);
      stages.Add(Stage2);
      stages.Add(Stage3);
      stages.Add(Stage4);
      stages.Add(Stage5);
    }

    public bool IsKeyMapping
    {
      get
      {
        return isKeyMapping;
      }

      set
      {
        if (isKeyMapping != value)
        {
          bool temp = isKeyMapping;
          isKeyMapping = value;
          OnPropertyChanged("IsKeyMapping", temp, value);
        }
      }
    }

    public bool IsAnimation
    {
      get
      {
        return isAnimation;
      }

      set
      {
        if (isAnimation != value)
        {
          bool temp = isAnimation;
          isAnimation = value;
          OnPropertyChanged("IsAnimation", temp, value);
        }
      }
    }

    public string ThumbText
    {
      get
      {
        return thumbText;
      }

      set
      {
        if (thumbText != value)
        {
          string temp = thumbText;
          thumbText = value;
          OnPropertyChanged("ThumbText", temp, value);
        }
      }
    }

    public bool IsStages
    {
      get
      {
        return isStages;
      }

      set
      {
        if (isStages != value)
        {
          bool temp = isStages;
          isStages = value;
          OnPropertyChanged("IsStages", temp, value);
        }
      }
    }

    public DPILimit Limit
    {
      get
      {
        return limitValue;
      }

      set
      {
        if (limitValue != value)
        {
          DPILimit temp = limitValue;
          limitValue = value;
          OnPropertyChanged("Limit", temp, value);
        }
      }
    }

    /// <summary>
    /// Holds a plain number; whether it counts from 0 or 1 is left to callers, as no stage lookup
    /// uses it here.
    /// </summary>
    public int SelectedSensitivityStageNumber
    {
      get
      {
        return selectedStage;
      }

      set
      {
        if (selectedStage != value)
        {
          int temp = selectedStage;
          selectedStage = value;
          OnPropertyChanged("SelectedSensitivityStageNumber", temp, value);
        }
      }
    }

    public List<SensitivityStages> Stages
    {
      get
      {
        return stages;
      }

      set
      {
        // List comparison is by reference, so adding, removing or editing stages inside the
        // existing list raises no Stages notification; only assigning a different list does.
        if (stages != value)
        {
          List<SensitivityStages> temp = stages;
          stages = value;
          OnPropertyChanged("Stages", temp, value);
        }
      }
    }

    public int NumberOfStages
    {
      get
      {
        return numberOfStages;
      }

      set
      {
        if (numberOfStages != value)
        {
          int temp = numberOfStages;
          numberOfStages = value;
          OnPropertyChanged("NumberOfStages", temp, value);
        }
      }
    }

    /// <summary>
    /// Standalone X value; it is not derived from the selected stage.
    /// </summary>
    public int X
    {
      get
      {
        return xValue;
      }

      set
      {
        if (xValue != value)
        {
          int temp = xValue;
          xValue = value;
          OnPropertyChanged("X", temp, value);
        }
      }
    }

    public int Y
    {
      get
      {
        return yValue;
      }

      set
      {
        if (yValue != value)
        {
          int temp = yValue;
          yValue = value;
          OnPropertyChanged("Y", temp, value);
        }
      }
    }

    public bool IsXYSensitivity
    {
      get
      {
        return isXY;
      }

      set
      {
        if (isXY != value)
        {
          bool temp = isXY;
          isXY = value;
          OnPropertyChanged("IsXYSensitivity", temp, value);
        }
      }
    }

    /// <summary>
    /// Not linked to IsXYSensitivity or DPILimit.IsXY; each flag is set on its own.
    /// </summary>
    public bool XYVisible
    {
      get
      {
        return m_XYVisible;
      }
      set
      {
        if (m_XYVisible != value)
        {
          bool temp = m_XYVisible;
          m_XYVisible = value;
          OnPropertyChanged("XYVisible", temp, value);
        }
      }
    }
  }

  /// <summary>
  /// One sensitivity stage. A new instance is inactive, has X and Y of 100, an empty name and a
  /// null language key, and its visibility is Visibility.Visible because that is the enum's default
  /// value.
  /// </summary>
  public class SensitivityStages : ObservableObjectModel
  {
    private bool isXYSensitivity;
    private int xValue;
    private int yValue;
    private string stageName;
    private bool isActive;
    private Visibility isVisible;
    private string nameLanguageKey;

    public SensitivityStages()
    {
      isXYSensitivity = false;
      xValue = 100;
      yValue = 100;
      isActive = false;
      stageName = string.Empty;
    }

    public string StageName
    {
      get
      {
        return stageName;
      }

      set
      {
        if (stageName != value)
        {
          string temp = stageName;
          stageName = value;
          OnPropertyChanged("StageName", temp, value);
        }
      }
    }

    public string NameLanguageKey
    {
      get
      {
        return nameLanguageKey;
      }

      set
      {
        if (nameLanguageKey != value)
        {
          string temp = nameLanguageKey;
          nameLanguageKey = value;
          OnPropertyChanged("NameLanguageKey", temp, value);
        }
      }
    }

    public Visibility IsVisible
    {
      get
      {
        return isVisible;
      }

      set
      {
        if (isVisible != value)
        {
          Visibility temp = isVisible;
          isVisible = value;
          OnPropertyChanged("IsVisible", temp, value);
        }
      }
    }

    public int X
    {
      get
      {
        return xValue;
      }

      set
      {
        if (xValue != value)
        {
          int temp = xValue;
          xValue = value;
          OnPropertyChanged("X", temp, value);
        }
      }
    }

    public int Y
    {
      get
      {
        return yValue;
      }

      set
      {
        if (yValue != value)
        {
          int temp = yValue;
          yValue = value;
          OnPropertyChanged("Y", temp, value);
        }
      }
    }

    public bool IsXYSensitivity
    {
      get
      {
        return isXYSensitivity;
      }

      set
      {
        if (isXYSensitivity != value)
        {
          bool temp = isXYSensitivity;
          isXYSensitivity = value;
          OnPropertyChanged("IsXYSensitivity", temp, value);
        }
      }
    }

    public bool IsActive
    {
      get
      {
        return isActive;
      }

      set
      {
        if (isActive != value)
        {
          bool temp = isActive;
          isActive = value;
          OnPropertyChanged("IsActive", temp, value);
        }
      }
    }

    /// <summary>
    /// Re-resolves StageName from NameLanguageKey for the current culture. For example, a stage
    /// keyed "Stage3" takes the "Stage3" entry from OthersDictionary when CurrentCulture is not
    /// "en-US".
    /// </summary>
    public void UpdateTranslations()
    {
      // Stages that were never given a key keep whatever name they have.
      if (nameLanguageKey != null)
      {
        string temp = stageName;
        if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
        {
          // The field is written directly instead of through StageName, so the setter's equality
          // check is bypassed; First throws if the key is absent from the dictionary.
          stageName = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == nameLanguageKey).First().Value;
        }
        else
        {
          stageName = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == nameLanguageKey).First().Value;
        }

        // Raised every time this runs, even when the looked-up name equals the old one, so bound
        // views always refresh after a culture change.
        OnPropertyChanged("StageName", temp, stageName);
      }
    }
  }
}
