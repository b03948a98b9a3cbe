using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Xunit;

namespace NortaZo.TC.Storage.Tests
{
    public class UtilityTests : StorageTestBase
    {
        [Fact]
        public void FastZipCreatesExtractsAndGetsOneFile()
        {
            string source = PathOf("src");
            Directory.CreateDirectory(source);
            File.WriteAllText(Path.Combine(source, "a.BIN"), "alpha");
            File.WriteAllText(Path.Combine(source, "b.BIN"), "beta");
            string zip = PathOf("backup.zip");
            FastZip.CreateZip(zip, source, true, "");
            FastZip.ExtractZip(zip, PathOf("out"));
            Assert.Equal("beta", File.ReadAllText(Path.Combine(PathOf("out"), "b.BIN")));

            string error;
            Assert.True(FastZip.GetFileFromZip(zip, "a.BIN", PathOf("one"), out error), error);
            Assert.Equal("alpha", File.ReadAllText(Path.Combine(PathOf("one"), "a.BIN")));
            Assert.False(FastZip.GetFileFromZip(zip, "c.BIN", PathOf("one"), out error));
            Assert.Equal("The archive does not contain a file named 'c.BIN'", error);
        }

        /// <summary>A value the serializers can write: they take types that write themselves.</summary>
        public class Point : IXmlSerializable
        {
            public int X;
            public int Y;

            public XmlSchema GetSchema()
            {
                return null;
            }

            public void ReadXml(XmlReader reader)
            {
                X = int.Parse(reader.GetAttribute("x"));
                Y = int.Parse(reader.GetAttribute("y"));
                reader.Read();
            }

            public void WriteXml(XmlWriter writer)
            {
                writer.WriteStartElement("point");
                writer.WriteAttributeString("x", X.ToString());
                writer.WriteAttributeString("y", Y.ToString());
                writer.WriteEndElement();
            }
        }

        private static T RoundTrip<T>(IXmlSerializable value) where T : IXmlSerializable, new()
        {
            StringWriter xml = new StringWriter();
            using (XmlTextWriter writer = new XmlTextWriter(xml) { Namespaces = false })
            {
                writer.WriteStartElement("data");
                value.WriteXml(writer);
                writer.WriteEndElement();
            }
            T read = new T();
            using (XmlTextReader reader = new XmlTextReader(new StringReader(xml.ToString())) { Namespaces = false })
            {
                reader.MoveToContent();
                read.ReadXml(reader);
            }
            return read;
        }

        [Fact]
        public void HashtableAndArraySerializersRoundTrip()
        {
            Hashtable table = new Hashtable { { new Point { X = 1, Y = 2 }, new Point { X = 3, Y = 4 } } };
            HashtableXmlSerializer readTable = RoundTrip<HashtableXmlSerializer>(new HashtableXmlSerializer(table));
            DictionaryEntry entry = Assert.Single(readTable.Table.Cast<DictionaryEntry>());
            Assert.Equal(2, ((Point)entry.Key).Y);
            Assert.Equal(3, ((Point)entry.Value).X);

            ArrayXmlSerializer readArray = RoundTrip<ArrayXmlSerializer>(new ArrayXmlSerializer(new[] { new Point { X = 5 }, new Point { X = 6 } }));
            Point[] points = Assert.IsType<Point[]>(readArray.Values);
            Assert.Equal(6, points[1].X);
        }
    }
}
