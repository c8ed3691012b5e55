using System;

namespace Ixtelin.Welbevia.Model
{
    /// <summary>
    /// A button's assignment model (default key, keyboard/mouse function, macro, profile switch...).
    /// The button-assignment screens hold the current one as an IBaseModel and ask it whether
    /// another assignment is the same, to decide if the button has unsaved changes.
    /// </summary>
    public interface IBaseModel
    {
        /// <summary>
        /// The model's runtime type.
        /// </summary>
        Type GetObjectType();

        /// <summary>
        /// True when obj is an assignment of the same kind holding the same setting.
        /// </summary>
        bool Compare(Object obj);
    }
}
