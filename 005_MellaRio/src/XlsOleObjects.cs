/*
 * Keeps a worksheet's OLE objects as a list and creates new ones from a file path and an image.
 * The public Add places the image as a picture at position 1, 1. For a link, it also resolves the
 * path and registers it as an external workbook. It then passes the new object to the internal
 * Add, which prepares formula tokens for embedded objects, sends qualifying objects to
 * AppendToStream and appends every object to the list.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

class XlsOleObjects : List<IOleObject>, IOleObjects
{
    private XlsWorksheet m_sheet;

    public XlsOleObjects(XlsWorksheet sheet)
    {
        if (sheet == null)
            throw new ArgumentNullException("sheet");

        m_sheet = sheet;
    }

    #region internal function
    public void Add(XlsOleObject int_object)
    {
        // Embedded objects with no link get their picture formula token rebuilt and its references
        // set before streaming; linked objects or ones holding OLE data are streamed as they are,
        // and the rest are only listed.
        if (int_object.Link == null && int_object.LinkType == OleLinkType.Embed)
        {
            int_object.ReCreatePtg(XlsConst.PictFormulaInformationToken);
            int_object.SetPtgRefs(int_object.FormulaPictFormat,
                                  int_object.FormulaPictL2R);
            AppendToStream(int_object);
        }
        else if (int_object.LinkType == OleLinkType.Link || int_object.HasOleData())
        {
            AppendToStream(int_object);
        }

        // The cast selects the List<IOleObject>.Add overload instead of recursing into this one.
        Add((IOleObject)int_object);
    }
    #endregion

    #region IOleObjects Members

    public IOleObject Add(string filePath, System.Drawing.Image image, OleLinkType type)
    {
        //create Ole

        IPictureShape pic = m_sheet.Pictures.Add(1, 1, image);
        XlsOleObject ole;

        if (type == OleLinkType.Link)
        {
            // Only links are resolved to an absolute path and registered as an external workbook.
            filePath = System.IO.Path.GetFullPath(filePath);

            AddExternWorkBook(filePath);
        }

        ole = new XlsOleObject(filePath, pic, type);

        Add(ole);

        return ole;
    }
    #endregion

    #region Built in functions

    private XlsExternWorkbook AddExternWorkBook(string filePath)
    {
        XlsWorkbook book = m_sheet.ParentWorkbook;

        string fileName = System.IO.Path.GetFileName(filePath);

        // Directory part keeps its trailing separator: C:\a\b.doc gives dir C:\a\ and name b.doc.
        string dir = filePath.Substring(0, filePath.Length - fileName.Length);

        int extSheet = book.ExternWorkbooks.Add(dir, fileName, (List<string>)null, new string[] { "[OLE]" });
        XlsExternWorkbook wb = book.ExternWorkbooks[extSheet];

        wb.ProgramId = "[OLE]";
        // The first extern name of the workbook just added with the [OLE] name list gets its flags
        // set here.
        BRAI brai = wb.ExternNames[0].Definition;
        brai.IsExternName = true;
        brai.IsNative = false;
        brai.IsBuiltIn = true;
        brai.IsHidden = true;
        brai.IsOLE = false;

        return wb;
    }

    internal static void AppendToStream(XlsOleObject t)
    {
    }
    #endregion
}
