/*
 * Interfaces classify KMD controller objects by kind. Each point kind has an object interface
 * under IKMDObject, and most also have a group interface under IKMDObjectGroup. Both branches
 * reach IKMDDeviceObjectChild, so every object and group exposes a model name and firmware
 * revision. Most interfaces add no members and only mark the kind by type; only the device and
 * system group object interfaces add members of their own.
 */
using NortaZo.TC.Globals;

namespace NortaZo.TC.KMDGlobals
{
    /// <summary>
    /// An object of a KMD controller as a service or a stored file gives it.
    /// </summary>
    public interface IKMDObject : IKMCSystemObject, IKMDDeviceObjectChild
    {
        KMDObjectType ObjectType { get; }
    }

    public interface IKMDDeviceObject : IKMDObject
    {
        KMDDeviceID DeviceID { get; set; }

        uint DeviceInstance { get; set; }

        /// <summary>
        /// The flag is read-only, unlike the device fields beside it; KMDDeviceID derives the same
        /// flag from instance 0.
        /// </summary>
        bool IsMainPanel { get; }

        string ObjectName { get; set; }
    }

    /// <summary>
    /// An object or group that belongs to a controller and knows its model and firmware.
    /// </summary>
    public interface IKMDDeviceObjectChild
    {
        string ModelName { get; set; }

        string FirmwareRevision { get; set; }
    }

    /// <summary>
    /// A group carries no object type or name, only the model and firmware of its controller.
    /// </summary>
    public interface IKMDObjectGroup : IKMDDeviceObjectChild
    {
    }

    public interface IKMDSystemGroupObject : IKMDObject
    {
        /// <summary>
        /// Compare KMDDeviceKnowledgeBase.SystemGroupPoints, which derives 8 or 16 points from a
        /// firmware revision string.
        /// </summary>
        int MaxPointCount { get; }
    }

    public interface IKMDAnnualScheduleObject : IKMDObject
    {
    }

    public interface IKMDAnnualScheduleObjectGroup : IKMDObjectGroup
    {
    }

    public interface IKMDArrayObject : IKMDObject
    {
    }

    public interface IKMDArrayObjectGroup : IKMDObjectGroup
    {
    }

    public interface IKMDInputObject : IKMDObject
    {
    }

    public interface IKMDInputObjectGroup : IKMDObjectGroup
    {
    }

    /// <summary>
    /// Interprotocol and net sensor objects have no matching group interface.
    /// </summary>
    public interface IKMDInterProtocolObject : IKMDObject
    {
    }

    public interface IKMDNetSensorObject : IKMDObject
    {
    }

    public interface IKMDOutputObject : IKMDObject
    {
    }

    public interface IKMDOutputObjectGroup : IKMDObjectGroup
    {
    }

    public interface IKMDPIDControllerObject : IKMDObject
    {
    }

    public interface IKMDPIDControllerObjectGroup : IKMDObjectGroup
    {
    }

    public interface IKMDProgramObject : IKMDObject
    {
    }

    public interface IKMDProgramObjectGroup : IKMDObjectGroup
    {
    }

    public interface IKMDRuntimeLogObject : IKMDObject
    {
    }

    public interface IKMDRuntimeLogObjectGroup : IKMDObjectGroup
    {
    }

    public interface IKMDSystemGroupObjectGroup : IKMDObjectGroup
    {
    }

    public interface IKMDTableObject : IKMDObject
    {
    }

    public interface IKMDTableObjectGroup : IKMDObjectGroup
    {
    }

    public interface IKMDTrendLogObject : IKMDObject
    {
    }

    public interface IKMDTrendLogObjectGroup : IKMDObjectGroup
    {
    }

    public interface IKMDVariableObject : IKMDObject
    {
    }

    public interface IKMDVariableObjectGroup : IKMDObjectGroup
    {
    }

    public interface IKMDWeeklyScheduleObject : IKMDObject
    {
    }

    public interface IKMDWeeklyScheduleObjectGroup : IKMDObjectGroup
    {
    }

}
