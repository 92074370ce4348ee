/*
 * Declares the contracts that let types in the program work with one another by signature alone.
 * An indexed collection hands out disposable document readers, which report cell ranges, flags,
 * sizes and border writers. Formula-tree nodes link to a parent and a next node and are
 * transformed against a ParseContext2. Character readers scan a char array from a given position,
 * and drawing surfaces and text measurers wrap System.Drawing types.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using MellaRio;
using MellaRio.Core;

internal interface IPartSource
{
    TextAlignment2 GetAlignment();
}

internal partial interface IStreamSource
{
    Stream GetStream();
}

/// <summary>
/// Extends IDisposable, so every implementation has a Dispose method and can sit in a using block.
/// IIndexedCollection's indexer returns this type.
/// </summary>
internal interface IDocumentReader : IDisposable
{
    int GetIndex();
    CellRecord15 GetRecord();
    IRowSink GetRowSink();
    BorderWriter GetBorderWriter();
    FillWriter GetFillWriter();
    BorderBase GetBorder();
    string GetName();
    INumericArray GetValues();
    bool IsEmpty();
    ReaderState GetState();
    TokenKind GetTokenKind();
    ZoomMode2 GetZoomMode();
    bool IsHidden();
    int GetRowCount();
    int GetColumnCount();
    void SetIndex(int value);
    bool IsProtected();
    BorderWriter GetLeftBorderWriter();
    BorderWriter GetRightBorderWriter();
    bool IsGrouped();
    bool IsSelected();
    BorderWriter GetTopBorderWriter();
    IGridCell GetFirstCell();
    IGridCell GetLastCell();
    int GetFirstRow();
    /// <summary>
    /// First and last row have setters, but first and last column do not, so only the row span can
    /// be changed through this interface.
    /// </summary>
    void SetFirstRow(int value);
    int GetLastRow();
    int GetFirstColumn();
    bool IsVisible();
    BorderWriter GetBottomBorderWriter();
    void SetVisible(bool value);
    FlagResult GetFlags();
    int GetLastColumn();
    void SetLastRow(int value);
    bool IsLocked();
    void SetLocked(bool value);
    float GetWidth();
    ChannelResult GetChannel();
    double GetHeight();
    bool IsModified();
    void SetModified(bool value);
}

internal interface IPartHolder
{
    RenderContext2 GetContext();
}

internal interface IBoundsSource
{
    Rectangle GetBounds();
}

internal interface IDrawingSurface
{
    /// <summary>
    /// Shadow, combined effect and gradient each come as a Color overload and a Brush overload that
    /// otherwise take the same arguments.
    /// </summary>
    void SetShadow(Color color, Color backColor, int size);
    void SetShadow(Brush brush, Color backColor, int size);
    void SetCombinedEffect(Color color, Color backColor, int size);
    void SetCombinedEffect(Brush brush, Color backColor, int size);
    void SetGradient(Color color, Color startColor, Color endColor, int angle, int size);
    void SetGradient(Brush brush, Color startColor, Color endColor, int angle, int size);
    void SetTexture(Bitmap bitmap);
    void SetGlow(Color color, int size, int distance);
    void ClearEffects();
    void SetGlow(Color color, int size, Point offset);
    bool DrawText(RenderContext2 context, FontFamily family, FontStyle style, int size, string text, Point origin, StringFormat format);
    bool DrawText(RenderContext2 context, FontFamily family, FontStyle style, int size, string text, Rectangle bounds, StringFormat format);
    /// <summary>
    /// These overloads pass width and height by ref, so callers must assign both before the call,
    /// and any values the implementation writes come back through them.
    /// </summary>
    bool DrawText(RenderContext2 context, FontFamily family, FontStyle style, int size, string text, Point origin, StringFormat format, ref float width, ref float height);
    bool DrawText(RenderContext2 context, FontFamily family, FontStyle style, int size, string text, Rectangle bounds, StringFormat format, ref float width, ref float height);
}

internal interface ICharReader
{
    /// <summary>
    /// Every reader takes the char array and a start position and returns an int. Identifier and
    /// number readers add overloads with a strict flag or a StringBuilder.
    /// </summary>
    int ReadIdentifier(char[] chars, int position);
    int ReadNumber(char[] chars, int position);
    int ReadIdentifier(char[] chars, int position, bool strict);
    int ReadNumber(char[] chars, int position, bool strict);
    int ReadString(char[] chars, int position);
    int ReadOperator(char[] chars, int position);
    int ReadWhitespace(char[] chars, int position);
    int ReadReference(char[] chars, int position);
    int ReadSheetName(char[] chars, int position);
    int ReadFunctionName(char[] chars, int position);
    int ReadBoolean(char[] chars, int position);
    int ReadError(char[] chars, int position);
    int ReadArray(char[] chars, int position);
    int ReadRowReference(char[] chars, int position);
    int ReadColumnReference(char[] chars, int position);
    int ReadAreaReference(char[] chars, int position);
    int ReadParenthesis(char[] chars, int position);
    int ReadSeparator(char[] chars, int position);
    int ReadIdentifier(char[] chars, int position, StringBuilder result);
    int ReadNumber(char[] chars, int position, StringBuilder result);
    int ReadName(char[] chars, int position);
}

/// <summary>
/// GetParent and GetNext link nodes into a tree whose children form a chain. Resolve, Expand and
/// Offset each return a node rather than changing the receiver in place.
/// </summary>
internal interface IWorkbookNode
{
    IWorkbookNode GetParent();
    byte GetCode();
    TokenKind3 GetTokenKind();
    object GetValue();
    IWorkbookNode GetNext();
    void AppendText(StringBuilder builder, ParseContext2 context);
    IWorkbookNode Resolve(ParseContext2 context);
    IWorkbookNode Expand(ParseContext2 context);
    RangeBase GetRange(ParseContext2 context, TextAlignment2 alignment);
    ElementOptions GetOptions();
    void SetOptions(ElementOptions options);
    bool References(Cell4 cell);
    bool IsVolatile();
    Cell4 GetCell();
    IWorkbookNode Offset(int rowOffset, int columnOffset, ParseContext2 context);
    bool Contains(int row, int column);
}

internal partial interface ITextMeasurer
{
    GraphicsUnit GetPageUnit();
    void SetPageUnit(GraphicsUnit unit);
    Matrix Transform();
    void SetTransform(Matrix matrix);
    Region[] MeasureCharacterRanges(string text, Font font, RectangleF layoutRect, StringFormat format);
    SizeF MeasureString(string text, Font font, SizeF layoutArea);
    SizeF MeasureString(string text, Font font, int width);
    SizeF MeasureString(string text, Font font, PointF origin, StringFormat format);
    SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat format);
    SizeF MeasureString(string text, Font font, int width, StringFormat format);
    /// <summary>
    /// This overload reports charactersFitted and linesFilled through out parameters, which every
    /// implementation must assign.
    /// </summary>
    SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat format, out int charactersFitted, out int linesFilled);
    void ReleaseResources();
}

internal partial interface IFillFormat
{
    /// <summary>
    /// Each colour side can be set as a Color or an ExcelColors value, while its OColor object is
    /// read-only.
    /// </summary>
    OColor ForeGroundColorObject
    {
        get;
    }
    Color ForeGroundColor
    {
        get;
        set;
    }
    ExcelColors ForeGroundKnownColor
    {
        get;
        set;
    }
    Color BackGroundColor
    {
        get;
        set;
    }
    ExcelColors BackGroundKnownColor
    {
        get;
        set;
    }
    OColor BackGroundColorObject
    {
        get;
    }
    ExcelPatternType Pattern
    {
        get;
        set;
    }
    bool IsAutomaticFormat
    {
        get;
        set;
    }
    IShapeFill Fill
    {
        get;
    }
    bool Visible
    {
        get;
        set;
    }
}

internal partial interface IIndexedCollection
{
    ItemList4 GetItems();
    ItemList4 GetPendingItems();
    int Count
    {
        get;
    }
    IDocumentReader this[int index]
    {
        get;
    }
    void RemoveAt(int index);
}

internal interface IExpressionEvaluator
{
    /// <summary>
    /// The arguments and results are untyped ArrayLists, so their elements come back as object and
    /// need casting.
    /// </summary>
    object Evaluate(string expression, ArrayList arguments, ArrayList results);
}
