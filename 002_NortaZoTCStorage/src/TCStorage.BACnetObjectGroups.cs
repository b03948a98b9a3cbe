/*
 * Wraps arrays of BACnet objects in small per-category group classes. Each class derives from
 * TCStorageBACnetObjectGroup and implements one group interface, so callers can reach a category
 * through that interface. Every constructor hands its array unchanged to the base constructor and
 * does nothing else. The groups with extra members expose list properties that walk m_objectList
 * anew on each read. The event enrollment, loop and schedule groups cast every element to one
 * type, while the input and output groups test each element's ObjectType and keep only the
 * matching kind. The input and output groups also override IsInputGroup or IsOutputGroup to return
 * true.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using NortaZo.TC.Globals;
using NortaZo.TC.CodeCompiler;
using NortaZo.TC.BACGlobals;
using NortaZo.TC.KMDGlobals;
using NortaZo.TC.BACnetSchedulePeriod;


namespace NortaZo.TC.Storage
{
    public partial class TCStorage
    {
        #region Aggregate Objects

        /// <summary>
        /// Alert enrollment group with no members of its own, so all of its behaviour comes from
        /// TCStorageBACnetObjectGroup.
        /// </summary>
        protected class TCStorageBACnetAlertEnrollmentObjectsGroup
            :
                TCStorageBACnetObjectGroup,
                IBacnetAlertEnrollmentObjectsGroup
        {
            /// <summary>
            /// Passes objectList to the base constructor as is; this class does no null or empty
            /// check of its own, so handling of those cases rests with the base class.
            /// </summary>
            public
            TCStorageBACnetAlertEnrollmentObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }
        }

        /// <summary>
        /// Averaging group that only pairs the shared base behaviour with
        /// IBACnetAveragingObjectsGroup.
        /// </summary>
        protected class TCStorageBACnetAveragingObjectsGroup
            :
                TCStorageBACnetObjectGroup,
                IBACnetAveragingObjectsGroup
        {
            /// <summary>
            /// Forwards objectList to the base constructor without copying or inspecting it here.
            /// </summary>
            public
            TCStorageBACnetAveragingObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }
        }

        /// <summary>
        /// Binary lighting output group that adds nothing beyond the base class and its interface.
        /// </summary>
        protected class TCStorageBACnetBinaryLightingOutputObjectsGroup
            :
                TCStorageBACnetObjectGroup,
                IBacnetBinaryLightingOutputObjectsGroup
        {
            public
            TCStorageBACnetBinaryLightingOutputObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }
        }

        /// <summary>
        /// Bit string value group that relies entirely on the base class.
        /// </summary>
        protected class TCStorageBACnetBitStringValueObjectsGroup
            :
                TCStorageBACnetObjectGroup,
                IBACnetBitStringValueObjectsGroup
        {
            public
            TCStorageBACnetBitStringValueObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }
        }

        /// <summary>
        /// Calendar group that contributes only its interface; list handling stays in the base
        /// class.
        /// </summary>
        protected class TCStorageBACnetCalendarObjectsGroup
            :
                TCStorageBACnetObjectGroup,
                IBACnetCalendarObjectsGroup
        {
            public
            TCStorageBACnetCalendarObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }
        }

        /// <summary>
        /// Channel group with no overrides or extra members.
        /// </summary>
        protected class TCStorageBACnetChannelObjectsGroup
            :
                TCStorageBACnetObjectGroup,
                IBacnetChannelObjectsGroup
        {
            public
            TCStorageBACnetChannelObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }
        }

        /// <summary>
        /// Character string value group that adds no members to the base class.
        /// </summary>
        protected class TCStorageBACnetCharacterStringValueObjectsGroup
            :
                TCStorageBACnetObjectGroup,
                IBACnetCharacterStringValueObjectsGroup
        {
            public
            TCStorageBACnetCharacterStringValueObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }
        }

        /// <summary>
        /// Command group that exists to expose the base behaviour through
        /// IBACnetCommandObjectsGroup.
        /// </summary>
        protected class TCStorageBACnetCommandObjectsGroup
        :
            TCStorageBACnetObjectGroup,
            IBACnetCommandObjectsGroup
        {
            public
            TCStorageBACnetCommandObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }
        }

        /// <summary>
        /// Credential data input group that adds no state or members.
        /// </summary>
        protected class TCStorageBACnetCredentialDataInputObjectsGroup
        :
            TCStorageBACnetObjectGroup,
            IBACnetCredentialDataInputObjectsGroup
        {
            public
            TCStorageBACnetCredentialDataInputObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }
        }

        /// <summary>
        /// Date pattern value group built only from the base class and its interface.
        /// </summary>
        protected class TCStorageBACnetDatePatternValueObjectsGroup
        :
            TCStorageBACnetObjectGroup,
            IBACnetDatePatternValueObjectsGroup
        {
            public
            TCStorageBACnetDatePatternValueObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }
        }

        /// <summary>
        /// Date value group with no members beyond its constructor.
        /// </summary>
        protected class TCStorageBACnetDateValueObjectsGroup
        :
            TCStorageBACnetObjectGroup,
            IBACnetDateValueObjectsGroup
        {
            public
            TCStorageBACnetDateValueObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }
        }

        /// <summary>
        /// Date-time pattern value group that relies on the base class for everything.
        /// </summary>
        protected class TCStorageBACnetDateTimePatternValueObjectsGroup
        :
            TCStorageBACnetObjectGroup,
            IBACnetDateTimePatternValueObjectsGroup
        {
            public
            TCStorageBACnetDateTimePatternValueObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }
        }

        /// <summary>
        /// Date-time value group that only adds its interface.
        /// </summary>
        protected class TCStorageBACnetDateTimeValueObjectsGroup
        :
            TCStorageBACnetObjectGroup,
            IBACnetDateTimeValueObjectsGroup
        {
            public
            TCStorageBACnetDateTimeValueObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }
        }

        /// <summary>
        /// Event enrollment group that adds an EventEnrollments list view over m_objectList.
        /// </summary>
        protected class TCStorageBACnetEventEnrollmentObjectsGroup
        :
            TCStorageBACnetObjectGroup,
            IBACnetEventEnrollmentObjectsGroup
        {
            /// <summary>
            /// Forwards objectList to the base constructor; EventEnrollments later reads the
            /// elements through m_objectList.
            /// </summary>
            public
            TCStorageBACnetEventEnrollmentObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }

            /// <summary>
            /// Builds a new list on every read, so adding to or removing from the returned list
            /// leaves the group unchanged, and repeated reads cost a full pass each time.
            /// </summary>
            public virtual
            List<IBACnetEventEnrollmentObject>
            EventEnrollments
            {
                get
                {
                    List<IBACnetEventEnrollmentObject>  eventEnrollments;

                    IBACnetEventEnrollmentObject    eventEnrollment;

                    eventEnrollments = new List<IBACnetEventEnrollmentObject>( );

                    // Every element is cast with no type test. One element that does not implement
                    // IBACnetEventEnrollmentObject throws InvalidCastException, and the caller
                    // gets no list at all. A null element casts to null and is added as a null
                    // entry.
                    foreach ( IKMCSystemObject iObject in m_objectList )
                    {
                        eventEnrollment = (IBACnetEventEnrollmentObject)iObject;

                        eventEnrollments.Add( eventEnrollment );
                    }

                    // Order matches m_objectList; three enrollments in the array give three
                    // entries in the same order, and an empty array gives an empty list.
                    return eventEnrollments;
                }
            }
        }

        /// <summary>
        /// File group that adds no members to the base class.
        /// </summary>
        protected class TCStorageBACnetFileObjectsGroup
        :
            TCStorageBACnetObjectGroup,
            IBACnetFileObjectsGroup
        {
            public
            TCStorageBACnetFileObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }
        }

        /// <summary>
        /// Global group group that contributes only its interface.
        /// </summary>
        protected class TCStorageBACnetGlobalGroupObjectsGroup
            :
                TCStorageBACnetObjectGroup,
                IBACnetGlobalGroupObjectsGroup
        {
            public
            TCStorageBACnetGlobalGroupObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }
        }        

        /// <summary>
        /// Group object group with no members beyond the constructor.
        /// </summary>
        protected class TCStorageBACnetGroupObjectsGroup
            :
                TCStorageBACnetObjectGroup,
                IBACnetGroupObjectsGroup
        {
            public
            TCStorageBACnetGroupObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }
        }

        /// <summary>
        /// Integer value group that relies entirely on the base class.
        /// </summary>
        protected class TCStorageBACnetIntegerValueObjectsGroup
        :
            TCStorageBACnetObjectGroup,
            IBACnetIntegerValueObjectsGroup
        {
            public
            TCStorageBACnetIntegerValueObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }
        }

        /// <summary>
        /// Large analog value group that adds nothing beyond its interface.
        /// </summary>
        protected class TCStorageBACnetLargeAnalogValueObjectsGroup
            :
                TCStorageBACnetObjectGroup,
                IBACnetLargeAnalogValueObjectsGroup
        {
            public
            TCStorageBACnetLargeAnalogValueObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }
        }

        /// <summary>
        /// Input group whose elements may be of mixed kinds. Each typed property picks out one kind
        /// by ObjectType, and IsInputGroup marks the group as holding inputs.
        /// </summary>
        protected class TCStorageBACnetInputObjectsGroup
            :
                TCStorageBACnetObjectGroup,
                IBACnetInputObjectsGroup
        {
            /// <summary>
            /// Forwards objectList to the base constructor. The typed properties below filter the
            /// elements at read time, not here.
            /// </summary>
            public
            TCStorageBACnetInputObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }

            /// <summary>
            /// Gathers only the accumulators from m_objectList into a new list on each read.
            /// Elements of other kinds are skipped, not rejected.
            /// </summary>
            public virtual
            List<IBACnetAccumulatorObject>
            Accumulators
            {
                get
                {
                    List<IBACnetAccumulatorObject>  accumulators;

                    IBACnetObject    iBACnetObject;

                    accumulators = new List<IBACnetAccumulatorObject>( );

                    // Each element must cast to IBACnetObject before its type is tested. A
                    // non-IBACnetObject element throws InvalidCastException even when accumulators
                    // are present. A null element passes the cast but throws
                    // NullReferenceException when ObjectType is read.
                    foreach ( IKMCSystemObject iObject in m_objectList )
                    {
                        iBACnetObject = (IBACnetObject)iObject;

                        if ( iBACnetObject.ObjectType == BACstac_Object_Type.Accumulator )
                        {
                            // The as cast returns null instead of throwing, so an element typed
                            // Accumulator that does not implement IBACnetAccumulatorObject is
                            // added as a null entry.
                            accumulators.Add( iBACnetObject as IBACnetAccumulatorObject );
                        }
                    }

                    return accumulators;
                }
            }

            /// <summary>
            /// Same filtering as Accumulators but keyed on AnalogInput. For an array holding an
            /// analog input, a binary input and a second analog input, this returns the two analog
            /// inputs in their array order.
            /// </summary>
            public virtual
            List<IBACnetAnalogInputObject>
            AnalogInputs
            {
                get
                {
                    List<IBACnetAnalogInputObject>  analogInputs;

                    IBACnetObject    iBACnetObject;

                    analogInputs = new List<IBACnetAnalogInputObject>( );

                    // Walks the whole array on each read. With no analog inputs present the result
                    // is an empty list, not null.
                    foreach ( IKMCSystemObject iObject in m_objectList )
                    {
                        iBACnetObject = (IBACnetObject)iObject;

                        if ( iBACnetObject.ObjectType == BACstac_Object_Type.AnalogInput )
                        {
                            analogInputs.Add( iBACnetObject as IBACnetAnalogInputObject );
                        }
                    }

                    return analogInputs;
                }
            }            

            /// <summary>
            /// Keeps only elements whose ObjectType is BinaryInput; in the three-element example
            /// this returns the single binary input.
            /// </summary>
            public virtual
            List<IBACnetBinaryInputObject>
            BinaryInputs
            {
                get
                {
                    List<IBACnetBinaryInputObject>  binaryInputs;

                    IBACnetObject    iBACnetObject;

                    binaryInputs = new List<IBACnetBinaryInputObject>( );

                    // Same cast rules as the other input properties: a non-IBACnetObject element
                    // throws, and a null element throws once ObjectType is read.
                    foreach ( IKMCSystemObject iObject in m_objectList )
                    {
                        iBACnetObject = (IBACnetObject)iObject;

                        if ( iBACnetObject.ObjectType == BACstac_Object_Type.BinaryInput )
                        {
                            binaryInputs.Add( iBACnetObject as IBACnetBinaryInputObject );
                        }
                    }

                    return binaryInputs;
                }
            }            

            /// <summary>
            /// Keeps only elements whose ObjectType is MultiStateInput. The enum member is spelled
            /// with a capital S, while the property and interface names use Multistate.
            /// </summary>
            public virtual
            List<IBACnetMultistateInputObject>
            MultistateInputs
            {
                get
                {
                    List<IBACnetMultistateInputObject>  multistateInputs;

                    IBACnetObject    iBACnetObject;

                    multistateInputs = new List<IBACnetMultistateInputObject>( );

                    // The as cast below adds a null entry for a matching element that lacks
                    // IBACnetMultistateInputObject.
                    foreach ( IKMCSystemObject iObject in m_objectList )
                    {
                        iBACnetObject = (IBACnetObject)iObject;

                        if ( iBACnetObject.ObjectType == BACstac_Object_Type.MultiStateInput )
                        {
                            multistateInputs.Add( iBACnetObject as IBACnetMultistateInputObject );
                        }
                    }

                    return multistateInputs;
                }
            }            

            /// <summary>
            /// Reports true whatever m_objectList holds, including when it is empty. Callers can
            /// rely on the flag alone to treat this group as inputs.
            /// </summary>
            public
            override
            bool
            IsInputGroup
            {
                get
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Life safety group that adds no members.
        /// </summary>
        protected class TCStorageBACnetLifeSafetyObjectsGroup
        :
            TCStorageBACnetObjectGroup,
            IBACnetLifeSafetyObjectsGroup
        {
            public
            TCStorageBACnetLifeSafetyObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }
        }

        /// <summary>
        /// Lighting output group that relies entirely on the base class.
        /// </summary>
        protected class TCStorageBACnetLightingOutputObjectsGroup
        :
            TCStorageBACnetObjectGroup,
            IBACnetLightingOutputObjectsGroup
        {
            public
            TCStorageBACnetLightingOutputObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }
        }

        /// <summary>
        /// Load control group that contributes only its interface.
        /// </summary>
        protected class TCStorageBACnetLoadControlObjectsGroup
        :
            TCStorageBACnetObjectGroup,
            IBACnetLoadControlObjectsGroup
        {
            public
            TCStorageBACnetLoadControlObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }
        }

        /// <summary>
        /// Loop group that adds a Loops list view over m_objectList.
        /// </summary>
        protected class TCStorageBACnetLoopObjectsGroup
        :
            TCStorageBACnetObjectGroup,
            IBACnetLoopObjectsGroup
        {
            /// <summary>
            /// Forwards objectList to the base constructor; Loops reads the elements back through
            /// m_objectList.
            /// </summary>
            public
            TCStorageBACnetLoopObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }

            /// <summary>
            /// Builds a fresh list per read in array order. Changes to the returned list do not
            /// reach the group.
            /// </summary>
            public virtual
            List<IBACnetLoopObject>
            Loops
            {
                get
                {
                    List<IBACnetLoopObject>  loops;

                    IBACnetLoopObject    loop;

                    loops = new List<IBACnetLoopObject>( );

                    // No type test is made: any element that is not an IBACnetLoopObject throws
                    // InvalidCastException, and a null element is added as null.
                    foreach ( IKMCSystemObject iObject in m_objectList )
                    {
                        loop = (IBACnetLoopObject)iObject;

                        loops.Add( loop );
                    }

                    return loops;
                }
            }
        }

        /// <summary>
        /// Notification group that adds no members beyond the base class.
        /// </summary>
        protected class TCStorageBACnetNotificationObjectsGroup
        :
            TCStorageBACnetObjectGroup,
            IBACnetNotificationObjectsGroup
        {
            public
            TCStorageBACnetNotificationObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }
        }

        /// <summary>
        /// Notification forwarder group with no members of its own; it implements
        /// IBACnetNotificationObjectsGroup.
        /// </summary>
        protected class TCStorageBACnetNotificationForwarderObjectsGroup
        :
            TCStorageBACnetObjectGroup,
            IBACnetNotificationObjectsGroup
        {
            public
            TCStorageBACnetNotificationForwarderObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }
        }

        /// <summary>
        /// Octet string value group built from the base class alone.
        /// </summary>
        protected class TCStorageBACnetOctetStringValueObjectsGroup
        :
            TCStorageBACnetObjectGroup,
            IBACnetOctetStringValueObjectsGroup
        {
            public
            TCStorageBACnetOctetStringValueObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }
        }

        /// <summary>
        /// Positive integer value group that adds nothing beyond its interface.
        /// </summary>
        protected class TCStorageBACnetPositiveIntegerValueObjectsGroup
        :
            TCStorageBACnetObjectGroup,
            IBACnetPositiveIntegerValueObjectsGroup
        {
            public
            TCStorageBACnetPositiveIntegerValueObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }
        }

        /// <summary>
        /// Output group whose elements may be of mixed kinds. Each typed property picks out one
        /// kind by ObjectType, and IsOutputGroup marks the group as holding outputs.
        /// </summary>
        protected class TCStorageBACnetOutputObjectsGroup
            :
                TCStorageBACnetObjectGroup,
                IBACnetOutputObjectsGroup
        {
            /// <summary>
            /// Forwards objectList to the base constructor; filtering by type happens in the
            /// properties below.
            /// </summary>
            public
            TCStorageBACnetOutputObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }

            /// <summary>
            /// Keeps only elements whose ObjectType is AnalogOutput, in array order, in a new list
            /// per read. An array with one analog output and two binary outputs yields a list of
            /// one.
            /// </summary>
            public virtual
            List<IBACnetAnalogOutputObject>
            AnalogOutputs
            {
                get
                {
                    List<IBACnetAnalogOutputObject>  analogOutputs;

                    IBACnetObject    iBACnetObject;

                    analogOutputs = new List<IBACnetAnalogOutputObject>( );

                    // Each element must cast to IBACnetObject first, so a single element of
                    // another type throws before any filtering.
                    foreach ( IKMCSystemObject iObject in m_objectList )
                    {
                        iBACnetObject = (IBACnetObject)iObject;

                        if ( iBACnetObject.ObjectType == BACstac_Object_Type.AnalogOutput )
                        {
                            analogOutputs.Add( iBACnetObject as IBACnetAnalogOutputObject );
                        }
                    }

                    return analogOutputs;
                }
            }            

            /// <summary>
            /// Same pattern keyed on BinaryOutput; in the one-analog, two-binary example this
            /// returns both binary outputs in their array order.
            /// </summary>
            public virtual
            List<IBACnetBinaryOutputObject>
            BinaryOutputs
            {
                get
                {
                    List<IBACnetBinaryOutputObject>  binaryOutputs;

                    IBACnetObject    iBACnetObject;

                    binaryOutputs = new List<IBACnetBinaryOutputObject>( );

                    foreach ( IKMCSystemObject iObject in m_objectList )
                    {
                        iBACnetObject = (IBACnetObject)iObject;

                        // The as cast adds a null entry for a matching element that does not
                        // implement IBACnetBinaryOutputObject.
                        if ( iBACnetObject.ObjectType == BACstac_Object_Type.BinaryOutput )
                        {
                            binaryOutputs.Add( iBACnetObject as IBACnetBinaryOutputObject );
                        }
                    }

                    return binaryOutputs;
                }
            }            

            /// <summary>
            /// Keeps only elements whose ObjectType is MultiStateOutput, spelled with a capital S
            /// in the enum.
            /// </summary>
            public virtual
            List<IBACnetMultistateOutputObject>
            MultistateOutputs
            {
                get
                {
                    List<IBACnetMultistateOutputObject>  multistateOutputs;

                    IBACnetObject    iBACnetObject;

                    multistateOutputs = new List<IBACnetMultistateOutputObject>( );

                    // A null element throws NullReferenceException when its ObjectType is read; an
                    // empty array yields an empty list.
                    foreach ( IKMCSystemObject iObject in m_objectList )
                    {
                        iBACnetObject = (IBACnetObject)iObject;

                        if ( iBACnetObject.ObjectType == BACstac_Object_Type.MultiStateOutput )
                        {
                            multistateOutputs.Add( iBACnetObject as IBACnetMultistateOutputObject );
                        }
                    }

                    return multistateOutputs;
                }
            }

            /// <summary>
            /// Reports true regardless of the contents of m_objectList, even when it holds no
            /// outputs.
            /// </summary>
            public
            override
            bool
            IsOutputGroup
            {
                get
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Program group that adds no members.
        /// </summary>
        protected class TCStorageBACnetProgramObjectsGroup
        :
            TCStorageBACnetObjectGroup,
            IBACnetProgramObjectsGroup
        {
            public
            TCStorageBACnetProgramObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }
        }

        /// <summary>
        /// Schedule group that adds a Schedules list view over m_objectList.
        /// </summary>
        protected class TCStorageBACnetScheduleObjectsGroup
            :
                TCStorageBACnetObjectGroup,
                IBACnetScheduleObjectsGroup
        {
            /// <summary>
            /// Forwards objectList to the base constructor; Schedules reads the elements back
            /// through m_objectList.
            /// </summary>
            public
            TCStorageBACnetScheduleObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }

            /// <summary>
            /// Returns a new list on every read, holding every element of m_objectList in order. A
            /// caller can add to it without touching the group.
            /// </summary>
            public virtual
            List<IBACnetScheduleObject>
            Schedules
            {
                get
                {
                    List<IBACnetScheduleObject>  schedules;

                    IBACnetScheduleObject    schedule;

                    schedules = new List<IBACnetScheduleObject>( );

                    // Every element is cast to IBACnetScheduleObject without a type test. A
                    // mismatched element throws InvalidCastException, and a null element is added
                    // as null.
                    foreach ( IKMCSystemObject iObject in m_objectList )
                    {
                        schedule = (IBACnetScheduleObject)iObject;

                        schedules.Add( schedule );
                    }

                    return schedules;
                }
            }
        }

        /// <summary>
        /// Structured view group with no members of its own; it implements
        /// IBACnetLoadControlObjectsGroup.
        /// </summary>
        protected class TCStorageBACnetStructuredViewObjectsGroup
        :
            TCStorageBACnetObjectGroup,
            IBACnetLoadControlObjectsGroup
        {
            public
            TCStorageBACnetStructuredViewObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }
        }

        /// <summary>
        /// Time pattern value group that relies entirely on the base class.
        /// </summary>
        protected class TCStorageBACnetTimePatternValueObjectsGroup
        :
            TCStorageBACnetObjectGroup,
            IBACnetTimePatternValueObjectsGroup
        {
            public
            TCStorageBACnetTimePatternValueObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }
        }

        /// <summary>
        /// Time value group that adds nothing beyond its interface.
        /// </summary>
        protected class TCStorageBACnetTimeValueObjectsGroup
        :
            TCStorageBACnetObjectGroup,
            IBACnetTimeValueObjectsGroup
        {
            public
            TCStorageBACnetTimeValueObjectsGroup(
                IBACnetObject[]    objectList
            )
                :
                    base(
                        objectList
                    )
            {
            }
        }

        #endregion
    }
}
