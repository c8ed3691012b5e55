using System;
using System.Runtime.Serialization;

namespace Contract.Central
{
    /// <summary>
    /// One entry of an account settings folder listing (GetSettingList by source). Callers only
    /// pass the list on or count it, so no member is read in code.
    /// </summary>
    [Serializable, DataContract]
    public class SettingDefinitionInfo
    {
    }
}
