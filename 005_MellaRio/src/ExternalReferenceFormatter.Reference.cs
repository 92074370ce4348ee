// ExternalReferenceFormatter's texts of an external sheet reference, moved here unchanged out of
// ExternalReferenceFormatter.cs (it needs SheetContext3, which no file holds) and ExternalReferenceFormatter.2.cs (it
// needs RowCollection, which doesn't build yet); they stay out of the build, and the token row/column readers and
// writers of both files build.
using System;
using System.Text;
using System.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;

internal partial class ExternalReferenceFormatter
{
	internal static string BuildReferenceText(int externSheetIndex, SheetContext3 context, int fileNameMode, System.Collections.Hashtable fileNames)
	{
		CellAddress erg = context.tcx().meg(externSheetIndex);
		int iFirstExSheetInfIndex = erg.kcr;
		int iFirstExSheetInfNameIndex = erg.kcs;
		int iLastExSheetInfNameIndex = erg.kct;

		if (iFirstExSheetInfIndex == context.tdb())
		{
			if (iFirstExSheetInfNameIndex < 0 || iFirstExSheetInfNameIndex >= context.Count)
				return "";
			string sheetName = context.tco(iFirstExSheetInfNameIndex).lns();
			if (iFirstExSheetInfNameIndex != iLastExSheetInfNameIndex)
				sheetName = sheetName + ":" + context.tco(iLastExSheetInfNameIndex).lns();
			if (sheetName.IndexOf('\'') != -1)
				return "'" + sheetName.Replace("'", "''") + "'";
			if (NameValidator2.bbjm(sheetName))
				sheetName = "'" + sheetName + "'";
			return sheetName;
		}

		StringBuilder sb = new StringBuilder();
		PathValue book = context.tdq().ajxz(iFirstExSheetInfIndex);
		if (book.Kind() == ReferenceKind3.Internal)
			return "";
		if (book.Segments() == null || iFirstExSheetInfNameIndex < 0 || iFirstExSheetInfNameIndex >= book.Segments().Length)
			return "";

		string aggregateName = book.Segments()[iFirstExSheetInfNameIndex];
		sb.Append((char)'\'');
		int iSheetSeparatorPosition = fileNameMode;
		if (iSheetSeparatorPosition == 1)
		{
			sb.Append('[');
			sb.Append(fileNames[iFirstExSheetInfIndex]);
		}
		else
		{
			string fileName = book.EscapeValue(context.tcn());
			fileName = fileName.Replace('/', '\\');
			int iLastIndexOfSlash = fileName.LastIndexOf('\\');
			if (iLastIndexOfSlash != -1)
			{
				sb.Append(fileName.Substring(0, iLastIndexOfSlash + 1));
				sb.Append('[');
				sb.Append(fileName.Substring(iLastIndexOfSlash + 1));
			}
			else if (fileName.Length > 2 && fileName[1] == ':')
			{
				sb.Append(fileName.Substring(0, 3));
				sb.Append('[');
				sb.Append(fileName.Substring(3));
			}
			else
			{
				sb.Append('[');
				sb.Append(fileName);
			}
		}
		sb.Append(']');

		if (aggregateName.IndexOf((char)'\'') != -1)
			aggregateName = aggregateName.Replace("'", "''");
		sb.Append(aggregateName);

		if (iFirstExSheetInfNameIndex != iLastExSheetInfNameIndex)
		{
			sb.Append(':');
			aggregateName = book.Segments()[iLastExSheetInfNameIndex];
			if (aggregateName.IndexOf('\'') != -1)
				aggregateName = aggregateName.Replace("'", "''");
			sb.Append(aggregateName);
		}

		sb.Append('\'');
		return sb.ToString();
	}

    /// <summary>
    /// Get sheet part of a reference
    /// </summary>
    /// <param name="refIndex">reference index</param>
    /// <param name="rows">collection holding the references and sheets</param>
    /// <param name="mode">1 to write the workbook name instead of its path</param>
    /// <param name="workbookNames">workbook names by workbook index</param>
    internal static string FormatExternalReference(int refIndex, RowCollection rows, int mode, Hashtable workbookNames)
    {
        string sheetName;
        string tabName;
        string path;
        int bookIndex, tabFirst, tabLast, slash;
        CellAddress address;
        CellBlock3 book;
        StringBuilder builder;

        address = rows.srz().lwe(refIndex);
        bookIndex = address.jup;
        tabFirst = address.juq;
        tabLast = address.jur;

        if (bookIndex != rows.ssc())
        {
            builder = new StringBuilder();
            book = rows.sro().aiuq(bookIndex);
            if (book.anda() == null || tabFirst < 0 || tabFirst >= book.anda().Length)
            {
                return "";
            }

            tabName = book.anda()[tabFirst];
            builder.Append('\'');
            if (mode == 1)
            {
                builder.Append('[');
                builder.Append(workbookNames[bookIndex]);
            }
            else
            {
                path = book.ancx(rows.srt());
                slash = path.LastIndexOf('\\');
                if (slash != -1)
                {
                    builder.Append(path.Substring(0, slash + 1));
                    builder.Append('[');
                    builder.Append(path.Substring(slash + 1));
                }
                else if (path.Length > 2 && path[1] == ':')
                {
                    builder.Append(path.Substring(0, 3));
                    builder.Append('[');
                    builder.Append(path.Substring(3));
                }
                else
                {
                    builder.Append('[');
                    builder.Append(path);
                }
            }
            builder.Append(']');
            builder.Append(tabName);
            builder.Append('\'');
            return builder.ToString();
        }

        if (tabFirst < 0 || tabFirst >= rows.Count)
        {
            return "";
        }

        sheetName = rows.sru(tabFirst).lft();
        if (tabFirst != tabLast)
        {
            sheetName = sheetName + RecordTableEnumerator.b("", 5) + rows.sru(tabLast).lft();
        }

        if (sheetName.IndexOf('\'') != -1)
        {
            return "'" + sheetName.Replace(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5)) + "'";
        }

        if (SpreadsheetMetrics.NeedsQuoting(sheetName))
        {
            sheetName = "'" + sheetName + "'";
        }
        return sheetName;
    }
}
