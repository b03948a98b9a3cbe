/*
 * Declares the interfaces through which the objects of a BACnet device are seen. IBACnetObject
 * joins a system object to a device child and adds identity, name and a timed read of all property
 * values. IBACnetDeviceObjectChild carries the device with its vendor, model and firmware, the
 * three values the knowledge base functions take. Each object kind has an empty interface derived
 * from IBACnetObject, and each group of objects has one derived from IBACnetObjectGroup. These add
 * no members, so code can tell kinds apart only by type tests.
 */
using System;
using System.Collections.Generic;
using NortaZo.TC.Globals;

namespace NortaZo.TC.BACGlobals
{
    /// <summary>
    /// A BACnet object as a device, a service or a stored file gives it.
    /// </summary>
    public interface IBACnetObject : IKMCSystemObject, IBACnetDeviceObjectChild
    {
        /// <summary>
        /// The identifier pairs type and instance. ObjectType and ObjectInstance give those parts
        /// on their own, and only ObjectInstance can be set.
        /// </summary>
        BACObjectIdentifier ObjectIdentifier { get; }

        BACstac_Object_Type ObjectType { get; }

        uint ObjectInstance { get; set; }

        string ObjectName { get; set; }

        /// <summary>
        /// Both results are out parameters, so every implementation must assign both on every path.
        /// The dictionary has the same shape as the one
        /// BACnetDeviceKnowledgeBase.GetAllPossibleObjectProperties builds.
        /// </summary>
        bool GetPropertyValues(int timeout, out Dictionary<ValueType, TORDAVEXPropertyEntry> propertyValues, out string errorMessage);
    }

    /// <summary>
    /// A device object is itself an IBACnetObject, so it is also a device child with a DeviceObject
    /// property of its own.
    /// </summary>
    public interface IBACnetDeviceObject : IBACnetObject
    {
        uint DeviceInstance { get; set; }

        bool PropertiesMatchFileData { get; }
    }

    /// <summary>
    /// An object or group that belongs to a device and knows the device's vendor, model and firmware.
    /// </summary>
    public interface IBACnetDeviceObjectChild
    {
        /// <summary>
        /// This is typed as the device interface, so a child can reach the device's DeviceInstance
        /// through it.
        /// </summary>
        IBACnetDeviceObject DeviceObject { get; }

        /// <summary>
        /// These three settable values are the arguments BACnetDeviceKnowledgeBase takes. A
        /// VendorID of 28 or 1020 makes its TORDAVEX answers apply.
        /// </summary>
        uint VendorID { get; set; }

        string ModelName { get; set; }

        string FirmwareRevision { get; set; }
    }

    /// <summary>
    /// Groups share only the device-child members. A group has no identifier, type or name of its
    /// own here.
    /// </summary>
    public interface IBACnetObjectGroup : IBACnetDeviceObjectChild
    {
    }

    /// <summary>
    /// Resolves the object names a Control-BASIC program uses.
    /// </summary>
    public interface IBacnetControlBasicNameResolver
    {
    }

    public interface IBACnetAccessCredentialObject : IBACnetObject
    {
    }

    public interface IBACnetAccessCredentialObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetAccessDoorObject : IBACnetObject
    {
    }

    public interface IBACnetAccessDoorObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetAccessPointObject : IBACnetObject
    {
    }

    public interface IBACnetAccessPointObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetAccessRightsObject : IBACnetObject
    {
    }

    public interface IBACnetAccessRightsObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetAccessUserObject : IBACnetObject
    {
    }

    public interface IBACnetAccessUserObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetAccessZoneObject : IBACnetObject
    {
    }

    public interface IBACnetAccessZoneObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetAccumulatorObject : IBACnetObject
    {
    }

    public interface IBACnetAnalogInputObject : IBACnetObject
    {
    }

    public interface IBACnetAnalogOutputObject : IBACnetObject
    {
    }

    public interface IBACnetAnalogValueObject : IBACnetObject
    {
    }

    public interface IBACnetAnalogValueObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetAveragingObject : IBACnetObject
    {
    }

    public interface IBACnetAveragingObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetBinaryInputObject : IBACnetObject
    {
    }

    public interface IBACnetBinaryOutputObject : IBACnetObject
    {
    }

    public interface IBACnetBinaryValueObject : IBACnetObject
    {
    }

    public interface IBACnetBinaryValueObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetBitStringValueObject : IBACnetObject
    {
    }

    public interface IBACnetBitStringValueObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetCBASICTableObject : IBACnetObject
    {
    }

    public interface IBACnetCalendarObject : IBACnetObject
    {
    }

    public interface IBACnetCalendarObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetCharacterStringValueObject : IBACnetObject
    {
    }

    public interface IBACnetCharacterStringValueObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetCommandObject : IBACnetObject
    {
    }

    public interface IBACnetCommandObjectsGroup : IBACnetObjectGroup
    {
    }

    /// <summary>
    /// This, IBACnetInputTableObject and IBACnetCBASICTableObject derive from IBACnetObject
    /// directly, not from IBACnetFileObject, so a type test for a file object does not match them.
    /// </summary>
    public interface IBACnetControlBASICFileObject : IBACnetObject
    {
    }

    public interface IBACnetCredentialDataInputObject : IBACnetObject
    {
    }

    public interface IBACnetCredentialDataInputObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetDatePatternValueObject : IBACnetObject
    {
    }

    public interface IBACnetDatePatternValueObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetDateTimePatternValueObject : IBACnetObject
    {
    }

    public interface IBACnetDateTimePatternValueObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetDateTimeValueObject : IBACnetObject
    {
    }

    public interface IBACnetDateTimeValueObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetDateValueObject : IBACnetObject
    {
    }

    public interface IBACnetDateValueObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetEventEnrollmentObject : IBACnetObject
    {
    }

    public interface IBACnetEventEnrollmentObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetEventLogObject : IBACnetObject
    {
    }

    public interface IBACnetEventLogObjectsGroup : IBACnetObjectGroup
    {
    }

    /// <summary>
    /// File objects of TORDAVEX devices are told apart by instance through the knowledge base
    /// checks (13, 101 to 120, 121 to 125, 126 to 130), not by this interface.
    /// </summary>
    public interface IBACnetFileObject : IBACnetObject
    {
    }

    public interface IBACnetFileObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetGlobalGroupObject : IBACnetObject
    {
    }

    public interface IBACnetGlobalGroupObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetGroupObject : IBACnetObject
    {
    }

    public interface IBACnetGroupObjectsGroup : IBACnetObjectGroup
    {
    }

    /// <summary>
    /// There is one input group for several kinds. Analog, binary and multistate input objects have
    /// no group interface of their own.
    /// </summary>
    public interface IBACnetInputObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetInputTableObject : IBACnetObject
    {
    }

    public interface IBACnetIntegerValueObject : IBACnetObject
    {
    }

    public interface IBACnetIntegerValueObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetLargeAnalogValueObject : IBACnetObject
    {
    }

    public interface IBACnetLargeAnalogValueObjectsGroup : IBACnetObjectGroup
    {
    }

    /// <summary>
    /// Life-safety point and zone objects have no group interfaces of their own; this is the only
    /// life-safety group.
    /// </summary>
    public interface IBACnetLifeSafetyObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetLifeSafetyPointObject : IBACnetObject
    {
    }

    public interface IBACnetLifeSafetyZoneObject : IBACnetObject
    {
    }

    public interface IBACnetLightingOutputObject : IBACnetObject
    {
    }

    public interface IBACnetLightingOutputObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetLoadControlObject : IBACnetObject
    {
    }

    public interface IBACnetLoadControlObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetLoopObject : IBACnetObject
    {
    }

    public interface IBACnetLoopObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetMultistateInputObject : IBACnetObject
    {
    }

    public interface IBACnetMultistateOutputObject : IBACnetObject
    {
    }

    public interface IBACnetMultistateValueObject : IBACnetObject
    {
    }

    public interface IBACnetMultistateValueObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetNetSensorObject : IBACnetObject
    {
    }

    public interface IBACnetNotificationClassObject : IBACnetObject
    {
    }

    public interface IBACnetNotificationForwarderObject : IBACnetObject
    {
    }

    /// <summary>
    /// Notification class and notification forwarder objects have no group interfaces of their own;
    /// this is the only notification group.
    /// </summary>
    public interface IBACnetNotificationObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetOctetStringValueObject : IBACnetObject
    {
    }

    public interface IBACnetOctetStringValueObjectsGroup : IBACnetObjectGroup
    {
    }

    /// <summary>
    /// Analog, binary and multistate output objects have no group interface of their own; this is
    /// the only output group.
    /// </summary>
    public interface IBACnetOutputObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetPositiveIntegerValueObject : IBACnetObject
    {
    }

    public interface IBACnetPositiveIntegerValueObjectsGroup : IBACnetObjectGroup
    {
    }

    /// <summary>
    /// On TORDAVEX devices a program's code sits in file 100 plus the program instance;
    /// GetProgramsCBFileInstance gives that number.
    /// </summary>
    public interface IBACnetProgramObject : IBACnetObject
    {
    }

    public interface IBACnetProgramObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetProprietaryObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetProprietaryTORDAVEXObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetPulseConverterObject : IBACnetObject
    {
    }

    /// <summary>
    /// Schedule limits come from BACnetDeviceKnowledgeBase and are the same for any device: 6
    /// weekly time-value pairs, 4 exception schedules and 4 object references.
    /// </summary>
    public interface IBACnetScheduleObject : IBACnetObject
    {
    }

    public interface IBACnetScheduleObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetStructuredViewObject : IBACnetObject
    {
    }

    public interface IBACnetTimePatternValueObject : IBACnetObject
    {
    }

    public interface IBACnetTimePatternValueObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetTimeValueObject : IBACnetObject
    {
    }

    public interface IBACnetTimeValueObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetTrendLogMultipleObject : IBACnetObject
    {
    }

    public interface IBACnetTrendLogMultipleObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBACnetTrendObject : IBACnetObject
    {
    }

    public interface IBACnetTrendObjectsGroup : IBACnetObjectGroup
    {
    }

    /// <summary>
    /// From here on the names are spelled Bacnet rather than BACnet. Type names are case-sensitive,
    /// so code that looks these interfaces up by name must match exactly.
    /// </summary>
    public interface IBacnetAlertEnrollmentObject : IBACnetObject
    {
    }

    public interface IBacnetAlertEnrollmentObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBacnetBinaryLightingOutputObject : IBACnetObject
    {
    }

    public interface IBacnetBinaryLightingOutputObjectsGroup : IBACnetObjectGroup
    {
    }

    public interface IBacnetChannelObject : IBACnetObject
    {
    }

    public interface IBacnetChannelObjectsGroup : IBACnetObjectGroup
    {
    }

    /// <summary>
    /// This net sensor kind has no group interface.
    /// </summary>
    public interface IBacnetConquestNetSensorObject : IBACnetObject
    {
    }

    public interface IBacnetEnOceanGatewayObject : IBACnetObject
    {
    }

    /// <summary>
    /// Of the vendors, only 28 and 1020 answer true to
    /// BACnetDeviceKnowledgeBase.SupportsEnoceanCalibration.
    /// </summary>
    public interface IBacnetEnOceanSensorObject : IBACnetObject
    {
    }

    public interface IBacnetEnOceanSensorObjectsGroup : IBACnetObjectGroup
    {
    }

    /// <summary>
    /// The net sensor group uses the Bacnet spelling while IBACnetNetSensorObject uses BACnet, so
    /// name-based pairing of object and group fails on case.
    /// </summary>
    public interface IBacnetNetSensorObjectsGroup : IBACnetObjectGroup
    {
    }

}
