/*
 * Defines equality for DeviceLEDs by their fire effect colors, so LINQ Distinct can group LEDs
 * that light with the same top and bottom colors. Equals and GetHashCode agree: LEDs that are
 * equal under Equals always hash to the same value.
 */
namespace Ixtelin.Synpase3.FireEffectProperties
{
    using System.Collections.Generic;
    using Ixtelin.Welbevia.Common;

    public class FireEffectPropertiesComparer : IEqualityComparer<DeviceLED>
    {
        public bool Equals(DeviceLED x, DeviceLED y)
        {
            //Check whether the objects are the same object.
            if (object.ReferenceEquals(x, y))
            {
                return true;
            }

            //Check whether either object is null.
            if (object.ReferenceEquals(x, null) || object.ReferenceEquals(y, null))
            {
                return false;
            }

            // An LED whose effect is not exactly FireEffectProperties is equal only to itself,
            // which the reference check above catches.
            if (x.AssignedEffect.GetType() != typeof(FireEffectProperties) || y.AssignedEffect.GetType() != typeof(FireEffectProperties))
            {
                return false;
            }

            if (!(x.AssignedEffect is FireEffectProperties))
            {
                return false;
            }

            return ((FireEffectProperties)x.AssignedEffect).TopColor == ((FireEffectProperties)y.AssignedEffect).TopColor &&
                   ((FireEffectProperties)x.AssignedEffect).BottomColor == ((FireEffectProperties)y.AssignedEffect).BottomColor;
        }

        /// <summary>
        /// Hashes by XOR of the two color hashes, so equal color pairs give equal hashes. Swapped
        /// top and bottom colors collide, and a top equal to the bottom gives 0, but Equals still
        /// tells those pairs apart.
        /// </summary>
        public int GetHashCode(DeviceLED objLED)
        {
            //Check whether the object is null
            if (object.ReferenceEquals(objLED, null))
            {
                return 0;
            }

            // Every non-fire LED hashes to 0, which is allowed because Equals still keeps them
            // distinct.
            if (objLED.AssignedEffect.GetType() != typeof(FireEffectProperties))
            {
                return 0;
            }

            if (!(objLED.AssignedEffect is FireEffectProperties))
            {
                return 0;
            }

            ////Get top hash code
            int hashTopColor = ((FireEffectProperties)objLED.AssignedEffect).TopColor.GetHashCode();

            ////Get bottom hash code.
            int hashBottomColor = ((FireEffectProperties)objLED.AssignedEffect).BottomColor.GetHashCode();

            //Calculate the hash code.
            return hashTopColor ^ hashBottomColor;
        }
    }
}
