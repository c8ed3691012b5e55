/*
 * Holds a list of lighting effects and one selected effect. Setting either property to a different
 * value raises a change notification with the old and new values. Two models compare equal by the
 * Guid of their selected effects.
 */
using Contract.LightingEffectsLib;
using Ixtelin.Welbevia.Common;
using System;
using System.Collections.Generic;

namespace Ixtelin.Welbevia.Model
{
    public class SwitchLightingModel : ObservableObjectModel, IBaseModel
    {
        private List<LightingEffects> allLightpacs;

        public List<LightingEffects> AllLightpacs
        {
            get { return allLightpacs; }
            set
            {
                // Assigning the value already held raises no notification.
                if (allLightpacs != value)
                {
                    var oldValue = allLightpacs;
                    allLightpacs = value;
                    OnPropertyChanged(nameof(AllLightpacs), oldValue, value);
                }
            }
        }

        private LightingEffects selectedLightpac;

        public LightingEffects SelectedLightpac
        {
            get { return selectedLightpac; }
            set
            {
                if (selectedLightpac != value)
                {
                    var oldValue = selectedLightpac;
                    selectedLightpac = value;
                    OnPropertyChanged(nameof(SelectedLightpac), oldValue, value);
                }
            }
        }

        public SwitchLightingModel()
        {
        }

        public bool Compare(object obj)
        {
            if (obj == null)
                return false;

            // The type must match exactly, so an instance of a derived class never compares equal.
            if (obj.GetType() == typeof(SwitchLightingModel))
            {
                // Two models with no selection compare equal, while a selection on only one side
                // gives false.
                if (((SwitchLightingModel)obj).SelectedLightpac == null)
                    return this.SelectedLightpac == null;

                // When both have a selection, equality rests on the Guid alone, and AllLightpacs
                // is ignored.
                if (this.SelectedLightpac != null && this.SelectedLightpac.Guid == ((SwitchLightingModel)obj).SelectedLightpac.Guid)
                    return true;
            }

            return false;
        }

        public Type GetObjectType()
        {
            // Returns the runtime type, so a subclass reports its own type.
            return this.GetType();
        }
    }
}
