/*
 * Lets the user set a game's cover art either as an image file or as a background colour behind
 * the executable's icon, and keeps the choice in public properties for the host to read.
 * CoverArtImagePath holds the chosen image (empty in colour mode), CoverArtBackGround holds the
 * colour text, and isResetPressed marks that a reset restored the stored default image. Each edit
 * (file pick, palette colour, swatch button, screen pick) enables a Save button found on load in a
 * sibling StackPanel of the parent. Reset reads the stored per-game record from a JSON file under
 * the UI settings folder and enables or disables Save depending on that record. Callers fill the
 * control through one of the two SetCoverArt overloads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Gma.System.MouseKeyHook;
using Microsoft.Win32;
using Newtonsoft.Json;
using Ixtelin.Welbevia.CustomColorControl;
using Ixtelin.Welbevia.Model;
using Application = System.Windows.Application;
using Cursors = System.Windows.Input.Cursors;
using ImageSource = System.Windows.Media.ImageSource;
using Mouse = System.Windows.Input.Mouse;
using MouseHook = Gma.System.MouseKeyHook.Hook;
using Rectangle = System.Drawing.Rectangle;
using UserControl = System.Windows.Controls.UserControl;

namespace Ixtelin.Welbevia.SelectGameWindow
{
    /// <summary>
    /// Interaction logic for CoverArtUC.xaml
    /// </summary>
    public partial class CoverArtUC : UserControl
    {
        /// <summary>
        /// Captured screen image that the global mouse-down handler samples for the picked colour;
        /// when it is null, a click only restores the cursor and unhooks.
        /// </summary>
        BitmapSource screenimage;
        
        /// <summary>
        /// Defaults to true, which shows the colour palette (colour mode); image mode sets it to
        /// false.
        /// </summary>
        public static readonly DependencyProperty ShowColorPalleteProperty =
            DependencyProperty.Register("ShowColorPallete", typeof(bool), typeof(CoverArtUC), new FrameworkPropertyMetadata(true));

        public CoverArtUC()
        {
            InitializeComponent();
            CoverArtImagePath = string.Empty;
            isResetPressed = false;
            // Both paths sit under the UI settings folder; reset reads the JSON record list from
            // the file and loads images by appending each stored file name to the folder.
            gameCoverArtInfoFile = Common.UtilityFunctions.GetUISettingsPath() + "\\GamesCoverArtInfo.txt";
            imageFolder = Common.UtilityFunctions.GetUISettingsPath() + "\\CustomCoverArt";
            // The Save button can only be found once the control is in the tree, so the lookup
            // waits for Loaded.
            this.Loaded += CoverArtUC_Loaded;
        }

        /// <summary>
        /// Looks for a Button named "SaveBtn" inside the first StackPanel child of the parent
        /// StackPanel. If any step of that path is missing, saveBtn stays null and every later
        /// enable or disable is skipped.
        /// </summary>
        private void CoverArtUC_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.Parent != null && this.Parent is StackPanel)
            {
                if (((StackPanel)this.Parent).Children.OfType<StackPanel>().FirstOrDefault() != null)
                {
                    if (((StackPanel)this.Parent).Children.OfType<StackPanel>().FirstOrDefault().Children.OfType<Button>().Where(x => x.Name == "SaveBtn").FirstOrDefault() != null)
                    {
                        saveBtn = ((StackPanel)this.Parent).Children.OfType<StackPanel>().FirstOrDefault().Children.OfType<Button>().Where(x => x.Name == "SaveBtn").FirstOrDefault();
                    }
                }
            }
        }

        Button saveBtn;
           
        public string CoverArtBackGround { get; set; }

        public string CoverArtImagePath { get; set; }

        /// <summary>
        /// Set to true only by a reset that restores a stored default image; cleared by every other
        /// edit or load.
        /// </summary>
        public bool isResetPressed { get; set; }

        /// <summary>
        /// Restores the stored state for the GameSignature in DataContext; any other DataContext
        /// makes this do nothing. For games with cover art it looks up the record whose gameName
        /// equals the display name, and no match leaves the control unchanged.
        /// </summary>
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext != null && this.DataContext.GetType() == typeof(GameSignature))
            {
                isResetPressed = false;
                if ((this.DataContext as GameSignature).IsCoverArtAvailable)
                {
                    // Newtonsoft returns null for empty text, so the check below substitutes an
                    // empty list.
                    List<CoverArtObject> gameCoverArtInfo = JsonConvert.DeserializeObject<List<CoverArtObject>>(File.ReadAllText(gameCoverArtInfoFile));
                    if (gameCoverArtInfo == null)
                    {
                        gameCoverArtInfo = new List<CoverArtObject>();
                    }

                    if (gameCoverArtInfo.Where(x => x.gameName == (this.DataContext as GameSignature).GameSignatureInfo.DisplayName).FirstOrDefault() != null)
                    {
                        CoverArtObject coverArtObject = gameCoverArtInfo.Where(x => x.gameName == (this.DataContext as GameSignature).GameSignatureInfo.DisplayName).FirstOrDefault();
                        // With no stored default, the custom image is shown but CoverArtImagePath
                        // is cleared again, so the host sees no new path to save.
                        if (coverArtObject.GameDefaultImage == string.Empty)
                        {
                            if (coverArtObject.GameCustomImage != string.Empty)
                            {
                                CoverArtImagePath = imageFolder + "/" + coverArtObject.GameCustomImage;
                                Uri fileUri = new Uri(CoverArtImagePath);
                                coverArtIcon.Source = new BitmapImage(fileUri);
                                CoverArtImagePath = string.Empty;
                                // Alternate games keep Save in its current state.
                                if (saveBtn != null && !(this.DataContext as GameSignature).IsAlternateGame)
                                {
                                    saveBtn.IsEnabled = false;
                                }
                            }
                        }
                        else
                        {
                            // The path is kept here, together with isResetPressed set to true, so
                            // the host can save the default as the chosen image.
                            CoverArtImagePath = imageFolder + "/" + coverArtObject.GameDefaultImage;
                            isResetPressed = true;
                            Uri fileUri = new Uri(CoverArtImagePath);
                            coverArtIcon.Source = new BitmapImage(fileUri);
                            if (coverArtObject.GameCustomImage != string.Empty)
                            {
                                // Save is enabled only when restoring the default changes
                                // something, that is, when the custom image differs from it.
                                if (coverArtObject.GameDefaultImage != coverArtObject.GameCustomImage)
                                {
                                    if (saveBtn != null)
                                    {
                                        saveBtn.IsEnabled = true;
                                    }
                                }
                            }
                            else
                            {
                                if (saveBtn != null && !(this.DataContext as GameSignature).IsAlternateGame)
                                {
                                    saveBtn.IsEnabled = false;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With no cover art, the control switches back to colour mode using the game's
                    // own colour.
                    ShowColorPallete = true;
                    coverArtGrid.Visibility = Visibility.Hidden;
                    coverArtImageViewBox.Visibility = Visibility.Visible;
                    CoverArtImagePath = string.Empty;
                    CoverBackground.Background = new SolidColorBrush((this.DataContext as GameSignature).GameColor);
                    CoverArtBackGround = (this.DataContext as GameSignature).GameColor.ToString();
                    if (saveBtn != null && !(this.DataContext as GameSignature).IsAlternateGame)
                    {
                        saveBtn.IsEnabled = false;
                    }
                }
            }
        }

        String gameCoverArtInfoFile;
        String imageFolder;

        /// <summary>
        /// Image mode: CoverArtImagePath takes the full path of the picked .jpg or .png. Cancelling
        /// the dialog leaves the previous state untouched, except isResetPressed, which is cleared
        /// either way.
        /// </summary>
        private void btnChange_Click(object sender, RoutedEventArgs e)
        {
            isResetPressed = false;
            string strFile = string.Empty;
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Title = "Select a Image";
            dlg.Filter = "jpg files (*.jpg)|*.jpg|Png files (*.png)|*.png";
            dlg.Multiselect = false;
            dlg.CheckFileExists = true;

            if (dlg.ShowDialog() == true)
            {
                CoverArtImagePath = dlg.FileName;
                ShowColorPallete = false;
                coverArtGrid.Visibility = Visibility.Visible;
                coverArtImageViewBox.Visibility = Visibility.Hidden;
                Uri fileUri = new Uri(CoverArtImagePath);
                coverArtIcon.Source = new BitmapImage(fileUri);
                if (saveBtn != null)
                {
                    saveBtn.IsEnabled = true;
                }
            }
        }
        private void ColorCtrl_ColorChanged(object sender, CustomColorPicker.ColorSelectedEventArgs e)
        {
            CoverArtBackGround = e.Color.ToString();
            CoverBackground.Background = new SolidColorBrush(e.Color);
            if (saveBtn != null)
            {
                saveBtn.IsEnabled = true;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Swatch buttons carry their colour as their Background. For a SolidColorBrush,
            // ToString gives the #AARRGGBB text, e.g. "#FF3366CC".
            Brush newBrush = ((Button)sender).Background;
            CoverBackground.Background = newBrush;
            CoverArtBackGround = newBrush.ToString();
            if (saveBtn != null)
            {
                saveBtn.IsEnabled = true;
            }
        }

        /// <summary>
        /// Sets up colour mode from an in-memory icon bitmap; a null artColor keeps the current
        /// background and CoverArtBackGround.
        /// </summary>
        public void SetCoverArt(System.Drawing.Bitmap imagePath, string artColor)
        {
            isResetPressed = false;
            ShowColorPallete = true;
            btnReset.IsEnabled = true;
            coverArtGrid.Visibility = Visibility.Hidden;
            coverArtImageViewBox.Visibility = Visibility.Visible;
            exeIcon.Source = BitmapToImageSource(imagePath);
            if (artColor != null)
            {
                CoverArtBackGround = artColor;
                CoverBackground.Background = new SolidColorBrush(Common.UtilityFunctions.ConvertStringToColor(artColor));
            }
        }

        /// <summary>
        /// A non-empty coverArt path selects image mode and loads that image, while an empty string
        /// selects colour mode. A null or empty iconPath leaves the exe icon as it is.
        /// </summary>
        public void SetCoverArt(string iconPath, string artColor, string coverArt)
        {
            isResetPressed = false;
            btnChange.IsEnabled = true;
            btnReset.IsEnabled = true;
            if (coverArt != string.Empty)
            {
                ShowColorPallete = false;
                coverArtGrid.Visibility = Visibility.Visible;
                coverArtImageViewBox.Visibility = Visibility.Hidden;
                Uri fileUri = new Uri(coverArt);
                coverArtIcon.Source = new BitmapImage(fileUri);
            }
            else
            {
                ShowColorPallete = true;
                coverArtGrid.Visibility = Visibility.Hidden;
                coverArtImageViewBox.Visibility = Visibility.Visible;
            }
            if (!String.IsNullOrEmpty(iconPath))
            {
                exeIcon.Source = new BitmapImage(new Uri(iconPath));
            }
            if (artColor != null)
            {
                CoverArtBackGround = artColor;
                CoverBackground.Background = new SolidColorBrush(Common.UtilityFunctions.ConvertStringToColor(artColor));
            }
        }

        public bool ShowColorPallete
        {
            get
            {
                return (bool)GetValue(ShowColorPalleteProperty);
            }
            set
            {
                SetValue(ShowColorPalleteProperty, value);
            }
        }

        /// <summary>
        /// Opens the colour picker popup and, when a ColorControlModel is set as its DataContext,
        /// refreshes its colour lists; custom colours are added again after the defaults are
        /// loaded.
        /// </summary>
        private void dropperButton_Click(object sender, RoutedEventArgs e)
        {
            ColorCtrl.ColorPickerPopUp.IsOpen = true;
            if ((ColorControlModel)ColorCtrl.DataContext != null)
            {
                ((ColorControlModel)ColorCtrl.DataContext).AddCustomColors();
            }
            if ((ColorControlModel)ColorCtrl.DataContext != null)
            {

                ((ColorControlModel)ColorCtrl.DataContext).LoadDefaultColors();
                ((ColorControlModel)ColorCtrl.DataContext).AddCustomColors();
            }
        }

        private System.Windows.Media.Imaging.BitmapImage BitmapToImageSource(System.Drawing.Bitmap bitmap)
        {
            // Pixels pass through an in-memory BMP encoding. OnLoad makes EndInit decode the whole
            // stream, so the BitmapImage stays usable after the using block disposes the stream.
            using (MemoryStream memory = new MemoryStream())
            {
                bitmap.Save(memory, System.Drawing.Imaging.ImageFormat.Bmp);
                memory.Position = 0;
                BitmapImage bitmapimage = new BitmapImage();
                bitmapimage.BeginInit();
                bitmapimage.StreamSource = memory;
                bitmapimage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapimage.EndInit();

                return bitmapimage;
            }
        }

        private IKeyboardMouseEvents m_GlobalHook;

        /// <summary>
        /// Samples the captured screen at the click's screen coordinates and applies that colour as
        /// the background. It then clears the cursor override and unhooks, so one subscription
        /// yields one pick.
        /// </summary>
        private void M_GlobalHook_MouseDownExt(object sender, MouseEventExtArgs e)
        {
            Point p = new Point(e.X, e.Y);
            if (screenimage != null)
            {

                // Row stride is rounded up to whole bytes; for example, 1920 px at 32 bpp gives
                // (61440 + 7) / 8 = 7680.
                int stride = (screenimage.PixelWidth * screenimage.Format.BitsPerPixel + 7) / 8;
                pixels = new byte[(screenimage.PixelHeight * stride)];
                Int32Rect rect = new Int32Rect((int)p.X, (int)p.Y, 1, 1);
                // Only the 1x1 rectangle at the click is copied, and it lands at the start of the
                // buffer. The first three bytes are read in blue, green, red order, which matches
                // the Bgr32 and Bgra32 layouts.
                screenimage.CopyPixels(rect, pixels, stride, 0);
                System.Windows.Media.Color pickedColor = System.Windows.Media.Color.FromRgb(pixels[2], pixels[1], pixels[0]);
                CoverArtBackGround = pickedColor.ToString();
                CoverBackground.Background = new SolidColorBrush(pickedColor);
                if (saveBtn != null)
                {
                    saveBtn.IsEnabled = true;
                }
            }
            Mouse.OverrideCursor = null;
            Unsubscribe();
        }

        /// <summary>
        /// Detaches the mouse-down handler and disposes the hook; m_GlobalHook must be set before
        /// this runs.
        /// </summary>
        public void Unsubscribe()
        {
            m_GlobalHook.MouseDownExt -= M_GlobalHook_MouseDownExt;
            m_GlobalHook.Dispose();
        }
        /// <summary>
        /// Scratch buffer, reallocated on each pick and sized for the full image, though only its
        /// first pixel is filled.
        /// </summary>
        private byte[] pixels;

    }
}
