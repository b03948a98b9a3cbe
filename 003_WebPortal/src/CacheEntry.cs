using System;

using NortaZo.TC.BACGlobals;
using NortaZo.TC.Globals;
using NortaZo.TC.KMDGlobals;

namespace NortaZo.TC.WebPortal
{
    /// <summary>
    /// This class lets a BindingInfo choose the parser that matches its service type.
    /// </summary>
    public static class CachEntryExtensions
    {
        /// <summary>
        /// Attempt to parse a BindingInfo into a CacheEntryBase.
        /// </summary>
        /// <param name="cacheEntry">If parsing succeeds, cacheEntry will contain a valid object.  Otherwise null.</param>
        /// <param name="errorMessage">If parsing fails, errorMessage will contain a description of the error.</param>
        /// <returns>true if parsing succeeds, false otherwise.</returns>
        public static bool TryParse(this BindingInfo binding, out CacheEntryBase cacheEntry, out string errorMessage)
        {
            // Any exception, including a null binding, is reported as false with the exception
            // text. Callers never see a throw.
            try
            {
                // Both out values must be set on every path. Setting cacheEntry here covers the
                // unsupported-type return below.
                cacheEntry = null;
                if (binding.ServiceType == TORDAVEXServiceType.BACnetService)
                {
                    return BacnetCacheEntry.TryParse(binding.ServiceId, binding.VersionString, binding.RequestParams, binding.MaxStaleness, out cacheEntry, out errorMessage);
                }
                else if (binding.ServiceType == TORDAVEXServiceType.KMDService)
                {
                    return KmdCacheEntry.TryParse(binding.ServiceId, binding.VersionString, binding.RequestParams, binding.MaxStaleness, out cacheEntry, out errorMessage);
                }
                else if (binding.ServiceType == TORDAVEXServiceType.OPCService)
                {
                    return OpcCacheEntry.TryParse(binding.ServiceId, binding.VersionString, binding.RequestParams, binding.MaxStaleness, out cacheEntry, out errorMessage);
                }
                // Any service type that is not one of the three handled above ends here with
                // cacheEntry left null.
                errorMessage = "Requests for services of type '" + binding.ServiceType.ToString() + "' are not supported";
                return false;
            }
            catch (Exception ex)
            {
                cacheEntry = null;
                errorMessage = ex.ToString();
                return false;
            }
        }
    }

    /// <summary>
    /// Base cache entry.  All cache entry types must be derived from this class.
    /// </summary>
    public abstract class CacheEntryBase
    {
        public int ServiceID { get; set; }
        public uint MaxStaleness { get; set; }
        public DateTime TimeStamp { get; set; }
        public string DataType { get; set; }

        /// <summary>
        /// Derived classes can set this field directly, but that leaves TimeStamp unchanged.
        /// </summary>
        protected object _value;
        public object Value
        {
            get { return _value; }
            // Every assignment stamps the local time, even when the same value is written again.
            // Code that writes _value directly skips the stamp.
            set
            {
                _value = value;
                TimeStamp = DateTime.Now;
            }
        }

        /// <summary>
        /// Protected constructor.  Ensures that this class and any derived classes are not instantiated by
        /// components outside of this class.
        /// </summary>
        protected CacheEntryBase(int serviceId, uint maxStaleness)
        {
            ServiceID = serviceId;
            MaxStaleness = maxStaleness;
        }
    }

    /// <summary>
    /// BACnet Cache Entry
    /// </summary>
    public class BacnetCacheEntry : CacheEntryBase
    {
        public uint DeviceInstance { get; private set; }
        public BACstac_Object_Type ObjectType { get; private set; }
        public uint ObjectInstance { get; private set; }
        public BACstac_Property_ID PropertyId { get; private set; }
        public uint PropertyIndex { get; private set; }

        public BacnetCacheEntry(int serviceId, uint deviceInstance, BACstac_Object_Type objectType, uint objectInstance, BACstac_Property_ID propertyId, uint propertyIndex, uint maxStaleness)
            : base(serviceId, maxStaleness)
        {
            DeviceInstance = deviceInstance;
            ObjectType = objectType;
            ObjectInstance = objectInstance;
            PropertyId = propertyId;
            PropertyIndex = propertyIndex;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is BacnetCacheEntry))
                return false;

            BacnetCacheEntry that = (BacnetCacheEntry)obj;
            // MaxStaleness is part of equality, so two requests for the same property with
            // different staleness values are unequal even though the cache stores them in the same
            // slot.
            return that.ServiceID == this.ServiceID
                && that.DeviceInstance == this.DeviceInstance
                && that.ObjectType == this.ObjectType
                && that.ObjectInstance == this.ObjectInstance
                && that.PropertyId == this.PropertyId
                && that.PropertyIndex == this.PropertyIndex
                && that.MaxStaleness == MaxStaleness;
        }

        public override int GetHashCode()
        {
            // The sum wraps on overflow in an unchecked context, and the order of the fields does
            // not matter. Entries with swapped values can collide, but Equals still tells them
            // apart. Because MaxStaleness is included, this hash cannot locate an entry stored
            // under another staleness.
            return TORDAVEXServiceType.BACnetService.GetHashCode()
                + ServiceID.GetHashCode()
                + DeviceInstance.GetHashCode()
                + ObjectType.GetHashCode()
                + ObjectInstance.GetHashCode()
                + PropertyId.GetHashCode()
                + PropertyIndex.GetHashCode()
                + MaxStaleness.GetHashCode();
        }

        public BACObjectIdentifier ObjectId
        {
            get { return new BACObjectIdentifier(ObjectType, ObjectInstance); }
        }

        /// <summary>
        /// Attempt to parse a string into a BacnetCacheEntry.
        /// string = "<deviceInstance>,<objectType>,<objectInstance>,<propertyId>,<propertyIndex",
        /// </summary>
        /// <param name="serviceId">The service ID represented by this string.</param>
        /// <param name="requestParams">The string encapsulating the request params for the Bacnet service request.</param>
        /// <param name="maxStaleness">The maximum cache staleness for this request, in seconds.</param>
        /// <param name="cacheEntry">If parsing succeeds, cacheEntry will contain a valid object.  Otherwise null.</param>
        /// <param name="errorMessage">If parsing fails, errorMessage will contain a description of the error.</param>
        /// <returns>true if parsing succeeds, false otherwise.</returns>
        public static bool TryParse(int serviceId, string versionString, string requestParams, uint maxStaleness, out CacheEntryBase cacheEntry, out string errorMessage)
        {
            try
            {
                cacheEntry = null;

                // Split the binding params
                string[] requestParamArray = requestParams.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                // Extract the device instance
                uint deviceInstance = 0;
                // RemoveEmptyEntries closes up gaps, so "5,,8,85,0" shifts every later field one
                // place to the left instead of failing on the empty one. Fewer than five fields
                // throws IndexOutOfRangeException, which the catch turns into a false result with
                // the exception text. Fields after the fifth are ignored. A null requestParams
                // also ends in the catch.
                if (!uint.TryParse(requestParamArray[0], out deviceInstance))
                {
                    errorMessage = "'" + requestParamArray[0] + "' is not a valid BACnet device instance";
                    return false;
                }

                // Extract the object type
                uint objectType = 0;
                // The number is cast to BACstac_Object_Type without checking that it is a named
                // member, so any uint that parses is accepted. The property ID below is cast the
                // same way.
                if (!uint.TryParse(requestParamArray[1], out objectType))
                {
                    errorMessage = "'" + requestParamArray[1] + "' is not a valid BACnet object type";
                    return false;
                }

                // Extract the object instance
                uint objectInstance = 0;
                if (!uint.TryParse(requestParamArray[2], out objectInstance))
                {
                    errorMessage = "'" + requestParamArray[2] + "' is not a valid BACnet object instance";
                    return false;
                }

                // Extract the property ID
                uint propertyId = 0;
                if (!uint.TryParse(requestParamArray[3], out propertyId))
                {
                    errorMessage = "'" + requestParamArray[3] + "' is not a valid BACnet property identifier";
                    return false;
                }

                // Extract the property index
                uint propertyIndex = 0;
                if (!uint.TryParse(requestParamArray[4], out propertyIndex))
                {
                    errorMessage = "'" + requestParamArray[4] + "' is not a valid BACnet property index";
                    return false;
                }

                // Success
                cacheEntry = new BacnetCacheEntry(serviceId, deviceInstance, (BACstac_Object_Type)objectType, objectInstance, (BACstac_Property_ID)propertyId, propertyIndex, maxStaleness);
                // On success the message is empty rather than null, so callers can use it without
                // a null check.
                errorMessage = String.Empty;
                return true;
            }
            catch (Exception ex)
            {
                cacheEntry = null;
                errorMessage = ex.ToString();
                return false;
            }
        }
    }

    /// <summary>
    /// 4 level dictionary:
    /// ServiceID key.
    ///     DeviceInstance key.
    ///         ObjectIdentifier (object type + instance) key.
    ///             PropertyId and PropertyIndex key.
    ///                  Reference to a BacnetCacheEntry.
    ///                  
    /// This nested dictionary structure was chosen to maintain a nested data hierarchy that closely represents a BACnet network.
    /// </summary>
    public class BacnetOptimizationCache : System.Collections.Generic.Dictionary<int, BacnetServiceCacheEntry>
    {
        /// <summary>
        /// Missing service, device and object levels are created on demand. Existing levels are
        /// reused, so the only thing that can change is the addition of the leaf.
        /// </summary>
        public void Add(BacnetCacheEntry entry)
        {
            // Check for ServiceID
            BacnetServiceCacheEntry serviceEntry = null;
            if (!base.TryGetValue(entry.ServiceID, out serviceEntry))
            {
                serviceEntry = new BacnetServiceCacheEntry();
                base.Add(entry.ServiceID, serviceEntry);
            }

            // Check for DeviceInstance
            BacnetDeviceCacheEntry deviceEntry = null;
            if (!serviceEntry.TryGetValue(entry.DeviceInstance, out deviceEntry))
            {
                deviceEntry = new BacnetDeviceCacheEntry();
                serviceEntry.Add(entry.DeviceInstance, deviceEntry);
            }

            // Check for ObjectID
            System.Collections.Generic.Dictionary<ValueType, CacheEntryBase> objEntry = null;
            // ObjectId builds a new BACObjectIdentifier on every call. Finding an existing level
            // therefore depends on that type comparing by content rather than by reference.
            if (!deviceEntry.TryGetValue(entry.ObjectId, out objEntry))
            {
                objEntry = new System.Collections.Generic.Dictionary<ValueType, CacheEntryBase>();
                deviceEntry.Add(entry.ObjectId, objEntry);
            }

            // Check for PropertyID
            System.Collections.Generic.KeyValuePair<BACstac_Property_ID, uint> propKey = new System.Collections.Generic.KeyValuePair<BACstac_Property_ID, uint>(entry.PropertyId, entry.PropertyIndex);
            // An entry whose key already exists is dropped, so the first one added keeps the slot.
            // The key leaves out MaxStaleness, so entries that differ only in staleness share one
            // slot and the earliest staleness stays.
            if (!objEntry.ContainsKey(propKey))
            {
                // The KeyValuePair is boxed as a ValueType key. Its default struct equality
                // compares both the property ID and the index, so the same property with two
                // indexes gives two entries.
                objEntry.Add(propKey, entry);
            }
        }

        /// <summary>
        /// The key only supplies the lookup fields. The entry returned is the stored one, so its
        /// MaxStaleness and Value may differ from the key's. A null key or a key of another
        /// subclass reports a miss.
        /// </summary>
        public bool TryGetValue(CacheEntryBase key, out CacheEntryBase cacheEntry)
        {
            try
            {
                if (key is BacnetCacheEntry)
                {
                    BacnetCacheEntry keyObj = key as BacnetCacheEntry;

                    // Check for ServiceID
                    BacnetServiceCacheEntry serviceEntry = null;
                    // Each level is checked in order and the lookup stops at the first miss.
                    // Nothing is created while reading.
                    if (base.TryGetValue(keyObj.ServiceID, out serviceEntry))
                    {
                        // Check for DeviceInstance
                        BacnetDeviceCacheEntry deviceEntry = null;
                        if (serviceEntry.TryGetValue(keyObj.DeviceInstance, out deviceEntry))
                        {
                            // Check for ObjectID
                            System.Collections.Generic.Dictionary<ValueType, CacheEntryBase> objEntry = null;
                            if (deviceEntry.TryGetValue(keyObj.ObjectId, out objEntry))
                            {
                                // Check for PropertyID
                                if (objEntry.TryGetValue(new System.Collections.Generic.KeyValuePair<BACstac_Property_ID, uint>(keyObj.PropertyId, keyObj.PropertyIndex), out cacheEntry))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }

                cacheEntry = null;
                return false;
            }
            catch (Exception)
            {
                // Any exception during the lookup counts as a miss rather than an error.
                cacheEntry = null;
                return false;
            }
        }
    }

    /// <summary>
    /// Dictionary mapping DeviceInstance to BacnetDeviceCacheEntry
    /// </summary>
    public class BacnetServiceCacheEntry : System.Collections.Generic.Dictionary<uint, BacnetDeviceCacheEntry>
    {
    }

    /// <summary>
    /// Secondary dictionary mapping BACObjectIdentifier to the cache entries of its properties
    /// </summary>
    public class BacnetDeviceCacheEntry : System.Collections.Generic.Dictionary<BACObjectIdentifier, System.Collections.Generic.Dictionary<ValueType, CacheEntryBase>>
    {
    }

    /// <summary>
    /// 4 level dictionary:
    /// ServiceID key.
    ///     DeviceInstance key.
    ///         ObjectIdentifier (object type + instance) key.
    ///             PropertyId key.
    ///                  Reference to a CacheEntryBase.
    ///                  
    /// This nested dictionary structure was chosen to maintain a nested data hierarchy that closely represents a KMD network.
    /// </summary>
    public class KmdOptimizationCache : System.Collections.Generic.Dictionary<int, KmdServiceCacheEntry>
    {
        public void Add(KmdCacheEntry entry)
        {
            // Check for ServiceID
            KmdServiceCacheEntry serviceEntry = null;
            if (!base.TryGetValue(entry.ServiceID, out serviceEntry))
            {
                serviceEntry = new KmdServiceCacheEntry();
                base.Add(entry.ServiceID, serviceEntry);
            }

            // Check for DeviceInstance
            KmdDeviceCacheEntry deviceEntry = null;
            if (!serviceEntry.TryGetValue(entry.DeviceInstance, out deviceEntry))
            {
                deviceEntry = new KmdDeviceCacheEntry();
                serviceEntry.Add(entry.DeviceInstance, deviceEntry);
            }

            // Check for ObjectID
            System.Collections.Generic.Dictionary<ValueType, CacheEntryBase> objEntry = null;
            if (!deviceEntry.TryGetValue(entry.ObjectId, out objEntry))
            {
                objEntry = new System.Collections.Generic.Dictionary<ValueType, CacheEntryBase>();
                deviceEntry.Add(entry.ObjectId, objEntry);
            }

            // Check for PropertyID
            if (!objEntry.ContainsKey(entry.PropertyId))
            {
                // The leaf key is the boxed KMDPropertyID alone, so PropertyIndex plays no part in
                // KMD lookups. A duplicate property keeps the entry that was added first.
                objEntry.Add(entry.PropertyId, entry);
            }
        }

        public bool TryGetValue(CacheEntryBase key, out CacheEntryBase cacheEntry)
        {
            try
            {
                if (key is KmdCacheEntry)
                {
                    KmdCacheEntry keyObj = key as KmdCacheEntry;

                    // Check for ServiceID
                    KmdServiceCacheEntry serviceEntry = null;
                    if (base.TryGetValue(keyObj.ServiceID, out serviceEntry))
                    {
                        // Check for DeviceInstance
                        KmdDeviceCacheEntry deviceEntry = null;
                        if (serviceEntry.TryGetValue(keyObj.DeviceInstance, out deviceEntry))
                        {
                            // Check for ObjectID
                            System.Collections.Generic.Dictionary<ValueType, CacheEntryBase> objEntry = null;
                            if (deviceEntry.TryGetValue(keyObj.ObjectId, out objEntry))
                            {
                                // Check for PropertyID
                                if (objEntry.TryGetValue(keyObj.PropertyId, out cacheEntry))
                                {
                                    // Success
                                    return true;
                                }
                            }
                        }
                    }
                }

                cacheEntry = null;
                return false;
            }
            catch (Exception)
            {
                cacheEntry = null;
                return false;
            }
        }
    }

    /// <summary>
    /// Dictionary mapping DeviceInstance to KmdDeviceCacheEntry
    /// </summary>
    public class KmdServiceCacheEntry : System.Collections.Generic.Dictionary<uint, KmdDeviceCacheEntry>
    {
    }

    /// <summary>
    /// Secondary dictionary mapping KMDObjectID to the cache entries of its properties
    /// </summary>
    public class KmdDeviceCacheEntry : System.Collections.Generic.Dictionary<KMDObjectID, System.Collections.Generic.Dictionary<ValueType, CacheEntryBase>>
    {
    }

    /// <summary>
    /// 4 level dictionary:
    /// ServiceID key.
    ///     DeviceInstance key.
    ///         ObjectIdentifier (object type + instance) key.
    ///             PropertyId key.
    ///                  Reference to a CacheEntryBase.
    ///                  
    /// This nested dictionary structure was chosen to maintain a nested data hierarchy that closely represents a KMD network.
    /// </summary>
    public class OpcOptimizationCache : System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<uint, System.Collections.Generic.Dictionary<KMDObjectID, System.Collections.Generic.Dictionary<ValueType, CacheEntryBase>>>>
    {
        public void Add(OpcCacheEntry entry)
        {
        }

        public bool TryGetValue(CacheEntryBase key, out CacheEntryBase cacheEntry)
        {
            try
            {
                cacheEntry = null;
                return false;
            }
            catch (Exception)
            {
                cacheEntry = null;
                return false;
            }
        }
    }

    /// <summary>
    /// KMD Cache Entry
    /// </summary>
    public class KmdCacheEntry : CacheEntryBase
    {
        #region Public Properties

        public uint DeviceInstance { get; private set; }
        public KMDObjectType ObjectType { get; private set; }
        public uint ObjectInstance { get; private set; }
        public KMDPropertyID PropertyId { get; private set; }
        public uint PropertyIndex { get; private set; }

        public KMDObjectID ObjectId
        {
            get { return new KMDObjectID(ObjectType, ObjectInstance); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// PropertyIndex is not set by this constructor and stays 0. Equals, GetHashCode and the
        /// KMD cache all ignore it.
        /// </summary>
        public KmdCacheEntry(int serviceId, uint deviceInstance, KMDObjectType objectType, uint objectInstance, KMDPropertyID propertyId, uint maxStaleness)
            : base(serviceId, maxStaleness)
        {
            DeviceInstance = deviceInstance;
            ObjectType = objectType;
            ObjectInstance = objectInstance;
            PropertyId = propertyId;
        }

        #endregion

        #region Public Methods

        public override bool Equals(object obj)
        {
            if (!(obj is KmdCacheEntry))
                return false;

            KmdCacheEntry that = (KmdCacheEntry)obj;
            // MaxStaleness is compared here as in the BACnet entry, so the same KMD property
            // requested with two staleness values gives unequal entries.
            return that.ServiceID == this.ServiceID
                && that.DeviceInstance == this.DeviceInstance
                && that.ObjectType == this.ObjectType
                && that.ObjectInstance == this.ObjectInstance
                && that.PropertyId == this.PropertyId
                && that.MaxStaleness == this.MaxStaleness;
        }

        /// <summary>
        /// The KMDService hash is added so that equal field values in a BACnet entry and a KMD
        /// entry do not hash the same.
        /// </summary>
        public override int GetHashCode()
        {
            return TORDAVEXServiceType.KMDService.GetHashCode() + ServiceID.GetHashCode() + DeviceInstance.GetHashCode()
                + ObjectType.GetHashCode() + ObjectInstance.GetHashCode() + PropertyId.GetHashCode() + MaxStaleness.GetHashCode();
        }

        /// <summary>
        /// Attempt to parse a string into a KmdCacheEntry.
        /// string = "<deviceInstance>,<objectType,<objectInstance,<propertyId>",
        /// </summary>
        /// <param name="serviceId">The service ID represented by this string.</param>
        /// <param name="requestParams">The string encapsulating the request params for the KMD service request.</param>
        /// <param name="maxStaleness">The maximum cache staleness for this request, in seconds.</param>
        /// <param name="cacheEntry">If parsing succeeds, cacheEntry will contain a valid object.  Otherwise null.</param>
        /// <param name="errorMessage">If parsing fails, errorMessage will contain a description of the error.</param>
        /// <returns>true if parsing succeeds, false otherwise.</returns>
        public static bool TryParse(int serviceId, string versionString, string requestParams, uint maxStaleness, out CacheEntryBase cacheEntry, out string errorMessage)
        {
            try
            {
                cacheEntry = null;

                // Split the binding params
                string[] requestParamArray = requestParams.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                // Extract the device instance
                uint deviceInstance = 0;
                // Four fields are required here. Fewer than four fall through to the catch through
                // IndexOutOfRangeException, and extra fields are ignored. Empty fields are removed
                // before indexing, as in the BACnet parse.
                if (!uint.TryParse(requestParamArray[0], out deviceInstance))
                {
                    errorMessage = "'" + requestParamArray[0] + "' is not a valid KMD device instance";
                    return false;
                }

                // Extract the object type
                uint objectType = 0;
                // Like the property ID below, this value is cast to its enum without checking that
                // it is a named member.
                if (!uint.TryParse(requestParamArray[1], out objectType))
                {
                    errorMessage = "'" + requestParamArray[1] + "' is not a valid KMD object type";
                    return false;
                }
                // Extract the object instance
                uint objectInstance = 0;
                if (!uint.TryParse(requestParamArray[2], out objectInstance))
                {
                    errorMessage = "'" + requestParamArray[2] + "' is not a valid KMD object instance";
                    return false;
                }

                // Extract the property ID
                uint propertyId = 0;
                if (!uint.TryParse(requestParamArray[3], out propertyId))
                {
                    errorMessage = "'" + requestParamArray[3] + "' is not a valid KMD property identifier";
                    return false;
                }

                // Success
                cacheEntry = new KmdCacheEntry(serviceId, deviceInstance, (KMDObjectType)objectType, objectInstance, (KMDPropertyID)propertyId, maxStaleness);
                errorMessage = String.Empty;
                return true;
            }
            catch (Exception ex)
            {
                cacheEntry = null;
                errorMessage = ex.ToString();
                return false;
            }
        }
        #endregion
    }

    /// <summary>
    /// OPC Cache Entry
    /// </summary>
    public class OpcCacheEntry : CacheEntryBase
    {
        #region Constructors

        public OpcCacheEntry(int serviceId, uint maxStaleness)
            : base(serviceId, maxStaleness)
        {
        }

        #endregion

        #region Public Methods

        public override bool Equals(object obj)
        {
            if (!(obj is OpcCacheEntry))
                return false;

            OpcCacheEntry that = (OpcCacheEntry)obj;
            // An OPC entry is identified only by its service and staleness. Any two OPC entries
            // that share both are equal.
            return that.ServiceID == this.ServiceID && that.MaxStaleness == this.MaxStaleness;
        }

        public override int GetHashCode()
        {
            return TORDAVEXServiceType.OPCService.GetHashCode() + ServiceID.GetHashCode() + MaxStaleness.GetHashCode();
        }

        public static bool TryParse(int serviceId, string versionString, string requestParams, uint maxStaleness, out CacheEntryBase cacheEntry, out string errorMessage)
        {
            try
            {
                cacheEntry = new OpcCacheEntry(serviceId, maxStaleness);
                errorMessage = String.Empty;
                return true;
            }
            catch (Exception ex)
            {
                cacheEntry = null;
                errorMessage = ex.ToString();
                return false;
            }
        }
        #endregion
    }
}
