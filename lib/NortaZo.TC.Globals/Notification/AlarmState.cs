using System;
using System.ComponentModel;
using System.Drawing;

namespace NortaZo.TC.Globals
{
    public static partial class Constants
    {
        /// <summary>The time the site database keeps for a time not yet come (an alarm not acknowledged).</summary>
        public static readonly DateTime MIN_DATETIME = new DateTime(1753, 1, 1);
    }

    /// <summary>
    /// Where the acknowledgement of an alarm stands.
    /// </summary>
    public enum TordavexAckState
    {
        [Description("Acknowledged")]
        Acked,
        [Description("No acknowledgement required")]
        NA,
        [Description("Acknowledged by the user only")]
        PartialAck,
        [Description("Acknowledgement required")]
        NeedAck,
        [Description("Acknowledgement failed")]
        AckError,
        [Description("Sending acknowledgement")]
        Sending
    }

    public enum TordavexEventState
    {
        Normal,
        Abnormal
    }

    public static class TordavexAckStateClass
    {
        /// <summary>
        /// The state from the alarm's flags and the times it was acknowledged at the device, by the user, and sent
        /// (<see cref="Constants.MIN_DATETIME"/> where not): both acknowledged is Acked, one of them PartialAck.
        /// </summary>
        public static TordavexAckState GetAckState(bool ackRequired, bool ackError, DateTime deviceTime, DateTime userTime, DateTime sentTime)
        {
            bool device = deviceTime > Constants.MIN_DATETIME;
            bool user = userTime > Constants.MIN_DATETIME;
            if (!ackRequired)
            {
                return TordavexAckState.NA;
            }
            if (device || user)
            {
                return device && user ? TordavexAckState.Acked : TordavexAckState.PartialAck;
            }
            if (ackError)
            {
                return TordavexAckState.AckError;
            }
            return sentTime > Constants.MIN_DATETIME ? TordavexAckState.Sending : TordavexAckState.NeedAck;
        }
    }

    public static class TordavexAlarmColor
    {
        /// <summary>
        /// The colours of an alarm in a list: events white, alarms green when normal and red when not; an alarm that
        /// needs no more acknowledging is paler, a selected one darker.
        /// </summary>
        public static void GetBackgroundColorMuted(bool ackRequired, TordavexAckState ackState, TordavexEventState eventState, bool selected, bool isEvent,
                                                   ref Color backColor, ref Color foreColor)
        {
            Color color = isEvent ? Color.White : eventState == TordavexEventState.Normal ? Color.FromArgb(230, 255, 230) : Color.FromArgb(255, 230, 230);
            bool waiting = ackRequired && (ackState == TordavexAckState.NeedAck || ackState == TordavexAckState.AckError);
            if (!waiting && !isEvent)
            {
                color = Color.FromArgb((color.R + 255) / 2, (color.G + 255) / 2, (color.B + 255) / 2);
            }
            backColor = selected ? Color.FromArgb(color.R - 100, color.G - 100, color.B - 100) : color;
            foreColor = selected ? Color.White : Color.Black;
        }
    }
}
