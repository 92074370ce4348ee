/*
 * Describes the label for an axis's display unit, reusing the title base but keeping its own
 * alignments, rotation, position, custom text and rich-text bytes in separate fields. DisplayText
 * returns an empty string when the axis's method_70 is false. Otherwise it returns custom text if
 * set, or a name chosen from the axis's display-unit kind. BuildSurface lazily builds a font
 * record seeded from the chart's default font, and HasSurface(bool) attaches or detaches a
 * DataLabel4 on that record. The constructor hides the annotation, turns off theme use on the
 * border, and sets rotation to 90 for chart types that ChartElementRules.smethod_9 rejects.
 */
using System;

internal class DisplayUnitLabel : ChartTitle2
{
	internal bool HasOverlay;

	internal bool IsAutoScaled;

	private ChartAxis3 axis;

	/// <summary>
	/// Separate from the base title's primaryAlignment. PrimaryAlignment3 and PrimaryAlignment2
	/// read and write this field.
	/// </summary>
	private CellAlignment primaryAlignment = CellAlignment.const_1;

	private CellAlignment secondaryAlignment = CellAlignment.const_1;

	private int labelRotation;

	/// <summary>
	/// Null makes DisplayText fall back to the unit-kind name. An empty string is returned as it
	/// is.
	/// </summary>
	private string customText;

	internal byte[] textBytes;

	private ResultKind labelPosition;

	public CellAlignment PrimaryAlignment3()
	{
		return primaryAlignment;
	}

	public void PrimaryAlignment2(CellAlignment value)
	{
		// Ignores values other than the five listed, like the base setter.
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

	public CellAlignment SecondaryAlignment3()
	{
		return secondaryAlignment;
	}

	public void SecondaryAlignment2(CellAlignment value)
	{
		// Accepts the same five values as the base secondary setter and ignores the rest.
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

	public int Rotation2()
	{
		return labelRotation;
	}

	public void Rotation(int value)
	{
		// Uses the same range as the base class, -90 to 90 or 255, but writes labelRotation and
		// leaves the base auto-rotation flag alone.
		if ((value < -90 || value > 90) && value != 255)
		{
			throw new ArgumentException("Invalid rotation : it must be between -90 and 90 or equal 255");
		}
		labelRotation = value;
	}

	public int RotationValue()
	{
		return labelRotation;
	}

	public void RotationValue(int value)
	{
		Rotation(value);
	}

	internal string GetCustomText()
	{
		return customText;
	}

	public string DisplayText()
	{
		if (!axis.method_70())
		{
			return "";
		}
		// The unit kind is checked only when there is no custom text. For example, const_2 gives
		// "Thousands" and const_1 gives an empty string. A kind not listed falls through and
		// returns customText, which is null.
		if (customText == null)
		{
			switch (axis.method_66())
			{
			case DisplayUnitKind.const_1:
				return "";
			case DisplayUnitKind.const_0:
				return "Hundreds";
			case DisplayUnitKind.const_2:
				return "Thousands";
			case DisplayUnitKind.const_3:
				return "Millions";
			case DisplayUnitKind.const_4:
				return "Billions";
			case DisplayUnitKind.const_5:
				return "Trillions";
			}
		}
		return customText;
	}

	public void SetCustomText(string text)
	{
		customText = text;
	}

	public string GetRichText2()
	{
		if (textBytes == null)
		{
			return null;
		}
		ChartModel2 chart = OwnerDocument();
		IRecordBuffer buffer = CodecFactory.smethod_0(chart.Workbook, chart.Worksheet);
		buffer.SetData(textBytes);
		buffer.SetAccessMode(AccessMode3.const_2);
		return buffer.GetDescription();
	}

	public void SetRichText2(string text)
	{
		ChartModel2 chart = OwnerDocument();
		IRecordBuffer buffer = CodecFactory.smethod_1(chart.Workbook, chart.Worksheet, text);
		// Unlike the base SetRichText, customText always takes the buffer's label, with no
		// fallback to the raw text.
		textBytes = buffer.GetData();
		customText = buffer.GetLabel();
	}

	internal void LoadRichTextBytes(string text)
	{
		ChartModel2 chart = OwnerDocument();
		IRecordBuffer buffer = CodecFactory.smethod_1(chart.Workbook, chart.Worksheet, text);
		// Stores only the encoded bytes and leaves customText unchanged.
		textBytes = buffer.GetData();
	}

	public override FontRecord BuildSurface()
	{
		// Built once. It is seeded from the chart's default font when SelectionState exists, and
		// gets a DataLabel4 created with 10 when hasSurface is already true.
		if (surface == null)
		{
			surface = new FontRecord(OwnerDocument().Workbook, null, true);
			if (axis.method_0().SelectionState != null)
			{
				surface.method_55(axis.method_0().SelectionState.BuildSurface());
				surface.method_70();
			}
			if (HasSurface())
			{
				surface.method_6(new DataLabel4(OwnerDocument(), 10, true));
			}
		}
		return surface;
	}

	public override bool HasSurface()
	{
		return hasSurface;
	}

	public override void HasSurface(bool value)
	{
		// Acts only on a change. Turning on attaches a DataLabel4 using the current method_42
		// value, but only if the surface already exists. Turning off builds the surface if needed,
		// then detaches the label.
		if (hasSurface != value)
		{
			if (value)
			{
				if (surface != null)
				{
					DataLabel4 label = new DataLabel4(OwnerDocument(), surface.method_42(), true);
					surface.method_6(label);
				}
			}
			else
			{
				BuildSurface().method_6(null);
			}
			hasSurface = value;
		}
	}

	public ResultKind LabelPosition()
	{
		return labelPosition;
	}

	public void LabelPosition(ResultKind value)
	{
		labelPosition = value;
	}

	internal void CopyFrom(DisplayUnitLabel source)
	{
		base.CopyFrom(source);
		labelRotation = source.labelRotation;
		primaryAlignment = source.primaryAlignment;
		secondaryAlignment = source.secondaryAlignment;
		labelPosition = source.labelPosition;
		customText = source.customText;
		HasOverlay = source.HasOverlay;
		IsAutoScaled = source.IsAutoScaled;
	}

	internal bool HasVisibleContent2()
	{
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

	internal DisplayUnitLabel(ChartAxis3 owner)
		: base(owner.method_0())
	{
		axis = owner;
		GetOrCreateBorder().SetUseTheme(false);
		GetOrCreateAnnotation().method_9(ElementVisibility.const_2);
		// Chart types that smethod_9 rejects start with labelRotation set to 90.
		if (!ChartElementRules.smethod_9(owner.method_0().ChartType))
		{
			Rotation(90);
		}
		if (owner.method_0().SelectionState != null)
		{
			// hasSurface is read from the chart's default font before the first BuildSurface call,
			// so that build adds a DataLabel4 when the flag is true.
			hasSurface = owner.method_0().SelectionState.HasSurface();
		}
		BuildSurface().method_11(true);
		SetCellMode(global::CellMode.const_7);
	}
}
