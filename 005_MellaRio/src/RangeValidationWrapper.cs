/*
 * Presents a multi-cell range as a single IDataValidation by spreading reads and writes over each
 * cell's own validation object. A read compares every cell with the first cell and returns the
 * shared value only when all cells agree; otherwise it returns a fixed fallback for that type. A
 * write passes a per-property setter delegate and the boxed value to SetInMultiRangesOptimized,
 * which opens an update on each cell's validation, applies the setter to each one, and then closes
 * them. Formula text is parsed into tokens once, made relative to the range's top-left cell, and
 * the same token array is pushed to every cell. BeginUpdate and EndUpdate share the updatingItems
 * list, so they have to be called in pairs.
 */
using System;
using System.Collections.Generic;


using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Base;

internal partial class RangeValidationWrapper :
    CommonWrapper, IFormulaTarget, IDataValidation
{
    /// <summary>
    /// The wrapped range. Getters read its cells directly, and setters reach its cells through the
    /// rectangles of its ICombinedRange view.
    /// </summary>
    private IXLSRange m_range;
    /// <summary>
    /// Holds the validation objects of every cell, collected by the outermost BeginUpdate and each
    /// already opened with BeginUpdate. Setters write only to what is in this list, and EndUpdate
    /// closes and clears it once nesting returns to zero.
    /// </summary>
    private List<IDataValidation> updatingItems = new List<IDataValidation>();

    /// <summary>
    /// No cell is touched here; cell validations are gathered on the first update.
    /// </summary>
    public RangeValidationWrapper(IXLSRange range)
    {
        m_range = range;
    }

    #region Properties

    #region String

    string IDataValidation.InputTitle
    {
        get
        {
            // Cells[0] is the reference, and the getter gives up with null at the first cell that
            // differs. For example, titles "A", "A", "B" give null, which looks the same as every
            // cell truly having a null title.
            foreach (IXLSRange range in m_range.Cells)
                if (range.DataValidation.InputTitle != m_range.Cells[0].DataValidation.InputTitle)
                    return null;

            return m_range.Cells[0].DataValidation.InputTitle;
        }
        set
        {
            // The delegate assigns the title on each collected cell validation, and a null title
            // is passed through unchanged.
            SetInMultiRangesOptimized(InputTitlePropertyGetter, value);

        }
    }

    string IDataValidation.InputMessage
    {
        get
        {
            foreach (IXLSRange range in m_range.Cells)
                if (range.DataValidation.InputMessage != m_range.Cells[0].DataValidation.InputMessage)
                    return null;

            return m_range.Cells[0].DataValidation.InputMessage;
        }
        set
        {
            // Same bracketed pass as InputTitle, writing the message text to every cell.
            SetInMultiRangesOptimized(InputMessagePropertyGetter,value);

        }
    }

    string IDataValidation.ErrorTitle
    {
        get
        {
            foreach (IXLSRange range in m_range.Cells)
                if (range.DataValidation.ErrorTitle != m_range.Cells[0].DataValidation.ErrorTitle)
                    return null;

            return m_range.Cells[0].DataValidation.ErrorTitle;
        }
        set
        {
            SetInMultiRangesOptimized(ErrorTitlePropertyGetter, value);
        }
    }

    string IDataValidation.ErrorMessage
    {
        get
        {
            foreach (IXLSRange range in m_range.Cells)
                if (range.DataValidation.ErrorMessage != m_range.Cells[0].DataValidation.ErrorMessage)
                    return null;

            return m_range.Cells[0].DataValidation.ErrorMessage;
        }
        set
        {
            SetInMultiRangesOptimized(ErrorMessagePropertyGetter, value);
        }
    }

    string IDataValidation.Formula1
    {
        get
        {
            // Walks the range's bounds by row and column index rather than through Cells,
            // comparing each cell with the top-left cell; any mismatch gives null.
            for (int i = m_range.Row; i <= m_range.LastRow; i++)
                for (int col = m_range.Column; col <= m_range.LastColumn; col++)
                    if (m_range[i, col].DataValidation.Formula1 != m_range[m_range.Row, m_range.Column].DataValidation.Formula1)
                        return null;

            return m_range[m_range.Row, m_range.Column].DataValidation.Formula1;
        }
        set
        {
            XlsWorkbook workbook = (XlsWorkbook)m_range.Worksheet.Workbook;
            FormulaUtil fu = workbook.FormulaUtil;
            
            // A leading '=' is dropped before parsing, so "=A1>0" and "A1>0" give the same tokens.
            // Null or empty text skips this check and goes to the parser as is.
            if (value != null && value.Length > 0 && value[0] == '=')
                value = value.Substring(1);

            // Parsed as if anchored at row 0, column 0, against this worksheet. The text is passed
            // by ref, so the parser may change value.
            Ptg[] tokens = XlsValidation.ConvertStringToPtgs(ref value, null, (XlsWorksheet)m_range.Worksheet, 0, 0);
            // ShrinkPtgs receives the range's top-left row and column, making the tokens relative
            // to that anchor before one array is shared by all cells.
            tokens = fu.ShrinkPtgs(tokens, m_range.Row, m_range.Column, workbook);
            
            // Tokens reach every cell through IFormulaTarget.SetParsedExpression, the same path
            // SetFormulaTokens uses.
            SetInMultiRangesOptimized(TokensPropertyGetter, tokens);
        }
    }

    string IDataValidation.Formula2
    {
        get
        {
            foreach (IXLSRange range in m_range.Cells)
                if (range.DataValidation.Formula2 != m_range.Cells[0].DataValidation.Formula2)
                    return null;

            return m_range.Cells[0].DataValidation.Formula2;
        }
        set
        {
            XlsWorkbook workbook = (XlsWorkbook)m_range.Worksheet.Workbook;
            FormulaUtil fu = workbook.FormulaUtil;

            if (value != null && value.Length > 0 && value[0] == '=')
                value = value.Substring(1);

            // Same parse and anchoring as Formula1.
            Ptg[] tokens = XlsValidation.ConvertStringToPtgs(ref value, null, (XlsWorksheet)m_range.Worksheet, 0, 0);
            tokens = fu.ShrinkPtgs(tokens, m_range.Row, m_range.Column, workbook);

            // Unlike Formula1, the tokens go to each cell through SetDataListParsedExpression.
            SetInMultiRangesOptimized(DataListTokensPropertyGetter, tokens);
        }
    }

    #endregion

    #region DateTime

    DateTime IDataValidation.DateTime1
    {
        get
        {
            // Mixed dates give DateTime.MinValue.
            foreach (IXLSRange range in m_range.Cells)
                if (range.DataValidation.DateTime1 != m_range.Cells[0].DataValidation.DateTime1)
                    return DateTime.MinValue;

            return m_range.Cells[0].DataValidation.DateTime1;
        }
        set
        {
            SetInMultiRangesOptimized(DateTime1PropertyGetter, value);
        }
    }

    DateTime IDataValidation.DateTime2
    {
        get
        {
            foreach (IXLSRange range in m_range.Cells)
                if (range.DataValidation.DateTime2 != m_range.Cells[0].DataValidation.DateTime2)
                    return DateTime.MinValue;

            return m_range.Cells[0].DataValidation.DateTime2;
        }
        set
        {
            SetInMultiRangesOptimized(DateTime2PropertyGetter, value);
        }
    }
    #endregion

    #region Types

    CellDataType IDataValidation.AllowType
    {
        get
        {
            // Mixed types give CellDataType.Any, which cannot be told apart from cells that all
            // truly allow Any.
            foreach (IXLSRange range in m_range.Cells)
                if (range.DataValidation.AllowType != m_range.Cells[0].DataValidation.AllowType)
                    return CellDataType.Any;

            return m_range.Cells[0].DataValidation.AllowType;
        }
        set
        {
            SetInMultiRangesOptimized(AllowTypePropertyGetter, value);
        }
    }

    ValidationComparisonOperator IDataValidation.CompareOperator
    {
        get
        {
            // Mixed operators give Between, which is likewise ambiguous with a uniform Between.
            foreach (IXLSRange range in m_range.Cells)
                if (range.DataValidation.CompareOperator != m_range.Cells[0].DataValidation.CompareOperator)
                    return ValidationComparisonOperator.Between;

            return m_range.Cells[0].DataValidation.CompareOperator;
        }
        set
        {
            SetInMultiRangesOptimized(CompareOperatorPropertyGetter, value);
        }
    }
    #endregion

    #region Boolean

    bool IDataValidation.IsListInFormula
    {
        get
        {
            // For this and the other boolean properties, mixed values give false, so false alone
            // does not prove that every cell is false.
            foreach (IXLSRange range in m_range.Cells)
                if (range.DataValidation.IsListInFormula != m_range.Cells[0].DataValidation.IsListInFormula)
                    return false;

            return m_range.Cells[0].DataValidation.IsListInFormula;
        }
        set
        {
            SetInMultiRangesOptimized(IsListInFormulaPropertyGetter, value);
        }
    }


    bool IDataValidation.IgnoreBlank
    {
        get
        {
            foreach (IXLSRange range in m_range.Cells)
                if (range.DataValidation.IgnoreBlank != m_range.Cells[0].DataValidation.IgnoreBlank)
                    return false;

            return m_range.Cells[0].DataValidation.IgnoreBlank;
        }
        set
        {
            SetInMultiRangesOptimized(IgnoreBlankPropertyGetter, value);
        }
    }

    bool IDataValidation.IsSuppressDropDownArrow
    {
        get
        {
            foreach (IXLSRange range in m_range.Cells)
                if (range.DataValidation.IsSuppressDropDownArrow != m_range.Cells[0].DataValidation.IsSuppressDropDownArrow)
                    return false;

            return m_range.Cells[0].DataValidation.IsSuppressDropDownArrow;
        }
        set
        {
            SetInMultiRangesOptimized(IsSuppressDropDownArrowPropertyGetter, value);
        }
    }

    bool IDataValidation.ShowInput
    {
        get
        {
            foreach (IXLSRange range in m_range.Cells)
                if (range.DataValidation.ShowInput != m_range.Cells[0].DataValidation.ShowInput)
                    return false;

            return m_range.Cells[0].DataValidation.ShowInput;
        }
        set
        {
            SetInMultiRangesOptimized(ShowInputPropertyGetter, value);
        }
    }

    bool IDataValidation.ShowError
    {
        get
        {
            foreach (IXLSRange range in m_range.Cells)
                if (range.DataValidation.ShowError != m_range.Cells[0].DataValidation.ShowError)
                    return false;

            return m_range.Cells[0].DataValidation.ShowError;
        }
        set
        {
            SetInMultiRangesOptimized(ShowErrorPropertyGetter, value);
        }
    }
    #endregion

    #region Int32

    int IDataValidation.PromptBoxHPosition
    {
        get
        {
            // Mixed positions give Int32.MinValue.
            foreach (IXLSRange range in m_range.Cells)
                if (range.DataValidation.PromptBoxHPosition != m_range.Cells[0].DataValidation.PromptBoxHPosition)
                    return Int32.MinValue;

            return m_range.Cells[0].DataValidation.PromptBoxHPosition;
        }
        set
        {
            SetInMultiRangesOptimized(PromptBoxHPositionPropertyGetter, value);
        }
    }

    int IDataValidation.PromptBoxVPosition
    {
        get
        {
            foreach (IXLSRange range in m_range.Cells)
                if (range.DataValidation.PromptBoxVPosition != m_range.Cells[0].DataValidation.PromptBoxVPosition)
                    return Int32.MinValue;

            return m_range.Cells[0].DataValidation.PromptBoxVPosition;
        }
        set
        {
            SetInMultiRangesOptimized(PromptBoxVPositionPropertyGetter, value);
        }
    }

    #endregion

    bool IDataValidation.IsInputVisible
    {
        get
        {
            foreach (IXLSRange range in m_range.Cells)
                if (range.DataValidation.IsInputVisible != m_range.Cells[0].DataValidation.IsInputVisible)
                    return false;

            return m_range.Cells[0].DataValidation.IsInputVisible;
        }
        set
        {
            SetInMultiRangesOptimized(IsInputVisiblePropertyGetter, value);
        }
    }

    bool IDataValidation.IsInputPositionFixed
    {
        get
        {
            foreach (IXLSRange range in m_range.Cells)
                if (range.DataValidation.IsInputPositionFixed != m_range.Cells[0].DataValidation.IsInputPositionFixed)
                    return false;

            return m_range.Cells[0].DataValidation.IsInputPositionFixed;
        }
        set
        {
            SetInMultiRangesOptimized(IsInputPositionFixedPropertyGetter, value);
        }
    }

    AlertStyleType IDataValidation.AlertStyle
    {
        get
        {
            // Mixed styles give Stop.
            foreach (IXLSRange range in m_range.Cells)
                if (range.DataValidation.AlertStyle != m_range.Cells[0].DataValidation.AlertStyle)
                    return AlertStyleType.Stop;

            return m_range.Cells[0].DataValidation.AlertStyle;
        }
        set
        {
            SetInMultiRangesOptimized(AlertStylePropertyGetter, value);
        }
    }

    string[] IDataValidation.Values
    {
        get
        {
            // Only the first cell is read. Its list is returned only when GetFormula1() matches
            // that cell's Formula1; otherwise, or when the first cell has no list, the result is
            // null.
            string[] result = m_range.Cells[0].DataValidation.Values;

            if (result != null)
                return (GetFormula1() == m_range.Cells[0].DataValidation.Formula1) ? result : null;
            return null;
        }
        set
        {
            SetInMultiRangesOptimized(ValuesPropertyGetter, value);
        }
    }

    IXLSRange IDataValidation.DataRange
    {
        get
        {
            // Same rule as Values: the first cell's data range, gated by the Formula1 comparison.
            IXLSRange range = m_range.Cells[0].DataValidation.DataRange;

            if (range != null)
                return (GetFormula1() == m_range.Cells[0].DataValidation.Formula1) ? m_range.Cells[0].DataValidation.DataRange : null;

            return null;
        }
        set
        {
            SetInMultiRangesOptimized(DataRangePropertyGetter, value);
        }
    }

    public ParentContainer GetApplication()
    {
        // Requires m_range to be an XlsRange, since Application is read from that concrete type.
        return (m_range as XlsRange).Application;
    }

    object IExcelApplication.Parent
    {
        // The parent reported is the wrapped range itself.
        get { return m_range; }
    }

    #endregion

    /// <summary>
    /// One token array is given to all cells; IFormulaTarget.SetParsedExpression forwards here.
    /// </summary>
    public void SetFormulaTokens(Ptg[] tokens)
    {
        SetInMultiRangesOptimized(TokensPropertyGetter, tokens);
    }

    void IFormulaTarget.SetParsedExpression(Ptg[] ptgs)
    {
        this.SetFormulaTokens(ptgs);
    }

    /// <summary>
    /// Data-list counterpart of SetFormulaTokens, reached through
    /// IFormulaTarget.SetDataListParsedExpression.
    /// </summary>
    public void SetParsedTokens(Ptg[] tokens)
    {
        SetInMultiRangesOptimized(DataListTokensPropertyGetter, tokens);
    }

    void IFormulaTarget.SetDataListParsedExpression(Ptg[] ptgs)
    {
        this.SetParsedTokens(ptgs);
    }

    #region CommonWrapper


    public override void BeginUpdate()
    {
        // Cells are gathered only when no update is open yet, so nested calls reuse the list
        // instead of opening each cell twice. The check comes before base.BeginUpdate so it sees
        // the count as it was before this call.
        if (BeginCallsCount == 0)
        {
            CallMethodInMultiRanges(InitUpdatingItem);
        }
        base.BeginUpdate();
    }

    /// <summary>
    /// Forwards the interface call to the override, so callers using IOptimizedUpdate also get the
    /// per-cell opening.
    /// </summary>
    void MellaRio.Core.Interfaces.IOptimizedUpdate.BeginUpdate()
    {
        BeginUpdate();
    }
    public override void EndUpdate()
    {
        // base.EndUpdate runs first so BeginCallsCount reflects this call. Only at zero are the
        // cell validations closed, in the order they were opened, and the list emptied so the next
        // outermost BeginUpdate collects afresh.
        base.EndUpdate();

        if (BeginCallsCount == 0)
        {
            for (int i = 0, len = updatingItems.Count; i < len; i++)
                updatingItems[i].EndUpdate();

            updatingItems.Clear();
        }
    }

    void MellaRio.Core.Interfaces.IOptimizedUpdate.EndUpdate()
    {
        EndUpdate();
    }
    #endregion
}
