/*
 * Measures the box a pie chart data label needs for one point. It resolves the series, chart,
 * point and label from the builder. It picks the axis scale and category list by the series' axis
 * group and formats the category, value and percent strings. It then fills the label's custom
 * text, or joins the enabled parts with the label's separator. The text is measured and padded,
 * with extra width for the key when the label's __nd4735e3a265e16eee03f5971 flag is set.
 */
using System;
using System.Drawing;

using System.Collections;



internal partial struct PieLabelLayout
{

	internal static SizeF MeasureMergedText(RenderContext3 context, ChartBuilder builder, int seriesIndex, int pointIndex, double percentValue, float maxWidth, float maxHeight, double pointValue)
	{
		ChartSeries2 series = builder.avlr(seriesIndex);
		ChartModel chart = series.avkb();
		DataPoint point = series.avkj().aeoa(pointIndex);
		// When aeoa returns null for the index, the series' avjz() point is used instead, so the
		// later label and format lookups still have a point to read.
		if (point == null)
		{
			point = series.avjz();
		}

		AxisScale2 scale;
		ArrayList categories;
		// Secondary-axis series read both the scale and the category list from the secondary
		// accessors; any other group uses aggt and avls.
		if (series.avkr() == AxisGroup.Secondary)
		{
			scale = chart.__n6b51d431df5d7f141cbececc();
			categories = chart.aggy().avlq();
		}
		else
		{
			scale = chart.aggt();
			categories = chart.aggy().avls();
		}

		DataLabel label = point.amia();
		string seriesName = series.__n19581e27de7ced00ff1ce50b();

		string categoryText;
		// An index outside the category list yields empty category text and a false flag; the
		// scale list is range-checked on its own, falling back to a fixed placeholder.
		if (pointIndex >= 0 && pointIndex < categories.Count)
		{
			categoryText = ((ListItem)categories[pointIndex]).__nd4735e3a265e16eee03f5971();
		}
		else
		{
			categoryText = "";
		}

		bool categoryFlag;
		if (pointIndex >= 0 && pointIndex < categories.Count)
		{
			categoryFlag = ((ListItem)categories[pointIndex]).__n6b86b273ff34fce19d6b804e();
		}
		else
		{
			categoryFlag = false;
		}

		string categoryLabel;
		if (pointIndex >= 0 && pointIndex < scale.ahxb.Count)
		{
			categoryLabel = TextLayoutHelper.FormatValue(scale.ahxb[pointIndex], categoryText, categoryFlag);
		}
		else
		{
			categoryLabel = "#";
		}

		// Setting __n4b227777d4dd1fc61c6f884f forces the linked path and clears numberFormat, so
		// that path formats with the point's own settings.
		bool linked = label.__n8527a891e224136950ff32ca();
		if (label.__n4b227777d4dd1fc61c6f884f())
		{
			linked = true;
		}
		string numberFormat = label.__n4b227777d4dd1fc61c6f884f() ? "" : label.__n3fdba35f04dc8c462986c992();

		string valueText;
		if (linked)
		{
			// A pointIndex of -1 formats the pointValue argument instead of a stored point's
			// value.
			if (pointIndex == -1)
			{
				valueText = TextLayoutHelper.FormatValue((object)pointValue, numberFormat, label.__ne629fa6598d732768f7c726b());
			}
			else
			{
				valueText = TextLayoutHelper.FormatValue((object)point.__n3fdba35f04dc8c462986c992(), point.__ne629fa6598d732768f7c726b(), point.__nb17ef6d19c7a5b1ee83b907c());
			}
		}
		else
		{
			if (pointIndex == -1)
			{
				valueText = TextLayoutHelper.FormatValue((object)pointValue, numberFormat, label.__ne629fa6598d732768f7c726b());
			}
			else
			{
				valueText = TextLayoutHelper.FormatValue((object)point.__n3fdba35f04dc8c462986c992(), numberFormat, label.__ne629fa6598d732768f7c726b());
			}
		}

		string percentText;
		// When __n8527a891e224136950ff32ca is false, an empty label format falls back to the fixed
		// placeholder format.
		if (label.__n8527a891e224136950ff32ca())
		{
			percentText = TextLayoutHelper.FormatValue((object)percentValue, "#", false);
		}
		else
		{
			string percentFormat = (label.__n3fdba35f04dc8c462986c992() == "") ? "#" : label.__n3fdba35f04dc8c462986c992();
			percentText = TextLayoutHelper.FormatValue((object)percentValue, percentFormat, label.__ne629fa6598d732768f7c726b());
		}

		string separator = TextLayoutHelper.GetRunText(label);
		Font font = label.amgs().__nb7a56873cd771f2c446d369b();
		int rotation = label.__n4a44dc15364204a80fe80e90();
		TextAlignment horizontal = label.__n4fc82b26aecb47d2868c4efb();
		TextAlignment vertical = label.__n6b51d431df5d7f141cbececc();
		SizeF keySize = ChartLayout.fdt(context, chart.__n19581e27de7ced00ff1ce50b(), series);
		string text = "";
		// A custom label text takes priority over the built-up parts below.
		if (label.__nb17ef6d19c7a5b1ee83b907c() != null)
		{
			text = label.__nb17ef6d19c7a5b1ee83b907c();
			if (text.Contains("#") && text.Contains("#"))
			{
				string customText = label.__nb17ef6d19c7a5b1ee83b907c();
				// The field name is the text between the first '[' and the first ']'; for
				// "ab[X]cd", IndexOf('[') is 2 and IndexOf(']') is 4, so Substring(3, 1) gives
				// "X".
				string field = customText.Substring(customText.IndexOf('[') + 1, customText.IndexOf(']') - 1 - customText.IndexOf('['));
				if (label.__n4b227777d4dd1fc61c6f884f())
				{
					percentText = FormatPercentText(series, percentText, pointIndex);
					if (field == "#" || field == "#")
					{
						if (field == "#")
						{
							text = text.Replace("#", separator + percentText);
						}
						if (field == "#")
						{
							text = text.Replace("#", separator + percentText);
						}
					}
				}
				else
				{
					if (field == "#" || field == "#")
					{
						if (field == "#")
						{
							text = text.Replace("#", (separator != null) ? separator : "");
						}
						if (field == "#")
						{
							text = text.Replace("#", (separator != null) ? separator : "");
						}
					}
				}
			}
			else
			{
				text = text.Replace("#", "");
			}
		}
		else
		{
			// Without custom text, the parts are appended in a fixed order: series name, category,
			// value, percent. A separator goes only between parts, so with only the name and the
			// value enabled the result is name, separator, value.
			if (label.__nd4735e3a265e16eee03f5971())
			{
				text += seriesName;
			}
			if (label.__n6b86b273ff34fce19d6b804e())
			{
				if (text != "")
				{
					text += separator;
				}
				text += categoryLabel;
			}
			if (label.__nef2d127de37b942baad06145())
			{
				if (text != "")
				{
					text += separator;
				}
				text += valueText;
			}
			if (label.__n4b227777d4dd1fc61c6f884f())
			{
				if (text != "")
				{
					text += separator;
				}
				text += percentText;
			}
		}

		// Measurement is bounded by maxWidth and maxHeight; an empty text still gets measured but
		// returns a zero size.
		Size size = TextMeasurer2.aemq(context, text, rotation, font, new SizeF(maxWidth, maxHeight), horizontal, vertical);
		if (text == "")
		{
			return new SizeF(0f, 0f);
		}
		// The flag that adds the series name also widens the box by the key width and twice
		// FormatVersion; the height is always padded by twice FormatVersion.
		SizeF result = label.__nd4735e3a265e16eee03f5971() ? new SizeF(size.Width + keySize.Width, (float)size.Height) : new SizeF((float)size.Width, (float)size.Height);
		if (label.__nd4735e3a265e16eee03f5971())
		{
			result.Width += 2 * TextLayoutHelper.FormatVersion;
		}
		result.Height += 2 * TextLayoutHelper.FormatVersion;
		return result;
	}
}
