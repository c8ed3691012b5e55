/*
 * Observable view data for one game: its GameSignatureInfo, cover art, color, icon and a set of
 * flags for the kinds of devices linked to it. ChromaUtilityHelper.AssignDeviceIcon sets the
 * device flags and IsChromaModule. ChromaEffectAndLinkedGames and ProfileAndLinkedGames build
 * placeholder instances with ShowRemaining and RemainingGames to stand for games left out of a
 * preview. Every setter compares against the stored value, stores the new one and calls
 * OnPropertyChanged with the name, old value and new value, so assigning an unchanged value raises
 * nothing.
 */
using System.Windows.Media;
using System.Drawing;

using Ixtelin.Welbevia.Common;
using Contract.GameManager;
using Contract.LightingEffectsLib;

namespace Ixtelin.Welbevia.Model
{
    public class GameSignature : ObservableObjectModel
    {
        #region Constructor

        /// <summary>
        /// The constructor assigns through the properties, but each value equals the field
        /// initializer, so no setter calls OnPropertyChanged during construction.
        /// </summary>
        public GameSignature()
        {
            IsCoverArtAvailable = false;
            CoverArt            = string.Empty;
            IsUninstalled       = false;
            // GameSignatureInfo starts as a new instance, so on a freshly built object
            // AssignDeviceIcon can read GameSignatureInfo.LinkedDevices without meeting a null
            // GameSignatureInfo.
            gameSignatureInfo   = new GameSignatureInfo();
            IsAlternateGame     = false;
            ShowRemaining       = false;
            RemainingGames      = 0;
        }

        #endregion

        #region Private Members

        private string coverArt               = string.Empty;
        private bool isAlternateGame          = false;
        private bool isAudio                  = false;
        private bool isUninstalled            = false;
        /// <summary>
        /// showRemaining and remainingGames belong together on a preview placeholder:
        /// remainingGames then holds how many linked games the preview does not list, e.g. 4 of 9.
        /// </summary>
        private bool showRemaining            = false;
        private uint remainingGames           = 0;
        private bool isMousePad               = false;
        private bool isKeyPad                 = false;
        private bool isGameController          = false;
        private bool isChroma                 = false;

        private bool isCoverArtAvailable      = false;
        /// <summary>
        /// gameSignatureInfo has no initializer; the constructor fills it.
        /// </summary>
        private Contract.GameManager.GameSignatureInfo gameSignatureInfo;

        private bool isKeyboard               = false;
        /// <summary>
        /// isChromaModule comes from the light pack Guid and the installed modules, separately from
        /// isChroma, which comes from a linked device of type 7.
        /// </summary>
        private bool isChromaModule=false;
        private bool isMouse                  = false;
        private bool isMousePlusMat           = false;
        private bool isSystem                 = false;
        private System.Windows.Media.Color gameColor;
        private System.Drawing.Bitmap gameIcon;
        #endregion

        #region Public Members

        public string CoverArt
        {
            get { return coverArt; }
            set
            {
                // String != compares contents, so assigning an equal string from another source
                // raises nothing.
                if (coverArt != value)
                {
                    var oldValue = coverArt;
                    coverArt = value;
                    OnPropertyChanged("CoverArt", oldValue, value);
                }
            }
        }

        public bool IsAlternateGame
        {
            get { return isAlternateGame; }
            set
            {
                if (isAlternateGame != value)
                {
                    var oldValue = isAlternateGame;
                    isAlternateGame = value;
                    OnPropertyChanged("IsAlternateGame", oldValue, value);
                }
            }
        }

        public bool IsCoverArtAvailable
        {
            get { return isCoverArtAvailable; }
            set
            {
                if (isCoverArtAvailable != value)
                {
                    var oldValue = isCoverArtAvailable;
                    isCoverArtAvailable = value;
                    OnPropertyChanged("IsCoverArtAvailable", oldValue, value);
                }
            }
        }

        public bool IsUninstalled
        {
            get { return isUninstalled; }
            set
            {
                if (isUninstalled != value)
                {
                    var oldValue = isUninstalled;
                    isUninstalled = value;
                    OnPropertyChanged("IsUninstalled", oldValue, value);
                }
            }
        }

        public GameSignatureInfo GameSignatureInfo
        {
            get { return gameSignatureInfo; }
            set
            {
                if (gameSignatureInfo != value)
                {
                    var oldValue = gameSignatureInfo;
                    gameSignatureInfo = value;
                    OnPropertyChanged<GameSignatureInfo>("GameSignatureInfo", oldValue, value);
                }
            }
        }

        /// <summary>
        /// AssignDeviceIcon sets this for type 2 devices that are not in remap category type 8; the
        /// backing field is spelled isKeyboard.
        /// </summary>
        public bool IsKeyBoard
        {
            get { return isKeyboard; }
            set
            {
                if (isKeyboard != value)
                {
                    var oldValue = isKeyboard;
                    isKeyboard = value;
                    OnPropertyChanged("IsKeyBoard", oldValue, value);
                }
            }
        }

        /// <summary>
        /// AssignDeviceIcon sets this when a linked plugged device has type 1.
        /// </summary>
        public bool IsMouse
        {
            get { return isMouse; }
            set
            {
                if (isMouse != value)
                {
                    var oldValue = isMouse;
                    isMouse = value;
                    OnPropertyChanged("IsMouse", oldValue, value);
                }
            }
        }

        /// <summary>
        /// AssignDeviceIcon sets this when a linked plugged device has type 11.
        /// </summary>
        public bool IsMousePlusMat
        {
            get { return isMousePlusMat; }
            set
            {
                if (isMousePlusMat != value)
                {
                    var oldValue = isMousePlusMat;
                    isMousePlusMat = value;
                    OnPropertyChanged("IsMousePlusMat", oldValue, value);
                }
            }
        }

        /// <summary>
        /// AssignDeviceIcon sets this for type 2 devices whose instance is in remap category type
        /// 8.
        /// </summary>
        public bool IsSystem
        {
            get { return isSystem; }
            set
            {
                if (isSystem != value)
                {
                    var oldValue = isSystem;
                    isSystem = value;
                    OnPropertyChanged("IsSystem", oldValue, value);
                }
            }
        }

        /// <summary>
        /// AssignDeviceIcon sets this when a linked plugged device has type 3.
        /// </summary>
        public bool IsAudio
        {
            get { return isAudio; }
            set
            {
                if (isAudio != value)
                {
                    var oldValue = isAudio;
                    isAudio = value;
                    OnPropertyChanged("IsAudio", oldValue, value);
                }
            }
        }

        /// <summary>
        /// AssignDeviceIcon sets this when a linked plugged device has type 5.
        /// </summary>
        public bool IsMousePad
        {
            get { return isMousePad; }
            set
            {
                if (isMousePad != value)
                {
                    var oldValue = isMousePad;
                    isMousePad = value;
                    OnPropertyChanged("IsMousePad", oldValue, value);
                }
            }
        }

        /// <summary>
        /// AssignDeviceIcon sets this when a linked plugged device has type 4.
        /// </summary>
        public bool IsKeyPad
        {
            get { return isKeyPad; }
            set
            {
                if (isKeyPad != value)
                {
                    var oldValue = isKeyPad;
                    isKeyPad = value;
                    OnPropertyChanged("IsKeyPad", oldValue, value);
                }
            }
        }

        /// <summary>
        /// AssignDeviceIcon sets this when a linked plugged device has type 6.
        /// </summary>
        public bool IsGameController
        {
            get { return isGameController; }
            set
            {
                if (isGameController != value)
                {
                    var oldValue = isGameController;
                    isGameController = value;
                    OnPropertyChanged("IsGameController", oldValue, value);
                }
            }
        }

        /// <summary>
        /// AssignDeviceIcon sets this when a linked plugged device has type 7.
        /// </summary>
        public bool IsChroma
        {
            get { return isChroma; }
            set
            {
                if (isChroma != value)
                {
                    var oldValue = isChroma;
                    isChroma = value;
                    OnPropertyChanged("IsChroma", oldValue, value);
                }
            }
        }
        /// <summary>
        /// IsChromaModule.
        /// </summary>
        public bool IsChromaModule
        {
            get { return isChromaModule; }
            set
            {
                if (isChromaModule != value)
                {
                    var oldValue = isChromaModule;
                    isChromaModule = value;
                    OnPropertyChanged("IsChromaModule", oldValue, value);
                }
            }
        }

        /// <summary>
        /// Color is a struct, so != compares its channel values rather than references.
        /// </summary>
        public System.Windows.Media.Color GameColor
        {
            get { return gameColor; }
            set
            {
                if (gameColor != value)
                {
                    var oldValue = gameColor;
                    gameColor = value;
                    OnPropertyChanged("GameColor", oldValue, value);
                }
            }
        }

        public System.Drawing.Bitmap GameIcon
        {
            get { return gameIcon; }
            set
            {
                // Bitmap is compared by reference, so a different Bitmap with identical pixels
                // still raises the change; this setter does not dispose the previous bitmap.
                if (gameIcon != value)
                {
                    var oldValue = gameIcon;
                    gameIcon = value;
                    OnPropertyChanged("GameIcon", oldValue, value);
                }
            }
        }

        /// <summary>
        /// The preview rebuild sets this true on its placeholder entry; a game built through the
        /// constructor keeps false.
        /// </summary>
        public bool ShowRemaining
        {
            get { return showRemaining; }
            set
            {
                if (showRemaining != value)
                {
                    var oldValue = showRemaining;
                    showRemaining = value;
                    OnPropertyChanged("ShowRemaining", oldValue, value);
                }
            }
        }

        /// <summary>
        /// The preview rebuild sets this from linkedGames.Count - 5, which is at least 2 whenever
        /// the placeholder exists.
        /// </summary>
        public uint RemainingGames
        {
            get { return remainingGames; }
            set
            {
                if (remainingGames != value)
                {
                    var oldValue = remainingGames;
                    remainingGames = value;
                    OnPropertyChanged("RemainingGames", oldValue, value);
                }
            }
        }

        #endregion
    }
}
