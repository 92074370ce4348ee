/*
 * Renders drawing output as an SVG document. Shape markup is written during drawing into an
 * in-memory, indented UTF-8 XML writer, and WriteTo later builds the final document around it.
 * WriteTo emits the XML declaration and doctype, then opens the svg root with a size and viewBox
 * taken from the base dimensions, DPI and unitsPerInch. It then writes the shapes, copies the
 * buffered markup verbatim and closes the root. EncodePayload turns binary data into either a
 * reference from the render context's binary store or inline Base64 text.
 */
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;

internal sealed partial class PresentationSvgWriter : ChartElement2
{
    public PresentationSvgWriter(int width, int height, float dpiX, float dpiY, RenderContext6 context, ResourceStore store) : this(width, height, dpiX, dpiY, 576f, context, store)
    {
    }

    /// <summary>
    /// A null context or store is replaced with a fresh default, so later calls can rely on both
    /// being set.
    /// </summary>
    public PresentationSvgWriter(int width, int height, float dpiX, float dpiY, float unitsPerInch, RenderContext6 context, ResourceStore store) : base(width, height, dpiX, dpiY)
    {
        this.unitsPerInch = 576f;
        this.items = new ArrayList();
        if (context == null)
        {
            context = new RenderContext6();
        }
        if (store == null)
        {
            store = new ResourceStore(new ObjectIndexer());
        }
        this.resourceStore = store;
        this.renderContext = context;
        this.stateFlag = this.secondaryFlag = false;
        MemoryStream stream = new MemoryStream();
        this.contentWriter = new XmlTextWriter(stream, Encoding.UTF8);
        this.contentWriter.Formatting = Formatting.Indented;
        this.unitsPerInch = unitsPerInch;
        // pixelScale is unitsPerInch divided by the geometric mean of the two DPIs; with 576 units
        // at 96x96 DPI it is 576/96 = 6.
        this.pixelScale = (float)(this.unitsPerInch / System.Math.Sqrt((double)dpiX * (double)dpiY));
    }

    public void WriteTo(Stream stream)
    {
        // Both flushes must come before the copy, or buffered markup would be left out of the
        // output.
        this.Flush();
        this.contentWriter.Flush();
        XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
        writer.Formatting = Formatting.Indented;
        this.WriteHeader(writer);
        this.WriteBody(writer);
        this.WriteShapes(writer);
        this.WriteEmbeddedStream(writer);
        // Closes the svg element opened by WriteBody.
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    internal void WriteBody(XmlWriter writer)
    {
        writer.WriteStartElement("svg");
        writer.WriteAttributeString("version", "1.1");
        writer.WriteAttributeString("xmlns", "http://www.w3.org/2000/svg");
        // The physical size is the base width divided by unitsPerInch, while the viewBox also
        // multiplies by DPI; a width of 5760 at 576 units and 96 DPI gives a width of 10 and a
        // viewBox width of 960.
        writer.WriteAttributeString("width", XmlConvert.ToString(this.GetWidth() / this.unitsPerInch));
        writer.WriteAttributeString("height", XmlConvert.ToString(this.GetHeight() / this.unitsPerInch));
        writer.WriteAttributeString("viewBox", "0 0 " + this.FormatNumber(this.GetWidth() * this.GetDpiX() / this.unitsPerInch) + " " + this.FormatNumber(this.GetHeight() * this.GetDpiY() / this.unitsPerInch));
        writer.WriteAttributeString("preserveAspectRatio", "xMinYMin");
    }

    internal void WriteHeader(XmlWriter writer)
    {
        writer.WriteStartDocument(true);
        writer.WriteDocType("svg", "-//W3C//DTD SVG 1.1b1//EN", "http://www.w3.org/Graphics/SVG/1.1b1/DTD/svg11.dtd", null);
    }

    internal void WriteEmbeddedStream(XmlWriter writer)
    {
        char[] buffer = new char[0x400];
        try
        {
            // Closes each element still open in the content writer; the loop ends only when
            // WriteEndElement throws, and that exception is logged rather than passed on.
            while (true)
            {
                this.contentWriter.WriteEndElement();
            }
        }
        catch (System.Exception exception)
        {
            ErrorLogger.Log(exception);
        }
        this.contentWriter.Flush();
        MemoryStream content = this.contentWriter.BaseStream as MemoryStream;
        writer.WriteStartElement("");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "");
        writer.WriteAttributeString("", "" + XmlConvert.ToString(this.GetDpiX() / this.unitsPerInch) + "," + XmlConvert.ToString(this.GetDpiY() / this.unitsPerInch) + ")");
        writer.WriteString("");
        if (content != null)
        {
            byte[] data = content.GetBuffer();
            // GetBuffer returns the whole backing array, which can be longer than the data
            // written, so the view is cut to Length.
            MemoryStream input = new MemoryStream(data, 0, (int)content.Length, false);
            StreamReader reader = new StreamReader(input, Encoding.UTF8, true, 256);
            int count;
            do
            {
                // Copies in chunks of 1024 chars as raw text, so the markup is not escaped a
                // second time.
                count = reader.Read(buffer, 0, 0x400);
                if (count > 0)
                {
                    writer.WriteRaw(buffer, 0, count);
                }
            }
            while (count > 0);
            reader.Close();
        }
        writer.WriteString("");
        writer.Flush();
    }

    private string EncodePayload(byte[] data, string name, string type, int mode)
    {
        StorageResult result;
        IBinaryStore store = this.renderContext.GetBinaryStore();
        // Deduplicates through the shared indexer; the result decides between an external
        // reference and inline data.
        int index = this.resourceStore.Indexer.GetOrAddIndex(store, data, data, "", name, type, out result);
        if (result == StorageResult.Stored)
        {
            string reference = store.GetReference(index, mode);
            // A null reference from the store downgrades the result to Missing, so the data is
            // neither stored nor embedded.
            if (reference != null)
            {
                store.Store(index, data);
                return reference;
            }
            result = StorageResult.Missing;
        }
        if (result == StorageResult.Embedded)
        {
            // Embedded data is inlined as Base64 of the whole array.
            return ("" + System.Convert.ToBase64String(data, 0, data.Length));
        }
        return "";
    }
}
