/*
 * Holds the state behind a lighting studio view: a model with a list of profiles, the selected
 * profile, preset groups and two counters, and a profile type that holds an ordered collection of
 * lighting effects, the selected effect, device positions and status flags. Setters store the
 * value only when it differs and then raise OnPropertyChanged with the old and new values. Several
 * changes also call PreviewDelegate.SetPreview to refresh the preview. Reading
 * SavedLightingProfiles or SelectedLightingProfile recounts the profiles whose Id is not
 * Guid.Empty into CommitCount, so these getters can raise a CommitCount change as a side effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtelin.Welbevia.Common;
using System.Collections.ObjectModel;
using Ixtelin.Welbevia.LightingEffectsModel;
using Ixtelin.Welbevia.PresetGroups;
using Ixtelin.Welbevia.PreviewEffectUtilities;

namespace Ixtelin.Welbevia.LigthingStudioModel
{
    /// <summary>
    /// The constructor starts with empty collections and a fresh blank profile as the selection, so
    /// SelectedLightingProfile is non-null until a caller assigns null.
    /// </summary>
    public class LightingStudioModel : ObservableObjectModel
    {
        #region Member-Variables
        /// <summary>
        /// Working list of profiles; the entries whose Id is not Guid.Empty are the ones counted
        /// into CommitCount.
        /// </summary>
        ObservableCollection<LightingStudioProfile> objLightingProfiles;
        /// <summary>
        /// Returned by SavedLightingProfiles; nothing in this class fills it from
        /// objLightingProfiles, so its content comes only from whoever assigns it.
        /// </summary>
        ObservableCollection<LightingStudioProfile> objSavedLightingProfiles;
        LightingStudioProfile selectedProfile;
        /// <summary>
        /// Not set in the constructor, so it starts at 0 and changes on the first read of either
        /// counting getter.
        /// </summary>
        int commitCount;
        int resetCount;
        ObservableCollection<PresetGroup> objPresetGroupList;
        bool allPresetsSelected;
        #endregion
        #region Constructor
        public LightingStudioModel()
        {
            objLightingProfiles = new ObservableCollection<LightingStudioProfile>();
            objSavedLightingProfiles = new ObservableCollection<LightingStudioProfile>();
            // A new profile starts with IsCommitted true and an empty effect list, so the initial
            // selection has no layers.
            selectedProfile = new LightingStudioProfile();
            objPresetGroupList = new ObservableCollection<PresetGroup>();
            allPresetsSelected = false;
            resetCount = 0;
        }
        #endregion
        #region Properties
        public bool AllPresetsSelected
        {
            get
            {
                return allPresetsSelected;
            }
            set
            {
                if (allPresetsSelected != value)
                {
                    bool oldValue = allPresetsSelected;
                    allPresetsSelected = value;
                    OnPropertyChanged("AllPresetsSelected", oldValue, value);
                }
            }
        }
        /// <summary>
        /// Besides outside assignment, this is rewritten on every read of SavedLightingProfiles or
        /// SelectedLightingProfile. For example, three profiles, two of them with a non-empty Id,
        /// give 2. Because the setter compares first, a read that finds the same count raises no
        /// notification.
        /// </summary>
        public int CommitCount
        {
            get
            {
                return commitCount;
            }
            set
            {
                if (commitCount != value)
                {
                    int oldValue = commitCount;
                    commitCount = value;
                    OnPropertyChanged("CommitCount", oldValue, value);
                }
            }
        }
        public int ResetCount
        {
            get
            {
                return resetCount;
            }
            set
            {
                if (resetCount != value)
                {
                    int oldValue = resetCount;
                    resetCount = value;
                    OnPropertyChanged("ResetCount", oldValue, value);
                }
            }
        }
        public ObservableCollection<LightingStudioProfile> LightingProfiles
        {
            get
            {
                return objLightingProfiles;
            }
            set
            {
                if (objLightingProfiles != value)
                {
                    ObservableCollection<LightingStudioProfile> oldValue = objLightingProfiles;
                    objLightingProfiles = value;
                    OnPropertyChanged("LightingProfiles", oldValue, value);
                }
            }
        }
        /// <summary>
        /// The getter recounts before it returns the collection. The setter only stores the new
        /// collection and, unlike the other setters here, raises no property change.
        /// </summary>
        public ObservableCollection<LightingStudioProfile> SavedLightingProfiles
        {
            get
            {
                // Where is lazy, so Count() walks the whole profile list on every read of this
                // getter.
                var savedProfiles = objLightingProfiles.Where(p => p.Id != Guid.Empty);
                if (savedProfiles != null)
                    CommitCount = savedProfiles.Count();
                else
                    CommitCount = 0;
                return objSavedLightingProfiles;
            }
            set
            {
                if (objSavedLightingProfiles != value)
                {
                    ObservableCollection<LightingStudioProfile> oldValue = objSavedLightingProfiles;
                    objSavedLightingProfiles = value;
                }
            }
        }
        /// <summary>
        /// The setter refreshes the preview only when a profile is selected. Assigning null still
        /// raises the change, but it skips SetPreview.
        /// </summary>
        public LightingStudioProfile SelectedLightingProfile
        {
            get
            {
                var savedProfiles = objLightingProfiles.Where(p => p.Id != Guid.Empty);
                if (savedProfiles != null)
                {
                    CommitCount = savedProfiles.Count();
                }
                else
                {
                    CommitCount = 0;
                }
                return selectedProfile;
            }
            set
            {
                if (selectedProfile != value)
                {
                    LightingStudioProfile oldValue = selectedProfile;
                    selectedProfile = value;
                    OnPropertyChanged("SelectedLightingProfile", oldValue, value);
                    if (value != null)
                    {
                        PreviewDelegate.SetPreview();
                    }
                }
            }
        }
        public ObservableCollection<PresetGroup> PresetsGroup
        {
            get
            {
                return objPresetGroupList;
            }
            set
            {
                if (objPresetGroupList != value)
                {
                    ObservableCollection<PresetGroup> oldValue = objPresetGroupList;
                    objPresetGroupList = value;
                    OnPropertyChanged("PresetsGroup", oldValue, value);
                }
            }
        }
        #endregion
        #region Methods

        #endregion
    }

    /// <summary>
    /// A profile starts committed, with no effects, no device positions and every flag except
    /// IsCommitted false.
    /// </summary>
    public class LightingStudioProfile : ObservableObjectModel
    {
        #region Member-Variables
        ObservableCollection<LightingEffects> objEffectList;
        LightingEffects selectedEffect;
        string name;
        Guid id;
        bool isCommitted, isEffectSelectionChanged, isEffectDeleteCalled, isEffectAddCalled;
        List<DeviceInfo> devicePositions;
        bool isSelected;
        #endregion
        #region Constructor
        public LightingStudioProfile()
        {
            objEffectList = new ObservableCollection<LightingEffects>();
            // The handler is attached to the collection made here. If LightingEffectsList is
            // replaced through its setter, the handler moves to the new collection, so changes to
            // it keep updating CanDeleteEffectLayer and the preview.
            objEffectList.CollectionChanged += ObjEffectList_CollectionChanged;
            isCommitted = true;
            isEffectSelectionChanged = false;
            isEffectDeleteCalled = false;
            isEffectAddCalled = false;
            devicePositions = new List<DeviceInfo>();
            isSelected = false;
        }
        #endregion
        #region Properties

        /// <summary>
        /// Assigning a different list raises the change and refreshes the preview. Adding to or
        /// removing from the current list in place does neither, since List&lt;T&gt; raises no
        /// events.
        /// </summary>
        public List<DeviceInfo> DevicePositions
        {
            get
            {
                return devicePositions;
            }
            set
            {
                if (devicePositions != value)
                {
                    List<DeviceInfo> oldValue = devicePositions;
                    devicePositions = value;
                    OnPropertyChanged("DevicePositions", oldValue, value);
                    PreviewDelegate.SetPreview(); 
                }
            }
        }

        /// <summary>
        /// IsSelected, IsEffectAddCalled, IsEffectSelectionChanged and IsEffectDeleteCalled are
        /// plain flags that only notify. Any meaning is given by the code that sets and reads them.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                if (isSelected != value)
                {
                    bool oldValue = isSelected;
                    isSelected = value;
                    OnPropertyChanged("IsSelected", oldValue, value);
                }
            }
        }
        public bool IsEffectAddCalled
        {
            get
            {
                return isEffectAddCalled;
            }
            set
            {
                if (isEffectAddCalled != value)
                {
                    bool oldValue = isEffectAddCalled;
                    isEffectAddCalled = value;
                    OnPropertyChanged("IsEffectAddCalled", oldValue, value);
                }
            }
        }
        /// <summary>
        /// Computed from the effect count, with no backing field. A null list or one with 0 or 1
        /// effects gives false, and 2 or more gives true, so a profile reports that it can delete a
        /// layer only while it holds at least two.
        /// </summary>
        public bool CanDeleteEffectLayer
        {
            get
            {
                if (this.LightingEffectsList != null && this.LightingEffectsList.Count > 1)
                    return true;
                else
                    return false;
            }
        }
        /// <summary>
        /// Runs on any add, remove, move, replace or reset of the current effect list. Because
        /// CanDeleteEffectLayer has no setter of its own, this handler is where its change gets
        /// raised.
        /// </summary>
        private void ObjEffectList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The name-only form is used here because the computed property has no stored old
            // value to pass.
            OnPropertyChanged<bool>("CanDeleteEffectLayer");
            PreviewDelegate.SetPreview();
        }
        public ObservableCollection<LightingEffects> LightingEffectsList
        {
            get
            {
                return objEffectList;
            }
            // The handler is detached from the old collection before the swap. Without this, edits
            // to a collection the profile no longer holds would still raise CanDeleteEffectLayer
            // and refresh the preview. Null is accepted, which leaves no handler attached and
            // makes CanDeleteEffectLayer false. The swap itself raises only LightingEffectsList;
            // it neither calls SetPreview nor raises CanDeleteEffectLayer.
            set
            {
                if (objEffectList != value)
                {
                    ObservableCollection<LightingEffects> oldValue = objEffectList;
                    if (oldValue != null)
                        oldValue.CollectionChanged -= ObjEffectList_CollectionChanged;
                    objEffectList = value;
                    if (value != null)
                        value.CollectionChanged += ObjEffectList_CollectionChanged;
                    OnPropertyChanged("LightingEffectsList", oldValue, value);
                }
            }
        }
        public LightingEffects SelectedEffect
        {
            get
            {
                return selectedEffect;
            }
            set
            {
                if (selectedEffect != value)
                {
                    LightingEffects oldValue = selectedEffect;
                    selectedEffect = value;
                    OnPropertyChanged("SelectedEffect", oldValue, value);
                }
            }
        }
        public string ProfileName
        {
            get
            {
                return name;
            }
            set
            {
                if (name != value)
                {
                    string oldValue = name;
                    name = value;
                    OnPropertyChanged("ProfileName", oldValue, value);
                }
            }
        }

        /// <summary>
        /// No equality check and no notification, so bindings are not told when the Id changes.
        /// LightingStudioModel counts a profile into CommitCount once this is anything other than
        /// Guid.Empty.
        /// </summary>
        public Guid Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public bool IsCommitted
        {
            get
            {
                return isCommitted;
            }
            // The notification depends on a real change, but the preview refresh does not. For
            // example, assigning false while the flag is already false raises nothing and still
            // calls SetPreview. Assigning true never refreshes.
            set
            {
                if (isCommitted != value)
                {
                    bool oldValue = isCommitted;
                    isCommitted = value;
                    OnPropertyChanged("IsCommitted", oldValue, value);
                }
                if (!value)
                {
                    PreviewDelegate.SetPreview(); 
                }
            }
        }

        public bool IsEffectSelectionChanged
        {
            get
            {
                return isEffectSelectionChanged;
            }
            set
            {
                if (isEffectSelectionChanged != value)
                {
                    bool oldValue = isEffectSelectionChanged;
                    isEffectSelectionChanged = value;
                    OnPropertyChanged("IsEffectSelectionChanged", oldValue, value);
                }
            }
        }

        public bool IsEffectDeleteCalled
        {
            get
            {
                return isEffectDeleteCalled;
            }
            set
            {
                if (isEffectDeleteCalled != value)
                {
                    bool oldValue = isEffectDeleteCalled;
                    isEffectDeleteCalled = value;
                    OnPropertyChanged("IsEffectDeleteCalled", oldValue, value);
                }
            }
        }

        #endregion
        #region Methods
        #endregion
    }
}
