using System;
using System.Collections;
using System.IO;
using NortaZo.TC.BACGlobals;
using NortaZo.TC.Globals;
using NortaZo.TC.CodeCompiler;
using NortaZo.TC.BACnetSchedulePeriod;


namespace NortaZo.TC.Storage
{
	// This provides data to be used in a file, which is consistent with 
	// the data sets we use for Device
	public class BACStageStorage
	{
		/// <summary>
		/// Static, so one resolver is shared by every instance. Nothing in this class assigns it;
		/// it is passed unchanged to Compile in writeBacStageControlBasc.
		/// </summary>
		public static NortaZo.TC.BACGlobals.IBacnetControlBasicNameResolver NameResolver;
		protected String m_FilePath; 
		protected BACnetDeviceDS m_DeviceDataset;
		protected UInt32 m_DeviceInstance;
		/// <summary>
		/// Main object list, cleared and refilled by both LoadBacNetData and getData. writeStatus
		/// sorts it in place, so its order after a write is not load order.
		/// </summary>
		protected System.Collections.ArrayList m_DeviceObjectList = new ArrayList(); 
		/// <summary>
		/// The vendor, model and firmware fields are fallbacks that the properties below return
		/// when nothing in the object list gives a value.
		/// </summary>
		protected UInt32 m_VendorID = 28;
		protected string m_ModelName = "BAC-7401C";
		protected string m_FirmwareRevision = "";
		/// <summary>
		/// Filled only by getData; getProgramCodeForProgram reads it to find Control Basic objects
		/// by program number.
		/// </summary>
		protected System.Collections.ArrayList m_ControlBasicObjectList = new ArrayList();	
		/// <summary>
		/// Program objects gathered by LoadBacNetData, which loadControlBasicFromProgrm matches
		/// against by instance number.
		/// </summary>
		protected System.Collections.ArrayList m_ProgramObjectList = new ArrayList();	
		
		public BACStageStorage() {}
		/// <summary>
		/// Loads at once. A null dataset or any load error is logged rather than thrown, so
		/// construction still succeeds, possibly with an empty or partial list.
		/// </summary>
		public BACStageStorage(BACnetDeviceDS deviceDataset, string path)
		{
			m_FilePath = path;
			m_DeviceDataset = deviceDataset;
			LoadBacNetData();
		}
		
		public String FilePath
		{
			get {return m_FilePath;}
			set {m_FilePath = value;}
		}
		public String ModelName
		{
			// Each read rescans the object list, and a non-empty name from a Status object
			// overwrites the stored value, so a value set earlier only survives while the list
			// yields no such name.
			get 
			{
				string modelName = getModelName();
				if(modelName != String.Empty)
					m_ModelName = modelName;

				return m_ModelName;
			}
			set {m_ModelName = value;}
		}
		public String FirmwareVersion
		{
			// Same pattern as ModelName, taking the firmware from the device object whenever the
			// list yields a non-empty one.
			get 
			{
				string firmware = getFirmwareVersion();
				if(firmware != String.Empty)
					m_FirmwareRevision = firmware;
				return m_FirmwareRevision;
			}
			set {m_FirmwareRevision = value;}
		}
		public UInt32 VendorID
		{
			get {return m_VendorID;}
			set {m_VendorID = value;}
		}

		/// <summary>
		/// When several Status objects match, the last one in list order wins; with none, the
		/// result is empty.
		/// </summary>
		public string getModelName()
		{
			string modelName = string.Empty;
			foreach(BACStageDeviceObject deviceObj in DeviceObjectList)
			{
				if(deviceObj.localObjectType == TORDAVEXLocalObjectType.Status)
					modelName = deviceObj.getMyModelName();
			}
			return modelName;
		}
		/// <summary>
		/// Last OBJECT_DEVICE entry in the list wins; with none, the result is empty so the
		/// FirmwareVersion getter keeps its stored value.
		/// </summary>
		public string getFirmwareVersion()
		{
			string firmware = string.Empty;
			foreach(BACStageDeviceObject deviceObj in DeviceObjectList)
			{
				if(deviceObj.BACStacObjectType == BACstac_Object_Type.OBJECT_DEVICE)
					firmware = deviceObj.getMyFirmwareVersion();
			}
			return firmware;
		}

		public System.Collections.ArrayList DeviceObjectList
		{
			get{return m_DeviceObjectList;}
		}
		#region LoadBacNetData
		public bool LoadBacNetData()
		{
			bool success = true;
			try
			{
				// Throwing sends the null case through the same logging path and makes the method
				// return false.
				if(m_DeviceDataset == null)
					throw new Exception("empty data");
				
				m_ProgramObjectList.Clear();
				BACStageDeviceObject BacnetObject;
				BacnetObject = new BACStageDeviceObject();
				VendorID = m_DeviceDataset.ObjectList.VendorID;
				FirmwareVersion = m_DeviceDataset.ObjectList.FirmwareRevision;
				ModelName = m_DeviceDataset.ObjectList.ModelName;
				// Cleared before the rebuild so that repeated loads do not duplicate objects.
				DeviceObjectList.Clear();
				foreach(BACnetDeviceDS.ObjectListRow ObjectRow in m_DeviceDataset.ObjectList)
				{
					BacnetObject = new BACStageDeviceObject();
					BacnetObject.InstanceNumber = ObjectRow.ObjectInstance;
					BacnetObject.Name = ObjectRow.ObjectName;
					BACstac_Object_Type temp = (BACstac_Object_Type)ObjectRow.ObjectType;
					BacnetObject.BACStacObjectType = temp;
					// File objects are routed by instance number. For example, instance 125 keeps
					// FileInstance 125, gets InstanceNumber 5 and becomes an InputTable. Instances
					// 101 through 120 are skipped entirely, with no properties and no list entry.
					// Instance 13 becomes a NetSensor, and other file instances keep their
					// defaults.
					if(temp == BACstac_Object_Type.OBJECT_FILE)
					{
						// now test if it is an input table
						if(ObjectRow.ObjectInstance> 120)
						{
							BacnetObject.FileInstance = ObjectRow.ObjectInstance;
							BacnetObject.InstanceNumber = ObjectRow.ObjectInstance - 120;
							
							BacnetObject.localObjectType = TORDAVEXLocalObjectType.InputTable;
							}
						else if( (ObjectRow.ObjectInstance > 100) && (ObjectRow.ObjectInstance < 121))
						{
							continue;
						}
						else if(ObjectRow.ObjectInstance == 13)
						{
							BacnetObject.FileInstance = ObjectRow.ObjectInstance;
							BacnetObject.InstanceNumber = ObjectRow.ObjectInstance;
							BacnetObject.localObjectType = TORDAVEXLocalObjectType.NetSensor;
						}
					}	
					BACnetDeviceDS.ObjectPropertyRow[] ObjectPropertyRowList;
					// Lookup uses the row's own instance number, not the InstanceNumber adjusted
					// above, so an input table at 125 still finds its properties under 125.
					ObjectPropertyRowList = m_DeviceDataset.ObjectProperty.FindByObjectInstanceObjectType(ObjectRow.ObjectInstance, ObjectRow.ObjectType);
					foreach(BACnetDeviceDS.ObjectPropertyRow PropertyRow in ObjectPropertyRowList)
					{
						BACStageObjectProperty BacnetProperty = new BACStageObjectProperty();
						BacnetProperty.TheTORDAVEXPropertyId = PropertyRow.PropertyID;
						BacnetProperty.ThePropertyValue = PropertyRow.PropertyValue;
						BacnetProperty.ThePropertySupport = (PropertySupport)PropertyRow.PropertySupport;
						BacnetProperty.TheDataType = PropertyRow.DataType;
						// On program objects the Control Basic property is moved to a new
						// ProgramSource object typed as a file, sharing the program's instance
						// number. That object enters the list before its program. All other
						// properties stay on the program.
						if(BacnetObject.BACStacObjectType == BACstac_Object_Type.OBJECT_PROGRAM)
						{
							// The id is tested with "is" before casting because ids can also be
							// BACstac_Property_ID values, as the file-size check further down
							// shows.
							if((BacnetProperty.TheTORDAVEXPropertyId is TORDAVEXPropertyIdentifier) && ((int)(TORDAVEXPropertyIdentifier)BacnetProperty.TheTORDAVEXPropertyId == (int)TORDAVEXPropertyIdentifier.PROPRIETARY_PROPERTY_CONTROL_BASIC))
							{
								BACStageDeviceObject controlBasic = new BACStageDeviceObject();
								controlBasic.localObjectType = TORDAVEXLocalObjectType.ProgramSource;
								controlBasic.InstanceNumber = BacnetObject.InstanceNumber;
								controlBasic.BACStacObjectType = BACstac_Object_Type.OBJECT_FILE;
								controlBasic.AddPropertyList(BacnetProperty);
								DeviceObjectList.Add(controlBasic);
							}
							else
								BacnetObject.AddPropertyList(BacnetProperty);
						}
						else
							BacnetObject.AddPropertyList(BacnetProperty);
				
					}
					// Program objects go into both lists; DeviceObjectList gets every object that
					// was not skipped.
					if(BacnetObject.BACStacObjectType == BACstac_Object_Type.OBJECT_PROGRAM)
						m_ProgramObjectList.Add(BacnetObject);
					
					// now add the object to out device list
					DeviceObjectList.Add(BacnetObject);
				}
			}
			catch (Exception ex)		
			{
				// Errors are logged and turned into a false result; objects added before the
				// failure stay in the list.
				Globals.TCLogger.Write(ex.Message + ex.StackTrace, 
					"Error", 
					1,
					1,
					System.Diagnostics.TraceEventType.Error,
					"BACStageStorage.LoadBacNetData()",
					null);
				string msg = ex.Message;
				success = false;
			}
			return success;
		}
		#endregion
		#region loadControlBasicFromProgrm
		/// <summary>
		/// For each ControlBasic object, copies the Control Basic property of every program object
		/// with the same instance number onto it. The same property instances are shared between
		/// both objects, not copies.
		/// </summary>
		protected void loadControlBasicFromProgrm()
		{
			foreach(BACStageDeviceObject boj in DeviceObjectList)
			{
				if(boj.localObjectType == TORDAVEXLocalObjectType.ControlBasic)
				{
					foreach(BACStageDeviceObject boj1 in m_ProgramObjectList)
					{
						if(boj.InstanceNumber == boj1.InstanceNumber)
						{
							foreach(BACStageObjectProperty prop in boj1.PropertyList)
							{
								if((prop.TheTORDAVEXPropertyId is TORDAVEXPropertyIdentifier) && ((int)(TORDAVEXPropertyIdentifier)prop.TheTORDAVEXPropertyId == (int)TORDAVEXPropertyIdentifier.PROPRIETARY_PROPERTY_CONTROL_BASIC))
									boj.AddPropertyList(prop);
							}
						}
					}
				}
			}
		}
		#endregion
		#region GetData
		public void getData()
		{
			StreamReader sr = null;
			try
			{
				// we have to retry because there are situations 
				// where the file might be modified by another process when we access it
				for( int retryCount = 0; retryCount++ < 5; )
				{
					try
					{
						sr = File.OpenText(m_FilePath);
						break;
					}
					catch(IOException)
					{
						// wait before we try again
						System.Threading.Thread.Sleep(retryCount*100);
					}
				}
				// Numbering starts at 121 for input tables and 101 for Control Basic, the same
				// ranges LoadBacNetData treats as input tables and skips. Each header of that kind
				// takes the next number in file order.
				uint inputTableInstanceNumber = 121;
				uint controlBasicInstanceNumber = 101;
				uint cbCount = 1;
				uint pgCount = 1;
				String buf = null;
				BACStageDeviceObject obj = null;
				// Only the main list is cleared here; properties from the file attach to new
				// objects.
				m_DeviceObjectList.Clear();
				while ((buf = sr.ReadLine()) != null)
				{
					// find out if this is the next device object
					if (buf.IndexOf('[') >= 0  && buf.IndexOf(']') >= 0 )
					{
						obj = new BACStageDeviceObject();
						obj.RawLine = buf;
						if(obj.localObjectType == TORDAVEXLocalObjectType.None)
							obj.FileInstance = 13;
						else if(obj.localObjectType == TORDAVEXLocalObjectType.InputTable)
						{
							obj.FileInstance = inputTableInstanceNumber;
							inputTableInstanceNumber++;
						}
						else if(obj.localObjectType == TORDAVEXLocalObjectType.ControlBasic)
						{
							obj.FileInstance = controlBasicInstanceNumber;
							controlBasicInstanceNumber++;

							// Names run CB_1, CB_2 in file order. Device-level vendor, firmware
							// and model are copied on, with the getters scanning only the objects
							// read so far.
							obj.Name = "CB_" + cbCount;
							cbCount++;
							obj.VendorID = VendorID;
							obj.FirmwareRevion =  FirmwareVersion;
							obj.ModelName = ModelName;
						}

						if(obj.BACStacObjectType  == BACstac_Object_Type.OBJECT_PROGRAM)
						{
							// Programs are named PROG_1, PROG_2 in file order, independent of the
							// CB counter.
							obj.Name = "PROG_" + pgCount;
							pgCount++;
						}
						// Objects left with an empty name are not kept, yet following lines still
						// attach to obj, so those properties are discarded with it.
						if(obj.Name != String.Empty)
						{
							m_DeviceObjectList.Add(obj);
							if(obj.localObjectType == TORDAVEXLocalObjectType.ControlBasic)
								m_ControlBasicObjectList.Add(obj);
						}
					}
					else if (obj != null)
					{
						BACStageObjectProperty bsObjProp = new BACStageObjectProperty();
						bsObjProp.RawLine = buf;
						obj.AddPropertyList(bsObjProp);
					}
				}
			}
			catch (Exception ex)
			{
				// Logged and swallowed; the caller gets no signal, and the list may hold only the
				// objects read before the error.
				Globals.TCLogger.Write(ex.Message + ex.StackTrace, 
					"Error", 
					1,
					1,
					System.Diagnostics.TraceEventType.Error,
					"BACStageStorage.getData()",
					null);
				string msg = ex.Message;
			}
			finally
			{
				if(sr != null)
					sr.Close();
			}
		}
		#endregion
		#region getProgramCodeForProgram
		/// <summary>
		/// For each program object, finds Control Basic objects with the same ProgramNumber and
		/// appends their Control Basic source, test entity and file size properties. These are the
		/// same property instances, not copies. Calling it twice appends them again. Exceptions are
		/// silently dropped.
		/// </summary>
		public void getProgramCodeForProgram()
		{
			try
			{
				foreach(BACStageDeviceObject deviceObj in m_DeviceObjectList)
				{
					if(deviceObj.BACStacObjectType == BACstac_Object_Type.OBJECT_PROGRAM)
					{
						foreach(BACStageDeviceObject controlBasicObj in m_ControlBasicObjectList)
						{
							if(deviceObj.ProgramNumber == controlBasicObj.ProgramNumber)
							{
								foreach(BACStageObjectProperty prop in controlBasicObj.PropertyList)
								{
									if((prop.TheTORDAVEXPropertyId is TORDAVEXPropertyIdentifier) && ((int)(TORDAVEXPropertyIdentifier)prop.TheTORDAVEXPropertyId == (int)TORDAVEXPropertyIdentifier.PROPRIETARY_PROPERTY_CONTROL_BASIC))
										deviceObj.PropertyList.Add(prop);

									if((prop.TheTORDAVEXPropertyId is TORDAVEXPropertyIdentifier) && ((int)(TORDAVEXPropertyIdentifier)prop.TheTORDAVEXPropertyId == (int)TORDAVEXPropertyIdentifier.PROPRIETARY_PROPERTY_TEST_ENTITY))
										deviceObj.PropertyList.Add(prop);

									if((prop.TheTORDAVEXPropertyId is BACstac_Property_ID) && ((BACstac_Property_ID)prop.TheTORDAVEXPropertyId == BACstac_Property_ID.PROP_FILE_SIZE))
										deviceObj.PropertyList.Add(prop);
								}
							}
						}
					}
				} 
			}
			catch (Exception ex)
			{
				String msg= ex.Message;
			}
		}
		#endregion
		// write out a .bac file
		#region WriteBACFile
		public bool WriteBACFile(out string errorMessage)
		{
			StreamWriter bacStream = null;
			try
			{
				bacStream = new StreamWriter(m_FilePath);
				if( !writeStatus(bacStream, out errorMessage) )
					return false;
				errorMessage = String.Empty;
				return true;
			}
			catch (Exception ex)
			{
				errorMessage = ex.ToString();
				return false;
			}
			finally
			{
				if( bacStream != null )
					bacStream.Close();
			}
		}
		protected bool writeStatus(StreamWriter sw, out string errorMessage)
		{
			try
			{
				ArrayList objectTypeList = new ArrayList();
				// Date and time use the current culture's formats.
				sw.WriteLine("[STATUS]");
				sw.WriteLine("DATE=" + DateTime.Today.ToShortDateString());
				sw.WriteLine("TIME=" + DateTime.Now.ToLongTimeString());
				sw.WriteLine("SW_VERSION=2.4.0.37 ");
				sw.WriteLine("MODEL=" + ModelName);
				sw.WriteLine("BACKUP=OK");
				// The default sort uses the objects' own comparison. Distinct, non-blank type
				// strings are then collected in that order and each written once as TYPE=OK.
				DeviceObjectList.Sort();
				foreach(BACStageDeviceObject dObj in DeviceObjectList)
				{
					string objType = dObj.ObjectTypeToString();
					objType = objType.Trim();
					if(objType.Length > 0 && !objectTypeList.Contains(objType))
						objectTypeList.Add(objType);
					// The last device object's instance is stored here, and
					// writeBacStageControlBasc passes it to the compiler. This loop must run
					// before any section is written.
					if(dObj.BACStacObjectType == BACstac_Object_Type.OBJECT_DEVICE)
						m_DeviceInstance = dObj.InstanceNumber;
				}
				foreach(string objType in objectTypeList)
				{
						if(objType.Trim() != String.Empty)
							sw.WriteLine(objType + "=OK");
				}
				// Writing "\n" with WriteLine yields an extra blank line, separating the header
				// and each section.
				sw.WriteLine("\n");
				// Re-sorted with ObjectDataSort, which sets the section order independently of the
				// type list above.
				DeviceObjectList.Sort(new ObjectDataSort());

				foreach(BACStageDeviceObject dObj in DeviceObjectList)
				{
					// Objects without a title produce no section at all.
					if(dObj.BacStageObjectTitle == String.Empty)
						continue;
					sw.WriteLine(dObj.BacStageObjectTitle);
					// The first failing object stops the whole write, and its error message is
					// passed up.
					if(!writeObjectProperties(dObj, sw, out errorMessage))
						return false;
					sw.WriteLine("\n");
				}
			}
			catch (Exception ex)
			{
				errorMessage = ex.ToString();
				return false;
			}

			errorMessage = String.Empty;
			return true;			
		}
		/// <summary>
		/// Local type checks come first, so ProgramSource, InputTable and None objects are handled
		/// by their own writers whatever their object type. Calendar, trend log, notification class
		/// and schedule use their own output lists; everything else falls to the generic branch.
		/// </summary>
		protected bool writeObjectProperties(BACStageDeviceObject deviceObj, StreamWriter sw, out string errorMessage)
		{
			try
			{
				if(deviceObj.localObjectType == TORDAVEXLocalObjectType.ProgramSource)
				{
					if(!writeBacStageControlBasc(deviceObj, sw, out errorMessage))
						return false;
				}
				else if(deviceObj.localObjectType == TORDAVEXLocalObjectType.InputTable)
				{
					// Input tables below FileInstance 126 are written as a single X column; 126
					// and above as X/Y pairs. For example, 123 goes to writeInputTable and 127 to
					// writeControlBasicTable.
					if(deviceObj.FileInstance < 126)
						writeInputTable(deviceObj, sw);
					else if (deviceObj.FileInstance >= 126)
						writeControlBasicTable(deviceObj, sw);
				}
				else if(deviceObj.localObjectType == TORDAVEXLocalObjectType.None)
				{
					writeBacStageNetSensor(deviceObj, sw);
				}
				else if(deviceObj.BACStacObjectType == BACstac_Object_Type.OBJECT_CALENDAR)
				{
					foreach(string property in deviceObj.getBacStageCalendarOutput())
						sw.WriteLine(property);
				}
				else if(deviceObj.BACStacObjectType == BACstac_Object_Type.OBJECT_TREND_LOG)
				{
					foreach(string property in deviceObj.getBacStagetTrendOutput())
						sw.WriteLine(property);
				}
				else if(deviceObj.BACStacObjectType == BACstac_Object_Type.OBJECT_NOTIFICATION_CLASS)
				{
					foreach(string property in deviceObj.getBacStageNotificationProperty())
						sw.WriteLine(property);
				}
				else if(deviceObj.BACStacObjectType == BACstac_Object_Type.OBJECT_SCHEDULE)
				{
					foreach(string property in deviceObj.getBacStageScheduleProperty())
						sw.WriteLine(property);
				}
				else
				{
					// The generic branch calls GetOutputPropertyList first, and values whose
					// IsEmpty is true write no line.
					deviceObj.GetOutputPropertyList();
					foreach(BACStageObjectProperty prop in deviceObj.BacStageOutputPropertyList)
					{
						if(!prop.MyBacStageDataValue.IsEmpty())
							sw.WriteLine(prop.MyBacStageDataValue.ToString());
					}
				}
			}
			catch (Exception ex)
			{
				errorMessage = ex.ToString();
				return false;
			}

			errorMessage = String.Empty;
			return true;			
		}
		/// <summary>
		/// Only the first input-table property is used. For example, values {0.5, 2} write X1=0.5
		/// and X2=2 in the current culture's number format, and a null array writes nothing.
		/// </summary>
		protected void writeInputTable(BACStageDeviceObject deviceObj, StreamWriter sw)
		{
			foreach(BACStageObjectProperty prop in deviceObj.BacStageOutputPropertyList)
			{
				if((prop.TheTORDAVEXPropertyId is TORDAVEXPropertyIdentifier) && ((int)(TORDAVEXPropertyIdentifier)prop.TheTORDAVEXPropertyId == (int)TORDAVEXPropertyIdentifier.PROPRIETARY_PROPERTY_INPUT_TABLE))
				{
					float[] inTable = (float[])prop.ThePropertyValue;
					if(inTable == null)
						break;
					for(int i = 0; i < inTable.Length; i++)
					{
						sw.WriteLine("X"+(i+1) +"=" + inTable[i]);
					}
					break;
				}
			}
		}
		/// <summary>
		/// Each row of the two-column array writes one X/Y pair. For example, rows [1,10] and
		/// [2,20] give X1=1, Y1=10, X2=2, Y2=20. A failed cast is swallowed, and lines already
		/// written stay in the file.
		/// </summary>
		protected void writeControlBasicTable(BACStageDeviceObject deviceObj, StreamWriter sw)
		{
			try 
			{
				foreach(BACStageObjectProperty prop in deviceObj.BacStageOutputPropertyList)
				{
					if((prop.TheTORDAVEXPropertyId is TORDAVEXPropertyIdentifier) && ((int)(TORDAVEXPropertyIdentifier)prop.TheTORDAVEXPropertyId == (int)TORDAVEXPropertyIdentifier.PROPRIETARY_PROPERTY_CONTROL_BASIC_TABLE))
					{
						float[,] customTable = (float[,])prop.ThePropertyValue;
						if(customTable == null)
							break;
						for(int i = 0; i < customTable.GetLength(0); i++)
						{
							sw.WriteLine("X"+(i+1) +"=" + customTable[i,0]);
							sw.WriteLine("Y"+(i+1) +"=" + customTable[i,1]);
						}
						break;
					}
				}
			}
			catch (Exception ex)
			{
				string msg = ex.Message;
			}
		}
		/// <summary>
		/// Collects the button array and the blanking flag from the properties, then writes the
		/// calibration from the first button, auto-blank as 0 or 1, and the object version. It then
		/// writes one numbered group per button and empty groups up to 8. For example, 3 buttons
		/// fill groups 1 to 3 and leave 4 to 8 blank; with 8 or more, the padding loop writes
		/// nothing.
		/// </summary>
		protected void writeBacStageNetSensor(BACStageDeviceObject deviceObj, StreamWriter sw)
		{
			BACnetNetSensorButton[] netSensorButtons = null;
			bool blanking = false;
			int NetSensorAutoBlanking = 0;
			foreach(BACStageObjectProperty prop in deviceObj.BacStageOutputPropertyList)
			{
				if((prop.TheTORDAVEXPropertyId is TORDAVEXPropertyIdentifier) && ((int)(TORDAVEXPropertyIdentifier)prop.TheTORDAVEXPropertyId == (int)TORDAVEXPropertyIdentifier.PROPRIETARY_PROPERTY_NETWORKSENSOR_BUTTONS))
				{
					netSensorButtons = (BACnetNetSensorButton[])prop.ThePropertyValue;
				}
				else if((prop.TheTORDAVEXPropertyId is TORDAVEXPropertyIdentifier) && ((int)(TORDAVEXPropertyIdentifier)prop.TheTORDAVEXPropertyId == (int)TORDAVEXPropertyIdentifier.MULTI_STATE_OUTPUT))
				{
					if(prop.ThePropertyValue is bool[])
					{
						bool[] bValue = (bool[])prop.ThePropertyValue;
						// A bool array contributes only its first element; any other value is cast
						// directly to bool.
						blanking = bValue[0];
					}
					else
						blanking = (bool)prop.ThePropertyValue;

					if(blanking)
						NetSensorAutoBlanking = 1;

				}
			}
			double CalibrationOffset = 0;
			string ActiveTextValue = "On";
			string InactiveTextValue = "Off";
			int numberOfButtons = 0;

			if(netSensorButtons != null)
			{
				if(netSensorButtons.Length > 0)
				{
					CalibrationOffset = netSensorButtons[0].Calibration;
					numberOfButtons = netSensorButtons.Length;
				}
				sw.WriteLine("NetSensorCalibration=" + CalibrationOffset);
				sw.WriteLine("NetSensorAutoBlank=" + NetSensorAutoBlanking.ToString());
				sw.WriteLine("ObjectVersion=1");

				for(int i = 0; i < netSensorButtons.Length; i++)
				{
					string objInstance = "";
					// The binding stays blank for display formats 12 and 14 or when the button has
					// no ObjectID.
					if(netSensorButtons[i].DisplayFormat != (uint)12 && netSensorButtons[i].DisplayFormat != (uint)14 && netSensorButtons[i].ObjectID != null)
						objInstance = netSensorButtons[i].ObjectID.ToMnemonic();

					// The texts are passed by ref, so each button starts from the previous
					// button's texts. The padding groups repeat the last values, or On/Off when
					// there are no buttons.
					deviceObj.getBacStageNetSensorBinaryText(netSensorButtons[i].DisplayFormat, ref ActiveTextValue, ref InactiveTextValue);

					sw.WriteLine("NetSensorBinding" + (i+1) + "=" + objInstance);
					sw.WriteLine("NetSensorRange" + (i+1) + "="+ deviceObj.getBacStageNetSensorDisplayFormat(netSensorButtons[i].DisplayFormat));
					sw.WriteLine("NetSensorReadWrite" + (i+1) + "=" + netSensorButtons[i].Permission);
					sw.WriteLine("InactiveText" + (i+1) + "=" + InactiveTextValue);
					sw.WriteLine("ActiveText" + (i+1) + "=" + ActiveTextValue);
					sw.WriteLine("OCVFlag" + (i+1) + "=" + deviceObj.ConvertBoolToBacStageData(netSensorButtons[i].RetainChanges));
				}
			}
			else
			{
				sw.WriteLine("NetSensorCalibration=" + CalibrationOffset);
				sw.WriteLine("NetSensorAutoBlank=" + NetSensorAutoBlanking.ToString());
				sw.WriteLine("ObjectVersion=1");
			}

			
			for(int i = numberOfButtons; i < 8; i++)
			{
				sw.WriteLine("NetSensorBinding" + (i+1) + "=");
				sw.WriteLine("NetSensorRange" + (i+1) + "=");
				sw.WriteLine("NetSensorReadWrite" + (i+1) + "=");
				sw.WriteLine("InactiveText" + (i+1) + "=" + InactiveTextValue);
				sw.WriteLine("ActiveText" + (i+1) + "=" + ActiveTextValue);
				sw.WriteLine("OCVFlag" + (i+1) + "=");
			}
		}
		protected bool writeBacStageControlBasc(BACStageDeviceObject deviceObj, StreamWriter sw, out string errorMessage)
		{
			// program source
			string source = string.Empty;
			foreach(BACStageObjectProperty prop in deviceObj.BacStageOutputPropertyList)
			{
				if((prop.TheTORDAVEXPropertyId is TORDAVEXPropertyIdentifier) && ((int)(TORDAVEXPropertyIdentifier)prop.TheTORDAVEXPropertyId == (int)TORDAVEXPropertyIdentifier.PROPRIETARY_PROPERTY_CONTROL_BASIC))
				{
					source = (string)prop.ThePropertyValue;
					// now compile it to code
					try
					{
						byte[] code = null;
						bool success = new NortaZo.TC.CodeCompiler.Compiler().Compile((UInt16)VendorID, ModelName, FirmwareVersion, m_DeviceInstance, deviceObj.ProgramNumber, 1, 4, null, NameResolver, source, ref code);
						if(!success)
						{
							errorMessage = "Failed to compile Control Basic";
							return false;
						}
						if(code != null)
						{
							// decompile it to update our line numbers
							string decblock = string.Empty;
							if (!new NortaZo.TC.CodeCompiler.Compiler().Decompile((UInt16)VendorID, ModelName, FirmwareVersion, m_DeviceInstance, deviceObj.ProgramNumber, deviceObj.ToString(), code, out decblock, out errorMessage))
								return false;
							 if(decblock != String.Empty)
								 source = decblock;
						}
					}
					catch (Exception ex)
					{
						errorMessage = ex.ToString();
						return false;
					}
				}
			}
			// The source is written as Line1, Line2 and so on, then an <EOF> line. For example,
			// "A\nB" gives Line1=A, Line2=B, Line3=<EOF>. A source of one visible character or
			// less writes nothing, not even <EOF>.
			if(source.Trim().Length > 1)
			{
				StringReader src = null;
				try
				{
					src = new StringReader(source);
					string line = null;
					int lineNo = 1;
					while ((line = src.ReadLine()) != null)
					{
						sw.WriteLine("Line" + lineNo + "=" +line);
						lineNo++;
					}
					sw.WriteLine("Line" + lineNo + "=<EOF>");
				}
				catch (Exception ex)
				{
					errorMessage = ex.ToString();
					return false;
				}
				finally
				{
					if (src != null)
						src.Close();
				}
			}

			errorMessage = String.Empty;
			return true;
		}
		#endregion

	}
}
