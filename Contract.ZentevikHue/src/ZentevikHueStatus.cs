using System.Runtime.Serialization;

namespace Contract.ZentevikHue
{
    /// <summary>
    /// Status codes exchanged between client and lighting service. Only Invalid and RESERVED have
    /// fixed values; every later member counts up from 0, so inserting or reordering members
    /// changes the numbers of all the ones after it.
    /// </summary>
    [DataContract]
    public enum ZentevikHueStatus
    {
        [EnumMember]
        Invalid = -1,       // undefined 
        [EnumMember]
        RESERVED = 0,       // should never happen :-)

        /// <summary>
        /// Equals 1 because it follows RESERVED = 0 implicitly.
        /// </summary>
        [EnumMember]
        PROCEDURE_STARTED,            // procedure to start PH interface ok
        [EnumMember]
        DONE_NOBRIDGEFOUND,
        [EnumMember]
        DONE_BRIDGEFOUND,
        [EnumMember]
        DONE_RESET,
        [EnumMember]
        DONE_COMPLETED,
        [EnumMember]
        DONE_ABORTED,
        [EnumMember]
        PRESS_PUSH_LINK,
        [EnumMember]
        INVALID_MODEL,
        [EnumMember]
        INVALID_VERSION,
        [EnumMember]
        NO_GROUP_AVAILABLE,
        /// <summary>
        /// Codes from here onward mix bridge outcomes with ones added by this contract, as their
        /// notes say; all keep their place in the sequence.
        /// </summary>
        [EnumMember]
        BUSY_STREAMING,      //The streaming is busy, no response from bridge yet, not in enum of original ZentevikHue
        [EnumMember]
        SELECT_GROUP,
        [EnumMember]
        TIMEOUT,               //Timedout, did not get response from bridge in time, not in enum of original ZentevikHue
        [EnumMember]
        CONNECTED,             //Connected, after trigger response from bridge is successfull.
        [EnumMember]
        DISCONNECTED,           //Disconnected from bridge, could be intentionally done by sending a message from client, or unsuccesfull trigger to bridge, not in enum of original ZentevikHue

        /// <summary>
        /// This is a request a client sends, not only a reply, so both sides must agree on its
        /// number.
        /// </summary>
        [EnumMember]
        UPDATE_INFO,    //just get the latest info from the state machine (CURRENT_STATE,LIGHTBULB_INFO, GROUP_INFO, PUSH_LINK_DONE) positive response is from general msg class not from ZentevikHue enum class
        [EnumMember]
        GROUP_SELECTED_DONE,          //Group message send back from statemachine when group is updated, positive response is from general msg class not from ZentevikHue enum class
        [EnumMember]
        PUSH_LINK_DONE,               //Press link button send back from statemachine when button is pressed, positive response is from general msg class not from ZentevikHue enum class
        [EnumMember]
        AUTHORIZING_FAILED,
        [EnumMember]
        INTERNAL_ERROR,              //Internal error of state machine
        /// <summary>
        /// The reply to UPDATE_INFO when the state machine is not running yet.
        /// </summary>
        [EnumMember]
        DISCOVER_NEEDED,  //Responce after receiving an UPDATE_INFO request from client, when state machine is not running yet.

        [EnumMember]
        ALL_OK,         //Is the response when the state machine is running ok.
        /// <summary>
        /// Last member; any new code added below it keeps the numbers of the existing members
        /// unchanged.
        /// </summary>
        [EnumMember]
        GROUPLIST_UPDATED,  //When PA did a discover prototcol and found new active entertainment groups, they are added and notified through a message

    };
}
