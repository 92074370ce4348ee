// Archive: the ZIP container of a package (the parts of a presentation file and the resource packages), read
// and written through System.IO.Compression. Written from its callers: opened from a stream or a path, its
// entries listed, found by name, read, and the archive written to a stream. IResourceSource is one entry;
// the two hashed names of its size and its stream are the names other callers give GetSize and OpenStream,
// and the hashed name on Archive is the call that writes it.
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;

internal interface IResourceSource
{
    string GetName();
    bool IsDirectory();
    int GetSize();
    Stream OpenStream();
    void CopyTo(Stream output);
    int __n8722616204217eddb39e7df9();
    Stream __ncd70bea023f752a0564abb6e();
}

internal class Archive : IEnumerable, IDisposable
{
    private readonly ZipArchive zip;
    private readonly Stream ownedStream;
    private readonly ArrayList entries = new ArrayList();

    internal Archive()
    {
    }

    internal Archive(string path)
        : this(File.OpenRead(path), true)
    {
    }

    private Archive(Stream stream, bool ownsStream)
    {
        zip = new ZipArchive(stream, ZipArchiveMode.Read, !ownsStream);
        if (ownsStream)
        {
            ownedStream = stream;
        }
        foreach (ZipArchiveEntry entry in zip.Entries)
        {
            entries.Add(new Entry(entry));
        }
    }

    internal static Archive Open(Stream stream)
    {
        return new Archive(stream, false);
    }

    internal IEnumerator GetEntries()
    {
        return entries.GetEnumerator();
    }

    public IEnumerator GetEnumerator()
    {
        return entries.GetEnumerator();
    }

    // Part names are matched without their leading '/' and without regard to case, as package part names are.
    internal IResourceSource GetEntry(string name)
    {
        if (name == null)
        {
            return null;
        }
        string wanted = name.TrimStart('/').Replace('\\', '/');
        foreach (Entry entry in entries)
        {
            if (string.Equals(entry.GetName(), wanted, StringComparison.OrdinalIgnoreCase))
            {
                return entry;
            }
        }
        return null;
    }

    internal void __n0b918943df0962bc7a1824c0(Stream stream)
    {
        using (ZipArchive output = new ZipArchive(stream, ZipArchiveMode.Create, true))
        {
            foreach (Entry entry in entries)
            {
                ZipArchiveEntry target = output.CreateEntry(entry.GetName());
                if (entry.IsDirectory())
                {
                    continue;
                }
                using (Stream targetStream = target.Open())
                {
                    entry.CopyTo(targetStream);
                }
            }
        }
    }

    public void Dispose()
    {
        if (zip != null)
        {
            zip.Dispose();
        }
        if (ownedStream != null)
        {
            ownedStream.Dispose();
        }
    }

    private sealed class Entry : IResourceSource
    {
        private readonly ZipArchiveEntry entry;

        internal Entry(ZipArchiveEntry entry)
        {
            this.entry = entry;
        }

        public string GetName()
        {
            return entry.FullName;
        }

        public bool IsDirectory()
        {
            return entry.FullName.EndsWith("/", StringComparison.Ordinal);
        }

        public int GetSize()
        {
            return (int)entry.Length;
        }

        public Stream OpenStream()
        {
            return entry.Open();
        }

        public void CopyTo(Stream output)
        {
            using (Stream input = entry.Open())
            {
                input.CopyTo(output);
            }
        }

        public int __n8722616204217eddb39e7df9()
        {
            return GetSize();
        }

        public Stream __ncd70bea023f752a0564abb6e()
        {
            return OpenStream();
        }
    }
}
