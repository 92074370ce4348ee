/*
 * Writes images into the package archive and reads a workbook package back: the workbook part, its
 * relations, theme colours, shared strings, styles, worksheets and pivot caches, in that order.
 * WriteImagePart picks or reuses an entry name, encodes the image and stores it in the archive,
 * while AddImageRelationship reserves an empty entry and links it through a relations collection.
 * During loading, the paths of parts already consumed are added to akin or to GetRemovedParts().
 * Pivot caches are read only after the worksheets have been parsed, and before CompleteParsing
 * runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System.Drawing.Imaging;
using System.Drawing;
using System.Text.RegularExpressions;

internal partial class WorkbookSerializer : IWorkbookSerializator, IDisposable
{
	/// <summary>
	/// Returns the archive entry name used for the image. When rid is given, that name is used
	/// unchanged and gets no extension, and akie is still incremented. Otherwise a new "Picture_N"
	/// name is generated and the extension is appended. Null image throws before any counter
	/// changes.
	/// </summary>
	public string WriteImagePart(Image image, ImageFormat format, string rid)
	{
		string id = null;
		Regex replaceReg;

		if (image == null)
		{
			throw new ArgumentNullException("image");
		}

		string extension = GetImageExtension(format);
		RegisterImageFormat(format);

		if (rid != null)
		{
			akie++;
			id = rid;
		}
		else
		{
			// Pick the first picture name that is not yet in the package
			do
			{
				akie++;
				id = "Picture_" + akie.ToString();
				replaceReg = new Regex(id);
			}
			while (archive.FindIndex(replaceReg) != -1);

			id += extension;
		}

		format = ParseImageFormat(extension);
		ImageFormat rawFormat = image.RawFormat;

		MemoryStream imageData;
		// Metafiles are converted to a blip stream rather than re-encoded through Image.Save. If a
		// stream is already registered under the same id and its length differs from the new data,
		// the registered stream is written instead.
		if (rawFormat.Equals(ImageFormat.Emf) || rawFormat.Equals(ImageFormat.Wmf))
		{
			imageData = ImageBlipRecord.AsMemoryStream(image);

			if (this.entryStreams.ContainsKey(id))
			{
				MemoryStream im = this.entryStreams[id];
				if (imageData.Length != im.Length)
				{
					imageData = im;
				}
			}
		}
		else
		{
			imageData = new MemoryStream();
			image.Save(imageData, format);
		}

		// AddOrReplace overwrites an entry of the same name, so passing an existing rid replaces
		// that picture's data.
		archive.AddOrReplace(id, imageData, true, FileAttributes.Archive);
		return id;
	}

	/// <summary>
	/// Maps a key through a lazily built shared table of the keys "1" to "9", then through the
	/// switch to an ImageFormat. Any key that is not in the table yields Png, and the keys "2" and
	/// "7" both yield Jpeg.
	/// </summary>
	private ImageFormat ParseImageFormat(string path)
	{
		ImageFormat format = null;

		if (path == null)
		{
			throw new ArgumentNullException("path");
		}

		// The table is stored in a static field on first use and reused on every later call.
		if (LookupTables.imageFormatIndices == null)
		{
			Dictionary<string, int> indices = new Dictionary<string, int>(9);
			indices.Add("1", 0);
			indices.Add("2", 1);
			indices.Add("3", 2);
			indices.Add("4", 3);
			indices.Add("5", 4);
			indices.Add("6", 5);
			indices.Add("7", 6);
			indices.Add("8", 7);
			indices.Add("9", 8);
			LookupTables.imageFormatIndices = indices;
		}

		int i;
		if (LookupTables.imageFormatIndices.TryGetValue(path, out i))
		{
			switch (i)
			{
				case 0:
					format = ImageFormat.Bmp;
					break;
				case 1:
					format = ImageFormat.Jpeg;
					break;
				case 2:
					format = ImageFormat.Tiff;
					break;
				case 3:
					format = ImageFormat.Exif;
					break;
				case 4:
					format = ImageFormat.Png;
					break;
				case 5:
					format = ImageFormat.Emf;
					break;
				case 6:
					format = ImageFormat.Jpeg;
					break;
				case 7:
					format = ImageFormat.Wmf;
					break;
				case 8:
					format = ImageFormat.Gif;
					break;
				default:
					format = ImageFormat.Png;
					break;
			}
		}
		else
		{
			format = ImageFormat.Png;
		}
		return format;
	}

	/// <summary>
	/// Returns the entry of akik at index, or an empty string when the index is negative or past
	/// the end, instead of throwing.
	/// </summary>
	internal string GetSharedString(int index)
	{
		if (index >= 0)
		{
			if (index < akik.Length)
			{
				return akik[index];
			}
		}
		return "";
	}

	/// <summary>
	/// Reserves a uniquely named, empty archive entry and hands it back through packageStream for
	/// the caller to fill. It then records a relationship of relationType whose target is the part
	/// name with a leading '/', under a newly generated id, and returns that id.
	/// </summary>
	public string AddImageRelationship(string id, string target, string targetMode, RelationsCollection relations,
		string relationType, ref int imageCount, out ArchiveEntry packageStream)
	{
		// imageCount is passed by reference, so BuildUniquePartName can advance the caller's
		// counter.
		string partName = BuildUniquePartName(ref imageCount, id, target);

		packageStream = archive.AddEntry(partName, new MemoryStream(), true, FileAttributes.Archive);

		string relationId = relations.GenerateRelationId();

		PackageRelationship part = new PackageRelationship(
			String.Concat('/', partName), relationType);

		relations[relationId] = part;

		return relationId;
	}

	/// <summary>
	/// Exif shares the ".jpeg" extension with Jpeg, and any format not listed here falls back to
	/// ".png". Only a null format throws.
	/// </summary>
	private string GetImageExtension(ImageFormat format)
	{
		string xlsxImageExtension = null;

		if (format == null)
		{
			throw new ArgumentNullException("format");
		}

		if (format.Equals(ImageFormat.Bmp))
		{
			xlsxImageExtension = ".bmp";
		}
		else if (format.Equals(ImageFormat.Gif))
		{
			xlsxImageExtension = ".gif";
		}
		else if (format.Equals(ImageFormat.Icon))
		{
			xlsxImageExtension = ".ico";
		}
		else if (format.Equals(ImageFormat.Tiff))
		{
			xlsxImageExtension = ".tiff";
		}
		else if (format.Equals(ImageFormat.Png))
		{
			xlsxImageExtension = ".png";
		}
		else if (format.Equals(ImageFormat.Emf))
		{
			xlsxImageExtension = ".emf";
		}
		else if (format.Equals(ImageFormat.Wmf))
		{
			xlsxImageExtension = ".wmf";
		}
		else if (format.Equals(ImageFormat.Jpeg))
		{
			xlsxImageExtension = ".jpeg";
		}
		else if (format.Equals(ImageFormat.Exif))
		{
			xlsxImageExtension = ".jpeg";
		}
		else
		{
			xlsxImageExtension = ".png";
		}

		return xlsxImageExtension;
	}

	/// <summary>
	/// Reads the workbook part and the parts it refers to from the archive.
	/// </summary>
	private void LoadWorkbookParts(ref List<Color> colors)
	{
		// An absolute part name is turned into an archive entry name by stripping its leading '/',
		// because GetEntry is called with the bare path.
		string path = workbookPartName;
		if (path == null)
		{
			throw new ArgumentOutOfRangeException("bookRelationId");
		}

		if (path.Length == 0)
		{
			throw new ArgumentOutOfRangeException("bookRelationId");
		}

		if (path[0] == '/')
		{
			path = UtilityMethods.RemoveLeadingSlash(path);
		}

		ArchiveEntry bookEntry = archive.GetEntry(path);
		if (bookEntry == null)
		{
			throw new XmlException("Relation for: " + path);
		}

		string relationsPath = GetRelationsPath(path);
		workbookRelations = ReadRelations(relationsPath);
		// Adding the relations part path to akin marks it as already handled while loading.
		akin.Add(relationsPath, null);

		PackageRelationship sharedstringsPartRels = workbookRelations.FindRelationByType(
			"sharedStrings", out sheetRelationId);

		// A workbook without a shared-strings relationship starts with an empty, reset string
		// table, so no strings remain from earlier use.
		if (sharedstringsPartRels == null)
		{
			GetStringTable().Clear();
			GetStringTable().Reset();
		}

		PackageRelationship stylesPartRels = workbookRelations.FindRelationByType(
			"styles", out sharedStringsRelationId);

		PackageRelationship themePartRels = workbookRelations.FindRelationByType(
			"theme", out stylesRelationId);

		string folder;
		GetPartFolder(path, out folder);

		MemoryStream workBookStream = new MemoryStream();
		XmlReader reader = CreateReader(bookEntry);
		// The workbook XML is parsed before the other parts, because the sheet count used for
		// progress comes from workbook.TabSheets after parsing.
		GetParser().ParseWorkbook(reader, workbookRelations, this, folder, stylesStream, contentStream, ref akim, workBookStream);
		int progressMaximum = workbook.TabSheets.Count + 4;

		if (themePartRels != null)
		{
			extraPartKey = folder + themePartRels.GetTarget();
			reader = CreateReader(themePartRels, folder);
			colors = GetParser().ParseThemeColors(reader);
		}

		int position = 1;
		ITabSheets sheets = workbook.Objects;
		UnitConverter application = workbook.AppImplementation;
		application.SetProgress(position, sheets.Count + 4);

		if (sharedstringsPartRels != null)
		{
			cacheRecordsKey = folder + sharedstringsPartRels.GetTarget();
			reader = CreateReader(sharedstringsPartRels, folder);
			pivotCacheIds = GetParser().ParseSharedStrings(reader, ref akia);
			akin.Add(cacheRecordsKey, null);
		}

		position++;
		application.SetProgress(position, progressMaximum);
		Dictionary<int, int> styleIndexMap = null;

		if (stylesPartRels != null)
		{
			// A style target that starts with '/' is already a package path. Any other target is
			// relative and gets the workbook folder as a prefix, e.g. folder "xl/" and target
			// "styles.xml" give "xl/styles.xml".
			if (stylesPartRels.GetTarget()[0] != '/')
			{
				partKey = folder + stylesPartRels.GetTarget();
			}
			else
			{
				partKey = stylesPartRels.GetTarget();
			}
			reader = CreateReader(stylesPartRels, folder);
			styleIndexMap = GetParser().ParseStyles(reader);
			akin.Add(partKey, null);
		}

		position++;
		application.SetProgress(position, progressMaximum);

		// The stream filled during workbook parsing is kept in akio only if something was written
		// to it; an empty stream is closed.
		if (workBookStream.Length == 0)
		{
			workBookStream.Close();
		}
		else
		{
			akio = workBookStream;
		}

		// Worksheets are parsed with the style index map, which is null when the package has no
		// styles part.
		GetParser().ParseWorksheets(styleIndexMap);
		LoadPivotCaches(folder);
		GetParser().CompleteParsing();
		RemoveSheetPart();
	}

	/// <summary>
	/// Reads the pivot caches of the book
	/// </summary>
	internal void LoadPivotCaches(string bookPath)
	{
		new PivotCacheCollection((AppContext)workbook.AppImplementation, workbook);

		string cachePartIdUnpack = "";
		foreach (KeyValuePair<string, string> pair in akir)
		{
			string cachePartPath = pair.Value;
			XlsPivotCache cache = LoadPivotCache(bookPath, cachePartPath, out cachePartIdUnpack);
			int cacheId = Convert.ToInt32(pair.Key);
			workbook.PivotCaches.Add(cacheId, cache);
			GetRemovedParts().Add(cachePartIdUnpack, null);
			workbookRelations.Remove(cachePartPath);
		}
		akir.Clear();
	}

	/// <summary>
	/// Opens the cache definition part through the workbook relation cacheId and reads the part's
	/// own relations. HasCacheRecords starts true only when such a relations part exists.
	/// </summary>
	internal XlsPivotCache LoadPivotCache(string bookPath, string cacheId, out string fullPath)
	{
		PackageRelationship part = workbookRelations[cacheId];
		string target = bookPath;
		XmlReader reader = CreateReader(part, target, out fullPath);
		string outValue2 = null;
		GetPartFolder(fullPath, out outValue2);
		string relationsPath = GetRelationsPath(fullPath);
		RelationsCollection relations = ReadRelations(relationsPath);
		XlsPivotCache cache = new XlsPivotCache((AppContext)workbook.AppImplementation, workbook);
		if (relations != null)
		{
			cache.HasCacheRecords = true;
		}
		else
		{
			cache.HasCacheRecords = false;
		}

		string recordsRelationId = null;
		cache.preservedCacheRelations = relations;
		PivotCacheReader2.Read(reader, cache, workbook, outValue2, relations, out recordsRelationId);
		// When the definition names a records part, that part is not read. The CreateReader call
		// only resolves its path, which is then marked as removed, and the relation is dropped, so
		// HasCacheRecords ends up false.
		if (recordsRelationId != null)
		{
			PackageRelationship cacheFileRel = relations[recordsRelationId];
			string cachePartPathUnpacked;
			CreateReader(cacheFileRel, outValue2, out cachePartPathUnpacked);
			GetRemovedParts().Add(cachePartPathUnpacked, null);
			relations.Remove(recordsRelationId);
			cache.HasCacheRecords = false;
		}
		return cache;
	}

	/// <summary>
	/// Returns null when the archive has no entry at path. Otherwise the parsed collection
	/// remembers the path it was read from in ItemPath.
	/// </summary>
	internal RelationsCollection ReadRelations(string path)
	{
		RelationsCollection bookRelations = null;
		ArchiveEntry zipPart = archive.GetEntry(path);
		if (zipPart != null)
		{
			XmlReader reader = CreateReader(zipPart);
			bookRelations = GetParser().ParseRelations(reader);
			if (bookRelations != null)
			{
				bookRelations.ItemPath = path;
			}
		}
		return bookRelations;
	}

	/// <summary>
	/// Reuses an existing part name for path when one is found, and creates a new one only when
	/// FindPartName returns null.
	/// </summary>
	private string ResolvePartName(string path)
	{
		string partName = FindPartName(path);
		if (partName == null)
		{
			partName = CreatePartName(path);
		}
		return partName;
	}
}
