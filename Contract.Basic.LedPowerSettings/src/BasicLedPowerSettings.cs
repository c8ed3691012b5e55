using System;
using System.Runtime.Serialization;
using Contract.Common;


namespace Contract.Basic.LedPowerSettings {
    [Serializable, DataContract]
    public class BasicLedPowerSettings : IFeature, IEquatable<LedPowerSettings.BasicLedPowerSettings> {

        public static readonly string _name = "BasicLedPowerSettings";
        public static readonly Guid _id = Guid.Parse("C544ABA3-E6CB-49C4-9DF9-6165C56F9DBE");

        #region Constructors

        public BasicLedPowerSettings ()
		{
            BasicFeature = new BasicFeature ();
            // Every new instance is tagged with the fixed name and identifier so the feature can
            // be recognised by them.
            BasicFeature.Feature.Name = _name;
            BasicFeature.Feature.Id = _id;

		    // All three settings start at zero until they are assigned.
		    DisplayState = 0 ;
		    IdleState = 0 ;
		    IdleStateValue = 0 ;
  		} 

		/// <summary>
        /// Copy constructor
		/// </summary>
        /// <param name="other">Other BasicLedPowerSettings</param>
        public BasicLedPowerSettings(BasicLedPowerSettings other)
		{
            // The BasicFeature reference is shared, not duplicated, so changing the copy's Device
            // or Feature also changes the source.
            BasicFeature = other.BasicFeature;
		    DisplayState = other.DisplayState;
		    IdleState = other.IdleState;
		    IdleStateValue = other.IdleStateValue;
		}
        #endregion // Constructor

        #region Properties

        public Device Device {
            // Forwards to BasicFeature, so this throws if BasicFeature has been set to null.
            get { return BasicFeature.Device; }
            set { BasicFeature.Device = value; }
        }

        public Feature Feature {
            get { return BasicFeature.Feature; }
        }

        /// <summary>
        /// The DataMember order fixes the serialized member sequence, and the later members follow
        /// it. Changing an order value changes the contract.
        /// </summary>
        [DataMember(Order = 1)]
        public BasicFeature BasicFeature { get; set; }
		
		[DataMember (Order = 2)]
	    public uint DisplayState
        { 
		    get;
            set; 	
		}	

		[DataMember (Order = 3)]
	    public uint IdleState
        { 
		    get;
            set; 	
		}	

		[DataMember (Order = 4)]
	    public uint IdleStateValue
        { 
		    get;
            set; 	
		}	
		#endregion // Properties

		public override int GetHashCode()
		{
            // Hashes BasicFeature through its own GetHashCode, matching how Equals compares it.
            // This throws if BasicFeature is null. Only the first step is in an
            // unchecked context.
            return ((unchecked (19 * 87 + BasicFeature.GetHashCode ())
                * 87 + DisplayState.GetHashCode ())
                * 87 + IdleState.GetHashCode ())
                * 87 + IdleStateValue.GetHashCode ();
		}

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to the current <see cref="Contract.Basic.LedPowerSettings.BasicLedPowerSettings"/>.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object"/> to compare with the current <see cref="Contract.Basic.LedPowerSettings.BasicLedPowerSettings"/>.</param>
        /// <returns><c>true</c> if the specified <see cref="System.Object"/> is equal to the current
        /// <see cref="Contract.Basic.LedPowerSettings.BasicLedPowerSettings"/>; otherwise, <c>false</c>.</returns>
        public override bool Equals (Object obj)
        {
            // Uses "as", so a null argument or any other type returns false instead of throwing.
            var other = obj as BasicLedPowerSettings;
            if ( other == null )
            {
                return false;
            }
            return Equals(other);
        }

        /// <summary>
        /// Determines whether the specified <see cref="BasicLedPowerSettings"/> is equal to the current <see cref="BasicLedPowerSettings"/>.
        /// </summary>
        /// <param name="other">The <see cref="BasicLedPowerSettings"/> to compare with the current <see cref="BasicLedPowerSettings"/>.</param>
        /// <returns><c>true</c> if the specified <see cref="BasicLedPowerSettings"/> is equal to the current
        /// <see cref="BasicLedPowerSettings"/>; otherwise, <c>false</c>.</returns>
        public bool Equals(BasicLedPowerSettings other)
        {
            // Equality compares BasicFeature through its own Equals, so separately created
            // instances with equal content are equal. A copy equals its source.
            return other != null                
				&& object.Equals(BasicFeature, other.BasicFeature)
				&& DisplayState == other.DisplayState
				&& IdleState == other.IdleState
				&& IdleStateValue == other.IdleStateValue
				;
        }

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="BasicLedPowerSettings"/>.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents the current <see cref="BasicLedPowerSettings"/>.</returns>
		public override string ToString()
		{
			// Output is one line per part: the BasicFeature text first, then one "Name: value"
			// line for each setting.
			return BasicFeature + Environment.NewLine +
                "DisplayState: " + DisplayState + Environment.NewLine + 
                "IdleState: " + IdleState + Environment.NewLine + 
                "IdleStateValue: " + IdleStateValue ;
		}
    }
}
