/*
 * Defines WPF attached properties, owned by LED, that let any DependencyObject carry extra
 * per-object data: boolean flags, row and column numbers, numeric identifiers, a name, a handle,
 * an effect object and a margin value. Each property is registered once, when the LED type is
 * first initialized, and a pair of static GetX/SetX methods reads and writes it on a given target
 * object. That accessor pair is the pattern XAML needs to resolve LED.X attribute syntax. No
 * registration supplies a change callback, so setting a value only stores it on the target, and
 * other code must read it back.
 */
using System.Windows;

namespace Ixtelin.Welbevia.CustomProperties
{
    /// <summary>
    /// Holds only static members, so every value lives on the target objects rather than on any LED
    /// instance.
    /// </summary>
    public class LED : DependencyObject
    {
        /// <summary>
        /// Registration is keyed by name and owner type, so each name may be registered only once
        /// with LED; a repeated name would throw during type initialization.
        /// </summary>
        public static readonly DependencyProperty IsExternalLED = DependencyProperty.RegisterAttached(
            "IsExternalLED", typeof(bool), typeof(LED), new PropertyMetadata(false));

        /// <summary>
        /// Unboxing with a direct cast is sound because SetValue rejects values that do not match
        /// the registered type, and an object with no local value reads back the metadata default
        /// of false. A null d throws a NullReferenceException, and calling from a thread other than
        /// the one that owns d throws.
        /// </summary>
        public static bool GetIsExternalLED(DependencyObject d)
        {
            return (bool)d.GetValue(IsExternalLED);
        }

        /// <summary>
        /// Only stores the value; because no change callback is registered, nothing reacts here.
        /// </summary>
        public static void SetIsExternalLED(DependencyObject d, bool value)
        {
            d.SetValue(IsExternalLED, value);
        }

        public static readonly DependencyProperty IsLEDProperty = DependencyProperty.RegisterAttached(
            "IsLED", typeof(bool), typeof(LED), new PropertyMetadata(false));

        public static bool GetIsLED(DependencyObject d)
        {
            return (bool)d.GetValue(IsLEDProperty);
        }

        public static void SetIsLED(DependencyObject d, bool value)
        {
            d.SetValue(IsLEDProperty, value);
        }

        /// <summary>
        /// Has the same name as the selection properties of some WPF controls but is a separate
        /// property, because the owner type is LED; reading it never reflects a control's own
        /// selection state.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.RegisterAttached(
            "IsSelected", typeof(bool), typeof(LED), new PropertyMetadata(false));

        public static bool GetIsSelected(DependencyObject d)
        {
            return (bool)d.GetValue(IsSelectedProperty);
        }

        public static void SetIsSelected(DependencyObject d, bool value)
        {
            d.SetValue(IsSelectedProperty, value);
        }

        public static readonly DependencyProperty IsControlPressed = DependencyProperty.RegisterAttached(
            "IsControlPressed", typeof(bool), typeof(LED), new PropertyMetadata(false));

        public static bool GetIsControlPressed(DependencyObject d)
        {
            return (bool)d.GetValue(IsControlPressed);
        }

        public static void SetIsControlPressed(DependencyObject d, bool value)
        {
            d.SetValue(IsControlPressed, value);
        }

        /// <summary>
        /// Defaults to 0, so an object that was never assigned a strip cannot be told apart from
        /// one explicitly set to strip 0.
        /// </summary>
        public static readonly DependencyProperty StripNumber = DependencyProperty.RegisterAttached(
            "StripNumber", typeof(int), typeof(LED), new PropertyMetadata(0));

        public static int GetStripNumber(DependencyObject d)
        {
            return (int)d.GetValue(StripNumber);
        }

        public static void SetStripNumber(DependencyObject d, int value)
        {
            d.SetValue(StripNumber, value);
        }

        public static readonly DependencyProperty IsMapped = DependencyProperty.RegisterAttached(
            "IsMapped", typeof(bool), typeof(LED), new PropertyMetadata(false));

        public static bool GetIsMapped(DependencyObject d)
        {
            return (bool)d.GetValue(IsMapped);
        }

        public static void SetIsMapped(DependencyObject d, bool value)
        {
            d.SetValue(IsMapped, value);
        }

        public static readonly DependencyProperty DefaultLEDMask = DependencyProperty.RegisterAttached(
            "DefaultLEDMask", typeof(bool), typeof(LED), new PropertyMetadata(false));

        public static bool GetDefaultLEDMask(DependencyObject d)
        {
            return (bool)d.GetValue(DefaultLEDMask);
        }

        public static void SetDefaultLEDMask(DependencyObject d, bool value)
        {
            d.SetValue(DefaultLEDMask, value);
        }

        /// <summary>
        /// Separate from Grid.Row because the owner differs, so setting it does not position an
        /// element in a Grid.
        /// </summary>
        public static readonly DependencyProperty Row = DependencyProperty.RegisterAttached(
            "Row", typeof(int), typeof(LED), new PropertyMetadata(0));

        public static int GetRow(DependencyObject d)
        {
            return (int)d.GetValue(Row);
        }

        public static void SetRow(DependencyObject d, int value)
        {
            d.SetValue(Row, value);
        }

        /// <summary>
        /// Like Row, reading it returns 0 for any object where it was never set.
        /// </summary>
        public static readonly DependencyProperty Column = DependencyProperty.RegisterAttached(
            "Column", typeof(int), typeof(LED), new PropertyMetadata(0));

        public static int GetColumn(DependencyObject d)
        {
            return (int)d.GetValue(Column);
        }

        public static void SetColumn(DependencyObject d, int value)
        {
            d.SetValue(Column, value);
        }

        public static readonly DependencyProperty TagNumber = DependencyProperty.RegisterAttached(
            "TagNumber", typeof(int), typeof(LED), new PropertyMetadata(0));

        public static int GetTagNumber(DependencyObject d)
        {
            return (int)d.GetValue(TagNumber);
        }

        public static void SetTagNumber(DependencyObject d, int value)
        {
            d.SetValue(TagNumber, value);
        }

        /// <summary>
        /// The default must be boxed as a uint, hence 0U; a plain int 0 would fail WPF's check that
        /// the default matches the property type, and registration would throw.
        /// </summary>
        public static readonly DependencyProperty ProductId = DependencyProperty.RegisterAttached(
            "ProductId", typeof(uint), typeof(LED), new PropertyMetadata(0U));

        /// <summary>
        /// The cast to uint matches the registered type; casting the boxed value to int instead
        /// would throw InvalidCastException.
        /// </summary>
        public static uint GetProductId(DependencyObject d)
        {
            return (uint)d.GetValue(ProductId);
        }

        public static void SetProductId(DependencyObject d, uint value)
        {
            d.SetValue(ProductId, value);
        }

        public static readonly DependencyProperty EditionID = DependencyProperty.RegisterAttached(
            "EditionID", typeof(uint), typeof(LED), new PropertyMetadata(0U));

        public static uint GetEditionID(DependencyObject d)
        {
            return (uint)d.GetValue(EditionID);
        }

        public static void SetEditionID(DependencyObject d, uint value)
        {
            d.SetValue(EditionID, value);
        }

        public static readonly DependencyProperty LayoutID = DependencyProperty.RegisterAttached(
            "LayoutID", typeof(uint), typeof(LED), new PropertyMetadata(0U));

        public static uint GetLayoutID(DependencyObject d)
        {
            return (uint)d.GetValue(LayoutID);
        }

        public static void SetLayoutID(DependencyObject d, uint value)
        {
            d.SetValue(LayoutID, value);
        }

        /// <summary>
        /// Because string is a reference type, SetProductName accepts null, and GetProductName then
        /// returns null rather than the default.
        /// </summary>
        public static readonly DependencyProperty ProductName = DependencyProperty.RegisterAttached(
            "ProductName", typeof(string), typeof(LED), new PropertyMetadata(""));

        public static string GetProductName(DependencyObject d)
        {
            return (string)d.GetValue(ProductName);
        }

        public static void SetProductName(DependencyObject d, string value)
        {
            d.SetValue(ProductName, value);
        }

        /// <summary>
        /// The literal 0L keeps the boxed default a long, as the registration requires.
        /// </summary>
        public static readonly DependencyProperty ProductHandle = DependencyProperty.RegisterAttached(
            "ProductHandle", typeof(long), typeof(LED), new PropertyMetadata(0L));

        public static long GetProductHandle(DependencyObject d)
        {
            return (long)d.GetValue(ProductHandle);
        }

        public static void SetProductHandle(DependencyObject d, long value)
        {
            d.SetValue(ProductHandle, value);
        }

        public static readonly DependencyProperty ProductType = DependencyProperty.RegisterAttached(
            "ProductType", typeof(uint), typeof(LED), new PropertyMetadata(0U));

        public static uint GetProductType(DependencyObject d)
        {
            return (uint)d.GetValue(ProductType);
        }

        public static void SetProductType(DependencyObject d, uint value)
        {
            d.SetValue(ProductType, value);
        }

        /// <summary>
        /// The default object is created once at registration and shared by every target that has
        /// no local value, so all unset objects return the same instance. Comparing the result
        /// against null therefore never detects "unset".
        /// </summary>
        public static readonly DependencyProperty CurrentEffect = DependencyProperty.RegisterAttached(
            "CurrentEffect", typeof(object), typeof(LED), new PropertyMetadata(new object()));

        /// <summary>
        /// Returns the stored value without a cast, so callers must check or cast the type
        /// themselves.
        /// </summary>
        public static object GetCurrentEffect(DependencyObject d)
        {
            return d.GetValue(CurrentEffect);
        }

        /// <summary>
        /// Accepts any object, including null; a null stored here replaces the shared default, so
        /// later reads return null.
        /// </summary>
        public static void SetCurrentEffect(DependencyObject d, object value)
        {
            d.SetValue(CurrentEffect, value);
        }

        /// <summary>
        /// The literal 0.0 keeps the default a double; WPF would reject an int default for this
        /// property.
        /// </summary>
        public static readonly DependencyProperty LeftMargin = DependencyProperty.RegisterAttached(
            "LeftMargin", typeof(double), typeof(LED), new PropertyMetadata(0.0));

        public static double GetLeftMargin(DependencyObject d)
        {
            return (double)d.GetValue(LeftMargin);
        }

        public static void SetLeftMargin(DependencyObject d, double value)
        {
            d.SetValue(LeftMargin, value);
        }

        /// <summary>
        /// One of the properties whose default is true rather than false, so targets read true
        /// until set otherwise.
        /// </summary>
        public static readonly DependencyProperty IsParentCanvas = DependencyProperty.RegisterAttached(
            "IsParentCanvas", typeof(bool), typeof(LED), new PropertyMetadata(true));

        public static bool GetIsParentCanvas(DependencyObject d)
        {
            return (bool)d.GetValue(IsParentCanvas);
        }

        public static void SetIsParentCanvas(DependencyObject d, bool value)
        {
            d.SetValue(IsParentCanvas, value);
        }

        /// <summary>
        /// Also defaults to true. It is distinct from UIElement.IsVisible, which WPF computes
        /// itself, so setting this never shows or hides an element.
        /// </summary>
        public static readonly DependencyProperty IsVisible = DependencyProperty.RegisterAttached(
            "IsVisible", typeof(bool), typeof(LED), new PropertyMetadata(true));

        /// <summary>
        /// Returns true for any object that has never had the value set.
        /// </summary>
        public static bool GetIsVisible(DependencyObject d)
        {
            return (bool)d.GetValue(IsVisible);
        }

        public static void SetIsVisible(DependencyObject d, bool value)
        {
            d.SetValue(IsVisible, value);
        }

        /// <summary>
        /// Uses the same uint default as the other identifier properties, so an unassigned id reads
        /// as 0.
        /// </summary>
        public static readonly DependencyProperty ChromaRegionId = DependencyProperty.RegisterAttached(
            "ChromaRegionId", typeof(uint), typeof(LED), new PropertyMetadata(0U));

        public static uint GetChromaRegionId(DependencyObject d)
        {
            return (uint)d.GetValue(ChromaRegionId);
        }

        public static void SetChromaRegionId(DependencyObject d, uint value)
        {
            d.SetValue(ChromaRegionId, value);
        }

        /// <summary>
        /// Registered under its field name exactly as spelled, so XAML must use LED.CTRl_Selected
        /// with the same casing.
        /// </summary>
        public static readonly DependencyProperty CTRl_Selected = DependencyProperty.RegisterAttached(
            "CTRl_Selected", typeof(bool), typeof(LED), new PropertyMetadata(false));

        public static bool GetCTRl_Selected(DependencyObject d)
        {
            return (bool)d.GetValue(CTRl_Selected);
        }

        /// <summary>
        /// Stores independently of IsSelected and IsControlPressed; nothing in this class keeps the
        /// three flags consistent.
        /// </summary>
        public static void SetCTRl_Selected(DependencyObject d, bool value)
        {
            d.SetValue(CTRl_Selected, value);
        }
    }
}
