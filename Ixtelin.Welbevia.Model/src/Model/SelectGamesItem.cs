/*
 * Observable row for picking games: it holds one GameSignatureInfo, whether that game is linked to
 * the current profile, cover art and a display color. The constructor starts with an empty
 * GameSignatureInfo, unlinked, with no cover art. Each setter stores a new value and raises
 * OnPropertyChanged with the old and new value only when it differs.
 */
using Contract.GameManager;
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.Model
{
    public class SelectGamesItem : ObservableObjectModel
    {
        #region constructor
        public SelectGamesItem()
        {
            #region Init Variables

            game = new GameSignatureInfo();
            isLinkedToProfile = false;
            isCoverArtAvailable = false;
            coverArt = string.Empty;

            #endregion

        }
        #endregion

        #region Private Members

        private GameSignatureInfo game;
        private bool isLinkedToProfile;
        /// <summary>
        /// gameColor is not set by the constructor and keeps the default Color until GameColor is
        /// assigned.
        /// </summary>
        private System.Windows.Media.Color gameColor;
        private bool isCoverArtAvailable;
        private string coverArt;

        #endregion

        #region Public Members

        public string CoverArt
        {
            get { return coverArt; }
            set
            {
                if (coverArt != value)
                {
                    var oldValue = coverArt;
                    coverArt = value;
                    OnPropertyChanged("CoverArt", oldValue, value);
                }
            }
        }

        /// <summary>
        /// IsCoverArtAvailable and CoverArt are separate: setting CoverArt does not change this
        /// flag, so callers keep the two in step.
        /// </summary>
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

        /// <summary>
        /// Changing IsLinkedToProfile only updates this item; the setter changes no profile or link
        /// list.
        /// </summary>
        public bool IsLinkedToProfile
        {
            get { return isLinkedToProfile; }
            set
            {
                if (isLinkedToProfile != value)
                {
                    var oldValue = isLinkedToProfile;
                    isLinkedToProfile = value;
                    OnPropertyChanged("IsLinkedToProfile", oldValue, value);
                }
            }
        }

        public GameSignatureInfo Game
        {
            get { return game; }
            set
            {
                if (game != value)
                {
                    var oldValue = game;
                    game = value;
                    OnPropertyChanged<GameSignatureInfo>("Game", oldValue, value);
                }
            }
        }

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

        #endregion

    }
}
