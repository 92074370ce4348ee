/*
 * Small holders for options, each field read and written only through its own getter and setter,
 * with no validation. In CellStyle2, several pairs act as aliases for one field. DisplayDefaults
 * and FilterState keep plain flags. SearchOptions carries the two switches that
 * CellEditor.ReplaceText reads.
 */
using System;

partial class CellStyle2
{
    private bool regex;
    private TextAlignment3 matchType;
    private CellArea2 repOption;
    private bool emptyRep;
    private BorderStyle5 formulaTrans;
    private bool letValueShow;

    /// <summary>
    /// GetHidden and IsHidden both read regex, and SetHidden and SetIsHidden both write it, so
    /// either pair can be used interchangeably.
    /// </summary>
    public bool GetHidden()
    {
        return regex;
    }
    public void SetHidden(bool value)
    {
        regex = value;
    }
    public bool IsHidden()
    {
        return regex;
    }
    public void SetIsHidden(bool value)
    {
        regex = value;
    }
    public TextAlignment3 GetAlignment()
    {
        return matchType;
    }
    public void SetAlignment(TextAlignment3 value)
    {
        matchType = value;
    }
    public CellArea2 GetPattern()
    {
        return repOption;
    }
    /// <summary>
    /// Setting a pattern also raises emptyRep; only SetPatternSetInternal can lower it again.
    /// </summary>
    public void SetPattern(CellArea2 value)
    {
        repOption = value;
        emptyRep = true;
    }
    public bool IsPatternSet()
    {
        return emptyRep;
    }
    internal bool IsPatternSetInternal()
    {
        return emptyRep;
    }
    internal void SetPatternSetInternal(bool value)
    {
        emptyRep = value;
    }
    public bool IsResizable()
    {
        return colresize;
    }
    public void SetResizable(bool value)
    {
        colresize = value;
    }
    public bool IsMovable()
    {
        return rowcolresize;
    }
    public void SetMovable(bool value)
    {
        rowcolresize = value;
    }
    public BorderStyle5 GetBorderStyle()
    {
        return formulaTrans;
    }
    public void SetBorderStyle(BorderStyle5 value)
    {
        formulaTrans = value;
    }
    public bool IsPrintable()
    {
        return letValueShow;
    }
    public void SetPrintable(bool value)
    {
        letValueShow = value;
    }

    /// <summary>
    /// Both start true, so IsResizable and IsMovable report true until set otherwise.
    /// </summary>
    private bool colresize = true;
    private bool rowcolresize = true;
}

class DisplayDefaults
{
    internal bool Enabled = true;
    internal bool Visible = true;
    /// <summary>
    /// Index starts at -1, while Enabled and Visible start true.
    /// </summary>
    internal int Index = -1;

    internal DisplayDefaults()
    {
    }
}

class FilterState
{
    private FilterMode2 moveType;
    private bool withValue;
    private bool copyTabContent;

    public FilterMode2 GetFilterMode()
    {
        return moveType;
    }
    public void SetFilterMode(FilterMode2 value)
    {
        moveType = value;
    }
    public bool IsActive()
    {
        return withValue;
    }
    public void SetActive(bool value)
    {
        withValue = value;
    }
    public bool IsDirty()
    {
        return copyTabContent;
    }
    public void SetDirty(bool value)
    {
        copyTabContent = value;
    }
}

/// <summary>
/// Both switches default to true, so a new instance asks ReplaceText for case-sensitive, whole-cell
/// matching.
/// </summary>
class SearchOptions
{
    private bool matchCase = true;
    private bool lookInFormula = true;
    public bool GetCaseSensitive()
    {
        return matchCase;
    }
    public void SetCaseSensitive(bool value)
    {
        matchCase = value;
    }
    public bool IsCaseSensitive()
    {
        return matchCase;
    }
    public void SetIsCaseSensitive(bool value)
    {
        matchCase = value;
    }
    /// <summary>
    /// IsWholeWord and SetWholeWord go through lookInFormula, the field that selects whole-cell
    /// replacement in CellEditor.ReplaceText.
    /// </summary>
    public bool IsWholeWord()
    {
        return lookInFormula;
    }
    public void SetWholeWord(bool value)
    {
        lookInFormula = value;
    }
}
