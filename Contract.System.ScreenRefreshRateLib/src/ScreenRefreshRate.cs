/*
 * Describes a screen refresh-rate setting as a feature record that carries a fixed name and id, a
 * profile, a refresh rate and a display setting. The default constructor fills in the fixed
 * identity and the defaults, while the copy constructor takes its values from another instance.
 * Equality, hashing and text output all use the same four members.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using Contract.Common;


namespace Contract.System.ScreenRefreshRateLib
{
	[DataContract]
	[Serializable]
	public class ScreenRefreshRate : IFeature, IEquatable<ScreenRefreshRate>, ICloneable
	{
		public static readonly string _name = "ScreenRefreshRate"; 
		public static readonly Guid _id = Guid.Parse("21AD7A90-73E0-4748-AC8C-87D014F033E2");
		
		readonly Feature _feature;
		
		[DataMember(Order = 1)]
		[XmlIgnore]
		public Profile Profile { get; set; }
		[DataMember(Order = 2)]
        [DefaultValue(60)]
		public UInt32 RefreshRate {get; set;}
		
		[DataMember(Order = 3)]
        [DefaultValue(0)]
		public UInt32 DisplaySetting {get; set;}
		
		public ScreenRefreshRate()
		{
			// _feature must be created first, because the next lines reach it through the Feature
			// property, which just returns this field.
			_feature = new Feature();

			Feature.Name = _name;
			Feature.Id = _id;
			
			Profile = new Profile();
			// These values match the DefaultValue attributes declared on the two properties.
			RefreshRate = 60;
			DisplaySetting = 0;
		}
		
		object ICloneable.Clone ()
		{
			return Clone();
		}
		
		public ScreenRefreshRate Clone()
		{
			return this.Copy ();
		}
		
		/// <summary>
		/// Assigns the other instance's Feature and Profile directly instead of building new ones.
		/// </summary>
		public ScreenRefreshRate(ScreenRefreshRate other)
		{
			_feature = other.Feature;
			Profile = other.Profile;
			
			RefreshRate = other.RefreshRate;
			DisplaySetting = other.DisplaySetting;
		}
		
		
		[XmlIgnore]
		public Device Device
		{
			// Reads and writes go through Profile, so this is the profile's own device.
			get { return Profile.Device; }
			set { Profile.Device = value; }
		}
		
		public Feature Feature 
		{
			get {
				return _feature;
			}
		}

		public override int GetHashCode() 
		{
			// Overflow wraps instead of throwing; the hash starts at 19, then for each member it
			// multiplies by 87 and adds that member's hash.
			unchecked
			{
				int result = 19;
				
				result = result * 87 + Feature.GetHashCode();
				result = result * 87 + Profile.GetHashCode();
				
				result = result * 87 + RefreshRate.GetHashCode();
				result = result * 87 + DisplaySetting.GetHashCode();

                return result;
			}
		}
		
		public override bool Equals(object obj)
		{
			ScreenRefreshRate other = obj as ScreenRefreshRate;
			if (other == null)
				return false;

			return Equals(other);
		}
		
		/// <summary>
		/// Compares the same members that GetHashCode uses and returns false at the first mismatch,
		/// so equal instances also hash alike.
		/// </summary>
		public bool Equals(ScreenRefreshRate other)
		{
			if (other == null)
				return false;
			
			if (!Feature.Equals(other.Feature))
				return false;
			
			if (!Profile.Equals(other.Profile))
				return false;
			
			if (!RefreshRate.Equals(other.RefreshRate))
				return false;
			
			if (!DisplaySetting.Equals(other.DisplaySetting))
				return false;
			
			return true;
		}
		
		public override string ToString()
		{
			// Puts each member on its own line, ending with a newline.
			return 
				Feature + Environment.NewLine +
				Profile + Environment.NewLine +
				"RefreshRate: " + RefreshRate + Environment.NewLine +
				"DisplaySetting: " + DisplaySetting + Environment.NewLine;
		}
	}
}
