/*
 * Holds the state behind a color picker: a selected color and brush, a working NewColor, a fixed
 * palette of forty fill and border pairs, and a custom palette padded to at least seventeen
 * swatches. The constructor creates both collections and sets NewColor. After that,
 * LoadDefaultColors fills the palette once, and AddCustomColors rebuilds the custom list from
 * UtilityFunctions.GetBasicPresetColors, filling the rest with gray placeholders. Every settable
 * property raises OnPropertyChanged with its name, old value and new value only when the value
 * differs. Both lists are ObservableCollection instances, so adding or clearing items notifies
 * bound views without replacing the list.
 */
using Ixtelin.Welbevia.Common;
using System.Windows.Media;
using System.Collections.ObjectModel;

namespace Ixtelin.Welbevia.Model
{
    /// <summary>
    /// Derives from ObservableObjectModel, whose three-argument OnPropertyChanged(name, old, new)
    /// every setter below calls.
    /// </summary>
    public class ColorControlModel : ObservableObjectModel
    {
        /// <summary>
        /// Color is a struct with value equality, so the SelectedColor setter notifies only when a
        /// channel actually differs.
        /// </summary>
        private System.Windows.Media.Color selectedColor;
        private System.Windows.Media.Color newColor;
        /// <summary>
        /// Backing field for SelectedColorBrush; since it holds a brush reference, its setter's
        /// inequality test compares instances, not colors.
        /// </summary>
        private System.Windows.Media.SolidColorBrush scb;

        /// <summary>
        /// Both collections are created here before any method can run, because LoadDefaultColors
        /// and AddCustomColors use the backing fields directly and would throw on null.
        /// </summary>
        public ColorControlModel()
        {
            objPreDefinedColorList = new ObservableCollection<CustomColor>();
            objCustomColorList = new ObservableCollection<CustomColor>();
            // Assigned through the property rather than the field, so the change notification
            // fires and listeners see the starting NewColor.
            NewColor = System.Windows.Media.Color.FromRgb(62, 125, 130);
        }
        /// <summary>
        /// Appends forty CustomColor entries to the predefined list, each with a fill in
        /// preDefineColor and a separate outline in preDefineColorBorder, which CustomColor wraps
        /// in brushes. Entries go in the order written, so a bound view shows them in this sequence
        /// and inserting a block shifts every later index.
        /// </summary>
        public void LoadDefaultColors()
        {
            // Makes the method idempotent: a second call on a populated list returns at once
            // instead of appending forty duplicates. Any non-empty list stops it, including one
            // assigned through PreDefinedColorList that holds other items.
            if (objPreDefinedColorList.Count > 0) return;
            CustomColor objPreDefinedColor = new CustomColor();
            // Only this first entry takes its fill from a Colors constant; every other fill and
            // border parses a six-digit hex string through UtilityFunctions.ConvertStringToColor.
            objPreDefinedColor.preDefineColor = Colors.White;
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("CCCCCC");
            objPreDefinedColorList.Add(objPreDefinedColor);

            // A fresh instance per entry is required; reusing the previous object would put one
            // shared, repeatedly overwritten object into the list many times.
            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("FFC0C0");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("CC9A9A");
            objPreDefinedColorList.Add(objPreDefinedColor);

            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("FFE0C0");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("CCB39A");
            objPreDefinedColorList.Add(objPreDefinedColor);

            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("FFFFC0");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("CCCC9A");
            objPreDefinedColorList.Add(objPreDefinedColor);

            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("C0FFC0");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("9ACC9A");
            objPreDefinedColorList.Add(objPreDefinedColor);

            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("C0FFFF");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("9ACCCC");
            objPreDefinedColorList.Add(objPreDefinedColor);

            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("C0C0FF");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("9A9ACC");
            objPreDefinedColorList.Add(objPreDefinedColor);

            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("FFC0FF");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("CC9ACC");
            objPreDefinedColorList.Add(objPreDefinedColor);

            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("E0E0E0");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("B3B3B3");
            objPreDefinedColorList.Add(objPreDefinedColor);

            // Entry 10 of 40 (index 9).
            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("FF8080");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("CC6666");
            objPreDefinedColorList.Add(objPreDefinedColor);

            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("FFC182");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("CC9A68");
            objPreDefinedColorList.Add(objPreDefinedColor);

            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("FFFF80");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("CCCC66");
            objPreDefinedColorList.Add(objPreDefinedColor);

            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("80FF80");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("66CC66");
            objPreDefinedColorList.Add(objPreDefinedColor);

            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("80FFFF");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("66CCCC");
            objPreDefinedColorList.Add(objPreDefinedColor);

            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("8080FF");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("6666CC");
            objPreDefinedColorList.Add(objPreDefinedColor);

            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("FF80FF");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("CC66CC");
            objPreDefinedColorList.Add(objPreDefinedColor);

            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("C0C0C0");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("9A9A9A");
            objPreDefinedColorList.Add(objPreDefinedColor);

            // Entry 18 of 40 (index 17); nothing here reorders the collection, so these positions
            // hold for any view bound to it.
            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("FF0000");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("CC0000");
            objPreDefinedColorList.Add(objPreDefinedColor);

            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("FF8000");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("CC6600");
            objPreDefinedColorList.Add(objPreDefinedColor);

            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("FFFF00");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("CCCC00");
            objPreDefinedColorList.Add(objPreDefinedColor);

            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("00FF00");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("00AA00");
            objPreDefinedColorList.Add(objPreDefinedColor);

            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("00FFFF");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("00CCCC");
            objPreDefinedColorList.Add(objPreDefinedColor);

            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("0000FF");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("0000CC");
            objPreDefinedColorList.Add(objPreDefinedColor);

            // Entry 24: fill and border parse the same string, so this swatch's outline matches
            // its fill.
            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("CC00CC");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("CC00CC");
            objPreDefinedColorList.Add(objPreDefinedColor);

            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("808080");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("666666");
            objPreDefinedColorList.Add(objPreDefinedColor);

            // Entry 26 of 40 (index 25).
            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("C00000");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("9A0000");
            objPreDefinedColorList.Add(objPreDefinedColor);

            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("C06000");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("9A4D00");
            objPreDefinedColorList.Add(objPreDefinedColor);

            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("C0C000");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("9A9A00");
            objPreDefinedColorList.Add(objPreDefinedColor);

            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("00C000");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("009A00");
            objPreDefinedColorList.Add(objPreDefinedColor);

            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("00C0C0");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("009A9A");
            objPreDefinedColorList.Add(objPreDefinedColor);

            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("0000C0");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("00009A");
            objPreDefinedColorList.Add(objPreDefinedColor);

            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("C000C0");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("9A009A");
            objPreDefinedColorList.Add(objPreDefinedColor);

            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("404040");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("333333");
            objPreDefinedColorList.Add(objPreDefinedColor);

            // Entry 34 of 40 (index 33); the seven blocks from here close the list.
            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("800000");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("660000");
            objPreDefinedColorList.Add(objPreDefinedColor);

            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("804000");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("663300");
            objPreDefinedColorList.Add(objPreDefinedColor);

            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("808000");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("666600");
            objPreDefinedColorList.Add(objPreDefinedColor);

            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("008000");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("006600");
            objPreDefinedColorList.Add(objPreDefinedColor);

            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("008080");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("006666");
            objPreDefinedColorList.Add(objPreDefinedColor);

            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("000080");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("000066");
            objPreDefinedColorList.Add(objPreDefinedColor);

            // Fortieth and last entry; Count is 40 after a first call on an empty list.
            objPreDefinedColor = new CustomColor();
            objPreDefinedColor.preDefineColor = UtilityFunctions.ConvertStringToColor("800080");
            objPreDefinedColor.preDefineColorBorder = UtilityFunctions.ConvertStringToColor("660066");
            objPreDefinedColorList.Add(objPreDefinedColor);
        }
        /// <summary>
        /// Rebuilds the custom list from scratch. It adds one mapped entry per color returned by
        /// UtilityFunctions.GetBasicPresetColors, then gray placeholders until the list holds
        /// seventeen. Unlike LoadDefaultColors it has no guard, so every call discards the previous
        /// contents.
        /// </summary>
        public void AddCustomColors()
        {
            // Clearing first keeps repeated calls from growing the list. ObservableCollection
            // raises a Reset change, so bound views empty as well.
            objCustomColorList.Clear();
            
            // Counts the preset colors added and becomes the starting point of the padding loop.
            int i = 0;
            foreach (System.Windows.Media.Color objBasicColor in UtilityFunctions.GetBasicPresetColors())
            {
                CustomColor objCustomColor = new CustomColor();
                objCustomColor.CustomCol = objBasicColor;
                // IsMapped true makes IsVisible return Collapsed for these entries; padded entries
                // keep the constructor's false and stay Visible.
                objCustomColor.IsMapped = true;
                objCustomColorList.Add(objCustomColor);
                i++;
            }
            // Pads up to seventeen entries. Example: with 5 preset colors, i is 5, j runs from 5
            // to 16 and adds 12 gray slots, giving 17 in all. With 17 or more presets the loop
            // body never runs and every preset is kept, so the list can be longer than 17.
            for (int j=i;j< 17;j++)
            {
                CustomColor objCustomColor = new CustomColor();
                // Gray marks an empty slot, because CustomColor.DarkColor turns exactly
                // Colors.Gray into a transparent brush, so these placeholders draw without a
                // visible fill. A preset that is itself exactly Colors.Gray is shown transparent
                // the same way.
                objCustomColor.CustomCol = Colors.Gray;
                objCustomColorList.Add(objCustomColor);
            }
        }

        /// <summary>
        /// Assigning an equal color raises no notification, because the comparison below is by
        /// channel values.
        /// </summary>
        public System.Windows.Media.Color SelectedColor
        {
            get { return selectedColor; }
            set
            {
                if (selectedColor != value)
                {
                    var _oldValue = this.selectedColor;
                    selectedColor = value;
                    OnPropertyChanged("SelectedColor", _oldValue, value);
                }
            }
        }

        /// <summary>
        /// Set once by the constructor and otherwise only from outside. It uses the same compare,
        /// store and notify pattern as the other properties.
        /// </summary>
        public System.Windows.Media.Color NewColor
        {
            get { return newColor; }
            set
            {
                if (newColor != value)
                {
                    // Captured before assignment; reading the field afterwards would hand
                    // listeners the new value twice.
                    var _oldValue = this.newColor;
                    newColor = value;
                    OnPropertyChanged("NewColor", _oldValue, value);
                }
            }
        }

        /// <summary>
        /// SolidColorBrush does not overload equality, so this test compares references. A new
        /// brush with the same color still counts as a change and notifies, while changing the
        /// current brush's Color in place raises nothing here.
        /// </summary>
        public System.Windows.Media.SolidColorBrush SelectedColorBrush
        {
            get { return scb; }
            set
            {
                if (scb != value)
                {
                    var _oldValue = scb;
                    scb = value;
                    OnPropertyChanged("SelectedColorBrush", _oldValue, value);
                }
            }
        }

        /// <summary>
        /// Replaced only through PreDefinedColorList's setter; LoadDefaultColors mutates whichever
        /// instance is current.
        /// </summary>
        private ObservableCollection<CustomColor> objPreDefinedColorList;
        /// <summary>
        /// Reference comparison: assigning the same collection is ignored, any other instance
        /// notifies, and a later LoadDefaultColors call fills that new instance if it is empty.
        /// </summary>
        public ObservableCollection<CustomColor> PreDefinedColorList
        {
            get { return objPreDefinedColorList; }
            set
            {
                if (objPreDefinedColorList != value)
                {
                    var _oldValue = objPreDefinedColorList;
                    objPreDefinedColorList = value;
                    OnPropertyChanged("PreDefinedColorList", _oldValue, value);
                }
            }
        }

        /// <summary>
        /// Backing field that AddCustomColors clears and refills directly.
        /// </summary>
        private ObservableCollection<CustomColor> objCustomColorList;
        /// <summary>
        /// Swapping in another collection notifies listeners of this property; AddCustomColors
        /// afterwards works on that new instance.
        /// </summary>
        public ObservableCollection<CustomColor> CustomColorList
        {
            get { return objCustomColorList; }
            set
            {
                if (objCustomColorList != value)
                {
                    var _oldValue = objCustomColorList;
                    objCustomColorList = value;
                    OnPropertyChanged("CustomColorList", _oldValue, value);
                }
            }
        }
    }
}
