/*
 * Holds the formatting state of a chart element: a visibility flag, a label position, lock,
 * auto-size, wrap and anchor flags, and a font, text frame and shadow that are created on first
 * use. The font is either held directly or resolved from the workbook font table through an index,
 * where -1 means no index. GetFormat builds the font on first use, copying from the indexed
 * workbook font and a matching connector label, or attaching a new data label when visible.
 * CopyFrom deep-copies another instance's state into objects bound to this instance's chart.
 */
using System.Runtime.CompilerServices;

internal class DataTableFormat
{
	private ChartModel2 chart;

	private FontRecord font;

	private LabelPosition labelPosition;

	private FillFormat2 textFrame;

	private EffectFormat shadow;

	/// <summary>
	/// A value of -1 means no workbook font index; GetFormat and GetFormatIfSet both test for it.
	/// </summary>
	private int index = -1;

	private bool visible = true;

	private bool locked = true;

	private bool autoSize = true;

	private bool wordWrap = true;

	private bool anchored = true;

	internal DataTableFormat(ChartModel2 chart)
	{
		this.chart = chart;
	}

	internal void CopyFrom(DataTableFormat source)
	{
		visible = source.visible;
		// The index is cleared because any font the source resolves is copied into this instance's
		// own record; calling source.GetFormat below also builds the source's font if it only had
		// an index.
		index = -1;
		labelPosition = source.labelPosition;
		// A font is copied only when the source has one or can build one from its index; otherwise
		// it stays null and GetFormat rebuilds a default later.
		if (source.font != null || source.index != -1)
		{
			font = new FontRecord(chart.Workbook, null, true);
			font.CopyFrom(source.GetFormat());
			// The data label is cloned only when the source is visible, so a hidden source yields
			// a font without a label.
			if (source.GetFormat().GetDataLabel() != null && source.visible)
			{
				DataLabel4 sourceLabel = (DataLabel4)source.GetFormat().GetDataLabel();
				DataLabel4 label = new DataLabel4(chart, 0, false);
				label.CopyFrom(sourceLabel);
				font.SetDataLabel(label);
			}
		}
		else
		{
			font = null;
		}
		locked = source.locked;
		wordWrap = source.wordWrap;
		autoSize = source.autoSize;
		anchored = source.anchored;
		if (source.textFrame != null)
		{
			textFrame = new FillFormat2(chart, this);
			textFrame.CopyFrom(source.textFrame);
		}
		else
		{
			textFrame = null;
		}
		if (source.shadow != null)
		{
			shadow = new EffectFormat(chart, this, EffectType.Shadow);
			shadow.CopyFrom(source.shadow);
		}
	}

	[SpecialName]
	public FontRecord GetFormat()
	{
		if (font == null)
		{
			font = new FontRecord(chart.Workbook, null, true);
			font.SetSize(10);
			if (index != -1)
			{
				// Indexes above 4 are shifted down by one before the lookup: index 4 reads entry
				// 4, while index 6 reads entry 5.
				FontRecord sourceFont = (FontRecord)chart.Workbook.GetFonts()[(index > 4) ? (index - 1) : index];
				font.CopyFrom(sourceFont);
				font.Style.SetInherited(true);
				DataLabel4 connector = chart.FindConnectorById(index);
				if (connector != null)
				{
					DataLabel4 label = new DataLabel4(connector.chart, 0, false);
					label.CopyFrom(connector);
					font.SetDataLabel(label);
				}
			}
			else if (IsVisible())
			{
				// With no index, a visible element gets a new data label tied to the new font's
				// own index.
				font.SetDataLabel(new DataLabel4(chart, font.GetFontIndex(), true));
			}
		}
		return font;
	}

	/// <summary>
	/// Returns the font without creating one: the held font, otherwise the workbook font for the
	/// index passed to GetFont as is, otherwise null.
	/// </summary>
	internal FontRecord GetFormatIfSet()
	{
		if (font == null && index != -1)
		{
			return chart.Workbook.GetFont(index);
		}
		return font;
	}

	[SpecialName]
	internal int GetIndex()
	{
		return index;
	}

	[SpecialName]
	internal void SetIndex(int value)
	{
		index = value;
	}

	/// <summary>
	/// Sets only the flag and leaves the font's data label untouched, unlike ApplyVisibility.
	/// </summary>
	internal void SetVisibleFlag(bool value)
	{
		visible = value;
	}

	[SpecialName]
	public bool IsVisible()
	{
		return visible;
	}

	[SpecialName]
	public void ApplyVisibility(bool value)
	{
		// Turning on attaches a new label only if a font already exists; turning off forces the
		// font into existence and clears its label.
		if (value)
		{
			if (font != null)
			{
				DataLabel4 label = new DataLabel4(chart, font.GetFontIndex(), true);
				font.SetDataLabel(label);
			}
		}
		else
		{
			GetFormat().SetDataLabel(null);
		}
		// The flag is updated last, so GetFormat above still sees the old value; any label it
		// attaches is cleared at once.
		visible = value;
	}

	[SpecialName]
	public LabelPosition GetFillType()
	{
		return labelPosition;
	}

	[SpecialName]
	public void SetFillType(LabelPosition value)
	{
		labelPosition = value;
	}

	/// <summary>
	/// This pair reads and writes the same labelPosition field as GetFillType and SetFillType.
	/// </summary>
	[SpecialName]
	public LabelPosition GetFillKind()
	{
		return labelPosition;
	}

	[SpecialName]
	public void SetFillKind(LabelPosition value)
	{
		labelPosition = value;
	}

	[SpecialName]
	public bool IsLocked()
	{
		return locked;
	}

	[SpecialName]
	public void SetLocked(bool value)
	{
		locked = value;
	}

	[SpecialName]
	public bool IsAutoSize()
	{
		return autoSize;
	}

	[SpecialName]
	public void SetAutoSize(bool value)
	{
		autoSize = value;
	}

	[SpecialName]
	public bool IsWordWrap()
	{
		return wordWrap;
	}

	[SpecialName]
	public void SetWordWrap(bool value)
	{
		wordWrap = value;
	}

	[SpecialName]
	public bool IsAnchored()
	{
		return anchored;
	}

	[SpecialName]
	public void SetAnchored(bool value)
	{
		anchored = value;
	}

	[SpecialName]
	public FillFormat2 GetTextFrame()
	{
		// Created on first request; GetTextFrameIfSet returns null instead of creating one.
		if (textFrame == null)
		{
			textFrame = new FillFormat2(chart, this);
		}
		return textFrame;
	}

	internal FillFormat2 GetTextFrameIfSet()
	{
		return textFrame;
	}

	[SpecialName]
	internal EffectFormat GetShadow()
	{
		if (shadow == null)
		{
			shadow = new EffectFormat(chart, this, EffectType.Shadow);
		}
		return shadow;
	}
}
