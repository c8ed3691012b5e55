/*
 * Pairs a device Profile with the games linked to it and, optionally, the Device it belongs to,
 * and keeps a short preview of those games in GamesToShow. The constructor subscribes to the
 * LinkedGames collection it creates. Any change rebuilds GamesToShow as up to six games, or as
 * five games followed by a placeholder GameSignature whose RemainingGames holds the count left
 * out. ChromaEffectAndLinkedGames holds the same rebuild, so the two previews stay consistent only
 * if edited together. Setters store and notify only on a changed value.
 */
using Contract.Common;
using System.Collections.Specialized;
using System.Linq;

namespace Ixtelin.Welbevia.Model
{
    using Ixtelin.Welbevia.Common;
    
    public class ProfileAndLinkedGames : ObservableObjectModel
    {
        #region constructor
        public ProfileAndLinkedGames()
        {
            #region Init Variables

            objProfile = new Profile();
            linkedGames = new ThreadSafeObservableCollection<GameSignature>();
            gamesToShow = new ThreadSafeObservableCollection<GameSignature>();
            isProfileSelected = false;

            #endregion
            // Subscription is made once, on the collection created above; a collection assigned
            // later through the LinkedGames setter gets no handler from this code.
            linkedGames.CollectionChanged += LinkedGames_CollectionChanged;
        }

        /// <summary>
        /// The event arguments are not read; every change, even a single add, clears and refills
        /// GamesToShow.
        /// </summary>
        private void LinkedGames_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            gamesToShow.Clear();
            int count = 0;

            // Example: with 7 linked games the loop copies six; the block below removes the sixth
            // and appends a placeholder with RemainingGames 7 - 5 = 2, so the preview lists five
            // games plus a count of 2.
            foreach(var gameItem in linkedGames)
            {
                if(count >=6)
                {
                    break;
                }

                gamesToShow.Add(gameItem);
                count++;
            }

            // At exactly six games nothing is replaced, since all six fit; the placeholder takes
            // the sixth slot only when at least one more game exists.
            if(linkedGames.Count > 6)
            {

                gamesToShow.Remove(gamesToShow.Last());

                gamesToShow.Add(new GameSignature() { ShowRemaining = true, RemainingGames = (uint)(linkedGames.Count - 5) });

            }
        }

        #endregion
        #region Private Members

        private Profile objProfile;
        private ThreadSafeObservableCollection<GameSignature> linkedGames;
        private bool isProfileSelected;
        private GameSignature alternateGame;
        /// <summary>
        /// objDevice is not set by the constructor, so DeviceInfo stays null until assigned.
        /// </summary>
        private Device objDevice;
        private ThreadSafeObservableCollection<GameSignature> gamesToShow;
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

        public Profile ObjProfile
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

        /// <summary>
        /// Device
        /// </summary>
        public Device DeviceInfo
        {
            get { return objDevice; }
            set
            {
                if (objDevice != value)
                {
                    var oldValue = objDevice;
                    objDevice = value;
                    OnPropertyChanged("DeviceInfo", oldValue, value);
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
