/*
 * Formula-related state of a block that spans a whole worksheet collection. Nearly every getter
 * reads the first sheet's range, compares it with each later sheet's, and returns that value only
 * if all agree, otherwise a type-specific fallback: null for strings, false for flags,
 * double.MinValue or DateTime.MinValue for numbers and dates. Setters push the same value into
 * every sheet in collection order. HasExternalFormula instead tests each sheet directly and needs
 * all of them to report true.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

// Summary:
//     Represents a set of cells on the worksheet.
internal partial class SheetRange : XlsObject, IXLSRange
{
    #region Properties

    /// <summary>
    /// Formula text shared by every sheet; for example =A1+1 on one sheet and =A1+2 on another make
    /// this return null, as does an empty collection.
    /// </summary>
    string IXLSRange.Formula
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return null;
            string formula = GetSheetRange(0).Formula;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (formula != GetSheetRange(i).Formula)
                    return null;
            }
            return formula;
        }
        set
        {
            // Sheets are written in collection order with no rollback, so if one assignment
            // throws, the earlier sheets already hold the new formula.
            for (int i = 0; i < m_worksheets.Count; i++)
                GetSheetRange(i).Formula = value;
        }
    }

    /// <summary>
    /// R1C1 counterpart of Formula under the same agreement rule; string comparison is ordinal, so
    /// differently cased text counts as different.
    /// </summary>
    string IXLSRange.FormulaR1C1
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return null;
            string formula = GetSheetRange(0).FormulaR1C1;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (formula != GetSheetRange(i).FormulaR1C1)
                    return null;
            }
            return formula;
        }
        set
        {
            for (int i = 0; i < m_worksheets.Count; i++)
                GetSheetRange(i).FormulaR1C1 = value;
        }
    }

    /// <summary>
    /// Array formula text read from every sheet; any sheet with different text makes the result
    /// null.
    /// </summary>
    string IXLSRange.FormulaArray
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return null;
            string formula = GetSheetRange(0).FormulaArray;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (formula != GetSheetRange(i).FormulaArray)
                    return null;
            }
            return formula;
        }
        set
        {
            for (int i = 0; i < m_worksheets.Count; i++)
                GetSheetRange(i).FormulaArray = value;
        }
    }

    /// <summary>
    /// R1C1 array formula under the same rule: one differing sheet gives null, and matching text on
    /// all sheets returns that text.
    /// </summary>
    string IXLSRange.FormulaArrayR1C1
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return null;
            string formula = GetSheetRange(0).FormulaArrayR1C1;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (formula != GetSheetRange(i).FormulaArrayR1C1)
                    return null;
            }
            return formula;
        }
        set
        {
            for (int i = 0; i < m_worksheets.Count; i++)
                GetSheetRange(i).FormulaArrayR1C1 = value;
        }
    }

    /// <summary>
    /// True only when all sheets report the formula as hidden; one unhidden sheet makes the getter
    /// false, while the setter applies the flag to every sheet.
    /// </summary>
    bool IXLSRange.IsFormulaHidden
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return false;
            bool value = GetSheetRange(0).IsFormulaHidden;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (value != GetSheetRange(i).IsFormulaHidden)
                    return false;
            }
            return value;
        }
        set
        {
            for (int i = 0; i < m_worksheets.Count; i++)
                GetSheetRange(i).IsFormulaHidden = value;
        }
    }

    /// <summary>
    /// DateTime.MinValue covers both an empty collection and dates that differ, even by a single
    /// tick, since DateTime equality compares ticks.
    /// </summary>
    DateTime IXLSRange.FormulaDateTime
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return DateTime.MinValue;
            DateTime value = GetSheetRange(0).FormulaDateTime;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (value != GetSheetRange(i).FormulaDateTime)
                    return DateTime.MinValue;
            }
            return value;
        }
        set
        {
            for (int i = 0; i < m_worksheets.Count; i++)
                GetSheetRange(i).FormulaDateTime = value;
        }
    }

    /// <summary>
    /// Validation presence must hold on every sheet to read true; an empty collection reads false.
    /// </summary>
    bool IXLSRange.HasDataValidation
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return false;
            bool value = GetSheetRange(0).HasDataValidation;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (value != GetSheetRange(i).HasDataValidation)
                    return false;
            }
            return value;
        }
    }

    /// <summary>
    /// With three sheets reporting true, true and false, the loop stops at the third sheet and
    /// returns false.
    /// </summary>
    bool IXLSRange.HasBoolean
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return false;
            bool value = GetSheetRange(0).HasBoolean;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (value != GetSheetRange(i).HasBoolean)
                    return false;
            }
            return value;
        }
    }

    /// <summary>
    /// Date-time flag under the same agreement rule, so false can mean either that no sheet has one
    /// or that the sheets disagree.
    /// </summary>
    bool IXLSRange.HasDateTime
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return false;
            bool value = GetSheetRange(0).HasDateTime;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (value != GetSheetRange(i).HasDateTime)
                    return false;
            }
            return value;
        }
    }

    /// <summary>
    /// Reads true only if each sheet's HasFormulaBoolValue is true; a mismatch or an empty
    /// collection reads false.
    /// </summary>
    bool IXLSRange.HasFormulaBoolValue
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return false;
            bool value = GetSheetRange(0).HasFormulaBoolValue;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (value != GetSheetRange(i).HasFormulaBoolValue)
                    return false;
            }
            return value;
        }
    }

    /// <summary>
    /// Formula error flag, combined across sheets by the same first-versus-rest comparison.
    /// </summary>
    bool IXLSRange.HasFormulaErrorValue
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return false;
            bool value = GetSheetRange(0).HasFormulaErrorValue;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (value != GetSheetRange(i).HasFormulaErrorValue)
                    return false;
            }
            return value;
        }
    }

    /// <summary>
    /// Reads the first sheet, then returns false at the first later sheet whose formula date-time
    /// flag differs.
    /// </summary>
    bool IXLSRange.HasFormulaDateTime
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return false;
            bool result = GetSheetRange(0).HasFormulaDateTime;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (result != GetSheetRange(i).HasFormulaDateTime)
                    return false;
            }
            return result;
        }
    }

    /// <summary>
    /// Number-result flag; with a single sheet the loop body never runs and that sheet's flag is
    /// returned as is.
    /// </summary>
    bool IXLSRange.HasFormulaNumberValue
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return false;
            bool result = GetSheetRange(0).HasFormulaNumberValue;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (result != GetSheetRange(i).HasFormulaNumberValue)
                    return false;
            }
            return result;
        }
    }

    /// <summary>
    /// String-result flag, true only when every sheet agrees on true.
    /// </summary>
    bool IXLSRange.HasFormulaStringValue
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return false;
            bool value = GetSheetRange(0).HasFormulaStringValue;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (value != GetSheetRange(i).HasFormulaStringValue)
                    return false;
            }
            return value;
        }
    }

    /// <summary>
    /// Formula presence across sheets; because disagreement and all-false both give false, a
    /// collection where only some sheets hold formulas reads the same as one without formulas.
    /// </summary>
    bool IXLSRange.HasFormula
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return false;
            bool value = GetSheetRange(0).HasFormula;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (value != GetSheetRange(i).HasFormula)
                    return false;
            }
            return value;
        }
    }

    /// <summary>
    /// Array formula presence, combined by the same all-agree rule as HasFormula.
    /// </summary>
    bool IXLSRange.HasFormulaArray
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return false;
            bool value = GetSheetRange(0).HasFormulaArray;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (value != GetSheetRange(i).HasFormulaArray)
                    return false;
            }
            return value;
        }
    }

    /// <summary>
    /// Numeric content flag; an empty collection or any sheet that differs from the first reads
    /// false.
    /// </summary>
    bool IXLSRange.HasNumber
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return false;
            bool value = GetSheetRange(0).HasNumber;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (value != GetSheetRange(i).HasNumber)
                    return false;
            }
            return value;
        }
    }

    /// <summary>
    /// Rich text flag across sheets, true only when every sheet reports true.
    /// </summary>
    bool IXLSRange.HasRichText
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return false;
            bool value = GetSheetRange(0).HasRichText;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (value != GetSheetRange(i).HasRichText)
                    return false;
            }
            return value;
        }
    }

    /// <summary>
    /// String content flag under the same rule; the first sheet's answer is the reference value.
    /// </summary>
    bool IXLSRange.HasString
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return false;
            bool value = GetSheetRange(0).HasString;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (value != GetSheetRange(i).HasString)
                    return false;
            }
            return value;
        }
    }

    /// <summary>
    /// Style presence, true only when each sheet's block reports a style.
    /// </summary>
    bool IXLSRange.HasStyle
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return false;
            bool value = GetSheetRange(0).HasStyle;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (value != GetSheetRange(i).HasStyle)
                    return false;
            }
            return value;
        }
    }

    /// <summary>
    /// Unlike the flags above, each sheet is tested on its own and the first one without an
    /// external formula ends the scan with false, so true means every sheet has one.
    /// </summary>
    bool IXLSRange.HasExternalFormula
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return false;
            for (int i = 0; i < m_worksheets.Count; i++)
            {
                if (!GetSheetRange(i).HasExternalFormula)
                    return false;
            }
            return true;
        }
    }

    /// <summary>
    /// String result common to all sheets, or null for an empty collection or any difference; the
    /// setter writes the same string to each sheet.
    /// </summary>
    string IXLSRange.FormulaStringValue
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return null;
            string value = GetSheetRange(0).FormulaStringValue;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (value != GetSheetRange(i).FormulaStringValue)
                    return null;
            }
            return value;
        }
        set
        {
            for (int i = 0; i < m_worksheets.Count; i++)
                GetSheetRange(i).FormulaStringValue = value;
        }
    }

    /// <summary>
    /// double.MinValue marks an empty collection or a mismatch; comparison is exact, so results 4
    /// and 4.0 match while 4 and 4.0000001 do not.
    /// </summary>
    double IXLSRange.FormulaNumberValue
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return double.MinValue;
            double value = GetSheetRange(0).FormulaNumberValue;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (value != GetSheetRange(i).FormulaNumberValue)
                    return double.MinValue;
            }
            return value;
        }
        set
        {
            for (int i = 0; i < m_worksheets.Count; i++)
                GetSheetRange(i).FormulaNumberValue = value;
        }
    }

    /// <summary>
    /// False is both the fallback and a real value here, so it does not show whether the sheets
    /// disagree.
    /// </summary>
    bool IXLSRange.FormulaBoolValue
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return false;
            bool value = GetSheetRange(0).FormulaBoolValue;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (value != GetSheetRange(i).FormulaBoolValue)
                    return false;
            }
            return value;
        }
        set
        {
            for (int i = 0; i < m_worksheets.Count; i++)
                GetSheetRange(i).FormulaBoolValue = value;
        }
    }

    /// <summary>
    /// Formula error text shared by every sheet, else null; assignment writes the text into each
    /// sheet in order.
    /// </summary>
    string IXLSRange.FormulaErrorValue
    {
        get
        {
            if (m_worksheets.IsEmpty())
                return null;
            string value = GetSheetRange(0).FormulaErrorValue;
            for (int i = 1; i < m_worksheets.Count; i++)
            {
                if (value != GetSheetRange(i).FormulaErrorValue)
                    return null;
            }
            return value;
        }
        set
        {
            for (int i = 0; i < m_worksheets.Count; i++)
                GetSheetRange(i).FormulaErrorValue = value;
        }
    }
    #endregion
}
