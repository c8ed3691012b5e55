/*
 * Pairs a lighting-effects profile with the games linked to it and keeps a short preview list of
 * those games. The constructor subscribes to the LinkedGames collection. Every change to it
 * rebuilds GamesToShow as up to six games, or as five games plus a placeholder GameSignature
 * carrying the count of the rest. Each property setter stores a value only when it differs and
 * then passes the old and new value to OnPropertyChanged.
 */
using Contract.LightingEffectsLib;
using Ixtelin.Welbevia.Common;
using System.Collections.Specialized;
using System.Linq;

namespace Ixtelin.Welbevia.Model
{
    public class ChromaEffectAndLinkedGames : ObservableObjectModel
    {
        #region constructor
        public ChromaEffectAndLinkedGames()
        {
            #region Init Variables

            objProfile = new LightingEffects();
            linkedGames = new ThreadSafeObservableCollection<GameSignature>();
            gamesToShow = new ThreadSafeObservableCollection<GameSignature>();
            isProfileSelected = false;

            #endregion
            // The handler is attached only to the collection created just above; a collection set
            // later through LinkedGames gets no subscription from this code.
            linkedGames.CollectionChanged += LinkedGames_CollectionChanged;
        }

        /// <summary>
        /// The change details in e are not read; the preview is rebuilt from scratch after any add,
        /// remove or reset.
        /// </summary>
        private void LinkedGames_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            gamesToShow.Clear();
            int count = 0;

            foreach (var gameItem in linkedGames)
            {
                // Copies at most the first six games, in collection order.
                if (count >= 6)
                {
                    break;
                }

                gamesToShow.Add(gameItem);
                count++;
            }

            // Example: with 9 linked games, six are copied, the sixth is removed, and a
            // placeholder with RemainingGames 9 - 5 = 4 is appended, giving five games plus a
            // count; with exactly 6, all six show and no placeholder is added.
            if (linkedGames.Count > 6)
            {

                gamesToShow.Remove(gamesToShow.Last());

                // The placeholder is a new GameSignature with ShowRemaining true and no game data;
                // Count exceeds 6 here, so the difference is at least 2 and the uint cast never
                // receives a negative value.
                gamesToShow.Add(new GameSignature() { ShowRemaining = true, RemainingGames = (uint)(linkedGames.Count - 5) });

            }
        }

        #endregion
        #region Private Members

        private LightingEffects objProfile;
        private ThreadSafeObservableCollection<GameSignature> linkedGames;
        private ThreadSafeObservableCollection<GameSignature> gamesToShow;
        private bool isProfileSelected;
        private GameSignature alternateGame;
        #endregion

        #region Public Members
        /// <summary>
        /// Entire linked profile
        /// </summary>
        public bool IsProfileSelected
        {
            get { return isProfileSelected; }
            set
            {
                if (isProfileSelected != value)
                {
                    var oldValue = isProfileSelected;
                    isProfileSelected = value;
                    OnPropertyChanged("IsProfileSelected", oldValue, value);
                }
            }
        }

        public LightingEffects ObjProfile
        {
            get { return objProfile; }
            set
            {
                if (objProfile != value)
                {
                    var oldValue = objProfile;
                    objProfile = value;
                    OnPropertyChanged("ObjProfile", oldValue, value);
                }
            }
        }

        public GameSignature AlternateGame
        {
            get { return alternateGame; }
            set
            {
                if (alternateGame != value)
                {
                    var oldValue = alternateGame;
                    alternateGame = value;
                    OnPropertyChanged("AlternateGame", oldValue, value);
                }
            }
        }

        public ThreadSafeObservableCollection<GameSignature> LinkedGames
        {
            get { return linkedGames; }
            set
            {
                if (linkedGames != value)
                {
                    var oldValue = linkedGames;
                    linkedGames = value;
                    OnPropertyChanged("LinkedGames", oldValue, value);
                }
            }
        }

        public ThreadSafeObservableCollection<GameSignature> GamesToShow
        {
            get { return gamesToShow; }
            set
            {
                if (gamesToShow != value)
                {
                    var oldValue = gamesToShow;
                    gamesToShow = value;
                    OnPropertyChanged("GamesToShow", oldValue, value);
                }
            }
        }

        #endregion

    }
}
