namespace Ixtelin.Welbevia.HueModel
{
    /// <summary>
    /// The service's Hue routes (relative to its "uri"), which ZentevikHueHttpClient calls with its
    /// arguments as the query string. The service answers status changes on the ZentevikHueHub.
    /// </summary>
    public static class EndpointHelper
    {
        /// <summary>Starts looking for a bridge on the network (and pairing with it).</summary>
        public const string _discover = "api/ZentevikHue/discover";

        /// <summary>Forgets the paired bridge.</summary>
        public const string _unpair = "api/ZentevikHue/unpair";

        /// <summary>Selects the entertainment group to light (argument group: its ID).</summary>
        public const string _select = "api/ZentevikHue/select";

        /// <summary>Turns bridge lighting on or off (argument bridgelighting: True or False).</summary>
        public const string _bridgelighting = "api/ZentevikHue/bridgelighting";

        /// <summary>Asks for the current status, which comes back on the hub as OnZentevikHueStatusChanged.</summary>
        public const string _status = "api/ZentevikHue/status";

        /// <summary>The paired bridge with its entertainment groups and lights.</summary>
        public const string _bridge = "api/ZentevikHue/bridge";
    }
}
