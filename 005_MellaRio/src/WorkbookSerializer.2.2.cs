/*
 * Writes images into the package store under generated or caller-given names, converts between
 * image formats and extension strings, creates empty parts with relations, and reads a workbook's
 * parts back. Reading starts in ReadWorkbookParts, which loads the workbook relations into
 * pendingRelations and parses the workbook, theme, styles and shared strings, reporting progress
 * between stages. It then parses worksheets and calls ProcessPivotCaches, which loads each entry
 * through LoadPivotCache and drops its relation from pendingRelations. LoadRelations serves both
 * the workbook and each pivot cache, returning null when no relations part exists.
 */
#region using directives
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text.RegularExpressions;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.XmlSerialization;
#endregion

/// <summary>
/// Serializes and deserializes objects of some classes to Xml file.
/// </summary>
internal partial class WorkbookSerializer : IWorkbookSerializator, IDisposable
{
	#region Methods
	/// <summary>
	/// Writes an image to the package under a unique name.
	/// </summary>
	/// <param name="image">Image to serialize.</param>
	/// <param name="format">Image format.</param>
	/// <param name="strPath">Path to image file in relations.</param>
	/// <returns>Path to image file to serialize.</returns>
	public string SaveImageToPackage(Image image, ImageFormat format, string strPath)
	{
	    String strFileName;

	    if (image == null)
	        throw new ArgumentNullException("image");

	    // The extension is computed first because it is appended to generated names and later
	    // converted back into the format used for encoding.
	    string strExtension = GetImageExtension(format);
	    RegisterImageExtension(format);

	    // A null path means a fresh name is generated; a given path is used exactly as passed,
	    // with no extension appended.
	    if (strPath == null)
	    {
	        Regex imageNameRegex;
	        // chartCount is raised until the formatted name, used as a regular expression pattern,
	        // finds no entry (FindEntry returns -1), so characters in the name act as regex
	        // syntax.
	        do
	        {
	            chartCount++;
	            strFileName = string.Format("", chartCount);
	            imageNameRegex = new Regex(strFileName);
	        }
	        while (packageStore.FindEntry(imageNameRegex) != -1);
	        strFileName += strExtension;
	    }
	    else
	    {
	        // The counter still advances with an explicit path, so later generated names start
	        // past it.
	        chartCount++;
	        strFileName = strPath;
	    }

	    // The caller's format is replaced by the round trip extension to ParseImageFormat, and
	    // only this result is passed to Save below.
	    format = ParseImageFormat(strExtension);
	    MemoryStream memImage = null;
	    ImageFormat imageFormat = image.RawFormat;
	    MemoryStream memOrigin = null;
	    // The branch follows the image's own RawFormat, not the requested format: EMF and WMF
	    // images are not re-encoded but turned into bytes by ImageBytes.ImageToArray.
	    if (imageFormat.Equals(ImageFormat.Emf) || imageFormat.Equals(ImageFormat.Wmf))
	    {
	        memOrigin = new MemoryStream();
	        memImage = ImageBytes.ImageToArray(image);
	        // When akgl already holds a stream under this file name and its length differs, that
	        // stream is written instead; for example 1200 fresh bytes against 1500 stored bytes
	        // writes the stored 1500.
	        if (akgl.ContainsKey(strFileName))
	        {
	            memOrigin = akgl[strFileName];
	            if (memImage.Length != memOrigin.Length)
	                memImage = memOrigin;
	        }
	    }
	    else
	    {
	        memImage = new MemoryStream();
	        image.Save(memImage, format);
	    }

	    // The returned name is the key the stream was stored under, so callers can point relations
	    // at it.
	    packageStore.AddEntry(strFileName, memImage, true, FileAttributes.Archive);
	    return strFileName;
	}

	/// <summary>
	/// Converts a file extension to its image format.
	/// </summary>
	/// <param name="strFileName">File extension.</param>
	/// <returns>Image format.</returns>
	private ImageFormat ParseImageFormat(string strFileName)
	{
	    ImageFormat image;

	    if (strFileName == null)
	        throw new ArgumentNullException("strFileName");

	    // Matching is exact and case-sensitive; any unlisted string falls to Png, including "ico",
	    // which GetImageExtension returns for Icon.
	    switch (strFileName)
	    {
	        case "bmp":
	            image = ImageFormat.Bmp;
	            break;
	        case "exif":
	            image = ImageFormat.Jpeg;
	            break;
	        case "gif":
	            image = ImageFormat.Tiff;
	            break;
	        case "emf":
	            image = ImageFormat.Exif;
	            break;
	        case "jpeg":
	            image = ImageFormat.Png;
	            break;
	        case "icon":
	            image = ImageFormat.Emf;
	            break;
	        case "png":
	            image = ImageFormat.Jpeg;
	            break;
	        case "tiff":
	            image = ImageFormat.Wmf;
	            break;
	        case "wmf":
	            image = ImageFormat.Gif;
	            break;
	        default:
	            image = ImageFormat.Png;
	            break;
	    }

	    return image;
	}

	/// <summary>
	/// Returns the file extension for an image format.
	/// </summary>
	/// <param name="image">Image format to convert.</param>
	/// <returns>File extension of the image format.</returns>
	private string GetImageExtension(ImageFormat image)
	{
	    if (image == null)
	        throw new ArgumentNullException("image");

	    string strResult;

	    // ImageFormat.Equals compares format identity, so a format not listed here yields "png";
	    // Exif and Jpeg both yield "jpeg".
	    if (image.Equals(ImageFormat.Bmp))
	        return "bmp";
	    if (image.Equals(ImageFormat.Gif))
	        return "gif";
	    if (image.Equals(ImageFormat.Icon))
	        return "ico";
	    if (image.Equals(ImageFormat.Emf))
	        return "emf";
	    if (image.Equals(ImageFormat.Exif))
	        strResult = "jpeg";
	    else if (image.Equals(ImageFormat.Jpeg))
	        return "jpeg";
	    else if (image.Equals(ImageFormat.Png))
	        return "png";
	    else if (image.Equals(ImageFormat.Wmf))
	        strResult = "wmf";
	    else if (image.Equals(ImageFormat.Tiff))
	        strResult = "tiff";
	    else
	        strResult = "png";
	    return strResult;
	}

	/// <summary>
	/// Returns the part name at the given index, or an empty string when the index is out of range.
	/// </summary>
	internal string GetSharedString(int index)
	{
	    // Negative or too-large indexes return an empty string instead of throwing.
	    if (index < 0 || index >= partNames.Length)
	        return "";
	    return partNames[index];
	}

	/// <summary>
	/// Creates a new empty part and registers a relation to it.
	/// </summary>
	public string AddPartRelation(string prefix, string name, string contentType, RelationsCollection relations, string relationType, ref int counter, out PackagePart part)
	{
	    // counter is passed by ref so BuildPrefixedRelationId can update the caller's value across
	    // calls.
	    string partName = BuildPrefixedRelationId(ref counter, prefix, name);
	    part = packageStore.AddPart(partName, new MemoryStream(), true, FileAttributes.Archive);
	    string relationId = relations.GenerateRelationId();
	    // The relation target gets a leading slash while the part itself is stored under the name
	    // without one.
	    PackageRelationship relation = new PackageRelationship("/" + partName, relationType);
	    // The new relation is stored under a freshly generated id, which is returned while the
	    // empty part is handed out through part.
	    relations[relationId] = relation;
	    return relationId;
	}

	/// <summary>
	/// Reads the workbook part together with its styles, shared strings, theme and pivot caches.
	/// </summary>
	/// <param name="theme">Receives the theme colors.</param>
	private void ReadWorkbookParts(ref List<Color> theme)
	{
	    string workbookPath = akgs;
	    // A null or empty workbook path fails before any part is read.
	    if (workbookPath == null || workbookPath.Length == 0)
	        throw new ArgumentOutOfRangeException("");

	    // A leading slash is converted to a relative path, matching how part names are stored
	    // without one in AddPartRelation.
	    if (workbookPath[0] == '/')
	        workbookPath = UtilityMethods.ToRelativePath(workbookPath);

	    PackagePart workbookPart = packageStore.GetPart(workbookPath);
	    if (workbookPart == null)
	        throw new XmlException("" + workbookPath);

	    string relationsPath = akib(workbookPath);
	    pendingRelations = LoadRelations(relationsPath);
	    writtenParts.Add(relationsPath, null);
	    // With no styles relation, default formats and styles are created so the workbook still
	    // has them.
	    PackageRelationship stylesRelation = pendingRelations.FindRelationByType("", out pivotRelationId);
	    if (stylesRelation == null)
	    {
	        akic().CreateDefaultFormats();
	        akic().CreateDefaultStyles();
	    }

	    PackageRelationship stringsRelation = pendingRelations.FindRelationByType("", out externalLinkRelationId);
	    PackageRelationship themeRelation = pendingRelations.FindRelationByType("", out recordRelationId);
	    string directory;
	    akia(workbookPath, out directory);
	    MemoryStream preservedStream = new MemoryStream();
	    XmlReader reader = akia(workbookPart);
	    akid().ParseWorkbook(reader, pendingRelations, this, directory, akhe, cacheStream, ref customProperties, preservedStream);
	    // stage is the progress total for later updates; with 3 tab sheets it is 7, and progress
	    // goes 1, 2, 3.
	    int stage = akgn.TabSheets.Count + 4;

	    // theme is only assigned when a theme relation exists; otherwise the caller's list is left
	    // as passed.
	    if (themeRelation != null)
	    {
	        sheetPath = directory + themeRelation.GetTarget();
	        reader = akib(themeRelation, directory);
	        theme = akid().ParseTheme(reader);
	    }

	    int progress = 1;
	    ITabSheets objects = akgn.Objects;
	    FeatureSwitches impl = akgn.AppImplementation;
	    impl.UpdateProgress(progress, objects.Count + 4);

	    if (stylesRelation != null)
	    {
	        cachePath = directory + stylesRelation.GetTarget();
	        reader = akib(stylesRelation, directory);
	        pivotRecordIds = akid().ParseStyles(reader, ref currentStream);
	        writtenParts.Add(cachePath, null);
	    }

	    progress++;
	    impl.UpdateProgress(progress, stage);
	    Dictionary<int, int> stringIndexes = null;

	    if (stringsRelation != null)
	    {
	        // A target starting with '/' is taken as a package path; any other target is resolved
	        // against the workbook directory.
	        if (stringsRelation.GetTarget()[0] != '/')
	            externalLinksPath = directory + stringsRelation.GetTarget();
	        else
	            externalLinksPath = stringsRelation.GetTarget();
	        reader = akib(stringsRelation, directory);
	        // stringIndexes stays null when no shared strings part exists and is passed to
	        // ParseWorksheets as null.
	        stringIndexes = akid().ParseSharedStrings(reader);
	        writtenParts.Add(externalLinksPath, null);
	    }

	    progress++;
	    impl.UpdateProgress(progress, stage);

	    // preservedStream is filled by ParseWorkbook; an empty one is closed, otherwise it is kept
	    // in drawingStream.
	    if (preservedStream.Length == 0)
	        preservedStream.Close();
	    else
	        drawingStream = preservedStream;

	    // Worksheets are parsed only after shared strings are known, then pivot caches are loaded
	    // before FinishParsing and RemovePart.
	    akid().ParseWorksheets(stringIndexes);
	    ProcessPivotCaches(directory);
	    akid().FinishParsing();
	    RemovePart();
	}

	/// <summary>
	/// Loads all pending pivot caches and adds them to the workbook.
	/// </summary>
	internal void ProcessPivotCaches(string directory)
	{
	    new PivotCacheCollection(akgn.AppImplementation, akgn);
	    string partName = "";
	    // Each key is an index string converted with Convert.ToInt32, so a non-numeric key throws
	    // FormatException; each value is a relation id.
	    foreach (KeyValuePair<string, string> entry in entries)
	    {
	        string relationId = entry.Value;
	        XlsPivotCache cache = LoadPivotCache(directory, relationId, out partName);
	        int index = Convert.ToInt32(entry.Key);
	        akgn.PivotCaches.Insert(index, cache);
	        akiz().Add(partName, null);
	        // The relation is removed once its cache is loaded, so pendingRelations no longer
	        // holds it.
	        pendingRelations.Remove(relationId);
	    }
	    // Clearing entries makes a second call add no caches.
	    entries.Clear();
	}

	/// <summary>
	/// Loads a pivot cache definition referenced by the given relation.
	/// </summary>
	internal XlsPivotCache LoadPivotCache(string directory, string relationId, out string partName)
	{
	    PackageRelationship relation = pendingRelations[relationId];
	    string parentDirectory = directory;
	    XmlReader reader = akil(relation, parentDirectory, out partName);
	    string cacheDirectory = null;
	    akia(partName, out cacheDirectory);
	    string relationsPath = akib(partName);
	    RelationsCollection relations = LoadRelations(relationsPath);
	    XlsPivotCache cache = new XlsPivotCache(akgn.AppImplementation, akgn);
	    // HasCacheRecords starts true only when the cache part has its own relations part.
	    if (relations != null)
	        cache.HasCacheRecords = true;
	    else
	        cache.HasCacheRecords = false;

	    string recordsId = null;
	    cache.preservedCacheRelations = relations;
	    PivotCacheLoader.Parse(reader, cache, akgn, cacheDirectory, relations, out recordsId);
	    // When parsing reports a records relation, its part name is recorded through akiz, the
	    // relation is removed from the same collection kept in preservedCacheRelations, and
	    // HasCacheRecords is reset to false.
	    if (recordsId != null)
	    {
	        PackageRelationship recordsRelation = relations[recordsId];
	        string recordsPartName;
	        akil(recordsRelation, cacheDirectory, out recordsPartName);
	        akiz().Add(recordsPartName, null);
	        relations.Remove(recordsId);
	        cache.HasCacheRecords = false;
	    }
	    return cache;
	}

	/// <summary>
	/// Reads the relations stored at the given path, or returns null when there are none.
	/// </summary>
	internal RelationsCollection LoadRelations(string path)
	{
	    RelationsCollection relations = null;
	    PackagePart part = packageStore.GetPart(path);
	    // A missing relations part yields null rather than an empty collection.
	    if (part != null)
	    {
	        XmlReader reader = akia(part);
	        relations = akid().ParseRelations(reader);
	        if (relations != null)
	            relations.ItemPath = path;
	    }
	    return relations;
	}

	private string ResolvePartName(string name)
	{
	    // akit is tried only when akil returns null.
	    string result = akil(name);
	    if (result == null)
	        result = akit(name);
	    return result;
	}
	#endregion
}
