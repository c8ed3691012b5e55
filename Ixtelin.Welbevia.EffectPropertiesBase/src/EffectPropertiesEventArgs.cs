/*
 * Event data for UndoRedoPropertiesChanged, carrying the affected effect properties and a property
 * name.
 */
using System;

namespace Ixtelin.Welbevia.EffectPropertiesBase
{
    public class EffectPropertiesEventArgs : EventArgs
    {
        #region

        public EffectPropertiesBase Properties { get; set; }

        public string PropertyName { get; set; }

        #endregion
    }
}
