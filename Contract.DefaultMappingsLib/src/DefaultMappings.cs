/*
 * Holds a default-mappings feature: a GenericFeature stamped with a fixed name and Guid, plus a
 * list of Mapping entries. Device and Feature read through to that GenericFeature. Equality and
 * hashing delegate to the GenericFeature alone and ignore the mapping list.
 */
using Contract.Common;
using Contract.MappingsLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Contract.DefaultMappingsLib
{
	[Serializable]
	[DataContract]
	public class DefaultMappings : IFeature, IEquatable<DefaultMappings>, ICloneable
	{
		/// <summary>
		/// Every constructed instance stamps this name and Id onto its Feature.
		/// </summary>
		public static readonly string _name = "DefaultMappings";
		public static readonly Guid _id = Guid.Parse("4F638ACB-BB32-4DD7-8A66-E6583C14D735");

		/// <summary>
		/// XML serialization skips this, so an XML round trip keeps the GenericFeature built by the
		/// parameterless constructor.
		/// </summary>
		[DataMember(Order = 1), XmlIgnore]
		public GenericFeature GenericFeature { get; set; }

		[DataMember(Order = 2, IsRequired = true)]
		public List<Mapping> MappingList { get; set; }

		public DefaultMappings()
		{
			GenericFeature = new GenericFeature();
			GenericFeature.Feature.Name = _name;
			GenericFeature.Feature.Id = _id;

			MappingList = new List<Mapping>();
		}		

		object ICloneable.Clone()
		{
			return Clone();
		}

		public DefaultMappings Clone()
		{
			DefaultMappings clone = this.Copy<DefaultMappings>();

			return clone;
		}

		// Copy constructor
		public DefaultMappings(DefaultMappings other)
		{
			// Takes other's GenericFeature and list by reference rather than copying them, so
			// changes made through either instance show in both.
			GenericFeature = other.GenericFeature;
			MappingList = other.MappingList;
		}

		[XmlIgnore]
		public Common.Device Device
		{
			get { return GenericFeature.Device; }
			set { GenericFeature.Device = value; }
		}

		[XmlIgnore]
		public Common.Feature Feature
		{
			get { return GenericFeature.Feature; }
		}

		public override int GetHashCode()
		{
			const int prime = 87, seed = 19;
			// seed * prime is 1653, which is added to GenericFeature's hash.
			int hash = unchecked(seed * prime) + GenericFeature.GetHashCode();
			// Equals decides only on GenericFeature, so MappingList stays out of the hash.

			return hash;
		}

		//Object Comparison for HashMap
		public override bool Equals(object obj)
		{
			DefaultMappings comparedVal = obj as DefaultMappings;
			if (comparedVal == null)
				return false;
			return Equals(comparedVal);
		}

		//Object Comparison for HashSet
		public bool Equals(DefaultMappings other)
		{
			return (other != null) && (GenericFeature.Equals(other.GenericFeature));	// Equality is only 
																												// decided upon the
																												// Generic Feature	
		}

		public override string ToString()
		{
			// An empty list gives an empty s, so the output ends right after the Mapping List
			// header.
			string s = string.Join(Environment.NewLine, (object[])MappingList.ToArray());

			return GenericFeature + Environment.NewLine + "Mapping List: " + Environment.NewLine + s;
		}

	}
}
