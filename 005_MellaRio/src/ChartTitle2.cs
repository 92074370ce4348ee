/*
 * Holds the state of a chart-level or axis title as a layout node: plain and rich text, rotation,
 * two alignments, position, overlay and a list of per-cell point records. Plain text lives in
 * titleText, but richTextBytes takes priority when set: Text() decodes the bytes through a record
 * buffer and overwrites titleText on every read. Setting text through Text(string) drops the rich
 * bytes and the custom points, so the two forms don't coexist after that call. Rotation is
 * computed as 90 for some axis and chart-type combinations until SetRotation turns auto rotation
 * off. CopyFrom copies this state from another title and re-encodes rich text for the target
 * worksheet.
 */
using System;
using System.Collections;
using System.Drawing;

internal class ChartTitle2 : LayoutNode
{
	internal bool IsLocked3;

	private ushort sortKey;

	internal bool IsPinned;

	/// <summary>
	/// Starts true. SetRotation clears it, so an explicit rotation stops Rotation() from returning
	/// the computed 90.
	/// </summary>
	private bool useAutoRotation = true;

	private CellAlignment primaryAlignment = CellAlignment.const_1;

	private CellAlignment secondaryAlignment = CellAlignment.const_1;

	private int rotation;

	/// <summary>
	/// Created lazily by GetOrCreatePoint. Null and an empty list both mean there are no points.
	/// Text(string) clears it.
	/// </summary>
	private ArrayList customPoints;

	/// <summary>
	/// Cached plain text. When richTextBytes is non-null, Text() replaces it with the decoded
	/// label.
	/// </summary>
	internal string titleText;

	/// <summary>
	/// SetHasText(true) sets this to true when the title has no text yet. Every text assignment
	/// resets it.
	/// </summary>
	private bool textOverridden;

	public bool isDirty;

	/// <summary>
	/// When true, HasText reports false whatever titleText holds.
	/// </summary>
	private bool textEmpty;

	private ResultKind titlePosition;

	/// <summary>
	/// Encoded rich-text form of the title. When non-null, Text() and GetRichText read from it
	/// instead of titleText.
	/// </summary>
	internal byte[] richTextBytes;

	private bool overlay;

	/// <summary>
	/// Every IsOverlay(bool) call sets this, including the one in CopyFrom, even when the value
	/// doesn't change. It is never cleared here.
	/// </summary>
	internal bool hasOverlayChanged;

	private bool autoTitleDeleted;

	private bool sortLocked;

	/// <summary>
	/// Set only by the axis constructor. It stays null for a chart-level title, which disables
	/// automatic rotation.
	/// </summary>
	internal ChartAxis3 chartSource;

	public CellAlignment PrimaryAlignment()
	{
		return primaryAlignment;
	}

	public void PrimaryAlignment(CellAlignment value)
	{
		// Values other than the five listed are ignored without error, and the previous alignment
		// stays.
		switch (value)
		{
		case CellAlignment.const_1:
		case CellAlignment.const_3:
		case CellAlignment.const_6:
		case CellAlignment.const_7:
		case CellAlignment.const_8:
			primaryAlignment = value;
			break;
		}
	}

	public CellAlignment SecondaryAlignment()
	{
		return secondaryAlignment;
	}

	public void SecondaryAlignment(CellAlignment value)
	{
		// Accepts a different set of five values from PrimaryAlignment. Any other value is ignored
		// without error.
		switch (value)
		{
		case CellAlignment.const_0:
		case CellAlignment.const_1:
		case CellAlignment.const_3:
		case CellAlignment.const_6:
		case CellAlignment.const_9:
			secondaryAlignment = value;
			break;
		}
	}

	internal bool UseAutoRotation()
	{
		return useAutoRotation;
	}

	internal void UseAutoRotation(bool value)
	{
		useAutoRotation = value;
	}

	public int Rotation()
	{
		// The auto value is 90 when the axis type is const_1 and the chart type is not in
		// ChartModel2.enum634_0, or when the axis type is const_0 and the chart type is in that
		// list. For example, a const_0 axis on a listed chart type reports 90 even if rotation
		// holds 0.
		if (useAutoRotation && chartSource != null && ((chartSource.method_1() == AxisType2.const_1 && Array.IndexOf(ChartModel2.enum634_0, chartSource.method_0().ChartType) < 0) || (chartSource.method_1() == AxisType2.const_0 && Array.IndexOf(ChartModel2.enum634_0, chartSource.method_0().ChartType) >= 0)))
		{
			return 90;
		}
		return rotation;
	}

	public void SetRotation(int value)
	{
		// The flag is cleared before validation, so even a value that throws leaves auto rotation
		// off.
		useAutoRotation = false;
		// Valid values are -90 to 90 inclusive, plus 255. For example, 91 and -91 throw, while 255
		// is stored.
		if ((value < -90 || value > 90) && value != 255)
		{
			throw new ArgumentException("Invalid rotation : it must be between -90 and 90 or equal 255");
		}
		rotation = value;
	}

	/// <summary>
	/// Returns the stored value without applying the auto-rotation rule used in Rotation().
	/// </summary>
	public int StoredRotation()
	{
		return rotation;
	}

	public void SetStoredRotation(int value)
	{
		// Delegates to SetRotation, so this also turns auto rotation off.
		SetRotation(value);
	}

	internal ArrayList CustomPoints()
	{
		return customPoints;
	}

	internal void CustomPoints(ArrayList points)
	{
		customPoints = points;
	}

	public void ClearCustomPoints()
	{
		customPoints = null;
	}

	public CellRecord GetOrCreatePoint(int row, int column)
	{
		if (customPoints == null)
		{
			customPoints = new ArrayList();
		}
		// Linear search by row and column, so an existing point is returned instead of a duplicate
		// being added.
		for (int i = 0; i < customPoints.Count; i++)
		{
			CellRecord point = (CellRecord)customPoints[i];
			if (point.method_3() == column && point.method_2() == row)
			{
				return point;
			}
		}
		// The new point is bound to the owning chart's workbook and appended, so later lookups for
		// the same cell find it.
		CellRecord newPoint = new CellRecord(row, column, OwnerDocument().Workbook, true);
		customPoints.Add(newPoint);
		return newPoint;
	}

	public string Text()
	{
		// The bytes are decoded on every read, and the decoded label overwrites titleText.
		if (richTextBytes != null)
		{
			ChartModel2 chart = OwnerDocument();
			IRecordBuffer buffer = CodecFactory.smethod_0(chart.Workbook, chart.Worksheet);
			buffer.SetData(richTextBytes);
			titleText = buffer.GetLabel();
		}
		return titleText;
	}

	public void Text(string value)
	{
		// Null passes. The limit is 255 characters, so a 256-character string throws.
		if (value != null && value.Length > 255)
		{
			throw new FormulaException(ErrorCode2.const_10, "The text length of the chart title should be less than 256.");
		}
		titleText = value;
		textOverridden = false;
		// Both null and the empty string mark the text as empty.
		if (value == null || value == "")
		{
			textEmpty = true;
		}
		else
		{
			textEmpty = false;
		}
		// Rich bytes are dropped here so that Text() returns the new value instead of decoding the
		// old bytes.
		customPoints = null;
		richTextBytes = null;
	}

	/// <summary>
	/// Unlike Text(string), this does no length check, keeps the rich bytes and points, and sets
	/// textEmpty only for null. It never sets textEmpty back to false.
	/// </summary>
	internal void SetTextInternal(string value)
	{
		titleText = value;
		textOverridden = false;
		if (value == null)
		{
			textEmpty = true;
		}
	}

	public bool HasText()
	{
		if (textEmpty)
		{
			return false;
		}
		// This read may decode rich text and refresh titleText.
		string text = Text();
		if (text != null && text != "")
		{
			return true;
		}
		return false;
	}

	public void SetHasText(bool value)
	{
		if (value)
		{
			// Turning text on clears the empty flag. If there is still no text, textOverridden
			// becomes true.
			textEmpty = false;
			string text = Text();
			if (text == null || text == "")
			{
				textOverridden = true;
			}
		}
		else
		{
			// Turning text off goes through Text(null), which marks the text empty and drops the
			// rich text and custom points.
			Text(null);
		}
	}

	internal static void ApplyTitleLayout(ChartModel2 chart, FontRecord font, bool isChartTitle)
	{
		// Every call starts from a copy of the chart's default font, then applies the title or
		// label rules below.
		FontRecord defaultFont = chart.SelectionState.BuildSurface();
		font.method_55(defaultFont);
		font.method_70();
		if (isChartTitle)
		{
			if (!chart.SelectionState.BuildSurface().method_75(MergeState.const_17))
			{
				font.method_12(true);
			}
			// When the default font tests true for MergeState.const_12, method_44 gets the
			// default's method_40 value times 1.2 (10 becomes 12), and the return skips the
			// color-scheme rules.
			if (chart.SelectionState.BuildSurface().method_75(MergeState.const_12))
			{
				font.method_44(chart.SelectionState.BuildSurface().method_40() * 1.2);
				return;
			}
			int colorScheme = chart.GetColorScheme();
			// Every branch passes 18.0. Schemes 41 to 48 also set white through class2360_0. For
			// example, scheme 2 gets only 18.0, while scheme 45 gets 18.0 and white.
			switch (colorScheme)
			{
			case -1:
			case 2:
				font.method_44(18.0);
				break;
			default:
				if (colorScheme < 41 || colorScheme > 48)
				{
					font.method_44(18.0);
				}
				else
				{
					font.method_44(18.0);
					font.class2360_0.method_16(ThicknessLevel.Code2, Color.White.ToArgb());
				}
				break;
			}
		}
		else
		{
			// Non-title branch: applies the same const_17 rule as the chart-title branch.
			if (!chart.SelectionState.BuildSurface().method_75(MergeState.const_17))
			{
				font.method_12(true);
			}
			// Unlike the chart-title branch, the method_40 value is passed unscaled and nothing
			// returns early, so schemes 41 to 48 still get white afterwards.
			if (chart.SelectionState.BuildSurface().method_75(MergeState.const_12))
			{
				font.method_44(chart.SelectionState.BuildSurface().method_40());
			}
			int colorScheme = chart.GetColorScheme();
			if (colorScheme >= 41 && colorScheme <= 48)
			{
				font.class2360_0.method_16(ThicknessLevel.Code2, Color.White.ToArgb());
			}
		}
	}

	internal bool IsTextOverridden()
	{
		return textOverridden;
	}

	internal void IsTextOverridden(bool value)
	{
		textOverridden = value;
	}

	internal bool IsTextEmpty()
	{
		return textEmpty;
	}

	internal void IsTextEmpty(bool value)
	{
		textEmpty = value;
		isDirty = true;
	}

	public override int Left()
	{
		return GetLeft();
	}

	public override void Left(int value)
	{
		// Besides storing the value, this calls SetExpanded(true), marks the layout invalid and
		// clears the left-fixed flag.
		SetLeft(value);
		SetExpanded(true);
		SetLayoutValid(false);
		IsLeftFixed(false);
	}

	public override int Top()
	{
		return GetTop();
	}

	public override void Top(int value)
	{
		// Works like Left(int), but calls SetEnabled(true) in place of SetExpanded(true).
		SetTop(value);
		SetEnabled(true);
		SetLayoutValid(false);
		IsTopFixed(false);
	}

	public ResultKind TitlePosition()
	{
		return titlePosition;
	}

	public void TitlePosition(ResultKind value)
	{
		titlePosition = value;
	}

	internal void CopyFrom(ChartTitle2 source, CopyContext context)
	{
		base.CopyFrom(source);
		// Goes through the setter, so isDirty is set on this title as a side effect.
		IsTextEmpty(source.IsTextEmpty());
		rotation = source.rotation;
		useAutoRotation = source.useAutoRotation;
		primaryAlignment = source.primaryAlignment;
		secondaryAlignment = source.secondaryAlignment;
		titlePosition = source.titlePosition;
		titleText = source.titleText;
		// Goes through the setter, so hasOverlayChanged is set here even when the value matches.
		IsOverlay(source.IsOverlay());
		source.GetRichText();
		if (source.CustomPoints() != null && source.CustomPoints().Count > 0)
		{
			// Points are rebuilt against this title's workbook and each one copies the source
			// point's method_6 data. A null or empty source list leaves this title's existing
			// points unchanged.
			customPoints = new ArrayList();
			for (int i = 0; i < source.customPoints.Count; i++)
			{
				CellRecord point = (CellRecord)source.customPoints[i];
				CellRecord item = new CellRecord(point.method_2(), point.method_3(), OwnerDocument().Workbook, true);
				item.method_6().method_55(point.method_6());
				customPoints.Add(item);
			}
		}
		if (source.richTextBytes != null)
		{
			// The source bytes are decoded against the source worksheet, applied to a buffer for
			// the target worksheet with the copy context, and the result is stored as this title's
			// bytes.
			Worksheet4 sourceSheet = source.OwnerDocument().Worksheet;
			Worksheet4 targetSheet = OwnerDocument().Worksheet;
			IRecordBuffer sourceBuffer = CodecFactory.smethod_0(sourceSheet.method_7(), sourceSheet);
			sourceBuffer.SetData(source.richTextBytes);
			IRecordBuffer targetBuffer = CodecFactory.smethod_0(targetSheet.method_7(), targetSheet);
			targetBuffer.Apply(sourceBuffer, sourceSheet.method_56(), context);
			richTextBytes = targetBuffer.GetData();
		}
		textOverridden = source.textOverridden;
		autoTitleDeleted = source.autoTitleDeleted;
		IsLocked3 = source.IsLocked3;
		IsPinned = source.IsPinned;
	}

	internal bool HasVisibleContent()
	{
		// Returns true when the border allows transparency. Otherwise it returns false only when
		// the annotation's visibility is const_2.
		if (GetOrCreateBorder().AllowsTransparency())
		{
			return true;
		}
		if (GetOrCreateAnnotation().method_8() == ElementVisibility.const_2)
		{
			return false;
		}
		return true;
	}

	public string GetRichText()
	{
		// Returns null when there are no rich bytes. Otherwise it decodes with access mode const_2
		// and returns the buffer's description, where Text() uses the label.
		if (richTextBytes == null)
		{
			return null;
		}
		ChartModel2 chart = OwnerDocument();
		IRecordBuffer buffer = CodecFactory.smethod_0(chart.Workbook, chart.Worksheet);
		buffer.SetData(richTextBytes);
		buffer.SetAccessMode(AccessMode3.const_2);
		return buffer.GetDescription();
	}

	public void SetRichText(string text)
	{
		ChartModel2 chart = OwnerDocument();
		IRecordBuffer buffer = CodecFactory.smethod_1(chart.Workbook, chart.Worksheet, text);
		richTextBytes = buffer.GetData();
		// When the encoding yields bytes, titleText takes the buffer's label. Otherwise
		// richTextBytes becomes null and the raw text is kept.
		if (buffer.GetData() != null)
		{
			titleText = buffer.GetLabel();
		}
		else
		{
			titleText = text;
		}
	}

	internal bool IsOverlay()
	{
		return overlay;
	}

	internal void IsOverlay(bool value)
	{
		overlay = value;
		hasOverlayChanged = true;
	}

	internal bool IsAutoTitleDeleted()
	{
		return autoTitleDeleted;
	}

	internal void IsAutoTitleDeleted(bool value)
	{
		autoTitleDeleted = value;
	}

	internal ushort SortKey()
	{
		return sortKey;
	}

	internal void SortKey(ushort value)
	{
		sortKey = value;
	}

	internal bool IsSortLocked()
	{
		return sortLocked;
	}

	internal void IsSortLocked(bool value)
	{
		sortLocked = value;
	}

	internal ChartTitle2(ChartModel2 chart)
		: base(chart)
	{
		// Chart-level title: no axis link, and cell mode const_3.
		SetCellMode(global::CellMode.const_3);
	}

	internal ChartTitle2(ChartAxis3 axis)
		: base(axis.method_0())
	{
		// Axis title: it belongs to the axis's chart and keeps the axis link that auto rotation
		// needs. Its cell mode is const_4.
		chartSource = axis;
		SetCellMode(global::CellMode.const_4);
	}
}
