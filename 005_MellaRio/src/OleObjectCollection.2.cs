/*
 * Keeps a worksheet's OLE objects as a list and builds new ones from a file and a preview image.
 * Add places the image as a picture and, for linked files, resolves the full path and registers an
 * external workbook. It then hands the object to RegisterOleObject, which appends it to the list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class OleObjectCollection:
	List<IOleObject>, IOleObjects
{
	private XlsWorksheet worksheet;

	public OleObjectCollection(XlsWorksheet sheet)
	{
		if (sheet == null)
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));

		worksheet = sheet;
	}

	public void RegisterOleObject(OleObject oleObject)
	{
		// Embedded objects for which __n6b51d431df5d7f141cbececc returns null get a value from
		// OleTypeParser.aztv(), then a call fed from ajgq and ajgo. Linked objects, and those
		// where ajgj is true, are processed as they are.
		if (oleObject.__n6b51d431df5d7f141cbececc() == null && oleObject.ajgi() == OleLinkType.Embed)
		{
			oleObject.ajgp(OleTypeParser.aztv());
			oleObject.__n6b86b273ff34fce19d6b804e(oleObject.ajgq(), oleObject.ajgo());
			ProcessOleObject(oleObject);
		}
		else if (oleObject.ajgi() == OleLinkType.Link || oleObject.ajgj())
		{
			ProcessOleObject(oleObject);
		}

		// Every branch, including objects that match neither condition, ends by appending the
		// object.
		Add(oleObject);
	}

	public IOleObject Add(string fileName, Image image, OleLinkType linkType)
	{
		IPictureShape picture = worksheet.Pictures.Add(1, 1, image);

		if (linkType == OleLinkType.Link)
		{
			fileName = Path.GetFullPath(fileName);
			AddExternWorkbook(fileName);
		}

		OleObject oleObject = new OleObject(fileName, picture, linkType);
		RegisterOleObject(oleObject);
		return oleObject;
	}

	private XlsExternWorkbook AddExternWorkbook(string path)
	{
		XlsWorkbook workbook = worksheet.ParentWorkbook;
		string fileName = Path.GetFileName(path);
		// The directory keeps its trailing separator: C:\docs\a.xls splits into C:\docs\ and
		// a.xls.
		string directory = path.Substring(0, path.Length - fileName.Length);

		string[] sheetNames = new string[1];
		sheetNames[0] = RecordTableEnumerator.b("", 6);
		int index = workbook.ExternWorkbooks.Add(directory, fileName, (List<string>)null, sheetNames);

		XlsExternWorkbook externBook = workbook.ExternWorkbooks[index];
		externBook.ProgramId = RecordTableEnumerator.b("", 6);

		ExternNameEntry nameEntry = externBook.ExternNames.faj(0).fav();
		nameEntry.awrq(true);
		nameEntry.awrt(false);
		nameEntry.awrs(true);
		nameEntry.awrw(true);
		nameEntry.awro(false);

		return externBook;
	}

	internal static void ProcessOleObject(OleObject oleObject)
	{
	}
}
