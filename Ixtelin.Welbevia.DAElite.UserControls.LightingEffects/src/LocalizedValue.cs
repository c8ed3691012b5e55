/*
 * Looks up a string resource by key in the current WPF application, logging any failure and
 * returning null.
 */
using System;
using System.Windows;
using Ixtelin.Welbevia.Logging;

namespace Ixtelin.Welbevia.DAElite.UserControls.LightingEffects
{
    public static class LocalizedValue
    {
        public static string GetLocalizedValue(this string value)
        {
            try
            {
                // A missing key yields null; a non-string resource makes the cast throw, which
                // lands in the catch.
                return (string) Application.Current.TryFindResource(value);
            }
            catch (Exception ex)
            {
                RzLogger.WriteLine("GetLocalizedValue() in LocalizedValue in DAElite: Key: " + value + ", Exception: " + ex.ToString());
                return null;
            }
        }
    }
}
