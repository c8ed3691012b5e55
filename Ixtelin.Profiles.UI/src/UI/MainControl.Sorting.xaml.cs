/*
 * Rebuilds the games list box whenever a sorting or filtering radio button is clicked. The current
 * radio button states choose a source collection, an optional linked-only filter and an optional
 * order. The handler copies each entry of the most-played or all-games collection into a fresh
 * GameSignature inside linkedGamesTabGamesCollection. It then narrows or reorders that list by
 * replacing the field with a new ObservableCollection, and rebinds gamesListBox to whatever
 * instance the field holds. Two caption text blocks are filled from the English or the
 * other-language dictionary of the shared ApplicationSetting instance, depending on whether
 * CurrentCulture equals "en-US".
 */
using Ixtelin.Welbevia.Common;
using Ixtelin.Welbevia.Configurator.Plugins;
using Ixtelin.Welbevia.Logging;
using Ixtelin.Welbevia.LigthingStudioModel;
using Ixtelin.Welbevia.EditGameWindow;
using Ixtelin.Welbevia.ExportWindow;
using Ixtelin.Welbevia.ImportWindow;
using Ixtelin.Welbevia.Model;
using Ixtelin.Welbevia.SelectGameWindow;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.Win32;
using Ixtelin.Welbevia.LinkedGamesModel;
using System.Windows.Threading;
using Ixtelin.Welbevia.LightpacImportWindow;
using Ixtelin.Welbevia.LightpacExportWindow;

namespace Ixtelin.ValtaRio.UI
{
    /// <summary>
    /// Interaction logic for MainControl.xaml
    /// </summary>
    public partial class MainControl : UserControl, CommonNavigationalPropertiesInterface
    {
        /// <summary>
        /// Branches are tested in order, so the two most-played combinations take precedence over
        /// the plain all-games and linked-games cases. With mpRB checked but neither allGamesRB nor
        /// linkedGamesRB checked, no branch runs and the list stays as it was. IsChecked is a
        /// nullable bool, so each test compares with true and treats null like unchecked.
        /// </summary>
        private void SortingRadioButton_Click(object sender, RoutedEventArgs e)
        {
            if (mpRB.IsChecked == true && allGamesRB.IsChecked == true)
            {
                // Clearing empties the instance the field holds right now, so entries from an
                // earlier click are never mixed into the list the loop below rebuilds.
                linkedGamesTabGamesCollection.Clear();
                // Only this branch refreshes mostPlayedGamesCollection before copying; the linked
                // most-played branch below reads it as it currently stands.
                InitializeMostPlayedGamesCollection();
                // Each source entry is wrapped in a new GameSignature, so the device icon is
                // assigned on the wrapper rather than the source item. Later filtering or
                // reordering of the displayed list also leaves the source collection's order
                // untouched.
                for (int i = 0; i < mostPlayedGamesCollection.Count; i++)
                {
                    GameSignature newGameSignature = new GameSignature();
                    newGameSignature.GameSignatureInfo = mostPlayedGamesCollection[i].GameSignatureInfo;
                    newGameSignature.IsUninstalled = mostPlayedGamesCollection[i].IsUninstalled;
                    newGameSignature.CoverArt = mostPlayedGamesCollection[i].CoverArt;
                    newGameSignature.IsCoverArtAvailable = mostPlayedGamesCollection[i].IsCoverArtAvailable;
                    ChromaUtilityHelper.AssignDeviceIcon(newGameSignature);
                    newGameSignature.GameColor = mostPlayedGamesCollection[i].GameColor;
                    linkedGamesTabGamesCollection.Add(newGameSignature);
                }
                // Captions come from EnglishDictionary only for the exact string "en-US"; every
                // other culture reads OthersDictionary. First throws InvalidOperationException if
                // the key is missing from the chosen dictionary.
                if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
                {
                    // sortingOptionsTxtBlock names the filter (all or linked games) and
                    // sortingOptionsTxtBlock1 names the ordering, here the most-played option.
                    sortingOptionsTxtBlock.Text = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "optionsAllGames").First().Value;
                    sortingOptionsTxtBlock1.Text = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "optionsMostPlayed").First().Value;
                }
                else
                {
                    sortingOptionsTxtBlock.Text = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "optionsAllGames").First().Value;
                    sortingOptionsTxtBlock1.Text = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "optionsMostPlayed").First().Value;
                }
                // The list keeps the order of mostPlayedGamesCollection; neither most-played
                // branch applies the ascending, descending or last-played ordering.
                gamesListBox.ItemsSource = linkedGamesTabGamesCollection;
            }
            else if (mpRB.IsChecked == true && linkedGamesRB.IsChecked == true)
            {
                // Unlike the branch above, InitializeMostPlayedGamesCollection is not called here,
                // so the copy reflects mostPlayedGamesCollection as it currently stands.
                linkedGamesTabGamesCollection.Clear();
                for (int i = 0; i < mostPlayedGamesCollection.Count; i++)
                {
                    GameSignature newGameSignature = new GameSignature();
                    newGameSignature.GameSignatureInfo = mostPlayedGamesCollection[i].GameSignatureInfo;
                    newGameSignature.IsUninstalled = mostPlayedGamesCollection[i].IsUninstalled;
                    newGameSignature.CoverArt = mostPlayedGamesCollection[i].CoverArt;
                    newGameSignature.IsCoverArtAvailable = mostPlayedGamesCollection[i].IsCoverArtAvailable;
                    newGameSignature.GameColor = mostPlayedGamesCollection[i].GameColor;
                    ChromaUtilityHelper.AssignDeviceIcon(newGameSignature);
                    linkedGamesTabGamesCollection.Add(newGameSignature);
                }
                if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
                {
                    sortingOptionsTxtBlock.Text = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "optionsLinkedGames").First().Value;
                    sortingOptionsTxtBlock1.Text = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "optionsMostPlayed").First().Value;
                }
                else
                {
                    sortingOptionsTxtBlock.Text = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "optionsLinkedGames").First().Value;
                    sortingOptionsTxtBlock1.Text = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "optionsMostPlayed").First().Value;
                }
                // Where keeps relative order, so linked games stay in most-played order; for
                // example A (linked), B (not linked), C (linked) become A, C. The field now refers
                // to a new collection rather than the one just refilled.
                linkedGamesTabGamesCollection = new ObservableCollection<GameSignature>(
                    linkedGamesTabGamesCollection.Where(x => x.GameSignatureInfo.IsLinked));

                // Rebinding is required because the filtered collection is a different object from
                // the one that was cleared and refilled above.
                gamesListBox.ItemsSource = linkedGamesTabGamesCollection;
            }

            else if (allGamesRB.IsChecked == true)
            {
                // Reached only when mpRB is not checked, so this branch lists every entry of
                // allGamesCollection.
                linkedGamesTabGamesCollection.Clear();
                for (int i = 0; i < allGamesCollection.Count; i++)
                {
                    GameSignature newGameSignature = new GameSignature();
                    newGameSignature.GameSignatureInfo = allGamesCollection[i].GameSignatureInfo;
                    newGameSignature.IsUninstalled = allGamesCollection[i].IsUninstalled;
                    newGameSignature.CoverArt = allGamesCollection[i].CoverArt;
                    newGameSignature.IsCoverArtAvailable = allGamesCollection[i].IsCoverArtAvailable;
                    newGameSignature.GameColor = allGamesCollection[i].GameColor;
                    ChromaUtilityHelper.AssignDeviceIcon(newGameSignature);
                    linkedGamesTabGamesCollection.Add(newGameSignature);
                }
                if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
                {
                    sortingOptionsTxtBlock.Text = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "optionsAllGames").First().Value;
                    // If none of the three order buttons is checked, the copy keeps
                    // allGamesCollection order and sortingOptionsTxtBlock1 keeps its previous
                    // text. OrderBy on DisplayName uses the default culture-aware string comparer
                    // and is stable. For example, "Delta", "alpha", "Charlie" become "alpha",
                    // "Charlie", "Delta", and equal names keep their copy order.
                    if (ascRB.IsChecked == true)
                    {
                        linkedGamesTabGamesCollection = new ObservableCollection<GameSignature>(
                        linkedGamesTabGamesCollection.OrderBy(x => x.GameSignatureInfo.DisplayName));
                        sortingOptionsTxtBlock1.Text = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "optionsAscending").First().Value;
                    }
                    else if (dscGamesRB.IsChecked == true)
                    {
                        linkedGamesTabGamesCollection = new ObservableCollection<GameSignature>(
                        linkedGamesTabGamesCollection.OrderByDescending(x => x.GameSignatureInfo.DisplayName));
                        sortingOptionsTxtBlock1.Text = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "optionsDecending").First().Value;
                    }
                    else if (lpRB.IsChecked == true)
                    {
                        // Last played orders by LastInteractTime descending, so the greatest value
                        // comes first; ties keep their copy order because OrderByDescending is
                        // stable.
                        linkedGamesTabGamesCollection = new ObservableCollection<GameSignature>(
                        linkedGamesTabGamesCollection.OrderByDescending(x => x.GameSignatureInfo.LastInteractTime));
                        sortingOptionsTxtBlock1.Text = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "optionsLastPlayed").First().Value;
                    }
                }
                else
                {
                    sortingOptionsTxtBlock.Text = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "optionsAllGames").First().Value;
                    // Same three ordering choices as the English path; only the dictionary the
                    // captions are read from differs.
                    if (ascRB.IsChecked == true)
                    {
                        linkedGamesTabGamesCollection = new ObservableCollection<GameSignature>(
                        linkedGamesTabGamesCollection.OrderBy(x => x.GameSignatureInfo.DisplayName));
                        sortingOptionsTxtBlock1.Text = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "optionsAscending").First().Value;
                    }
                    else if (dscGamesRB.IsChecked == true)
                    {
                        linkedGamesTabGamesCollection = new ObservableCollection<GameSignature>(
                        linkedGamesTabGamesCollection.OrderByDescending(x => x.GameSignatureInfo.DisplayName));
                        sortingOptionsTxtBlock1.Text = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "optionsDecending").First().Value;
                    }
                    else if (lpRB.IsChecked == true)
                    {
                        linkedGamesTabGamesCollection = new ObservableCollection<GameSignature>(
                        linkedGamesTabGamesCollection.OrderByDescending(x => x.GameSignatureInfo.LastInteractTime));
                        sortingOptionsTxtBlock1.Text = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "optionsLastPlayed").First().Value;
                    }
                }
                // Rebinding picks up whichever collection the ordering step left in the field, or
                // the unsorted copy when no order button is checked.
                gamesListBox.ItemsSource = linkedGamesTabGamesCollection;
            }

            else if (linkedGamesRB.IsChecked == true)
            {
                // Reached only when mpRB is not checked; the whole of allGamesCollection is copied
                // first and narrowed to linked games afterwards.
                linkedGamesTabGamesCollection.Clear();
                for (int i = 0; i < allGamesCollection.Count; i++)
                {
                    GameSignature newGameSignature = new GameSignature();
                    newGameSignature.GameSignatureInfo = allGamesCollection[i].GameSignatureInfo;
                    newGameSignature.IsUninstalled = allGamesCollection[i].IsUninstalled;
                    newGameSignature.CoverArt = allGamesCollection[i].CoverArt;
                    newGameSignature.IsCoverArtAvailable = allGamesCollection[i].IsCoverArtAvailable;
                    newGameSignature.GameColor = allGamesCollection[i].GameColor;
                    ChromaUtilityHelper.AssignDeviceIcon(newGameSignature);
                    linkedGamesTabGamesCollection.Add(newGameSignature);
                }
                // Filtering runs before ordering, so the sorts below work only on linked entries.
                // With no linked games, the list box ends up bound to an empty collection.
                linkedGamesTabGamesCollection = new ObservableCollection<GameSignature>(
                linkedGamesTabGamesCollection.Where(x => x.GameSignatureInfo.IsLinked));

                if (ApplicationSetting.GetApplicationSettingInstance().CurrentCulture == "en-US")
                {
                    sortingOptionsTxtBlock.Text = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "optionsLinkedGames").First().Value;
                    // Same three orderings as the all-games branch, applied to the linked subset;
                    // with no order button checked, the linked games keep allGamesCollection
                    // order.
                    if (ascRB.IsChecked == true)
                    {
                        linkedGamesTabGamesCollection = new ObservableCollection<GameSignature>(
                        linkedGamesTabGamesCollection.OrderBy(x => x.GameSignatureInfo.DisplayName));
                        sortingOptionsTxtBlock1.Text = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "optionsAscending").First().Value;
                    }
                    else if (dscGamesRB.IsChecked == true)
                    {
                        linkedGamesTabGamesCollection = new ObservableCollection<GameSignature>(
                        linkedGamesTabGamesCollection.OrderByDescending(x => x.GameSignatureInfo.DisplayName));
                        sortingOptionsTxtBlock1.Text = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "optionsDecending").First().Value;
                    }
                    else if (lpRB.IsChecked == true)
                    {
                        linkedGamesTabGamesCollection = new ObservableCollection<GameSignature>(
                        linkedGamesTabGamesCollection.OrderByDescending(x => x.GameSignatureInfo.LastInteractTime));
                        sortingOptionsTxtBlock1.Text = ApplicationSetting.GetApplicationSettingInstance().EnglishDictionary.Where(x => x.Key == "optionsLastPlayed").First().Value;
                    }
                }
                else
                {
                    sortingOptionsTxtBlock.Text = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "optionsLinkedGames").First().Value;
                    if (ascRB.IsChecked == true)
                    {
                        linkedGamesTabGamesCollection = new ObservableCollection<GameSignature>(
                        linkedGamesTabGamesCollection.OrderBy(x => x.GameSignatureInfo.DisplayName));
                        sortingOptionsTxtBlock1.Text = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "optionsAscending").First().Value;
                    }
                    else if (dscGamesRB.IsChecked == true)
                    {
                        linkedGamesTabGamesCollection = new ObservableCollection<GameSignature>(
                        linkedGamesTabGamesCollection.OrderByDescending(x => x.GameSignatureInfo.DisplayName));
                        sortingOptionsTxtBlock1.Text = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "optionsDecending").First().Value;
                    }
                    else if (lpRB.IsChecked == true)
                    {
                        linkedGamesTabGamesCollection = new ObservableCollection<GameSignature>(
                        linkedGamesTabGamesCollection.OrderByDescending(x => x.GameSignatureInfo.LastInteractTime));
                        sortingOptionsTxtBlock1.Text = ApplicationSetting.GetApplicationSettingInstance().OthersDictionary.Where(x => x.Key == "optionsLastPlayed").First().Value;
                    }
                }
                // As in the other branches, rebinding is needed because filtering and then
                // ordering each replaced the field with a new instance.
                gamesListBox.ItemsSource = linkedGamesTabGamesCollection;
            }
            // Both popups close after every click, whether or not any branch ran.
            popUpSortingOptions.IsOpen = false;
            popUpSortingOptionsSecond.IsOpen = false;
        }

    }
}
