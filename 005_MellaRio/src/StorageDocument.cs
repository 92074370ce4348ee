#region Usings
using System;
using System.IO;
using System.Runtime.InteropServices;
using Spire.CompoundFile.XLS.Native;
#endregion

/// <summary>
/// Represents a compound file document held in memory.
/// </summary>
internal class StorageDocument : StorageDocumentBase
{
    #region Fields
    private StorageWrapper m_storage;
    private LockBytes m_lockBytes;
    #endregion

    #region Contructors
    /// <summary>
    /// Creates new instance of the <see cref="StorageDocument"/> class.
    /// </summary>
    public StorageDocument()
    {
        InitializeNew();
    }

    /// <summary>
    /// Creates new instance of the <see cref="StorageDocument"/> class.
    /// </summary>
    /// <param name="stream">The stream holding the compound file.</param>
    public StorageDocument( Stream stream )
    {
        Open( stream );
    }

    /// <summary>
    /// Creates new instance of the <see cref="StorageDocument"/> class.
    /// </summary>
    /// <param name="strName">The  file name.</param>
    /// <param name="tagSTGM">The file access mode.</param>
    public StorageDocument( string strName, STGM tagSTGM )
    {
        if ( strName == null || strName.Length <= 0 )
            throw new ArgumentOutOfRangeException( "strName" );

        if ( ( tagSTGM & STGM.STGM_CREATE ) != 0 )
        {
            Guid iid = new Guid( "" );
            ComStorage storage;
            int err = NativeStorageMethods.StgCreateStorageEx( strName, tagSTGM, STGFMT.STGFMT_DOCFILE, 0, IntPtr.Zero, IntPtr.Zero, ref iid, out storage );
            if ( err == -2147287007 || err == -2147287008 )
                throw new InvalidStorageException();

            if ( err != 0 )
                throw new ExternalException ( "Cannot create structured storage file " + strName, err );

            m_storage = new StorageWrapper( storage );
        }
        else
        {
            FileStream fs = new FileStream( strName, FileMode.Open, FileAccess.Read, FileShare.Read );
            try
            {
                Open( fs );
            }
            finally
            {
                if (fs != null) fs.Close();
            }
        }
    }
    #endregion

    /// <summary>
    /// Commits all the changes to underlying stream.
    /// </summary>
    public void Commit()
    {
        m_storage.Flush();
        if ( m_lockBytes != null )
            m_lockBytes.Flush();
    }

    #region Private Methods
    private void InitializeNew()
    {
        int err = NativeStorageMethods.CreateILockBytesOnHGlobal( IntPtr.Zero, true, out m_lockBytes );

        if ( err != 0 )
            throw new ExternalException( "CreateILockBytesOnHGlobal", err );
        ComStorage storage;
        err = NativeStorageMethods.StgCreateDocfileOnILockBytes( m_lockBytes, STGM.STGM_READWRITE | STGM.STGM_SHARE_EXCLUSIVE | STGM.STGM_CREATE, 0, out storage );

        if ( err != 0 )
            throw new ExternalException( "StgCreateDocfileOnILockBytes", err );
        m_storage = new StorageWrapper( storage );
    }

    /// <summary>
    /// Writes the content of the in-memory compound file to a stream.
    /// </summary>
    /// <param name="stream">The destination stream.</param>
    public void WriteTo( Stream stream )
    {
        if ( stream == null )
            throw new ArgumentNullException( "stream" );
        if ( m_lockBytes == null )
            throw new ArgumentNullException( "lockBytes" );

        byte[] buffer = new byte[32768];
        long offset = 0;
        uint read;
        while ( true )
        {
            int err = m_lockBytes.ReadAt( ( ulong )offset, buffer, 32768u, out read );
            if ( err != 0 )
                throw new ExternalException( "ReadAt", err );
            stream.Write( buffer, 0, ( int )read );
            if ( read < 32768u )
                return;
            offset += 32768L;
        }
    }

    private void Open( Stream stream )
    {
        if ( stream == null )
            throw new ArgumentNullException( "stream" );
        NativeStorageMethods.CreateILockBytesOnHGlobal( IntPtr.Zero, true, out m_lockBytes );
        int len = ( int ) ( stream.Length - stream.Position );
        byte[] b = new byte[len];
        stream.Read( b, 0, len );
        uint u;
        m_lockBytes.WriteAt( 0, b, ( uint )b.Length, out u );
        m_lockBytes.Flush();
        STGM tagSTGM = STGM.STGM_SHARE_DENY_NONE | STGM.STGM_DIRECT_SWMR;
        ComStorage storage;
        NativeStorageMethods.StgOpenStorageOnILockBytes( m_lockBytes, null, tagSTGM, 0, 0, out storage );
        m_storage = new StorageWrapper( storage );
    }
    #endregion

    /// <summary>
    /// Retrieves internal COM structured storage handle to underlying file.
    /// </summary>
    public IStorageView Storage
    {
        get { return m_storage; }
    }

    #region Public Methods
    /// <summary>
    /// Saves the compound file to a stream.
    /// </summary>
    /// <param name="stream">The destination stream.</param>
    public void Save( Stream stream )
    {
        Commit();
        if ( m_lockBytes != null )
            WriteTo( stream );
        else
            throw new Exception ( "Source file could not be null" );
    }

    /// <summary>
    /// Saves the compound file to a disk file.
    /// </summary>
    /// <param name="fileName">The destination file name.</param>
    public void SaveToFile( string fileName )
    {
        using ( FileStream fs = new FileStream( fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None ) )
        {
            Save( fs );
        }
    }
    #endregion

    #region IDisposable Members

    /// <summary>
    /// Releases the unmanaged resources used by the document and optionally releases the managed resources.
    /// </summary>
    public void Dispose()
    {
        if ( m_storage != null )
        {
            m_storage.Dispose();
            m_storage = null;
            if ( m_lockBytes != null )
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject( m_lockBytes );
                System.GC.SuppressFinalize( m_lockBytes );
                m_lockBytes = null;
            }
            System.GC.SuppressFinalize( this );
        }
    }
    #endregion
}
