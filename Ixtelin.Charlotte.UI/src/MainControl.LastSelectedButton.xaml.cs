/*
 * Adds to MainControl a check that a button model matches the last selected one by key, ignoring
 * spaces.
 */
using System.Windows.Controls;
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Model;

namespace Ixtelin.Charlotte.UI
{
    /// <summary>
    /// Interaction logic for MainControl.xaml
    /// </summary>
    public partial class MainControl : UserControl, CommonNavigationalPropertiesInterface,IMacro
    {
        #region variable declaration


        #endregion

        private bool MatchesLastSelectedButton( Ixtelin.Welbevia.Model.ButtonModel p)
		{
			// "Top View" and "TopView" both become "TopView" and match; the comparison stays
			// case-sensitive.
			return p.ButtonKey.Replace(" ", "").Equals(lastSelectedButtonModel.ButtonKey.Replace(" ", ""));
		}
    }
}
