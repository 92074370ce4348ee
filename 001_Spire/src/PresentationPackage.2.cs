/*
 * Loads package parts into XmlDocument objects. LoadXmlPartWithOptions takes a part's bytes from
 * its in-memory Data or from the archive and scans them once for a segment table. It then rewinds
 * or reopens the stream and parses it through a SegmentTextReader. ReloadDocument re-parses one
 * XmlPart into another through a UTF-8 copy in memory, and LoadDocumentFromBytes parses a byte
 * array such as presentationPartData. CreateReader builds every reader and adds validation only
 * when schemas are given.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal partial class PresentationPackage
{
    /// <summary>
    /// Parses the XML of a part.
    /// </summary>
    /// <param name="xmlDocument">The document to load.</param>
    /// <param name="part">The part name.</param>
    /// <param name="schemas">The schemas to validate against.</param>
    internal void LoadXmlPart(XmlDocument xmlDocument, string part, XmlSchemaCollection schemas)
    {
        // Delegates with the content flag, stream preparation and layout and master reading all
        // off.
        LoadXmlPartWithOptions(xmlDocument, part, schemas, false, false, false);
    }

    /// <summary>
    /// Parses the XML of a part.
    /// </summary>
    /// <param name="xmlDocument">The document to load.</param>
    /// <param name="part">The part name.</param>
    /// <param name="schemas">The schemas to validate against.</param>
    /// <param name="isFileContentLoad">if set to <c>true</c> the content is loaded.</param>
    /// <param name="isMainPptDocument">if set to <c>true</c> the stream is prepared first.</param>
    /// <param name="isReadLayoutAndMaster">if set to <c>true</c> layouts and masters are read.</param>
    /// <exception cref="DocumentReadException"></exception>
    internal void LoadXmlPartWithOptions(XmlDocument xmlDocument, string part, XmlSchemaCollection schemas, bool isFileContentLoad, bool isMainPptDocument, bool isReadLayoutAndMaster)
    {
        // True only when no schema collection is given and the content flag is set; it drives the
        // segment scan and the removal of two root attributes after loading.
        bool a = schemas == null ? isFileContentLoad : false;

        // This setup runs before the try block, so a failure here is not wrapped in a
        // DocumentReadException.
        if (xmlDocument is XmlPart)
        {
            XmlPart xmlPart = (XmlPart)xmlDocument;
            xmlPart.SetRelations(GetRelations(part));
            xmlPart.Part = (CachedResource)partsByName[part];
            xmlPart.Part.Info = xmlPart;
            xmlPart.Schemas = schemas;
            xmlPart.LoadContent = isFileContentLoad;
        }

        try
        {
            Stream fileStream = null;
            // Parts added in memory carry their bytes in Data; archive parts have none and are
            // opened by name, which fromPackage records for the non-seekable case below.
            CachedResource partObject = (CachedResource)partsByName[part];
            bool fromPackage = false;
            SegmentTextReader.SegmentTable table;

            if (partObject.Data != null)
            {
                fileStream = new MemoryStream(partObject.Data, false);
            }
            else
            {
                fileStream = OpenPartStream(partObject.Source);
                fromPackage = true;
            }

            if (fileStream == null)
            {
                throw new DocumentReadException(string.Format(AnimationEffectCollection.b("", 1), part));
            }

            // Only the main document stream is prepared, and the XmlPart is flagged so it knows
            // its input was prepared.
            if (isMainPptDocument)
            {
                fileStream = XmlPart.PrepareStream(fileStream);
                if (xmlDocument is XmlPart)
                {
                    ((XmlPart)xmlDocument).IsPrepared = true;
                }
            }

            // The scan reads the stream, so a seekable stream is put back where it started; a
            // stream at position 0 returns to 0 before parsing.
            if (fileStream.CanSeek)
            {
                long position = fileStream.Position;
                table = XmlPart.ScanSegments(fileStream, a, isReadLayoutAndMaster);
                fileStream.Seek(position, SeekOrigin.Begin);
            }
            else
            {
                // A non-seekable stream cannot be rewound, so it is allowed only for archive
                // parts, where OpenPartStream hands out a fresh copy after the scan has consumed
                // this one.
                if (!fromPackage)
                {
                    throw new AppException(AnimationEffectCollection.b("", 1));
                }
                table = XmlPart.ScanSegments(fileStream, a);
                fileStream = OpenPartStream(partObject.Source);
            }

            xmlDocument.Load(CreateReader(new SegmentTextReader(fileStream, table), schemas));

            if (a && xmlDocument.DocumentElement != null)
            {
                xmlDocument.DocumentElement.RemoveAttribute(AnimationEffectCollection.b("", 1));
                xmlDocument.DocumentElement.RemoveAttribute(AnimationEffectCollection.b("", 1));
            }

            if (xmlDocument is XmlPart)
            {
                ((XmlPart)xmlDocument).OnLoaded();
            }
        }
        catch (Exception e)
        {
            // Any failure above, including the missing-stream DocumentReadException, is rethrown
            // with the part name and the original as inner exception.
            throw new DocumentReadException(AnimationEffectCollection.b("", 1) + part + AnimationEffectCollection.b("", 1), e);
        }
    }

    /// <summary>
    /// The text reader never resolves external resources. It is wrapped in a validating reader only
    /// when schemas is not null, and the attached ErrorHandler does nothing, so validation errors
    /// go to it and are ignored.
    /// </summary>
    private static XmlReader CreateReader(TextReader textReader, XmlSchemaCollection schemas)
    {
        XmlTextReader textXmlReader = new XmlTextReader(textReader);
        textXmlReader.XmlResolver = null;
        XmlReader reader = textXmlReader;
        if (schemas != null)
        {
            XmlValidatingReader validatingReader = new XmlValidatingReader(reader);
            validatingReader.XmlResolver = null;
            validatingReader.Schemas.Add(schemas);
            validatingReader.ValidationEventHandler += new ValidationEventHandler(ErrorHandler);
            reader = validatingReader;
        }
        return reader;
    }

    /// <summary>
    /// Writes source as UTF-8 to memory, scans and rewinds that stream, then loads target from it
    /// with partSchema validation.
    /// </summary>
    internal static void ReloadDocument(XmlPart target, XmlPart source)
    {
        try
        {
            Stream stream = new MemoryStream();
            XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
            source.WriteTo(writer);
            writer.Flush();
            stream.Seek(0, SeekOrigin.Begin);
            SegmentTextReader.SegmentTable table = XmlPart.ScanSegments(stream, false, false);
            stream.Seek(0, SeekOrigin.Begin);

            TextReader textReader;
            // A default table needs no remapping, so a StreamReader that detects the encoding from
            // the byte order mark is enough.
            if (table.IsDefault())
            {
                textReader = new StreamReader(stream, true);
            }
            else
            {
                textReader = new SegmentTextReader(stream, table);
            }

            XmlReader reader = CreateReader(textReader, partSchema);
            target.Load(reader);
            reader.Close();
        }
        catch (Exception e)
        {
            throw new DocumentReadException(AnimationEffectCollection.b("", 0), e);
        }
    }

    internal static void LoadDefaultDocument(XmlPart document)
    {
        LoadDocumentFromBytes(document, presentationPartData);
    }

    internal static void LoadDocumentFromBytes(XmlPart document, byte[] data)
    {
        // The array is wrapped read-only without copying.
        MemoryStream stream = new MemoryStream(data, false);
        XmlReader reader = CreateReader(new StreamReader(stream, true), partSchema);
        document.Load(reader);
        reader.Close();
    }
}
