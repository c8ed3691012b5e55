/*
 * Serializable preview frame made of public fields: a nested list of colors, a string id and an
 * unsigned timestamp, none of them initialized here.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Contract.Common;

namespace Contract.LightingEffectsLib
{

    [Serializable]
    [DataContract]
    public class LivePreviewFrame {

        [DataMember(Order = 1)]
        public List<List<RzColor>> frame;

        [DataMember(Order = 2)]
        public string id;

        [DataMember(Order = 3)]
        public uint timestamp;
    }
}
