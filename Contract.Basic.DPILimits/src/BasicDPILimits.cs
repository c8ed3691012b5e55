/*
 * Holds a device's DPI range as a minimum, maximum and step, plus a flag for Y availability, tied
 * to a BasicFeature that carries the feature's name, fixed id and device. BasicFeature and the
 * four limit values are the serialized members, in orders 1 to 5. Device and Feature only pass
 * through to BasicFeature. Equality and hashing cover the same five members.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using Contract.Common;

namespace Contract.Basic.DPILimits {

  [Serializable]
  [DataContract]
  public class BasicDPILimits : IFeature, IEquatable<BasicDPILimits> {
    
    public static readonly String _name = "BasicDPILimits";
    public static readonly Guid _id = Guid.Parse( "8E195062-98CB-4ADD-8F5E-7D52ACE40C71" ); 

    /// <summary>
    /// The defaults give a range of 0 to 6400 in steps of 100, and the shared name and id are
    /// stamped onto the new feature.
    /// </summary>
    public BasicDPILimits() {
      BasicFeature = new BasicFeature();
      BasicFeature.Feature.Name = _name;
      BasicFeature.Feature.Id = _id;

      Minimum = 0;
      Maximum = 6400;
      Step = 100;
      Is_Y_Available = false;
    }

    /// <summary>
    /// Assigns other's BasicFeature directly instead of creating one, unlike the default
    /// constructor; other must not be null.
    /// </summary>
    public BasicDPILimits( BasicDPILimits other ) {
      BasicFeature = other.BasicFeature;
      Minimum = other.Minimum;
      Maximum = other.Maximum;
      Step = other.Step;
      Is_Y_Available = other.Is_Y_Available;
    }
   
    [DataMember( Order = 1 )]
    public BasicFeature BasicFeature {
      get;
      set;
    }

    public Device Device {
      set { BasicFeature.Device = value; }
      get { return BasicFeature.Device; }
    }

    public Feature Feature {
      get { return BasicFeature.Feature; }
    }

    [DataMember( Order = 2 )]
    public uint Minimum {
      get;
      set;
    }

    [DataMember( Order = 3 )]
    public uint Maximum {
      get;
      set;
    }

    [DataMember( Order = 4 )]
    public UInt32 Step {
      get;
      set;
    }

    [DataMember( Order = 5 )]
    public bool Is_Y_Available {
      get;
      set;
    }

    public override int GetHashCode() {
        unchecked {
            // Seeds with 19 * 87 and folds in each member as hash * 87 + member hash; unchecked
            // lets the products wrap instead of throwing on overflow.
            return ( ( ( ( ( 19 * 87 + BasicFeature.GetHashCode() ) * 87 + Minimum.GetHashCode() ) * 87 + Maximum.GetHashCode() ) * 87 + Step.GetHashCode() ) * 87 + Is_Y_Available.GetHashCode() );
        }
    }

    public override bool Equals( Object obj ) {
      // The as cast yields null for null or any other type, so both cases return false.
      BasicDPILimits other = obj as BasicDPILimits;
      if( other == null ) {
        return false;
      }
      else {
        return Equals( other );
      }
    }
    #region IEquatable<BasicDPILimits>

    public bool Equals( BasicDPILimits other ) {
      return ( other != null && 
        BasicFeature == other.BasicFeature && 
        Minimum == other.Minimum &&
        Maximum == other.Maximum &&
        Step == other.Step &&
        Is_Y_Available == other.Is_Y_Available );
    }

    #endregion


    public override string ToString() {
      // Each value goes on its own line after the BasicFeature text, with no trailing newline.
      return new StringBuilder()
        .Append( BasicFeature ).Append( Environment.NewLine )
        .Append( "Minimum: " ).Append( Minimum ).Append( Environment.NewLine )
        .Append( "Maximum: " ).Append( Maximum ).Append( Environment.NewLine )
        .Append( "Step: " ).Append( Step ).Append( Environment.NewLine )
        .Append( "Is_Y_Available: " ).Append( Is_Y_Available.ToString() )
        .ToString();
    }
  }
}
