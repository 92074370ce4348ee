using System;
using System.IO;
using System.Collections.Generic;
using Spire.Compression;

/// <summary>
/// Zip archive holding a list of entries.
/// </summary>
internal partial class ZipArchive : IDisposable
{
	// an entries list
    private List<ZipEntry> _packageList = new List<ZipEntry>();

	// an entries dictionary
    private Dictionary<string, ZipEntry> _packageDictionary = new Dictionary<string, ZipEntry>(StringComparer.OrdinalIgnoreCase);

    private PathNormalizer _defaultExtensions;

    private bool _doArchive = true;

    private CompressionLevel _compressionLevel = CompressionLevel.Best;

    public StreamFilter Compressor;

    ~ZipArchive()
    {
        if (this._packageList != null)
        {
            this.Dispose();
        }
    }

	#region class delegate

	// stream filter delegate
	public delegate Stream StreamFilter(Stream inputStream);
	 
	#endregion

	#region IDisposable Members

	public void Dispose()
	{
		if(this._packageList != null )
		{
			for(int i = 0; i < this._packageList.Count; i++)
			{
                ZipEntry package = this._packageList[i];
				package.Dispose();
			}

			GC.SuppressFinalize(this);
		}
	}

	#endregion

	#region Properties

	// entries items
    public ZipEntry this[int index]
	{
		get
		{
            if (index > this._packageList.Count)
                throw new ArgumentOutOfRangeException("index");

            if (index < 0)
                throw new ArgumentOutOfRangeException("index");

            return this._packageList[index];
		}
	}
	
	// entry items by name
    public ZipEntry this[string name]
	{
		get
		{
            ZipEntry package;
			_packageDictionary.TryGetValue(name, out package);
			return package;
		}
	}
	
	// count
	public int Count
	{
		get
		{
			if( _packageList == null )
				return 0;
			
			return _packageList.Count;
		}
	}

	// name normalizer
	public PathNormalizer Normalizer
	{
		get
		{
			return _defaultExtensions;
		}
		set
		{
			_defaultExtensions = value;
		}
	}

	// Option specifying the Deflating compression level.
    public CompressionLevel Level
	{
		get
		{
			return _compressionLevel;
		}
		set
		{
			_compressionLevel = value;
		}
	}

	public bool IsCompressed
	{
		get
		{
			return _doArchive;
		}
		set
		{
			_doArchive = value;
		}
	}
	#endregion

    public ZipArchive()
    {
        Compressor = new StreamFilter(Wrap);
    }

    private Stream Wrap(Stream inputStream)
    {
    	return new System.IO.Compression.DeflateStream(inputStream, System.IO.Compression.CompressionMode.Compress, true);
    }

	public ZipEntry AddDirectory(string packageName)
	{
		if (packageName == null || packageName.Length == 0)
			throw new ArgumentOutOfRangeException("packageName");

		FileAttributes attr = new DirectoryInfo(packageName).Attributes;

        if (Normalizer != null)
            packageName = Normalizer.CorrectPackageName(packageName);
		
		// call the overloaded method
		return AddEntry(packageName, (Stream)null, false, attr);
	}

	public ZipEntry AddFile(string packageName)
	{
		Stream stream;
		stream = new FileStream(packageName, FileMode.Open, FileAccess.Read);
		FileAttributes attr = new FileInfo(packageName).Attributes;
		if (Normalizer != null)
            packageName = Normalizer.CorrectPackageName(packageName);
		
		// call the overloaded method
		return AddEntry(packageName, stream, true, attr);
	}

    public ZipEntry AddEntry(string packageName, Stream inputStream, bool closeStreamOnDispose, FileAttributes attributes)
    {
        packageName = packageName.Replace('\\', '/');

    	if (packageName.IndexOf(':') != packageName.LastIndexOf(':'))
    		throw new ArgumentOutOfRangeException("packageName", "Ambiguous package name detected. Only a filename is acceptable.");
        
        if (this._packageDictionary.ContainsKey(packageName))
            throw new ArgumentOutOfRangeException("The package " + packageName + " already exists in this storage.");
        
        // create a new entry
        ZipEntry package = new ZipEntry(this, packageName, inputStream, closeStreamOnDispose, attributes);
        package.CompressionLevel = _compressionLevel;
        // add the entry in the entries list
        return AttachEntry(package);
    }

    /// <summary>
    /// add a new entry to the list
    /// </summary>
	public ZipEntry AttachEntry(ZipEntry package)
	{
		if (package == null)
			throw new ArgumentNullException("package");
        _packageList.Add(package);
        _packageDictionary.Add(package.FileName, package);
        return package;
	}

    /// <summary>
    /// remove an entry from the list
    /// </summary>
    /// <param name="packageName">name of the entry to remove</param>
	public void Remove(string packageName)
	{
		// look whether the entry is here
		int index = IndexOfName(packageName);
		if (index >= 0)
		{
			RemoveEntry(index);
		}
	}

    /// <summary>
    /// remove an entry from the list
    /// </summary>
    /// <param name="index">the entry index</param>
	public void RemoveEntry(int index)
	{
		if ((index < 0) || (index >= _packageList.Count))
			throw new ArgumentOutOfRangeException("index");
		
		ZipEntry package = this[index];
		_packageList.RemoveAt(index);
		_packageDictionary.Remove(package.FileName);
	}

    /// <summary>
    /// Remove entries from the list based on a regular expression.
    /// </summary>
    public void RemoveMatching(System.Text.RegularExpressions.Regex regEx)
    {
        int index = 0, count = _packageList.Count;

        while (index < count)
        {
            ZipEntry package = _packageList[index];
            string part = package.FileName;

            if (regEx.IsMatch(part))
            {
                _packageList.RemoveAt(index);
                _packageDictionary.Remove(part);
                index--;
                count--;
            }
            index++;
        }

    }

    /// <summary>
    /// Replace the content of an existing entry.
    /// </summary>
    public void ReplaceContent(string packageName, Stream inputStream, bool openedOnDispose)
    {
        ZipEntry package = this[packageName];
        if (package == null)
            throw new ArgumentOutOfRangeException("packageName",
                "The package was not found.");
        package.SetStream(inputStream, openedOnDispose);
    }

    /// <summary>
    /// Replace the content of an entry or add it.
    /// </summary>
    public void UpdateEntry(string packageName, Stream inputStream, bool openedOnDispose, FileAttributes attributes)
    {
        ZipEntry package = this[packageName];
        if (package != null)
            package.SetStream(inputStream, openedOnDispose);
        else
            AddEntry(packageName, inputStream, openedOnDispose, attributes);
    }

    /// <summary>
    /// Replace the content of an existing entry with bytes.
    /// </summary>
    public void ReplaceBytes(string packageName, byte[] inputStream)
    {
        ZipEntry package = this[packageName];
        if (package == null)
            throw new ArgumentOutOfRangeException("packageName",
                "The package was not found.");
        MemoryStream memoryStream = new MemoryStream(inputStream);
        package.SetStream(memoryStream, true);
    }

    /// <summary>
    /// save all entries inside a zip file
    /// </summary>
    public void ExtractFile(string fileName)
    {
        if (fileName == null || fileName.Length == 0)
            throw new ArgumentOutOfRangeException("filename");

        this.SaveEntryToFile(fileName, false);
    }

    /// <summary>
    /// save all entries inside a file
    /// </summary>
    public void SaveEntryToFile(string zipFilename, bool createDirectory)
    {
        if (zipFilename == null || zipFilename.Length == 0)
            throw new ArgumentOutOfRangeException("filename");

        if (createDirectory)
        {
            string path = Path.GetFullPath(zipFilename);
            string dir = Path.GetDirectoryName(path);

            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
        }

        using (FileStream zipFile = new FileStream(zipFilename, FileMode.Create, FileAccess.Write))
        {
            SaveToStream(zipFile, false);
        }
    }

    /// <summary>
    /// save all entries inside a stream
    /// </summary>
    public void SaveToStream(Stream zipStream, bool closeStream)
    {
        if (zipStream == null)
            throw new ArgumentNullException();

        Stream resultStream = null;

        // a stream that cannot seek is written through a memory buffer
        if (!zipStream.CanSeek)
        {
            resultStream = zipStream;
            zipStream = new MemoryStream();
        }

        for (int i = 0; i < _packageList.Count; i++)
        {
            ZipEntry package = _packageList[i];
            package.WriteEntry(zipStream);
        }

        SaveCentralDirectoryStructure(zipStream);

        if (resultStream != null)
        {
            zipStream.Position = 0;
            ((MemoryStream)zipStream).WriteTo(resultStream);
            zipStream.Close();
            zipStream = resultStream;
        }

        if (closeStream)
            zipStream.Close();
    }

    /// <summary>
    /// Open a zip file using its filename.
    /// </summary>
    /// <param name="filename">the filename</param>
    public void LoadFile(string filename)
    {
        if (filename == null || filename.Length == 0)
            throw new ArgumentOutOfRangeException("filename");
        
        using (FileStream zipFile = new FileStream(filename, FileMode.Open, FileAccess.Read))
        {
            ReadArchive(zipFile, false);
        }
    }

    /// <summary>
    /// Open using a stream 
    /// </summary>
    public void ReadArchive(Stream zipStream, bool closeStreamOnDispose)
    {
        if (zipStream == null)
            throw new ArgumentNullException("zipStream");

        long endCentralDirOffset = FindEndRecord(zipStream, 0x06054b50, 65557);
        if (endCentralDirOffset < 0)
            throw new ZipException("End of central directory not found.");

        // the size of the central directory
        zipStream.Position = endCentralDirOffset + 12;
        int centralDirSize = ReadInt32(zipStream);
        if (centralDirSize < 0 || centralDirSize > endCentralDirOffset)
            throw new ZipException("Invalid central directory size.");
        long centralDirPos = endCentralDirOffset - centralDirSize;
        zipStream.Position = centralDirPos;

        ReadCentralDirectoryStructure(zipStream);
        this.LoadPackages(zipStream);
    }

    public void ClearEntries()
    {
        for (int i = 0; i < _packageList.Count; i++)
        {
            ZipEntry package = _packageList[i];
            package.Close();
        }

        _packageList.Clear();
        _packageDictionary.Clear();
        _packageDictionary = null;
    }

    public ZipArchive Clone()
    {
        ZipArchive cloned = (ZipArchive)this.MemberwiseClone();
        cloned._packageList = new List<ZipEntry>();
        cloned._packageDictionary = new Dictionary<string, ZipEntry>(StringComparer.OrdinalIgnoreCase);
        
        for (int i = 0; i < _packageList.Count; i++)
        {
            ZipEntry package = _packageList[i];
            package = package.Clone();
            cloned.AttachEntry(package);
        }            
        
        return cloned;
    }

    /// <summary>
    /// Find an existing entry in the dictionary
    /// </summary>
    /// <returns>the entry index if found otherwise -1</returns>
    public int IndexOfName(string rName)
    {
        ZipEntry foundPackage;
        int resultValue = -1;
        int index = 0;
        if (_packageDictionary.TryGetValue(rName, out foundPackage))
        {
            for (; index < _packageList.Count; index++)
            {
                if (_packageList[index] == foundPackage)
                {
                    resultValue = index;
                    break;
                }
            }
        }
        return resultValue;

    }

    /// <summary>
    /// Returns the index of an entry in a list based on a regular expression.
    /// </summary>
    /// <returns>index</returns>
    public int IndexOfMatch(System.Text.RegularExpressions.Regex regEx)
    {
        int index = 0;
        int count = _packageList.Count;
        while (index < count)
        {
            ZipEntry package = _packageList[index];
            string part = package.FileName;

            if (regEx.IsMatch(part))
                return index;

            index++;
        }

        return -1;
    }

    [CLSCompliant(false)]
    static public long FindEndRecord(Stream inputStream,uint headerValue, int headerSize )
    {
        if (inputStream == null)
            throw new ArgumentNullException("inputStream");
        if (!inputStream.CanSeek)
            throw new ArgumentOutOfRangeException("inputStream");
        if (!inputStream.CanRead)
            throw new ArgumentOutOfRangeException("inputStream");

        long length = inputStream.Length;
        if( length < 4 )
            return -1;

        byte[] headreSignature = new byte[4];

        long startPos = Math.Max(0, length - headerSize);

        // current position to the end of the file minus the signature size
        long pos = length - 1 - 4;

        inputStream.Position = pos;
        inputStream.Read(headreSignature, 0, 4);
        uint signatureFind = BitConverter.ToUInt32(headreSignature, 0);
        bool foundHeader = signatureFind == headerValue;
        while (!foundHeader && pos > startPos)
        {
            signatureFind = signatureFind << 8;
            pos--;
            inputStream.Position = pos;
            
            signatureFind += (uint) inputStream.ReadByte();
            foundHeader = (signatureFind == headerValue);
        }

        if (foundHeader)
            return pos;

        return -1;
    }

    static public Int32 ReadInt32(Stream inputStream)
    {
        byte[] buffer = new byte[4];

        if (inputStream.Read(buffer, 0, 4) != 4)
            throw new ZipException("Reached EOF prematurely while reading a uint32");

        return BitConverter.ToInt32(buffer, 0);
    }

    static public Int16 ReadInt16(Stream inputStream)
    {
        byte[] buffer = new byte[4];

        if (inputStream.Read(buffer, 0, 2) != 2)
            throw new ZipException("Reached EOF prematurely while reading a uint32");

        return BitConverter.ToInt16(buffer, 0);
    }

    /// <summary>
    /// Read the central directory headers of an archive.
    /// </summary>
    private void ReadCentralDirectoryStructure(Stream zipStream)
    {
        if (zipStream == null)
            throw new ArgumentNullException("zipStream");

        while (ReadInt32(zipStream) == 0x02014b50)
        {
            ZipEntry package = new ZipEntry(this);
            package.ReadCentralHeader(zipStream);
            _packageList.Add(package);
        }
    }

    /// <summary>
    /// Load the content of the entries read from the central directory.
    /// </summary>
    private void LoadPackages(Stream zipStream)
    {
        if (zipStream == null)
            throw new ArgumentNullException();
        if (!zipStream.CanSeek)
            throw new ArgumentOutOfRangeException("zipStream", "The stream must be seekable and readable.");
        if (!zipStream.CanRead)
            throw new ArgumentOutOfRangeException("zipStream", "The stream must be seekable and readable.");

        int count = _packageList.Count;
        for (int i = 0; i < count; i++)
        {
            ZipEntry package = _packageList[i];
            package.WriteContent(zipStream, _doArchive);
            _packageDictionary.Add(package.FileName, package);
        }
    }

    /// <summary>
    /// Write the central directory of the archive.
    /// </summary>
    /// <param name="outputStream">the output stream to save to.</param>
    private void SaveCentralDirectoryStructure(Stream outputStream)
    {
        // keep the central directory position 
        long startPos = outputStream.Position;
        
        // every entry is registered into the central directory
        for (int i = 0; i < _packageList.Count; i++)
        {
            ZipEntry package = _packageList[i];
            package.WriteCentralHeader(outputStream);

        }

        // then save the end of the central directory
        this.SaveEndCentralDirectoryStructure(outputStream, startPos);
    }

    /// <summary>
    /// Write the central directory end structure.
    /// </summary>
    private void SaveEndCentralDirectoryStructure(Stream outputStream, long startDirCentralDir)
    {
        if (outputStream == null)
            throw new ArgumentNullException("zipStream", "Invalid stream");
        int centerDirSize = (int)(outputStream.Position - startDirCentralDir);

        // end of central dir signature
        outputStream.Write(BitConverter.GetBytes(0x06054b50), 0, 4);
        // number of this disk
        outputStream.WriteByte(0);
        outputStream.WriteByte(0);
        // number of disk with central directory
        outputStream.WriteByte(0);
        outputStream.WriteByte(0);

        // number of entries
        byte[] datasToStore = BitConverter.GetBytes((Int16)_packageList.Count);
        outputStream.Write(datasToStore, 0, 2);
        outputStream.Write(datasToStore, 0, 2);

        // size and location of the central directory
        outputStream.Write(BitConverter.GetBytes(centerDirSize), 0, 4);
        outputStream.Write(BitConverter.GetBytes((Int32)(startDirCentralDir)), 0, 4);

        // comment length
        outputStream.WriteByte(0);
        outputStream.WriteByte(0);
    }
}
