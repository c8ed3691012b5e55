using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Contract.Common;

namespace Contract.LogoLightingEffectLib
{
	[Serializable]
	[DataContract]
	public class LogoLightingEffect : IFeature, IEquatable<LogoLightingEffect>, System.ICloneable
	{
		public static readonly string _name = "LogoLightingEffect";
		public static readonly Guid _id = Guid.Parse("57508422-FB01-4B41-BD0C-3BCD52F636A6");

		private readonly Feature _feature;
		[DataMember(Order = 1)]
		[XmlIgnore]
		public Profile Profile { get; set; }

		[DataMember(Order = 2, IsRequired = true)]
		public string Effect { get; set; }

		[DataMember(Order = 3)]
		public List<RzColor> Colors { get; set; }

		[DataMember(Order = 4)]
		[DefaultValue("medium")]
		public string Duration { get; set; }

		public LogoLightingEffect()
		{
			_feature = new Feature();
			_feature.Name = _name;
			_feature.Id = _id;
			Profile = new Profile();
			Duration = "medium";
		    Colors = new List<RzColor>();
		}

		public Device Device { get { return Profile.Device; } set { Profile.Device = value; } }
		public Feature Feature { get { return _feature ?? new Feature { Name = _name, Id = _id }; } }


		object ICloneable.Clone()
		{
			return Clone();
		}

		public LogoLightingEffect Clone()
		{
			return this.Copy();
		}

		public override int GetHashCode()
		{
			int hash = 19;

			// unchecked lets hash*87 wrap on overflow instead of throwing. A null Effect, or a
			// null Duration on a breathing effect, throws here.
			unchecked
			{
				hash = hash*87 + Effect.GetHashCode();
				foreach (var color in Colors)
					hash = hash*87 + EqualityComparer<RzColor>.Default.GetHashCode(color);
				if (Effect == "breathing")
					hash = hash*87 + Duration.GetHashCode();
			}

			return hash;

		}

		public override bool Equals(object obj)
		{
			var key = obj as LogoLightingEffect;
			if (key == null) return false;

			return Equals(key);
		}

		public bool Equals(LogoLightingEffect other)
		{
			// Colors are compared element by element, so two effects with equal but separate
			// colour lists are equal.
			bool equals = other != null && string.Equals(Effect, other.Effect) &&
				(Colors == other.Colors || (other.Colors != null && Colors.SequenceEqual(other.Colors)));

			// Duration only counts toward equality when Effect is "breathing"; for every other
			// effect two instances with different Duration values compare equal. GetHashCode likewise
			// mixes in Duration only for "breathing".
			if (Effect == "breathing")
				equals = equals && string.Equals(Duration, other.Duration);

			return equals;

		}

		public override string ToString()
		{

			// Colors and Duration are left out of the text.
			return Feature + Environment.NewLine +
				Profile + Environment.NewLine +
				Effect;
		}

	}

}
