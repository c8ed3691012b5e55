/*
 * Filters the games list as the user types, keeping only games from the linked-games collection
 * whose display name contains the search box text, ignoring case by upper-casing both sides.
 */
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Model;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Windows.Input;
using System;

namespace Ixtelin.ValtaRio.UI
{
    /// <summary>
    /// Interaction logic for MainControl.xaml
    /// </summary>
    public partial class MainControl : UserControl, CommonNavigationalPropertiesInterface
    {
        #region Event Handlers

        private void searchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each keystroke replaces the list box's item source with a new deferred query, so the
            // list box evaluates the filter against the collection when it enumerates its items.
            this.gamesListBox.ItemsSource = (from x in this.linkedGamesTabGamesCollection
                                             where x.GameSignatureInfo.DisplayName.ToUpper().Contains(this.searchBox.Text.ToUpper())
                                             select x);
        }

        private void sortingOptionsGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        #endregion
    }
}
