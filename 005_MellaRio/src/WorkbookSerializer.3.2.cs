/*
 * Helpers for a workbook serializer that reads and writes the parts of a package held in
 * packageStore. Part names are resolved from the content-type maps (defaultContentTypes for
 * extensions, contentTypes for per-part overrides) and from relationship targets, which are joined
 * to a base folder. Resolved parts are returned as XML readers, raw bytes or decoded images, and
 * the parts read are recorded in writtenParts. On the write side, content types and relationships
 * are registered in contentTypes and akgr, and each generated part is serialized through akie()
 * into a MemoryStream stored in packageStore.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.XmlSerialization;

/// <summary>
/// Workbook xml serializator.
/// </summary>
internal partial class WorkbookSerializer : IWorkbookSerializator
{
    #region Helpers
    /// <summary>
    /// Finds the first part with the specified default content type that has no content type of its own.
    /// </summary>
    /// <param name="contentType">The content type.</param>
    /// <returns>The part name, or null.</returns>
    private string FindPartByContentType(string contentType)
    {
        string result = null;

        // Only the first default entry whose value matches is examined: the break after the inner
        // loop ends the outer loop whether or not a part was found, and null is returned if none
        // qualifies.
        foreach (KeyValuePair<string, string> pair in defaultContentTypes)
        {
            if (contentType != pair.Value) continue;

            // The key of the default map is used as a file-name suffix, so it is matched with
            // EndsWith against each part name.
            string extension = pair.Key;
            for (int index = 0, length = packageStore.rta(); index < length; index++)
            {
                PackagePart item = packageStore.rsy(index);
                string fileName = item.amjz();
                // Names are given a leading '/' before the suffix test and the contentTypes
                // lookup, e.g. "xl/a.bin" becomes "/xl/a.bin".
                if (fileName[0] != '/')
                {
                    fileName = '/' + fileName;
                }

                // A part that has its own entry in contentTypes is skipped, so only parts that
                // rely on the default mapping can be returned.
                if (!fileName.EndsWith(extension) || contentTypes.ContainsKey(fileName))
                    continue;

                // For this one content type, the part name must also end with a specific suffix.
                if (contentType == RecordTableEnumerator.b("", 17)
                    && !fileName.EndsWith(RecordTableEnumerator.b("", 17)))
                    continue;

                result = fileName;
                break;
            }

            break;
        }

        return result;
    }

    /// <summary>
    /// Scans the override map in enumeration order and returns the first part name mapped to
    /// contentType, or null when none matches.
    /// </summary>
    private string FindPartNameByContentType(string contentType)
    {
        string partName = null;

        foreach (KeyValuePair<string, string> pair in contentTypes)
        {
            if (pair.Value == contentType)
            {
                partName = pair.Key;
                break;
            }
        }

        return partName;
    }

    /// <summary>
    /// Inserts "_rels/" between the folder and the file name and appends ".rels", e.g.
    /// "/xl/workbook.xml" gives "/xl/_rels/workbook.xml.rels" and "a.xml" gives "_rels/a.xml.rels";
    /// null and empty names both throw ArgumentOutOfRangeException.
    /// </summary>
    internal static string GetRelationsPath(string partName)
    {
        if (partName == null)
            throw new ArgumentOutOfRangeException("partName");
        if (partName.Length == 0)
            throw new ArgumentOutOfRangeException("partName");

        string partNameFolder;
        string fileName = GetFileName(partName, out partNameFolder);

        string partPath = partNameFolder + "_rels" + '/' + fileName + ".rels";
        return partPath;
    }

    /// <summary>
    /// Splits at the last '/' and keeps the trailing slash on the folder: "/xl/workbook.xml" gives
    /// folder "/xl/" and returns "workbook.xml"; with no slash, pos is -1, folder is empty and the
    /// whole path is returned.
    /// </summary>
    internal static string GetFileName(string path, out string folder)
    {
        int pos = path.LastIndexOf('/');
        folder = pos < 0 ? string.Empty : path.Substring(0, pos + 1);
        return path.Substring(pos + 1);
    }

    /// <summary>
    /// Gets the image by source.
    /// </summary>
    /// <param name="source">The source.</param>
    /// <returns>The image, or null if the part does not exist.</returns>
    internal Image GetImage(string source)
    {
        if (source == null || source.Length == 0)
            throw new ArgumentOutOfRangeException("source");

        Image image = null;
        PackagePart item = packageStore.rsz(source);
        // A missing part yields null without touching writtenParts or akgl.
        if (item == null)
            return image;

        // The cast requires the part stream to be a MemoryStream. WriteTo copies its whole content
        // regardless of Position, and the copy is rewound before it is decoded.
        MemoryStream partStream = (MemoryStream)item.amkf();
        MemoryStream data = new MemoryStream((int)partStream.Length);
        partStream.WriteTo(data);
        data.Position = 0;
        image = FeatureSwitches.upg(data);
        // The indexer is used, so reading the same image twice does not throw.
        writtenParts[source] = null;

        // For EMF and WMF images, the copied stream is kept in akgl under the source name; the
        // first stream stored for a name is kept.
        if (image.RawFormat.Equals(ImageFormat.Emf) || image.RawFormat.Equals(ImageFormat.Wmf))
        {
            if (!akgl.ContainsKey(source))
            {
                akgl.Add(source, data);
            }
        }

        return image;
    }

    private static XmlReader GetPartXmlReader(PackagePart part)
    {
        if (part == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));

        Stream stream = part.amkf();
        // Seekable streams are rewound so a part that was read before is parsed from its start.
        if (stream.CanSeek)
        {
            stream.Position = 0;
        }
        return UtilityMethods.bum(stream);
    }

    /// <summary>
    /// Gets the xml reader of the part with specified relation.
    /// </summary>
    /// <param name="rids">The rids.</param>
    /// <param name="partName">Name of the part.</param>
    internal XmlReader GetXmlReader(PackageRelationship rids, string partName)
    {
        string _;
        return GetXmlReader(rids, partName, out _);
    }

    /// <summary>
    /// Reads the whole part as text and rewrites two namespace declarations by plain string
    /// replacement: a default namespace bound to the XML Schema instance URI becomes an xsi prefix,
    /// and a declaration of the xml prefix becomes a default namespace with the
    /// keyMapCustomizations URI. The text is then re-encoded as UTF-8, which Encoding.UTF8.GetBytes
    /// writes without a byte-order mark.
    /// </summary>
    internal XmlReader GetXmlReaderRaw(PackageRelationship rids, string partName, out string realPartName)
    {
        PackagePart item = GetPartWithRelation(rids, partName, out realPartName);
        StreamReader reader = new StreamReader(item.amkf());
        string xml = reader.ReadToEnd();
        xml = xml.Replace("xmlns=\"http://www.w3.org/2001/XMLSchema-instance\"",
            "xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"");
        xml = xml.Replace("xmlns:xml=\"http://www.w3.org/XML/1998/namespace\""
        , "xmlns=\"http://schemas.microsoft.com/office/2006/keyMapCustomizations\"");
        var data = Encoding.UTF8.GetBytes(xml);
        var mem = new MemoryStream(data);
        return UtilityMethods.bum(mem);
    }

    /// <summary>
    /// Gets the xml reader of the part with specified relation.
    /// </summary>
    /// <param name="rids">The rids.</param>
    /// <param name="partName">Name of the part.</param>
    /// <param name="realPartName">Actual name of the part.</param>
    internal XmlReader GetXmlReader(PackageRelationship rids, string partName, out string realPartName)
    {
        // A missing part reaches GetPartXmlReader as null, which throws ArgumentNullException.
        PackagePart item = GetPartWithRelation(rids, partName, out realPartName);
        return GetPartXmlReader(item);
    }

    /// <summary>
    /// The target comes from rids.aebw(); when partName is given, the target is combined with it as
    /// a relative path and backslashes are turned into '/'. realPartName receives the resolved name
    /// even when no part exists and null is returned.
    /// </summary>
    private PackagePart GetPartWithRelation(PackageRelationship rids, string partName, out string realPartName)
    {
        if (rids == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));

        string target = rids.aebw();
        if (partName != null)
        {
            target = Combine(partName, target);
            target = target.Replace('\\', '/');
        }

        PackagePart part = packageStore.rsz(target);
        realPartName = target;
        return part;
    }

    /// <summary>
    /// Gets the data of the part with specified relation.
    /// </summary>
    /// <param name="rids">The rids.</param>
    /// <param name="partName">Name of the part.</param>
    /// <param name="keepData">Whether the part is kept in the package store.</param>
    internal byte[] GetBytes(PackageRelationship rids, string partName, bool keepData)
    {
        if (rids == null)
            throw new ArgumentNullException("rids");

        // Resolves the target the same way as GetPartWithRelation.
        string target = rids.aebw();
        if (partName != null)
        {
            target = Combine(partName, target);
            target = target.Replace('\\', '/');
        }

        PackagePart item = packageStore.rsz(target);
        // A missing part yields a one-byte array, not null.
        if (item == null)
            return new byte[1];

        Stream stream = item.amkf();
        byte[] result = new byte[stream.Length];
        stream.Position = 0;
        stream.Read(result, 0, (int)(stream.Length));
        if (keepData)
        {
            packageStore.rsy(target);
        }
        return result;
    }

    /// <summary>
    /// Resolves a pending relationship by id against the folder of akgs, loads that part's
    /// relationships from its "_rels" path, and passes the reader and relations to akid().areo. The
    /// id is removed only after parsing and recording the part, so if any step throws, the
    /// relationship stays pending; an id that is not present throws from the indexer.
    /// </summary>
    internal void ParseRelatedPart(string relationId)
    {
        PackageRelationship relation = pendingRelations[relationId];
        string folder;
        GetFileName(akgs, out folder);
        string partName;
        XmlReader reader = GetXmlReader(relation, folder, out partName);
        string relationsPath = GetRelationsPath(partName);
        RelationsCollection relations = LoadRelations(relationsPath);
        akid().areo(reader, relations);
        writtenParts.Add(partName, null);
        pendingRelations.Remove(relationId);
    }

    internal static string Combine(string path1, string path2)
    {
        // Both paths must be non-empty.
        if (path1 == null || path1.Length == 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 12));
        if (path2 == null || path2.Length == 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 12));

        if (path1[path1.Length - 1] == '/')
        {
            path1 = path1.Substring(0, path1.Length - 1);
        }

        // Each pass drops three characters from path2 and the last segment from path1; the loop
        // stops early when path1 has no '/' left.
        while (path2.StartsWith(RecordTableEnumerator.b("", 12)))
        {
            int pos = path1.LastIndexOf('/');
            if (pos < 0)
                break;

            path2 = path2.Substring(3, path2.Length - 3);
            path1 = path1.Substring(0, pos);
        }

        // A path2 that starts with '/' is absolute, so path1 is ignored. Otherwise, for example,
        // "/xl/" and "worksheets/s.xml" give "/xl/worksheets/s.xml".
        if (path2.StartsWith("/"))
        {
            return UtilityMethods.bum(path2);
        }
        return path1 + '/' + path2;
    }

    private void SaveContentTypesPart()
    {
        // Defaults are registered first so that the serialized part includes them.
        AddDefaultContentTypes();
        SavePackagePart(RecordTableEnumerator.b("", 15));
    }

    private void AddStandardParts()
    {
        AddContentType(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
        AddContentType(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
        AddContentType(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
    }

    /// <summary>
    /// Registers an override keyed by the prefixed part name and reuses any relationship id already
    /// held for relationType, so a repeated call replaces the relationship rather than adding a
    /// second one. It then writes the part.
    /// </summary>
    private void AddContentType(string partName, string contentType, string relationType)
    {
        contentTypes[RecordTableEnumerator.b("", 1) + partName] = contentType;

        string id;
        akgr.bbti(relationType, out id);
        if (id == null)
        {
            id = akgr.GenerateRelationId();
        }
        akgr[id] = new PackageRelationship(partName, relationType);

        SavePackagePart(partName);
    }

    /// <summary>
    /// Chooses the akie() serializer for partName and throws ArgumentException for null or unknown
    /// names. A new part is created with the Archive attribute, and an existing part has its
    /// content replaced through amka.
    /// </summary>
    private void SavePackagePart(string partName)
    {
        MemoryStream stm = new MemoryStream();
        StreamWriter txtWriter = new StreamWriter(stm);
        XmlWriter writer = UtilityMethods.bum(txtWriter);

        if (partName == null)
            throw new ArgumentException(RecordTableEnumerator.b("", 6));

        if (partName == RecordTableEnumerator.b("", 6))
        {
            akie().aibm(writer);
        }
        else if (partName == RecordTableEnumerator.b("", 6))
        {
            akie().aibg(writer);
        }
        else if (partName == RecordTableEnumerator.b("", 6))
        {
            akie().__n5feceb66ffc86f38d952786c(writer, defaultContentTypes, contentTypes);
        }
        else if (partName == RecordTableEnumerator.b("", 6))
        {
            akie().aibi(writer);
        }
        else
        {
            throw new ArgumentException(RecordTableEnumerator.b("", 6));
        }

        // Flushing moves the buffered output into stm before the stream is handed to the package
        // store.
        writer.Flush();
        PackagePart part = packageStore.rsz(partName);
        if (part == null)
        {
            packageStore.rtg(partName, stm, true, FileAttributes.Archive);
        }
        else
        {
            part.amka(stm, true);
        }
    }

    private void AddDefaultContentTypes()
    {
        // Indexer assignments overwrite existing entries, so calling this more than once does not
        // throw.
        defaultContentTypes[RecordTableEnumerator.b("", 1)] = RecordTableEnumerator.b("", 1);
        defaultContentTypes[RecordTableEnumerator.b("", 1)] = RecordTableEnumerator.b("", 1);
    }

    #endregion Helpers
}
