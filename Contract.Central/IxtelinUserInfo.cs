using System;
using System.Runtime.Serialization;

namespace Contract.Central
{
    /// <summary>
    /// The signed-in Ixtelin account: Id identifies it to other Ixtelin services, LoginId is the
    /// name the user signs in with.
    /// </summary>
    [Serializable, DataContract]
    public class IxtelinUserInfo
    {
        [DataMember(Order = 1)]
        public string Id { get; set; }

        [DataMember(Order = 2)]
        public string LoginId { get; set; }

        public IxtelinUserInfo()
        {
            Id = string.Empty;
            LoginId = string.Empty;
        }
    }
}
