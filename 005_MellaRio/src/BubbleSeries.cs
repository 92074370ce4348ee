/*
 * Holds one bubble-chart series and moves it between three forms. ReadXml fills the fields from a
 * series XML node. ToXml writes them back as c:-prefixed markup. ToBytes passes each field to the
 * inherited WriteElement helpers with an ElementIds constant. Data points, trendlines and error
 * bars can repeat, so they collect into lists in document order; every other child keeps only the
 * last occurrence read. Both writers emit children in a fixed sequence chosen by the code, not by
 * the input order, and each child object reads and writes its own content, so the series only
 * decides which child goes under which tag.
 */
using System.Collections.Generic;

/// <summary>
/// Serialize/deserialize bubble data series.
/// </summary>
internal class BubbleSeries : ChartElement
{
	#region Fields

	internal IdValue Index;
	internal IdValue Order;
	internal SeriesText Text;
	internal ShapeProperties ShapeProperties;
	internal BooleanValue InvertIfNegative;
	/// <summary>
	/// Per-point overrides; ReadXml appends one entry per dPt child, and both writers emit them in
	/// list order.
	/// </summary>
	internal List<DataPoint3> DataPoints;
	internal DataLabels DataLabels;
	internal List<Trendline> Trendlines;
	internal List<ErrorBars> ErrorBarList;
	internal CategorySource XValues;
	internal ErrorAmount YValues;
	internal ErrorAmount BubbleSize;
	internal BooleanValue Bubble3D;
	internal ExtensionList ExtensionList;

	#endregion

	internal BubbleSeries()
	{
		// The three lists are created up front so ReadXml can add to them and the writers can loop
		// over them without null checks; the single-valued fields stay null until their element is
		// read.
		this.DataPoints = new List<DataPoint3>();
		this.Trendlines = new List<Trendline>();
		this.ErrorBarList = new List<ErrorBars>();
	}

	#region ReadWrite

	/// <summary>
	/// Writes the fields in a fixed order, each under its own ElementIds constant; all entries of
	/// one list share a single id, so only their position tells them apart. The result is the
	/// inherited Stream's contents.
	/// </summary>
	internal override byte[] ToBytes()
	{
		WriteElement(ElementIds.BubbleSeriesIndex, this.Index);
		WriteElement(ElementIds.BubbleSeriesOrder, this.Order);
		WriteElement(ElementIds.BubbleSeriesText, this.Text);
		WriteShapeProperties(ElementIds.BubbleSeriesShapeProperties, this.ShapeProperties);
		WriteElement(ElementIds.BubbleSeriesInvertIfNegative, this.InvertIfNegative);

		foreach (DataPoint3 dataPoint in this.DataPoints)
			WriteElement(ElementIds.BubbleSeriesDataPoint, dataPoint);

		WriteElement(ElementIds.BubbleSeriesDataLabels, this.DataLabels);

		foreach (Trendline trendline in this.Trendlines)
			WriteElement(ElementIds.BubbleSeriesTrendline, trendline);

		foreach (ErrorBars errorBars in this.ErrorBarList)
			WriteElement(ElementIds.BubbleSeriesErrorBars, errorBars);

		WriteElement(ElementIds.BubbleSeriesXValues, this.XValues);
		WriteElement(ElementIds.BubbleSeriesYValues, this.YValues);
		WriteElement(ElementIds.BubbleSeriesBubbleSize, this.BubbleSize);
		WriteElement(ElementIds.BubbleSeriesBubble3D, this.Bubble3D);

		return Stream.ToArray();
	}

	/// <summary>
	/// Dispatches on LocalName, so the namespace prefix is ignored and unknown children are
	/// skipped. A repeated single-valued element, such as two idx nodes, replaces the earlier
	/// object, while dPt, trendline and errBars append.
	/// </summary>
	internal override void ReadXml(System.Xml.XmlNode xmlNode)
	{		
		base.ReadXml(xmlNode);

		foreach (System.Xml.XmlNode childNode in xmlNode.ChildNodes)
		{
			switch (childNode.LocalName)
			{
				case "extLst":
					this.ExtensionList = new ExtensionList();
					this.ExtensionList.ReadXml(childNode);
					break;

				case "bubbleSize":
					this.BubbleSize = new ErrorAmount();
					this.BubbleSize.LoadFromXml(childNode);
					break;

				case "idx":
					this.Index = new IdValue();
					this.Index.LoadFromXml(childNode);
					break;

				case "order":
					this.Order = new IdValue();
					this.Order.LoadFromXml(childNode);
					break;

				case "tx":
					this.Text = new SeriesText();
					this.Text.ReadXml(childNode);
					break;

				case "spPr":
					this.ShapeProperties = new ShapeProperties();
					this.ShapeProperties.ParseXml(childNode);
					break;

				case "invertIfNegative":
					this.InvertIfNegative = new BooleanValue();
					this.InvertIfNegative.ReadXml(childNode);
					break;

				case "dPt":
					DataPoint3 dPt = new DataPoint3();
					dPt.ReadXml(childNode);
					this.DataPoints.Add(dPt);
					break;

				case "dLbls":
					this.DataLabels = new DataLabels();
					this.DataLabels.ReadXml(childNode);
					break;

				case "trendline":
					Trendline trendline = new Trendline();
					trendline.ReadXml(childNode);
					this.Trendlines.Add(trendline);
					break;

				case "errBars":
					ErrorBars errBars = new ErrorBars();
					errBars.LoadFromXml(childNode);
					this.ErrorBarList.Add(errBars);
					break;

				case "xVal":
					this.XValues= new CategorySource();
					this.XValues.LoadFromXml(childNode);
					break;

				case "yVal":
					this.YValues = new ErrorAmount();
					this.YValues.LoadFromXml(childNode);
					break;

				case "bubble3D":
					this.Bubble3D = new BooleanValue();
					this.Bubble3D.ReadXml(childNode);
					break;
			}
		}
	}

	/// <summary>
	/// Wraps the children in the element named by xml, in the sequence idx, order, tx, spPr,
	/// invertIfNegative, dPt, dLbls, trendline, errBars, xVal, yVal, bubbleSize, bubble3D, extLst.
	/// The chart schema defines series content as an ordered sequence, so moving a block changes
	/// whether the output is valid, not just its layout.
	/// </summary>
	internal override string ToXml(string xml)
	{
		this.StringBuilder.Append("<");
		this.StringBuilder.Append(xml);
		this.StringBuilder.Append(">");

		if (Index != null)
			this.StringBuilder.Append(Index.ToXml("c:idx"));

		if (Order != null)
			this.StringBuilder.Append(Order.ToXml("c:order"));

		if (Text != null)
			this.StringBuilder.Append(Text.ToXml("c:tx"));

		// ShapeProperties.ToXml is called without a tag name, unlike the other children, so the
		// tag it writes is decided inside that class.
		if (ShapeProperties != null)
			this.StringBuilder.Append(ShapeProperties.ToXml());

		if (InvertIfNegative != null)
			this.StringBuilder.Append(InvertIfNegative.ToXml("c:invertIfNegative"));

		for (int i = 0; i < DataPoints.Count; i++)
		{
			DataPoint3 dataPoint = DataPoints[i];
			// Null entries are skipped, so a list holding p, null, q writes two dPt elements.
			if (dataPoint != null)
				this.StringBuilder.Append(dataPoint.ToXml("c:dPt"));
		}

		if (DataLabels != null)
			this.StringBuilder.Append(DataLabels.ToXml("c:dLbls"));

		for (int i = 0; i < Trendlines.Count; i++)
		{
			Trendline trendline = Trendlines[i];
			if (trendline != null)
				this.StringBuilder.Append(trendline.ToXml("c:trendline"));
		}

		for (int i = 0; i < ErrorBarList.Count; i++)
		{
			ErrorBars errorBars = ErrorBarList[i];
			if (errorBars != null)
				this.StringBuilder.Append(errorBars.ToXmlString("c:errBars"));
		}

		if (XValues!= null)
			this.StringBuilder.Append(XValues.ToXmlString("c:xVal"));

		if (YValues != null)
			this.StringBuilder.Append(YValues.ToXmlString("c:yVal"));

		if (BubbleSize != null)
			this.StringBuilder.Append(BubbleSize.ToXmlString("c:bubbleSize"));

		if (Bubble3D != null)
			this.StringBuilder.Append(Bubble3D.ToXml("c:bubble3D"));

		// The extension list is written last, after every other child.
		if (ExtensionList != null)
			this.StringBuilder.Append(ExtensionList.ToXml("c:extLst"));

		this.StringBuilder.Append("</");
		this.StringBuilder.Append(xml);
		this.StringBuilder.Append(">");

		return this.StringBuilder.ToString();
	}
	#endregion
}
