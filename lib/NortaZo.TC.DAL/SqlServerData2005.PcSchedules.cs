/*
 * Reads and writes the rows behind a PC-based schedule: its properties from pc_schedule joined to
 * its virtual schedule, and its processes in integration_process. The delete removes every process
 * row of a schedule and the insert adds a single row, so a schedule's processes can be written
 * afresh. The write methods report failure as false with the exception's message.
 */
using System;
using NortaZo.TC.DAL.Integration;

namespace NortaZo.TC.DAL
{
    public partial class SqlServerData2005
    {
        public void ReadSchedulePropertiesByScheduleID(int scheduleId, out SchedulePropertiesDataTable properties)
        {
            properties = new SchedulePropertiesDataTable();
            // Yields no row when the schedule has no pc_schedule row or no virtual schedule,
            // because of the inner join.
            fill(properties, "SELECT v.name AS \"Name\", p.protocol_type AS \"ProtocolType\", p.data_type AS \"DataTypeEnumValue\", p.logic_string AS \"LogicString\" "
                 + "FROM pc_schedule p JOIN virtual_schedule v ON v.id = p.virtual_schedule_id WHERE p.virtual_schedule_id = @p0", scheduleId);
        }

        public void ReadScheduleProcessByScheduleID(int scheduleId, out ScheduleProcessPcBasedDataTable processes)
        {
            processes = new ScheduleProcessPcBasedDataTable();
            // Sorted by execution time, and at equal times by schedule_item_type from high to low.
            fill(processes, "SELECT id AS \"ProcessID\", schedule_item_type AS \"ScheduleItemType\", execute_time AS \"ExecuteDateTime\", logic_string AS \"LogicString\" "
                 + "FROM integration_process WHERE schedule_id = @p0 ORDER BY execute_time, schedule_item_type DESC", scheduleId);
        }

        public bool IntegrationDeleteExistingProcessRows(int scheduleId, ref string errorMessage)
        {
            try
            {
                // scalar only runs the statement here; deleting zero rows still returns true.
                scalar("DELETE FROM integration_process WHERE schedule_id = @p0", scheduleId);
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
        }

        public bool IntegrationInsertProcessRow_Scheduler(IntegrationProcessesRow process, ref string errorMessage)
        {
            int id = 0;
            // Parameters bind by position to the sixteen columns, so both lists must change
            // together. The new id read into id is not passed back; only read's success is.
            return read("INSERT INTO integration_process (name, enabled, start_date, end_date, execute_time, retry_count_input, retry_count_output, trigger_alarm, "
                        + "logic_string, period, period_type, process_type, schedule_item_type, protocol_type, data_type, schedule_id) "
                        + "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15) RETURNING id", ref id, ref errorMessage,
                        process.Name, process.Enabled, process.StartDate, process.EndDate, process.ExecuteDateTime, process.RetryCountInput, process.RetryCountOutput,
                        process.TriggerAlarm, process.LogicString, process.Period, process.PeriodType, process.ProcessType, process.ScheduleItemType, process.ProtocolType,
                        process.DataType, process.ScheduleID);
        }
    }
}
