/*
 * Tests the storage helpers for zip archives and for XML serialization of Hashtables and arrays.
 * FastZip runs in a separate application domain, and ZipInFolder hands its results back through
 * domain data because it runs outside the test's domain. RoundTrip writes a value inside a data
 * element and reads it back into a new instance, much as XmlSerializer would call it. Point lets
 * the tests use values that write themselves, and Uri stands for a type neither serializer
 * accepts.
 */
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
            // FastZip loads SharpZipLib from the base directory, which ends with a separator in a program's own domain
            // (not in the test runner's): it runs in such a domain here.
            AppDomain domain = AppDomain.CreateDomain("FastZip", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar });
            try
            {
                // folder comes from StorageTestBase; the callback reads it from domain data, since
                // it cannot see this instance.
                domain.SetData("folder", folder);
                domain.DoCallBack(ZipInFolder);
                // b.BIN extracted by ExtractZip must hold what ZipInFolder wrote.
                Assert.Equal("beta", File.ReadAllText(PathOf("out/b.BIN")));
                // Each result is the bool and the error joined by a space, so a success with an
                // empty error reads "True ".
                Assert.Equal("True ", domain.GetData("a"));
                Assert.Equal("alpha", File.ReadAllText(PathOf("one/a.BIN")));
                Assert.Equal("False The archive does not contain a file named 'c.BIN'", domain.GetData("c"));
            }
            finally
            {
                // Unloading in finally also releases the assemblies the domain loaded, even when
                // an assertion fails.
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// Static, so DoCallBack can run it in the other domain without this test class being
        /// passed across.
        /// </summary>
        private static void ZipInFolder()
        {
            string folder = (string)AppDomain.CurrentDomain.GetData("folder");
            string source = Path.Combine(folder, "src");
            Directory.CreateDirectory(source);
            File.WriteAllText(Path.Combine(source, "a.BIN"), "alpha");
            File.WriteAllText(Path.Combine(source, "b.BIN"), "beta");
            string zip = Path.Combine(folder, "backup.zip");
            // The whole source folder goes into backup.zip; the empty last argument is passed as
            // given.
            FastZip.CreateZip(zip, source, true, "");
            FastZip.ExtractZip(zip, Path.Combine(folder, "out"));
            foreach (string name in new[] { "a", "c" })
            {
                string error;
                // Only the named entry is extracted, into "one"; for c.BIN, which is not in the
                // zip, the call returns false and fills error.
                bool got = FastZip.GetFileFromZip(zip, name + ".BIN", Path.Combine(folder, "one"), out error);
                AppDomain.CurrentDomain.SetData(name, got + " " + error);
            }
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

            /// <summary>
            /// WriteXml makes an empty element, so one Read after the attributes moves past it and
            /// leaves the reader on the next sibling, which the enclosing serializer expects.
            /// </summary>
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

        /// <summary>
        /// Namespaces are off in both writer and reader, so the round trip uses bare element names
        /// only. MoveToContent places the reader on the data element, where ReadXml starts.
        /// </summary>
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
            // The key and value are both Points, and the second entry holds a string and an int,
            // so the table mixes self-writing and basic types.
            Hashtable table = new Hashtable { { new Point { X = 1, Y = 2 }, new Point { X = 3, Y = 4 } }, { "zone", 5 } };
            HashtableXmlSerializer readTable = RoundTrip<HashtableXmlSerializer>(new HashtableXmlSerializer(table));
            Assert.Equal(2, readTable.Table.Count);
            Assert.Equal(5, readTable.Table["zone"]);
            // Single checks that exactly one key is a Point and returns that entry, whatever order
            // the Hashtable yields.
            DictionaryEntry entry = Assert.Single(readTable.Table.Cast<DictionaryEntry>(), e => e.Key is Point);
            Assert.Equal(2, ((Point)entry.Key).Y);
            Assert.Equal(3, ((Point)entry.Value).X);

            ArrayXmlSerializer readArray = RoundTrip<ArrayXmlSerializer>(new ArrayXmlSerializer(new[] { new Point { X = 5 }, new Point { X = 6 } }));
            // The array comes back with its element type, Point[], not object[].
            Point[] points = Assert.IsType<Point[]>(readArray.Values);
            Assert.Equal(6, points[1].X);
            // Basic element types keep their type as well: int[] goes in and int[] comes back.
            Assert.Equal(new[] { 1, 2, 3 }, Assert.IsType<int[]>(RoundTrip<ArrayXmlSerializer>(new ArrayXmlSerializer(new[] { 1, 2, 3 })).Values));

            // A plain type that neither is basic nor writes itself is refused by both.
            Assert.Throws<XmlException>(() => RoundTrip<HashtableXmlSerializer>(new HashtableXmlSerializer(new Hashtable { { "site", new Uri("http://example.com/") } })));
            // A Uri is neither basic nor self-writing, so both serializers throw XmlException
            // during the round trip.
            Assert.Throws<XmlException>(() => RoundTrip<ArrayXmlSerializer>(new ArrayXmlSerializer(new[] { new Uri("http://example.com/") })));
        }
    }
}
