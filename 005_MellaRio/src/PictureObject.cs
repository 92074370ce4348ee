/*
 * Represents a picture shape whose image lives in a shared image collection reached through
 * ehp().tnz().annl(). The shape stores only a one-based reference to that image, in the integer
 * property 16644, and a flag word in property 262. GetLastItem turns the reference back into an
 * ImageRecord, and the size, style and format getters all read from that record. LoadImage uses
 * the stored bytes first, then falls back to the URL kept in property 49413.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Drawing.Imaging;
using MellaRio.Core.Spreadsheet.Collections;


internal class PictureObject : IRowSink
{
    internal PictureObject(ItemCollection2 collection) : base(collection, ValueKind3.Picture, collection)
    {
    }

    /// <summary>
    /// The copy is rebuilt in this object's collection through alpl, and the result becomes this
    /// shape's new reference; flag tells alpl whether source and target have the same ehr() owner.
    /// </summary>
    internal void CopyFrom(PictureObject source, spr10623 options)
    {
        bool flag = (object)source.ehr() == (object)this.ehr();
        if (source.eff != null)
        {
            // A new spr10816 is created so this shape does not share the source's instance.
            this.eff = new spr10816();
            this.eff.akpw = source.eff.akpw;
            this.eff.akpx = source.eff.akpx;
            this.eff.akpy = source.eff.akpy;
        }
        this.ehj(source.elm());
        this.eht().atwm(source.eht());
        if (source.ehu() != null)
        {
            this.ehu().trb(source.ehu());
        }
        // When copying between different owners, tqt is cleared unless options.zno is set.
        if (!flag && !options.zno)
        {
            this.ehu().tqt = null;
        }
        if (source.GetLastItem() != null)
        {
            this.SetItemCount(this.ehp().tnz().annl().alpl(source.GetLastItem(), source.GetItemCount(), flag));
        }
    }

    /// <summary>
    /// Out-of-range input is ignored silently: column must be 0..65535 and row 0..255, so row 256
    /// changes nothing; both offsets are passed as 0.
    /// </summary>
    public void SetPosition(int column, int row)
    {
        if (column > 65535 || column < 0)
        {
            return;
        }
        if (row > 255 || row < 0)
        {
            return;
        }
        this.egc(column, 0, row, 0);
    }

    /// <summary>
    /// Mode CF8 is set only for these steps and the previous mode is restored at the end. height +
    /// 1 is passed to ehi, whose two results become the stored values.
    /// </summary>
    public void UpdateLayout(int width, int height)
    {
        spr3058 previous = this.eim();
        this.egj(spr3058.CF8);
        this.eht().atws().eeu(0);
        this.eht().atws().eex(width);
        int num = this.eht().atws().efe();
        int[] array = this.ehi(height + 1, 0, num);
        this.eht().atws().ees(array[0]);
        this.eht().atws().efb(array[1]);
        this.egj(previous);
    }

    /// <summary>
    /// The stored reference is one-based: a count of 3 fetches index 2, and a count of 0 returns
    /// null.
    /// </summary>
    internal ImageRecord GetLastItem()
    {
        if (this.GetItemCount() < 1)
        {
            return null;
        }
        return this.ehp().tnz().annl().alpl(this.GetItemCount() - 1);
    }

    /// <summary>
    /// This and the next two getters need an image to be present, since they use GetLastItem's
    /// result directly.
    /// </summary>
    internal spr5743 GetLastStyle()
    {
        return this.GetLastItem().anog();
    }

    public int GetLastHeight()
    {
        return this.GetLastItem().anok();
    }

    public int GetLastWidth()
    {
        return this.GetLastItem().anob();
    }

    internal int GetItemCount()
    {
        return this.eht().atwn().axlp(16644, 0);
    }

    internal void SetItemCount(int count)
    {
        this.eht().atwn().axlq(16644, 0, count);
    }

    public Color GetColor()
    {
        return this.egr().aapn();
    }

    public void SetColor(Color color)
    {
        this.egr().aapj(color);
    }

    public double GetOpacity()
    {
        return this.egr().aapu();
    }

    public void SetOpacity(double opacity)
    {
        this.egr().aapj(opacity);
    }

    public byte[] GetImageData()
    {
        if (this.GetItemCount() <= 0)
        {
            return null;
        }
        ImageRecord record = this.GetLastItem();
        return record.annz();
    }

    /// <summary>
    /// Any previous image is released by passing its old reference to toe after the stored
    /// reference is reset to 0. Null data leaves the shape with no image; otherwise, if alpl
    /// returns index 4, the stored reference becomes 5.
    /// </summary>
    public void SetImageData(byte[] data)
    {
        if (this.GetItemCount() != -1)
        {
            int oldIndex = this.GetItemCount();
            this.SetItemCount(0);
            this.ehp().toe(oldIndex);
        }
        if (data == null)
        {
            return;
        }
        MemoryStream memoryStream = new MemoryStream(data);
        this.SetItemCount(this.ehp().tnz().annl().alpl(memoryStream) + 1);
    }

    public string GetImageUrl()
    {
        // A URL is returned only when flag bit 8 or bit 2 is set.
        if ((this.GetFlags() & 8) != 0 || (this.GetFlags() & 2) != 0)
        {
            return this.eht().atwn().axlq(49413);
        }
        return null;
    }

    public void SetImageUrl(string url)
    {
        this.eht().atwn().axlq(49413, spr6609.String, url);
        // Writing 14 sets bits 2, 4 and 8 and clears bit 1.
        this.SetFlags(14);
        // Once a URL is set, any stored image has anoj called on it, and its reference property is
        // removed.
        if (this.eht().atwn().axlu(16644) != null)
        {
            this.GetLastItem().anoj();
            this.eht().atwn().axlo(16644);
        }
    }

    internal int GetFlags()
    {
        return this.eht().atwn().axlp(262, 0);
    }

    internal void SetFlags(int flags)
    {
        this.eht().atwn().axlq(262, 0, flags);
    }

    internal bool IsCropped()
    {
        int num = this.GetFlags() & 2;
        return num != 0;
    }

    internal bool IsEmbedded()
    {
        return ((this.GetFlags() & 8) != 0);
    }

    internal bool IsAntiAliased()
    {
        return ((this.GetFlags() & 4) != 0);
    }

    internal bool IsTransparent()
    {
        return ((this.GetFlags() & 1) != 0);
    }

    internal bool HasNoFlags()
    {
        return this.GetFlags() == 0;
    }

    /// <summary>
    /// Stored bytes take priority; zero-length bytes yield null rather than a decode attempt.
    /// </summary>
    internal Image LoadImage()
    {
        if (this.GetImageData() != null)
        {
            Stream stream = new MemoryStream(this.GetImageData());
            if (stream.Length == 0L)
            {
                return null;
            }
            return Image.FromStream(stream);
        }
        if (!this.IsEmbedded())
        {
            return null;
        }
        string text = this.GetImageUrl();
        // A URL containing the marker string is fetched with WebClient, and any failure returns
        // null; any other URL is read as a local file path.
        if (text.IndexOf(RecordTableEnumerator.b("", 5)) >= 0)
        {
            try
            {
                Stream inStream = new WebClient().OpenRead(text);
                if (inStream == null)
                {
                    return null;
                }
                return Image.FromStream(inStream);
            }
            catch
            {
                return null;
            }
        }
        if (!File.Exists(text))
        {
            return null;
        }
        return Image.FromFile(text);
    }

    internal byte GetCompressionLevel()
    {
        return this.compressionLevel;
    }

    internal void SetCompressionLevel(byte level)
    {
        this.compressionLevel = level;
    }

    /// <summary>
    /// Bmp is returned when there is no record or its style has no aars value.
    /// </summary>
    public ImageFormat GetImageFormat()
    {
        ImageRecord record = this.GetLastItem();
        if (record == null)
        {
            return ImageFormat.Bmp;
        }
        if (record.anog() != null && record.anog().aars() != null)
        {
            return record.anny();
        }
        return ImageFormat.Bmp;
    }

    /// <summary>
    /// Both inches and points are converted from the last record's stored size.
    /// </summary>
    public double GetHeightInches()
    {
        return this.ejt(this.GetLastHeight());
    }

    public double GetWidthInches()
    {
        return this.ejt(this.GetLastWidth());
    }

    public double GetHeightPoints()
    {
        return this.egq((double)this.GetLastHeight());
    }

    public double GetWidthPoints()
    {
        return this.egq((double)this.GetLastWidth());
    }

    /// <summary>
    /// Starts at 1; only SetCompressionLevel changes it.
    /// </summary>
    private byte compressionLevel = 1;

}
