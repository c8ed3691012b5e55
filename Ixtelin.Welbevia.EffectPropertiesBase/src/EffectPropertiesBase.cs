using System;
using System.Collections.Generic;
using Contract.LightingEffectsLib;
using Ixtelin.Welbevia.Common;

namespace Ixtelin.Welbevia.EffectPropertiesBase
{
    /// <summary>
    /// Base for each kind of lighting effect's settings; every virtual here is a no-op or empty
    /// default, so a subclass that does not override gets no undo history, never compares equal and
    /// maps no regions.
    /// </summary>
    public class EffectPropertiesBase : ObservableObjectModel
    {
        #region

        public event EventHandler<EffectPropertiesEventArgs> UndoRedoPropertiesChanged;

        /// <summary>
        /// Save the end result of the property into the stack, this is use when Undo faster 
        /// </summary>
        public virtual void Save()
        {

        }

        /// <summary>
        /// Clear all the undo and redo stack
        /// </summary>
        public virtual void Clear()
        {

        }

        /// <summary>
        /// Compare the other effect properties
        /// </summary>
        /// <param name="obj">effect properties to compare</param>
        /// <param name="compareNullGradients">whether to compare null gradients</param>
        public virtual bool Compare(object obj, bool compareNullGradients = false)
        {
            // Unequal by default, so an effect without an override is always treated as changed.
            return false;
        }

        public virtual List<EffectRegion> GetRegions(List<DeviceInfo> objDeviceList)
        {
            // Returns null, not an empty list, so callers must check before iterating.
            return null;
        }

        public virtual void OnUndoRedoPropertiesChanged(EffectPropertiesEventArgs e)
        {
            // Copy the delegate first so a handler removed between the check and the call cannot
            // cause a null invocation.
            EventHandler<EffectPropertiesEventArgs> copy = UndoRedoPropertiesChanged;
            if (copy != null)
                copy(this, e);
        }

        //To get the default name 
        //This will be use to check whether it is default name, then only we will translate it, else no need 
        public virtual List<string> GetDefaultNames()
        {
            // A fresh empty list each call, so callers may modify it.
            return new List<string>();
        }

        //Get a list of distinct Device LED from effect
        public virtual List<DeviceLED> GetDistinctEffects(List<DeviceLED> objDeviceLEDs)
        {
            return new List<DeviceLED>();
        }

        #endregion
    }
}
