namespace NortaZo.TC.DAL
{
    /// <summary>
    /// The schedule tree and the schedule objects the schedule viewer and manager read a virtual schedule from.
    /// </summary>
    public partial interface ITcData
    {
        void GetAllScheduleCategories(WebScheduleDataSet.CategoryDataTable categories);
        void getAllVirtualSchedule(WebScheduleDataSet.VirtualScheduleDataTable virtualSchedules);
        void ReadScheduleUserGroupByUserId(WebScheduleDataSet.scheduleUserGroupDataTable hiddenSchedules, int userId);
        int ReadVirtualScheduleMembersCount(int virtualScheduleId);
        WebScheduleDataSet.VirtualScheduleDataTable getVirtualScheduleInfo(int virtualScheduleId);
        void getMasterSchedulePlus(int virtualScheduleId, WebScheduleDataSet.ScheduleObjectPlusDataTable objects);
        void getScheduleObjectPlus(int virtualScheduleId, WebScheduleDataSet.ScheduleObjectPlusDataTable objects);
    }
}
