/*
 * Color and gradient helpers: RzRgbItem holds one RGB triple, RzPatternStop pairs a color with a
 * position, and RzPatternItem collects stops into a gradient. RzConverter builds these from XML,
 * taking each stop's color from Red, Green and Blue child elements and its position from a percent
 * marker. Its string conversions fall back to a default instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Ixtelin.Welbevia.Common
{
  [Serializable]
  public class RzRgbItem
  {
    private RzRgbItem() { }
    public RzRgbItem(byte r, byte g, byte b,bool isnullpropertyvalue)
    {
      R = r;
      G = g;
      B = b;
      IsNullPropertyValue = isnullpropertyvalue;
    }

    public byte R;
    public byte G;
    public byte B;
    public bool IsNullPropertyValue;

    public bool Equals(RzRgbItem value)
    {
      // Compares only the three channels and ignores IsNullPropertyValue; as an overload rather
      // than an override of object.Equals, it is not used by collections or ==, and a null
      // argument throws.
      return R == value.R && G == value.G && B == value.B;
    }

    public void Copy(RzRgbItem value)
    {
      R = value.R;
      G = value.G;
      B = value.B;
      IsNullPropertyValue = value.IsNullPropertyValue;
    }
  }

  [Serializable]
  public class RzPatternStop
  {
    public RzPatternStop()
    {
      Stop = -1;
    }

    public Contract.Common.RzColor Color
    {
      get;
      set;
    }

    public double Stop
    {
      get;
      set;
    }
  }

  public class RzPatternItem
  {
    private List<RzPatternStop> _Stops = new List<RzPatternStop>();

    public RzPatternItem()
    {
    }

    public List<RzPatternStop> Stops
    {
      get
      {
        // The list is created with the item and never reassigned, so it is never null; callers add
        // stops to it directly.
        return _Stops;
      }
    }

    public bool IsEmpty
    {
      get
      {
        return (_Stops.Count == 0);
      }
    }
  }

  public class RzPresetPattern
  {
    public string Id = "";
    public RzPatternItem Pattern = new RzPatternItem();
  }

  public static class RzConverter
  {
    public static int SafeStringToInt(string str, int defaultvalue)
    {
      int value = defaultvalue;
      if (string.IsNullOrEmpty(str))
        return value;

      if (str.StartsWith("0x"))
      {
        // Hex only with lowercase 0x: "0x1F" becomes "1F" and parses to 31, while "0X1F" falls to
        // the decimal parse below and returns the default.
        if (!int.TryParse(str.Replace("0x", ""), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out value))
          value = defaultvalue;
        return value;
      }

      // Decimal parsing uses the current culture; TryParse sets value to 0 on failure, hence the
      // reset to the default.
      if (!int.TryParse(str, out value))
        value = defaultvalue;

      return value;
    }

    public static double SafeStringToDouble(string str, double defaultvalue)
    {
      double value = defaultvalue;
      // en-US with NumberStyles.Any accepts thousands separators, so "1,234.5" gives 1234.5; null
      // or unparseable text gives the default.
      if (!double.TryParse(str, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.GetCultureInfo("en-US"), out value))
        value = defaultvalue;

      return value;
    }

    public static byte SafeStringToByte(string str, byte defaultvalue)
    {
      if (str == null)
        return defaultvalue;

      byte color_value = defaultvalue;
      // Values outside 0 to 255, such as "256" or "-1", return the default.
      if (!byte.TryParse(str, out color_value))
        color_value = defaultvalue;

      return color_value;
    }

    public static int SafeXmlToInt(XAttribute attrib, int defaultvalue)
    {
      if (attrib == null)
        return defaultvalue;

      return SafeStringToInt(attrib.Value, defaultvalue);
    }

    public static bool ToBool(string value)
    {
      if (string.IsNullOrEmpty(value))
        return false;

      // Trimmed and case-insensitive: " FALSE " and "0" are false, while any other non-empty text,
      // including "no" or whitespace only, is true.
      if (string.Compare(value.Trim(), "0", true) == 0)
        return false;

      if (string.Compare(value.Trim(), "false", true) == 0)
        return false;

      return true;
    }

    public static string ToString(bool value)
    {
      if (value == false)
        return "0";

      return "1";
    }

    public static Contract.Common.RzColor ToRgbItem(XElement element)
    {
      Contract.Common.RzColor item = new Contract.Common.RzColor();
      if (element != null)
      {
        // A missing child element casts to a null string, so that channel becomes 0.
        item.Red = SafeStringToByte((string)element.Element("Red"), 0);
        item.Green =  SafeStringToByte((string)element.Element("Green"), 0);
        item.Blue = SafeStringToByte((string)element.Element("Blue"), 0);
      }

      return item;
    }

    public static RzPatternStop ToPatternStop(XElement element)
    {
      if (element != null)
      {
        RzPatternStop item = new RzPatternStop();

        XAttribute attrib = element.Attribute("marker");
        if (attrib != null && string.IsNullOrEmpty(attrib.Value) == false)
        {
          // The marker is a percentage, so marker "50" gives position 0.5.
          item.Stop = SafeStringToInt(attrib.Value, -1) / 100.0;
          item.Color = ToRgbItem(element.Element("Color"));

          if (item.Stop > -1)
            return item;
        }
      }

      return null;
    }

    public static RzPresetPattern ToPresetPattern(XElement element)
    {
      if (element != null)
      {
        RzPresetPattern item = new RzPresetPattern();

        XAttribute attrib = element.Attribute("id");
        if (attrib != null && string.IsNullOrEmpty(attrib.Value) == false)
        {
          item.Id = attrib.Value;

          // Matches Stop elements at any depth, in document order, skipping any that do not parse;
          // XML names are case-sensitive, so presets need capital Stop while custom patterns below
          // use lowercase stop.
          foreach (XElement child in element.Descendants("Stop"))
          {
            RzPatternStop stop = ToPatternStop(child);
            if (stop != null)
              item.Pattern.Stops.Add(stop);
          }

          return item;
        }
      }

      return null;
    }

    public static RzPatternItem ToCustomPattern(XElement element)
    {
      if (element != null)
      {
        RzPatternItem item = new RzPatternItem();

       
        foreach (XElement child in element.Descendants("stop"))
        {
          RzPatternStop stop = ToPatternStop(child);
          if (stop != null)
            item.Stops.Add(stop);
        }

        // Returns an empty pattern, not null, when there are no stop descendants; unlike presets,
        // no id is required.
        return item;
      }

      return null;
    }

    /// <summary>
    /// Effect type names are static readonly rather than const, so other assemblies read the value
    /// at run time.
    /// </summary>
    public static readonly string RIPPLE = "RIPPLE";
    public static readonly string WAVE = "WAVE";
    public static readonly string BREATHING = "BREATHING";
    public static readonly string FIRE = "FIRE";
    public static readonly string STATIC = "STATIC";
    public static readonly string REACTIVE = "REACTIVE";
    public static readonly string SPECTRUM = "SPECTRUM";
    public static readonly string STARLIGHT = "STARLIGHT";

  }
}
