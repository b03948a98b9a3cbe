/*
 * Adapts stored device data to the KMD object interfaces and groups those objects into typed
 * collections. Each object subclass passes its fixed KMD object type, instance, owning device and
 * property rows to the TCStorageKMDObject base constructor. Its properties then read typed values
 * out of the inherited m_propertyList and fall back to defaults when an entry or its value is
 * missing. The device object holds the full object list and hands out per-type arrays by filtering
 * that list on ObjectType. The group classes wrap a caller-supplied object array and return typed
 * copies of it. Their property reads yield empty dictionaries and raise PropertiesChanged with
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Ports;

using NortaZo.TC.BACGlobals;
using NortaZo.TC.BACnetSchedulePeriod;
using NortaZo.TC.CodeCompiler;
using NortaZo.TC.Globals;
using NortaZo.TC.KMDGlobals;

namespace NortaZo.TC.Storage
{
	public partial class TCStorage
	{
		#region Protected static sub-classes
		#region KMD Object class - KMDProgram
		/// <summary>
		/// Program object: built with the PROGRAM object type and exposes the inherited model and
		/// firmware text under the names its two program interfaces expect.
		/// </summary>
		protected class TCStorageKMDProgramObject : TCStorageKMDObject,
													KMDGlobals.IKMDProgramObject,
													IKMCControlBASICProgram
		{
			#region Constructors
			public TCStorageKMDProgramObject(uint objectInstance,
											 KMDGlobals.IKMDDeviceObject deviceObject,
											 KMDDeviceDS.ObjectPropertyRow[] propertyRows)
				: base(KMDGlobals.KMDObjectType.PROGRAM,
					   objectInstance, deviceObject, propertyRows)
			{
			}
			#endregion Constructors

			/// <summary>
			/// Forwards to the inherited ModelName, so Model and ModelName always report the same
			/// text.
			/// </summary>
			public string Model
			{
				get
				{
					return ModelName;
				}
			}

			/// <summary>
			/// Forwards to the inherited FirmwareRevision, so both names always agree.
			/// </summary>
			public string FirmwareVersion
			{
				get
				{
					return FirmwareRevision;
				}
			}

			public string ObjectNamesFilePath
			{
				get
				{
					return "";
				}
			}
		}
		#endregion Program Object class

		#region KMD Object class - KMDRuntimeLog
		/// <summary>
		/// Runtime log object: reads its linked reference from the property list and reports a
		/// sample capacity chosen by the kind of device that owns it.
		/// </summary>
		protected class TCStorageKMDRuntimeLogObject : TCStorageKMDObject,
													   KMDGlobals.IKMDRuntimeLogObject
		{
			#region Constructors
			public TCStorageKMDRuntimeLogObject(uint objectInstance,
											  KMDGlobals.IKMDDeviceObject deviceObject,
											  KMDDeviceDS.ObjectPropertyRow[] propertyRows)
				: base(KMDGlobals.KMDObjectType.RUNTIME_LOG,
					   objectInstance, deviceObject, propertyRows)
			{
			}
			#endregion Constructors

			#region Properties
			/// <summary>
			/// Yields the stored LINK_PROPERTY_REFERENCE value, or a fallback tied to the owning
			/// device, so callers never receive null.
			/// </summary>
			public KMDDeviceAndObjectID TrendedObject
			{
				get
				{
					TORDAVEXPropertyEntry prop = null;

					// A missing key leaves prop null through the out parameter, and the fallback
					// below then runs.
					m_propertyList.TryGetValue(KMDPropertyID.LINK_PROPERTY_REFERENCE, out prop);

					if(prop != null && prop.PropValue != null)
					{
						// The cast assumes the entry holds a KMDDeviceAndObjectID; a value of any
						// other type throws InvalidCastException.
						return (KMDDeviceAndObjectID) prop.PropValue;
					}

					// The fallback pairs the owning device's ID with a default-constructed
					// KMDObjectID, which requires DeviceObject to be non-null.
					return new KMDDeviceAndObjectID(DeviceObject.DeviceID, new KMDObjectID());
				}
			}

			public int MaxSampleCount
			{
				get
				{
					// Main panels report 254 samples and every other device reports 150.
					return (DeviceObject.IsMainPanel == false ? 150 : 254);
				}
			}

			public bool RetrieveLogBuffer()
			{
				return false;
			}

			public bool ResetLogBuffer()
			{
				return false;
			}
			#endregion Properties
		}
		#endregion Runtime Log Object class

		#region KMD Object class - KMDTable
		/// <summary>
		/// Table object: adds only the TABLE type and its interface; all behaviour is inherited.
		/// </summary>
		protected class TCStorageKMDTableObject : TCStorageKMDObject,
												  KMDGlobals.IKMDTableObject
		{
			#region Constructors
			public TCStorageKMDTableObject(uint objectInstance,
											KMDGlobals.IKMDDeviceObject deviceObject,
											KMDDeviceDS.ObjectPropertyRow[] propertyRows)
				: base(KMDGlobals.KMDObjectType.TABLE,
					   objectInstance, deviceObject, propertyRows)
			{
			}
			#endregion Constructors
		}
		#endregion Table Object class

		#region KMD Object class - KMDNetworkSensor
		/// <summary>
		/// Network sensor object: adds only the NETWORK_SENSOR type and its interface.
		/// </summary>
		protected class TCStorageKMDNetSensorObject : TCStorageKMDObject,
												   KMDGlobals.IKMDNetSensorObject
		{
			#region Constructors
			public TCStorageKMDNetSensorObject(uint objectInstance,
											KMDGlobals.IKMDDeviceObject deviceObject,
											KMDDeviceDS.ObjectPropertyRow[] propertyRows)
				: base(KMDGlobals.KMDObjectType.NETWORK_SENSOR,
					   objectInstance, deviceObject, propertyRows)
			{
			}
			#endregion Constructors
		}
		#endregion TrendLog Object class

		#region KMD Object class - KMDTrendLog
		/// <summary>
		/// Trend log object: exposes its reference list, override flag and logging interval from
		/// the property list, each with a default for a missing entry.
		/// </summary>
		protected class TCStorageKMDTrendLogObject : TCStorageKMDObject,
													 KMDGlobals.IKMDTrendLogObject
		{
			#region Constructors
			public TCStorageKMDTrendLogObject(uint objectInstance,
											  KMDGlobals.IKMDDeviceObject deviceObject,
											  KMDDeviceDS.ObjectPropertyRow[] propertyRows)
				: base(KMDGlobals.KMDObjectType.TRENDLOG,
					   objectInstance, deviceObject, propertyRows)
			{
			}
			#endregion Constructors

			#region Properties
			/// <summary>
			/// Yields the stored reference array, or a new empty array when the entry or its value
			/// is missing.
			/// </summary>
			public KMDGlobals.KMDIndexedDeviceAndObjectID[] TrendedObjects
			{
				get
				{
					TORDAVEXPropertyEntry prop = null;

					m_propertyList.TryGetValue(KMDGlobals.KMDPropertyID.TLog_ReferencePointList, out prop);

					if(prop != null && prop.PropValue != null)
					{
						// The cast hands back the array held in the property entry itself, so
						// writing to its elements changes the stored value.
						return (KMDGlobals.KMDIndexedDeviceAndObjectID[]) prop.PropValue;
					}

					return new KMDGlobals.KMDIndexedDeviceAndObjectID[0];
				}
			}

			public bool CBOverride
			{
				get
				{
					TORDAVEXPropertyEntry prop = null;

					m_propertyList.TryGetValue(KMDGlobals.KMDPropertyID.LogOverride, out prop);

					// A missing entry or a null value reads as false; a non-bool value throws
					// InvalidCastException.
					return (prop != null && prop.PropValue != null ? (bool)prop.PropValue : false);
				}
			}

			/// <summary>
			/// Falls back to 15 minutes (0 h, 15 min, 0 s) when no interval is stored.
			/// </summary>
			public TimeSpan LogInterval
			{
				get
				{
					TORDAVEXPropertyEntry prop = null;

					m_propertyList.TryGetValue(KMDGlobals.KMDPropertyID.LogInterval, out prop);

					if(prop != null && prop.PropValue != null)
					{
						return (TimeSpan) prop.PropValue;
					}

					return new TimeSpan(0, 15, 0);
				}
			}

			public int MaxSampleCount
			{
				get
				{
					// The capacities are the reverse of the runtime log's ordering in size: main
					// panels report 255 and other devices report 400.
					return (DeviceObject.IsMainPanel == false ? 400 : 255);
				}
			}

			public bool RetrieveLogBuffer()
			{
				return false;
			}
			#endregion Properties
		}
		#endregion Trend Log Object class

		#region KMD Object class - KMDVariable
		/// <summary>
		/// Variable object: adds a read/write binary flag kept in the property list.
		/// </summary>
		protected class TCStorageKMDVariableObject : TCStorageKMDObject,
													 KMDGlobals.IKMDVariableObject
		{
			#region Constructors
			public TCStorageKMDVariableObject(uint objectInstance,
											  KMDGlobals.IKMDDeviceObject deviceObject,
											  KMDDeviceDS.ObjectPropertyRow[] propertyRows)
				: base(KMDGlobals.KMDObjectType.VARIABLE,
					   objectInstance, deviceObject, propertyRows)
			{
			}
			#endregion Constructors

			#region Properties
			/// <summary>
			/// Reads the Binary entry, and a missing entry or null value reads as false.
			/// </summary>
			public bool IsBinary
			{
				get
				{
					TORDAVEXPropertyEntry prop = null;

					m_propertyList.TryGetValue(KMDPropertyID.Binary, out prop);

					return (prop != null && prop.PropValue != null ? (bool) prop.PropValue : false);
				}
				// Changes an existing entry in place and keeps its other fields. Otherwise it adds
				// a fresh entry, because without one a later get would still report false.
				set
				{
					TORDAVEXPropertyEntry prop = null;

					m_propertyList.TryGetValue(KMDPropertyID.Binary, out prop);

					if(prop != null)
					{
						prop.PropValue = value;
					}
					else
					{
						// A new entry gets REVIEW support, VALUE_OVERRIDDEN write mode, CURRENT
						// state and BINARY type. The lookup just above ensures Add never meets a
						// duplicate key.
						m_propertyList.Add(
							KMDPropertyID.Binary,
							new TORDAVEXPropertyEntry(
								PropertySupport.REVIEW,
								PropertyWriteMode.VALUE_OVERRIDDEN,
								PropertyState.CURRENT,
								value,
								KMDDataType.BINARY));
					}
				}
			}
			#endregion Properties
		}
		#endregion Variable Object class

		#region KMD Object class - KMDWeeklySchedule
		/// <summary>
		/// Weekly schedule object: adds only the WEEKLY_SCHEDULE type and its interface.
		/// </summary>
		protected class TCStorageKMDWeeklyScheduleObject : TCStorageKMDObject,
														   KMDGlobals.IKMDWeeklyScheduleObject
		{
			#region Constructors
			public TCStorageKMDWeeklyScheduleObject(uint objectInstance,
													KMDGlobals.IKMDDeviceObject deviceObject,
													KMDDeviceDS.ObjectPropertyRow[] propertyRows)
				: base(KMDGlobals.KMDObjectType.WEEKLY_SCHEDULE,
					   objectInstance, deviceObject, propertyRows)
			{
			}
			#endregion Constructors
		}
		#endregion Weekly Schedule Object class

		#region KMD Object class - KMDSystemGroup
		/// <summary>
		/// System group object: reports a point limit that depends on firmware.
		/// </summary>
		protected class TCStorageKMDSystemGroupObject : TCStorageKMDObject,
														KMDGlobals.IKMDSystemGroupObject
		{
			#region Constructors
			public TCStorageKMDSystemGroupObject(uint objectInstance,
												 KMDGlobals.IKMDDeviceObject deviceObject,
												 KMDDeviceDS.ObjectPropertyRow[] propertyRows)
				: base(KMDGlobals.KMDObjectType.SYSTEM_GROUP,
					   objectInstance, deviceObject, propertyRows)
			{
			}
			#endregion Constructors

			#region IKMDSystemGroupObject Methods
			/// <summary>
			/// This is an explicit interface implementation, so it is reachable only through an
			/// IKMDSystemGroupObject reference. The limit comes from the knowledge base keyed by
			/// this object's FirmwareRevision.
			/// </summary>
			int KMDGlobals.IKMDSystemGroupObject.MaxPointCount
			{
				get
				{
					return KMDDeviceKnowledgeBase.SystemGroupPoints(FirmwareRevision);
				}
			}
			#endregion IKMDSystemGroupObject Methods
		}
		#endregion SystemGroup Object class

		#region KMD Object class - KMDInterProtocol
		protected class TCStorageKMDInterProtocolObject : TCStorageKMDObject,
														  KMDGlobals.IKMDInterProtocolObject
		{
			#region Constructors
			public TCStorageKMDInterProtocolObject(uint objectInstance,
												   KMDGlobals.IKMDDeviceObject deviceObject,
												   KMDDeviceDS.ObjectPropertyRow[] propertyRows)
				: base(KMDGlobals.KMDObjectType.INTER_PROTOCOL,
					   objectInstance, deviceObject, propertyRows)
			{
			}
			#endregion Constructors
		}
		#endregion InterProtocol Object class

		#region KMD Object class - KMDDevice
		/// <summary>
		/// Device object: the root of a device's object hierarchy, which holds the object list that
		/// the per-type arrays are filtered from.
		/// </summary>
		protected class TCStorageKMDDeviceObject : TCStorageKMDObject,
												   KMDGlobals.IKMDDeviceObject
		{
			#region Protected member variables
			/// <summary>
			/// Stays null until ObjectList is assigned.
			/// </summary>
			protected IKMDObject[] m_objectList;
			#endregion Protected member variables

			#region Constructors
			/// <summary>
			/// Passes a null owning device to the base constructor, since this object is the device
			/// itself.
			/// </summary>
			public TCStorageKMDDeviceObject(uint deviceInstance,
											KMDDeviceDS.ObjectPropertyRow[] propertyRows)
				: base(KMDGlobals.KMDObjectType.KMDDEVICE,
					   deviceInstance, null, propertyRows)
			{
			}
			#endregion Constructors

			#region IKMDDeviceObject Methods
			public IKMDObject[] ObjectList
			{
				get
				{
					if(m_objectList == null)
					{
						// With no list assigned, each call returns a new one-element array holding
						// just this device, so anything written into that array is not kept.
						return new TCStorageKMDObject[] { this };
					}

					return m_objectList;
				}
				set
				{
					m_objectList = value;
				}
			}

			/// <summary>
			/// Derived from DeviceID, which is rebuilt from the stored instance on each call.
			/// </summary>
			public bool IsMainPanel
			{
				get
				{
					return DeviceID.IsMainPanel;
				}
			}

			public KMDDeviceID DeviceID
			{
				get
				{
					// A new KMDDeviceID is built from m_deviceInstance on every get.
					return new KMDDeviceID(m_deviceInstance);
				}
				set
				{
					// Only value.DeviceInstance is kept.
					m_deviceInstance = value.DeviceInstance;
				}
			}

			/// <summary>
			/// Collects the objects whose ObjectType is ANNUAL_SCHEDULE, in list order, into a new
			/// typed array, which is empty when there are none.
			/// </summary>
			public KMDGlobals.IKMDAnnualScheduleObject[] AnnualSchedules
			{
				get
				{
					ArrayList arrayList = new ArrayList();

					// The filter tests ObjectType, not the runtime type. If an object reports this
					// type but does not implement IKMDAnnualScheduleObject, ArrayList.CopyTo
					// throws InvalidCastException.
					foreach(IKMDObject kmdObj in ObjectList)
					{
						if(kmdObj.ObjectType == KMDGlobals.KMDObjectType.ANNUAL_SCHEDULE)
						{
							arrayList.Add(kmdObj);
						}
					}

					KMDGlobals.IKMDAnnualScheduleObject[] retVal =
						new KMDGlobals.IKMDAnnualScheduleObject[arrayList.Count];

					arrayList.CopyTo(retVal);

					return retVal;
				}
			}

			/// <summary>
			/// Same filter and copy as AnnualSchedules, for WEEKLY_SCHEDULE objects.
			/// </summary>
			public KMDGlobals.IKMDWeeklyScheduleObject[] WeeklySchedules
			{
				get
				{
					ArrayList arrayList = new ArrayList();

					foreach(IKMDObject kmdObj in ObjectList)
					{
						if(kmdObj.ObjectType == KMDGlobals.KMDObjectType.WEEKLY_SCHEDULE)
						{
							arrayList.Add(kmdObj);
						}
					}

					KMDGlobals.IKMDWeeklyScheduleObject[] retVal =
						new KMDGlobals.IKMDWeeklyScheduleObject[arrayList.Count];

					arrayList.CopyTo(retVal);

					return retVal;
				}
			}

			/// <summary>
			/// Same filter and copy as AnnualSchedules, for TRENDLOG objects.
			/// </summary>
			public KMDGlobals.IKMDTrendLogObject[] TrendLogs
			{
				get
				{
					ArrayList arrayList = new ArrayList();

					foreach(IKMDObject kmdObj in ObjectList)
					{
						if(kmdObj.ObjectType == KMDGlobals.KMDObjectType.TRENDLOG)
						{
							arrayList.Add(kmdObj);
						}
					}

					KMDGlobals.IKMDTrendLogObject[] retVal =
						new KMDGlobals.IKMDTrendLogObject[arrayList.Count];

					arrayList.CopyTo(retVal);

					return retVal;
				}
			}

			/// <summary>
			/// Same filter and copy as AnnualSchedules, for RUNTIME_LOG objects.
			/// </summary>
			public KMDGlobals.IKMDRuntimeLogObject[] RuntimeLogs
			{
				get
				{
					ArrayList arrayList = new ArrayList();

					foreach(IKMDObject kmdObj in ObjectList)
					{
						if(kmdObj.ObjectType == KMDGlobals.KMDObjectType.RUNTIME_LOG)
						{
							arrayList.Add(kmdObj);
						}
					}

					KMDGlobals.IKMDRuntimeLogObject[] retVal =
						new KMDGlobals.IKMDRuntimeLogObject[arrayList.Count];

					arrayList.CopyTo(retVal);

					return retVal;
				}
			}

			/// <summary>
			/// Always returns false with a null list and the message "Not supported", so callers
			/// must check the return value before using kmdPoints.
			/// </summary>
			public bool GetNetworkPoints(KMDPropertyID propertyId, out List<KMDDeviceAndObjectID> kmdPoints, out string errorMessage)
			{
				errorMessage = "Not supported";
				kmdPoints = null;
				return false;
			}
			/// <summary>
			/// Behaves the same as the overload above; deviceMnemonic is not read.
			/// </summary>
			public bool GetNetworkPoints(string deviceMnemonic, KMDPropertyID propertyId, out List<KMDDeviceAndObjectID> kmdPoints, out string errorMessage)
			{
				errorMessage = "Not supported";
				kmdPoints = null;
				return false;
			}
			#endregion IKMDDeviceObject Methods
		}
		#endregion KMD Device Object class
		#endregion Protected static sub-classes

		#region Public sub-classes
		#region KMDObjectGroup Class (Base/Sample (Derived) Version)
		/// <summary>
		/// Base group: wraps an array of objects and gives fixed or empty answers for the
		/// device-level members. Typed subclasses add accessors that copy the array into their
		/// interface type.
		/// </summary>
		public class TCStorageKMDObjectGroup :
			IKMDObjectGroup
		{
			#region Private/protected member variables
			/// <summary>
			/// The constructor replaces this initial value with the caller's array reference, not
			/// with a copy of it.
			/// </summary>
			protected IKMCSystemObject[] m_objectList = new IBACnetObject[0];

			protected uint m_deviceInstance;

			protected string m_modelName = "";
			protected string m_firmwareRevision = "";
			#endregion Private/protected member variables

			#region Construction
			public TCStorageKMDObjectGroup(IKMDObject[] objectList)
			{
				m_objectList = objectList;
			}
			#endregion Construction

			#region ICDECSystemObject Implmenetation
			/// <summary>
			/// The group always reports the BACNET service type and a ServiceID of 0.
			/// </summary>
			public TORDAVEXServiceType ServiceType
			{
				get
				{
					return TORDAVEXServiceType.BACNET;
				}
			}

			public int ServiceID
			{
				get
				{
					return 0;
				}
			}

			public IKMDDeviceObject DeviceObject
			{
				get
				{
					return null;
				}
			}

			public uint DeviceInstance
			{
				get
				{
					return m_deviceInstance;
				}
			}

			public virtual uint? DeviceNumber
			{
				get
				{
					return DeviceInstance;
				}
			}

			/// <summary>
			/// A new empty dictionary is returned on each call, so entries added to it never reach
			/// the group.
			/// </summary>
			public Dictionary<System.ValueType, TORDAVEXPropertyEntry> PropertyList
			{
				get
				{
					return new Dictionary<System.ValueType, TORDAVEXPropertyEntry>();
				}
			}

			public virtual object DefaultBindProperty
			{
				get
				{
					return 0;
				}
			}
			#endregion ICDECSystemObject Implmenetation

			#region IKMCSystemObjectGroup Members
			public IKMCSystemObject[] Objects
			{
				get
				{
					return m_objectList;
				}
			}

			/// <summary>
			/// Copies the objects into a fresh array, unlike Objects, which returns the stored
			/// array itself. A group constructed with null throws NullReferenceException here.
			/// </summary>
			public IKMDObject[] KMDObjects
			{
				get
				{
					IKMDObject[] retVal = new IKMDObject[Objects.Length];

					m_objectList.CopyTo(retVal, 0);

					return retVal;
				}
			}

			public virtual int NetworkID
			{
				get
				{
					return 0;
				}
			}
			#endregion IKMCSystemObjectGroup Members

			#region ICDECEngDeviceSupport Methods
			public string ModelName
			{
				get
				{
					return m_modelName;
				}
				set
				{
					m_modelName = value;
				}
			}

			public string FirmwareRevision
			{
				get
				{
					return m_firmwareRevision;
				}
				set
				{
					m_firmwareRevision = value;
				}
			}

			public IConfigurationForm ConfigurationForm
			{
				get
				{
					return null;
				}
				set
				{
				}
			}
			#endregion ICDECEngDeviceSupport Methods

			#region KMDObjectGroup Support Methods
			public virtual string ObjectMnemonic
			{
				get
				{
					// Plural object name, i.e. annual schedules
					return "";
				}
			}

			public virtual string Name
			{
				get
				{
					// Object group type, i.e. Annual Schedules
					return "";
				}
			}

			public virtual string DeviceName
			{
				get
				{
					return "None";
				}
			}

			public virtual ITabularConfigForm TabularConfigurationForm
			{
				get
				{
					return null;
				}
				set
				{
				}
			}

			public virtual string ConfigurationFormTitle
			{
				get
				{
					return "";
				}
			}
			#endregion KMDObjectGroup Support Methods

			#region IKMCSystemObjectGroup Members
			/// <summary>
			/// Fills propertyValues with a new empty dictionary, raises PropertiesChanged with that
			/// same dictionary and reports success.
			/// </summary>
			public virtual bool GetPropertyValues(Int32 timeout,
										  out System.Collections.Generic.Dictionary<System.ValueType, TORDAVEXPropertyEntry> propertyValues,
										  out string errorMessage)
			{
				errorMessage = string.Empty;
				propertyValues = new Dictionary<ValueType, TORDAVEXPropertyEntry>();

				OnPropertiesChanged(propertyValues);

				return true;
			}

			/// <summary>
			/// Uses a default timeout of 60000 ms.
			/// </summary>
			public virtual bool GetPropertyValues(out System.Collections.Generic.Dictionary<System.ValueType, TORDAVEXPropertyEntry> propertyValues, out string errorMessage)
			{
				return GetPropertyValues(60000, out propertyValues, out errorMessage);
			}

			/// <summary>
			/// Behaves like the timeout overload above; propertyIds is not read.
			/// </summary>
			public bool GetPropertyValues(Int32 timeout, System.Collections.Generic.List<System.ValueType> propertyIds,
										  out System.Collections.Generic.Dictionary<System.ValueType, TORDAVEXPropertyEntry> propertyValues,
										  out string errorMessage)
			{
				errorMessage = string.Empty;
				propertyValues = new Dictionary<ValueType, TORDAVEXPropertyEntry>();

				OnPropertiesChanged(propertyValues);

				return true;
			}

			public bool GetPropertyValues(System.Collections.Generic.List<System.ValueType> propertyIds,
										  out System.Collections.Generic.Dictionary<System.ValueType, TORDAVEXPropertyEntry> propertyValues,
										  out string errorMessage)
			{
				return GetPropertyValues(60000, propertyIds, out propertyValues, out errorMessage);
			}

			/// <summary>
			/// Always throws, whatever the arguments are.
			/// </summary>
			public virtual bool GetPropertyValue(ValueType propertyID, Int32 timeout,
												 out TORDAVEXPropertyEntry propertyValue, out string errorMessage)
			{
				throw new Exception("This call needs to be designed out of the object group interface.");
			}

			/// <summary>
			/// Forwards with 60000 ms, so it throws as well.
			/// </summary>
			public virtual bool GetPropertyValue(ValueType propertyID, out TORDAVEXPropertyEntry propertyValue, out string errorMessage)
			{
				return GetPropertyValue(propertyID, 60000, out propertyValue, out errorMessage);
			}

			public virtual event PropertiesChangedEventHandler PropertiesChanged;

			/// <summary>
			/// Returns false and stores nothing.
			/// </summary>
			public virtual bool SavePropertyValues(Dictionary<ValueType, TORDAVEXPropertyEntry> properties, int timeout = 60000)
			{
				return false;
			}

			public virtual void OnPropertiesChanged(Dictionary<ValueType, TORDAVEXPropertyEntry> propertyValues)
			{
				// Copying the delegate to a local first means that an unsubscribe between the null
				// check and the call cannot leave a null handler to invoke.
				PropertiesChangedEventHandler handler = PropertiesChanged;

				if(handler != null)
				{
					handler(this, new PropertiesChangedEventArgs(propertyValues));
				}
			}
			#endregion IKMCSystemObjectGroup Members
		}
		#endregion KMDObjectGroup Base Class
		#region KMD KMDAnnualScheduleObjectGroup Group Class
		/// <summary>
		/// Annual schedule group: exposes the wrapped objects as annual schedules.
		/// </summary>
		public class TCStorageKMDAnnualScheduleObjectGroup : TCStorageKMDObjectGroup,
															IKMDAnnualScheduleObjectGroup
		{
			#region Construction
			public TCStorageKMDAnnualScheduleObjectGroup(IKMDObject[] objectList)
				: base(objectList)
			{
			}
			#endregion Construction

			#region KMDAnnualScheduleObjectGroup
			public IKMDAnnualScheduleObject[] AnnualSchedules
			{
				get
				{
					// Every wrapped element must implement IKMDAnnualScheduleObject, or else
					// Array.CopyTo throws InvalidCastException. The result is a new array of the
					// same length.
					IKMDAnnualScheduleObject[] retVal =
						new IKMDAnnualScheduleObject[Objects.Length];

					Objects.CopyTo(retVal, 0);

					return retVal;
				}
			}
			#endregion KMDAnnualScheduleObjectGroup
		}
		#endregion KMD KMDAnnualScheduleObjectGroup Group Class

		#region KMD KMDArrayObjectGroup Group Class
		/// <summary>
		/// Array group: adds only its marker interface, and all behaviour comes from the base
		/// group.
		/// </summary>
		public class TCStorageKMDArrayObjectGroup : TCStorageKMDObjectGroup,
													IKMDArrayObjectGroup
		{
			#region Construction
			public TCStorageKMDArrayObjectGroup(IKMDObject[] objectList)
				: base(objectList)
			{
			}
			#endregion Construction
		}
		#endregion KMD KMDArrayObjectGroup Group Class

		#region KMD KMDInputObjectGroup Group Class
		public class TCStorageKMDInputObjectGroup : TCStorageKMDObjectGroup,
													IKMDInputObjectGroup
		{
			#region Construction
			public TCStorageKMDInputObjectGroup(IKMDObject[] objectList)
				: base(objectList)
			{
			}
			#endregion Construction
		}
		#endregion KMD KMDInputObjectGroup Group Class

		#region KMD KMDOutputObjectGroup Group Class
		public class TCStorageKMDOutputObjectGroup : TCStorageKMDObjectGroup,
													 IKMDOutputObjectGroup
		{
			#region Construction
			public TCStorageKMDOutputObjectGroup(IKMDObject[] objectList)
				: base(objectList)
			{
			}
			#endregion Construction
		}
		#endregion KMD KMDOutputObjectGroup Group Class

		#region KMD KMDPIDControllerObjectGroup Group Class
		public class TCStorageKMDPIDControllerObjectGroup : TCStorageKMDObjectGroup,
															IKMDPIDControllerObjectGroup
		{
			#region Construction
			public TCStorageKMDPIDControllerObjectGroup(IKMDObject[] objectList)
				: base(objectList)
			{
			}
			#endregion Construction
		}
		#endregion KMDPIDControllerObjectGroup Group Class

		#region KMD KMDProgramObjectGroup Group Class
		public class TCStorageKMDProgramObjectGroup : TCStorageKMDObjectGroup,
													  IKMDProgramObjectGroup
		{
			#region Construction
			public TCStorageKMDProgramObjectGroup(IKMDObject[] objectList)
				: base(objectList)
			{
			}
			#endregion Construction
		}
		#endregion KMD KMDProgramObjectGroup Group Class

		#region KMD KMDRuntimeLogObjectGroup Group Class
		public class TCStorageKMDRuntimeLogObjectGroup : TCStorageKMDObjectGroup,
														 IKMDRuntimeLogObjectGroup
		{
			#region Construction
			public TCStorageKMDRuntimeLogObjectGroup(IKMDObject[] objectList)
				: base(objectList)
			{
			}
			#endregion Construction

			#region KMDRuntimeLogObjectGroup
			/// <summary>
			/// Copies the wrapped objects into a new runtime-log array; every element must
			/// implement IKMDRuntimeLogObject.
			/// </summary>
			public IKMDRuntimeLogObject[] RuntimeLogs
			{
				get
				{
					IKMDRuntimeLogObject[] retVal =
						new IKMDRuntimeLogObject[Objects.Length];

					Objects.CopyTo(retVal, 0);

					return retVal;
				}
			}
			#endregion KMDRuntimeLogObjectGroup
		}
		#endregion KMD KMDRuntimeLogObjectGroup Group Class

		#region KMD KMDSystemGroupObjectGroup Group Class
		public class TCStorageKMDSystemGroupObjectGroup : TCStorageKMDObjectGroup,
														  IKMDSystemGroupObjectGroup
		{
			#region Construction
			public TCStorageKMDSystemGroupObjectGroup(IKMDObject[] objectList)
				: base(objectList)
			{
			}
			#endregion Construction

			#region KMDSystemGroupObjectGroup
			/// <summary>
			/// Copies the wrapped objects into a new system-group array; every element must
			/// implement IKMDSystemGroupObject.
			/// </summary>
			public IKMDSystemGroupObject[] SystemGroupPoints
			{
				get
				{
					IKMDSystemGroupObject[] retVal =
						new IKMDSystemGroupObject[Objects.Length];

					Objects.CopyTo(retVal, 0);

					return retVal;
				}
			}
			#endregion KMDSystemGroupObjectGroup
		}
		#endregion KMD KMDSystemGroupObjectGroup Group Class

		#region KMD KMDTableObjectGroup Group Class
		public class TCStorageKMDTableObjectGroup : TCStorageKMDObjectGroup,
												   IKMDTableObjectGroup
		{
			#region Construction
			public TCStorageKMDTableObjectGroup(IKMDObject[] objectList)
				: base(objectList)
			{
			}
			#endregion Construction
		}
		#endregion KMD KMDTableObjectGroup Group Class

		#region KMD KMDTrendLogObjectGroup Group Class
		public class TCStorageKMDTrendLogObjectGroup : TCStorageKMDObjectGroup,
													   IKMDTrendLogObjectGroup
		{
			#region Construction
			public TCStorageKMDTrendLogObjectGroup(IKMDObject[] objectList)
				: base(objectList)
			{
			}
			#endregion Construction

			#region KMDTrendLogObjectGroup
			/// <summary>
			/// Copies the wrapped objects into a new trend-log array; every element must implement
			/// IKMDTrendLogObject.
			/// </summary>
			public IKMDTrendLogObject[] TrendLogs
			{
				get
				{
					IKMDTrendLogObject[] retVal =
						new IKMDTrendLogObject[Objects.Length];

					Objects.CopyTo(retVal, 0);

					return retVal;
				}
			}
			#endregion KMDTrendLogObjectGroup
		}
		#endregion KMD KMDTrendLogObjectGroup Group Class
		#endregion Public sub-classes
	}
}
