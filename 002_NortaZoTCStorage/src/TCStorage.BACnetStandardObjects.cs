/*
 * Nested classes inside TCStorage stand in for the standard BACnet object types of a stored
 * device. Most constructors pass a fixed BACstac_Object_Type constant, along with the instance
 * number, the owning device object and the device's property rows, to the TCStorageBACnetObject
 * base, which holds that shared state. The two table classes derive from TCStorageBACnetFileObject
 * instead. Some classes override IsInput or IsOutput, or return fixed capacity values. Others ask
 * BACnetDeviceKnowledgeBase for per-model answers, keyed by the VendorID, ModelName and
 * FirmwareRevision inherited from the base. The program class meets IKMCControlBASICProgram with
 * fixed answers, so its run, halt and unload requests do nothing and report false.
 */
using System;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Binary;

using NortaZo.TC.CodeCompiler;
using NortaZo.TC.Globals;
using NortaZo.TC.KMDGlobals;
using NortaZo.TC.BACGlobals;
using NortaZo.TC.BACnetSchedulePeriod;

namespace NortaZo.TC.Storage
{
    public partial class TCStorage
    {
        #region Local Class Definitions

        // Setup Device/Object Classes to make implementation easier
        #region Input/Output Classes

        protected partial class TCStorageBACnetInputTableObject : TCStorageBACnetFileObject, IBACnetInputTableObject
        {
            /// <summary>
            /// The defaults are looked up again on every read, keyed by vendor, model, firmware and
            /// this object's own instance number. Two input tables on the same device model can
            /// therefore get different arrays, and nothing is kept between reads.
            /// </summary>
            public double[] DefaultValues 
            {
                get { return BACnetDeviceKnowledgeBase.GetDefaultTableValues(VendorID, ModelName, FirmwareRevision, ObjectInstance); }
            }
        }

        /// <summary>
        /// A CBASIC table is stored as a file object. Its constructor forwards only the instance,
        /// the device and the property rows, with no object-type constant, so whatever type the
        /// file-object base assigns is the one this class carries.
        /// </summary>
        protected class TCStorageBACnetCBASICTableObject : TCStorageBACnetFileObject, IBACnetCBASICTableObject
        {
            public TCStorageBACnetCBASICTableObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(objectInstance, deviceObject, propertyRows) { }
        }

        /// <summary>
        /// An analog value adds nothing to the base. Its type comes only from the constant passed
        /// below, and it keeps the base's IsInput and IsOutput answers because it overrides
        /// neither.
        /// </summary>
        protected class TCStorageBACnetAnalogValueObject : TCStorageBACnetObject, IBACnetAnalogValueObject
        {
            public TCStorageBACnetAnalogValueObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_ANALOG_VALUE, objectInstance, deviceObject, propertyRows) { }
        }

        protected class TCStorageBACnetAnalogOutputObject : TCStorageBACnetObject, IBACnetAnalogOutputObject
        {
            public TCStorageBACnetAnalogOutputObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_ANALOG_OUTPUT, objectInstance, deviceObject, propertyRows) { }
            /// <summary>
            /// A new empty array is built on each read. Callers never get null and can change the
            /// result without affecting later reads.
            /// </summary>
            public string[] DeviceTypes
            {
                get
                {
                    return new string[0];
                }
            }

            /// <summary>
            /// This is the only class here that reports itself as an output. Code that sorts stored
            /// objects by direction through the base IsOutput property places analog outputs on
            /// that side.
            /// </summary>
            public override bool IsOutput
            {
                get { return true; }
            }
        }

        protected class TCStorageBACnetAveragingObject : TCStorageBACnetObject, IBACnetAveragingObject
        {
            public TCStorageBACnetAveragingObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_AVERAGING, objectInstance, deviceObject, propertyRows) { }
        }

        /// <summary>
        /// A calendar adds one capacity value to the base and reads nothing from the knowledge
        /// base.
        /// </summary>
        protected class TCStorageBACnetCalendarObject : TCStorageBACnetObject, IBACnetCalendarObject
        {
            public TCStorageBACnetCalendarObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_CALENDAR, objectInstance, deviceObject, propertyRows) { }

            /// <summary>
            /// Returns the largest uint rather than a per-model limit. A count check such as
            /// entries &lt;= MaxCalendarEntries therefore passes for any count a uint can hold.
            /// </summary>
            public uint MaxCalendarEntries
            {
                get
                {
                    return UInt32.MaxValue;
                }
            }
        }

        protected class TCStorageBACnetCharacterStringValueObject : TCStorageBACnetObject, IBACnetCharacterStringValueObject
        {
            public TCStorageBACnetCharacterStringValueObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_CHARACTERSTRING_VALUE, objectInstance, deviceObject, propertyRows) { }
        }

        /// <summary>
        /// The classes from here to the end of this region differ only in the type constant given
        /// to the base. Each one fixes the BACnet object type that the base reports for it.
        /// </summary>
        protected class TCStorageBACnetCommandObject : TCStorageBACnetObject, IBACnetCommandObject
        {
            public TCStorageBACnetCommandObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_COMMAND, objectInstance, deviceObject, propertyRows) { }
        }

        protected class TCStorageBACnetCredentialDataInputObject : TCStorageBACnetObject, IBACnetCredentialDataInputObject
        {
            public TCStorageBACnetCredentialDataInputObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_CREDENTIAL_DATA_INPUT, objectInstance, deviceObject, propertyRows) { }
        }

        protected class TCStorageBACnetDatePatternValueObject : TCStorageBACnetObject, IBACnetDatePatternValueObject
        {
            public TCStorageBACnetDatePatternValueObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_DATEPATTERN_VALUE, objectInstance, deviceObject, propertyRows) { }
        }

        protected class TCStorageBACnetDateValueObject : TCStorageBACnetObject, IBACnetDateValueObject
        {
            public TCStorageBACnetDateValueObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_DATE_VALUE, objectInstance, deviceObject, propertyRows) { }
        }

        protected class TCStorageBACnetDateTimePatternValueObject : TCStorageBACnetObject, IBACnetDateTimePatternValueObject
        {
            public TCStorageBACnetDateTimePatternValueObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_DATETIMEPATTERN_VALUE, objectInstance, deviceObject, propertyRows) { }
        }

        protected class TCStorageBACnetDateTimeValueObject : TCStorageBACnetObject, IBACnetDateTimeValueObject
        {
            public TCStorageBACnetDateTimeValueObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_DATETIME_VALUE, objectInstance, deviceObject, propertyRows) { }
        }

        /// <summary>
        /// An event enrollment object, like the others in this group, takes its property values
        /// from the supplied property rows through the base and declares no members of its own.
        /// </summary>
        protected class TCStorageBACnetEventEnrollmentObject : TCStorageBACnetObject, IBACnetEventEnrollmentObject
        {
            public TCStorageBACnetEventEnrollmentObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_EVENT_ENROLLMENT, objectInstance, deviceObject, propertyRows) { }

        }

        protected class TCStorageBACnetGlobalGroupObject : TCStorageBACnetObject, IBACnetGlobalGroupObject
        {
            public TCStorageBACnetGlobalGroupObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_GLOBAL_GROUP, objectInstance, deviceObject, propertyRows) { }
        }

        protected class TCStorageBACnetGroupObject : TCStorageBACnetObject, IBACnetGroupObject
        {
            public TCStorageBACnetGroupObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_GROUP, objectInstance, deviceObject, propertyRows) { }
        }

        protected class TCStorageBACnetIntegerValueObject : TCStorageBACnetObject, IBACnetIntegerValueObject
        {
            public TCStorageBACnetIntegerValueObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_INTEGER_VALUE, objectInstance, deviceObject, propertyRows) { }
        }

        protected class TCStorageBACnetLargeAnalogValueObject : TCStorageBACnetObject, IBACnetLargeAnalogValueObject
        {
            public TCStorageBACnetLargeAnalogValueObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_LARGE_ANALOG_VALUE, objectInstance, deviceObject, propertyRows) { }
        }

        /// <summary>
        /// The accumulator is one of the input classes here that provide DeviceTypes, along with
        /// analog input. Binary input and multistate input override IsInput without it.
        /// </summary>
        protected class TCStorageBACnetAccumulatorObject : TCStorageBACnetObject, IBACnetAccumulatorObject
        {
            public TCStorageBACnetAccumulatorObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_ACCUMULATOR, objectInstance, deviceObject, propertyRows) { }
            /// <summary>
            /// Same pattern as the analog output: a fresh empty array on each read, never null.
            /// </summary>
            public string[] DeviceTypes
            {
                get
                {
                    return new string[0];
                }
            }
            /// <summary>
            /// An accumulator counts as an input, so it is grouped with analog, binary and
            /// multistate inputs wherever the base IsInput is tested.
            /// </summary>
            public override bool IsInput
            {
                get { return true; }
            }
        }

        /// <summary>
        /// Analog input pairs an empty DeviceTypes list with an IsInput override, the same as the
        /// accumulator.
        /// </summary>
        protected class TCStorageBACnetAnalogInputObject : TCStorageBACnetObject, IBACnetAnalogInputObject
        {
            public TCStorageBACnetAnalogInputObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_ANALOG_INPUT, objectInstance, deviceObject, propertyRows) { }
            /// <summary>
            /// Returns a new zero-length array on every call, so callers that iterate over it do
            /// nothing.
            /// </summary>
            public string[] DeviceTypes
            {
                get
                {
                    return new string[0];
                }
            }

            /// <summary>
            /// Marks analog inputs as inputs. The base decides the answer for types that do not
            /// override this.
            /// </summary>
            public override bool IsInput
            {
                get { return true; }
            }
        }

        /// <summary>
        /// A binary input sets only its direction and type and carries no DeviceTypes list.
        /// </summary>
        protected class TCStorageBACnetBinaryInputObject : TCStorageBACnetObject, IBACnetBinaryInputObject
        {
            public TCStorageBACnetBinaryInputObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_BINARY_INPUT, objectInstance, deviceObject, propertyRows) { }

            /// <summary>
            /// Binary inputs report IsInput as true, like the other input classes above.
            /// </summary>
            public override bool IsInput
            {
                get { return true; }
            }
        }

        /// <summary>
        /// A multistate input follows the same pattern as the binary input: a type constant plus an
        /// IsInput override.
        /// </summary>
        protected class TCStorageBACnetMultistateInputObject : TCStorageBACnetObject, IBACnetMultistateInputObject
        {
            public TCStorageBACnetMultistateInputObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_MULTI_STATE_INPUT, objectInstance, deviceObject, propertyRows) { }

            /// <summary>
            /// Reports true so that multistate inputs join the other inputs in any direction-based
            /// grouping.
            /// </summary>
            public override bool IsInput
            {
                get { return true; }
            }
        }

        #endregion

        #region Schedule/Time/Trending Classes

        /// <summary>
        /// Life safety point and the classes below it in this region forward only their type
        /// constant, except Program and Schedule, which add members.
        /// </summary>
        protected class TCStorageBACnetLifeSafetyPointObject : TCStorageBACnetObject, IBACnetLifeSafetyPointObject
        {
            public TCStorageBACnetLifeSafetyPointObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_LIFE_SAFETY_POINT, objectInstance, deviceObject, propertyRows) { }
        }

        protected class TCStorageBACnetLifeSafetyZoneObject : TCStorageBACnetObject, IBACnetLifeSafetyZoneObject
        {
            public TCStorageBACnetLifeSafetyZoneObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_LIFE_SAFETY_ZONE, objectInstance, deviceObject, propertyRows) { }
        }

        /// <summary>
        /// The constructor body holds only an empty statement and does nothing beyond the base
        /// call.
        /// </summary>
        protected class TCStorageBACnetLightingOutputObject : TCStorageBACnetObject, IBACnetLightingOutputObject
        {
            public TCStorageBACnetLightingOutputObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_LIGHTING_OUTPUT, objectInstance, deviceObject, propertyRows) { ; }
        }

        protected class TCStorageBACnetLoadControlObject : TCStorageBACnetObject, IBACnetLoadControlObject
        { 
            public TCStorageBACnetLoadControlObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_LOAD_CONTROL, objectInstance, deviceObject, propertyRows) { }
        }

        /// <summary>
        /// A loop object forwards its type constant and inherits everything else from the base.
        /// </summary>
        protected class TCStorageBACnetLoopObject : TCStorageBACnetObject, IBACnetLoopObject
        {
            public TCStorageBACnetLoopObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_LOOP, objectInstance, deviceObject, propertyRows) { }
        }

        protected class TCStorageBACnetNotificationClassObject : TCStorageBACnetObject, IBACnetNotificationClassObject
        {
            public TCStorageBACnetNotificationClassObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_NOTIFICATION_CLASS, objectInstance, deviceObject, propertyRows) { }
        }

        protected class TCStorageBACnetNotificationForwarderObject : TCStorageBACnetObject, IBACnetNotificationForwarderObject
        {
            public TCStorageBACnetNotificationForwarderObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_NOTIFICATION_FORWARDER, objectInstance, deviceObject, propertyRows) { }
        }

        protected class TCStorageBACnetOctetStringValueObject : TCStorageBACnetObject, IBACnetOctetStringValueObject
        {
            public TCStorageBACnetOctetStringValueObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_OCTETSTRING_VALUE, objectInstance, deviceObject, propertyRows) { }
        }

        protected class TCStorageBACnetPositiveIntegerValueObject : TCStorageBACnetObject, IBACnetPositiveIntegerValueObject
        {
            public TCStorageBACnetPositiveIntegerValueObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_POSITIVE_INTEGER_VALUE, objectInstance, deviceObject, propertyRows) { }
        }

        /// <summary>
        /// A program object also takes on the Control Basic program interface. The members in the
        /// region below give fixed answers, except Model, FirmwareVersion and IsCBProgram, which
        /// read the device's stored identity.
        /// </summary>
        protected class TCStorageBACnetProgramObject : TCStorageBACnetObject, IBACnetProgramObject, IKMCControlBASICProgram
        {
            public TCStorageBACnetProgramObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_PROGRAM, objectInstance, deviceObject, propertyRows) { }

            #region IKMCControlBASICProgram Members

            /// <summary>
            /// No program is started. The false result tells the caller that the run request did
            /// not happen.
            /// </summary>
            public bool Run()
            {
                return false;
            }

            /// <summary>
            /// Halting is not carried out either; the method always returns false without touching
            /// any state.
            /// </summary>
            public bool Halt()
            {
                return false;
            }

            /// <summary>
            /// Unload reports false and leaves the object and its property rows unchanged.
            /// </summary>
            public bool Unload()
            {
                return false;
            }

            /// <summary>
            /// Left empty, so calling it opens nothing and does not raise ShowBlockEditor.
            /// </summary>
            public void OpenBlockEditor()
            {

            }

            /// <summary>
            /// Exposes the base ModelName under the interface's name, so the two always match.
            /// </summary>
            public string Model
            {
                get { return ModelName; }
            }

            /// <summary>
            /// Maps the interface's firmware version to the base FirmwareRevision, which is one of
            /// the knowledge-base lookup keys.
            /// </summary>
            public string FirmwareVersion
            {
                get { return FirmwareRevision; }
            }

            /// <summary>
            /// The knowledge base returns a file instance for this program. Any value other than
            /// UInt32.MaxValue counts as a linked CBASIC file. For example, a lookup that yields 5
            /// makes this true, and one that yields UInt32.MaxValue makes it false.
            /// </summary>
            public bool IsCBProgram
            {
                get { return BACnetDeviceKnowledgeBase.GetProgramsCBFileInstance(VendorID, ModelName, FirmwareRevision, ObjectInstance) != UInt32.MaxValue; }
            }

            /// <summary>
            /// No object-names file is offered. Callers receive an empty string rather than null,
            /// so string methods on the result do not throw.
            /// </summary>
            public string ObjectNamesFilePath
            {
                get { return ""; }
            }

            /// <summary>
            /// Declared to satisfy the interface. Nothing in this class raises it, so handlers
            /// attached here are never called.
            /// </summary>
            public event EventHandler ShowBlockEditor;

            /// <summary>
            /// Always null, so any caller that resolves names through this property has to check
            /// for null first.
            /// </summary>
            public IBacnetControlBasicNameResolver NameResolver
            {
                get { return null; }
            }

            #endregion
        }

        protected class TCStorageBACnetPulseConverterObject : TCStorageBACnetObject, IBACnetPulseConverterObject
        {
            public TCStorageBACnetPulseConverterObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_PULSE_CONVERTER, objectInstance, deviceObject, propertyRows) { }
        }

        /// <summary>
        /// A schedule's capacity limits come from the knowledge base. Each one is keyed by vendor,
        /// model and firmware only, not by instance, so every schedule on devices with the same
        /// model and firmware reports the same limits.
        /// </summary>
        protected class TCStorageBACnetScheduleObject : TCStorageBACnetObject, IBACnetScheduleObject
        {
            public TCStorageBACnetScheduleObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_SCHEDULE, objectInstance, deviceObject, propertyRows) { }

            /// <summary>
            /// This limit and the three below are fetched fresh on every read, so a change in what
            /// the knowledge base returns shows up on the next read.
            /// </summary>
            public uint MaxWeeklyScheduleTimeValuePairs
            {
                get { return BACnetDeviceKnowledgeBase.GetMaxWeeklyScheduleTimeValuePairs(VendorID, ModelName, FirmwareRevision); }
            }

            /// <summary>
            /// The number of exception-schedule entries for this device model and firmware.
            /// </summary>
            public uint ExceptionScheduleCount
            {
                get { return BACnetDeviceKnowledgeBase.GetExceptionScheduleCount(VendorID, ModelName, FirmwareRevision); }
            }

            /// <summary>
            /// The per-entry limit on time-value pairs in the exception schedule. It is read
            /// separately from the weekly limit above, so the two can differ.
            /// </summary>
            public uint MaxExceptionScheduleTimeValuePairs
            {
                get { return BACnetDeviceKnowledgeBase.GetMaxExceptionScheduleTimeValuePairs(VendorID, ModelName, FirmwareRevision); }
            }

            /// <summary>
            /// The maximum length of the object reference list a schedule on this model and
            /// firmware can hold.
            /// </summary>
            public uint MaxScheduleObjectReferenceList
            {
                get { return BACnetDeviceKnowledgeBase.GetMaxScheduleObjectReferenceList(VendorID, ModelName, FirmwareRevision); }
            }
        }

        /// <summary>
        /// A structured view forwards only its type constant and has no members of its own.
        /// </summary>
        protected class TCStorageBACnetStructuredViewObject : TCStorageBACnetObject, IBACnetStructuredViewObject
        {
            public TCStorageBACnetStructuredViewObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_STRUCTURED_VIEW, objectInstance, deviceObject, propertyRows) { }
        }

        /// <summary>
        /// The time pattern value class is the last in this group. Like most of the others, it adds
        /// nothing beyond its fixed object type.
        /// </summary>
        protected class TCStorageBACnetTimePatternValueObject : TCStorageBACnetObject, IBACnetTimePatternValueObject
        {
            public TCStorageBACnetTimePatternValueObject(uint objectInstance, IBACnetDeviceObject deviceObject, BACnetDeviceDS.ObjectPropertyRow[] propertyRows)
                : base(BACstac_Object_Type.OBJECT_TIMEPATTERN_VALUE, objectInstance, deviceObject, propertyRows) { }
        }

        #endregion
        #endregion
    }
}
