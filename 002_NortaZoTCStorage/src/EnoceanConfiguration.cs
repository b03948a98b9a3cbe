/*
 * Two serializable, read-only configuration records for EnOcean devices: a profile record holds
 * identifying strings, a sensor id, two object identifiers and a list of point records, and each
 * point holds strings, a byte and a priority reference. Fields are protected and have getters
 * only, so values come from derived classes or deserialization. The initializers keep strings
 * empty rather than null on a fresh instance.
 */
using System;
using System.Collections.Generic;
using QUABEZOGlobals = NortaZo.TC.QUABEZOGlobals;
using BACGlobals = NortaZo.TC.BACGlobals;

namespace NortaZo.TC.Storage
{
    /// <summary>
    /// Runtime serialization stores this type's fields by name, so renaming or retyping a protected
    /// field can stop previously stored data from loading.
    /// </summary>
    [Serializable]
    public class EnoceanPointConfiguration45119
    {
        #region Members

        protected string _profile = string.Empty;

        protected string _data = string.Empty;

        protected byte _case = 0;

        protected BACGlobals.Enocean.BacnetObjectPropertyPriorityReference _reference = new BACGlobals.Enocean.BacnetObjectPropertyPriorityReference();

        #endregion

        #region Accessors

        public string Profile
        {
            get
            {
                return _profile;
            }
        }

        public string Data
        {
            get { return _data; }
        }

        public byte Case
        {
            get { return _case; }
        }

        public BACGlobals.Enocean.BacnetObjectPropertyPriorityReference Reference
        {
            get { return _reference; }
        }

        #endregion
    }

    [Serializable]
    public class EnoceanProfileConfiguration45119
    {
        #region Constants

        /// <summary>
        /// Because this is a public const, the value 16 is copied into referencing assemblies at
        /// compile time, so changing it means rebuilding those callers.
        /// </summary>
        public const uint MAX_SENSORS_PER_GATEWAY = 16;

        #endregion

        #region Members

        protected string _location = string.Empty;

        protected BACGlobals.BACObjectIdentifier _rssiMap = new BACGlobals.BACObjectIdentifier();

        protected BACGlobals.BACObjectIdentifier _lastUpdateMap = new BACGlobals.BACObjectIdentifier();

        protected string _name = string.Empty;

        protected string _profile = string.Empty;

        protected uint _sensorId = 0;

        protected List<EnoceanPointConfiguration45119> _pointConfigurations = new List<EnoceanPointConfiguration45119>();

        #endregion

        #region Accessors

        public string Location
        {
            get { return _location; }
        }

        public BACGlobals.BACObjectIdentifier RSSIMap
        {
            get
            {
                return _rssiMap;
            }
        }

        public BACGlobals.BACObjectIdentifier LastUpdateMap
        {
            get { return _lastUpdateMap; }
        }

        public string Name
        {
            get { return _name; }
        }

        public string Profile
        {
            get { return _profile; }
        }

        public uint SensorId
        {
            get { return _sensorId; }
        }

        /// <summary>
        /// The live list is returned, so callers can add or remove points even though the property
        /// has no setter.
        /// </summary>
        public List<EnoceanPointConfiguration45119> PointConfigurations
        {
            get { return _pointConfigurations; }
        }

        #endregion
    }
}
