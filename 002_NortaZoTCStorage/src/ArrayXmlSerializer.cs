using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using System.Collections;
using System.Reflection;

namespace NortaZo.TC.Storage
{
    [Serializable]
    public class ArrayXmlSerializer : IXmlSerializable
    {
        protected System.Array  m_values;
        public System.Array Values { get { return m_values; } set { m_values = value; } }

        public ArrayXmlSerializer()
        { }

        public ArrayXmlSerializer(System.Array valueArray)
        {
            m_values = valueArray;
        }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }
       
        public void ReadXml(XmlReader xmlReader)
        {
            bool performTypePass = false;
            int currentIndex = 0;
            ArrayList readValues = new ArrayList();
            
            // Move past the Element Type definition
            bool wasEmpty = xmlReader.IsEmptyElement;
            xmlReader.Read();
            if (wasEmpty)
                return;

            // Loop through the array nodes
            while (xmlReader.NodeType != XmlNodeType.EndElement)
            {
                // Read the Type data
                Type elementType = HashtableXmlSerializer.ResolveEntryType(xmlReader.GetAttribute("msdata:InstanceType"));
                xmlReader.ReadStartElement("arrayItem");

                // Create the element object
                ConstructorInfo parameterlessConstructor = elementType.GetConstructor(new Type[0]);
                object elementObject = parameterlessConstructor != null ? parameterlessConstructor.Invoke(null) : null;

                // Determine if the IXmlSerializable interface should be used to deserialize
                if (elementObject is IXmlSerializable)
                {
                    ((IXmlSerializable)elementObject).ReadXml(xmlReader);
                }
                else
                {   // Use the default method to deserialize the object
                    elementObject = xmlReader.ReadContentAs(elementType, null);
                }
                
                
                // Add the object to the array list
                currentIndex = readValues.Add(elementObject);
                
                // Determine if all of the objects are of the same type... if they are
                // then we can have a performance enhanced serialization in which we
                // can send non-base class types to the remote client
                if(currentIndex > 0 && readValues[currentIndex].GetType() != readValues[currentIndex-1].GetType())
                {   // Allow Polymorphism
                    performTypePass = true;
                }

                // Move to the next element
                xmlReader.ReadEndElement();
                xmlReader.MoveToContent();
            }
            xmlReader.ReadEndElement();

            // Copy the values from the ArrayList back to a new System.Array var
            if (performTypePass)
            {
                m_values = Array.CreateInstance(typeof(object), readValues.Count);
            }
            else
            {
                m_values = Array.CreateInstance(readValues[0].GetType(), readValues.Count);
            }
            for (int i = 0; i < m_values.Length; i++)
            {
                m_values.SetValue(readValues[i], i);
            }
        }

        public void WriteXml(XmlWriter xmlWriter)
        {
            for (int i = 0; i < m_values.Length; i++)
            {
                xmlWriter.WriteStartElement("arrayItem");
                xmlWriter.WriteStartAttribute("msdata:InstanceType");
                xmlWriter.WriteString(m_values.GetValue(i).GetType().ToString() + ", " + m_values.GetValue(i).GetType().Assembly.ToString());
                xmlWriter.WriteEndAttribute();
                if (m_values.GetValue(i) is IXmlSerializable)
                {
                    ((IXmlSerializable)m_values.GetValue(i)).WriteXml(xmlWriter);
                }
                else
                {   // Use the default method to serialize the object
                    xmlWriter.WriteValue(m_values.GetValue(i));
                }
                xmlWriter.WriteEndElement();
            }
        }

        #endregion
    }
}
