/*
 * Holds a span given by start and end line and column, an optional CellAddress anchor and five
 * boolean flags packed into one byte. Normalize puts reversed endpoints in order and
 * CollapseToStart shrinks the span to its start point. Equality compares positions and anchor but
 * ignores the flags, and ToString prints the anchor parts and both endpoints.
 */
using System.Text;
internal class DocumentRange
{
/// <summary>
/// Four flags are stored inverted: a set bit means false, so with flags 0 IsVisible, IsExpanded,
/// IsSelectable and IsAnnotated all read true. Only MarkedFlag is stored directly, and each clear
/// mask is its flag's complement, e.g. 0x80 and 0x7f.
/// </summary>
private const byte VisibleFlag = 0x80;
private const byte VisibleClearMask = 0x7f;
private const byte ExpandedFlag = 0x40;
private const byte ExpandedClearMask = 0xbf;
private const byte SelectableFlag = 0x20;
private const byte SelectableClearMask = 0xdf;
private const byte AnnotatedFlag = 0x10;
private const byte AnnotatedClearMask = 0xef;
private const byte MarkedFlag = 0x08;
private const byte MarkedClearMask = 0xf7;
private CellAddress anchor;
private int startLine;
private int endLine;
/// <summary>
/// Columns are kept as short, so the int setters and constructor truncate: 40000 is stored as
/// -25536.
/// </summary>
private short startColumn;
private short endColumn;
private byte flags;
public DocumentRange()
{
}
public DocumentRange(CellAddress anchor, int startLine, int startColumn, int endLine, int endColumn)
{
this.anchor = anchor;
this.startLine = startLine;
this.startColumn = (short)startColumn;
this.endLine = endLine;
this.endColumn = (short)endColumn;
}
public DocumentRange(DocumentRange other)
{
CopyFrom(other);
}
/// <summary>
/// Copies the flags too, so the copy reads and compares the same as the source.
/// </summary>
internal void CopyFrom(DocumentRange other)
{
this.anchor = other.anchor;
this.startLine = other.startLine;
this.startColumn = other.startColumn;
this.endLine = other.endLine;
this.endColumn = other.endColumn;
this.flags = other.flags;
}
public CellAddress Anchor
{
get
{
return this.anchor;
}
set
{
this.anchor = value;
}
}
public int StartLine
{
get
{
return this.startLine;
}
set
{
this.startLine = value;
}
}
public bool IsVisible
{
get
{
return (this.flags & VisibleFlag) == 0;
}
set
{
if (value)
{
this.flags = (byte)(this.flags & VisibleClearMask);
}
else
{
this.flags = (byte)(this.flags | VisibleFlag);
}
}
}
public int StartColumn
{
get
{
return this.startColumn;
}
set
{
this.startColumn = (short)value;
}
}
public bool IsExpanded
{
get
{
return (this.flags & ExpandedFlag) == 0;
}
set
{
if (value)
{
this.flags = (byte)(this.flags & ExpandedClearMask);
}
else
{
this.flags = (byte)(this.flags | ExpandedFlag);
}
}
}
public int EndLine
{
get
{
return this.endLine;
}
set
{
this.endLine = value;
}
}
public bool IsSelectable
{
get
{
return (this.flags & SelectableFlag) == 0;
}
set
{
if (value)
{
this.flags = (byte)(this.flags & SelectableClearMask);
}
else
{
this.flags = (byte)(this.flags | SelectableFlag);
}
}
}
public int EndColumn
{
get
{
return this.endColumn;
}
set
{
this.endColumn = (short)value;
}
}
public bool IsAnnotated
{
get
{
return (this.flags & AnnotatedFlag) == 0;
}
set
{
if (value)
{
this.flags = (byte)(this.flags & AnnotatedClearMask);
}
else
{
this.flags = (byte)(this.flags | AnnotatedFlag);
}
}
}
/// <summary>
/// True only when start and end coincide and either there is no anchor or its juq equals its jur.
/// </summary>
public bool IsEmpty
{
get
{
if (this.startLine != this.endLine || this.startColumn != this.endColumn)
{
return false;
}
if (this.anchor == null)
{
return true;
}
return this.anchor.juq == this.anchor.jur;
}
}
/// <summary>
/// Inclusive count: columns 2 to 5 give 4, while a reversed span can give zero or less.
/// </summary>
public int ColumnCount
{
get
{
return this.EndColumn - this.StartColumn + 1;
}
}
public int LineCount
{
get
{
return this.EndLine - this.StartLine + 1;
}
}
internal bool IsMarked
{
get
{
return (this.flags & MarkedFlag) != 0;
}
set
{
if (value)
{
this.flags = (byte)(this.flags | MarkedFlag);
}
else
{
this.flags = (byte)(this.flags & MarkedClearMask);
}
}
}
internal void Normalize()
{
if (this.startLine > this.endLine)
{
int num = this.startLine;
this.startLine = this.endLine;
this.endLine = num;
bool visible = this.IsVisible;
if (visible != this.IsSelectable)
{
this.IsVisible = !visible;
this.IsSelectable = visible;
}
}
if (this.startColumn <= this.endColumn)
{
return;
}
short num2 = this.startColumn;
this.startColumn = this.endColumn;
this.endColumn = num2;
bool expanded = this.IsExpanded;
if (expanded != this.IsAnnotated)
{
this.IsExpanded = !expanded;
this.IsAnnotated = expanded;
}
}
/// <summary>
/// Copies the start-side flags onto the end-side ones, keeping the pairing Normalize relies on.
/// </summary>
internal void CollapseToStart()
{
this.endLine = this.startLine;
this.endColumn = this.startColumn;
this.IsSelectable = this.IsVisible;
this.IsAnnotated = this.IsExpanded;
}
/// <summary>
/// Flags are not compared, so ranges differing only in flags are equal.
/// </summary>
public override bool Equals(object obj)
{
if (!(obj is DocumentRange))
{
return false;
}
DocumentRange other = (DocumentRange)obj;
if (this.startLine != other.startLine)
{
return false;
}
if (this.endLine != other.endLine)
{
return false;
}
if (this.startColumn != other.startColumn)
{
return false;
}
if (this.endColumn != other.endColumn)
{
return false;
}
return this.AnchorEquals(other.anchor);
}
/// <summary>
/// When one side has no anchor, context.gvx decides using the other side's anchor; other must not
/// be null.
/// </summary>
public bool EqualsWithComparer(DocumentRange other, EvalContext context)
{
if (this.startLine != other.startLine)
{
return false;
}
if (this.endLine != other.endLine)
{
return false;
}
if (this.startColumn != other.startColumn)
{
return false;
}
if (this.endColumn != other.endColumn)
{
return false;
}
return this.AnchorEqualsWithComparer(other.anchor, context);
}
internal bool EqualsPosition(CellRange4 range)
{
if (this.startLine != range.adcy)
{
return false;
}
if (this.endLine != range.LastRow)
{
return false;
}
if (this.startColumn != range.adda)
{
return false;
}
return this.endColumn == range.LastColumn;
}
internal bool AnchorEquals(CellAddress address)
{
if ((object)this.anchor == (object)address)
{
return true;
}
if (this.anchor == null)
{
return false;
}
if (address == null)
{
return false;
}
if (this.anchor.jup != address.jup)
{
return false;
}
if (this.anchor.juq != address.juq)
{
return false;
}
return this.anchor.jur == address.jur;
}
internal bool AnchorEqualsWithComparer(CellAddress address, EvalContext context)
{
if ((object)this.anchor == (object)address)
{
return true;
}
if (this.anchor == null)
{
return context.gvx(address);
}
if (address == null)
{
return context.gvx(this.anchor);
}
if (this.anchor.jup != address.jup)
{
return false;
}
if (this.anchor.juq != address.juq)
{
return false;
}
return this.anchor.jur == address.jur;
}
/// <summary>
/// Anchor parts joined by dashes inside brackets (empty brackets when there is no anchor), then
/// start and end joined by a colon.
/// </summary>
public override string ToString()
{
StringBuilder stringBuilder = new StringBuilder();
stringBuilder.Append('[');
if (this.anchor != null)
{
stringBuilder.Append(this.anchor.jup);
stringBuilder.Append('-');
stringBuilder.Append(this.anchor.juq);
stringBuilder.Append('-');
stringBuilder.Append(this.anchor.jur);
}
stringBuilder.Append(']');
stringBuilder.Append(DateConverter3.atxt(this.StartLine, this.StartColumn));
stringBuilder.Append(':');
stringBuilder.Append(DateConverter3.atxt(this.EndLine, this.EndColumn));
return stringBuilder.ToString();
}
}
