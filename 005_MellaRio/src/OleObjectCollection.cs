/*
 * Holds the OLE objects of one worksheet as a list. Add first places the background image as a
 * picture on the parent worksheet at (1, 1). For a linked file, it turns the name into a full path
 * and registers that path's folder and file name as an external workbook. It then builds the
 * object and passes it to AppendObject, which gives an embedded object with no picture a unique
 * name and re-sets its data from its own data and offset before storing it.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using System.Drawing;
using System.IO;
using MellaRio.Core;

internal partial class OleObjectCollection : List<IOleObject>, IOleObjects
{
    #region Fields

    XlsWorksheet _parentWorksheet;

    #endregion


    /// <summary>
    /// The worksheet is required because Add places pictures on it and reaches its workbook's
    /// external links, so a null argument throws at once.
    /// </summary>
    public OleObjectCollection(XlsWorksheet parentWorksheet)
    {
        if (parentWorksheet == null)
            throw new ArgumentNullException("parentWorksheet");

        _parentWorksheet = parentWorksheet;
    }



    #region IOleObjects Members

    public void AppendObject(OleObject oleObj)
    {
        if (oleObj.GetPicture() == null && oleObj.GetOleType() == OleLinkType.Embed)
        {
            oleObj.SetObjectName(OleObjectHelper.CreateUniqueName());
            oleObj.SetData(oleObj.GetData(), oleObj.GetDataOffset());
            UpdateExternLink(oleObj);
        }
        else if (oleObj.GetOleType() == OleLinkType.Link || oleObj.IsExternLinkRequired())
        {
            UpdateExternLink(oleObj);
        }

        base.Add(oleObj);
    }

    public IOleObject Add(string filename, System.Drawing.Image backImage, OleLinkType type)
    {
        IPictureShape p = _parentWorksheet.Pictures.Add(1, 1, backImage);

        if (type == OleLinkType.Link)
        {
            filename = Path.GetFullPath(filename);
            UpdateExternLink(filename);
        }

        OleObject child = new OleObject(filename, p, type);
        AppendObject(child);
        return child;
    }

    private XlsExternWorkbook UpdateExternLink(string fileName)
    {
        XlsWorkbook workbook = _parentWorksheet.ParentWorkbook;
        string filename = Path.GetFileName(fileName);
        // The path keeps its trailing separator: for C:\docs\a.xls, filename is a.xls and path is
        // C:\docs\.
        string path = fileName.Substring(0, fileName.Length - filename.Length);
        int index = workbook.ExternWorkbooks.Add(path, filename, (List<string>)null, new string[] { "" });
        XlsExternWorkbook externWorkbook = workbook.ExternWorkbooks[index];
        externWorkbook.ProgramId = "";
        ExternNameRecord externName = externWorkbook.ExternNames.GetExternName(0).DeepClone();
        externName.SetFlag16(true);
        externName.SetFlag8(false);
        externName.SetFlag4(true);
        externName.SetFlag2(true);
        externName.SetFlag1(false);

        return externWorkbook;
    }

    internal static void UpdateExternLink(OleObject ole)
    {
    }


    #endregion
}
