/*
 * Adapts an EmbeddedOleObject that belongs to an XlsWorksheet to the IOleObject interface,
 * translating between interface values and the object's stored fields. The worksheet is fixed at
 * construction, but m_oleObject is an internal field that other code must assign before any
 * interface member is used, since every member reads it without a check. The object type comes
 * from matching the stored class-name string against known prefixes and, when that gives no
 * specific type, from testing the first bytes of the data; setting the type writes a class-name
 * string back. Cells are stored zero-based on the object and exposed as one-based ranges, and the
 * picture shape is built lazily and cached.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Ole;
using MellaRio.Core.Spreadsheet.Shapes;
using System;
using System.IO;

internal class OleObjectWrapper : IOleObject
{
    /// <summary>
    /// Owning sheet; used to resolve cell ranges and to supply the shape collection for the picture
    /// wrapper.
    /// </summary>
    private XlsWorksheet m_worksheet;
    /// <summary>
    /// Wrapped object that backs every interface member; it is not set by the constructor, so it
    /// must be assigned before use.
    /// </summary>
    internal EmbeddedOleObject m_oleObject;
    /// <summary>
    /// Picture wrapper cached by the Shape getter after its first call.
    /// </summary>
    private ExcelPicture m_picture;

    /// <summary>
    /// Rejects a null sheet with an ArgumentNullException that carries no parameter name.
    /// </summary>
    public OleObjectWrapper(XlsWorksheet worksheet)
    {
        if (worksheet == null)
            throw new ArgumentNullException();
        m_worksheet = worksheet;
    }

    #region IOleObject Members

    Guid IOleObject.OleObjectGuid
    {
        get { return m_oleObject.ClassId; }
    }

    byte[] IOleObject.OleData
    {
        get { return m_oleObject.Data; }
        set { m_oleObject.Data = value; }
    }

    OleObjectType IOleObject.ObjectType
    {
        get 
        {
            // The prefix match never yields None; any class name it does not recognise becomes
            // WordPadDocument, which sends it to the byte check below.
            OleObjectType oleObjType = GetObjectTypeFromProgId(m_oleObject.ClassName);
            if (oleObjType == OleObjectType.WordPadDocument || oleObjType == OleObjectType.None)
            {
                byte[] data = m_oleObject.Data;
                // Only data longer than three bytes is inspected; shorter data keeps the type
                // taken from the class name.
                if (data.Length > 3)
                {
                    // Packs the first three bytes big-endian into one 24-bit value, e.g. bytes
                    // 0x01, 0x02, 0x03 give 0x010203 = 66051, which is then compared against the
                    // fixed values below.
                    long header = (((data[0] << 16) | (data[1] << 8)) | data[2]);
                    // A value that matches none of the constants leaves the class-name result
                    // unchanged.
                    if (header == 3948408)
                        oleObjType = OleObjectType.Xml;
                    else if (header == 2445380)
                        oleObjType = OleObjectType.AdobeAcrobatDocument;
                    else if (header == 8998990)
                        oleObjType = OleObjectType.Png;
                    else if (header == 4345318)
                        oleObjType = OleObjectType.Emf;
                }

            }
            return oleObjType;
        }

        // Stores a class-name string, not the enum, so reading the type back can give a different
        // value: setting ExcelChart writes "Worksheet", which reads back as ExcelWorksheet.
        set { m_oleObject.ClassName = GetProgId(value); }
    }

    bool IOleObject.DisplayAsIcon
    {
        // Shares IsPlaceholder with GetDisplayAspect and SetDisplayAspect, so changing either one
        // changes the other.
        get { return m_oleObject.IsPlaceholder; }
        set { m_oleObject.IsPlaceholder = value; }
    }

    IPictureShape IOleObject.Shape 
    {
        get
        {
            // Built once; later calls return the same wrapper, which keeps the m_oleObject that
            // was current at first access.
            if (m_picture == null)
            {
                m_picture = new ExcelPicture(m_worksheet.InnerShapes);
                // Points the picture at the OLE object itself, so shape edits made through the
                // wrapper act on the same object.
                m_picture.m_pictureShape = m_oleObject;
            }
            return m_picture;
        }
    }

    public void SetPictureShape(IPictureShape ipictureShape_0)
    {
    }

    System.Drawing.Size IOleObject.Size
    {
        // Width and height are taken straight from the object with no unit conversion.
        get { return new System.Drawing.Size(m_oleObject.Width, m_oleObject.Height); }
        set 
        {
            m_oleObject.Width = value.Width;
            m_oleObject.Height = value.Height;
        }
    }

    IXLSRange IOleObject.Location
    {
        // Stored Row and Col are zero-based while the sheet indexer is one-based, e.g. Row 0, Col
        // 2 resolves to the range at row 1, column 3.
        get { return m_worksheet[m_oleObject.Row + 1, m_oleObject.Col + 1]; }

        set 
        {
            // Inverse of the getter: a range at row 1, column 3 is stored as Row 0, Col 2.
            m_oleObject.Row = value.Row - 1;
            m_oleObject.Col = value.Column - 1;
        }
    }

    public string GetFilePath()
    {
        // Reads FileName, while the setter goes through SetSourcePath, so what is read back
        // depends on what that method stores.
        return m_oleObject.FileName;
    }

    public void SetFilePath(string value)
    {
        m_oleObject.SetSourcePath(value);
    }

    public string GetFileExtension()
    {
        // Path.GetExtension returns the extension with its leading period, or an empty string when
        // the path has none.
        return Path.GetExtension(GetFilePath());
    }

    public void SetFileName(string value)
    {
        // Another entry point to SetFilePath; the name is stored through the same source-path
        // call.
        SetFilePath(value);
    }

    public DVAspect GetDisplayAspect()
    {
        // Icon aspect whenever the placeholder flag is set; every other state reports content.
        if (m_oleObject.IsPlaceholder)
            return DVAspect.DVASPECT_ICON;
        return DVAspect.DVASPECT_CONTENT;
    }

    public void SetDisplayAspect(DVAspect value)
    {
        // Only DVASPECT_ICON sets the flag; any other aspect clears it.
        if (value == DVAspect.DVASPECT_ICON)
            m_oleObject.IsPlaceholder = true;
        else
            m_oleObject.IsPlaceholder = false;
    }

    public XlsWorksheet GetWorksheet()
    {
        return m_worksheet;
    }

    public OleLinkType GetLinkType()
    {
        // Linked objects report Link; all others are treated as embedded.
        if (m_oleObject.IsLinkedObject)
            return OleLinkType.Link;
        return OleLinkType.Embed;
    }

    public void SetLinkType(OleLinkType value)
    {

    }
    #endregion

    /// <summary>
    /// Tests the class name against prefixes in a fixed order, so the first branch that matches
    /// wins.
    /// </summary>
    internal OleObjectType GetObjectTypeFromProgId(string value)
    {
        OleObjectType result = OleObjectType.None;
        // A null class name would throw here, since StartsWith is called on it directly.
        if (value.StartsWith("Acrobat Document") || value.StartsWith("AcroExch.Document.7") || value.StartsWith("AcroExch.Document"))
        {
            result = OleObjectType.AdobeAcrobatDocument;
        }
        else if (value.StartsWith("Package"))
        {
            result = OleObjectType.Package;
        }
        else if (value.StartsWith("PBrush"))
        {
            result = OleObjectType.Bitmap;
        }
        else if (value.StartsWith("Media Clip") || value.StartsWith("MPlayer"))
        {
            result = OleObjectType.MediaClip;
        }
        else if (value.StartsWith("Microsoft Equation 3.0") || value.StartsWith("Equation.3"))
        {
            result = OleObjectType.Equation;
        }
        else if (value.StartsWith("Microsoft Graph Chart") || value.StartsWith("MSGraph.Chart.8"))
        {
            result = OleObjectType.GraphChart;
        }
        else if (value.StartsWith("Microsoft Office Excel 2003 Worksheet") || value.StartsWith("Excel.Sheet.8"))
        {
            result = OleObjectType.Excel97to2003Worksheet;
        }
        else if (value.StartsWith("Microsoft Office Excel Binary Worksheet") || value.StartsWith("Excel.SheetBinaryMacroEnabled.12"))
        {
            result = OleObjectType.ExcelBinaryWorksheet;
        }
        else if (value.StartsWith("Microsoft Office Excel Chart") || value.StartsWith("Excel.Chart.8"))
        {
            result = OleObjectType.ExcelChart;
        }
        else if (value.StartsWith("Microsoft Office Excel Worksheet (code)") || value.StartsWith("Excel.SheetMacroEnabled.12"))
        {
            result = OleObjectType.ExcelMacroWorksheet;
        }
        else if (value.StartsWith("Microsoft Office Excel Worksheet") || value.StartsWith("Excel.Sheet.12") || value.StartsWith("Worksheet"))
        {
            // The "(code)" branch is tested first, so a name starting "Microsoft Office Excel
            // Worksheet (code)" has already been taken as ExcelMacroWorksheet and never reaches
            // this branch.
            result = OleObjectType.ExcelWorksheet;
        }
        else if (value.StartsWith("Microsoft Office PowerPoint 97-2003 Presentation") || value.StartsWith("PowerPoint.Show.8"))
        {
            result = OleObjectType.PowerPoint97to2003Presentation;
        }
        else if (value.StartsWith("Microsoft Office PowerPoint 97-2003 Slide") || value.StartsWith("PowerPoint.Slide.8"))
        {
            result = OleObjectType.PowerPoint_97_2003_Slide;
        }
        else if (value.StartsWith("Microsoft Office PowerPoint Macro-Enabled Presentation") || value.StartsWith("PowerPoint.ShowMacroEnabled.12"))
        {
            result = OleObjectType.PowerPointMacroPresentation;
        }
        else if (value.StartsWith("Microsoft Office PowerPoint Macro-Enabled Slide") || value.StartsWith("PowerPoint.SlideMacroEnabled.12"))
        {
            result = OleObjectType.PowerPointMacroSlide;
        }
        else if (value.StartsWith("Microsoft Office PowerPoint Presentation") || value.StartsWith("PowerPoint.Show.12") || value.StartsWith("Presentation"))
        {
            result = OleObjectType.PowerPointPresentation;
        }
        else if (value.StartsWith("Microsoft Office PowerPoint Slide") || value.StartsWith("PowerPoint.Slide.12"))
        {
            result = OleObjectType.PowerPointSlide;
        }
        else if (value.StartsWith("Microsoft Office Word 97-2003 Document") || value.StartsWith("Word.Document.8"))
        {
            result = OleObjectType.Word97to2003Document;
        }
        else if (value.StartsWith("Microsoft Office Word Document") || value.StartsWith("Word.Document.12") || value.StartsWith("Document"))
        {
            // The bare "Document" prefix also matches any other name starting with "Document",
            // including the default string GetProgId writes for unmapped types.
            result = OleObjectType.WordDocument;
        }
        else if (value.StartsWith("Microsoft Office Word Macro-Enabled Document") || value.StartsWith("Word.DocumentMacroEnabled.12"))
        {
            result = OleObjectType.WordMacroDocument;
        }
        else if (value.StartsWith("Microsoft Visio Drawing") || value.StartsWith("Visio.Drawing.11"))
        {
            result = OleObjectType.VisioDrawing;
        }
        else if (value.StartsWith("OpenDocument Presentation") || value.StartsWith("PowerPoint.OpenDocumentPresentation.12"))
        {
            result = OleObjectType.OpenDocumentPresentation;
        }
        else if (value.StartsWith("OpenDocument Spreadsheet") || value.StartsWith("Excel.OpenDocumentSpreadsheet.12"))
        {
            result = OleObjectType.OpenDocumentSpreadsheet;
        }
        else if (value.StartsWith("opendocument.CalcDocument.1"))
        {
            result = OleObjectType.OpenOfficeSpreadsheet;
        }
        else if (value.StartsWith("opendocument.WriterDocument.1"))
        {
            result = OleObjectType.OpenOfficeText;
        }
        else if (value.StartsWith("soffice.StarCalcDocument.6"))
        {
            result = OleObjectType.OpenOfficeSpreadsheet1_1;
        }
        else if (value.StartsWith("soffice.StarWriterDocument.6"))
        {
            result = OleObjectType.OpenOfficeText_1_1;
        }
        else if (value.StartsWith("Video Clip") || value.StartsWith("AVIFile"))
        {
            result = OleObjectType.VideoClip;
        }
        else if (value.StartsWith("WaveSound") || value.StartsWith("SoundRec"))
        {
            result = OleObjectType.WaveSound;
        }
        else
        {
            // Fallback for any name not matched above; the ObjectType getter then tries to refine
            // it from the data bytes.
            result = OleObjectType.WordPadDocument;
        }
        return result;
    }

    internal static string GetProgId(OleObjectType type)
    {
        string result = string.Empty;
        // Several types share one class name, so this mapping cannot be inverted exactly by
        // GetObjectTypeFromProgId.
        switch (type)
        {
            case OleObjectType.AdobeAcrobatDocument:
                result = "Acrobat Document";
                break;
            case OleObjectType.Bitmap:
                result = "PBrush";
                break;
            case OleObjectType.MediaClip:
                result = "MPlayer";
                break;
            case OleObjectType.Equation:
                result = "Equation.3";
                break;
            case OleObjectType.GraphChart:
                result = "MSGraph.Chart.8";
                break;
            case OleObjectType.Excel97to2003Worksheet:
            case OleObjectType.ExcelBinaryWorksheet:
            case OleObjectType.ExcelChart:
            case OleObjectType.ExcelMacroWorksheet:
            case OleObjectType.ExcelWorksheet:
                // All five Excel types collapse to "Worksheet", which reads back as
                // ExcelWorksheet.
                result = "Worksheet";
                break;
            case OleObjectType.PowerPoint97to2003Presentation:
            case OleObjectType.PowerPoint_97_2003_Slide:
            case OleObjectType.PowerPointMacroPresentation:
            case OleObjectType.PowerPointMacroSlide:
            case OleObjectType.PowerPointPresentation:
            case OleObjectType.PowerPointSlide:
                // All six PowerPoint types collapse to "Presentation", which reads back as
                // PowerPointPresentation.
                result = "Presentation";
                break;
            case OleObjectType.Word97to2003Document:
            case OleObjectType.WordDocument:
            case OleObjectType.WordMacroDocument:
                // All three Word types collapse to "Document", which reads back as WordDocument.
                result = "Document";
                break;
            case OleObjectType.VisioDrawing:
                result = "Visio.Drawing.11";
                break;
            case OleObjectType.MIDISequence:
                // No prefix in GetObjectTypeFromProgId matches this name, so it reads back as
                // WordPadDocument unless the data bytes match one of the known values.
                result = "MIDI Sequence";
                break;
            case OleObjectType.OpenDocumentPresentation:
                result = "PowerPoint.OpenDocumentPresentation.12";
                break;
            case OleObjectType.OpenDocumentSpreadsheet:
                result = "Excel.OpenDocumentSpreadsheet.12";
                break;
            case OleObjectType.OpenOfficeSpreadsheet1_1:
                result = "soffice.StarCalcDocument.6";
                break;
            case OleObjectType.OpenOfficeText_1_1:
                result = "soffice.StarWriterDocument.6";
                break;
            case OleObjectType.Package:
                result = "Package";
                break;
            case OleObjectType.VideoClip:
                result = "AVIFile";
                break;
            case OleObjectType.WaveSound:
                result = "SoundRec";
                break;
            case OleObjectType.WordPadDocument:
                result = "WordPad.Document.1";
                break;
            case OleObjectType.OpenOfficeSpreadsheet:
                result = "opendocument.CalcDocument.1";
                break;
            case OleObjectType.OpenOfficeText:
                result = "opendocument.WriterDocument.1";
                break;
            default:
                // Unlisted types, None included, get "Document" and therefore read back as
                // WordDocument.
                result = "Document";
                break;
        }
        return result;
    }
}
