/*
 * Holds the formatting state of one cell or style on top of BlockContext: alignment, rotation,
 * text runs with their own fonts, the number format and a few display flags. The number format
 * lives either as plain cached text or as formula tokens. While tokens exist, reading the format
 * re-renders them through a CellRange6 parser and overwrites CachedText, so tokens take precedence
 * over the text. Setting a plain format drops both the tokens and the runs. CopyFrom rebuilds the
 * runs and rebases the tokens onto the target worksheet. HasNumberFormat reads the formatCleared
 * flag, and UseNumberFormat sets the useDefaultFormat flag.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
internal class CellInfo3:BlockContext
{
  #region Variables Declaration
  internal CellFormatSource Document;
  private int rotation;
  private ArrayList textRuns;
  /// <summary>
  /// Plain format text; when FormulaTokens is non-null, GetNumberFormat replaces this value with
  /// the text rendered from the tokens.
  /// </summary>
  internal string CachedText=default(string);
  private bool useDefaultFormat;
  private bool formatCleared;
  private ProtectionKind verticalText;
  internal byte[] FormulaTokens;
  private bool showNumberGroup;
  internal bool ShowNumberGroupSet;
  private LineStyle3 horizontalAlignment=LineStyle3.Default;
  private LineStyle3 verticalAlignment=LineStyle3.Default;
  /// <summary>
  /// Starts true, so zero values are shown until SetShowZeroValue(false) is called.
  /// </summary>
  private bool showZeroValue=true;
  #endregion
  #region Constructors
  /// <summary>
  /// A cell created from a context alone has a null Document, which makes GetLimits fall back to
  /// its defaults.
  /// </summary>
  internal CellInfo3(WorkbookContext2 context):base(context)
  { 
   SetMarkerType(MarkerType.Cell);
  }
  /// <summary>
  /// A style keeps its CellFormatSource so that GetLimits can read that source's protection mode.
  /// </summary>
  internal CellInfo3(CellFormatSource source):base(source.GetContext())
  { 
   Document=source;
   SetMarkerType(MarkerType.Style);
  }
  #endregion
  #region Properties
#pragma warning disable
  public LineStyle3 GetHorizontalAlignment()
  { 
   return horizontalAlignment;
  }
  
  /// <summary>
  /// Only Default, Center, Justify, Left and Right are stored; Top, Fill, Distributed, Stretch and
  /// any other value are silently ignored and the previous alignment stays.
  /// </summary>
  public void SetHorizontalAlignment(LineStyle3 value)
  { 
   switch(value)
   { 
    case LineStyle3.Default:
    case LineStyle3.Center:
    case LineStyle3.Justify:
    case LineStyle3.Left:
    case LineStyle3.Right:
     { 
      horizontalAlignment=value;
      break;
     } 
    case LineStyle3.Top:
    case LineStyle3.Fill:
    case LineStyle3.Distributed:
    case LineStyle3.Stretch:
     { 
      break;
     } 
   } 
  }
  
  public LineStyle3 GetVerticalAlignment()
  { 
   return verticalAlignment;
  }
  
  /// <summary>
  /// Top, Default, Center, Justify and Bottom are stored; Fill, Distributed, Stretch and any other
  /// value leave the current alignment unchanged.
  /// </summary>
  public void SetVerticalAlignment(LineStyle3 value)
  { 
   switch(value)
   { 
    case LineStyle3.Top:
    case LineStyle3.Default:
    case LineStyle3.Center:
    case LineStyle3.Justify:
     { 
      verticalAlignment=value;
      break;
     } 
    case LineStyle3.Fill:
    case LineStyle3.Distributed:
    case LineStyle3.Stretch:
     { 
      break;
     } 
    case LineStyle3.Bottom:
     { 
      verticalAlignment=value;
      break;
     } 
    default:
     { 
      break;
     } 
   } 
  }
  
  public int GetRotation()
  { 
   return rotation;
  }
  
  /// <summary>
  /// Accepts -90 through 90 inclusive plus the single value 255; for example, 91 throws and 255 is
  /// stored. Orientation shares this same field.
  /// </summary>
  public void SetRotation(int value)
  { 
   if((value<-90 || value>90) && value!=255)
   { 
    throw new ArgumentException("xlOutsideSupportedRange");
   } 
   rotation=value;
  }
  
  public int GetOrientation()
  { 
   return rotation;
  }
  
  public void SetOrientation(int value)
  { 
   SetRotation(value);
  }
  
  internal ArrayList GetTextRuns()
  { 
   return textRuns;
  }
  
  internal void SetTextRuns(ArrayList value)
  { 
   textRuns=value;
  }
  
  public void ClearTextRuns()
  { 
   textRuns=null;
  }
  
  /// <summary>
  /// Creates the list on first use, then looks for a run whose start and length both match. A
  /// second call with the same pair returns the same object. A different pair appends a new run
  /// even if it overlaps an existing one.
  /// </summary>
  public TextRun2 GetOrAddTextRun(int start,int length)
  { 
   TextRun2 run=default(TextRun2);
   if(textRuns==null)
   { 
    textRuns=new ArrayList();
   } 
   for(int index=0;index<textRuns.Count;index++)
   { 
    run=(TextRun2)textRuns[index];
    if(run.GetLength()==length && run.GetStart()==start)
    { 
     return run;
    } 
   } 
   run=new TextRun2(start,length,GetContext().GetWorkbook(),true);
   textRuns.Add((object)run);
   return run;
  }
  /// <summary>
  /// Gets or sets the custom format code of the number format.
  /// </summary>
  public string GetNumberFormat()
  { 
   // Tokens are re-parsed on every call, and the result overwrites CachedText, including any value
   // set earlier through SetCachedFormat.
   if(FormulaTokens!=null)
   { 
    WorkbookContext2 context=GetContext();
    CellRange6 range=CellRangeParser.Create(context.GetWorkbook(),context.GetWorksheet());
    range.SetTokens(FormulaTokens);
    CachedText=range.GetText();
   } 
   return CachedText;
  }
  /// <summary>
  /// Gets or sets the custom format code of the number format.
  /// </summary>
  public void SetNumberFormat(string value)
  { 
   // Text longer than 255 characters throws. Null is accepted and marks the format as cleared.
   if(value!=null && value.Length>255)
   { 
    throw new FormulaException(ErrorCode3.InvalidValue,Names.adyh);
   } 
   CachedText=value;
   useDefaultFormat=false;
   if(value!=null)
   { 
    formatCleared=false;
   } 
   else
   { 
    formatCleared=true;
   } 
   // A plain format replaces any text runs and formula tokens, so the next GetNumberFormat returns
   // the text unchanged.
   textRuns=null;
   FormulaTokens=null;
  }
  
  /// <summary>
  /// Unlike SetNumberFormat, this leaves formatCleared untouched for non-null text and keeps the
  /// runs and tokens, so existing tokens still override the value on the next read.
  /// </summary>
  internal void SetCachedFormat(string value)
  { 
   CachedText=value;
   useDefaultFormat=false;
   if(value==null)
   { 
    formatCleared=true;
   } 
  }
  
  /// <summary>
  /// Reports false when the format was cleared or resolves to null or empty text, even if tokens
  /// exist.
  /// </summary>
  public bool HasNumberFormat()
  { 
   if(formatCleared)
   { 
    return false;
   } 
   string format=GetNumberFormat();
   if(format==null || format=="")
   { 
    return false;
   } 
   return true;
  }
  
  /// <summary>
  /// False goes through SetNumberFormat(null), which clears the text, runs and tokens. True only
  /// lifts the cleared flag and sets useDefaultFormat when no format text resolves.
  /// </summary>
  public void UseNumberFormat(bool value)
  {
   if(!value)
   { 
    SetNumberFormat((string)null);
    return;
   } 
   formatCleared=false;
   string format=GetNumberFormat();
   if(format==null || format=="")
   { 
    useDefaultFormat=true;
   } 
  }
  
  /// <summary>
  /// Copies the workbook's default font into the given font, then calls Reset, and adds bold unless
  /// the default font carries BoldSet.
  /// </summary>
  internal static void ApplyDefaultFont(WorkbookContext2 context,FontInfo4 font,bool enlarged)
  { 
   FontInfo4 defaultFont=context.GetStyleDefaults().GetDefaultFont();
   font.CopyFrom(defaultFont);
   font.Reset();
   if(enlarged)
   { 
    if(!context.GetStyleDefaults().GetDefaultFont().HasFlag(CellFlag.BoldSet))
    { 
     font.SetBold(true);
    } 
    // When the default size is set explicitly, the enlarged size is 1.2 times that size, for
    // example 10 becomes 12. Otherwise the size is 18, and language ids 41 to 48 also switch the
    // fore color to white.
    if(context.GetStyleDefaults().GetDefaultFont().HasFlag(CellFlag.SizeSet))
    { 
     font.SetSize(context.GetStyleDefaults().GetDefaultFont().GetSize()*1.2);
     return;
    } 
    int languageId=context.GetLanguageId();
    if(languageId==-1 || languageId==2)
    { 
     font.SetSize(18d);
     return;
    } 
    switch(languageId)
    { 
     case 41:
     case 42:
     case 43:
     case 44:
     case 45:
     case 46:
     case 47:
     case 48:
      { 
       font.SetSize(18d);
       font.ForeColor.SetKind(BorderLineStyle.Rgb,Color.White.ToArgb());
       return;
      } 
    } 
    font.SetSize(18d);
    return;
   } 
   if(!context.GetStyleDefaults().GetDefaultFont().HasFlag(CellFlag.BoldSet))
   { 
    font.SetBold(true);
   } 
   // Without enlargement, the default size is copied only when the default font marks it as set;
   // language ids 41 to 48 still get a white fore color.
   if(context.GetStyleDefaults().GetDefaultFont().HasFlag(CellFlag.SizeSet))
   { 
    font.SetSize(context.GetStyleDefaults().GetDefaultFont().GetSize());
   } 
   switch(context.GetLanguageId())
   { 
    case 41:
    case 42:
    case 43:
    case 44:
    case 45:
    case 46:
    case 47:
    case 48:
     { 
      font.ForeColor.SetKind(BorderLineStyle.Rgb,Color.White.ToArgb());
      break;
     } 
   } 
  }
  
  internal bool GetUseDefaultFormat()
  { 
   return useDefaultFormat;
  }
  
  internal void SetUseDefaultFormat(bool value)
  { 
   useDefaultFormat=value;
  }
  
  internal bool GetFormatCleared()
  { 
   return formatCleared;
  }
  
  internal void SetFormatCleared(bool value)
  { 
   formatCleared=value;
  }
  #pragma warning restore
  #endregion
  #region Inherited Members
  public override int GetIndentLevel()
  { 
   return GetIndentValue();
  }
  
  /// <summary>
  /// Storing an indent marks it as explicitly set and stops both general and indent-specific
  /// inheritance; SetWrapText follows the same pattern.
  /// </summary>
  public override void SetIndentLevel(int value)
  { 
   SetIndentValue(value);
   SetIndentSet(true);
   SetInherited(false);
   SetIndentInherited(false);
  }
  
  public override int GetWrapText()
  { 
   return GetWrapValue();
  }
  
  public override void SetWrapText(int value)
  { 
   SetWrapValue(value);
   SetWrapSet(true);
   SetInherited(false);
   SetWrapInherited(false);
  }
  #endregion
  #region Intrenal Members
  #pragma warning disable
  /// <summary>
  /// Returns a pair of limits: 2000 and 80 when there is no Document, 2000 and 3500 for Standard,
  /// 100 and 1400 for Compact, and both zero for any other mode.
  /// </summary>
  private int[] GetLimits()
  {
   int[] limits=new int[2];
   if(Document==null)
   { 
    limits[0]=2000;
    limits[1]=80;
    return limits;
   } 
   switch(Document.GetProtectionMode())
   {
    case ProtectionMode.Standard:
     { 
      limits[0]=2000;
      limits[1]=3500;
      break;
     } 
    case ProtectionMode.Compact:
     { 
      limits[0]=100;
      limits[1]=1400;
      break;
     } 
   } 
   return limits;
  }
  #pragma warning restore
  public ProtectionKind GetVerticalText()
  { 
   return verticalText;
  }
  
  public void SetVerticalText(ProtectionKind value)
  { 
   verticalText=value;
  }
  #endregion
  #region Internal Methods
  /// <summary>
  /// Copies the base state, then this class's fields; each text run becomes a new TextRun2 bound to
  /// this workbook with a copied font, so later edits do not reach the source.
  /// </summary>
  internal void CopyFrom(CellInfo3 source,RenderState state)
  { 
   CopyBase(source);
   SetFormatCleared(source.GetFormatCleared());
   rotation=source.rotation;
   horizontalAlignment=source.horizontalAlignment;
   verticalAlignment=source.verticalAlignment;
   verticalText=source.verticalText;
   CachedText=source.CachedText;
   source.GetFormulaText();
   if(source.GetTextRuns()!=null && source.GetTextRuns().Count>0)
   { 
    textRuns=new ArrayList();
    for(int index=0;index<source.textRuns.Count;index++)
    { 
     TextRun2 sourceRun=(TextRun2)source.textRuns[index];
     TextRun2 run=new TextRun2(sourceRun.GetStart(),sourceRun.GetLength(),GetContext().GetWorkbook(),true);
     run.GetFont().CopyFrom(sourceRun.GetFont());
     textRuns.Add((object)run);
    } 
   } 
   // Tokens are parsed in the source sheet and then copied into a parser for the target sheet
   // using the source sheet's index and the render state, so the stored tokens belong to this
   // worksheet.
   if(source.FormulaTokens!=null)
   { 
    Worksheet2 sourceSheet=source.GetContext().GetWorksheet();
    Worksheet2 targetSheet=GetContext().GetWorksheet();
    CellRange6 sourceRange=CellRangeParser.Create(sourceSheet.GetWorkbook(),sourceSheet);
    sourceRange.SetTokens(source.FormulaTokens);
    CellRange6 targetRange=CellRangeParser.Create(targetSheet.GetWorkbook(),targetSheet);
    targetRange.CopyTokens(sourceRange,sourceSheet.GetIndex(),state);
    FormulaTokens=targetRange.GetTokens();
   } 
   useDefaultFormat=source.useDefaultFormat;
   showZeroValue=source.showZeroValue;
  }
  
  /// <summary>
  /// Disallows alignment only when the settings are disabled and the alignment kind is Vertical.
  /// </summary>
  internal bool IsAlignmentAllowed()
  { 
   if(!GetSettings().IsEnabled())
   { 
    if(GetAlignment().GetKind()==CellAlignment2.Vertical)
    {
     return false;
    }
   } 
   return true;
  }
  
  /// <summary>
  /// Returns null when there are no tokens; otherwise the tokens are rendered with Landscape
  /// orientation set on the parser.
  /// </summary>
  public string GetFormulaText()
  { 
   if (FormulaTokens == null)
   {
    return null;
   }
   WorkbookContext2 context=GetContext();
   CellRange6 range=CellRangeParser.Create(context.GetWorkbook(),context.GetWorksheet());
   range.SetTokens(FormulaTokens);
   range.SetOrientation(PrintOrientation.Landscape);
   return range.ToFormulaString();
  }
  
  /// <summary>
  /// The parser's tokens replace FormulaTokens even when they are null. In that case CachedText
  /// keeps the raw input; otherwise it gets the parser's text.
  /// </summary>
  public void SetFormulaText(string value)
  { 
   WorkbookContext2 context=GetContext();
   CellRange6 range=CellRangeParser.Create(context.GetWorkbook(),context.GetWorksheet(),value);
   FormulaTokens=range.GetTokens();
   if (range.GetTokens() != null)
   {
    CachedText = range.GetText();
   }
   else
   {
    CachedText = value;
   }
  }
  
  internal bool GetShowNumberGroup()
  { 
   return showNumberGroup;
  }
  
  /// <summary>
  /// Also raises ShowNumberGroupSet, so an explicit false can be told apart from the default.
  /// </summary>
  internal void SetShowNumberGroup(bool value)
  { 
   showNumberGroup=value;
   ShowNumberGroupSet=true;
  }
  
  internal bool GetShowZeroValue()
  { 
   return showZeroValue;
  }
  
  internal void SetShowZeroValue(bool value)
  { 
   showZeroValue=value;
  }
  #endregion
}
