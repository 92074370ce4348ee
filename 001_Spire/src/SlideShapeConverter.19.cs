/*
 * Builds a presentation object either from a built-in resource or from a stream or file, and
 * routes the input to one of several readers. The private constructor sets every default, creates
 * the image, audio, video, slide, layout, master and comment-author collections bound to this
 * instance, and takes a per-instance number from a shared counter under a lock. Public
 * constructors then call LoadPackage, which may first pass the input through PackageOpener before
 * ReadPackageStream. ReadPackageStream picks one of three paths from the first byte and the
 * content: BulletContext plus LoadOdpDocument, ChunkCollection alone, or PresentationDocument3
 * with OpenPackage or Load. The stream and path constructors turn a ParseException into a
 * DocumentReadException.
 */
using Spire.License;
using LanvoDex;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;
using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal sealed partial class SlideShapeConverter
{
    /// <summary>
    /// Initializes a new instance of the SlideShapeConverter class.
    /// </summary>
    public SlideShapeConverter(ColorMap A_0)
      : this(A_0, 1)
    {
        // Loads the starting parts from a resource decoded by ResourceDecoder.raq; the finally
        // disposes the stream even when loading or a later setter throws.
        Stream input = new MemoryStream(ResourceDecoder.raq(""));
        try
        {
            this.LoadParts(new ChunkCollection(input, false));
            this.AppendEnvironmentInfo();
            this.akir().__ne7f6c011776e8db7cd330b54("");
            this.akir().__n6b51d431df5d7f141cbececc("");
            this.akir().__nd4735e3a265e16eee03f5971(DateTime.Now);
            this.akir().__nef2d127de37b942baad06145("");
            this.akir().__n6b86b273ff34fce19d6b804e(DateTime.Now);
            // These two calls share a name but take a string and then an int, so they reach
            // different overloads.
            this.akir().__n5feceb66ffc86f38d952786c("");
            this.akir().__n5feceb66ffc86f38d952786c(1);
        }
        finally
        {
            input?.Dispose();
        }
    }

    /// <summary>
    /// The int parameter is never read; it only separates this signature from the public ColorMap
    /// constructor.
    /// </summary>
    private SlideShapeConverter(ColorMap A_0, int A_1)
    {
        this.ImportFormat = ImportDataFormat.Pptx;
        this.akek = (ExportOptions)1;
        this.akeq = true;
        this.akev = new ArrayList();
        this.SlideSize = new SlideSize();
        this.DefaultFillStyles = new AttributeWriterBase();
        this.akfe = new AttributeWriterBase();
        this.akff = new AttributeWriterBase();
        this.DefaultTextStyles = new AttributeWriterBase();
        this.PresentationTags = new CustomPropertyBag();
        this.akfi = new AttributeWriterBase();
        this.Protection = new PasswordProtection();
        this.akfl = new ExtensionList();
        this.akfr = "";
        this.akfs = new ArrayList();
        this.akft = byte.MaxValue;
        this.SlideIdCounter = int.MaxValue;
        this.PartsByName = new Hashtable();
        this.akfy = 0.5f;
        this.SlideIndex = 1;
        this.IsSaving = true;
        this.akge = true;
        this.akgh = true;
        this.CurrentSlideNumber = 1;
        this.LastModifiedDate = DateTime.Now;
        this.IsHidden = true;
        this.PdfSaveOptions = new SaveToPdfOption();
        // A null map is replaced here, so later akgn calls in LoadPackage and ReadPackageStream
        // never see null.
        if (A_0 == null)
            A_0 = new ColorMap();
        this.akgn = A_0;
        // The collections are created after akgn is set and each receives this instance.
        this.akey = new ImageCollection(this);
        this.akez = new WavAudioCollection(this);
        this.Videos = new VideoCollection(this);
        this.akes = new SlideCollection(this);
        this.aket = new MasterLayouts(this);
        this.Masters = new MasterSlideCollection(this);
        this.akfo = new CommentAuthorCollection(this);
        this.SlideSize.cqt = this;
        // The lock keeps concurrent constructors from reading the same counter value. The
        // post-increment hands out the old value, and FileSize puts it in the upper 32 bits: a
        // counter of 3 gives BuildVersion 3 and FileSize 3 << 32 = 12884901888.
        lock (SlideShapeConverter.FlagBuffer.SyncRoot)
        {
            this.BuildVersion = SlideShapeConverter.FlagBuffer[0]++;
            this.FileSize = (ulong)this.BuildVersion << 32;
        }
    }

    /// <summary>
    /// Initializes a new instance of the SlideShapeConverter class.
    /// </summary>
    /// <param name="A_0"><see cref="T:System.IO.Stream"/>, contains document structured
    /// in a specified format.</param>
    public SlideShapeConverter(Stream A_0)
      : this(A_0, new ColorMap())
    {
    }

    /// <summary>
    /// Initializes a new instance of the SlideShapeConverter class.
    /// </summary>
    /// <param name="A_0"><see cref="T:System.IO.Stream"/>, contains document structured
    /// in a specified format.</param>
    public SlideShapeConverter(Stream A_0, ColorMap A_1)
      : this(A_1, 1)
    {
        // Only ParseException is wrapped; any other exception from loading propagates unchanged.
        try
        {
            this.LoadPackage(A_0);
        }
        catch (ParseException ex)
        {
            throw new DocumentReadException("", (Exception)ex);
        }
    }

    /// <summary>
    /// Initializes a new instance of the SlideShapeConverter class.
    /// </summary>
    /// <param name="A_0">The path of the file to be loaded.</param>
    public SlideShapeConverter(string A_0)
      : this(A_0, new ColorMap())
    {
    }

    /// <summary>
    /// Initializes a new instance of the SlideShapeConverter class.
    /// </summary>
    /// <param name="A_0">The path of the file to be loaded.</param>
    public SlideShapeConverter(string A_0, ColorMap A_1)
      : this(A_1, 1)
    {
        // FileShare.Read lets other readers open the file meanwhile. The using block closes it
        // after loading, including when the wrapped exception is thrown.
        using (FileStream fileStream = new FileStream(A_0, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            try
            {
                this.LoadPackage((Stream)fileStream);
            }
            catch (ParseException ex)
            {
                throw new DocumentReadException("", (Exception)ex);
            }
        }
    }

    /// <summary>
    /// When akgn.asiz() returns a value and asja() is false, the value is kept in akep and the
    /// input goes through PackageOpener.aqhp. The resulting memory stream is rewound before being
    /// read; otherwise the input is read as it is.
    /// </summary>
    private void LoadPackage(Stream A_0)
    {
        if (this.akgn.asiz() != null && !this.akgn.asja())
        {
            this.akeo = true;
            this.akep = this.akgn.asiz();
            this.DetectFormat(A_0);
            using (MemoryStream memoryStream = PackageOpener.aqhp(A_0, this.akgn.asiz()))
            {
                memoryStream.Seek(0L, SeekOrigin.Begin);
                this.ReadPackageStream((Stream)memoryStream);
            }
        }
        else
            this.ReadPackageStream(A_0);
    }

    /// <summary>
    /// Rewinding requires a seekable stream. Any failure while building the document is reported as
    /// DocumentReadException.
    /// </summary>
    private void DetectFormat(Stream A_0)
    {
        PresentationDocument3 document;
        try
        {
            A_0.Position = 0L;
            document = new PresentationDocument3(A_0);
        }
        catch (Exception ex)
        {
            throw new DocumentReadException("", ex);
        }
        // When both checks pass, akeq becomes true only if both following checks fail; when it
        // ends up false, core properties are read from this document.
        if (document.pvj().aslx("") && document.pvj().aslx(""))
        {
            this.akeq = !document.pvj().aslx("") && !document.pvj().aslx("");
            if (!this.akeq)
                this.ReadCoreProperties(document);
        }
    }

    /// <summary>
    /// IsCustomized stays true only while reading; the finally resets it even when a branch throws.
    /// </summary>
    private void ReadPackageStream(Stream A_0)
    {
        try
        {
            this.IsCustomized = true;
            // Non-seekable input is copied in 4096-byte chunks into memory and rewound, because
            // the steps below seek back and reset Position.
            if (!A_0.CanSeek)
            {
                byte[] buffer = new byte[4096];
                long num1 = 0;
                MemoryStream memoryStream = new MemoryStream((int)num1);
                int count;
                while ((count = A_0.Read(buffer, 0, buffer.Length)) != 0)
                    memoryStream.Write(buffer, 0, count);
                memoryStream.Seek(0L, SeekOrigin.Begin);
                A_0 = (Stream)memoryStream;
            }
            // One byte is peeked and the position is stepped back, so every branch starts reading
            // from where the stream was.
            byte firstByte = (byte)A_0.ReadByte();
            A_0.Seek(-1L, SeekOrigin.Current);
            if (firstByte == 80)
            {
                // On this path the resource parts are loaded first and the ODP content is applied
                // on top of them; AppendEnvironmentInfo runs here and again after the branch.
                if (BulletContext.asgw(A_0))
                {
                    A_0.Position = 0L;
                    Stream stream = (Stream)null;
                    try
                    {
                        stream = (Stream)new MemoryStream(ResourceDecoder.raq(""));
                        this.LoadParts(new ChunkCollection(stream, false));
                        this.LoadOdpDocument(new BulletContext(A_0));
                        this.AppendEnvironmentInfo();
                    }
                    finally
                    {
                        if (stream != null)
                        {
                            stream.Close();
                            stream = (Stream)null;
                        }
                    }
                }
                else
                {
                    // Otherwise the input itself is read as the part collection, starting from
                    // position zero.
                    A_0.Position = 0L;
                    this.LoadParts(new ChunkCollection(A_0, false));
                }
            }
            else
            {
                // Any other first byte is parsed as a package. akgn.asiu is set before the checks;
                // an input that matches neither check raises AppException.
                PresentationDocument3 document = new PresentationDocument3(A_0);
                this.akgn.asiu((ParseFlags)1);
                if (document.pvj().aslx("") && document.pvj().aslx(""))
                    this.OpenPackage(document);
                else if (document.pvj().aslx(""))
                    this.Load(document);
                else
                    throw new AppException("");
            }
            this.AppendEnvironmentInfo();
        }
        finally
        {
            this.IsCustomized = false;
        }
    }

    internal void FinishLoad()
    {
    }

    /// <summary>
    /// Requires akgn.asja() to be true. If akeq comes out true, aker is cleared before throwing;
    /// otherwise a FallbackRenderer over the document is kept and core properties are read.
    /// </summary>
    private void OpenPackage(PresentationDocument3 A_0)
    {
        this.akeq = !A_0.pvj().aslx("") && !A_0.pvj().aslx("");
        if (!this.akgn.asja())
            throw new Exception("");
        if (this.akeq)
        {
            this.aker = (FallbackRenderer)null;
            throw new Exception("");
        }
        this.aker = new FallbackRenderer(A_0, true);
        this.ReadCoreProperties(A_0);
    }

    /// <summary>
    /// Each binary part is read on its own; a failure is logged and leaves that part null, so
    /// DocumentProperties may receive null for either argument. Note that the second part is passed
    /// first.
    /// </summary>
    private void ReadCoreProperties(PresentationDocument3 A_0)
    {
        Stream stream;
        Brush2 firstPart = (Brush2)null;
        Brush2 secondPart = (Brush2)null;
        try
        {
            stream = (Stream)new MemoryStream(((BinaryPart)A_0.pvj().aslw("")).ryx());
            firstPart = new Brush2(stream);
            stream.Close();
        }
        catch (Exception ex)
        {
            ErrorLogger.aeqe(ex);
        }
        try
        {
            stream = (Stream)new MemoryStream(((BinaryPart)A_0.pvj().aslw("")).ryx());
            secondPart = new Brush2(stream);
            stream.Close();
        }
        catch (Exception ex)
        {
            ErrorLogger.aeqe(ex);
        }
        DocumentProperties properties = new DocumentProperties(secondPart, firstPart);
        // A new ThemeDescriptor replaces any earlier one on every call, then values are copied one
        // by one from the combined properties.
        this.ContentTypes = new ThemeDescriptor();
        this.ContentTypes.__n6b51d431df5d7f141cbececc(properties.eaz());
        this.ContentTypes.__n19581e27de7ced00ff1ce50b(properties.ebk());
        this.ContentTypes.__n6b86b273ff34fce19d6b804e(properties.ebc());
        this.ContentTypes.akda(properties.ebj());
        this.ContentTypes.__nd4735e3a265e16eee03f5971(properties.eba());
        this.ContentTypes.__n4e07408562bedb8b60ce05c1(properties.ebb());
        this.ContentTypes.__n5feceb66ffc86f38d952786c(properties.ebf());
        this.ContentTypes.__nef2d127de37b942baad06145(properties.eax());
        this.ContentTypes.__n6b86b273ff34fce19d6b804e(properties.ebh());
        this.ContentTypes.__ne629fa6598d732768f7c726b(properties.ebi());
        this.ContentTypes.__n5feceb66ffc86f38d952786c(properties.ebm());
        this.ContentTypes.__n5feceb66ffc86f38d952786c(properties.ebd());
        this.ContentTypes.__n4b227777d4dd1fc61c6f884f(properties.eay());
        this.ContentTypes.__n2c624232cdd221771294dfbb(properties.ebn());
        this.ContentTypes.__ne7f6c011776e8db7cd330b54(properties.eaw());
        this.ContentTypes.__n5feceb66ffc86f38d952786c(properties.ebe());
        this.ContentTypes.__n4523540f1504cd17100c4835(properties.ebp());
    }

    /// <summary>
    /// Records the ODP format and reader, then copies each metadata element only when it is
    /// present, so absent ones keep the values set earlier.
    /// </summary>
    internal void LoadOdpDocument(BulletContext A_0)
    {
        this.ImportFormat = ImportDataFormat.Odp;
        this.ActiveRenderer = A_0;
        this.akek = (ExportOptions)1;
        if (A_0.asgi.fvb != null)
            this.akir().__n5feceb66ffc86f38d952786c(A_0.asgi.fvb.InnerText);
        if (A_0.asgi.fvj != null)
            this.akir().__nd4735e3a265e16eee03f5971(A_0.asgi.fvz());
        if (A_0.asgi.fvg != null)
            this.akir().__n6b51d431df5d7f141cbececc(A_0.asgi.fvg.InnerText);
        if (A_0.asgi.fvd != null)
            this.akir().__n6b86b273ff34fce19d6b804e(A_0.asgi.fvd.InnerText);
        if (A_0.asgi.fvf != null)
            this.akir().__n4e07408562bedb8b60ce05c1(A_0.asgi.fvf.InnerText);
        if (A_0.asgi.fvh != null)
            this.akir().__nef2d127de37b942baad06145(A_0.asgi.fvh.InnerText);
        if (A_0.asgi.fvk != null)
            this.akir().__n6b86b273ff34fce19d6b804e(A_0.asgi.fwa());
        if (A_0.asgi.fvl != null)
            this.akir().__n5feceb66ffc86f38d952786c(A_0.asgi.fwb());
        // A value that int.Parse rejects is logged and skipped, so it does not abort the load.
        if (A_0.asgi.fvm != null)
        {
            try
            {
                this.akir().__n5feceb66ffc86f38d952786c(int.Parse(A_0.asgi.fvm.InnerText));
            }
            catch (Exception ex)
            {
                ErrorLogger.aeqe(ex);
            }
        }
        if (A_0.asgi.fve != null)
            this.akir().__n4b227777d4dd1fc61c6f884f(A_0.asgi.fve.InnerText);
        if (A_0.asgi.fvc != null)
            this.akir().__ne7f6c011776e8db7cd330b54(A_0.asgi.fvc.InnerText);
        if (A_0.asgi.fvn != null)
            this.akir().__n5feceb66ffc86f38d952786c(A_0.asgi.fwc());
        // awbj() must hold at least three values: width, height and an orientation flag, where
        // exactly 0 means Portrait and anything else means Landscape.
        this.SlideSize.Size = new SizeF(A_0.asgk.awbj()[0], A_0.asgk.awbj()[1]);
        this.SlideSize.Orientation = A_0.asgk.awbj()[2] == 0.0f ? SlideOrienation.Portrait : SlideOrienation.Landscape;
        // Each image is wrapped again with this reader before being added.
        foreach (ImageRef image in A_0.asgr)
            this.akey.bfgy(new ImageRef(image.rtr, A_0));
        // Masters[0] must already exist. It is appended once for each extra layout so the counts
        // match: three layouts give two appends and three masters, and then each master receives
        // its own settings. An empty layout list causes no appends and no settings.
        for (int index = 1; index < A_0.asgk.awbi().Length; ++index)
            this.Masters.AppendSlide(this.Masters[0]);
        for (int index = 0; index < A_0.asgk.awbi().Length; ++index)
            (this.Masters[index] as MasterSlide).ApplyLayoutSettings(A_0.asgk.awbi()[index], A_0);
        // Slides follow the same pattern, starting from the existing first slide and applying each
        // entry of aniz() by index.
        for (int index = 1; index < A_0.asgl.aniz().Length; ++index)
            this.akes.Append(this.akes[0]);
        for (int index = 0; index < A_0.asgl.aniz().Length; ++index)
            (this.akes[index] as SlideContainer).akbu(A_0.asgl.aniz()[index], A_0);
    }
}
