/*
 * Presents a range of cells, possibly made of several rectangles, as one data-validation object.
 * Each getter reads a setting from the first cell's validation and compares it with every cell. It
 * returns that value when all cells agree, and a fixed fallback (null, DateTime.MinValue,
 * int.MinValue, false, Any, Between or Stop) when any cell differs. Each setter runs inside an
 * update batch: the outermost BeginUpdate walks every rectangle of the range, opens each cell's
 * validation and caches it in m_ranges, the setter is applied to each cached validation, and the
 * matching EndUpdate closes them and empties the cache. Formula setters turn the text into tokens
 * once for the range's top-left cell and push those tokens to every cell.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records.Formula;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records.Structures;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Utils;
using MellaRio.CellStyles;

/// <summary>
/// Implements IFormulaHost so callers can push already parsed tokens to the whole range, and relies
/// on the update counter BeginCallsCount inherited from CommonWrapper.
/// </summary>
internal class ValidationRangeWrapper : CommonWrapper , IDataValidation , IFormulaHost
{
    #region Private Member

    /// <summary>
    /// The wrapped range; its Cells collection drives the getters, and its rectangles, read by
    /// casting it to ICombinedRange, drive the setters.
    /// </summary>
    IXLSRange m_range;
    /// <summary>
    /// Per-cell validations opened by the outermost BeginUpdate and cleared when the count returns
    /// to zero, so a batch only touches the cells that were in the range when it began.
    /// </summary>
    List<IDataValidation > m_ranges = new List<IDataValidation>();

    #endregion
    #region Constructor

    /// <summary>
    /// Keeps a reference to the range only; no cell validation is touched until a setter or
    /// BeginUpdate runs.
    /// </summary>
    public ValidationRangeWrapper(IXLSRange range)
    {
        m_range = range;
    }

    #endregion
    #region IDataValidation implementation

    string IDataValidation.InputTitle
    {
        get
        {
            // Compares every cell, the first one included, against the first cell's title; one
            // mismatch yields null, so null means either that all cells hold null or that they
            // disagree.
            string result = m_range.Cells[0].DataValidation.InputTitle;

            foreach (IXLSRange range in m_range.Cells)
            {
                if (range.DataValidation.InputTitle != result)
                    return null;
            }
            return result;
        }

        // The value is boxed for the shared setter path and turned back with as, so a null title
        // reaches every cell as null.
        set { PerformActions(delegate(IDataValidation validation, object val) { validation.InputTitle = val as string; }, value); }
    }

    string IDataValidation.InputMessage
    {
        get
        {
            string result = m_range.Cells[0].DataValidation.InputMessage;

            foreach (IXLSRange range in m_range.Cells)
            {
                if (range.DataValidation.InputMessage != result)
                    return null;
            }
            return result;
        }

        set { PerformActions(delegate(IDataValidation validation, object val) { validation.InputMessage = val as string; }, value); }
    }

    string IDataValidation.ErrorTitle
    {
        get
        {
            string result = m_range.Cells[0].DataValidation.ErrorTitle;

            foreach (IXLSRange range in m_range.Cells)
            {
                if (range.DataValidation.ErrorTitle != result)
                    return null;
            }
            return result;
        }

        set { PerformActions(delegate(IDataValidation validation, object val) { validation.ErrorTitle = val as string; }, value); }
    }

    string IDataValidation.ErrorMessage
    {
        get
        {
            string result = m_range.Cells[0].DataValidation.ErrorMessage;

            foreach (IXLSRange range in m_range.Cells)
            {
                if (range.DataValidation.ErrorMessage != result)
                    return null;
            }
            return result;
        }

        set { PerformActions(delegate(IDataValidation validation, object val) { validation.ErrorMessage = val as string; }, value); }
    }

    string IDataValidation.Formula1
    {
        get
        {
            // Unlike the other getters, this one walks rows Row..LastRow and columns
            // Column..LastColumn by index from the top-left cell; for rows 3..4 and columns 2..3
            // it checks (3,2), (3,3), (4,2), (4,3) in that order.
            string result = m_range[m_range.Row, m_range.Column].DataValidation.Formula1;

            for (int i = m_range.Row; i <= m_range.LastRow; i++)
                for (int j = m_range.Column; j <= m_range.LastColumn; j++)
                {
                    if (m_range[i, j].DataValidation.Formula1 != result)
                    {
                        return null;
                    }
                }

            return result;
        }
        set
        {
            XlsWorkbook workbook = (XlsWorkbook)m_range.Worksheet.Workbook;
            FormulaUtil formula = workbook.FormulaUtil;
            // Only text starting with '=' goes through UtilityMethods.AddEqualSign; other text,
            // including null or empty text, reaches ConvertFormula unchanged.
            if (value != null && value.Length > 0 && value[0] == '=')
            {
                value = UtilityMethods.AddEqualSign(value);
            }
            // ConvertFormula takes the text by ref and may rewrite it; the tokens then go through
            // ParseExpressionString with the range's Row and Column, so the parse happens once for
            // that position rather than once per cell.
            Ptg[] ptg = XlsValidation.ConvertFormula(ref value, null, (XlsWorksheet)m_range.Worksheet, 0, 0);
            ptg = formula.ParseExpressionString(ptg, m_range.Row, m_range.Column, workbook);
            // The same token array reference is handed to every cell through the private
            // SetFormula1Direct overload and IFormulaHost.
            PerformActions(SetFormula1Direct, ptg);
        }
    }
    
    DateTime IDataValidation.DateTime1
    {
        get
        {

            DateTime result = m_range.Cells[0].DataValidation.DateTime1;

            foreach (IXLSRange range in m_range.Cells)
            {
                if (range.DataValidation.DateTime1 != result)
                    return DateTime.MinValue; ;
            }
            return result;

        }
        set { PerformActions(delegate(IDataValidation validation, object val) { validation.DateTime1 = (DateTime)val; }, value); }
    }

    string IDataValidation.Formula2
    {
        get
        {
            string result = m_range.Cells[0].DataValidation.Formula2;

            foreach (IXLSRange range in m_range.Cells)
            {
                if (range.DataValidation.Formula2 != result)
                    return null;
            }
            return result;
        }
        set 
        {
            XlsWorkbook workbook = (XlsWorkbook)m_range.Worksheet.Workbook;
            FormulaUtil formula = workbook.FormulaUtil;
            if (value != null && value.Length > 0 && value[0] == '=')
            {
                value = UtilityMethods.AddEqualSign(value);
            }
            // Same conversion as Formula1, but the tokens are stored on each cell through
            // SetAltTokens.
            Ptg[] ptg = XlsValidation.ConvertFormula(ref value, null, (XlsWorksheet)m_range.Worksheet, 0, 0);
            ptg = formula.ParseExpressionString(ptg, m_range.Row, m_range.Column, workbook);
            PerformActions(SetAltTokens, ptg);
        }
    }

    DateTime IDataValidation.DateTime2
    {
        get
        {

            DateTime result = m_range.Cells[0].DataValidation.DateTime2;

            foreach (IXLSRange range in m_range.Cells)
            {
                if (range.DataValidation.DateTime2 != result)
                    return DateTime.MinValue; ;
            }
            return result;

        }
        set
        {
            PerformActions(delegate(IDataValidation validation, object val) { validation.DateTime2 = (DateTime)val; }, value);
        }
    }

    CellDataType IDataValidation.AllowType
    {
        get
        {
            CellDataType result = m_range.Cells[0].DataValidation.AllowType;

            foreach (IXLSRange range in m_range.Cells)
            {
                // Mixed data types report CellDataType.Any.
                if (range.DataValidation.AllowType != result)
                    return CellDataType.Any;
            }
            return result;
        }

        set { PerformActions(delegate(IDataValidation validation, object val) { validation.AllowType = (CellDataType)val; }, value); }
    }

    ValidationComparisonOperator IDataValidation.CompareOperator
    {
        get
        {
            ValidationComparisonOperator result = m_range.Cells[0].DataValidation.CompareOperator;

            foreach (IXLSRange range in m_range.Cells)
            {
                // Mixed operators report Between, which looks the same as a range that uses
                // Between everywhere.
                if (range.DataValidation.CompareOperator != result)
                    return ValidationComparisonOperator.Between;
            }
            return result;
        }

        set { PerformActions(delegate(IDataValidation validation, object val) { validation.CompareOperator = (ValidationComparisonOperator)val; }, value); }
    }

    bool IDataValidation.IsListInFormula
    {
        get
        {
            bool result = m_range.Cells[0].DataValidation.IsListInFormula;

            foreach (IXLSRange range in m_range.Cells)
            {
                // For every boolean setting a mismatch returns false, so false means either false
                // everywhere or mixed; only true is conclusive.
                if (range.DataValidation.IsListInFormula != result)
                    return false;
            }
            return result;
        }

        set { PerformActions(delegate(IDataValidation validation, object val) { validation.IsListInFormula = (bool)val; }, value); }
    }

    bool IDataValidation.IgnoreBlank
    {
        get 
        {
            bool result = m_range.Cells[0].DataValidation.IgnoreBlank;
            foreach (IXLSRange range in m_range.Cells)
            {
                if (range.DataValidation.IgnoreBlank != result)
                    return false;
            }
            return result;
 
        }
        set { PerformActions(delegate(IDataValidation validation, object val) { validation.IgnoreBlank = (bool)val; }, value); }
    }

    bool IDataValidation.IsSuppressDropDownArrow
    {
        get 
        {
            bool result = m_range.Cells[0].DataValidation.IsSuppressDropDownArrow;

            foreach (IXLSRange range in m_range.Cells)
            {
                if (range.DataValidation.IsSuppressDropDownArrow != result)
                    return false;
            }
            return result;
        }
        set { PerformActions(delegate(IDataValidation validation, object val) { validation.IsSuppressDropDownArrow = (bool)val; }, value); }
    }

    bool IDataValidation.ShowInput
    {
        get 
        { 
            bool  result = m_range.Cells[0].DataValidation.ShowInput ;
            foreach (IXLSRange range in m_range.Cells)
            {
                if (range.DataValidation.ShowInput != result)
                    return false;
            }
            return result;

        }
        set { PerformActions(delegate(IDataValidation validation, object val) { validation.ShowInput = (bool)val; }, value); }
    }

    bool IDataValidation.ShowError
    {
        get 
        {
            bool result = m_range.Cells[0].DataValidation.ShowError;

            foreach (IXLSRange range in m_range.Cells)
            {
                if (range.DataValidation.ShowError != result)
                    return false;
            }
            return result;
 
        }
        set { PerformActions(delegate(IDataValidation validation, object val) { validation.ShowError = (bool)val; }, value); }
    }

    int IDataValidation.PromptBoxHPosition 
    {
        get
        {
            int result = m_range.Cells[0].DataValidation.PromptBoxHPosition;

            foreach (IXLSRange range in m_range.Cells)
            {
                // int.MinValue marks differing positions; the vertical position below follows the
                // same rule.
                if (range.DataValidation.PromptBoxHPosition != result)
                    return int.MinValue;
            }
            return result;
        
        }
        set { PerformActions(delegate(IDataValidation validation, object val) { validation.PromptBoxHPosition = (int)val; }, value);  }
    }
    
    int IDataValidation.PromptBoxVPosition
    {
        get
        {
           int result = m_range.Cells[0].DataValidation.PromptBoxVPosition;
            foreach (IXLSRange range in m_range.Cells)
            {
                if (range.DataValidation.PromptBoxVPosition != result)
                    return int.MinValue;
            }
            return result;

        }
        set
        {
            PerformActions(delegate(IDataValidation validation, object val) { validation.PromptBoxVPosition = (int)val; }, value);
        }
    }

    bool IDataValidation.IsInputVisible
    {
        get
        {
            bool result = m_range.Cells[0].DataValidation.IsInputVisible;

            foreach (IXLSRange range in m_range.Cells)
            {
                if (range.DataValidation.IsInputVisible != result)
                    return false;
            }
            return result;
        }
      set { PerformActions(delegate(IDataValidation validation, object val) { validation.IsInputVisible = (bool)val; }, value); }
    }

  bool IDataValidation.IsInputPositionFixed 
    {
        get 
        {
            bool result = m_range.Cells[0].DataValidation.IsInputPositionFixed;

            foreach (IXLSRange range in m_range.Cells)
            {
                if (range.DataValidation.IsInputPositionFixed != result)
                    return false;
            }
            return result;
 
        }
        set { PerformActions(delegate(IDataValidation validation, object val) { validation.IsInputPositionFixed = (bool)val; }, value); }
    }
    
    AlertStyleType IDataValidation.AlertStyle
    {
        get
        {
            AlertStyleType result = m_range.Cells[0].DataValidation.AlertStyle;

            foreach (IXLSRange range in m_range.Cells)
            {
                // Mixed styles report Stop.
                if (range.DataValidation.AlertStyle != result)
                    return AlertStyleType.Stop;
            }
            return result;
        }
        set { PerformActions(delegate(IDataValidation validation, object val) { validation.AlertStyle = (AlertStyleType)val; }, value); }
    }

    string[] IDataValidation.Values
    {
        get
        {
            // Returns the first cell's list only when it is non-null and the combined Formula1
            // equals that cell's Formula1. The combined Formula1 is null when cells differ, so
            // disagreeing formulas give null here unless the first cell's own Formula1 is null.
            // The lists themselves are not compared cell by cell.
            string[] result = m_range.Cells[0].DataValidation.Values;
            if (result != null)
                if (((IDataValidation)this).Formula1 == m_range.Cells[0].DataValidation.Formula1)
                {
                    return result;
                }
                else
                    return null;
            return null;
        }
        // The same array instance is assigned to each cell's validation.
        set { PerformActions(delegate(IDataValidation validation, object val) { validation.Values = (string[])val; }, value); }
    }

    IXLSRange IDataValidation.DataRange
    {
        get
        {
            // Same rule as Values, applied to the first cell's source range.
            IXLSRange result = m_range.Cells[0].DataValidation.DataRange;
            if (result != null)
                if  (((IDataValidation)this).Formula1 == m_range.Cells[0].DataValidation.Formula1)
                {
                    return result;
                }
                else
                    return null;
            return null;
        }
        set { PerformActions(delegate(IDataValidation validation, object val) { validation.DataRange = val as IXLSRange; }, value); }
    }

    #endregion
    #region IExcelApplication Members

    public CollectionOwner Application
    {
        // Uses as, so a wrapped range that is not an XlsRange throws NullReferenceException here
        // rather than InvalidCastException.
        get { return (m_range as XlsRange).Application; }
    }

    #endregion
    object IExcelApplication.Parent
    {
        // The parent is the wrapped range itself.
        get { return m_range; }
    }

    /// <summary>
    /// IFormulaHost entry for tokens that are already parsed; the method group resolves to the
    /// private two-parameter overload that matches ValidationSetter, so the call fans out to every
    /// cell instead of calling itself.
    /// </summary>
    public void SetFormula1Direct(Ptg[] value)
    {
        PerformActions(SetFormula1Direct, value);
    }

    /// <summary>
    /// Same fan-out as SetFormula1Direct, using the private SetAltTokens overload for each cell.
    /// </summary>
    public void SetAltTokens(Ptg[] value)
    {
        PerformActions(SetAltTokens,value);
    }

    #region CommonWrappedImp

    public override void BeginUpdate()
    {
        // The cache is filled only when BeginCallsCount is zero on entry, and that check comes
        // before base.BeginUpdate, so nested batches reuse the validations opened by the outermost
        // one.
        if (BeginCallsCount == 0)
            PerformActions(InitValidationRanges);
        base.BeginUpdate();
    }

    public override void EndUpdate()
    {
        // The base call runs first so that BeginCallsCount reflects this call; the per-cell
        // EndUpdate calls and the clearing happen only when it reaches zero, closing each
        // validation in the order it was opened.
        base.EndUpdate();

        if (BeginCallsCount == 0)
        {
            foreach(IDataValidation range in m_ranges)
                range.EndUpdate();

            m_ranges.Clear();
        }
    }

    #endregion

    #region Private methods

    private void PerformActions(CellAction execute)
    {
        // Each rectangle is visited in the order GetRectangles returns them, and a cell that lies
        // in two rectangles is visited once for each.
        Rectangle[] rects = ((ICombinedRange)m_range).GetRectangles();
        for (int i = 0, count = rects.Length; i < count; i++)
        {
            Rectangle rect = rects[i];
            PerformActions(rect, execute);
        }
    }

    private void PerformActions(Rectangle rect, CellAction execute)
    {
        // Rectangle edges are shifted by one and both loops include Bottom and Right; since Bottom
        // is Top plus Height, a rectangle with Top 0 and Height 2 yields rows 1 through 3.
        int firstRow = rect.Top + 1, lastRow = rect.Bottom + 1;
        int firstColumn = rect.Left + 1, lastColumn = rect.Right + 1;
        // Wide rectangles are walked row by row, and tall or square ones column by column; with
        // Width 4 and Height 1 the cells come row by row. The choice only changes the order of
        // execute calls, and so the order of m_ranges.
        if (rect.Height < rect.Width)
        {
            for (int row = firstRow; row <= lastRow; row++)
            {
                for (int column = firstColumn; column <= lastColumn; column++)
                {
                    execute(row, column);
                }
            }
            return;
        }
        for (int column = firstColumn; column <= lastColumn; column++)
        {
            for (int row = firstRow; row <= lastRow; row++)
            {
                execute(row, column);
            }
        }
    }

    private void InitValidationRanges(int row, int column)
    {
       
        // Looks the cell up on the worksheet by absolute row and column, opens an update on its
        // validation, and keeps it so that EndUpdate can close it later.
        IDataValidation val = m_range.Worksheet[row, column].DataValidation;
        val.BeginUpdate();
        m_ranges.Add(val);
    }

    /// <summary>
    /// Adapts a cell's validation to IFormulaHost; the cast throws if the validation does not
    /// implement it, and a value that is not a Ptg array arrives as null.
    /// </summary>
    void SetFormula1Direct(IDataValidation validation, object value)
    {
        ((IFormulaHost)validation).SetFormula1Direct(value as Ptg[]);
    }

    void SetAltTokens(IDataValidation validation, object value)
    {
        ((IFormulaHost)validation).SetAltTokens(value as Ptg[]);
    }

    private void PerformActions(ValidationSetter execute, object value)
    {
        // BeginUpdate fills m_ranges on the outermost call, so the loop has cells to visit, and
        // EndUpdate then closes them. If a setter throws, EndUpdate is skipped and the cells stay
        // open.
        BeginUpdate();
        foreach(IDataValidation range in m_ranges)
        {
            execute(range, value);
        }
        EndUpdate();
    }

    #endregion

    #region ValueSetting

    /// <summary>
    /// Setter applied to one cell's validation with the boxed new value.
    /// </summary>
    private delegate void ValidationSetter(IDataValidation validation, object value);

    #endregion

    /// <summary>
    /// Action run for each worksheet cell, by absolute row and column, during the rectangle walk.
    /// </summary>
    private delegate void CellAction(int row, int column);
}
