using System;
using System.IO;
using Spire.Presentation.Collections;

/// <summary>
/// Represents a presentation document in OpenDocument format.
/// </summary>
internal class OdpPackage
{ 
    private const string OdpExtension = ".odp";
    private ExportContext document;
    private sprᷚ documentPart;
    private string baseUri = TextLineFormatCollection.b("", 13);

    /// <summary>
    /// Initializes a new instance of the <see cref="OdpPackage"/> class.
    /// </summary>
    /// <param name="stream">A stream containing a package.</param>
    public OdpPackage(Stream stream) {
        document = new ExportContext(stream);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OdpPackage"/> class from the specified file.
    /// </summary>
    /// <param name="fileName">Name of the file with package.</param>
    public OdpPackage(string fileName) {
        Stream stream = null;
        try {
            stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            SetDocument(new ExportContext(stream));
        }
        finally {
            if (stream != null) {
                stream.Close();
            }
        }
    }

    /// <summary>
    /// Associates a document with the package.
    /// </summary>
    /// <param name="context">Document that will be associated with the package.</param>
    internal void SetDocument(ExportContext context)
    {
        document = context;
        documentPart = context.zdt;
    }

    /// <summary>
    /// Writes the package to a stream in the specified format.
    /// </summary>
    /// <param name="stream">An open <see cref="Stream"/> to write the package to.</param>
    /// <param name="format">Defines the format of the written package.</param>
    public void Save(Stream stream, FileFormat2 format) {
        Save(stream, format, null);
    }

    /// <summary>
    /// Writes the package to the specified file in the specified format.
    /// </summary>
    /// <param name="fileName">File to write the package to.</param>
    /// <param name="format">Defines the format of the written package.</param>
    public void Save(string fileName, FileFormat2 format) {
        FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
        try {
            Save(fileStream, format, null);
        }
        finally {
            if (fileStream != null) {
                ((IDisposable)fileStream).Dispose();
            }
        }
    }
    public void Save(string fileName, FileFormat2 format, ChartObjectBase source) {
        FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
        try {
            Save(fileStream, format, source);
        }
        finally {
            if (fileStream != null) {
                ((IDisposable)fileStream).Dispose();
            }
        }
    }

    /// <summary>
    /// Writes the package to a stream in the specified format.
    /// </summary>
    /// <param name="stream">An open <see cref="Stream"/> to write the package to.</param>
    /// <param name="format">Defines the format of the written package.</param>
    /// <exception cref="PresentationException">The format is not supported.</exception>
    public void Save(Stream stream, FileFormat2 format, ChartObjectBase source) {
        int num = 18;
        if (format == FileFormat2.ᜄ) {
            SaveZipped(stream);
            return;
        }
        throw new PresentationException(TextLineFormatCollection.b("", num));
    }

    public void SaveZipped(Stream stream) {
        UpdateBaseUri(stream);
        using (sprẶ archive = new sprẶ()) {
            MarkSaved(new SaveContext(archive));
            archive.ᜄ(stream);
        }
    }

    internal void MarkSaved(SaveContext context) {
        context.ᜁ = true;
    }

    private void UpdateBaseUri(Stream stream) {
        if (stream is FileStream) {
            FileStream fileStream = (FileStream)stream;
            BaseUri = Path.GetExtension(fileStream.Name).ToLower();
        }
    }

    internal string BaseUri {
        get {
            return baseUri;
        }
        set {
            string text = TextLineFormatCollection.b("", 7);
            if (value.StartsWith(text)) {
                baseUri = value;
                return;
            }
            baseUri = text + value;
        }
    }
}
