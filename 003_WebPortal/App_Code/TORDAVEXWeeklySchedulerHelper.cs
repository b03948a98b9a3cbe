namespace NortaZo.TC.WebPortal
{
    /// <summary>
    /// The days of a KMD weekly schedule as the schedule manager names them (the names of System.DayOfWeek, and the two
    /// overrides), and their numbers in the controller's week (Monday 1 ... Sunday 7, override 1 and 2: 8 and 9).
    /// </summary>
    public static class TORDAVEXWeeklySchedulerHelper
    {
        public const string MONDAY = "Monday";
        public const string TUESDAY = "Tuesday";
        public const string WEDNESDAY = "Wednesday";
        public const string THURSDAY = "Thursday";
        public const string FRIDAY = "Friday";
        public const string SATURDAY = "Saturday";
        public const string SUNDAY = "Sunday";
        public const string OR1 = "OR1";
        public const string OR2 = "OR2";

        public enum Days
        {
            MON = 1,
            TUE = 2,
            WED = 3,
            THU = 4,
            FRI = 5,
            SAT = 6,
            SUN = 7,
            OR_1 = 8,
            OR_2 = 9
        }
    }
}
