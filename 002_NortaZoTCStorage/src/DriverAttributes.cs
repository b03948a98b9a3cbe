using System;
using NortaZo.TC.Globals;

namespace NortaZo.TC.Storage 
{
	#region Local Object Type

	/// <summary>
	/// An enumeration of the various Local (LOn) objects.
	/// </summary>
    public enum TORDAVEXLocalObjectType
    {
        NetSensor,            // LOn.0
        ControlBasic,         // LOn.1
        InputTable,           // LOn.2
        Others,               // LOn.3
        ProgramSource,        // LOn.4
        Status,               // LOn.5
        /// <summary>
        /// None is an alias with the same value as NetSensor (0), so every check against None also
        /// matches NetSensor. getData and writeObjectProperties rely on this. ControlPoint and
        /// Calendar follow Status as 6 and 7.
        /// </summary>
        ControlPoint, Calendar, None = NetSensor
    }

	#endregion Local Object Type

	#region Local Status Data Type

	/// <summary>
	/// An enumeration of the local status data item.
	/// </summary>
    public enum TORDAVEXLocalStatusType
    {        
        /// <summary>
        /// The names equal the keys writeStatus emits in the [STATUS] section, in the same order,
        /// with values 0 to 3.
        /// </summary>
        DATE,                // LOn.5.1
        TIME,                // LOn.5.2
        SW_VERSION,          // LOn.5.3
        MODEL               // LOn.5.4
    }

	#endregion Local Status Data Type

	#region Local Notification Destination

	/// <summary>
	/// An enumeration of the local notification destination.
	/// </summary>
	/// <remarks>Local Notification Destination uses recipient list where the choice
	/// is list index where 1 = ntoify 1, 2 = notify 2, etc.</remarks>
	public enum TORDAVEXLocalNotificationDestination
    {
        /// <summary>
        /// Ten fields of four recipients each. Member value n is field n / 4 and recipient n % 4 +
        /// 1: ProcessIdentifier1 is 24 and DeviceInstance2 is 37. Inserting a member shifts every
        /// value after it.
        /// </summary>
        ValidDays1,          // LOn.1.1.1
        ValidDays2,          // LOn.1.1.2
        ValidDays3,          // LOn.1.1.3
        ValidDays4,          // LOn.1.1.4
        Transitions1,        // LOn.1.2.1
        Transitions2,        // LOn.1.2.2
        Transitions3,        // LOn.1.2.3
        Transitions4,        // LOn.1.2.4
        FromTimeHr1,         // LOn.1.3.1.1  Hour stored in Minutes
        FromTimeHr2,         // LOn.1.3.1.2  Hour stored in Minutes
        FromTimeHr3,         // LOn.1.3.1.3  Hour stored in Minutes
        FromTimeHr4,         // LOn.1.3.1.4  Hour stored in Minutes
        ToTimeHr1,           // LOn.1.3.2.1  Hour stored in Minutes
        ToTimeHr2,           // LOn.1.3.2.2  Hour stored in Minutes
        ToTimeHr3,           // LOn.1.3.2.3  Hour stored in Minutes
        ToTimeHr4,           // LOn.1.3.2.4  Hour stored in Minutes
        FromTimeMin1,        // LOn.1.3.1.1  Min stored in additional instance
        FromTimeMin2,        // LOn.1.3.1.2  Min stored in additional instance
        FromTimeMin3,        // LOn.1.3.1.3  Min stored in additional instance
        FromTimeMin4,        // LOn.1.3.1.4  Min stored in additional instance
        ToTimeMin1,          // LOn.1.3.2.1  Min stored in additional instance
        ToTimeMin2,          // LOn.1.3.2.2  Min stored in additional instance
        ToTimeMin3,          // LOn.1.3.2.3  Min stored in additional instance
        ToTimeMin4,          // LOn.1.3.2.4  Min stored in additional instance
        ProcessIdentifier1,  // LOn.1.4.1
        ProcessIdentifier2,  // LOn.1.4.2
        ProcessIdentifier3,  // LOn.1.4.3
        ProcessIdentifier4,  // LOn.1.4.4
        NetworkNumber1,      // LOn.1.4.1.1
        NetworkNumber2,      // LOn.1.4.2.1
        NetworkNumber3,      // LOn.1.4.3.1
        NetworkNumber4,      // LOn.1.1.4.1
        IssueConfirmedNotifications1,    // LOn.1.5.1
        IssueConfirmedNotifications2,    // LOn.1.5.2
        IssueConfirmedNotifications3,    // LOn.1.5.3
        IssueConfirmedNotifications4,    // LOn.1.5.4
        DeviceInstance1,     // LOn.1.6.1
        DeviceInstance2,     // LOn.1.6.2
        DeviceInstance3,     // LOn.1.6.3
        DeviceInstance4     // LOn.1.6.4        
    }

	#endregion Local Notification Destination

	#region Priority State

    /// <summary>
    /// An enumeration of the local priority state.
    /// </summary>
    public enum TORDAVEXLocalPriorityState
    {
        /// <summary>
        /// ToOffNormalPriority is 0 and ToNormalPriority is 1.
        /// </summary>
        ToOffNormalPriority,     // LOn.2.1.51.0
        ToNormalPriority          // LOn.2.1.51.1
    }

	#endregion Priority State

	#region CalendarEntrySelection

	/// <summary>
	/// An enumeration of the local calendar entry selection.
	/// </summary>
	public enum TORDAVEXLocalCalendarEntrySelection
	{
		/// <summary>
		/// Values are explicit, so reordering members does not change them. NONE is an alias of
		/// None, and both are 0.
		/// </summary>
		None = 0,
		SingleDate = 1,
		RangeDate = 2,
		WeekDay = 3,
		Calendar = 4,
		NONE = None
	};

	#endregion CalendarEntrySelection

	#region Calendar Item

	/// <summary>
	/// An enumeration of the local calendar item.
	/// </summary>
    public enum TORDAVEXLocalCalendarChoice
    {
		/// <summary>
		/// Seven date-list fields with four entries each take values 0 to 27, grouped by field:
		/// DateList3Month is 22 and DateList4CalendarChoice is 27.
		/// </summary>
		DateList1Date,			// Bacnet.LOn = date1
		DateList2Date,			// Bacnet.LOn = date2
		DateList3Date,			// Bacnet.LOn = date3
		DateList4Date,			// Bacnet.LOn = date4

		DateList1StartDate,		// Bacnet.LOn = startdate1
		DateList2StartDate,		// Bacnet.LOn = startdate2
		DateList3StartDate,		// Bacnet.LOn = startdate3
		DateList4StartDate,		// Bacnet.LOn = startdate4

		DateList1EndDate,		// Bacnet.LOn = enddate1
		DateList2EndDate,		// Bacnet.LOn = enddate2
		DateList3EndDate,		// Bacnet.LOn = enddate3
		DateList4EndDate,		// Bacnet.LOn = enddate4

		DateList1Week,			// Bacnet.LOn = week1
		DateList2Week,			// Bacnet.LOn = week2
		DateList3Week,			// Bacnet.LOn = week3
		DateList4Week,			// Bacnet.LOn = week4

		DateList1Day,			// Bacnet.LOn = day1
		DateList2Day,			// Bacnet.LOn = day2
		DateList3Day,			// Bacnet.LOn = day3
		DateList4Day,			// Bacnet.LOn = day4

		DateList1Month,			// Bacnet.LOn = month1
		DateList2Month,			// Bacnet.LOn = month2
		DateList3Month,			// Bacnet.LOn = month3
		DateList4Month,			// Bacnet.LOn = month4

		DateList1CalendarChoice, // Bacnet.LOn = calendar1
		DateList2CalendarChoice, // Bacnet.LOn = calendar2
		DateList3CalendarChoice, // Bacnet.LOn = calendar3
		DateList4CalendarChoice,	// Bacnet.LOn = calendar4

		/// <summary>
		/// From 28 on, each any-entry takes a block of six. Entries 1 to 4 with suffix 1 come
		/// first, then entries 1 to 4 again with suffix 2. AnyNMonthM is 28 + 6 × ((M − 1) × 4 + N
		/// − 1), so Any2Month2 is 58 and Any4Year2, the last member, is 75.
		/// </summary>
		Any1Month1,				// Bacnet.LOn = *1
		Any1OddMonth1,			// Bacnet.LOn = odd1
		Any1EvenMonth1,			// Bacnet.LOn = even1
		Any1Day1,				// Bacnet.LOn = day1
		Any1LastDoM1,			// Bacnet.LOn = last1
		Any1Year1,				// Bacnet.LOn = *1

		Any2Month1,				// Bacnet.LOn = *2
		Any2OddMonth1,			// Bacnet.LOn = odd2
		Any2EvenMonth1,			// Bacnet.LOn = even2
		Any2Day1,				// Bacnet.LOn = day2
		Any2LastDoM1,			// Bacnet.LOn = last2
		Any2Year1,				// Bacnet.LOn = *2

		Any3Month1,				// Bacnet.LOn = *3
		Any3OddMonth1,			// Bacnet.LOn = odd3
		Any3EvenMonth1,			// Bacnet.LOn = even3
		Any3Day1,				// Bacnet.LOn = day3
		Any3LastDoM1,			// Bacnet.LOn = last3
		Any3Year1,				// Bacnet.LOn = *3

		Any4Month1,				// Bacnet.LOn = *4
		Any4OddMonth1,			// Bacnet.LOn = odd4
		Any4EvenMonth1,			// Bacnet.LOn = even4
		Any4Day1,				// Bacnet.LOn = day4
		Any4LastDoM1,			// Bacnet.LOn = last4
		Any4Year1,				// Bacnet.LOn = *4

		Any1Month2,				// Bacnet.LOn = *5
		Any1OddMonth2,			// Bacnet.LOn = odd5
		Any1EvenMonth2,			// Bacnet.LOn = even5
		Any1Day2,				// Bacnet.LOn = day5
		Any1LastDoM2,			// Bacnet.LOn = last5
		Any1Year2,				// Bacnet.LOn = *5

		Any2Month2,				// Bacnet.LOn = *6
		Any2OddMonth2,			// Bacnet.LOn = odd6
		Any2EvenMonth2,			// Bacnet.LOn = even6
		Any2Day2,				// Bacnet.LOn = day6
		Any2LastDoM2,			// Bacnet.LOn = last6
		Any2Year2,				// Bacnet.LOn = *6

		Any3Month2,				// Bacnet.LOn = *7
		Any3OddMonth2,			// Bacnet.LOn = odd7
		Any3EvenMonth2,			// Bacnet.LOn = even7
		Any3Day2,				// Bacnet.LOn = day7
		Any3LastDoM2,			// Bacnet.LOn = last7
		Any3Year2,				// Bacnet.LOn = *7

		Any4Month2,				// Bacnet.LOn = *8
		Any4OddMonth2,			// Bacnet.LOn = odd8
		Any4EvenMonth2,			// Bacnet.LOn = even8
		Any4Day2,				// Bacnet.LOn = day8
		Any4LastDoM2,			// Bacnet.LOn = last8
		Any4Year2				// Bacnet.LOn = *8
    }

	#endregion Calendar Item

	/// <summary>
	/// An enumeration of the local date/time.
	/// </summary>
	#region DateTime

	public enum TORDAVEXLocalDateTime
	{
		/// <summary>
		/// Dates and times alternate, so StartDate and EndDate are the even values (0 and 2).
		/// </summary>
		StartDate,
		StartTime,
		EndDate,
		EndTime
	}

	#endregion DateTime

	#region NetSensor Entry

	/// <summary>
	/// An enumeration of the netsensor entry.
	/// </summary>
    public enum TORDAVEXLocalNetSensorEntry
    {
        /// <summary>
        /// Calibration is 0 and AutoBlank is 1. Then come six entries per button, in the same order
        /// writeBacStageNetSensor writes its keys. The binding of button k is 2 + 6 × (k − 1), so
        /// NetSensorBinding3 is 14, and OCVFlag8, the last member, is 49.
        /// </summary>
        NetSensorCalibration, //LOn.0.13
        NetSensorAutoBlank,   //LOn.0.12.1
        NetSensorBinding1,    //LOn.0.1.1
        NetSensorRange1,      //LOn.0.1.2
        NetSensorReadWrite1,  //LOn.0.1.4
        InactiveText1,   //LOn.0.1.3.1
        ActiveText1,     //LOn.0.1.3.2
        OCVFlag1,        //LOn.0.12.2
        NetSensorBinding2,    //LOn.0.2.1
        NetSensorRange2,      //LOn.0.2.2
        NetSensorReadWrite2,  //LOn.0.2.4
        InactiveText2,   //LOn.0.2.3.1
        ActiveText2,     //LOn.0.2.3.2
        OCVFlag2,        //LOn.0.12.3
        NetSensorBinding3,    //LOn.0.3.1
        NetSensorRange3,      //LOn.0.3.2
        NetSensorReadWrite3,  //LOn.0.3.4
        InactiveText3,   //LOn.0.3.3.1
        ActiveText3,     //LOn.0.3.3.2
        OCVFlag3,        //LOn.0.12.4
        NetSensorBinding4,    //LOn.0.4.1
        NetSensorRange4,      //LOn.0.4.2
        NetSensorReadWrite4,  //LOn.0.4.4
        InactiveText4,   //LOn.0.4.3.1
        ActiveText4,     //LOn.0.4.3.2
        OCVFlag4,        //LOn.0.12.5
        NetSensorBinding5,    //LOn.0.5.1
        NetSensorRange5,      //LOn.0.5.2
        NetSensorReadWrite5,  //LOn.0.5.4
        InactiveText5,   //LOn.0.5.3.1
        ActiveText5,     //LOn.0.5.3.2
        OCVFlag5,        //LOn.0.12.6
        NetSensorBinding6,    //LOn.0.6.1
        NetSensorRange6,      //LOn.0.6.2
        NetSensorReadWrite6,  //LOn.0.6.4
        InactiveText6,   //LOn.0.6.3.1
        ActiveText6,     //LOn.0.6.3.2
        OCVFlag6,        //LOn.0.12.7
        NetSensorBinding7,    //LOn.0.7.1
        NetSensorRange7,      //LOn.0.7.2
        NetSensorReadWrite7,  //LOn.0.7.4
        InactiveText7,   //LOn.0.7.3.1
        ActiveText7,     //LOn.0.7.3.2
        OCVFlag7,        //LOn.0.12.8
        NetSensorBinding8,    //LOn.0.8.1
        NetSensorRange8,      //LOn.0.8.2
        NetSensorReadWrite8,  //LOn.0.8.4
        InactiveText8,   //LOn.0.8.3.1
        ActiveText8,     //LOn.0.8.3.2
        OCVFlag8         //LOn.0.12.9 
    }

	#endregion NetSensor Entry

	#region Property

	/// <summary>
	/// An enumeration of the local property.
	/// </summary>
    public enum TORDAVEXLocalProperty
    {
        /// <summary>
        /// Value is an alias of RelinquishDefault, and both are 0.
        /// </summary>
        RelinquishDefault,  //LOn.2.1.104
        Value = RelinquishDefault
    }

	#endregion Property

	#region Scheduler

	/// <summary>
	/// An enumeration of the local scheduler.
	/// </summary>
	public enum TORDAVEXLocalScheduler
	{
        /// <summary>
        /// ScheduleDefault is 0 and Object1 to Object4 are 1 to 4. The per-day entries start at 5.
        /// </summary>
        ScheduleDefault,    //LOn.1.2.104
        Object1,            //LOn.1.2.1.1
        Object2,            //LOn.1.2.1.2
        Object3,            //LOn.1.2.1.3
        Object4,            //LOn.1.2.1.4
        /// <summary>
        /// Each day from Monday to Sunday holds six time/value pairs, twelve members per day. Time
        /// S on day D is 5 + 12 × (D − 1) + 2 × (S − 1), and its value is one more. Time3Wednesday
        /// is 33 and Value6Sunday is 88.
        /// </summary>
        Time1Monday,        //LOn.1.3.1.0.0
        Value1Monday,       //LOn.1.3.1.0.1
        Time2Monday,        //LOn.1.3.1.1.0
        Value2Monday,       //LOn.1.3.1.1.1
        Time3Monday,        //LOn.1.3.1.2.0
        Value3Monday,       //LOn.1.3.1.2.1
        Time4Monday,        //LOn.1.3.1.3.0
        Value4Monday,       //LOn.1.3.1.3.1
        Time5Monday,        //LOn.1.3.1.4.0
        Value5Monday,       //LOn.1.3.1.4.1
        Time6Monday,        //LOn.1.3.1.5.0
        Value6Monday,       //LOn.1.3.1.5.1
        Time1Tuesday,       //LOn.1.3.2.0.0
        Value1Tuesday,      //LOn.1.3.2.0.1
        Time2Tuesday,       //LOn.1.3.2.1.0
        Value2Tuesday,      //LOn.1.3.2.1.1
        Time3Tuesday,       //LOn.1.3.2.2.0
        Value3Tuesday,      //LOn.1.3.2.2.1
        Time4Tuesday,       //LOn.1.3.2.3.0
        Value4Tuesday,      //LOn.1.3.2.3.1
        Time5Tuesday,       //LOn.1.3.2.4.0
        Value5Tuesday,      //LOn.1.3.2.4.1
        Time6Tuesday,       //LOn.1.3.2.5.0
        Value6Tuesday,      //LOn.1.3.2.5.1
        Time1Wednesday,     //LOn.1.3.3.0.0
        Value1Wednesday,    //LOn.1.3.3.0.1
        Time2Wednesday,     //LOn.1.3.3.1.0
        Value2Wednesday,    //LOn.1.3.3.1.1
        Time3Wednesday,     //LOn.1.3.3.2.0
        Value3Wednesday,    //LOn.1.3.3.2.1
        Time4Wednesday,     //LOn.1.3.3.3.0
        Value4Wednesday,    //LOn.1.3.3.3.1
        Time5Wednesday,     //LOn.1.3.3.4.0
        Value5Wednesday,    //LOn.1.3.3.4.1
        Time6Wednesday,     //LOn.1.3.3.5.0
        Value6Wednesday,    //LOn.1.3.3.5.1
        Time1Thursday,      //LOn.1.3.4.0.0
        Value1Thursday,     //LOn.1.3.4.0.1
        Time2Thursday,      //LOn.1.3.4.1.0
        Value2Thursday,     //LOn.1.3.4.1.1
        Time3Thursday,      //LOn.1.3.4.2.0
        Value3Thursday,     //LOn.1.3.4.2.1
        Time4Thursday,      //LOn.1.3.4.3.0
        Value4Thursday,     //LOn.1.3.4.3.1
        Time5Thursday,      //LOn.1.3.4.4.0
        Value5Thursday,     //LOn.1.3.4.4.1
        Time6Thursday,      //LOn.1.3.4.5.0
        Value6Thursday,     //LOn.1.3.4.5.1
        Time1Friday,        //LOn.1.3.5.0.0
        Value1Friday,       //LOn.1.3.5.0.1 
        Time2Friday,        //LOn.1.3.5.1.0
        Value2Friday,       //LOn.1.3.5.1.1 
        Time3Friday,        //LOn.1.3.5.2.0
        Value3Friday,       //LOn.1.3.5.2.1
        Time4Friday,        //LOn.1.3.5.3.0
        Value4Friday,       //LOn.1.3.5.3.1
        Time5Friday,        //LOn.1.3.5.4.0
        Value5Friday,       //LOn.1.3.5.4.1 
        Time6Friday,        //LOn.1.3.5.5.0
        Value6Friday,       //LOn.1.3.5.5.1
        Time1Saturday,      //LOn.1.3.6.0.0
        Value1Saturday,     //LOn.1.3.6.0.1 
        Time2Saturday,      //LOn.1.3.6.1.0
        Value2Saturday,     //LOn.1.3.6.1.1
        Time3Saturday,      //LOn.1.3.6.2.0
        Value3Saturday,     //LOn.1.3.6.2.1
        Time4Saturday,      //LOn.1.3.6.3.0
        Value4Saturday,     //LOn.1.3.6.3.1 
        Time5Saturday,      //LOn.1.3.6.4.0
        Value5Saturday,     //LOn.1.3.6.4.1
        Time6Saturday,      //LOn.1.3.6.5.0
        Value6Saturday,     //LOn.1.3.6.5.1
        Time1Sunday,        //LOn.1.3.7.0.0
        Value1Sunday,       //LOn.1.3.7.0.1
        Time2Sunday,        //LOn.1.3.7.1.0
        Value2Sunday,       //LOn.1.3.7.1.1
        Time3Sunday,        //LOn.1.3.7.2.0
        Value3Sunday,       //LOn.1.3.7.2.1
        Time4Sunday,        //LOn.1.3.7.3.0
        Value4Sunday,       //LOn.1.3.7.3.1 
        Time5Sunday,        //LOn.1.3.7.4.0
        Value5Sunday,       //LOn.1.3.7.4.1 
        Time6Sunday,        //LOn.1.3.7.5.0
        Value6Sunday,       //LOn.1.3.7.5.1
        /// <summary>
        /// Four exceptions of six time/value pairs each take values 89 to 136, with Exception1Time1
        /// at 89 and Exception4Value6 at 136.
        /// </summary>
        Exception1Time1,        //LOn.1.4.1.0.0
        Exception1Value1,       //LOn.1.4.1.0.1
        Exception1Time2,        //LOn.1.4.1.1.0
        Exception1Value2,       //LOn.1.4.1.1.1
        Exception1Time3,        //LOn.1.4.1.2.0
        Exception1Value3,       //LOn.1.4.1.2.1
        Exception1Time4,        //LOn.1.4.1.3.0
        Exception1Value4,       //LOn.1.4.1.3.1
        Exception1Time5,        //LOn.1.4.1.4.0
        Exception1Value5,       //LOn.1.4.1.4.1
        Exception1Time6,        //LOn.1.4.1.5.0
        Exception1Value6,       //LOn.1.4.1.5.1
        Exception2Time1,        //LOn.1.4.2.0.0
        Exception2Value1,       //LOn.1.4.2.0.1
        Exception2Time2,        //LOn.1.4.2.1.0
        Exception2Value2,       //LOn.1.4.2.1.1
        Exception2Time3,        //LOn.1.4.2.2.0
        Exception2Value3,       //LOn.1.4.2.2.1
        Exception2Time4,        //LOn.1.4.2.3.0
        Exception2Value4,       //LOn.1.4.2.3.1
        Exception2Time5,        //LOn.1.4.2.4.0
        Exception2Value5,       //LOn.1.4.2.4.1
        Exception2Time6,        //LOn.1.4.2.5.0
        Exception2Value6,       //LOn.1.4.2.5.1
        Exception3Time1,        //LOn.1.4.3.0.0
        Exception3Value1,       //LOn.1.4.3.0.1
        Exception3Time2,        //LOn.1.4.3.1.0
        Exception3Value2,       //LOn.1.4.3.1.1
        Exception3Time3,        //LOn.1.4.3.2.0
        Exception3Value3,       //LOn.1.4.3.2.1
        Exception3Time4,        //LOn.1.4.3.3.0
        Exception3Value4,       //LOn.1.4.3.3.1
        Exception3Time5,        //LOn.1.4.3.4.0
        Exception3Value5,       //LOn.1.4.3.4.1
        Exception3Time6,        //LOn.1.4.3.5.0
        Exception3Value6,       //LOn.1.4.3.5.1 
        Exception4Time1,        //LOn.1.4.4.0.0
        Exception4Value1,       //LOn.1.4.4.0.1
        Exception4Time2,        //LOn.1.4.4.1.0
        Exception4Value2,       //LOn.1.4.4.1.1
        Exception4Time3,        //LOn.1.4.4.2.0
        Exception4Value3,       //LOn.1.4.4.2.1
        Exception4Time4,        //LOn.1.4.4.3.0
        Exception4Value4,       //LOn.1.4.4.3.1
        Exception4Time5,        //LOn.1.4.4.4.0
        Exception4Value5,       //LOn.1.4.4.4.1
        Exception4Time6,        //LOn.1.4.4.5.0
        Exception4Value6,       //LOn.1.4.4.5.1
        /// <summary>
        /// Nine fields per exception take values 137 to 172. For exception k and field f (1 to 9),
        /// the trailing LOn.1.5.n suffix is n = 9 × (k − 1) + f, so Exception2Date is LOn.1.5.10
        /// and holds value 146.
        /// </summary>
        Exception1Date,         //LOn.1.5.1
        Exception1StartDate,    //LOn.1.5.2
        Exception1EndDate,      //LOn.1.5.3
        Exception1Week,         //LOn.1.5.4
        Exception1Day,          //LOn.1.5.5
        Exception1Month,        //LOn.1.5.6
        Exception1Object,       //LOn.1.5.7
        Exception1CalendarChoice,   //LOn.1.5.8
        Exception1Priority,     //LOn.1.5.9
        Exception2Date,         //LOn.1.5.10
        Exception2StartDate,    //LOn.1.5.11
        Exception2EndDate,      //LOn.1.5.12
        Exception2Week,         //LOn.1.5.13
        Exception2Day,          //LOn.1.5.14
        Exception2Month,        //LOn.1.5.15
        Exception2Object,       //LOn.1.5.16
        Exception2CalendarChoice,    //LOn.1.5.17
        Exception2Priority,     //LOn.1.5.18
        Exception3Date,         //LOn.1.5.19
        Exception3StartDate,    //LOn.1.5.20
        Exception3EndDate,      //LOn.1.5.21
        Exception3Week,         //LOn.1.5.22
        Exception3Day,          //LOn.1.5.23
        Exception3Month,        //LOn.1.5.24
        Exception3Object,       //LOn.1.5.25
        Exception3CalendarChoice,    //LOn.1.5.26
        Exception3Priority,     //LOn.1.5.27
        Exception4Date,         //LOn.1.5.28
        Exception4StartDate,    //LOn.1.5.29
        Exception4EndDate,      //LOn.1.5.30
        Exception4Week,         //LOn.1.5.31
        Exception4Day,          //LOn.1.5.32
        Exception4Month,        //LOn.1.5.33
        Exception4Object,       //LOn.1.5.34
        Exception4CalendarChoice,    //LOn.1.5.35
        Exception4Priority,     //LOn.1.5.36
		/// <summary>
		/// Same layout as the calendar's any-entries, starting at 173: ExAnyNMonthM is 173 + 6 ×
		/// ((M − 1) × 4 + N − 1). ExAny2Month2 is 203 and ExAny4Year2, the last member, is 220.
		/// </summary>
		ExAny1Month1,			// Bacnet.LOn = *1
		ExAny1OddMonth1,		// Bacnet.LOn = odd1
		ExAny1EvenMonth1,		// Bacnet.LOn = even1
		ExAny1Day1,				// Bacnet.LOn = day1
		ExAny1LastDoM1,			// Bacnet.LOn = last1
		ExAny1Year1,			// Bacnet.LOn = *1
		ExAny2Month1,			// Bacnet.LOn = *2
		ExAny2OddMonth1,		// Bacnet.LOn = odd2
		ExAny2EvenMonth1,		// Bacnet.LOn = even2
		ExAny2Day1,				// Bacnet.LOn = day2
		ExAny2LastDoM1,			// Bacnet.LOn = last2
		ExAny2Year1,			// Bacnet.LOn = *2
		ExAny3Month1,			// Bacnet.LOn = *3
		ExAny3OddMonth1,		// Bacnet.LOn = odd3
		ExAny3EvenMonth1,		// Bacnet.LOn = even3
		ExAny3Day1,				// Bacnet.LOn = day3
		ExAny3LastDoM1,			// Bacnet.LOn = last3
		ExAny3Year1,			// Bacnet.LOn = *3
		ExAny4Month1,			// Bacnet.LOn = *4
		ExAny4OddMonth1,		// Bacnet.LOn = odd4
		ExAny4EvenMonth1,		// Bacnet.LOn = even4
		ExAny4Day1,				// Bacnet.LOn = day4
		ExAny4LastDoM1,			// Bacnet.LOn = last4
		ExAny4Year1,			// Bacnet.LOn = *4
		ExAny1Month2,			// Bacnet.LOn = *5
		ExAny1OddMonth2,		// Bacnet.LOn = odd5
		ExAny1EvenMonth2,		// Bacnet.LOn = even5
		ExAny1Day2,				// Bacnet.LOn = day5
		ExAny1LastDoM2,			// Bacnet.LOn = last5
		ExAny1Year2,			// Bacnet.LOn = *5
		ExAny2Month2,			// Bacnet.LOn = *6
		ExAny2OddMonth2,		// Bacnet.LOn = odd6
		ExAny2EvenMonth2,		// Bacnet.LOn = even6
		ExAny2Day2,				// Bacnet.LOn = day6
		ExAny2LastDoM2,			// Bacnet.LOn = last6
		ExAny2Year2,			// Bacnet.LOn = *6
		ExAny3Month2,			// Bacnet.LOn = *7
		ExAny3OddMonth2,		// Bacnet.LOn = odd7
		ExAny3EvenMonth2,		// Bacnet.LOn = even7
		ExAny3Day2,				// Bacnet.LOn = day7
		ExAny3LastDoM2,			// Bacnet.LOn = last7
		ExAny3Year2,			// Bacnet.LOn = *7
		ExAny4Month2,			// Bacnet.LOn = *8
		ExAny4OddMonth2,		// Bacnet.LOn = odd8
		ExAny4EvenMonth2,		// Bacnet.LOn = even8
		ExAny4Day2,				// Bacnet.LOn = day8
		ExAny4LastDoM2,			// Bacnet.LOn = last8
		ExAny4Year2				// Bacnet.LOn = *8
	}

	#endregion Schedule

	#region Input Table Type

	/// <summary>
	/// An enumeration of the local input table type.
	/// </summary>
    public enum TORDAVEXLocalInputTableType
    {
        /// <summary>
        /// UnKnown is 0, the value an unset field of this type holds by default.
        /// </summary>
        UnKnown,
        TORDAVEX_10K_TypeII,          // P.9.6.M/P.9.14.M etc.4
        TORDAVEX_10K_TypeIII,         // P.9.6.M etc.4
        Input_Table,             // P.9.6.M etc.4
        CBASIC,                  // P.9.6.M etc.4
        input_Table_XValue,      // P.9.01.M etc.2
        input_Table_YValue       // P.9.02.M etc.2
    }

	#endregion Input Table Type


	#region Enum StorageMethod

	/// <summary>
	/// An enum for file storage method.
	/// </summary>
	public enum StorageMethod
    {
        /// <summary>
        /// Values follow declaration order: Binary is 0 and the default, XML is 1, BAC is 2.
        /// </summary>
        Binary,
        XML,
		BAC
	}

	#endregion
}
