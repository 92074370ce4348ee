/*
 * Holds one resource named by a source string, either as bytes in memory or as an IResourceSource
 * entry that is read on demand, plus a long stamp. The stamp comes from the entry, from a checksum
 * of supplied bytes, or stays at long.MinValue. LoadData fills Data from the entry through
 * ReadSource only while Data is null, so later calls reuse the bytes, and DataLength can report a
 * size before any read.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Spire.Presentation;
using System.Resources;
using System.IO;
using LanvoDex.Widget;
using System.Xml.Schema;
using System.CodeDom.Compiler;
using System.Web;
using Microsoft.Win32;
internal class CachedResource
{
    internal string Source;
    internal string Location;
    internal byte[] Data;
    internal IResourceSource Entry;
    internal XmlPart Info;
    internal XmlEntryCollection Metadata;
    internal object Tag;
    /// <summary>
    /// long.MinValue is the stamp for a resource made from a source string alone, since that
    /// constructor never assigns it.
    /// </summary>
    private long stamp = -9223372036854775808L;
    public CachedResource(string source)
    {
        this.Source = source;
    }
    public CachedResource(IResourceSource entry)
    {
        this.stamp = -9223372036854775808L;
        this.Source = Spire.Presentation.Collections.AnimationEffectCollection.b("Úû«ËÉ¢ÌÉ¦ÀÀ®ÊÑÙ·«Î¿Á¨¶¸¸©¹±", 18) + entry.__na21855da08cb102d1d217c53();
        this.Entry = entry;
        this.stamp = entry.__n8b940be7fb78aaa6b6567dd7();
    }
    public CachedResource(string source, byte[] data)
    {
        this.Source = source;
        this.Data = data;
        uint num = ChecksumHelper.mlf(data);
        // The uint checksum widens to a value from 0 to 4294967295, so a stamp built from data
        // never equals the long.MinValue default.
        this.stamp = num;
    }
    public long GetStamp()
    {
        return this.stamp;
    }
    public long DataLength()
    {
        long result;
        if (this.Data != null)
        {
            result = (long)this.Data.Length;
        }
        else
        {
            if (this.Entry != null)
            {
                result = this.Entry.__n8722616204217eddb39e7df9();
            }
            else
            {
                // -1 means the object holds neither bytes nor an entry to ask for a length.
                result = -1L;
            }
        }
        return result;
    }
    public void LoadData(Archive archive)
    {
        if (this.Data == null)
        {
            this.Data = CachedResource.ReadSource(archive, this.Entry);
        }
    }
    internal static byte[] ReadSource(Archive archive, IResourceSource entry)
    {
        // The buffer is sized from the same entry member that DataLength reports, so both give the
        // same count.
        byte[] array = new byte[entry.__n8722616204217eddb39e7df9()];
        Stream stream = entry.__ncd70bea023f752a0564abb6e();
        try
        {
            int num = 0;
            while (num < array.Length)
            {
                // Read may return fewer bytes than asked, so the loop resumes at offset num. If
                // the stream ends early, for example after 6 of 10 bytes, the last 4 stay zero and
                // the array still has length 10.
                int read = stream.Read(array, num, array.Length - num);
                if (read <= 0)
                {
                    break;
                }
                num += read;
            }
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
        return array;
    }
}
