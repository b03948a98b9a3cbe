/*
 * Converts notification-class settings between two shapes. One shape is the device object's output
 * property list, keyed by BACstac_Property_ID. The other is either flat Key=Value strings or
 * properties keyed by TORDAVEXLocalPriorityState and TORDAVEXLocalNotificationDestination,
 * numbered per destination. getBacStageNotificationProperty reads DESCRIPTION, OBJECT_NAME,
 * PRIORITY, ACK_REQUIRED and RECIPIENT_LIST from BacStageOutputPropertyList and emits one string
 * per setting, padding recipient fields to four slots. getNotificationClassProperty goes the other
 * way: it folds the local entries of the list it is given into a three-slot priority array and
 * four BACnetDestination records, then appends both to that same list.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;

using System.Xml.XPath;
using System.Linq;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Collections;
using NortaZo.TC.Globals;
using NortaZo.TC.BACGlobals;
using NortaZo.TC.QUABEZOGlobals;

namespace NortaZo.TC.Storage
{
    public partial class BACStageDeviceObject : IComparable
    {
        //to get device object OutPut Notification property List
        public System.Collections.ArrayList getBacStageNotificationProperty()
        {
            // Entries are plain Key=Value strings in the order added below. They are grouped by
            // field rather than by destination, so ValidDays1 to ValidDays4 all come before
            // Transitions1 and so on.
            System.Collections.ArrayList list = new System.Collections.ArrayList();

            // If the output list has no matching property, these empty strings are written as they
            // are, giving for example "Description=" with nothing after the equals sign.
            string notification_Desc = "";
            string notification_Name = "";
            string notification_AckRequired = "";
            // Stays null when there is no RECIPIENT_LIST property, which sends the method into the
            // all-defaults branch further down.
            object destination = null;
            // Defaults to three zeros so the priority lines print 0 when no PRIORITY property is
            // found. A found value replaces this array by reference rather than being copied into
            // it.
            uint[] priority = new uint[3];

            // Each property is checked against the five wanted IDs; anything else is skipped. When
            // the same ID appears more than once, the last one in the list wins because each match
            // overwrites the local variable.
            foreach (BACStageObjectProperty bacStageProperty in BacStageOutputPropertyList)
            {
                // The is test guards each enum cast so only BACstac_Property_ID IDs are compared.
                // The matched values are then cast directly: DESCRIPTION and OBJECT_NAME must hold
                // strings and PRIORITY a uint array, while ACK_REQUIRED is turned into text by
                // getBacStageAcRequired.
                if (bacStageProperty.TheTORDAVEXPropertyId is BACstac_Property_ID && (BACstac_Property_ID)bacStageProperty.TheTORDAVEXPropertyId == BACstac_Property_ID.DESCRIPTION)
                    notification_Desc = (String)bacStageProperty.ThePropertyValue;
                else if (bacStageProperty.TheTORDAVEXPropertyId is BACstac_Property_ID && (BACstac_Property_ID)bacStageProperty.TheTORDAVEXPropertyId == BACstac_Property_ID.OBJECT_NAME)
                    notification_Name = (String)bacStageProperty.ThePropertyValue;
                else if (bacStageProperty.TheTORDAVEXPropertyId is BACstac_Property_ID && (BACstac_Property_ID)bacStageProperty.TheTORDAVEXPropertyId == BACstac_Property_ID.PRIORITY)
                    priority = (uint[])bacStageProperty.ThePropertyValue;
                else if (bacStageProperty.TheTORDAVEXPropertyId is BACstac_Property_ID && (BACstac_Property_ID)bacStageProperty.TheTORDAVEXPropertyId == BACstac_Property_ID.ACK_REQUIRED)
                    notification_AckRequired = getBacStageAcRequired(bacStageProperty.ThePropertyValue);
                else if (bacStageProperty.TheTORDAVEXPropertyId is BACstac_Property_ID && (BACstac_Property_ID)bacStageProperty.TheTORDAVEXPropertyId == BACstac_Property_ID.RECIPIENT_LIST)
                    destination = bacStageProperty.ThePropertyValue;
            }

            // These header lines are written first and in this order whatever the output list
            // holds.
            list.Add("ObjectVersion=1");
            list.Add("Description=" + notification_Desc);
            list.Add("Name=" + notification_Name);

            // Only slots 0 and 2 of the priority array are written, as the to-off-normal and
            // to-normal priorities; slot 1 is not emitted. getNotificationClassProperty fills the
            // same two slots from the opposite direction.
            list.Add("ToOffNormalPriority=" + priority[0].ToString());
            list.Add("ToNormalPriority=" + priority[2].ToString());
            list.Add("AckRequired=" + notification_AckRequired);

            {
                // A null object casts to a null array, so a missing recipient list reaches the
                // null check below. A RECIPIENT_LIST value of another type would throw
                // InvalidCastException here.
                BACnetDestination[] destinationList = (BACnetDestination[])destination;
                {
                    // A non-null but empty array also takes this branch. It writes no data entries
                    // and four padding slots per field, and differs from the null case only in the
                    // time fields.
                    if (destinationList != null)
                    {
                        // Each field gets a run over the real destinations numbered from 1, then a
                        // padding run. For a two-destination list this gives ValidDays1 and
                        // ValidDays2 from data and ValidDays3 and ValidDays4 as padding.
                        for (int i = 0; i < destinationList.Length; i++)
                        {
                            // ValidDays is cast to BACnetBitString to reach its raw bytes, which
                            // getBacStageValidDay turns into text.
                            list.Add("ValidDays" + (i + 1) + "=" + getBacStageValidDay(((BACnetBitString)destinationList[i].ValidDays).Bytes));
                        }
                        // The padding loop starts at the real count and stops at 4, so it runs
                        // zero times at four or more destinations. With six destinations,
                        // ValidDays5 and ValidDays6 are written and no padding is added.
                        for (int i = destinationList.Length; i < 4; i++)
                        {
                            list.Add("ValidDays" + (i + 1) + "=0"); //just filling the list with zeros
                        }

                        for (int i = 0; i < destinationList.Length; i++)
                        {
                            // Transitions bytes go through getBacStageAcRequired, the same
                            // converter that produced AckRequired above; unused slots read
                            // Disabled.
                            list.Add("Transitions" + (i + 1) + "=" + getBacStageAcRequired(((BACnetBitString)destinationList[i].Transitions).Bytes));
                        }
                        for (int i = destinationList.Length; i < 4; i++)
                        {
                            list.Add("Transitions" + (i + 1) + "=Disabled");
                        }

                        for (int i = 0; i < destinationList.Length; i++)
                        {
                            // Hours above 24 are written as 0 rather than passed through, so an
                            // hour of 255 becomes FromTimeHr1=0, while 24 itself is kept.
                            list.Add("FromTimeHr" + (i + 1) + "=" + (destinationList[i].FromTime.Hour <= 24 ? destinationList[i].FromTime.Hour : 0).ToString());
                        }
                        for (int i = destinationList.Length; i < 4; i++)
                        {
                            // When a recipient list exists, unused slots get -1 for hours and
                            // minutes. The null-list branch writes 0 instead, and this is the only
                            // difference in padding between the two branches.
                            list.Add("FromTimeHr" + (i + 1) + "=-1");
                        }

                        for (int i = 0; i < destinationList.Length; i++)
                        {
                            // To-times follow the same rule as from-times: an hour above 24 is
                            // written as 0.
                            list.Add("ToTimeHr" + (i + 1) + "=" + (destinationList[i].ToTime.Hour <= 24 ? destinationList[i].ToTime.Hour : 0).ToString());
                        }
                        for (int i = destinationList.Length; i < 4; i++)
                        {
                            list.Add("ToTimeHr" + (i + 1) + "=-1");
                        }

                        for (int i = 0; i < destinationList.Length; i++)
                        {
                            // Minutes use the same rule with a limit of 60, so 60 is kept and 61
                            // or more becomes 0.
                            list.Add("FromTimeMin" + (i + 1) + "=" + (destinationList[i].FromTime.Minute <= 60 ? destinationList[i].FromTime.Minute : 0).ToString());
                        }
                        for (int i = destinationList.Length; i < 4; i++)
                        {
                            list.Add("FromTimeMin" + (i + 1) + "=-1");
                        }

                        for (int i = 0; i < destinationList.Length; i++)
                        {
                            list.Add("ToTimeMin" + (i + 1) + "=" + (destinationList[i].ToTime.Minute <= 60 ? destinationList[i].ToTime.Minute : 0).ToString());
                        }
                        for (int i = destinationList.Length; i < 4; i++)
                        {
                            list.Add("ToTimeMin" + (i + 1) + "= -1");
                        }

                        for (int i = 0; i < destinationList.Length; i++)
                        {
                            // The process identifier, network number and device instance are
                            // printed with plain ToString and no range check.
                            list.Add("ProcessIdentifier" + (i + 1) + "=" + destinationList[i].ProcessID.ToString());
                        }
                        for (int i = destinationList.Length; i < 4; i++)
                        {
                            list.Add("ProcessIdentifier" + (i + 1) + "=0");//just filling the list with zeros
                        }

                        for (int i = 0; i < destinationList.Length; i++)
                        {
                            list.Add("NetworkNumber" + (i + 1) + "=" + destinationList[i].Recipient.NetworkID.ToString());
                        }
                        for (int i = destinationList.Length; i < 4; i++)
                        {
                            list.Add("NetworkNumber" + (i + 1) + "=0");//just filling the list with zeros
                        }

                        for (int i = 0; i < destinationList.Length; i++)
                        {
                            // The bool is converted by ConvertBoolToBacStageData before printing,
                            // while padded slots get 0.
                            list.Add("IssueConfirmedNotifications" + (i + 1) + "=" + ConvertBoolToBacStageData(destinationList[i].IssueConfirmedNotification).ToString());
                        }
                        for (int i = destinationList.Length; i < 4; i++)
                        {
                            list.Add("IssueConfirmedNotifications" + (i + 1) + "=0");//just filling the list with zeros
                        }

                        for (int i = 0; i < destinationList.Length; i++)
                        {
                            // The device instance is read through Recipient.DeviceObject of each
                            // destination.
                            list.Add("DeviceInstance" + (i + 1) + "=" + destinationList[i].Recipient.DeviceObject.ObjectInstance.ToString());
                        }
                        for (int i = destinationList.Length; i < 4; i++)
                        {
                            // Empty slots get the fixed value 16777215 here and in the null-list
                            // branch, instead of the 0 that most other padded fields use.
                            list.Add("DeviceInstance" + (i + 1) + "=16777215");
                        }
                    }
                    else
                    {
                        // With no recipient list at all, four default slots are written for every
                        // field, so the output has the same set of keys as the four-or-fewer case.
                        for (int i = 0; i < 4; i++)
                        {
                            list.Add("ValidDays" + (i + 1) + "=0");//just filling the list with zeros
                        }
                        for (int i = 0; i < 4; i++)
                        {
                            list.Add("Transitions" + (i + 1) + "=Disabled");
                        }
                        for (int i = 0; i < 4; i++)
                        {
                            list.Add("FromTimeHr" + (i + 1) + "=0");//just filling the list with zeros
                        }
                        for (int i = 0; i < 4; i++)
                        {
                            list.Add("ToTimeHr" + (i + 1) + "=0");//just filling the list with zeros
                        }
                        for (int i = 0; i < 4; i++)
                        {
                            list.Add("FromTimeMin" + (i + 1) + "=0");//just filling the list with zeros
                        }
                        for (int i = 0; i < 4; i++)
                        {
                            list.Add("ToTimeMin" + (i + 1) + "=0");//just filling the list with zeros
                        }
                        for (int i = 0; i < 4; i++)
                        {
                            list.Add("ProcessIdentifier" + (i + 1) + "=0");//just filling the list with zeros
                        }
                        for (int i = 0; i < 4; i++)
                        {
                            list.Add("NetworkNumber" + (i + 1) + "=0");//just filling the list with zeros
                        }
                        for (int i = 0; i < 4; i++)
                        {
                            list.Add("IssueConfirmedNotifications" + (i + 1) + "=0");//just filling the list with zeros
                        }
                        for (int i = 0; i < 4; i++)
                        {
                            list.Add("DeviceInstance" + (i + 1) + "=16777215");
                        }
                    }

                    // The single return sits inside the nested scopes; the extra braces above only
                    // create blocks and do not change control flow.
                    return (list);
                }
            }
        }

        /// <summary>
        /// Folds the priority and per-destination settings in a list of BACStageObjectProperty
        /// entries into native arrays. It appends two new entries, PRIORITY and RECIPIENT_LIST, to
        /// that same list and returns it. Existing entries stay in place, so calling it twice on
        /// one list adds a second pair. Every element must be a BACStageObjectProperty or the
        /// foreach cast throws.
        /// </summary>
        protected System.Collections.ArrayList getNotificationClassProperty(System.Collections.ArrayList inArrayList)
        {
            // Any failure, such as a value boxed as a different type than the branch unboxes to,
            // jumps to the catch. Both new entries are added only after the loop, so a failure
            // inside the loop leaves the list without them.
            try
            {
                // Slot 1 is never set and stays 0. Slot 0 holds to-off-normal and slot 2
                // to-normal, the same slots getBacStageNotificationProperty reads.
                uint[] TORDAVEX_Priority = new uint[3];
                // Four destinations are always produced, whether or not the input mentions them.
                BACnetDestination[] TORDAVEX_Destination = new BACnetDestination[4];
                int i;
                // Each slot gets its own recipient and time objects before the loop, so the
                // branches below only set fields on them.
                for (i = 0; i < 4; i++)
                {
                    BACnetDestination destination = new BACnetDestination();
                    destination.Recipient = new BACRecipient();
                    // No branch below changes the recipient type. Every slot, touched or not,
                    // keeps REC_NONE as its recipient type and DEVICE as its object type.
                    destination.Recipient.Type = BACstac_Recipient_Type.REC_NONE;
                    destination.Recipient.DeviceObject.ObjectType = BACstac_Object_Type.DEVICE;
                    destination.FromTime = new BACTime();
                    destination.ToTime = new BACTime();

                    TORDAVEX_Destination[i] = destination;
                }

                // Items are matched first by the enum type of their ID, then by value.
                // Unrecognised IDs fall through every branch and are ignored, and a later item
                // with the same ID overwrites an earlier one.
                foreach (BACStageObjectProperty tempObjectProperty in inArrayList)
                {
                    // Priorities are unboxed as uint, so the value must have been stored as a
                    // uint; a boxed int would throw InvalidCastException.
                    if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalPriorityState) && (TORDAVEXLocalPriorityState)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalPriorityState.ToNormalPriority)
                    {
                        TORDAVEX_Priority[2] = (uint)tempObjectProperty.ThePropertyValue;
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalPriorityState) && (TORDAVEXLocalPriorityState)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalPriorityState.ToOffNormalPriority)
                    {
                        TORDAVEX_Priority[0] = (uint)tempObjectProperty.ThePropertyValue;
                    }
                    //Destination 1
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.ValidDays1)
                    {
                        // The stored uint is handed to BacStageWeekDayValue, whose WeekDayList
                        // builds the BACnetDaysOfWeek for destination 1.
                        BacStageWeekDayValue WeekDays = new BacStageWeekDayValue((uint)tempObjectProperty.ThePropertyValue);
                        TORDAVEX_Destination[0].ValidDays = new BACnetDaysOfWeek(WeekDays.WeekDayList);
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.Transitions1)
                    {
                        // Transitions arrive as a string, and LocEventTransition parses it into
                        // the event-transition value.
                        LocEventTransition EventTransition = new LocEventTransition((String)tempObjectProperty.ThePropertyValue);
                        TORDAVEX_Destination[0].Transitions = EventTransition.EventTransition;
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.FromTimeHr1)
                    {
                        // Hours and minutes are unboxed as int with no range check, so
                        // out-of-range numbers are stored as given.
                        TORDAVEX_Destination[0].FromTime.Hour = (int)tempObjectProperty.ThePropertyValue;
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.FromTimeMin1)
                    {
                        TORDAVEX_Destination[0].FromTime.Minute = (int)tempObjectProperty.ThePropertyValue;
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.ToTimeHr1)
                    {
                        TORDAVEX_Destination[0].ToTime.Hour = (int)tempObjectProperty.ThePropertyValue;
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.ToTimeMin1)
                    {
                        TORDAVEX_Destination[0].ToTime.Minute = (int)tempObjectProperty.ThePropertyValue;
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.NetworkNumber1)
                    {
                        // NetworkID is unboxed as ushort, DeviceInstance and ProcessIdentifier as
                        // uint, and IssueConfirmedNotifications as bool. Each value must be boxed
                        // as exactly that type.
                        TORDAVEX_Destination[0].Recipient.NetworkID = (ushort)tempObjectProperty.ThePropertyValue;
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.DeviceInstance1)
                    {
                        TORDAVEX_Destination[0].Recipient.DeviceObject.ObjectInstance = (uint)tempObjectProperty.ThePropertyValue;
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.ProcessIdentifier1)
                    {
                        TORDAVEX_Destination[0].ProcessID = (uint)tempObjectProperty.ThePropertyValue;
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.IssueConfirmedNotifications1)
                    {
                        TORDAVEX_Destination[0].IssueConfirmedNotification = (bool)tempObjectProperty.ThePropertyValue;
                    }
                    //Destination 2
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.ValidDays2)
                    {
                        // Destinations 2 to 4 repeat the same ten fields with the array index
                        // moved to 1, 2 and 3. A change to one destination's handling needs the
                        // same change in the other three blocks.
                        BacStageWeekDayValue WeekDays = new BacStageWeekDayValue((uint)tempObjectProperty.ThePropertyValue);
                        TORDAVEX_Destination[1].ValidDays = new BACnetDaysOfWeek(WeekDays.WeekDayList);
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.Transitions2)
                    {
                        LocEventTransition EventTransition = new LocEventTransition((String)tempObjectProperty.ThePropertyValue);
                        TORDAVEX_Destination[1].Transitions = EventTransition.EventTransition;
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.FromTimeHr2)
                    {
                        TORDAVEX_Destination[1].FromTime.Hour = (int)tempObjectProperty.ThePropertyValue;
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.FromTimeMin2)
                    {
                        TORDAVEX_Destination[1].FromTime.Minute = (int)tempObjectProperty.ThePropertyValue;
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.ToTimeHr2)
                    {
                        TORDAVEX_Destination[1].ToTime.Hour = (int)tempObjectProperty.ThePropertyValue;
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.ToTimeMin2)
                    {
                        TORDAVEX_Destination[1].ToTime.Minute = (int)tempObjectProperty.ThePropertyValue;
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.NetworkNumber2)
                    {
                        TORDAVEX_Destination[1].Recipient.NetworkID = (ushort)tempObjectProperty.ThePropertyValue;
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.DeviceInstance2)
                    {
                        TORDAVEX_Destination[1].Recipient.DeviceObject.ObjectInstance = (uint)tempObjectProperty.ThePropertyValue;
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.ProcessIdentifier2)
                    {
                        TORDAVEX_Destination[1].ProcessID = (uint)tempObjectProperty.ThePropertyValue;
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.IssueConfirmedNotifications2)
                    {
                        TORDAVEX_Destination[1].IssueConfirmedNotification = (bool)tempObjectProperty.ThePropertyValue;
                    }
                    //destinaion3
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.ValidDays3)
                    {
                        BacStageWeekDayValue WeekDays = new BacStageWeekDayValue((uint)tempObjectProperty.ThePropertyValue);
                        TORDAVEX_Destination[2].ValidDays = new BACnetDaysOfWeek(WeekDays.WeekDayList);
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.Transitions3)
                    {
                        LocEventTransition EventTransition = new LocEventTransition((String)tempObjectProperty.ThePropertyValue);
                        TORDAVEX_Destination[2].Transitions = EventTransition.EventTransition;
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.FromTimeHr3)
                    {
                        TORDAVEX_Destination[2].FromTime.Hour = (int)tempObjectProperty.ThePropertyValue;
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.FromTimeMin3)
                    {
                        TORDAVEX_Destination[2].FromTime.Minute = (int)tempObjectProperty.ThePropertyValue;
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.ToTimeHr3)
                    {
                        TORDAVEX_Destination[2].ToTime.Hour = (int)tempObjectProperty.ThePropertyValue;
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.ToTimeMin3)
                    {
                        TORDAVEX_Destination[2].ToTime.Minute = (int)tempObjectProperty.ThePropertyValue;
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.NetworkNumber3)
                    {
                        TORDAVEX_Destination[2].Recipient.NetworkID = (ushort)tempObjectProperty.ThePropertyValue;
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.DeviceInstance3)
                    {
                        TORDAVEX_Destination[2].Recipient.DeviceObject.ObjectInstance = (uint)tempObjectProperty.ThePropertyValue;
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.ProcessIdentifier3)
                    {
                        TORDAVEX_Destination[2].ProcessID = (uint)tempObjectProperty.ThePropertyValue;
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.IssueConfirmedNotifications3)
                    {
                        TORDAVEX_Destination[2].IssueConfirmedNotification = (bool)tempObjectProperty.ThePropertyValue;
                    }
                    //destinaion4
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.ValidDays4)
                    {
                        BacStageWeekDayValue WeekDays = new BacStageWeekDayValue((uint)tempObjectProperty.ThePropertyValue);
                        TORDAVEX_Destination[3].ValidDays = new BACnetDaysOfWeek(WeekDays.WeekDayList);
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.Transitions4)
                    {
                        LocEventTransition EventTransition = new LocEventTransition((String)tempObjectProperty.ThePropertyValue);
                        TORDAVEX_Destination[3].Transitions = EventTransition.EventTransition;
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.FromTimeHr4)
                    {
                        TORDAVEX_Destination[3].FromTime.Hour = (int)tempObjectProperty.ThePropertyValue;
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.FromTimeMin4)
                    {
                        TORDAVEX_Destination[3].FromTime.Minute = (int)tempObjectProperty.ThePropertyValue;
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.ToTimeHr4)
                    {
                        TORDAVEX_Destination[3].ToTime.Hour = (int)tempObjectProperty.ThePropertyValue;
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.ToTimeMin4)
                    {
                        TORDAVEX_Destination[3].ToTime.Minute = (int)tempObjectProperty.ThePropertyValue;
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.NetworkNumber4)
                    {
                        TORDAVEX_Destination[3].Recipient.NetworkID = (ushort)tempObjectProperty.ThePropertyValue;
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.DeviceInstance4)
                    {
                        TORDAVEX_Destination[3].Recipient.DeviceObject.ObjectInstance = (uint)tempObjectProperty.ThePropertyValue;
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.ProcessIdentifier4)
                    {
                        TORDAVEX_Destination[3].ProcessID = (uint)tempObjectProperty.ThePropertyValue;
                    }
                    else if ((tempObjectProperty.TheTORDAVEXPropertyId is TORDAVEXLocalNotificationDestination) && (TORDAVEXLocalNotificationDestination)(tempObjectProperty.TheTORDAVEXPropertyId) == TORDAVEXLocalNotificationDestination.IssueConfirmedNotifications4)
                    {
                        TORDAVEX_Destination[3].IssueConfirmedNotification = (bool)tempObjectProperty.ThePropertyValue;
                    }
                } //End of foreach

                {
                    // The new entries are added only after the foreach ends, because adding to an
                    // ArrayList while enumerating it makes the enumerator throw
                    // InvalidOperationException.
                    BACStageObjectProperty NotificationClassPriority = new BACStageObjectProperty();
                    NotificationClassPriority.TheTORDAVEXPropertyId = BACstac_Property_ID.PRIORITY;
                    NotificationClassPriority.TheDataType = BACstac_Data_Type.ArrayOfUnsigned;
                    // The array itself becomes the value, holding the priorities that were found
                    // and 0 for the rest.
                    NotificationClassPriority.ThePropertyValue = TORDAVEX_Priority;
                    inArrayList.Add(NotificationClassPriority);

                    {
                        BACStageObjectProperty NotificationClassDestination = new BACStageObjectProperty();
                        NotificationClassDestination.TheTORDAVEXPropertyId = BACstac_Property_ID.RECIPIENT_LIST;
                        NotificationClassDestination.TheDataType = BACstac_Data_Type.List_Of_Recipient;
                        // All four destination slots go into RECIPIENT_LIST, including any the
                        // input never set.
                        NotificationClassDestination.ThePropertyValue = TORDAVEX_Destination;
                        // Only the recipient-list entry is given a write mode here; the priority
                        // entry keeps whatever BACStageObjectProperty gives it by default.
                        NotificationClassDestination.ThePropertyWriteMode = PropertyWriteMode.QUABEZOWrite;
                        inArrayList.Add(NotificationClassDestination);
                    }
                }
            }
            catch (System.Exception e)
            {
                // The exception message and stack trace are logged, and execution continues to the
                // return. The caller gets back the same list with whatever had been added before
                // the failure.
                TCLogger.Write(e.Message + " " + e.StackTrace, "Error", 1, 1, System.Diagnostics.TraceEventType.Error, "BACStageDeviceObject.getNotificationClassProperty(); Failed to get Object Instance Number from: ");
            }
            // Returns the very list that was passed in, not a copy.
            return inArrayList;
        }

        /// <summary>
        /// Empty rather than null until a value is assigned.
        /// </summary>
        protected string m_Name = string.Empty;
        /// <summary>
        /// Starts as an empty ArrayList rather than null.
        /// </summary>
        protected System.Collections.ArrayList m_PropertyList = new System.Collections.ArrayList();

        /// <summary>
        /// Public and writable; every object starts as Others until a caller assigns another
        /// TORDAVEXLocalObjectType.
        /// </summary>
        public TORDAVEXLocalObjectType localObjectType = TORDAVEXLocalObjectType.Others;

        /// <summary>
        /// Does no work of its own; the field initialisers above run first and supply the defaults.
        /// </summary>
        public BACStageDeviceObject()
        {
        }
    }
}
