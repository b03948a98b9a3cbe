using System;
using System.Xml;
using System.Collections;
using System.Reflection;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace NortaZo.TC.Storage
{
	/// <summary>
	/// Helper class intened to read and write hashtable objecs as XML to saving them.
	/// </summary>
	/// <remarks>
	/// This class will serialize type names of the objects being store so <b>BOTH</b>
	/// reading and  writing sides should know and be able to find all required types
	/// (i.e. load the same assemblies etc.)
	/// <para>
	/// The hashtable being serialized should contain objects whose types are either
	/// basic (string, int, double etc.) or ones which implement <b>IXmlSerializable</b>
	/// interface. This class invokes <b>WriteXml</b> and <b>ReadXml</b> methods of such
	/// types implementing respective part of serialization logic by their own.
	/// </para>
	/// </remarks>
	/// <example>
	/// public class DesignParameters : IXmlSerializable 
	/// {
	///    private HashtableXmlSerializer m_hashTable = null;
	///
	///    public Hashtable Variables
	///    {
	///        get
	///        {
	///            return (m_hashTable == null ? null : m_hashTable.Table);
	///        }
	///        set
	///        {
	///            if (value == null) m_hashTable = null;
	///            else m_hashTable = new HashtableXmlSerializer(value);
	///        }
	///    }
	///
	///    public void WriteXml(XmlWriter xmlWriter)
	///    {
	///        if (m_hashTable != null) m_hashTable.WriteXml(xmlWriter);
	///    }
	///
	///    public void ReadXml(XmlReader xmlReader) 
	///    {
	///        HashtableXmlSerializer variables = new HashtableXmlSerializer();
	///        variables.ReadXml(xmlReader);
	///        Variables = variables.Table;
	///    }
	///}
	/// </example>
	[Serializable]
	public class HashtableXmlSerializer : IXmlSerializable
	{
		/// <summary>
		/// Returns hashtable being currently serialized to/from XML.
		/// </summary>
		public Hashtable Table
		{
			get { return m_values; }
			set { m_values = value; }
		}

		protected Hashtable m_values = new Hashtable();

		/// <summary>
		/// Initializes new instance of the <b>HashtableXmlSerializer</b> class.
		/// </summary>
		public HashtableXmlSerializer() {}

		/// <summary>
		/// Initializes new instance of the <b>HashtableXmlSerializer</b> class with
		/// a hashtable of key/value pairs.
		/// </summary>
		/// <param name="valueArray">
		/// A hashtable to be serialized/de-serialized.
		/// </param>
		public HashtableXmlSerializer(Hashtable valueArray)
		{
			m_values = valueArray;
		}

		/// <summary>
		/// This method is reserved and should not be used. When implementing 
		/// the IXmlSerializable interface, you should return null 
		/// (Nothing in Visual Basic) from this method, and instead, if specifying 
		/// a custom schema is required, apply the 
		/// System.Xml.Serialization.XmlSchemaProviderAttribute to the class.
		/// </summary>
		/// <returns>
		/// An <see cref="XmlSchema"/> that describes the XML representation of 
		/// the object that is produced by the 
		/// <see cref="IXmlSerializable.WriteXml"/> method and consumed by the 
		/// <see cref="IXmlSerializable.ReadXml"/> method or null (Nothing in
		/// Visual Basic).
		/// </returns>
		public XmlSchema GetSchema() 
		{
			return null;
		}

		/// <summary>
		/// Generates an object from its XML representation.
		/// </summary>
		/// <param name="xmlReader">The <see cref="XmlReader"/> stream from which the
		/// object is deserialized.</param>
		public void ReadXml(XmlReader xmlReader) 
		{
			bool wasEmpty = xmlReader.IsEmptyElement;
			xmlReader.Read();
			if (wasEmpty) return;

			while (xmlReader.NodeType != XmlNodeType.EndElement) 
			{
				xmlReader.ReadStartElement("entry");
				Type t = ResolveEntryType(xmlReader.GetAttribute("msdata:InstanceType"));
				xmlReader.ReadStartElement("key");
				ConstructorInfo c = t.GetConstructor(new Type[0]);
				object keyObject = typeof(IXmlSerializable).IsAssignableFrom(t) ? c.Invoke(null) : null;
				if (keyObject is IXmlSerializable)
					((IXmlSerializable)keyObject).ReadXml(xmlReader);
				else
					keyObject = xmlReader.ReadContentAs(t, null);
				xmlReader.ReadEndElement();
				t = ResolveEntryType(xmlReader.GetAttribute("msdata:InstanceType"));
				xmlReader.ReadStartElement("value");
				c = t.GetConstructor(new Type[0]);
				object valueObject = typeof(IXmlSerializable).IsAssignableFrom(t) ? c.Invoke(null) : null;
				if (valueObject is IXmlSerializable)
					((IXmlSerializable)valueObject).ReadXml(xmlReader);
				else
					valueObject = xmlReader.ReadContentAs(t, null);
				m_values.Add(keyObject, valueObject);
				xmlReader.ReadEndElement();
				xmlReader.ReadEndElement();
				xmlReader.MoveToContent();
			}
			xmlReader.ReadEndElement();
		}

		/// <summary>
		/// Resolves an entry type name and accepts only basic types or types
		/// implementing <b>IXmlSerializable</b>.
		/// </summary>
		internal static Type ResolveEntryType(string type)
		{
			int i = type.IndexOf(",");
			string typeName = type.Substring(0, i).Trim();
			string typeModule = type.Substring(i + 1).Trim();
			Assembly a = Assembly.Load(typeModule);
			Type t = a.GetType(typeName);
			if (t == null ||
				!(typeof(IXmlSerializable).IsAssignableFrom(t) || t.IsPrimitive ||
				  t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime) ||
				  t == typeof(DateTimeOffset) || t == typeof(TimeSpan) || t == typeof(byte[])))
				throw new XmlException("Unsupported entry type: " + type);
			return t;
		}

		/// <summary>
		/// Converts an object into its XML representation.
		/// </summary>
		/// <param name="xmlWriter">The <see cref="XmlWriter"/> stream to which the
		/// object is serialized.</param>
		public void WriteXml(XmlWriter xmlWriter)
		{
			foreach (DictionaryEntry dict in m_values)
			{
				xmlWriter.WriteStartElement("entry");
				xmlWriter.WriteStartElement("key");
				xmlWriter.WriteStartAttribute("msdata:InstanceType");
				xmlWriter.WriteString(dict.Key.GetType().ToString() + ", " +
					                  dict.Key.GetType().Assembly.ToString());
				xmlWriter.WriteEndAttribute();
				if (dict.Key is IXmlSerializable)
					((IXmlSerializable)dict.Key).WriteXml(xmlWriter); 
				else xmlWriter.WriteValue(dict.Key);
				xmlWriter.WriteEndElement();
				xmlWriter.WriteStartElement("value");
				xmlWriter.WriteStartAttribute("msdata:InstanceType");
				xmlWriter.WriteString(dict.Value.GetType().ToString() + ", " +
					                  dict.Value.GetType().Assembly.ToString());
				xmlWriter.WriteEndAttribute();
				if (dict.Value is IXmlSerializable)
					((IXmlSerializable)dict.Value).WriteXml(xmlWriter); 
				else xmlWriter.WriteValue(dict.Value);
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndElement();
			}
		}
	}
}
