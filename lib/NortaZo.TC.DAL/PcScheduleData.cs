using NortaZo.TC.DAL.Integration;

namespace NortaZo.TC.DAL
{
    /// <summary>
    /// PC-based schedules: schedules the Protocol Gateway's process agent runs from rows of the site database.
    /// </summary>
    public partial interface ITcData
    {
        void ReadSchedulePropertiesByScheduleID(int scheduleId, out SchedulePropertiesDataTable properties);
        void ReadScheduleProcessByScheduleID(int scheduleId, out ScheduleProcessPcBasedDataTable processes);
        bool IntegrationDeleteExistingProcessRows(int scheduleId, ref string errorMessage);
        bool IntegrationInsertProcessRow_Scheduler(IntegrationProcessesRow process, ref string errorMessage);
    }
}
