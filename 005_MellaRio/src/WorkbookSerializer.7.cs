/*
 * Loads a workbook package and saves it again, with optional password encryption. ReadPalette
 * parses the content-type part, loads the package relations and resolves the main workbook part
 * through a chain of relation lookups. It then consumes the document property parts and the
 * workbook parts, and finally deletes from packageStore every part name recorded in writtenParts.
 * The reading steps share contentTypes, defaultContentTypes, akgr and akgs, so they must run in
 * that order. Saving resets the per-save counters, writes all parts, then either saves the package
 * directly or encrypts it first, and image helpers register extension and MIME pairs as default
 * content types.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorkbookSerializer : MellaRio.Core.IWorkbookSerializator, IDisposable
{
    public void ReadPalette(ref List<Color> palette)
    {
        akgn.Loading = true;
        // The current ThrowOnUnknownNames value is kept so it can be put back once reading reaches
        // its end.
        bool throwOnUnknownNames = akgn.ThrowOnUnknownNames;
        akgn.ThrowOnUnknownNames = false;
        LoadContentTypes();
        // The package relations are loaded before any ResolvePartName call, because part names are
        // found through them.
        akgr = LoadRelations(RecordTableEnumerator.Decode("", 0));
        akgs = ResolvePartName(RecordTableEnumerator.Decode("", 0));
        // A name added to writtenParts marks that part for deletion from packageStore after
        // reading; the stored value is not used.
        writtenParts.Add(RecordTableEnumerator.Decode("", 0), null);

        // When the first lookup finds no part, two other relation types are tried in turn, and a
        // match on either one sets HasMacros; the second is tried only if the first fails.
        if (akgs == null)
        {
            if (TrySelectPart(RecordTableEnumerator.Decode("", 0)) || TrySelectPart(RecordTableEnumerator.Decode("", 0)))
            {
                akgn.HasMacros = true;
            }
        }

        // A last relation type is tried without setting HasMacros; if it also fails, reading stops
        // with NotSupportedException.
        if (akgs == null)
        {
            TrySelectPart(RecordTableEnumerator.Decode("", 0));
        }

        if (akgs == null)
        {
            throw new NotSupportedException(RecordTableEnumerator.Decode("", 0));
        }

        if (akgs[0] == '/')
        {
            akgs = UtilityMethods.TrimLeadingSlash(akgs);
        }

        // The property parts are consumed before the workbook parts are read.
        WriteDefaultParts();
        ReadWorkbookParts(ref palette);

        // Each part read during loading is deleted, leaving only the parts that were not consumed;
        // writtenParts is then cleared so a later read starts empty.
        foreach (string partName in writtenParts.Keys)
        {
            packageStore.RemovePart(partName);
        }

        writtenParts.Clear();
        akgn.ThrowOnUnknownNames = throwOnUnknownNames;
        akgn.Loading = false;
    }

    /// <summary>
    /// Stores the relation type in defaultContentType even when the lookup fails, so after a failed
    /// chain it holds the last type tried.
    /// </summary>
    private bool TrySelectPart(string relationType)
    {
        defaultContentType = relationType;
        akgs = ResolvePartName(relationType);
        return akgs != null;
    }

    /// <summary>
    /// Clears both content-type maps and refills them from the content-type part; a package without
    /// that part is rejected with NotSupportedException. The stream is rewound first, since it may
    /// already have been read.
    /// </summary>
    public void LoadContentTypes()
    {
        defaultContentTypes.Clear();
        contentTypes.Clear();
        PackagePart part = packageStore.GetPart(RecordTableEnumerator.Decode("", 6));
        if (part == null)
        {
            throw new NotSupportedException(RecordTableEnumerator.Decode("", 6));
        }
        part.GetStream().Position = 0L;
        XmlReader reader = UtilityMethods.CreateReader(part.GetStream());
        GetPartSerializer().ParseContentTypes(reader, defaultContentTypes, contentTypes);
        writtenParts.Add(RecordTableEnumerator.Decode("", 6), null);
    }

    public void WriteDefaultParts()
    {
        WriteRelatedPart(RecordTableEnumerator.Decode("", 17));
        WriteRelatedPart(RecordTableEnumerator.Decode("", 17));
        WriteRelatedPart(RecordTableEnumerator.Decode("", 17));
    }

    /// <summary>
    /// Reads rather than writes: it opens the part for the relation type, hands it to the matching
    /// property parser, drops akgr entries of that content type, and deletes the part. A relation
    /// type with no part returns quietly, and an unrecognised type throws ArgumentException.
    /// </summary>
    public void WriteRelatedPart(string relationType)
    {
        string partName;
        XmlReader reader = OpenXmlPart(relationType, out partName);
        if (reader == null)
        {
            return;
        }

        if (relationType == null)
        {
            throw new ArgumentException(RecordTableEnumerator.Decode("", 18));
        }

        if (relationType == RecordTableEnumerator.Decode("", 18))
        {
            GetPartSerializer().ParseCoreProperties(reader);
            akgr.RemoveByContentType(RecordTableEnumerator.Decode("", 18));
        }
        else if (relationType == RecordTableEnumerator.Decode("", 18))
        {
            GetPartSerializer().ParseExtendedProperties(reader);
            akgr.RemoveByContentType(RecordTableEnumerator.Decode("", 18));
        }
        else if (relationType == RecordTableEnumerator.Decode("", 18))
        {
            GetPartSerializer().ParseCustomProperties(reader);
            akgr.RemoveByContentType(RecordTableEnumerator.Decode("", 18));
        }
        else
        {
            throw new ArgumentException(RecordTableEnumerator.Decode("", 18));
        }

        packageStore.RemovePart(partName);
    }

    /// <summary>
    /// Returns null with an empty partName when the relation type resolves to no part. Otherwise it
    /// drops the part's entry from contentTypes and returns a reader over the part's stream,
    /// rewound to the start.
    /// </summary>
    public XmlReader OpenXmlPart(string relationType, out string partName)
    {
        string path = ResolvePartName(relationType);
        if (path == null)
        {
            partName = string.Empty;
            return null;
        }

        contentTypes.Remove(path);
        if (path.StartsWith(RecordTableEnumerator.Decode("", 5)))
        {
            path = UtilityMethods.TrimLeadingSlash(path);
        }

        // The GetPart result is used without a null check, so the resolved name must exist in
        // packageStore.
        PackagePart part = packageStore.GetPart(path);
        partName = part.GetPartName();
        Stream stream = part.GetStream();
        stream.Position = 0L;
        XmlReader reader = UtilityMethods.CreateReader(stream);
        return reader;
    }

    /// <summary>
    /// Creates or truncates the file with FileShare.None, so no other handle can open it during the
    /// save; the stream is disposed even if saving throws.
    /// </summary>
    public void SaveToFile(string fileName, ExcelSaveType saveType)
    {
        FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
        try
        {
            SaveToStream(fileStream, saveType);
        }
        finally
        {
            if (fileStream != null)
            {
                fileStream.Dispose();
            }
        }
    }

    /// <summary>
    /// With no open password and Encryption set to None, the package is written straight to the
    /// caller's stream. Otherwise it is saved to memory, rewound, encrypted into the session's
    /// storage, and that storage is saved to the stream.
    /// </summary>
    public void SaveToStream(Stream stream, ExcelSaveType saveType)
    {
        SaveWorkbook(saveType);

        if (akgn.PasswordToOpen == null && akgn.Encryption == EncryptionType.None)
        {
            packageStore.Save(stream, false);
            return;
        }

        MemoryStream memoryStream = new MemoryStream();
        packageStore.Save(memoryStream, false);
        EncryptionSession session = akgn.AppImplementation.CreateEncryptionSession();
        try
        {
            PasswordProtector protector;
            // Only Version2007 uses PasswordProtector; every other version uses
            // LegacyPasswordProtector.
            if (akgn.Version == ExcelVersion.Version2007)
            {
                protector = new PasswordProtector();
            }
            else
            {
                protector = new LegacyPasswordProtector();
            }

            memoryStream.Position = 0L;
            string password = akgn.PasswordToOpen;
            // A null or empty open password is replaced by a fixed default, so encryption still
            // runs when only Encryption is set.
            if (password == null || password == string.Empty)
            {
                password = RecordTableEnumerator.Decode("", 3);
            }

            protector.Encrypt(memoryStream, password, session.GetStorage());
            session.Save(stream);
        }
        finally
        {
            if (session != null)
            {
                session.Dispose();
            }
        }
    }

    /// <summary>
    /// Resetting the counters makes a second save start from zero instead of carrying over counts
    /// from the previous one. Parts are then written in order: document parts, related parts, then
    /// the workbook part.
    /// </summary>
    public void SaveWorkbook(ExcelSaveType saveType)
    {
        styleCount = 0;
        sharedStringCount = 0;
        drawingCount = 0;
        chartCount = 0;
        pivotCount = 0;
        relationCounter = 0;
        commentCount = 0;
        hyperlinkCount = 0;
        externalLinkCount = 0;
        PrepareSaveState(saveType);
        SaveDocumentParts();
        SaveRelatedParts();
        SaveWorkbookPart();
    }

    /// <summary>
    /// Stores the extension and MIME pair in defaultContentTypes, replacing any earlier entry for
    /// that extension; for example, ImageFormat.Png stores ".png" with "image/png".
    /// </summary>
    public string RegisterImageExtension(ImageFormat format)
    {
        if (format == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.Decode("", 16));
        }

        string imageExtension;
        string mimetype = GetImageExtension(format, out imageExtension);
        defaultContentTypes[imageExtension] = mimetype;
        return imageExtension;
    }

    /// <summary>
    /// Returns the MIME type and outputs the extension. Any format other than Bmp, Jpeg, Png, Emf
    /// or Gif takes the last branch, which gives ".wmf" with "image/x-emf".
    /// </summary>
    public static string GetImageExtension(ImageFormat format, out string extension)
    {
        if (format == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.Decode("", 19));
        }

        string mimetype;
        if (format.Equals(ImageFormat.Bmp))
        {
            mimetype = "image/bmp";
            extension = ".bmp";
        }
        else if (format.Equals(ImageFormat.Jpeg))
        {
            mimetype = "image/jpeg";
            extension = ".jpeg";
        }
        else if (format.Equals(ImageFormat.Png))
        {
            mimetype = "image/png";
            extension = ".png";
        }
        else if (format.Equals(ImageFormat.Emf))
        {
            mimetype = "image/x-emf";
            extension = ".emf";
        }
        else if (format.Equals(ImageFormat.Gif))
        {
            mimetype = "image/gif";
            extension = ".gif";
        }
        else
        {
            mimetype = "image/x-emf";
            extension = ".wmf";
        }
        return mimetype;
    }

    /// <summary>
    /// The image's RawFormat decides the stored format, so a null image fails before
    /// SaveImageToPackage is reached.
    /// </summary>
    public string RegisterImage(Image image, string path)
    {
        return SaveImageToPackage(image, image.RawFormat, path);
    }
}
