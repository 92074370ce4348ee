/*
 * Raw value, evaluated value and untyped value of the range. Value and Value2 return the value
 * shared by all sheets or null and write to each sheet on set, while EnvalutedValue asks a formula
 * engine about one cell only.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Represents a set of cells on the worksheet.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Properties

    string IXLSRange.Value
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return null;
            string value = GetSheetRange(0).Value;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (value != GetSheetRange(i).Value)
                    return null;
            }
            return value;
        }
        set
        {
            for (int i = 0; i < m_worksheets.Count; i++)
                GetSheetRange(i).Value = value;
        }
    }

    string IXLSRange.EnvalutedValue
    {
        get
        {
            // Only a worksheet parent with a formula engine can evaluate; in every other case null
            // is returned.
            if (Parent is IWorksheet)
            {
                if (((IWorksheet)Parent).FormulaEngine != null)
                {
                    // The address joins the first column's name with the first row number, so only
                    // the top-left cell of the block is evaluated.
                    string address = Rectangle2.ToColumnName(((IXLSRange)this).Column) + ((IXLSRange)this).Row.ToString();
                    return ((IWorksheet)Parent).FormulaEngine.FormulaEvaluator.GetEvaluatedValue(address);
                }
            }
            return null;
        }
    }

    object IXLSRange.Value2
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return null;
            object value = GetSheetRange(0).Value2;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (value != GetSheetRange(i).Value2)
                    return null;
            }
            return value;
        }
        set
        {
            for (int i = 0; i < m_worksheets.Count; i++)
                GetSheetRange(i).Value2 = value;
        }
    }
    #endregion
}
