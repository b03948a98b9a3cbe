// Stands in for Telerik.Windows.Zip's ZipArchive, ZipArchiveEntry and ZipArchiveMode (Telerik, outside code that can't be had):
// writes a real zip archive through System.IO.Compression. Telerik.Web.Zip is imported with nothing used from it: its
// one internal class lets other assemblies see the namespace.
using System;
using System.IO;
using System.Text;

namespace Telerik.Web.Zip { internal static class NamespaceAnchor { } }

namespace Telerik.Windows.Zip
{
    public enum ZipArchiveMode
    {
        Create
    }

    public class ZipArchive : IDisposable
    {
        private readonly System.IO.Compression.ZipArchive _archive;

        public ZipArchive(Stream stream, ZipArchiveMode mode, bool leaveOpen, Encoding entryNameEncoding)
        {
            _archive = new System.IO.Compression.ZipArchive(stream, System.IO.Compression.ZipArchiveMode.Create, leaveOpen, entryNameEncoding);
        }

        public ZipArchiveEntry CreateEntry(string entryName)
        {
            return new ZipArchiveEntry(_archive.CreateEntry(entryName));
        }

        public void Dispose()
        {
            _archive.Dispose();
        }
    }

    public class ZipArchiveEntry : IDisposable
    {
        private readonly System.IO.Compression.ZipArchiveEntry _entry;
        private Stream _stream;

        internal ZipArchiveEntry(System.IO.Compression.ZipArchiveEntry entry)
        {
            _entry = entry;
        }

        // The entry's data stream; it is written to the archive when the entry is disposed.
        public Stream Open()
        {
            return _stream ?? (_stream = _entry.Open());
        }

        public void Dispose()
        {
            _stream?.Dispose();
        }
    }
}
