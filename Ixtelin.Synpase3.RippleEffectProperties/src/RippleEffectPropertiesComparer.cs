/*
 * Decides when two LEDs carry the same ripple setting, so that LINQ Distinct can collapse LEDs
 * into one entry per setting. Equality checks the gradient through ComapreGradients and the six
 * other settings directly. The hash combines the same seven values.
 */
using Contract.Common;
using Contract.LightingEffectsLib;
using Ixtelin.Welbevia.Common;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml.Serialization;
using Ixtelin.Welbevia.EffectPropertiesBase;
using System.Collections;



namespace Ixtelin.Synpase3.RippleEffectProperties
{
    /// <summary>
    /// Comparer class for RippleEffectProperties class
    /// </summary>
    public class RippleEffectPropertiesComparer : IEqualityComparer<DeviceLED>
    {
        #region IEqualityComparer<DeviceLED> Members

        public bool Equals(DeviceLED x, DeviceLED y)
        {
            // The same reference, including two nulls, is equal; a null against a non-null is not.
            if (Object.ReferenceEquals(x, y)) return true;
            if (Object.ReferenceEquals(x, null) || Object.ReferenceEquals(y, null)) return false;
            // Both x and y must carry a RippleEffectProperties to be compared.
            if (!(x.AssignedEffect is RippleEffectProperties) || !(y.AssignedEffect is RippleEffectProperties))
                return false;

            // This is the same set of seven values that RippleEffectProperties.Compare checks, and
            // every one must match.
            var ret = UtilityFunctions.ComapreGradients((x.AssignedEffect as RippleEffectProperties).ColorGradient, (y.AssignedEffect as RippleEffectProperties).ColorGradient) &&
               (x.AssignedEffect as RippleEffectProperties).PlayBackStart == (y.AssignedEffect as RippleEffectProperties).PlayBackStart &&
               (x.AssignedEffect as RippleEffectProperties).PlayBackEnd == (y.AssignedEffect as RippleEffectProperties).PlayBackEnd &&
               (x.AssignedEffect as RippleEffectProperties).Pause == (y.AssignedEffect as RippleEffectProperties).Pause &&
               (x.AssignedEffect as RippleEffectProperties).Width == (y.AssignedEffect as RippleEffectProperties).Width &&
               (x.AssignedEffect as RippleEffectProperties).Speed == (y.AssignedEffect as RippleEffectProperties).Speed &&
               (x.AssignedEffect as RippleEffectProperties).Cycle == (y.AssignedEffect as RippleEffectProperties).Cycle;

            return ret;

        }

        public int GetHashCode(DeviceLED objLED)
        {
            if (Object.ReferenceEquals(objLED, null)) return 0;
            // Null LEDs and LEDs without a ripple effect all hash to 0. Equals still keeps each
            // such non-ripple LED distinct from every LED but itself.
            if (!(objLED.AssignedEffect is RippleEffectProperties))
                return 0;

            int hashGradients = (objLED.AssignedEffect as RippleEffectProperties).ColorGradient == null ? 0 : UtilityFunctions.getGradientHashCode((objLED.AssignedEffect as RippleEffectProperties).ColorGradient);
            int hashPlaybackStart = (objLED.AssignedEffect as RippleEffectProperties).PlayBackStart.GetHashCode();
            int hashPlaybackEnd = (objLED.AssignedEffect as RippleEffectProperties).PlayBackEnd.GetHashCode();
            int hashWidth = (objLED.AssignedEffect as RippleEffectProperties).Width.GetHashCode();
            int hashPause = (objLED.AssignedEffect as RippleEffectProperties).Pause.GetHashCode();
            int hashSpeed = (objLED.AssignedEffect as RippleEffectProperties).Speed.GetHashCode();
            int hashCycle = (objLED.AssignedEffect as RippleEffectProperties).Cycle.GetHashCode();

            // XOR of the seven component hashes; Width 2 and Pause 2, for example, cancel each
            // other out. Collisions like this only cost extra Equals calls inside Distinct.
            return hashGradients ^ hashPlaybackStart ^ hashPlaybackEnd ^ hashWidth ^ hashPause ^ hashSpeed ^
                   hashCycle;
        }

        #endregion
    }
}
