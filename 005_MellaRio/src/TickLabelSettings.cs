/*
 * Holds the tick-label settings for one ChartAxis3: text formatting, rotation, label choice,
 * offset and text orientation. The FontRecord text body is built only on first access to TextBody.
 * It is seeded from a workbook font when SeriesIndex is set, or from the chart's SelectionState
 * otherwise. IsLinkedToSource decides whether the text body carries a DataLabel4 tied to the
 * chart. CustomText, LabelIndex and ShowValue reset each other when set. TextOrientation maps
 * several flags to a single TextVerticalValue and back.
 */
using System;
using MellaRio;

internal class TickLabelSettings
{
	private ChartAxis3 axis;

	private FontRecord textBody;

	/// <summary>
	/// -1 means no series font is used; any other value indexes the workbook's method_105 fonts.
	/// </summary>
	private int seriesIndex = -1;

	private LabelPosition labelPosition;

	private int rotation;

	internal bool IsStacked;

	internal bool IsVertical;

	private bool isLinkedToSource = true;

	private int sourceIndex = -1;

	internal bool IsVisible;

	private bool autoRotation = true;

	private string customText;

	private int labelIndex;

	private bool showValue = true;

	private int tickOffset = 100;

	private ResultKind stackMode;

	public FontRecord TextBody
	{
		get
		{
			// The font is created at size 10 first, then overwritten by method_55 from the chosen
			// source font.
			if (textBody == null)
			{
				textBody = new FontRecord(axis.method_0().Workbook, null, true);
				textBody.method_43(10);
				FontRecord source = null;
				// With a series index, the label found by FindConnectorById is duplicated rather
				// than shared, so later edits to this text body do not reach it. If no label is
				// found, none is attached.
				if (seriesIndex != -1)
				{
					source = axis.method_0().Workbook.method_105(seriesIndex);
					textBody.method_55(source);
					textBody.class2360_0.method_6(true);
					DataLabel4 label = axis.method_0().FindConnectorById(seriesIndex);
					if (label != null)
					{
						DataLabel4 copy = new DataLabel4(label.class2010_0, 0, false);
						copy.method_1(label);
						textBody.method_6(copy);
					}
				}
				else
				{
					source = axis.method_0().SelectionState.vmethod_1();
					textBody.method_55(source);
					// The linked label here is built from the chart and the text body's own
					// method_42 value.
					if (IsLinkedToSource)
					{
						textBody.method_6(new DataLabel4(axis.method_0(), textBody.method_42(), true));
					}
				}
			}
			return textBody;
		}
	}

	internal FontRecord ExistingTextBody()
	{
		// Returns the series font itself when no text body exists yet. Unlike TextBody, this
		// creates nothing, and it can return null when neither is set.
		if (textBody == null && seriesIndex != -1)
		{
			return axis.method_0().Workbook.method_105(seriesIndex);
		}
		return textBody;
	}

	internal int SeriesIndex
	{
		get
		{
			return seriesIndex;
		}
		set
		{
			seriesIndex = value;
		}
	}

	public bool IsLinkedToSource
	{
		get
		{
			return isLinkedToSource;
		}
		set
		{
			// Setting the same value again does nothing, so no new label is attached.
			if (isLinkedToSource == value)
			{
				return;
			}
			if (value)
			{
				// Turning the link on attaches a fresh linked label only if a text body already
				// exists. Otherwise TextBody adds one later when it is first built.
				if (textBody != null)
				{
					textBody.method_6(new DataLabel4(axis.method_0(), textBody.method_42(), true));
				}
			}
			else
			{
				// This goes through the TextBody property, so turning the link off forces the text
				// body to be created before its label is cleared.
				TextBody.method_6(null);
			}
			isLinkedToSource = value;
		}
	}

	/// <summary>
	/// Sets the flag without touching the text body's label.
	/// </summary>
	internal void ApplyLinkedFlag(bool value)
	{
		isLinkedToSource = value;
	}

	public LabelPosition LabelPosition
	{
		get
		{
			return labelPosition;
		}
		set
		{
			labelPosition = value;
		}
	}

	/// <summary>
	/// Shares the labelPosition field with LabelPosition, so the two always read the same value.
	/// </summary>
	public LabelPosition DefaultLabelPosition
	{
		get
		{
			return labelPosition;
		}
		set
		{
			labelPosition = value;
		}
	}

	public int Rotation
	{
		get
		{
			return rotation;
		}
		set
		{
			// The accepted values are -90 through 90, plus 255. Any accepted value also turns
			// automatic rotation off.
			if ((value < -90 || value > 90) && value != 255)
			{
				throw new ArgumentException("Invalid tick labels rotation.");
			}
			rotation = value;
			autoRotation = false;
		}
	}

	internal int SourceIndex
	{
		get
		{
			return sourceIndex;
		}
		set
		{
			sourceIndex = value;
		}
	}

	public int RotationDegrees
	{
		get
		{
			return rotation;
		}
		set
		{
			if ((value < -90 || value > 90) && value != 255)
			{
				// Same rule as Rotation, but it raises FormulaException instead of
				// ArgumentException.
				throw new FormulaException(ErrorCode2.const_0, "Invalid tick labels rotation.");
			}
			rotation = value;
			autoRotation = false;
		}
	}

	/// <summary>
	/// Skips the range check, so stored values outside -90..90 and other than 255 can only come
	/// through here or CopyFrom.
	/// </summary>
	internal void SetRotationUnchecked(int value)
	{
		rotation = value;
		autoRotation = false;
	}

	internal bool AutoRotation
	{
		get
		{
			return autoRotation;
		}
		set
		{
			autoRotation = value;
		}
	}

	public string CustomText
	{
		get
		{
			return customText;
		}
		set
		{
			customText = value;
			// Choosing custom text resets the label index to 0 and hides the value.
			labelIndex = 0;
			showValue = false;
		}
	}

	public int LabelIndex
	{
		get
		{
			// Only 0 through 58 are reported. Any other stored value reads as 0, though
			// LabelIndexRaw still returns it.
			if (labelIndex >= 0 && labelIndex < 59)
			{
				return labelIndex;
			}
			return 0;
		}
		set
		{
			labelIndex = value;
			// An index outside 0..58 is stored but keeps any existing custom text.
			if (value < 59 && value >= 0)
			{
				customText = null;
			}
			ShowValue = false;
		}
	}

	internal int LabelIndexRaw()
	{
		return labelIndex;
	}

	internal void LabelIndexRaw(int value)
	{
		labelIndex = value;
	}

	public bool ShowValue
	{
		get
		{
			return showValue;
		}
		set
		{
			showValue = value;
		}
	}

	public int TickOffset
	{
		get
		{
			return tickOffset;
		}
		set
		{
			// Accepts 0 through 1000 inclusive; the default is 100.
			if (value < 0 || value > 1000)
			{
				throw new ArgumentException("The tick offset must be between 0 and 1000.");
			}
			tickOffset = value;
		}
	}

	public ResultKind StackMode
	{
		get
		{
			return stackMode;
		}
		set
		{
			stackMode = value;
		}
	}

	public TextVerticalValue TextOrientation
	{
		get
		{
			// Neither flag set gives a rotation-based result: 90 maps to RotateAllText270, -90 to
			// RotateAllText90, anything else to Horizontal. IsVertical set in any combination
			// gives Vertical.
			if (!IsStacked && !IsVertical)
			{
				if (RotationDegrees == 90)
				{
					return TextVerticalValue.RotateAllText270;
				}
				if (RotationDegrees == -90)
				{
					return TextVerticalValue.RotateAllText90;
				}
				return TextVerticalValue.Horizontal;
			}
			if (IsStacked && !IsVertical)
			{
				if (StackMode == ResultKind.Value2)
				{
					return TextVerticalValue.StackedRightToLeft;
				}
				return TextVerticalValue.StackedLeftToRight;
			}
			return TextVerticalValue.Vertical;
		}
		set
		{
			switch (value)
			{
			case TextVerticalValue.Horizontal:
				IsStacked = false;
				IsVertical = false;
				// This goes through RotationDegrees, so it also turns automatic rotation off. The
				// Vertical and Stacked cases leave rotation untouched.
				RotationDegrees = 0;
				break;
			case TextVerticalValue.Vertical:
				IsStacked = false;
				IsVertical = true;
				break;
			case TextVerticalValue.RotateAllText90:
				IsStacked = false;
				IsVertical = false;
				RotationDegrees = -90;
				break;
			case TextVerticalValue.RotateAllText270:
				IsStacked = false;
				IsVertical = false;
				RotationDegrees = 90;
				break;
			case TextVerticalValue.StackedLeftToRight:
				IsStacked = true;
				IsVertical = false;
				StackMode = default(ResultKind);
				break;
			case TextVerticalValue.StackedRightToLeft:
				IsStacked = true;
				IsVertical = false;
				StackMode = ResultKind.Value2;
				break;
			}
		}
	}

	internal void CopyFrom(TickLabelSettings source)
	{
		isLinkedToSource = source.isLinkedToSource;
		// The copy never keeps a series index. Any source font is instead copied into a text body
		// owned by this instance.
		seriesIndex = -1;
		if (source.textBody != null || source.seriesIndex != -1)
		{
			textBody = new FontRecord(axis.method_0().Workbook, null, true);
			// Reading source.TextBody builds the source's text body when it only had a series
			// index, so copying can change the source.
			textBody.method_55(source.TextBody);
			// A label is copied only when the source is linked. A new DataLabel4 on this axis's
			// chart takes its content through method_1.
			if (source.TextBody.method_5() != null && source.isLinkedToSource)
			{
				DataLabel4 sourceLabel = (DataLabel4)source.TextBody.method_5();
				DataLabel4 label = new DataLabel4(axis.method_0(), 0, false);
				label.method_1(sourceLabel);
				textBody.method_6(label);
			}
		}
		else
		{
			textBody = null;
		}
		customText = source.customText;
		labelIndex = source.labelIndex;
		showValue = source.showValue;
		rotation = source.rotation;
		autoRotation = source.autoRotation;
		tickOffset = source.tickOffset;
		labelPosition = source.labelPosition;
		IsVertical = source.IsVertical;
		IsStacked = source.IsStacked;
		stackMode = source.stackMode;
	}

	internal TickLabelSettings(ChartAxis3 axis)
	{
		this.axis = axis;
		if (axis.method_0().SelectionState != null)
		{
			// The link flag defaults to true and is replaced by SelectionState.vmethod_2 only when
			// a selection state exists.
			isLinkedToSource = axis.method_0().SelectionState.vmethod_2();
		}
	}
}
