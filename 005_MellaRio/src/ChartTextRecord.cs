/*
 * Holds the state of one chart text element: rotation, horizontal and vertical alignment, literal
 * or formula-backed text, per-position font runs, a format record and layout flags. Text is kept
 * either as a literal in formattedText or as formula bytes in Data; while Data is set, GetText
 * rebuilds the text from those bytes through ByteSink2 on every call, so the formula wins over any
 * cached literal. SetText stores a literal and drops Data and runs, while LoadData parses a string
 * into formula bytes and caches its text. CopyFrom duplicates another record, rebuilding its runs
 * for this book and re-targeting its formula bytes to this record's sheet.
 */
using System.Collections;
using System.Drawing;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Drawing;

internal class ChartTextRecord : BaseRecord3
{
    /// <summary>
    /// Set only by the constructor that takes a sink; it stays null for records built from a
    /// context alone.
    /// </summary>
    internal IRecordSink Parent;

    private int rotation;

    private FillStyle horizontalAlignment = FillStyle.Center;

    private FillStyle verticalAlignment = FillStyle.Center;

    /// <summary>
    /// CellRange2 entries in the order they were created; null means no runs, and FindOrCreateRun
    /// creates the list on first use.
    /// </summary>
    private ArrayList runs;

    /// <summary>
    /// Cached display text; GetText overwrites it whenever Data is present.
    /// </summary>
    internal string formattedText;

    /// <summary>
    /// Set by SetHasText(true) when no text exists, and cleared by SetText and AssignText.
    /// </summary>
    private bool isDefault;

    /// <summary>
    /// When true, HasText reports false no matter what text is stored; a null text sets it.
    /// </summary>
    private bool isOverridden;

    private TextFormatRecord format;

    internal byte[] Data;

    private bool locked;

    private bool autoFit = true;

    /// <summary>
    /// In this class only SetLocked raises this flag.
    /// </summary>
    internal bool IsModified;

    internal ChartTextRecord(WorkbookContext2 context)
        : base(context)
    {
        base.SetKind(NodeKind.Standalone);
    }

    internal ChartTextRecord(IRecordSink parent)
        : base(parent.GetContext())
    {
        Parent = parent;
        base.SetKind(NodeKind.Linked);
    }


    public  FillStyle GetHorizontalAlignment()
    {
        return horizontalAlignment;
    }


    public  void SetHorizontalAlignment(FillStyle value)
    {
        // Values outside the five listed are ignored without error, so passing Top leaves the
        // previous horizontal alignment in place.
        switch (value)
        {
            case FillStyle.Center:
            case FillStyle.Justify:
            case FillStyle.Distributed:
            case FillStyle.Left:
            case FillStyle.Right:
                horizontalAlignment = value;
                break;
        }
    }


    public  FillStyle GetVerticalAlignment()
    {
        return verticalAlignment;
    }


    public  void SetVerticalAlignment(FillStyle value)
    {
        // As with the horizontal setter, Left and Right and any other unlisted value are silently
        // ignored.
        switch (value)
        {
            case FillStyle.Top:
            case FillStyle.Center:
            case FillStyle.Justify:
            case FillStyle.Distributed:
            case FillStyle.Bottom:
                verticalAlignment = value;
                break;
        }
    }

    public   int ReadRotation()
    {
        return rotation;
    }

    
    public   void ApplyRotation(int value)
    {
        // Accepts -90 through 90 inclusive plus the single value 255; for example 91 or -91
        // throws, while 255 is stored.
        if ((value > 90 || value < -90) && value != 255)
        {
            throw new System.ArgumentException(RecordTableEnumerator.Decrypt("B璑෴僗憙ᙛᩝᩮᡠ", 8));
        }
        rotation = value;
    }

    
    public   int GetRotation()
    {
        return rotation;
    }

    
    /// <summary>
    /// Routes through ApplyRotation so both setters share the same range check.
    /// </summary>
    public   void SetRotation(int value)
    {
        ApplyRotation(value);
    }


    internal  ArrayList GetRuns()
    {
        return runs;
    }

    
    internal  void SetRuns(ArrayList value)
    {
        runs = value;
    }

    public   void ClearRuns()
    {
        runs = null;
    }

    
    /// <summary>
    /// Runs are matched only when both position and font index agree; (5, 2) returns an existing
    /// run, but (5, 3) appends a new one, so the list stays in creation order rather than sorted by
    /// position.
    /// </summary>
    public   CellRange2 FindOrCreateRun(int position, int fontIndex)
    {
        CellRange2 run = default(CellRange2);
        if (runs == null)
        {
            runs = new System.Collections.ArrayList();
        }
        for (int i = 0; i < runs.Count; i = checked(i + 1))
        {
            run = (CellRange2)runs[i];
            if (run.GetPosition() == position && run.GetFontIndex() == fontIndex)
            {
                return run;
            }
        }
        run = new CellRange2(position, fontIndex, GetContext().GetBook(), true);
        runs.Add(run);
        return run;
    }


    /// <summary>
    /// With Data present, the text is re-derived from the formula on each call and also written
    /// back into formattedText.
    /// </summary>
    public  string GetText()
    {
        if (Data != null)
        {
            WorkbookContext2 context = GetContext();
            IRecordList formula = ByteSink2.Create(context.GetBook(), context.GetSheet());
            formula.FormulaBytes(Data);
            formattedText = formula.ToText();
        }
        return formattedText;
    }

 
    /// <summary>
    /// A string of 256 characters throws before any field changes; null is allowed and marks the
    /// text as overridden.
    /// </summary>
    public   void SetText(string value)
    {
        if (value != null)
        {
            if (value.Length > 255)
            {
                throw new FormulaException(ErrorCode2.InvalidArgument, RecordTableEnumerator.Decrypt("昱歳ख攵ዷክᕹᑻᑽᕿख攵ᵁ᥃", 14));
            }
            isOverridden = false;
        }
        else
        {
            isOverridden = true;
        }
        isDefault = false;
        // Clearing runs and Data makes GetText return the new literal instead of formula-derived
        // text.
        runs = null;
        Data = null;
        formattedText = value;
    }

    
    /// <summary>
    /// Unlike SetText this skips the length check, keeps runs and Data, and never clears
    /// isOverridden, so with Data set GetText still returns the formula's text.
    /// </summary>
    internal  void AssignText(string value)
    {
        if (value == null)
        {
            isOverridden = true;
        }
        isDefault = false;
        formattedText = value;
    }

    public   bool HasText()
    {
        if (isOverridden)
        {
            return false;
        }
        string text = GetText();
        if (text != null && text != "")
        {
            return true;
        }
        return false;
    }

    
    /// <summary>
    /// True clears the override and marks the record default when no text exists; false behaves as
    /// SetText(null), which sets the override and drops Data and runs.
    /// </summary>
    public   void SetHasText(bool value)
    {
        if (value)
        {
            isOverridden = false;
            string text = GetText();
            if (!(text != null && text != ""))
            {
                isDefault = true;
            }
        }
        else
        {
            SetText((string)null);
        }
    }

    
    /// <summary>
    /// Starts from a copy of the workbook default font, then Reset. A title becomes bold if the
    /// default font has no Bold flag. If that font has an explicit size, the title takes 1.2 times
    /// it, so 10 becomes 12; otherwise the title uses 18, and chart styles 41 to 48 also get white
    /// text.
    /// </summary>
    internal static void ApplyStyle(WorkbookContext2 context, CellFormat9 target, bool isTitle)
    {
        CellFormat9 defaultFont = context.GetStyles().GetDefaultFont();
        target.CopyFrom(defaultFont);
        target.Reset();
        if (isTitle)
        {
            if (!context.GetStyles().GetDefaultFont().HasFlag(RecordFlag.Bold))
            {
                target.SetBold(true);
            }
            if (context.GetStyles().GetDefaultFont().HasFlag(RecordFlag.FontSize))
            {
                target.SetFontSize(context.GetStyles().GetDefaultFont().GetFontSize() * 1.2);
                // Returning here means a title that inherits a sized default font never gets the
                // white colour of styles 41 to 48.
                return;
            }
            int chartStyle = context.GetChartStyle();
            if (chartStyle == -1 || chartStyle == 2)
            {
                target.SetFontSize(18.0);
                return;
            }
            switch (chartStyle)
            {
                case 41:
                case 42:
                case 43:
                case 44:
                case 45:
                case 46:
                case 47:
                case 48:
                    target.SetFontSize(18.0);
                    target.FontColor.SetColor(ColorChannel.Rgb, Color.White.ToArgb());
                    return;
                default:
                    target.SetFontSize(18.0);
                    return;
            }
        }
        // Non-title text uses the same bold rule, copies the size only when the default font flags
        // one, and turns white for chart styles 41 to 48.
        if (!context.GetStyles().GetDefaultFont().HasFlag(RecordFlag.Bold))
        {
            target.SetBold(true);
        }
        if (context.GetStyles().GetDefaultFont().HasFlag(RecordFlag.FontSize))
        {
            target.SetFontSize(context.GetStyles().GetDefaultFont().GetFontSize());
        }
        switch (context.GetChartStyle())
        {
            case 41:
            case 42:
            case 43:
            case 44:
            case 45:
            case 46:
            case 47:
            case 48:
                target.FontColor.SetColor(ColorChannel.Rgb, Color.White.ToArgb());
                break;
        }
    }

    
    internal  bool GetIsDefault()
    {
        return isDefault;
    }

    
    internal  void SetIsDefault(bool value)
    {
        isDefault = value;
    }

    internal  bool GetIsOverridden()
    {
        return isOverridden;
    }

    
    internal  void SetIsOverridden(bool value)
    {
        isOverridden = value;
    }

    
    public   override int GetWidth()
    {
        return GetStoredWidth();
    }

    
    /// <summary>
    /// An explicit width switches off both auto-size and auto-width, and SetHeight below does the
    /// same for height.
    /// </summary>
    public   override void SetWidth(int value)
    {
        SetStoredWidth(value);
        SetWidthChanged(true);
        SetAutoSize(false);
        SetAutoWidth(false);
    }


    public   override int GetHeight()
    {
        return GetStoredHeight();
    }


    public   override void SetHeight(int value)
    {
        SetStoredHeight(value);
        SetHeightChanged(true);
        SetAutoSize(false);
        SetAutoHeight(false);
    }


    public  TextFormatRecord GetFormat()
    {
        return format;
    }


    public  void SetFormat(TextFormatRecord value)
    {
        format = value;
    }

    /// <summary>
    /// Copies the base record first, then this class's fields. When the source has no runs, or an
    /// empty list, this record's runs are left as they were.
    /// </summary>
    internal void CopyFrom(ChartTextRecord source, CopyContext context)
    {
        this.CopyFrom((BaseRecord3)source);
        SetIsOverridden(source.GetIsOverridden());
        rotation = source.rotation;
        horizontalAlignment = source.horizontalAlignment;
        verticalAlignment = source.verticalAlignment;
        format = source.format;
        formattedText = source.formattedText;
        source.ExportText();
        if (source.GetRuns() != null)
        {
            if (source.GetRuns().Count > 0)
            {
                runs = new System.Collections.ArrayList();
                int num = 0;
                int num2 = checked(source.runs.Count - 1);
                for (int i = num; i <= num2; i = checked(i + 1))
                {
                    CellRange2 run = (CellRange2)source.runs[i];
                    // Each run is recreated against this record's book and then has its font
                    // copied, so the copy's runs are new CellRange2 objects.
                    CellRange2 copy = new CellRange2(run.GetPosition(), run.GetFontIndex(), GetContext().GetBook(), true);
                    copy.GetFont().CopyFrom(run.GetFont());
                    runs.Add(copy);
                }
            }
        }
        // The bytes are parsed in the source sheet's context and copied into the target sheet with
        // the source sheet index and copy context, so references are rebuilt for the target.
        if (source.Data != null)
        {
            SheetContext3 sourceSheet = source.GetContext().GetSheet();
            SheetContext3 targetSheet = GetContext().GetSheet();
            IRecordList sourceFormula = ByteSink2.Create(sourceSheet.GetBook(), sourceSheet);
            sourceFormula.FormulaBytes(source.Data);
            IRecordList targetFormula = ByteSink2.Create(targetSheet.GetBook(), targetSheet);
            targetFormula.CopyFrom(sourceFormula, sourceSheet.GetIndex(), context);
            Data = targetFormula.ToBytes();
        }
        isDefault = source.isDefault;
        autoFit = source.autoFit;
    }

    
    /// <summary>
    /// True while the owner is loading; once loading ends, false only if the chart is in the Loaded
    /// state.
    /// </summary>
    internal  bool NeedsRefresh()
    {
        if (GetOwner().IsLoading())
        {
            return true;
        }
        if (GetChart().GetState() == ChartState.Loaded)
        {
            return false;
        }
        return true;
    }


    /// <summary>
    /// Gives the formula as text with a cell-reference result kind, or null when no formula bytes
    /// are stored.
    /// </summary>
    public  string ExportText()
    {
        if (Data != null)
        {
            WorkbookContext2 context = GetContext();
            IRecordList formula = ByteSink2.Create(context.GetBook(), context.GetSheet());
            formula.FormulaBytes(Data);
            formula.ResultKind(ResultKind.CellRef);
            return formula.ToFormula();
        }
        return null;
    }

    
    /// <summary>
    /// If parsing yields no bytes, Data becomes null and the raw string is kept as the text, so
    /// GetText then returns that string.
    /// </summary>
    public  void LoadData(string value)
    {
        WorkbookContext2 context = GetContext();
        IRecordList formula = ByteSink2.Create(context.GetBook(), context.GetSheet(), value);
        Data = formula.ToBytes();
        if (formula.ToBytes() != null)
        {
            formattedText = formula.ToText();
        }
        else
        {
            formattedText = value;
        }
    }


    internal  bool GetLocked()
    {
        return locked;
    }

    
    /// <summary>
    /// Changing the lock flag marks the record modified; SetAutoFit does not.
    /// </summary>
    internal  void SetLocked(bool value)
    {
        locked = value;
        IsModified = true;
    }


    internal  bool GetAutoFit()
    {
        return autoFit;
    }

    
    internal  void SetAutoFit(bool value)
    {
        autoFit = value;
    }
}
