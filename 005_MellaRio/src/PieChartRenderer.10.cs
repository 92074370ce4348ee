/*
 * Measures the on-screen size of the data label for one point of one pie chart series. It takes
 * the point's own label settings, or the series-level settings when the point has none, and
 * formats category, value and percentage strings through TextFormatter2.ybm. It then either uses
 * an explicit label name or joins the enabled parts with a separator. The resulting text is
 * measured by TextLayoutHelper.MeasureTextSize2 within the given maximum width and height, and
 * padding is added around it. A pointIndex of -1 formats the caller's pointValue instead of a
 * stored point value.
 */
using Spire.License;
using System;
using System.Collections;
using System.Drawing;
using System.Security;
using System.Xml.Serialization;
using MellaRio;
using MellaRio.AppInterface;
using MellaRio.BIFF.Records;
using MellaRio.CollectionEditors;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.BestFitCaculators;
using MellaRio.Core.IO;
using MellaRio.Core.IO.BIFF;
using MellaRio.Core.OOXML;
using MellaRio.Core.OOXML.Schema;
using MellaRio.Core.OOXML.Schema.Drawing;
using MellaRio.Core.OOXML.Schema.Public;
using MellaRio.Core.Scalar;
using MellaRio.Core.Security;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Chart;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.HtmlSave;
using MellaRio.Core.Spreadsheet.Object;
using MellaRio.Core.Spreadsheet.PageSetup;
using MellaRio.Core.Spreadsheet.Pivot;
using MellaRio.Core.Spreadsheet.Pivot.Collections;
using MellaRio.Core.Spreadsheet.QueryTable;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Shapes.Freeform;
using MellaRio.Core.Spreadsheet.Table;
using MellaRio.Core.Spreadsheet.XForm;
using MellaRio.Core.XLSB;
using MellaRio.OofficeProperties;

internal partial struct PieChartRenderer
{
	/// <summary>
	/// Returns (0, 0) when the label text is empty. Otherwise it returns the measured text size
	/// plus 2 × TextFormatter2.ybl of vertical padding, with extra width added only when GetIsDirty
	/// holds.
	/// </summary>
	internal static SizeF MeasureText(RenderContext context, SeriesCollection2 seriesCollection, int seriesIndex, int pointIndex, double percentage, float maxWidth, float maxHeight, double pointValue)
	{
		Series2 series = seriesCollection.ovs(seriesIndex);
		PlotArea2 plotArea = series.agwj();
		DataPoint2 dataPoint = series.agwr().hiz(pointIndex);
		// A point with no entry of its own takes its label options from the object returned by
		// series.agwh().
		if (dataPoint == null)
		{
			dataPoint = series.agwh();
		}
		AxisKind axisKind = series.agxa();
		Canvas2 canvas;
		ArrayList cells;
		// The axis kind decides which canvas and which cell list supply category data;
		// AxisKind.Value uses the alternate pair.
		if (axisKind != AxisKind.Value)
		{
			canvas = plotArea.alec();
			cells = plotArea.aleg().ovt();
		}
		else
		{
			canvas = plotArea.__n3fdba35f04dc8c462986c992();
			cells = plotArea.aleg().ovr();
		}
		DocumentRenderer labelFormat = dataPoint.arrr();
		string seriesName = series.__n19581e27de7ced00ff1ce50b();

		string categoryFormat;
		// Any out-of-range index, including -1, gives an empty category format and a false flag.
		// categoryText checks canvas.artn's own count, so the two lists are bounded separately.
		if (pointIndex >= 0 && pointIndex < cells.Count)
		{
			categoryFormat = ((CellValue4)cells[pointIndex]).__nd4735e3a265e16eee03f5971();
		}
		else
		{
			categoryFormat = "";
		}
		bool isCategoryFlagged;
		if (pointIndex >= 0 && pointIndex < cells.Count)
		{
			isCategoryFlagged = ((CellValue4)cells[pointIndex]).__n6b86b273ff34fce19d6b804e();
		}
		else
		{
			isCategoryFlagged = false;
		}
		string categoryText;
		if (pointIndex >= 0 && pointIndex < canvas.artn.Count)
		{
			categoryText = TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), canvas.artn[pointIndex], categoryFormat, isCategoryFlagged);
		}
		else
		{
			categoryText = RecordTableEnumerator.b("", 14);
		}

		// Turning on the percentage part forces useLinkedFormat and clears valueFormat. With a
		// real point index, the value is then formatted with the data point's own format and flag.
		bool useLinkedFormat = labelFormat.GetIsEnabled();
		if (labelFormat.__n4e07408562bedb8b60ce05c1())
		{
			useLinkedFormat = true;
		}
		string valueFormat;
		if (labelFormat.__n4e07408562bedb8b60ce05c1())
		{
			valueFormat = "";
		}
		else
		{
			valueFormat = labelFormat.__n6b51d431df5d7f141cbececc();
		}
		string valueText;
		if (useLinkedFormat)
		{
			// Index -1 formats the caller's pointValue; any other index formats the value stored
			// on the data point.
			if (pointIndex == -1)
			{
				valueText = TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), (object)pointValue, valueFormat, labelFormat.GetIsVisible());
			}
			else
			{
				valueText = TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), (object)dataPoint.__n8527a891e224136950ff32ca(), dataPoint.__n4523540f1504cd17100c4835(), dataPoint.__n4ec9599fc203d176a301536c());
			}
		}
		else if (pointIndex == -1)
		{
			valueText = TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), (object)pointValue, valueFormat, labelFormat.GetIsVisible());
		}
		else
		{
			valueText = TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), (object)dataPoint.__n8527a891e224136950ff32ca(), valueFormat, labelFormat.GetIsVisible());
		}

		string percentText;
		// When GetIsEnabled holds, the percentage uses the fixed format from
		// RecordTableEnumerator.b with the flag set to false. Otherwise it uses the label's
		// format, or that same fixed format when the label's format is empty.
		if (labelFormat.GetIsEnabled())
		{
			percentText = TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), (object)percentage, RecordTableEnumerator.b("", 14), false);
		}
		else
		{
			string percentFormat;
			if (labelFormat.__n6b51d431df5d7f141cbececc() == "")
			{
				percentFormat = RecordTableEnumerator.b("", 14);
			}
			else
			{
				percentFormat = labelFormat.__n6b51d431df5d7f141cbececc();
			}
			percentText = TextFormatter2.ybm(plotArea.__n3d914f9348c9cc0ff8a79716(), (object)percentage, percentFormat, labelFormat.GetIsVisible());
		}

		string separator = TextFormatter2.ybm(labelFormat);
		Font font = labelFormat.GetSource().__n4ec9599fc203d176a301536c();
		int rotation = labelFormat.GetRetryCount();
		TextAlignment horizontalAlignment = labelFormat.GetPrimaryAlign();
		TextAlignment verticalAlignment = labelFormat.GetSecondaryAlign();
		SizeF legendKeySize = new SizeF(labelFormat.GetStartIndex(), labelFormat.GetRotationQuarter());
		string labelText = "";
		// A non-null name replaces every generated part. Otherwise the parts are appended in the
		// order series name, category, value, percentage, and a separator is added only after text
		// already present. For example, "S1", "Q1", "40" and ", " give "S1, Q1, 40".
		if (labelFormat.GetName() != null)
		{
			labelText = labelFormat.GetName();
		}
		else
		{
			if (labelFormat.__nef2d127de37b942baad06145())
			{
				labelText += seriesName;
			}
			if (labelFormat.GetIsLoading())
			{
				if (labelText != "")
				{
					labelText += separator;
				}
				labelText += categoryText;
			}
			if (labelFormat.GetIsPaused())
			{
				if (labelText != "")
				{
					labelText += separator;
				}
				labelText += valueText;
			}
			if (labelFormat.__n4e07408562bedb8b60ce05c1())
			{
				if (labelText != "")
				{
					labelText += separator;
				}
				labelText += percentText;
			}
		}

		SizeF layoutSize = new SizeF(maxWidth, maxHeight);
		// Measuring happens before the empty check, so MeasureTextSize2 still runs for an empty
		// label, and its result is discarded.
		Size textSize = TextLayoutHelper.MeasureTextSize2(context, labelText, rotation, font, layoutSize, horizontalAlignment, verticalAlignment);
		if (labelText == "")
		{
			return new SizeF(0f, 0f);
		}
		SizeF sizeF;
		// GetIsDirty adds both legendKeySize.Width and horizontal padding. For example, text of
		// 50×12 with a width of 8 and ybl of 2 gives 62×16, or 50×16 without it.
		if (labelFormat.GetIsDirty())
		{
			sizeF = new SizeF(textSize.Width + legendKeySize.Width, textSize.Height);
		}
		else
		{
			sizeF = new SizeF(textSize.Width, textSize.Height);
		}
		if (labelFormat.GetIsDirty())
		{
			sizeF.Width += 2f * TextFormatter2.ybl;
		}
		sizeF.Height += 2f * TextFormatter2.ybl;
		return sizeF;
	}
}
