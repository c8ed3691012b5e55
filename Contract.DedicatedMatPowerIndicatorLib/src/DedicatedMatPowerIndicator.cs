/*
 * Holds one feature's settings: two unsigned indicator states and a color, alongside a wrapped
 * GenericFeature that carries the feature's name, id and device. The constructor stamps the fixed
 * name and id and sets both states to 1. Device and Feature read through to the wrapped object,
 * and equality, hashing and text output combine all four stored values.
 */
using System;
using Contract.Common;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Contract.DedicatedMatPowerIndicatorLib
{
	[Serializable]
	[DataContract]
	public class DedicatedMatPowerIndicator : IFeature, IEquatable<DedicatedMatPowerIndicator>, ICloneable
	{
		public static readonly System.Guid _id = System.Guid.Parse("1055184B-D4ED-44BE-930F-39107BFCA852");

		public static readonly string _name = "DedicatedMatPowerIndicator";

		/// <summary>
		/// XmlIgnore keeps this out of XML output, while data contract serialization still writes
		/// it first.
		/// </summary>
		[DataMember(Order = 1)]
		[XmlIgnore]
		public GenericFeature GenericFeature { get; set; }
				
		/// <summary>
		/// With DefaultValue(1), XmlSerializer can omit the element when the value equals the
		/// constructor default of 1.
		/// </summary>
		[DataMember(Order = 2), DefaultValue(1)]
		public UInt32 MouseIndicatorState { get; set; }

		[DataMember(Order = 3), DefaultValue(1)]
		public UInt32 MatIndicatorState { get; set; }
		
		[DataMember(Order = 4)]
		public RzColor Color { get; set; }
		/// <summary>
		/// XmlSerializer finds this by naming convention, so Color is written only when it is
		/// non-null and HasValue returns true.
		/// </summary>
		public bool ShouldSerializeColor()
		{
			return Color?.HasValue() == true;
		}

		public DedicatedMatPowerIndicator ()
		{
			GenericFeature = new GenericFeature ();
			GenericFeature.Feature.Name = _name;
			GenericFeature.Feature.Id = _id;
			MouseIndicatorState = 1;
			MatIndicatorState = 1;
			Color = new RzColor ();
		}

		
		object ICloneable.Clone ()
		{
			return Clone ();
		}

		public DedicatedMatPowerIndicator Clone ()
		{
			return this.Copy ();
		}

		/// <summary>
		/// Reference assignments make the new instance share the same GenericFeature and Color
		/// objects with other.
		/// </summary>
		public DedicatedMatPowerIndicator (DedicatedMatPowerIndicator other)
		{
			this.GenericFeature = other.GenericFeature;
			this.MouseIndicatorState = other.MouseIndicatorState;
			this.MatIndicatorState = other.MatIndicatorState;
			this.Color = other.Color;
		}

		/// <summary>
		/// Setting Device writes into the wrapped GenericFeature.
		/// </summary>
		public Device Device {
			get {
				return this.GenericFeature.Device;
			}
			set {
				this.GenericFeature.Device = value;
			}
		}

		public Feature Feature {
			get {
				return this.GenericFeature.Feature;
			}
		}

		public override int GetHashCode ()
		{
			// Unchecked lets overflow wrap. For example, if all four hashes were 0, the result
			// would be 19*87^4 = 1088505459.
			return unchecked (
				(((19 * 87 + GenericFeature.GetHashCode ()) * 87 + MouseIndicatorState.GetHashCode ()) * 87 + MatIndicatorState.GetHashCode ()) * 87 + Color.GetHashCode ());
		}

		public override bool Equals (object obj)
		{
			var p = obj as DedicatedMatPowerIndicator;
			if (p == null) {
				return false;
			}
			return Equals (p);
		}

		public bool Equals (DedicatedMatPowerIndicator other)
		{
			return other != null &&
			this.GenericFeature.Equals (other.GenericFeature) &&
			this.MouseIndicatorState.Equals (other.MouseIndicatorState) &&
			this.MatIndicatorState.Equals (other.MatIndicatorState) &&
			this.Color.Equals (other.Color)
			&&
			this.Color.Equals (other.Color);
		}

		public override string ToString ()
		{
			return GenericFeature + Environment.NewLine +
			"MouseIndicatorState: " + MouseIndicatorState + Environment.NewLine +
			"MatIndicatorState: " + MatIndicatorState + Environment.NewLine +
			"Color: " + Color;
		}
	}
	
}
