/*
 * Builds a presentation object and fills it from a file path or stream, choosing the reader by the
 * stream's first byte and by what the loaded data contains. Every public constructor first runs
 * the private constructor for defaults, then goes through OpenStream. OpenStream either loads
 * directly or, when the context asks for it, reads properties from the raw stream, converts it
 * with PackageOpener.aqhk and loads the result. LoadFromStream then takes one of three paths:
 * Document-based reading, the ODP path (LoadSlides on a resource, then LoadOdpContent), or
 * LoadSlides on the stream itself. Metadata lands in akfk (Document path) or akil() (ODP path).
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal sealed partial class PresentationLoader
{
    /// <summary>
    /// Sets defaults and creates the owned collections, passing this instance to each. A null
    /// context is replaced by a fresh LayoutContext, so akgh is never null afterwards. The kind
    /// argument is not read here; it only separates this overload from the public ones.
    /// </summary>
    private PresentationLoader(LayoutContext context, int kind)
    {
        this.aked = Spire.Presentation.ImportDataFormat.Pptx;
        this.akee = RenderPriority.Normal;
        this.akek = true;
        this.akep = new ArrayList();
        this.akev = new SlideSize();
        this.akex = new LineFormatCollectionBase();
        this.akey = new LineFormatCollectionBase();
        this.akez = new LineFormatCollectionBase();
        this.NotesStyles = new LineFormatCollectionBase();
        this.ExternalLinks = new CustomXmlTagHandler();
        this.HandoutStyles = new LineFormatCollectionBase();
        this.akfe = new ViewSettings();
        this.akff = new Spire.Presentation.Drawing.ExtensionList();
        this.akfl = Spire.Presentation.Collections.TextLineFormatCollection.b("", 7);
        this.PendingRelations = new ArrayList();
        this.Revision = 255U;
        this.akfo = 2147483647U;
        this.akfr = new Hashtable();
        this.akfs = 0.5f;
        this.akft = 1;
        this.akfu = true;
        this.akfy = true;
        this.IsValidated = true;
        this.SaveVersion = 1;
        this.akgi = DateTime.Now;
        this.akgj = true;
        this.akgn = new SaveToPdfOption();
        if (context == null)
        {
            context = new LayoutContext();
        }
        this.akgh = context;
        this.akes = new ImageCollection(this);
        this.aket = new WavAudioCollection(this);
        this.akeu = new VideoCollection(this);
        this.akem = new SlideCollection(this);
        this.aken = new MasterLayouts(this);
        this.akeo = new MasterSlideCollection(this);
        this.akfi = new CommentAuthorCollection(this);
        this.akev.cqm = this;
        // The lock makes the read and increment of akgq[0] atomic across threads, so two loaders
        // created at the same time cannot get the same number. The post-increment hands out the
        // old value. Example: a counter of 3 gives akfp = 3, leaves 4 behind, and sets akfq = 3 <<
        // 32 = 12884901888, so akfp ends up in the upper 32 bits.
        lock (PresentationLoader.akgq.SyncRoot)
        {
            this.akfp = PresentationLoader.akgq[0]++;
            this.akfq = (ulong)this.akfp << 32;
        }
    }

    public PresentationLoader(Stream stream) : this(stream, new LayoutContext())
    {
    }

    /// <summary>
    /// The caller keeps ownership of the stream, and it is not disposed here. Only LoadException is
    /// wrapped in DocumentReadException; other exceptions pass through unchanged.
    /// </summary>
    public PresentationLoader(Stream stream, LayoutContext context) : this(context, 1)
    {
        try
        {
            this.OpenStream(stream);
        }
        catch (LoadException innerException)
        {
            throw new DocumentReadException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), innerException);
        }
    }

    public PresentationLoader(string path) : this(path, new LayoutContext())
    {
    }

    public PresentationLoader(string path, LayoutContext context) : this(context, 1)
    {
        // The file is opened read-only with FileShare.Read, so other readers can open it at the
        // same time. The finally block disposes it whether loading succeeds or throws.
        Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
        try
        {
            try
            {
                this.OpenStream(stream);
            }
            catch (LoadException innerException)
            {
                throw new DocumentReadException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), innerException);
            }
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }
    }

    /// <summary>
    /// Loads directly when asiu() returns null or asiv() is true. Otherwise it records the asiu()
    /// value in akej and sets akei. It then reads properties from the untouched input before
    /// PackageOpener.aqhk turns it into a MemoryStream. That MemoryStream is rewound, loaded, and
    /// disposed by this method.
    /// </summary>
    void OpenStream(Stream stream)
    {
        MemoryStream memoryStream;
        if (this.akgh.asiu() == null || this.akgh.asiv())
        {
            this.LoadFromStream(stream);
            return;
        }
        this.akei = true;
        this.akej = this.akgh.asiu();
        this.ReadEncryptedProperties(stream);
        memoryStream = PackageOpener.aqhk(stream, this.akgh.asiu());
        try
        {
            memoryStream.Seek(0L, SeekOrigin.Begin);
            this.LoadFromStream(memoryStream);
        }
        finally
        {
            if (memoryStream != null)
            {
                memoryStream.Dispose();
            }
        }
    }

    /// <summary>
    /// The stream is rewound first, so properties are read from the beginning whatever position the
    /// caller left it at. Any failure while building the Document becomes a DocumentReadException.
    /// If either asls check fails, or akek ends up true, the method returns before any properties
    /// are read.
    /// </summary>
    void ReadEncryptedProperties(Stream stream)
    {
        Document document;
        try
        {
            stream.Position = 0L;
            document = new Document(stream);
        }
        catch (Exception innerException)
        {
            throw new DocumentReadException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 19), innerException);
        }
        if (!document.pvg().asls(Spire.Presentation.Collections.TextLineFormatCollection.b("", 19)))
        {
            return;
        }
        if (!document.pvg().asls(Spire.Presentation.Collections.TextLineFormatCollection.b("", 19)))
        {
            return;
        }
        this.akek = !document.pvg().asls(Spire.Presentation.Collections.TextLineFormatCollection.b("", 19)) && !document.pvg().asls(Spire.Presentation.Collections.TextLineFormatCollection.b("", 19));
        if (this.akek)
        {
            return;
        }
        this.ReadDocumentProperties(document);
    }

    /// <summary>
    /// akgg is true only while loading runs; the finally block clears it even when a reader throws.
    /// </summary>
    void LoadFromStream(Stream stream)
    {
        try
        {
            this.akgg = true;
            // The code below seeks back one byte and resets Position, which needs a seekable
            // stream. A non-seekable input is therefore copied into memory in 4096-byte chunks.
            // Example: a 10000-byte input is read as 4096, 4096 and 1808 bytes, and the next read
            // returns 0, which ends the loop.
            if (!stream.CanSeek)
            {
                byte[] buffer = new byte[4096];
                MemoryStream memoryStream = new MemoryStream(0);
                int count;
                while ((count = stream.Read(buffer, 0, buffer.Length)) != 0)
                {
                    memoryStream.Write(buffer, 0, count);
                }
                memoryStream.Seek(0L, SeekOrigin.Begin);
                stream = memoryStream;
            }
            // The first byte picks the reader, and the seek puts the stream back at its start.
            // ReadByte returns -1 at end of stream, and the cast turns that into 255, so an empty
            // stream takes the Document branch.
            byte firstByte = (byte)stream.ReadByte();
            stream.Seek(-1L, SeekOrigin.Current);
            if (firstByte != 80)
            {
                Document document = new Document(stream);
                this.akgh.asip(MarkerShape.Ppt);
                // When both asls checks hold, the protected path is taken. When only the second
                // holds, the ordinary presentation path runs. Otherwise the method throws
                // AppException.
                if (document.pvg().asls(Spire.Presentation.Collections.TextLineFormatCollection.b("", 8)) && document.pvg().asls(Spire.Presentation.Collections.TextLineFormatCollection.b("", 8)))
                {
                    this.LoadProtectedDocument(document);
                }
                else if (document.pvg().asls(Spire.Presentation.Collections.TextLineFormatCollection.b("", 8)))
                {
                    this.LoadPresentation(document);
                }
                else
                {
                    throw new AppException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 8));
                }
            }
            else if (ListContext.asgr(stream))
            {
                stream.Position = 0L;
                Stream resource = null;
                try
                {
                    // LoadSlides runs on the resource before LoadOdpContent, because
                    // LoadOdpContent copies the master at akeo[0] and the slide at akem[0].
                    // Loading the resource first gives those collections entries to copy.
                    resource = new MemoryStream(LicenseSupport.LoadResourceBytes(Spire.Presentation.Collections.TextLineFormatCollection.b("", 8)));
                    this.LoadSlides(new AllowedFormatType(resource, false));
                    this.LoadOdpContent(new ListContext(stream));
                    this.AppendEnvironmentInfo();
                }
                finally
                {
                    if (resource != null)
                    {
                        resource.Close();
                    }
                }
            }
            else
            {
                stream.Position = 0L;
                this.LoadSlides(new AllowedFormatType(stream, false));
            }
            this.AppendEnvironmentInfo();
        }
        finally
        {
            this.akgg = false;
        }
    }

    internal void ResetState()
    {
    }

    void LoadProtectedDocument(Document document)
    {
        // The method throws unless asiv() is true. It also throws, after clearing akel, when akek
        // is true. Properties are read only after akel has been built from the document.
        this.akek = (!document.pvg().asls(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18)) && !document.pvg().asls(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18)));
        if (!this.akgh.asiv())
        {
            throw new Exception(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18));
        }
        if (this.akek)
        {
            this.akel = null;
            throw new Exception(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18));
        }
        this.akel = new ContentTypeMap(document, true);
        this.ReadDocumentProperties(document);
    }

    /// <summary>
    /// Each property blob is parsed inside its own try block. A failure is logged and leaves that
    /// DataStore null, so one bad blob does not stop the other from loading. CorePropertiesEntry is
    /// built even when one or both are null.
    /// </summary>
    void ReadDocumentProperties(Document document)
    {
        MemoryStream memoryStream = null;
        DataStore summary = null, documentSummary = null;
        try
        {
            memoryStream = new MemoryStream(((BlobEntry)document.pvg().aslr(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4))).ryu());
            summary = new DataStore(memoryStream);
            memoryStream.Close();
        }
        catch (Exception exception)
        {
            ErrorLogger.aepy(exception);
        }
        try
        {
            memoryStream = new MemoryStream(((BlobEntry)document.pvg().aslr(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4))).ryu());
            documentSummary = new DataStore(memoryStream);
            memoryStream.Close();
        }
        catch (Exception exception2)
        {
            ErrorLogger.aepy(exception2);
        }
        CorePropertiesEntry properties = new CorePropertiesEntry(documentSummary, summary);
        // A new ExtensionList2 replaces any earlier akfk, and values from CorePropertiesEntry are
        // copied into it one setter at a time.
        this.akfk = new ExtensionList2();
        this.akfk.__n6b51d431df5d7f141cbececc(properties.eav());
        this.akfk.__n19581e27de7ced00ff1ce50b(properties.ebg());
        this.akfk.__n6b86b273ff34fce19d6b804e(properties.eay());
        this.akfk.akcu(properties.ebf());
        this.akfk.__nd4735e3a265e16eee03f5971(properties.eaw());
        this.akfk.__n4e07408562bedb8b60ce05c1(properties.eax());
        this.akfk.__n5feceb66ffc86f38d952786c(properties.ebb());
        this.akfk.__nef2d127de37b942baad06145(properties.eat());
        this.akfk.__n6b86b273ff34fce19d6b804e(properties.ebd());
        this.akfk.__ne629fa6598d732768f7c726b(properties.ebe());
        this.akfk.__n5feceb66ffc86f38d952786c(properties.ebi());
        this.akfk.__n5feceb66ffc86f38d952786c(properties.eaz());
        this.akfk.__n4b227777d4dd1fc61c6f884f(properties.eau());
        this.akfk.__n2c624232cdd221771294dfbb(properties.ebj());
        this.akfk.__ne7f6c011776e8db7cd330b54(properties.eas());
        this.akfk.__n5feceb66ffc86f38d952786c(properties.eba());
        this.akfk.__n4523540f1504cd17100c4835(properties.ebl());
    }

    /// <summary>
    /// Switches the import format to Odp and keeps the context in PrintConfig. Each metadata node
    /// of asgd is copied into akil() only when it is present, so missing nodes leave the existing
    /// values alone.
    /// </summary>
    internal void LoadOdpContent(ListContext context)
    {
        this.aked = Spire.Presentation.ImportDataFormat.Odp;
        this.PrintConfig = context;
        this.akee = RenderPriority.Normal;
        if (context.asgd.fux != null)
        {
            this.akil().__n5feceb66ffc86f38d952786c(context.asgd.fux.InnerText);
        }
        if (context.asgd.fvf != null)
        {
            this.akil().__nd4735e3a265e16eee03f5971(context.asgd.fvv());
        }
        if (context.asgd.fvc != null)
        {
            this.akil().__n6b51d431df5d7f141cbececc(context.asgd.fvc.InnerText);
        }
        if (context.asgd.fuz != null)
        {
            this.akil().__n6b86b273ff34fce19d6b804e(context.asgd.fuz.InnerText);
        }
        if (context.asgd.fvb != null)
        {
            this.akil().__n4e07408562bedb8b60ce05c1(context.asgd.fvb.InnerText);
        }
        if (context.asgd.fvd != null)
        {
            this.akil().__nef2d127de37b942baad06145(context.asgd.fvd.InnerText);
        }
        if (context.asgd.fvg != null)
        {
            this.akil().__n6b86b273ff34fce19d6b804e(context.asgd.fvw());
        }
        if (context.asgd.fvh != null)
        {
            this.akil().__n5feceb66ffc86f38d952786c(context.asgd.fvx());
        }
        if (context.asgd.fvi != null)
        {
            // Only this node's text is parsed as an integer. Example: "12" stores 12, while "abc"
            // throws FormatException, which is logged and skipped.
            try
            {
                this.akil().__n5feceb66ffc86f38d952786c(int.Parse(context.asgd.fvi.InnerText));
            }
            catch (Exception exception)
            {
                ErrorLogger.aepy(exception);
            }
        }
        if (context.asgd.fva != null)
        {
            this.akil().__n4b227777d4dd1fc61c6f884f(context.asgd.fva.InnerText);
        }
        if (context.asgd.fuy != null)
        {
            this.akil().__ne7f6c011776e8db7cd330b54(context.asgd.fuy.InnerText);
        }
        if (context.asgd.fvj != null)
        {
            this.akil().__n5feceb66ffc86f38d952786c(context.asgd.fvy());
        }
        // The slide size comes from the first two values of awbe(), and a nonzero third value
        // selects Portrait. Example: {720, 540, 0} gives a 720 by 540 Landscape size.
        this.akev.Size = new SizeF(context.asgf.awbe()[0], context.asgf.awbe()[1]);
        SlideSize slideSize = this.akev;
        if (context.asgf.awbe()[2] != 0f)
        {
            slideSize.Orientation = SlideOrienation.Portrait;
        }
        else
        {
            slideSize.Orientation = SlideOrienation.Landscape;
        }
        // Each entry in asgm is wrapped in a new SlideEntry bound to this context and added to the
        // image collection akes.
        foreach (SlideEntry current in context.asgm)
        {
            this.akes.bfgu(new SlideEntry(current.rto, context));
        }
        // akeo[0] is appended until one master exists per awbd() entry; pjx then fills each master
        // from its matching definition. Example: three definitions cause two appends, then pjx
        // runs for indexes 0, 1 and 2.
        if (context.asgf.awbd().Length > 1)
        {
            int k = 1;
            while (k < context.asgf.awbd().Length)
            {
                this.akeo.AppendSlide(this.akeo[0]);
                k++;
            }
        }
        for (int l = 0; l < context.asgf.awbd().Length; l++)
        {
            (this.akeo[l] as MasterSlide).pjx(context.asgf.awbd()[l], context);
        }
        // Slides follow the same pattern: akem[0] is appended until there is one per anit() entry,
        // then akbo fills each slide in index order.
        if (context.asgg.anit().Length > 1)
        {
            int h = 1;
            while (h < context.asgg.anit().Length)
            {
                this.akem.Append(this.akem[0]);
                h++;
            }
        }
        int j = 0;
        while (j < context.asgg.anit().Length)
        {
            (this.akem[j] as SlideContext).akbo(context.asgg.anit()[j], context);
            j++;
        }
    }
}
