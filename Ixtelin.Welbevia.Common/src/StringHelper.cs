using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Fills "{Name}" style templates from an object's properties by rewriting each key to a positional
/// index and then calling string.Format.
/// </summary>
public static class StringHelper
{
    public static string FormatWith(this string format, object source)
    {
        return FormatWith(format, null, source);
    }

    ///  <summary> 
	///  Extension method that replaces keys in a string with the values of matching object properties. 
	///  </summary> 
	///  <param name="format">The format override to use when formatting objects.</param> 
	///  <param name="provider">An IFormatProvider that supplies culture-specific formatting information.</param>
	///  <param name="source">The source object to pull replacement values from.</param> 
	///  <returns>The formatted string.</returns> 
    public static string FormatWith(this string format, IFormatProvider provider, object source)
    {
        if (format == null)
        {
            throw new ArgumentNullException("format");
        }

        // A key may carry a format suffix like ":N2" and sit inside several braces; the captured
        // brace counts are written back unchanged so that string.Format still sees doubled braces
        // as escapes.
        System.Text.RegularExpressions.Regex r =
          new System.Text.RegularExpressions.Regex(@"(?<start>\{)+(?<property>[\w\.\[\]]+)(?<format>:[^}]+)?(?<end>\})+",
          System.Text.RegularExpressions.RegexOptions.CultureInvariant | System.Text.RegularExpressions.RegexOptions.Compiled |
          System.Text.RegularExpressions.RegexOptions.IgnoreCase);

        List<object> values = new List<object>();
        // Each match appends one value, so its index is the list count minus one. For example
        // "{Name} is {Age:D3}" becomes "{0} is {1:D3}" with values [Name, Age].
        string rewrittenFormat = r.Replace(format, delegate(System.Text.RegularExpressions.Match m)
            {
                System.Text.RegularExpressions.Group startGroup = m.Groups["start"];
                System.Text.RegularExpressions.Group propertyGroup = m.Groups["property"];
                System.Text.RegularExpressions.Group formatGroup = m.Groups["format"];
                System.Text.RegularExpressions.Group endGroup = m.Groups["end"];

                // The key "0" stands for the source object itself; any other key is evaluated as a
                // property path on the source, which can include dots and indexers.
                values.Add((propertyGroup.Value == "0")
                  ? source
                  : System.Web.UI.DataBinder.Eval(source, propertyGroup.Value));

                return new string('{', startGroup.Captures.Count) + (values.Count - 1) + formatGroup.Value
                  + new string('}', endGroup.Captures.Count);
            });

        return string.Format(provider, rewrittenFormat, values.ToArray());
    }
}
