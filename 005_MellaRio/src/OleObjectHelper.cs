/*
 * Maps OLE type strings to OleObjectType enum members and back, and produces class ids and
 * numbered object names. ParseObjectType tests the input against prefixes fetched from
 * RecordTableEnumerator.b with key 10. GetProgId goes the other way with key 11. CreateUniqueName
 * draws its number from NextId, and both read and advance the shared static counter currentId.
 * Names are collected separately in the static registeredNames list through RegisterName. Nothing
 * here resets the counter or clears the list, so both carry over across every caller for the life
 * of the process.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal class OleObjectHelper 
{
    internal const string PackageTypeName = "Package";

    /// <summary>
    /// The counter starts at 1, so the first NextId call returns 1 and the second returns 2.
    /// </summary>
    private static int currentId = 1;

    /// <summary>
    /// Filled only by RegisterName in the shown code, and never cleared here. It is a List, so
    /// nothing stops duplicates or nulls from being added.
    /// </summary>
    internal static List<string> registeredNames = new List<string>();

    /// <summary>
    /// Converts from the source OLE type string to an OleObjectType enum member.
    /// </summary>
    /// <param name="type">The source OLE type string.</param>
    internal static MellaRio.OleObjectType ParseObjectType(string type)
    {
        // The same key is passed to every b call in this method, so each comparison string is
        // looked up with key 10.
        int stringKey = 10;
        MellaRio.OleObjectType result;

        // The branches are tried top to bottom and the first StartsWith hit wins. If one candidate
        // prefix were also the start of a later one, the later branch could never be chosen, so
        // reordering branches can change results. A null type throws a NullReferenceException
        // here, because StartsWith is called on it. StartsWith(string) without a comparison
        // argument uses the current culture's rules.
        if (type.StartsWith(RecordTableEnumerator.b("", stringKey)) || type.StartsWith(RecordTableEnumerator.b("", stringKey)))
            result = MellaRio.OleObjectType.AdobeAcrobatDocument;
        else if (type.StartsWith(RecordTableEnumerator.b("", stringKey)))
            result = MellaRio.OleObjectType.Package;
        else if (type.StartsWith(RecordTableEnumerator.b("", stringKey)))
            result = MellaRio.OleObjectType.Bitmap;
        else if (type.StartsWith(RecordTableEnumerator.b("", stringKey)) || type.StartsWith(RecordTableEnumerator.b("", stringKey)))
            result = MellaRio.OleObjectType.MediaClip;
        else if (type.StartsWith(RecordTableEnumerator.b("", stringKey)) || type.StartsWith(RecordTableEnumerator.b("", stringKey)))
            result = MellaRio.OleObjectType.Equation;
        else if (type.StartsWith(RecordTableEnumerator.b("", stringKey)) || type.StartsWith(RecordTableEnumerator.b("", stringKey)))
            result = MellaRio.OleObjectType.GraphChart;
        else if (type.StartsWith(RecordTableEnumerator.b("", stringKey)) || type.StartsWith(RecordTableEnumerator.b("", stringKey)))
            result = MellaRio.OleObjectType.Excel97to2003Worksheet;
        else if (type.StartsWith(RecordTableEnumerator.b("", stringKey)) || type.StartsWith(RecordTableEnumerator.b("", stringKey)))
            result = MellaRio.OleObjectType.ExcelBinaryWorksheet;
        else if (type.StartsWith(RecordTableEnumerator.b("", stringKey)) || type.StartsWith(RecordTableEnumerator.b("", stringKey)))
            result = MellaRio.OleObjectType.ExcelChart;
        else if (type.StartsWith(RecordTableEnumerator.b("", stringKey)) || type.StartsWith(RecordTableEnumerator.b("", stringKey)))
            result = MellaRio.OleObjectType.ExcelMacroWorksheet;
        else if (type.StartsWith(RecordTableEnumerator.b("", stringKey)) || type.StartsWith(RecordTableEnumerator.b("", stringKey)))
            result = MellaRio.OleObjectType.ExcelWorksheet;
        else if (type.StartsWith(RecordTableEnumerator.b("", stringKey)) || type.StartsWith(RecordTableEnumerator.b("", stringKey)))
            result = MellaRio.OleObjectType.PowerPoint97to2003Presentation;
        else if (type.StartsWith(RecordTableEnumerator.b("", stringKey)) || type.StartsWith(RecordTableEnumerator.b("", stringKey)))
            result = MellaRio.OleObjectType.PowerPoint_97_2003_Slide;
        else if (type.StartsWith(RecordTableEnumerator.b("", stringKey)) || type.StartsWith(RecordTableEnumerator.b("", stringKey)))
            result = MellaRio.OleObjectType.PowerPointMacroPresentation;
        else if (type.StartsWith(RecordTableEnumerator.b("", stringKey)) || type.StartsWith(RecordTableEnumerator.b("", stringKey)))
            result = MellaRio.OleObjectType.PowerPointMacroSlide;
        else if (type.StartsWith(RecordTableEnumerator.b("", stringKey)) || type.StartsWith(RecordTableEnumerator.b("", stringKey)))
            result = MellaRio.OleObjectType.PowerPointPresentation;
        else if (type.StartsWith(RecordTableEnumerator.b("", stringKey)) || type.StartsWith(RecordTableEnumerator.b("", stringKey)))
            result = MellaRio.OleObjectType.PowerPointSlide;
        else if (type.StartsWith(RecordTableEnumerator.b("", stringKey)) || type.StartsWith(RecordTableEnumerator.b("", stringKey)))
            result = MellaRio.OleObjectType.Word97to2003Document;
        else if (type.StartsWith(RecordTableEnumerator.b("", stringKey)) || type.StartsWith(RecordTableEnumerator.b("", stringKey)))
            result = MellaRio.OleObjectType.WordDocument;
        else if (type.StartsWith(RecordTableEnumerator.b("", stringKey)) || type.StartsWith(RecordTableEnumerator.b("", stringKey)))
            result = MellaRio.OleObjectType.WordMacroDocument;
        else if (type.StartsWith(RecordTableEnumerator.b("", stringKey)) || type.StartsWith(RecordTableEnumerator.b("", stringKey)))
            result = MellaRio.OleObjectType.VisioDrawing;
        else if (type.StartsWith(RecordTableEnumerator.b("", stringKey)) || type.StartsWith(RecordTableEnumerator.b("", stringKey)))
            result = MellaRio.OleObjectType.OpenDocumentPresentation;
        else if (type.StartsWith(RecordTableEnumerator.b("", stringKey)) || type.StartsWith(RecordTableEnumerator.b("", stringKey)))
            result = MellaRio.OleObjectType.OpenDocumentSpreadsheet;
        else if (type.StartsWith(RecordTableEnumerator.b("", stringKey)))
            result = MellaRio.OleObjectType.OpenOfficeSpreadsheet;
        else if (type.StartsWith(RecordTableEnumerator.b("", stringKey)))
            result = MellaRio.OleObjectType.OpenOfficeText;
        else if (type.StartsWith(RecordTableEnumerator.b("", stringKey)))
            result = MellaRio.OleObjectType.OpenOfficeSpreadsheet1_1;
        else if (type.StartsWith(RecordTableEnumerator.b("", stringKey)))
            result = MellaRio.OleObjectType.OpenOfficeText_1_1;
        else if (type.StartsWith(RecordTableEnumerator.b("", stringKey)) || type.StartsWith(RecordTableEnumerator.b("", stringKey)))
            result = MellaRio.OleObjectType.VideoClip;
        else if (type.StartsWith(RecordTableEnumerator.b("", stringKey)) || type.StartsWith(RecordTableEnumerator.b("", stringKey)))
            result = MellaRio.OleObjectType.WaveSound;
        else
            result = MellaRio.OleObjectType.WordPadDocument;

        // Any type that matched no prefix arrives here as WordPadDocument, so unrecognised input
        // is never rejected. MIDISequence has no branch above, so this method never returns it.
        return result;
    }

    /// <summary>
    /// Convert the OleObjectType enum member to a string that represents the source OLE type string.
    /// </summary>
    /// <param name="type">The OleObjectType enum member.</param>
    /// <returns>The string that represents the source OLE type string.</returns>
    internal static string GetProgId(MellaRio.OleObjectType type)
    {
        // This method uses key 11 rather than the 10 used by ParseObjectType. The strings it
        // returns therefore come from different lookups than the prefixes ParseObjectType compares
        // against.
        int stringKey = 11;
        // If the enum value matches no case, for example an integer cast to OleObjectType outside
        // the named members, the method returns this empty string.
        string result = string.Empty;

        // Each case assigns one lookup result and breaks, so the switch picks exactly one string
        // per member. The cases are matched by value, so their order does not matter, unlike the
        // prefix chain in ParseObjectType.
        switch (type)
        {
            case MellaRio.OleObjectType.AdobeAcrobatDocument:
                result = RecordTableEnumerator.b("", stringKey);
                break;
            case MellaRio.OleObjectType.Bitmap:
                result = RecordTableEnumerator.b("", stringKey);
                break;
            case MellaRio.OleObjectType.MediaClip:
                result = RecordTableEnumerator.b("", stringKey);
                break;
            case MellaRio.OleObjectType.Equation:
                result = RecordTableEnumerator.b("", stringKey);
                break;
            case MellaRio.OleObjectType.GraphChart:
                result = RecordTableEnumerator.b("", stringKey);
                break;
            case MellaRio.OleObjectType.Excel97to2003Worksheet:
                result = RecordTableEnumerator.b("", stringKey);
                break;
            case MellaRio.OleObjectType.ExcelBinaryWorksheet:
                result = RecordTableEnumerator.b("", stringKey);
                break;
            case MellaRio.OleObjectType.ExcelChart:
                result = RecordTableEnumerator.b("", stringKey);
                break;
            case MellaRio.OleObjectType.ExcelMacroWorksheet:
                result = RecordTableEnumerator.b("", stringKey);
                break;
            case MellaRio.OleObjectType.ExcelWorksheet:
                result = RecordTableEnumerator.b("", stringKey);
                break;
            case MellaRio.OleObjectType.PowerPoint97to2003Presentation:
                result = RecordTableEnumerator.b("", stringKey);
                break;
            case MellaRio.OleObjectType.PowerPoint_97_2003_Slide:
                result = RecordTableEnumerator.b("", stringKey);
                break;
            case MellaRio.OleObjectType.PowerPointMacroPresentation:
                result = RecordTableEnumerator.b("", stringKey);
                break;
            case MellaRio.OleObjectType.PowerPointMacroSlide:
                result = RecordTableEnumerator.b("", stringKey);
                break;
            case MellaRio.OleObjectType.PowerPointPresentation:
                result = RecordTableEnumerator.b("", stringKey);
                break;
            case MellaRio.OleObjectType.PowerPointSlide:
                result = RecordTableEnumerator.b("", stringKey);
                break;
            case MellaRio.OleObjectType.Word97to2003Document:
                result = RecordTableEnumerator.b("", stringKey);
                break;
            case MellaRio.OleObjectType.WordDocument:
                result = RecordTableEnumerator.b("", stringKey);
                break;
            case MellaRio.OleObjectType.WordMacroDocument:
                result = RecordTableEnumerator.b("", stringKey);
                break;
            case MellaRio.OleObjectType.VisioDrawing:
                result = RecordTableEnumerator.b("", stringKey);
                break;
            // MIDISequence is handled in this direction only; ParseObjectType has no branch that
            // yields it.
            case MellaRio.OleObjectType.MIDISequence:
                result = RecordTableEnumerator.b("", stringKey);
                break;
            case MellaRio.OleObjectType.OpenDocumentPresentation:
                result = RecordTableEnumerator.b("", stringKey);
                break;
            case MellaRio.OleObjectType.OpenDocumentSpreadsheet:
                result = RecordTableEnumerator.b("", stringKey);
                break;
            case MellaRio.OleObjectType.OpenOfficeSpreadsheet1_1:
                result = RecordTableEnumerator.b("", stringKey);
                break;
            case MellaRio.OleObjectType.OpenOfficeText_1_1:
                result = RecordTableEnumerator.b("", stringKey);
                break;
            case MellaRio.OleObjectType.Package:
                result = RecordTableEnumerator.b("", stringKey);
                break;
            case MellaRio.OleObjectType.VideoClip:
                result = RecordTableEnumerator.b("", stringKey);
                break;
            case MellaRio.OleObjectType.WaveSound:
                result = RecordTableEnumerator.b("", stringKey);
                break;
            // WordPadDocument is also ParseObjectType's fallback for unmatched input, so this case
            // is reached for types that were not recognised when parsed.
            case MellaRio.OleObjectType.WordPadDocument:
                result = RecordTableEnumerator.b("", stringKey);
                break;
            case MellaRio.OleObjectType.OpenOfficeSpreadsheet:
                result = RecordTableEnumerator.b("", stringKey);
                break;
            case MellaRio.OleObjectType.OpenOfficeText:
                result = RecordTableEnumerator.b("", stringKey);
                break;
        }

        return result;
    }

    /// <summary>
    /// Returns either a fixed id built from the key-9 lookup or, when that lookup returns null, a
    /// freshly generated random Guid.
    /// </summary>
    internal static Guid CreateClassId()
    {
        // The random Guid is created on every call, even when the lookup below replaces it.
        Guid result = Guid.NewGuid();
        string classId = RecordTableEnumerator.b("", 9);
        // Only null falls back to the random value. Any non-null string must be in a format the
        // Guid(string) constructor accepts, or that constructor throws a FormatException.
        if (classId != null)
        {
            // When the lookup returns the same string each time, every call yields the same Guid.
            // Only the null path gives a distinct id per call.
            result = new Guid(classId);
        }
        return result;
    }

    /// <summary>
    /// Generates a OLE name.
    /// </summary>
    internal static string CreateUniqueName()
    {
        // The name is built as prefix, number, suffix, and both the prefix and the suffix come
        // from b called with the same arguments ("" and key 0). Uniqueness comes only from the
        // counter. The name is not added to registeredNames here; that happens only if the caller
        // passes it to RegisterName.
        string prefix = RecordTableEnumerator.b("", 0);
        // NextId is shared with any other caller, so numbers can skip. For example, if NextId was
        // already called twice elsewhere, this call gets 3 and the name carries 3.
        int id = NextId();
        return prefix + id.ToString() + RecordTableEnumerator.b("", 0);
    }

    /// <summary>
    /// Gets the current OLE index.
    /// </summary>
    internal static int NextId()
    {
        // Post-increment returns the value before adding one, so despite the summary this call
        // advances the counter. Starting at 1, calls return 1, 2, 3, and each call uses up one
        // number.
        return currentId++;
    }

    internal static void RegisterName(string name)
    {
        // Appends to the shared static list without any check for duplicates or null, and without
        // comparing against names made by CreateUniqueName.
        registeredNames.Add(name);
    }
}
