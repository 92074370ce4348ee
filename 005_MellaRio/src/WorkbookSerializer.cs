using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Loads and saves workbook packages.
/// </summary>
internal partial class WorkbookSerializer
{
	#region Loading methods

	/// <summary>
	/// Loads the workbook package parts.
	/// </summary>
	/// <param name="colors">Palette colors read from the package.</param>
	public void LoadWorkbookParts2(ref List<Color> colors)
	{
		akhi.Loading = true;
		bool throwOnUnknownNames = akhi.ThrowOnUnknownNames;
		akhi.ThrowOnUnknownNames = false;

		LoadRelations();
		akhm = ReadRelations(RecordTableEnumerator.b("", 19));
		akhn = ResolvePartName(RecordTableEnumerator.b("", 19));
		akin.Add(RecordTableEnumerator.b("", 19), null);

		if (akhn == null)
		{
			if (SelectWorkbookPart(RecordTableEnumerator.b("", 19)) ||
				SelectWorkbookPart(RecordTableEnumerator.b("", 19)))
			{
				akhi.HasMacros = true;
			}
		}

		if (akhn == null)
			SelectWorkbookPart(RecordTableEnumerator.b("", 19));

		if (akhn == null)
			throw new NotSupportedException(RecordTableEnumerator.b("", 19));

		if (akhn[0] == '/')
			akhn = UtilityMethods.bwe(akhn);

		ClearLegacyParts();
		LoadWorkbookParts(ref colors);

		foreach (string partName in akin.Keys)
			akhh.Remove(partName);

		akin.Clear();
		akhi.ThrowOnUnknownNames = throwOnUnknownNames;
		akhi.Loading = false;
	}

	/// <summary>
	/// Sets the workbook part by its relation type.
	/// </summary>
	/// <param name="relationType">Relation type of the workbook part.</param>
	/// <returns>True if the part was found.</returns>
	private bool SelectWorkbookPart(string relationType)
	{
		akhx = relationType;
		akhn = ResolvePartName(relationType);
		return akhn != null;
	}

	/// <summary>
	/// Reads the package content types.
	/// </summary>
	public void LoadRelations()
	{
		akhk.Clear();
		akhl.Clear();

		ArchiveEntry entry = akhh.rtr(RecordTableEnumerator.b("", 19));
		if (entry == null)
			throw new NotSupportedException(RecordTableEnumerator.b("", 19));

		entry.amla().Position = 0L;
		XmlReader reader = UtilityMethods.bwe(entry.amla());
		akiy().arfk(reader, akhk, akhl);
		akin.Add(RecordTableEnumerator.b("", 19), null);
	}

	/// <summary>
	/// Reads and removes the legacy parts.
	/// </summary>
	public void ClearLegacyParts()
	{
		RemoveRelationByType(RecordTableEnumerator.b("", 7));
		RemoveRelationByType(RecordTableEnumerator.b("", 7));
		RemoveRelationByType(RecordTableEnumerator.b("", 7));
	}

	/// <summary>
	/// Reads the part with the given relation type and removes it from the package.
	/// </summary>
	/// <param name="relationType">Relation type of the part.</param>
	public void RemoveRelationByType(string relationType)
	{
		string partName;
		XmlReader reader = OpenXmlPart(relationType, out partName);
		if (reader == null)
			return;

		if (relationType == null)
			throw new ArgumentException(RecordTableEnumerator.b("", 13));

		if (relationType == RecordTableEnumerator.b("", 13))
		{
			akiy().arhe(reader);
			akhm.RemoveByContentType(RecordTableEnumerator.b("", 13));
		}
		else if (relationType == RecordTableEnumerator.b("", 13))
		{
			akiy().arhf(reader);
			akhm.RemoveByContentType(RecordTableEnumerator.b("", 13));
		}
		else if (relationType == RecordTableEnumerator.b("", 13))
		{
			akiy().arhg(reader);
			akhm.RemoveByContentType(RecordTableEnumerator.b("", 13));
		}
		else
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 13));
		}

		akhh.Remove(partName);
	}

	/// <summary>
	/// Opens the part with the given relation type.
	/// </summary>
	/// <param name="relationType">Relation type of the part.</param>
	/// <param name="partName">Name of the opened part.</param>
	/// <returns>Reader of the part, or null if there is no such part.</returns>
	public XmlReader OpenXmlPart(string relationType, out string partName)
	{
		string name = ResolvePartName(relationType);
		if (name == null)
		{
			partName = string.Empty;
			return null;
		}

		akhl.Remove(name);
		if (name.StartsWith(RecordTableEnumerator.b("", 19)))
			name = UtilityMethods.bwe(name);

		ArchiveEntry entry = akhh.rtr(name);
		partName = entry.amku();
		Stream stream = entry.amla();
		stream.Position = 0L;
		XmlReader reader = UtilityMethods.bwe(stream);
		return reader;
	}

	#endregion Loading methods

	#region Saving methods

	/// <summary>
	/// Saves the workbook into a file.
	/// </summary>
	/// <param name="fileName">Name of the file.</param>
	/// <param name="saveType">Save type.</param>
	public void SaveToFile(string fileName, ExcelSaveType saveType)
	{
		using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
		{
			SaveToStream(stream, saveType);
		}
	}

	/// <summary>
	/// Saves the workbook into a stream, encrypting it if needed.
	/// </summary>
	/// <param name="stream">Output stream.</param>
	/// <param name="saveType">Save type.</param>
	public void SaveToStream(Stream stream, ExcelSaveType saveType)
	{
		PrepareForSave(saveType);

		if (akhi.PasswordToOpen == null && akhi.ccv == 0)
		{
			akhh.Save(stream, false);
			return;
		}

		MemoryStream memoryStream = new MemoryStream();
		akhh.Save(memoryStream, false);

		using (IContentWriter writer = akhi.AppImplementation.__n4b227777d4dd1fc61c6f884f())
		{
			PasswordEncryptor encryptor;
			if (akhi.Version == ExcelVersion.Version2007)
				encryptor = new PasswordEncryptor();
			else
				encryptor = new BinaryPasswordEncryptor();

			memoryStream.Position = 0L;
			string password = akhi.PasswordToOpen;
			if (password == null || password == string.Empty)
				password = RecordTableEnumerator.b("", 17);

			encryptor.__n5feceb66ffc86f38d952786c(memoryStream, password, writer.__n5feceb66ffc86f38d952786c());
			writer.__n5feceb66ffc86f38d952786c(stream);
		}
	}

	/// <summary>
	/// Resets counters and writes the workbook parts.
	/// </summary>
	/// <param name="saveType">Save type.</param>
	public void PrepareForSave(ExcelSaveType saveType)
	{
		akic = 0;
		akib = 0;
		akid = 0;
		akie = 0;
		akif = 0;
		akij = 0;
		akig = 0;
		akih = 0;
		akii = 0;

		SaveWorkbook(saveType);
		akkb();
		akke();
		SaveWorkbookRelations();
	}

	#endregion Saving methods

	#region Images

	/// <summary>
	/// Registers content type of the image format.
	/// </summary>
	/// <param name="format">Image format.</param>
	/// <returns>Extension of the image format.</returns>
	public string RegisterImageFormat(ImageFormat format)
	{
		if (format == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 9));

		string extension;
		string contentType = GetImageExtension(format, out extension);
		akhk[extension] = contentType;
		return extension;
	}

	/// <summary>
	/// Gets content type and extension of the image format.
	/// </summary>
	/// <param name="format">Image format.</param>
	/// <param name="extension">Extension of the image format.</param>
	/// <returns>Content type of the image format.</returns>
	public static string GetImageExtension(ImageFormat format, out string extension)
	{
		if (format == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 12));

		string contentType;
		if (format.Equals(ImageFormat.Bmp))
		{
			contentType = RecordTableEnumerator.b("", 12);
			extension = RecordTableEnumerator.b("", 12);
		}
		else if (format.Equals(ImageFormat.Jpeg))
		{
			contentType = RecordTableEnumerator.b("", 12);
			extension = RecordTableEnumerator.b("", 12);
		}
		else if (format.Equals(ImageFormat.Png))
		{
			contentType = RecordTableEnumerator.b("", 12);
			extension = RecordTableEnumerator.b("", 12);
		}
		else if (format.Equals(ImageFormat.Emf))
		{
			contentType = RecordTableEnumerator.b("", 12);
			extension = RecordTableEnumerator.b("", 12);
		}
		else if (format.Equals(ImageFormat.Gif))
		{
			contentType = RecordTableEnumerator.b("", 12);
			extension = RecordTableEnumerator.b("", 12);
		}
		else
		{
			contentType = RecordTableEnumerator.b("", 12);
			extension = RecordTableEnumerator.b("", 12);
		}
		return contentType;
	}

	/// <summary>
	/// Saves the image in its own format.
	/// </summary>
	/// <param name="image">Image to save.</param>
	/// <param name="partName">Name of the image part.</param>
	/// <returns>Name of the saved part.</returns>
	public string SaveImage(Image image, string partName)
	{
		return WriteImagePart(image, image.RawFormat, partName);
	}

	#endregion Images
}
