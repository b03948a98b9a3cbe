/*
 * Declares the group wrappers for BACnet value, trend, log, proprietary and sensor objects. Each
 * one passes the object array it is given unchanged to the TCStorageBACnetObjectGroup base. They
 * differ only in which group interface they implement. The trend group also adds a typed list view
 * of the stored objects.
 */
using System.Collections.Generic;
using NortaZo.TC.BACGlobals;
using NortaZo.TC.Globals;

namespace NortaZo.TC.Storage
{
    public partial class TCStorage
    {
        /// <summary>
        /// Groups trend objects. Beyond the shared base behaviour, it adds a Trends view over the
        /// same stored array.
        /// </summary>
        protected class TCStorageBACnetTrendObjectsGroup : TCStorageBACnetObjectGroup, IBACnetTrendObjectsGroup
        {
            public TCStorageBACnetTrendObjectsGroup(IBACnetObject[] objectList)
                : base(objectList)
            {
            }

            /// <summary>
            /// Builds a new list on every read, so callers may change the returned list without
            /// touching the group's stored objects. The list order follows m_objectList.
            /// </summary>
            public virtual List<IBACnetTrendObject> Trends
            {
                get
                {
                    var objList = new List<IBACnetTrendObject>();
                    // The foreach variable is declared as IBACnetTrendObject, so each element is
                    // converted to that interface as it is read. Any element that does not
                    // implement it throws InvalidCastException in the middle of the loop. An empty
                    // group gives an empty list.
                    foreach (IBACnetTrendObject obj in m_objectList)
                    {
                        IBACnetTrendObject trendObject = obj;
                        objList.Add(trendObject);
                    }
                    return objList;
                }
            }
        }

        /// <summary>
        /// The value, log, proprietary and sensor groups below add nothing to the base class. Which
        /// group a caller gets is decided only by the interface it implements.
        /// </summary>
        protected class TCStorageBacnetAnalogValueObjectsGroup : TCStorageBACnetObjectGroup, IBACnetAnalogValueObjectsGroup
        {
            public TCStorageBacnetAnalogValueObjectsGroup(IBACnetObject[] objectList)
                : base(objectList)
            {
            }
        }

        protected class TCStorageBacnetBinaryValueObjectsGroup : TCStorageBACnetObjectGroup, IBACnetBinaryValueObjectsGroup
        {
            public TCStorageBacnetBinaryValueObjectsGroup(IBACnetObject[] objectList)
                : base(objectList)
            {
            }
        }

        protected class TCStorageBacnetMultistateValueObjectsGroup : TCStorageBACnetObjectGroup, IBACnetMultistateValueObjectsGroup
        {
            public TCStorageBacnetMultistateValueObjectsGroup(IBACnetObject[] objectList)
                : base(objectList)
            {
            }
        }

        protected class TCStorageBACnetEventLogObjectsGroup : TCStorageBACnetObjectGroup, IBACnetEventLogObjectsGroup
        {
            public TCStorageBACnetEventLogObjectsGroup(IBACnetObject[] objectList)
                : base(objectList)
            {
            }
        }

        protected class TCStorageBACnetTrendLogMultipleObjectsGroup : TCStorageBACnetObjectGroup, IBACnetTrendLogMultipleObjectsGroup
        {
            public TCStorageBACnetTrendLogMultipleObjectsGroup(IBACnetObject[] objectList)
                : base(objectList)
            {
            }
        }

        protected class TCStorageBACnetProprietaryObjectsGroup : TCStorageBACnetObjectGroup, IBACnetProprietaryObjectsGroup
        {
            public TCStorageBACnetProprietaryObjectsGroup(IBACnetObject[] objectList)
                : base(objectList)
            {
            }
        }

        protected class TCStorageBACnetProprietaryTORDAVEXObjectsGroup : TCStorageBACnetObjectGroup, IBACnetProprietaryTORDAVEXObjectsGroup
        {
            public TCStorageBACnetProprietaryTORDAVEXObjectsGroup(IBACnetObject[] objectList)
                : base(objectList)
            {
            }
        }

        protected class TCStorageBacnetNetSensorObjectsGroup : TCStorageBACnetObjectGroup, IBacnetNetSensorObjectsGroup
        {
            public TCStorageBacnetNetSensorObjectsGroup(IBACnetObject[] objectList)
                : base(objectList)
            {
            }
        }

        protected class TCStorageBacnetEnoceanSensorObjectsGroup : TCStorageBACnetObjectGroup, IBacnetEnOceanSensorObjectsGroup
        {
            public TCStorageBacnetEnoceanSensorObjectsGroup(IBACnetObject[] objectList)
                : base(objectList)
            {
            }
        }
    }
}
