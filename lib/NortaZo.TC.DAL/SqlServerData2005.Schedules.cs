/*
 * Reads virtual schedules, their categories, the objects each one maps to, and which schedules a
 * user's groups hide. Two shared query prefixes, VIRTUAL_SCHEDULE and SCHEDULE_OBJECT_PLUS, are
 * finished by each method with its own WHERE or ORDER BY text. Table results go into
 * WebScheduleDataSet tables that the caller passes in, or that getVirtualScheduleInfo creates.
 */
namespace NortaZo.TC.DAL
{
    public partial class SqlServerData2005
    {
        private const string VIRTUAL_SCHEDULE = "SELECT id AS \"ID\", coalesce(category_id, 0) AS \"CatID\", name AS \"Name\", num_tv AS \"NumTV\", num_exc AS \"NumExc\", "
            + "schedule_type AS \"ScheduleType\" FROM virtual_schedule ";
        private const string SCHEDULE_OBJECT_PLUS = "SELECT service_id AS \"ParentServiceID\", network AS \"ServiceID\", device_id AS \"DeviceID\", object_id AS \"ObjectID\" "
            + "FROM schedule_object WHERE virtual_schedule_id = @p0 ";

        public void GetAllScheduleCategories(WebScheduleDataSet.CategoryDataTable categories)
        {
            fill(categories, "SELECT id AS \"ID\", name AS \"Name\" FROM schedule_category ORDER BY name");
        }

        public void getAllVirtualSchedule(WebScheduleDataSet.VirtualScheduleDataTable virtualSchedules)
        {
            fill(virtualSchedules, VIRTUAL_SCHEDULE + "ORDER BY name");
        }

        /// <summary>The virtual schedules hidden from a group the user belongs to.</summary>
        public void ReadScheduleUserGroupByUserId(WebScheduleDataSet.scheduleUserGroupDataTable hiddenSchedules, int userId)
        {
            // DISTINCT stops a schedule hidden from two of the user's groups from coming back
            // twice.
            fill(hiddenSchedules, "SELECT DISTINCT s.virtual_schedule_id AS \"scheduleId\" FROM schedule_user_group s JOIN user_group ug ON ug.group_id = s.group_id "
                 + "WHERE ug.user_id = @p0", userId);
        }

        public int ReadVirtualScheduleMembersCount(int virtualScheduleId)
        {
            return get("SELECT count(*) FROM schedule_object WHERE virtual_schedule_id = @p0", 0, virtualScheduleId);
        }

        public WebScheduleDataSet.VirtualScheduleDataTable getVirtualScheduleInfo(int virtualScheduleId)
        {
            WebScheduleDataSet.VirtualScheduleDataTable info = new WebScheduleDataSet.VirtualScheduleDataTable();
            fill(info, VIRTUAL_SCHEDULE + "WHERE id = @p0", virtualScheduleId);
            return info;
        }

        /// <summary>The object the virtual schedule is read from.</summary>
        public void getMasterSchedulePlus(int virtualScheduleId, WebScheduleDataSet.ScheduleObjectPlusDataTable objects)
        {
            // Takes the row with the greatest master value, with ties going to the lowest service,
            // device and object id. If no row is marked master, the lowest-keyed object is still
            // returned.
            fill(objects, SCHEDULE_OBJECT_PLUS + "ORDER BY master DESC, service_id, device_id, object_id LIMIT 1", virtualScheduleId);
        }

        /// <summary>Every object the virtual schedule is written to.</summary>
        public void getScheduleObjectPlus(int virtualScheduleId, WebScheduleDataSet.ScheduleObjectPlusDataTable objects)
        {
            fill(objects, SCHEDULE_OBJECT_PLUS + "ORDER BY service_id, device_id, object_id", virtualScheduleId);
        }
    }
}
