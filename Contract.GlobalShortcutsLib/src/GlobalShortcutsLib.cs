/*
 * Defines a serializable collection of global shortcuts, each pairing a Modifier with a Mapping
 * and a Guid. Both classes use data-contract attributes with fixed member order, and each offers a
 * copy constructor, Clone through Copy, and value equality. The collection's equality and hash
 * walk the list in order and defer to each entry's own Equals and GetHashCode, so the two classes
 * must keep those consistent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Contract.MappingsLib;



namespace Contract.GlobalShortcutsLib
{
  [Serializable]
  [DataContract]
  public class GlobalShortcuts : IEquatable<GlobalShortcuts>, ICloneable
  {

    public static readonly string _name = "GlobalShortcuts";



    #region Fields

    /// <summary>
    /// The default constructor starts this empty rather than null, which Equals, GetHashCode and
    /// ToString rely on.
    /// </summary>
    [DataMember(Order = 1, IsRequired = true)]
    public List<GlobalShortcut> GlobalShortcutList { get; set; }

    #endregion


    #region Constructors

    public GlobalShortcuts()
    {
      GlobalShortcutList = new List<GlobalShortcut>();
    }


    // for ICloneable interface
    object ICloneable.Clone()
    {
      return this.Clone();
    }


    public GlobalShortcuts Clone()
    {
      return this.Copy();
    }


    public GlobalShortcuts(GlobalShortcuts other)
    {
      // Assigns the same list reference, so adding or removing entries through either instance
      // changes both; other must be non-null.
      GlobalShortcutList = other.GlobalShortcutList;
    }

    #endregion


    #region Operations

    public override int GetHashCode()
    {
      // An empty list hashes to 19 * 87 = 1653; one entry with hash h gives 1653 * 87 + h = 143811
      // + h, wrapping silently on overflow.
      unchecked
      {
        // Combines the hashes of the entries in order, matching the content comparison in Equals.
        return GlobalShortcutList.Aggregate(19 * 87, (hash, s) => (hash * 87) + (s == null ? 0 : s.GetHashCode()));
      }
    }


    public override bool Equals(object obj)
    {
      // A null or unrelated object yields false here instead of throwing.
      var other = obj as GlobalShortcuts;
      if (other == null) return false;
      return this.Equals(other);
    }


    public bool Equals(GlobalShortcuts other)
    {
      if (other == null) return false;
      // Two instances are equal when their lists hold equal entries in the same order.
      return this.GlobalShortcutList.SequenceEqual(other.GlobalShortcutList);
    }


    public override string ToString()
    {
      // string.Join uses each entry's ToString, one per line; a null entry becomes an empty line.
      var list = string.Join(Environment.NewLine, GlobalShortcutList);
      return "Global Shortcuts: " + Environment.NewLine + list;
    }

    #endregion

  }




  [Serializable]
  [DataContract]
  public class GlobalShortcut : IEquatable<GlobalShortcut>, ICloneable
  {

    #region Fields

    [DataMember(Order = 1)]
    [DefaultValue(Modifier.None)]
    public Modifier Modifier { get; set; }


    [DataMember(Order = 2)]
    public Mapping Mapping { get; set; }
    /// <summary>
    /// Reports false when the mapping's input type or group is Invalid; Mapping must be non-null
    /// here.
    /// </summary>
    public bool ShouldSerializeMapping()
    {
      return Mapping.InputType != InputType.Invalid && Mapping.MappingGroup != MappingGroup.Invalid;
    }


    [DataMember(Order = 3)]
    public Guid Guid { get; set; }
    public bool ShouldSerializeGuid()
    {
      return Guid != Guid.Empty;
    }


    #endregion


    #region Constructors

    public GlobalShortcut()
    {
      // Matches the DefaultValue attribute, which is only metadata and assigns nothing itself.
      Modifier = Modifier.None;
      Mapping = new Mapping();
      Guid = Guid.Empty;
    }


    // for ICloneable interface
    object ICloneable.Clone()
    {
      return this.Clone();
    }


    public GlobalShortcut Clone()
    {
      return this.Copy();
    }


    public GlobalShortcut(GlobalShortcut other)
    {
      Modifier = other.Modifier;
      Mapping = other.Mapping;
      Guid = other.Guid;
    }

    #endregion


    #region Operations

    public override int GetHashCode()
    {
      unchecked
      {
        // Mixes the three fields in the order Equals compares them, so equal shortcuts get equal
        // hashes; Mapping must be non-null.
        return (((((19 * 87) + Modifier.GetHashCode()) *
            87) + Mapping.GetHashCode()) * 87) + Guid.GetHashCode();
      }
    }


    public override bool Equals(object obj)
    {
      var other = obj as GlobalShortcut;
      if (other == null) return false;
      return this.Equals(other);
    }


    public bool Equals(GlobalShortcut other)
    {
      if (other == null) return false;
      return this.Modifier.Equals(other.Modifier)
          && this.Mapping.Equals(other.Mapping)
          && this.Guid.Equals(other.Guid);
    }


    public override string ToString()
    {
      return "Modifier" + ": " + Modifier + Environment.NewLine +
          "Mapping" + ": " + Mapping + Environment.NewLine +
          "Guid" + ": " + Guid;
    }

    #endregion

  }

}
