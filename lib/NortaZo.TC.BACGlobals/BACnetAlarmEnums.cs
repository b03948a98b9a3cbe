/*
 * Names BACnet event kinds and notification kinds by their protocol numbers. The event numbers
 * skip 6 and 7, so a cast of either value lands on no named member.
 */
namespace NortaZo.TC.BACGlobals
{
    // The kinds of BACnet event notifications, with the BACnet standard's numbers.

    public enum BACstac_Event_Type
    {
        EVENT_CHANGE_OF_BITSTRING = 0,
        EVENT_CHANGE_OF_STATE = 1,
        EVENT_CHANGE_OF_VALUE = 2,
        EVENT_COMMAND_FAILURE = 3,
        EVENT_FLOATING_LIMIT = 4,
        EVENT_OUT_OF_RANGE = 5,
        EVENT_CHANGE_OF_LIFE_SAFETY = 8,
        EVENT_EXTENDED = 9,
        EVENT_BUFFER_READY = 10,
        EVENT_UNSIGNED_RANGE = 11
    }

    public enum BACstac_Notify_Type
    {
        NOTIFY_ALARM = 0,
        NOTIFY_EVENT = 1,
        NOTIFY_ACK_NOTIFICATION = 2
    }
}
