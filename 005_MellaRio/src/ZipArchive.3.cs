using System;
using System.Text.RegularExpressions;
using SysIO = System.IO;
using Sys = System;

/// <summary>
/// This class represents a zip archive.
/// You can use this class to create, read, or update zip files.
/// </summary>
internal partial class ZipArchive : IDisposable
{
    #region private members
    /// <summary>
    /// File zip entry list.
    /// </summary>
    private System.Collections.Generic.List<ArchiveEntry> m_fileZipEntryList =
        new System.Collections.Generic.List<ArchiveEntry>();

    /// <summary>
    /// File zip entry collection.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, ArchiveEntry> m_fileZipNameTable =
        new System.Collections.Generic.Dictionary<string, ArchiveEntry>(System.StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Flag handed to each entry when it is opened.
    /// </summary>
    private bool m_lazyUpdate = true;

    /// <summary>
    /// Current zip entry compress level.
    /// </summary>
    private Spire.Compression.CompressionLevel m_compressLevel = Spire.Compression.CompressionLevel.Best;

    private WriteOptions m_baseDir;

    public delegate SysIO.Stream StreamTransform(SysIO.Stream stream);

    public StreamTransform Transform;
    #endregion

    #region Constructors/Destructors
    public ZipArchive()
    {
        this.Transform = this.GetStream;
    }

    private SysIO.Stream GetStream(SysIO.Stream stream)
    {
        return new SysIO.Compression.DeflateStream(stream, SysIO.Compression.CompressionMode.Compress, true);
    }
    #endregion

    #region Public properties
    /// <summary>
    /// Find file zip entry with supplied index.
    /// </summary>
    /// <value>file zip entry.</value>
    public ArchiveEntry this[int index]
    {
        get
        {
            if (index < 0 || index >= this.m_fileZipEntryList.Count)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            return (this.m_fileZipEntryList[index]);
        }
    }

    /// <summary>
    /// Find file zip entry with name.
    /// </summary>
    /// <value>file zip entry.</value>
    public ArchiveEntry this[string filename]
    {
        get
        {
            ArchiveEntry entry;
            this.m_fileZipNameTable.TryGetValue(filename, out entry);
            return (entry);
        }
    }

    /// <summary>
    /// The count of file zip entries.
    /// </summary>
    /// <value>The count of file zip entries.</value>
    public int Count
    {
        get
        {
            if (this.m_fileZipEntryList == null)
            {
                return 0;
            }
            return (this.m_fileZipEntryList.Count);

        }
    }

    /// <summary>
    /// Options used to map file paths to entry names.
    /// </summary>
    public WriteOptions Owner
    {
        get
        {
            return (this.m_baseDir);
        }

        set
        {
            this.m_baseDir = value;
        }
    }

    /// <summary>
    /// Deflate compression level.
    /// </summary>
    /// <value>deflate compression level</value>
    public Spire.Compression.CompressionLevel Compression
    {
        get
        {
            return (this.m_compressLevel);
        }

        set
        {
            this.m_compressLevel = value;
        }
    }

    /// <summary>
    /// Flag handed to each entry when it is opened.
    /// </summary>
    public bool Compressed
    {
        get
        {
            return (this.m_lazyUpdate);
        }
        set
        {
            this.m_lazyUpdate = value;
        }
    }
    #endregion

    #region Public members
    /// <summary>
    /// Add a directory to zip archive.
    /// </summary>
    /// <param name="folderpath">The directory to add.</param>
    /// <returns>A ZipEntry for the added directory.</returns>
    public ArchiveEntry AddDirectory(string folderpath)
    {
        if (folderpath == null || folderpath.Length == 0)
            throw new Sys.ArgumentOutOfRangeException("pathName");

        SysIO.DirectoryInfo dirInfo = new SysIO.DirectoryInfo(folderpath);

        SysIO.FileAttributes attrs = dirInfo.Attributes;

        if (this.m_baseDir != null)
            folderpath = this.m_baseDir.GetEntryName(folderpath);

        // add the directory.
        return this.AddEntry(folderpath, null, false, attrs);
    }

    /// <summary>
    /// Add a file to Zip archive
    /// </summary>
    /// <param name="fileName">the name of a file.</param>
    /// <returns>The ZipEntry instance for the added file.</returns>
    public ArchiveEntry AddFile(string fileName)
    {
        SysIO.Stream fileStream = new SysIO.FileStream(fileName, SysIO.FileMode.Open, SysIO.FileAccess.Read);
        SysIO.FileInfo info = new SysIO.FileInfo(fileName);
        SysIO.FileAttributes attrs = info.Attributes;

        if (this.m_baseDir != null)
            fileName = this.m_baseDir.GetEntryName(fileName);

        return this.AddEntry(fileName, fileStream, true, attrs);
    }

    /// <summary>
    /// Add an abrupt file stream to the compressed archive 
    /// </summary>
    /// <param name="fileName">file name</param>
    /// <param name="fileStream">The file stream</param>
    /// <returns>The ZipEntry instance</returns>
    public ArchiveEntry AddEntry(string fileName, SysIO.Stream fileStream, bool seekInitPos, SysIO.FileAttributes attributes)
    {
        fileName = fileName.Replace('\\', '/');

        // validate the information of file zip entry.
        if (fileName.IndexOf(':') != fileName.LastIndexOf(':'))
            throw new Sys.ArgumentOutOfRangeException("fileName", "Invalid file name.");
        else if (m_fileZipNameTable.ContainsKey(fileName) == true)
            throw new Sys.ArgumentOutOfRangeException("" + fileName + "");

        ArchiveEntry zipEntry = new ArchiveEntry(this, fileName, fileStream, seekInitPos, attributes);

        zipEntry.CompressLevel(this.m_compressLevel);

        return this.Register(zipEntry);
    }

    public ArchiveEntry Register(ArchiveEntry fileEntry)
    {
        if (fileEntry == null)
        {
            throw new Sys.ArgumentNullException("fileEntry");
        }

        this.m_fileZipEntryList.Add(fileEntry);
        this.m_fileZipNameTable.Add(fileEntry.FileName, fileEntry);

        return fileEntry;
    }

    /// <summary>
    /// Replace the data of an existing entry.
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="fileStream"></param>
    /// <param name="seekInitPosition"></param>
    public void ReplaceStream(string fileName, SysIO.Stream fileStream, bool seekInitPosition)
    {
        ArchiveEntry zipEntry = this[fileName];

        if (zipEntry == null)
        {
            throw new Sys.ArgumentOutOfRangeException("fileName", "Entry not found.");
        }

        zipEntry.ReplaceStream(fileStream, seekInitPosition);
    }

    public void AddOrReplace(string fileName, SysIO.Stream fileStream, bool seekInitPosition, SysIO.FileAttributes attributes)
    {
        ArchiveEntry zipEntry = this[fileName];

        if (zipEntry != null)
        {
            zipEntry.ReplaceStream(fileStream, seekInitPosition);
            return;
        }

        this.AddEntry(fileName, fileStream, seekInitPosition, attributes);
    }

    public void ReplaceBytes(string fileName, byte[] buffer)
    {
        ArchiveEntry zipEntry = this[fileName];

        if (zipEntry != null)
        {
            SysIO.MemoryStream ms = new SysIO.MemoryStream(buffer);

            zipEntry.ReplaceStream(ms, true);
        }
        else
        {
            throw new Sys.ArgumentOutOfRangeException("fileName", "Entry not found.");
        }
    }

    /// <summary>
    /// Remove a file entry with a path
    /// </summary>
    /// <param name="fileName">a file path</param>
    public void Remove(string fileName)
    {
        int index = this.IndexOf(fileName);

        if (index >= 0)
        {
            this.RemoveAt(index);
        }
    }

    /// <summary>
    /// Remove a file entry at a specified index position.
    /// </summary>
    /// <param name="index">The index position.</param>
    public void RemoveAt(int index)
    {
        if (index >= 0 && index < this.m_fileZipEntryList.Count)
        {
            ArchiveEntry zipEntry = this[index];

            // remove the record in hashtable.
            this.m_fileZipEntryList.RemoveAt(index);
            this.m_fileZipNameTable.Remove(zipEntry.FileName);
        }
        else
        {
            throw new Sys.ArgumentOutOfRangeException("index");
        }
    }

    /// <summary>
    /// Remove entries that matching a regular expression.
    /// </summary>
    /// <param name="regex">A regular expression.</param>
    public void RemoveMatching(Regex regex)
    {
        int curIndex = 0, endIndex = this.m_fileZipEntryList.Count;

        while (curIndex < endIndex)
        {
            ArchiveEntry zipEntry = this.m_fileZipEntryList[curIndex];
            String entryname = zipEntry.FileName;

            if (regex.IsMatch(entryname))
            {
                this.m_fileZipEntryList.RemoveAt(curIndex);
                this.m_fileZipNameTable.Remove(entryname);

                curIndex--;
                endIndex--;
            }

            curIndex++;
        }
    }

    /// <summary>
    /// Reset Zip archive data.
    /// </summary>
    public void Clear()
    {
        int curIndex = 0, endIndex = this.m_fileZipEntryList.Count;

        while (curIndex < endIndex)
        {
            this.m_fileZipEntryList[curIndex].Close();
            curIndex++;
        }

        this.m_fileZipEntryList.Clear();
        this.m_fileZipNameTable.Clear();
        this.m_fileZipNameTable = null;
    }

    public int IndexOf(string fileName)
    {
        int curIndex = 0, endIndex, retIndex = -1;
        ArchiveEntry zipEntry = null;

        if (this.m_fileZipNameTable.TryGetValue(fileName, out zipEntry))
        {
            endIndex = this.m_fileZipEntryList.Count;

            while (curIndex < endIndex)
            {
                if (this.m_fileZipEntryList[curIndex] == zipEntry)
                {
                    retIndex = curIndex;
                    break;
                }
                curIndex++;
            }
        }

        return retIndex;
    }

    public int FindIndex(Regex regex)
    {
        string fileName;
        int curIndex = 0, endIndex = this.m_fileZipEntryList.Count, retIndex = -1;
        ArchiveEntry zipEntry = null;

        while (curIndex >= 0 && curIndex < endIndex)
        {
            zipEntry = this.m_fileZipEntryList[curIndex];

            fileName = zipEntry.FileName;

            if (regex.IsMatch(fileName) == true)
            {
                retIndex = curIndex;
                break;
            }

            curIndex++;
        }

        return retIndex;
    }
    #endregion

    #region Read methods
    /// <summary>
    /// Open a zip file
    /// </summary>
    /// <param name="zipFilePath">zip file path.</param>
    public void LoadFile(string zipFilePath)
    {
        if (zipFilePath == null || 0 == zipFilePath.Length)
        {
            throw new Sys.ArgumentOutOfRangeException("zipFilePath");
        }

        using (SysIO.Stream stream = new SysIO.FileStream(zipFilePath, SysIO.FileMode.Open, SysIO.FileAccess.Read))
        {
            this.Load(stream, false);
        }
    }

    /// <summary>
    /// Open a zip file with a stream
    /// </summary>
    /// <param name="inStream">A data stream</param>
    public void Load(SysIO.Stream inStream, bool seekInitPosition)
    {
        // validate functional arguments.
        if (inStream == null)
        {
            throw new Sys.ArgumentNullException("inStream");
        }

        long offset = FindEndRecordOffset(inStream, 0x06054B50, 65557);

        if (offset < 0)
        {
            throw new SpireException("Invalid zip file.");
        }

        // set the data stream.
        inStream.Position = offset + 12;

        // read the size of central file directory.
        int centralDirSize = ReadInt32(inStream);
        long dirBaseStreamOffset = offset - centralDirSize;

        // set the position to directory base stream and read directory's information.
        inStream.Position = dirBaseStreamOffset;

        // read the file entries from zip file stream.
        this.ReadCentralDirectory(inStream);
        this.OpenEntries(inStream);
    }
    #endregion

    #region Write methods
    /// <summary>
    /// Save current Zip archive to a file.
    /// </summary>
    /// <param name="fileName">file name.</param>
    public void SaveFile(string fileName)
    {
        if (null == fileName || 0 == fileName.Length)
        {
            throw new Sys.ArgumentOutOfRangeException("fileName");
        }

        this.SaveToFile(fileName, false);
    }

    /// <summary>
    /// Save current Zip archive to a file.
    /// </summary>
    /// <param name="fileName">file name.</param>
    public void SaveToFile(string fileName, bool isCreateFileDir)
    {
        if (null == fileName || 0 == fileName.Length)
        {
            throw new Sys.ArgumentOutOfRangeException("fileName");
        }

        if (isCreateFileDir)
        {
            string fullname = SysIO.Path.GetFullPath(fileName);
            string dirName = SysIO.Path.GetDirectoryName(fullname);

            if (!SysIO.Directory.Exists(dirName))
                SysIO.Directory.CreateDirectory(dirName);
        }

        using (SysIO.Stream stream = new SysIO.FileStream(fileName, SysIO.FileMode.Create, SysIO.FileAccess.Write))
        {
            this.Save(stream, false);
        }
    }

    /// <summary>
    /// Save current Zip archive to a stream.
    /// </summary>
    /// <param name="outStream"></param>
    public void Save(SysIO.Stream outStream, bool closeStream)
    {
        if (null == outStream)
        {
            throw new Sys.ArgumentNullException();
        }

        SysIO.Stream targetStream = null;

        // buffer the data when the stream does not support seeking.
        if (!outStream.CanSeek)
        {
            targetStream = outStream;
            outStream = new SysIO.MemoryStream();
        }

        // write file zip records.
        foreach (ArchiveEntry entry in this.m_fileZipEntryList)
        {
            entry.Write(outStream);
        }

        this.WriteCentralDirectory(outStream);

        if (targetStream != null)
        {
            outStream.Position = 0;
            ((SysIO.MemoryStream)outStream).WriteTo(targetStream);
            outStream.Close();
            outStream = targetStream;
        }

        if (closeStream)
        {
            outStream.Close();
        }
    }
    #endregion

    #region Private Members
    /// <summary>
    /// Write the central directory and the end record.
    /// </summary>
    /// <param name="outStream">The target stream.</param>
    private void WriteCentralDirectory(SysIO.Stream outStream)
    {
        long dirOffset = outStream.Position;

        foreach (ArchiveEntry entry in this.m_fileZipEntryList)
        {
            entry.WriteCentralHeader(outStream);
        }

        this.WriteEndRecord(outStream, dirOffset);
    }

    /// <summary>
    /// Write the end of central directory record.
    /// </summary>
    /// <param name="outStream">The target stream.</param>
    /// <param name="dirOffset">The offset of the central directory.</param>
    private void WriteEndRecord(SysIO.Stream outStream, long dirOffset)
    {
        if (outStream == null)
        {
            throw new Sys.ArgumentNullException("outStream");
        }

        int dirSize = (int)(outStream.Position - dirOffset);

        outStream.Write(Sys.BitConverter.GetBytes(0x06054B50), 0, 4);
        outStream.WriteByte(0);
        outStream.WriteByte(0);
        outStream.WriteByte(0);
        outStream.WriteByte(0);

        byte[] countBytes = Sys.BitConverter.GetBytes((short)this.m_fileZipEntryList.Count);
        outStream.Write(countBytes, 0, 2);
        outStream.Write(countBytes, 0, 2);

        outStream.Write(Sys.BitConverter.GetBytes(dirSize), 0, 4);
        outStream.Write(Sys.BitConverter.GetBytes((int)dirOffset), 0, 4);
        outStream.WriteByte(0);
        outStream.WriteByte(0);
    }

    /// <summary>
    /// Read the central directory records.
    /// </summary>
    /// <param name="inStream">A stream for zip file.</param>
    private void ReadCentralDirectory(SysIO.Stream inStream)
    {
        // validate functional arguments.
        if (inStream == null)
        {
            throw new System.ArgumentNullException("inStream");
        }

        ArchiveEntry zipEntry;
        int signature;

        while (true)
        {
            signature = ReadInt32(inStream);

            if (signature != 0x02014B50)
            {
                break;
            }

            zipEntry = new ArchiveEntry(this);

            zipEntry.ReadCentralData(inStream);

            this.m_fileZipEntryList.Add(zipEntry);
        }
    }

    /// <summary>
    /// Open each entry and build the name table.
    /// </summary>
    /// <param name="inStream">A stream for zip file.</param>
    private void OpenEntries(SysIO.Stream inStream)
    {
        if (inStream == null)
        {
            throw new System.ArgumentNullException();
        }

        if (!inStream.CanSeek || !inStream.CanRead)
        {
            throw new Sys.ArgumentOutOfRangeException("inStream", "stream must support read and seek operations");
        }

        ArchiveEntry zipEntry;

        int curIndex = 0, endIndex = this.m_fileZipEntryList.Count;

        while (curIndex >= 0 && curIndex < endIndex)
        {
            zipEntry = this.m_fileZipEntryList[curIndex];

            // open zip entry associating a stream
            zipEntry.Open(inStream, this.m_lazyUpdate);

            this.m_fileZipNameTable.Add(zipEntry.FileName, zipEntry);
            curIndex++;
        }
    }

    /// <summary>
    /// Locate a signature, searching backwards from the end of the stream.
    /// </summary>
    /// <param name="stream">A data stream</param>
    /// <returns>successful returns offset, otherwise -1.</returns>
    [Sys.CLSCompliant(false)]
    public static long FindEndRecordOffset(SysIO.Stream stream, uint targetSign, int filterLength)
    {
        if (stream == null)
        {
            throw new Sys.ArgumentNullException("stream");
        }

        if (false == stream.CanRead)
        {
            throw new Sys.ArgumentOutOfRangeException("stream");
        }
        else if (false == stream.CanSeek)
        {
            throw new Sys.ArgumentOutOfRangeException("stream");
        }

        long pos = stream.Length;

        if (pos < 4)
        {
            return -1;
        }

        byte[] block = new byte[4];

        long startAddr = Sys.Math.Max(0, pos - filterLength), endPos = pos - 1 - 4;

        stream.Position = endPos;
        stream.Read(block, 0, 4);

        uint result = Sys.BitConverter.ToUInt32(block, 0);

        bool found = (result == targetSign);

        while (false == found && (endPos > startAddr))
        {
            //left shift bits.
            result <<= 8;

            stream.Position = --endPos;
            result += (uint)stream.ReadByte();

            found = (result == targetSign);
        }

        return (found ? endPos : -1);
    }

    /// <summary>
    /// Read Integer from a Zip archive.
    /// </summary>
    /// <param name="stream">A Zip archive file stream.</param>
    /// <returns>Integer data</returns>
    public static int ReadInt32(SysIO.Stream stream)
    {
        byte[] intBlock = new byte[4];

        if (stream.Read(intBlock, 0, 4) != 4)
        {
            throw new SpireException("Bad read operation.");
        }

        return System.BitConverter.ToInt32(intBlock, 0);
    }

    /// <summary>
    /// Read Word(short) from a Zip archive.
    /// </summary>
    /// <param name="stream">A Zip archive file stream.</param>
    /// <returns>short data</returns>
    public static short ReadInt16(SysIO.Stream stream)
    {
        short value;
        byte[] intBlock = new byte[4];

        if (stream.Read(intBlock, 0, 2) != 2)
        {
            throw new SpireException("File error.");
        }

        value = System.BitConverter.ToInt16(intBlock, 0);

        return value;
    }
    #endregion

    #region Copy and release
    /// <summary>
    /// Create a new copy of current entries.
    /// </summary>
    public ZipArchive Clone()
    {
        ZipArchive zipEntries = (ZipArchive)this.MemberwiseClone();

        zipEntries.m_fileZipEntryList = new System.Collections.Generic.List<ArchiveEntry>();
        zipEntries.m_fileZipNameTable = new System.Collections.Generic.Dictionary<string, ArchiveEntry>(System.StringComparer.OrdinalIgnoreCase);

        foreach (ArchiveEntry entry in this.m_fileZipEntryList)
        {
            ArchiveEntry innerEntry = entry.Copy();
            zipEntries.Register(innerEntry);
        }

        return zipEntries;
    }

    public void Dispose()
    {
        if (null != this.m_fileZipEntryList)
        {
            // Release all records.
            int curIndex = 0, endIndex = this.m_fileZipEntryList.Count;

            while (curIndex < endIndex)
            {
                ArchiveEntry entry = this.m_fileZipEntryList[curIndex];
                entry.Dispose();

                curIndex++;
            }

            GC.SuppressFinalize(this);
        }
    }

    ~ZipArchive()
    {
        if (null != this.m_fileZipEntryList)
        {
            Dispose();
        }
    }
    #endregion
}
