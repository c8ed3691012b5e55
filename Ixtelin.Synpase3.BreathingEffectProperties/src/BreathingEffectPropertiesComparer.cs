namespace Ixtelin.Synpase3.BreathingEffectProperties
{
    using System.Collections.Generic;
    using Ixtelin.Welbevia.Common;

    /// <summary>
    /// Class to compare effect with output of GetDistInctEffect Method
    /// </summary>
    public class BreathingEffectPropertiesComparer : IEqualityComparer<DeviceLED>
    {
        /// <summary>
        /// compares the properties of the effect
        /// </summary>
        /// <param name="x">Device LED to compare</param>
        /// <param name="y">Device LED to compare with</param>
        /// <returns>returns true or false depending on the properties compared</returns>
        public bool Equals(DeviceLED x, DeviceLED y)
        {
            // Same reference, including two nulls, counts as equal.
            if (object.ReferenceEquals(x, y))
            {
                return true;
            }
            // Both x and y are checked for the breathing type before the casts below.
            if (null == x || null == y || !(x.AssignedEffect is BreathingEffectProperties) || !(y.AssignedEffect is BreathingEffectProperties))
            {
                return false;
            }

            // These fields must stay the same as those used in Compare and in GetHashCode.
            // Otherwise Distinct and region grouping disagree.
            return ((BreathingEffectProperties)x.AssignedEffect).Color1 == ((BreathingEffectProperties)y.AssignedEffect).Color1
                && ((BreathingEffectProperties)x.AssignedEffect).Color2 == ((BreathingEffectProperties)y.AssignedEffect).Color2
                && ((BreathingEffectProperties)x.AssignedEffect).EffectDurationValue == ((BreathingEffectProperties)y.AssignedEffect).EffectDurationValue
                && ((BreathingEffectProperties)x.AssignedEffect).IsRandom == ((BreathingEffectProperties)y.AssignedEffect).IsRandom
                && ((BreathingEffectProperties)x.AssignedEffect).PlayBackStart == ((BreathingEffectProperties)y.AssignedEffect).PlayBackStart
                && ((BreathingEffectProperties)x.AssignedEffect).Cycle == ((BreathingEffectProperties)y.AssignedEffect).Cycle
                && ((BreathingEffectProperties)x.AssignedEffect).PlayBackEnd == ((BreathingEffectProperties)y.AssignedEffect).PlayBackEnd;
        }

        /// <summary>
        /// Gets the hash code that represents the object
        /// </summary>
        /// <param name="objLED">Device LED whose properties are compared to find the HashCode</param>
        /// <returns>returns the hashcode of the effect</returns>
        public int GetHashCode(DeviceLED objLED)
        {
            // Null LEDs and LEDs with non-breathing effects all hash to 0, which puts them in one
            // bucket. Equals then keeps them apart.
            if ((null == objLED) || !(objLED.AssignedEffect is BreathingEffectProperties))
            {
                return 0;
            }

            int hDrColor1 = ((BreathingEffectProperties)(objLED.AssignedEffect)).Color1.GetHashCode();
            int hDrColor2 = ((BreathingEffectProperties)(objLED.AssignedEffect)).Color2.GetHashCode();
            int hDrEffectDuration = ((BreathingEffectProperties)(objLED.AssignedEffect)).EffectDurationValue.GetHashCode();
            int hDrIsRandom = ((BreathingEffectProperties)(objLED.AssignedEffect)).IsRandom.GetHashCode();
            int hDrPlayBackValue = ((BreathingEffectProperties)(objLED.AssignedEffect)).PlayBackStart.GetHashCode();
            int hDrPlayBackStop = ((BreathingEffectProperties)(objLED.AssignedEffect)).PlayBackEnd.GetHashCode();
            int hDrPlayBackCycle = ((BreathingEffectProperties)(objLED.AssignedEffect)).Cycle.GetHashCode();

            // XOR of the field hashes does not depend on order. Swapping Color1 and Color2 gives
            // the same hash, but Equals still tells the two apart.
            return hDrColor1 ^ hDrColor2 ^ hDrEffectDuration ^ hDrIsRandom ^ hDrPlayBackValue ^ hDrPlayBackStop ^ hDrPlayBackCycle;
        }
    }
}
