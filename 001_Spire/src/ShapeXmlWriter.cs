/*
 * Writes a shape drawing as an XML document. Drawing output goes into an in-memory body writer
 * first, and Save later builds the final document on the output stream. Save writes the header,
 * then the root element with size attributes, then the base content, then the buffered body copied
 * in raw. All of these share the resolution, the scale and the body writer that the constructor
 * sets up.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

internal sealed partial class ShapeXmlWriter : ShapeWriterBase {
	public ShapeXmlWriter(
		int width,
		int height,
		float dpiX,
		float dpiY,
		ContentStore contentStore,
		HostAdapter hostAdapter) : this (width, height, dpiX, dpiY, 96 * 6, contentStore, hostAdapter) {
	}

	public ShapeXmlWriter(
		int width,
		int height,
		float dpiX,
		float dpiY,
		float resolution,
		ContentStore contentStore,
		HostAdapter hostAdapter) : base(width, height, dpiX, dpiY) {
		this.resolution = 96 * 6;
		pendingElements = new ArrayList();
		// A null store or adapter is replaced with a new default, so later code can use both
		// fields without checking for null.
		if (contentStore == null) {
			contentStore = new ContentStore();
		}
		if (hostAdapter == null) {
			hostAdapter = new HostAdapter(new DefaultHostSource());
		}
		this.hostAdapter = hostAdapter;
		this.contentStore = contentStore;
		groupOpen = false;
		elementOpen = false;

		// The body is kept in memory so it can be copied into the output only after the root
		// element and its attributes are written.
		MemoryStream body = new MemoryStream();
		bodyWriter = new XmlTextWriter(body, Encoding.UTF8);
		bodyWriter.Formatting = Formatting.Indented;
		this.resolution = resolution;
		// Scale is the resolution divided by the geometric mean of the two DPI values. For
		// example, 576 / sqrt(96 * 96) = 6.
		scale = (float)(this.resolution / Math.Sqrt((double)dpiX * dpiY));
	}
	
	/// <summary>
	/// Pending elements and the body writer are flushed first, so the body holds everything before
	/// it is copied.
	/// </summary>
	public void Save(Stream output) {
		this.FlushPendingElements();
		this.bodyWriter.Flush();

		XmlTextWriter writer = new XmlTextWriter(output, Encoding.UTF8);
		writer.Formatting = Formatting.Indented;
		this.WriteDocumentHeader(writer);
		this.WriteSizeAttributes(writer);
		WriteContent(writer);
		WriteEmbeddedContent(writer);
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
	}

	internal void WriteSizeAttributes(XmlWriter writer) {
		writer.WriteStartElement("");
		writer.WriteAttributeString("xmlns", "");
		writer.WriteAttributeString("", "");
		// Width and height are divided by the resolution. For example, 1152 / 576 gives 2.
		writer.WriteAttributeString("", XmlConvert.ToString(this.GetWidth() / this.resolution) + "");
		writer.WriteAttributeString("", XmlConvert.ToString(this.GetHeight() / this.resolution) + "");
		writer.WriteAttributeString("",
			"" + FormatRoundedFloat(this.GetWidth() * this.GetScaleX() / this.resolution) +
			' ' + FormatRoundedFloat(this.GetHeight() * this.GetScaleY() / this.resolution));
		writer.WriteAttributeString("", "http://schemas.microsoft.com/office/vml");
	}

	internal void WriteDocumentHeader(XmlWriter writer) {
		writer.WriteStartDocument(true);
		writer.WriteDocType("", "", "", null);
	}

	internal void WriteEmbeddedContent(XmlWriter writer) {
		char[] chars = new char[1024];
		try {
			// Closes every element still open in the body. The loop ends only when WriteEndElement
			// throws, and that exception is caught and logged.
			while (true) {
				this.bodyWriter.WriteEndElement();
			}
		} catch (Exception e) {
			ErrorLogger.Log(e);
		}
		this.bodyWriter.Flush();
		MemoryStream body = (this.bodyWriter.BaseStream as MemoryStream);
		writer.WriteStartElement("");
		writer.WriteAttributeString("", "http://schemas.microsoft.com/office/word");
		writer.WriteAttributeString("", "");
		writer.WriteAttributeString("",
			"" + XmlConvert.ToString(this.GetScaleX() / this.resolution) +
			',' + XmlConvert.ToString(this.GetScaleY() / this.resolution) + ')');
		writer.WriteString("");
		if (body != null) {
			// GetBuffer can be longer than the data, so only body.Length bytes are read back.
			byte[] buffer = body.GetBuffer();
			MemoryStream content = new MemoryStream(buffer, 0, (int)body.Length, false);
			StreamReader reader = new StreamReader(content, Encoding.UTF8, true, 256);
			int count;
			while ((count = reader.Read(chars, 0, 1024)) > 0) {
				writer.WriteRaw(chars, 0, count);
			}
			reader.Close();
		}
		writer.WriteString("");
		writer.Flush();
	}

    /// <summary>
    /// Adds the data to the host's resources and returns the resolved reference. If the result is
    /// Inline, it returns the prefix followed by the data in Base64. Otherwise it returns the
    /// prefix alone.
    /// </summary>
    private string EncodeData(byte[] data, string name, string mediaType, int mode)
    {
        ResultCode result;
        DataBuffer buffer;
        int index;

        buffer = contentStore.CreateBuffer();
        index = hostAdapter.Resources.AddResource(buffer, data, data, "afa5", name, mediaType, out result);
        if (result == ResultCode.Ok)
        {
            string reference = buffer.Resolve(index, mode);
            if (reference != null)
            {
                buffer.Resolve(index, data);
                return reference;
            }
            result = ResultCode.Failed;
        }
        if (result == ResultCode.Inline)
        {
            return string.Concat("afa5", Convert.ToBase64String(data, 0, data.Length));
        }
        return "afa5";
    }

}
