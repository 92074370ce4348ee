/*
 * Holds the formatting and data-range state of one chart series and exposes it through public
 * properties. The constructor either starts a new series with indexes derived from the chart's
 * other series or copies visibility, indexes, smoothing, markers, fills, data labels, data points,
 * error bars, up/down bars, trend lines and invert-if-negative from a parsed series element. Each
 * series records the position of its group in the chart's group list, found by reference or taken
 * from AddSeriesEntry. The Type and UseSecondAxis setters call AddSeriesEntry again after they
 * change their field. ApplyLineFormat writes the base effect format and the invert flag back into
 * an element.
 */
using System;
using System.Collections;
using Spire.Presentation.Collections;


namespace Spire.Presentation.Charts
{
    public class ChartSeriesDataFormat : PptObject
    {
        #region 成员
        /// <summary>
        /// Owning chart; the constructor and several setters reach the chart's series list and
        /// group list through it.
        /// </summary>
        internal PresentationChart OwnerSpace;
        /// <summary>
        /// Base fill, line and effect settings; Fill, Line, Effect and Effect3D all read through
        /// it, and ApplyLineFormat serialises it.
        /// </summary>
        internal ChartEffectFormat BaseEffectFormat;//EffectFormat
        internal ChartType SeriesType;

        /// <summary>
        /// Position of this series' group in ChartData.aewj.avva; set by the constructor and
        /// refreshed by the Type and UseSecondAxis setters.
        /// </summary>
        internal int groupIndex;
        

        /// <summary>
        /// Stays UnDefined unless the source element carries a marker style node.
        /// </summary>
        internal ChartMarkerType markerStyle = ChartMarkerType.UnDefined;

        /// <summary>
        /// Inner text of the source element's series text node, or empty when that node or its
        /// child is missing.
        /// </summary>
        internal string sourceText = "";
        internal ChartEffectFormat markerFill;
        internal Spire.Presentation.Collections.ChartDataLabelCollection dataLabels = null;

        /// <summary>
        /// Null when the source element has no smoothing node, which keeps an unset value apart
        /// from an explicit false.
        /// </summary>
        internal TriState smoothState;
        private bool[] reservedFlags;

        private string formatCode;

        /// <summary>
        /// Exposed as Index; a new series takes one more than the highest Index among the existing
        /// series.
        /// </summary>
        internal int seriesIndex;
        internal int markerSize;
        /// <summary>
        /// A new series takes one more than the highest value among existing series; a loaded one
        /// reads it from its element.
        /// </summary>
        internal int lastPointIndex;

        internal int distance;

        internal ChartShapeType markerShape;
        internal bool varyColors;
        internal ushort firstSliceAngle;
        internal bool seriesLines;
        /// <summary>
        /// Both are created in the constructor before any early return, so UpBars and DownBars are
        /// never null after construction.
        /// </summary>
        private UpDownBarsFormat upBars, downBars;
        private bool hasUpDownBars;
        /// <summary>
        /// Cell ranges of the series name; GetRangeText joins their cell references.
        /// </summary>
        internal Spire.Presentation.Collections.CellRanges namedRange
            = new Spire.Presentation.Collections.CellRanges();
        internal Spire.Presentation.Collections.CellRanges values
            = new Spire.Presentation.Collections.CellRanges();
        internal Spire.Presentation.Collections.CellRanges xValues 
            = new Spire.Presentation.Collections.CellRanges();
        internal Spire.Presentation.Collections.CellRanges yValues
            = new Spire.Presentation.Collections.CellRanges();
        internal Spire.Presentation.Collections.CellRanges bubbles
            = new Spire.Presentation.Collections.CellRanges();
        internal Spire.Presentation.Collections.ChartDataPointCollection dataPoints
            = new Spire.Presentation.Collections.ChartDataPointCollection();
        internal string seriesText="";
        private float seriesWidth;
        private float gapWidth;

        /// <summary>
        /// Starts empty. When the source element has a trend line list, the constructor stores that
        /// same list object here, so AddTrendLine appends to the element's list.
        /// </summary>
        private System.Collections.ArrayList trendLines = new System.Collections.ArrayList();
        /// <summary>
        /// True for a new series; a loaded series takes the value from its source element.
        /// </summary>
        private bool invertIfNegative = true;

        internal bool useSecondAxis;

        /// <summary>
        /// Backs IsHidden with the opposite sense.
        /// </summary>
        internal bool isVisible = true;

        /// <summary>
        /// Stays null until found in the source element or until ErrorBarsXFormat or
        /// ErrorBarsYFormat first creates a default.
        /// </summary>
        internal ErrorBarsFormat errorBarsX;//errorbarX
        private string[] reservedTexts;
        internal ErrorBarsFormat errorBarsY;//errorbary

        #endregion
        #region 构造/析构

        /// <summary>
        /// Builds the series for chart A_0 with type A_2 and reads from A_1 when it is not null.
        /// With a null A_1 the series gets fresh indexes, a group from AddSeriesEntry and empty
        /// base and marker fills, then returns early. For example, existing series with Index 0, 1
        /// and 3 and lastPointIndex 2, 5 and 4 give the new series Index 4 and lastPointIndex 6.
        /// With no series at all, both values become 1.
        /// </summary>
        internal ChartSeriesDataFormat(PresentationChart A_0, ChartSeries3 A_1, ChartType A_2)
        {
            OwnerSpace = A_0;
            SeriesType = A_2;

            if (A_1 == null)
            {
                int maxIndex = 0;
                int maxPoint = 0;
                // The maxima start at 0, so negative values on existing series never lower the
                // result.
                foreach (ChartSeriesDataFormat cd in A_0.ozk().bbhs())
                {
                    if (cd.Index > maxIndex)
                        maxIndex = cd.Index;
                    if (cd.lastPointIndex > maxPoint)
                        maxPoint = cd.lastPointIndex;
                }
                seriesIndex = maxIndex + 1;
                lastPointIndex = maxPoint + 1;
            }
            else
            {
                // Each index stays 0 when the element lacks the matching node.
                isVisible = A_1.dpf;
                if (A_1.doy != null)
                    seriesIndex = A_1.doy.bben;
                if (A_1.dox != null)
                    lastPointIndex = A_1.dox.bbga;
            }

            ChartGroup group = null;
            // Finds the element's group by reference in the chart's group list. If the group is
            // not in the list, groupIndex stays 0, and because group is not null, AddSeriesEntry
            // is not called.
            if (A_1 != null && A_1.dpe != null)
            {
                group = A_1.dpe;
                int i = 0;
                while (i < A_0.ChartData.aewj.avva.Count)
                {
                    if (A_0.ChartData.aewj.avva[i] as ChartGroup == group)
                    {
                        groupIndex = i;
                        break;
                    }
                    ++i;
                }
            }
            // Reached with no source element or no group on it. The list entry at the returned
            // index is cast to ChartGroup, which throws InvalidCastException if it is another
            // type.
            if (group == null)
            {
                groupIndex = A_0.AddSeriesEntry(this);
                group = (ChartGroup)A_0.ChartData.aewj.avva[groupIndex];
            }

            // Secondary-axis use is taken from the group for new and loaded series alike.
            useSecondAxis = group.fsx;
            upBars = new UpDownBarsFormat(this);
            downBars = new UpDownBarsFormat(this);
            // These defaults are made before the early return so a new series has non-null
            // formats. A loaded series replaces them below when its element has the matching
            // nodes.
            BaseEffectFormat = new ChartEffectFormat((ColorModeSettings)null, OwnerSpace);

            if (A_1 == null)
            {
                markerFill = new ChartEffectFormat((ColorModeSettings)null, OwnerSpace);
                return;
            }

            if (A_1.dov != null)
            {
                if (A_1.dov.avus != null)
                    sourceText = A_1.dov.avus.InnerText;
            }

            if (A_1.dpa == null)
                smoothState = TriState.Null;
            else
                smoothState = A_1.dpa.akpm ? TriState.True : TriState.False;

            if (A_1.dpb != null)
                BaseEffectFormat = new ChartEffectFormat(A_1.dpb, OwnerSpace);
            if (A_1.__n4fc82b26aecb47d2868c4efb() != null)
                markerSize = A_1.__n4fc82b26aecb47d2868c4efb().rrh;
            if (A_1.__n19581e27de7ced00ff1ce50b() != null)
                markerStyle = A_1.__n19581e27de7ced00ff1ce50b().aiis;

            // The marker fill is never left null; an empty format stands in when the element has
            // no marker fill.
            if (A_1.dpg() == null)
            {
                markerFill = new ChartEffectFormat((ColorModeSettings)null, OwnerSpace);
            }
            else
            {
                markerFill = new ChartEffectFormat(A_1.dpg(), OwnerSpace);
            }
            // A loaded series always gets a label collection, built from the element's label node
            // when present. A new series returns before this point, so DataLabels stays null until
            // LabelsInternal sets it.
            if (A_1.doz != null)
            {
                dataLabels = new Spire.Presentation.Collections.ChartDataLabelCollection(
                    this, A_1.doz);
            }
            else
            {
                dataLabels = new Spire.Presentation.Collections.ChartDataLabelCollection(this);
            }

            // ElementSerializer2 elements are skipped. For other elements, each shape-properties
            // entry in dpd becomes one ChartDataPoint, in list order.
            if (!(A_1 is ElementSerializer2))
            {
                foreach (ShapePropertiesSerializer spp in A_1.dpd)
                {
                    dataPoints.Add(new ChartDataPoint(this, spp));
                }
            }

            // Error bars come from at most the first two entries of a type-specific list. An entry
            // with no aydi goes to Y and gets end caps enabled, AnchorType.build goes to X, cta
            // goes to Y, and other anchor types are ignored. The second entry is handled after the
            // first, so it wins when both map to the same axis.
            if (A_1 is ContainerSerializer)
            {
                ContainerSerializer container = (ContainerSerializer)A_1;
                if (container.ListItems.Count > 0)
                {
                    ErrorBarsFormat first = (ErrorBarsFormat)container.ListItems[0];
                    if (first != null)
                    {
                        if (first.aydi == null)
                        {
                            errorBarsY = first;
                            errorBarsY.SetEndCapEnabled(true);
                        }
                        else if (first.aydi.tpf == AnchorType.build)
                            errorBarsX = first;
                        else if (first.aydi.tpf == AnchorType.cta)
                            errorBarsY = first;
                    }
                    if (container.ListItems.Count > 1)
                    {
                        ErrorBarsFormat second = (ErrorBarsFormat)container.ListItems[1];
                        if (second != null)
                        {
                            if (second.aydi == null)
                            {
                                errorBarsY = second;
                                errorBarsY.SetEndCapEnabled(true);
                            }
                            else if (second.aydi.tpf == AnchorType.build)
                                errorBarsX = second;
                            else if (second.aydi.tpf == AnchorType.cta)
                                errorBarsY = second;
                        }
                    }
                }
            }

            // Same two-entry mapping over ChartLegend2.akrl. These type checks are separate if
            // statements, so an element matching several types runs each block, and later
            // assignments replace earlier ones.
            if (A_1 is ChartLegend2)
            {
                ChartLegend2 tr = (ChartLegend2)A_1;
                if (tr.akrl.Count > 0)
                {
                    ErrorBarsFormat ss = (ErrorBarsFormat)tr.akrl[0];
                    if (ss != null)
                    {
                        if (ss.aydi == null)
                        {
                            errorBarsY = ss;
                            errorBarsY.SetEndCapEnabled(true);
                        }
                        else if (ss.aydi.tpf == AnchorType.build)
                            errorBarsX = ss;
                        else if (ss.aydi.tpf == AnchorType.cta)
                            errorBarsY = ss;
                    }

                    if (tr.akrl.Count > 1)
                    {
                        ErrorBarsFormat se = (ErrorBarsFormat)tr.akrl[1];
                        if (se != null)
                        {
                            if (se.aydi == null)
                            {
                                errorBarsY = se;
                                errorBarsY.SetEndCapEnabled(true);
                            }
                            else if (se.aydi.tpf == AnchorType.build)
                                errorBarsX = se;
                            else if (se.aydi.tpf == AnchorType.cta)
                                errorBarsY = se;
                        }
                    }
                }
            }

            // Same two-entry mapping over ErrorBarsList.fui.
            if (A_1 is ErrorBarsList)
            {
                ErrorBarsList er = (ErrorBarsList)A_1;
                if (er.fui.Count > 0)
                {
                    ErrorBarsFormat rd = (ErrorBarsFormat)er.fui[0];
                    if (rd != null)
                    {
                        if (rd.aydi == null)
                        {
                            errorBarsY = rd;
                            errorBarsY.SetEndCapEnabled(true);
                        }
                        else if (rd.aydi.tpf == AnchorType.build)
                            errorBarsX = rd;
                        else if (rd.aydi.tpf == AnchorType.cta)
                            errorBarsY = rd;
                    }
                    if (er.fui.Count > 1)
                    {
                        ErrorBarsFormat rd2 = (ErrorBarsFormat)er.fui[1];
                        if (rd2 != null)
                        {
                            if (rd2.aydi == null)
                            {
                                errorBarsY = rd2;
                                errorBarsY.SetEndCapEnabled(true);
                            }
                            else if (rd2.aydi.tpf == AnchorType.build)
                                errorBarsX = rd2;
                            else if (rd2.aydi.tpf == AnchorType.cta)
                                errorBarsY = rd2;
                        }
                    }
                }
            }

            // Same two-entry mapping over the SlidePartSerializer's Runs list.
            if (A_1 is SlidePartSerializer)
            {
                SlidePartSerializer hp = (SlidePartSerializer)A_1;
                if (hp.Runs.Count > 0)
                {
                    ErrorBarsFormat por = (ErrorBarsFormat)hp.Runs[0];
                    if (por != null)
                    {
                        if (por.aydi == null)
                        {
                            errorBarsY = por;
                            errorBarsY.SetEndCapEnabled(true);
                        }
                        else if (por.aydi.tpf == AnchorType.build)
                            errorBarsX = por;
                        else if (por.aydi.tpf == AnchorType.cta)
                            errorBarsY = por;
                    }
                    if (hp.Runs.Count > 1)
                    {
                        ErrorBarsFormat bac = (ErrorBarsFormat)hp.Runs[1];
                        if (bac != null)
                        {
                            if (bac.aydi == null)
                            {
                                errorBarsY = bac;
                                errorBarsY.SetEndCapEnabled(true);
                            }
                            else if (bac.aydi.tpf == AnchorType.build)
                                errorBarsX = bac;
                            else if (bac.aydi.tpf == AnchorType.cta)
                                errorBarsY = bac;
                        }
                    }
                }
            }

            // The single Effects entry always becomes the Y error bars, leaves end caps as they
            // are and replaces any Y bars set above.
            if (A_1 is TextBodySerializer)
            {
                TextBodySerializer body = (TextBodySerializer)A_1;
                ErrorBarsFormat effects = body.Effects;
                if (effects != null)
                {
                    errorBarsY = effects;
                }
            }

            // A present up/down node sets hasUpDownBars even when both sub-nodes are absent; in
            // that case the empty bars made earlier remain.
            if (A_1.__ne7f6c011776e8db7cd330b54() != null)
            {
                hasUpDownBars = true;
                if (A_1.__ne7f6c011776e8db7cd330b54().aqbh() != null)
                    upBars = new UpDownBarsFormat(this, A_1.__ne7f6c011776e8db7cd330b54().aqbh());
                if (A_1.__ne7f6c011776e8db7cd330b54().aqbf() != null)
                    downBars = new UpDownBarsFormat(this, A_1.__ne7f6c011776e8db7cd330b54().aqbf());
            }

            if (A_1.__nd4735e3a265e16eee03f5971() != null)
                trendLines = A_1.__nd4735e3a265e16eee03f5971();

            // The marker shape is read only for SlidePartSerializer elements that have a Fill;
            // otherwise it keeps its default value.
            if (A_1 is SlidePartSerializer)
            {
                SlidePartSerializer sf = (SlidePartSerializer)A_1;
                if (sf.Fill != null)
                {
                    markerShape = sf.Fill.akpq;
                }
            }

            // Read last, for every loaded element, without a null check.
            invertIfNegative = A_1.__nef2d127de37b942baad06145();
        }

        /// <summary>
        /// Replaces A_0.dpb with a new element filled from BaseEffectFormat when the chart's Kind
        /// is a line, area, bar or column type; any other Kind sets dpb to null. The switch uses
        /// the chart's Kind, not this series' Type. The invert-if-negative flag is passed to A_0 in
        /// every case.
        /// </summary>
        internal void ApplyLineFormat(ChartSeries3 A_0)
        {

            int endIndex = 4;
            string nsPre = Spire.Presentation.Collections.TextLineFormatCollection.b("", endIndex);
            // The namespace string and the prefix from this lookup are passed to CreateElement,
            // together with the same string from the collection lookup.
            string nsU = OwnerSpace.oyk.dan().GetPrefixOfNamespace(nsPre);
            switch (OwnerSpace.Kind)
            {
                case ChartType.Line:
                case ChartType.Line3D:
                    A_0.dpb = (ColorModeSettings)OwnerSpace.oyk.CreateElement(
                        nsU, Spire.Presentation.Collections.TextLineFormatCollection.b("", endIndex), nsPre);
                    A_0.dpb.__nd401e2d77eb95bf8f409f437b();
                    // For line charts the base format's line fill type is set to None before
                    // writing. This changes BaseEffectFormat itself, so later reads of Line also
                    // see None.
                    BaseEffectFormat.Line.FillType = Spire.Presentation.Drawing.FillFormatType.None;
                    BaseEffectFormat.WriteTo(A_0.dpb);
                    break;
                case ChartType.Area:
                case ChartType.Area3D:
                    A_0.dpb = (ColorModeSettings)OwnerSpace.oyk.CreateElement(
                        nsU, Spire.Presentation.Collections.TextLineFormatCollection.b("", endIndex), nsPre);
                    A_0.dpb.__nd401e2d77eb95bf8f409f437b();
                    BaseEffectFormat.WriteTo(A_0.dpb);
                    break;
                case ChartType.Bar:
                case ChartType.Bar3D:
                case ChartType.Column:
                case ChartType.Column3D:
                    A_0.dpb = (ColorModeSettings)OwnerSpace.oyk.CreateElement(
                        nsU, Spire.Presentation.Collections.TextLineFormatCollection.b("", endIndex), nsPre);
                    A_0.dpb.__nd401e2d77eb95bf8f409f437b();
                    BaseEffectFormat.WriteTo(A_0.dpb);
                    break;
                default:
                    A_0.dpb = null;
                    break;
            }
            A_0.__n5feceb66ffc86f38d952786c(invertIfNegative);
        }

        /// <summary>
        /// Joins the cell reference text of each named-range cell with a separator string between
        /// entries and returns an empty string for an empty range. The separator test checks
        /// whether the result is still empty, so if the first cell yields empty text, no separator
        /// comes before the second.
        /// </summary>
        internal string GetRangeText()
        {
            string aasu = "";           
            foreach (CellRange b in namedRange)
            {
                if (aasu != "") aasu += Spire.Presentation.Collections.TextLineFormatCollection.b("", 18);
                aasu += b.InternalCell.avvi();                
            }
            return aasu;
        }

        #endregion

        #region 属性
        /// <summary>
        /// DataLabels of this series
        /// </summary>
        public Spire.Presentation.Collections.ChartDataLabelCollection DataLabels
        {
            get
            {
                return dataLabels;
            }
        }

        /// <summary>
        /// Write-only setter that lets other code supply the label collection, which a new series
        /// does not create.
        /// </summary>
        internal Spire.Presentation.Collections.ChartDataLabelCollection LabelsInternal
        {
            set
            {
                dataLabels = value;
            }
        }

        /// <summary>
        /// Never null after construction, because the constructor always creates a marker fill.
        /// </summary>
        public IChartEffectFormat MarkerFill
        {
            get
            {
                return markerFill;
            }
        }

        /// <summary>
        /// Stored as given, with no range check.
        /// </summary>
        public int Distance
        {
            get { return distance; }
            set
            {
                distance = value;
            }
        }

        public TriState IsSmooth
        {
            get { return smoothState; }
            set
            {
                smoothState = value;
            }
        }

        public int MarkerSize
        {
            get { return markerSize; }
            set
            {
                markerSize = value;
            }
        }

        public ChartMarkerType MarkerStyle
        {
            get { return markerStyle; }
            set
            {
                markerStyle = value;
            }
        }


        /// <summary>
        /// Get-only, so callers change the contents of this collection but cannot replace it.
        /// </summary>
        public Spire.Presentation.Collections.CellRanges NamedRange
        {
            get
            {
                return namedRange;
            }
        }

        /// <summary>
        /// The setter replaces the whole collection object rather than copying into the current
        /// one.
        /// </summary>
        public Spire.Presentation.Collections.CellRanges XValues
        {
            get { return xValues; }
            set
            {
                xValues = value;
            }
        }

        /// <summary>
        /// Created on first read and kept, so later reads return the same instance. The defaults
        /// are ErrorBarSimpleType.Both, ErrorValueType.StandardError, zero numeric values and end
        /// caps off.
        /// </summary>
        public IErrorBarsFormat ErrorBarsXFormat
        {
            get
            {
                if (errorBarsX == null)
                {
                    errorBarsX = new ErrorBarsFormat(this);
                    errorBarsX.aydv(false);
                    errorBarsX.aydu(ErrorBarSimpleType.Both);
                    errorBarsX.aydu(ErrorValueType.StandardError);
                    errorBarsX.aydv(0f);
                    errorBarsX.__nd47cbf0188d34bf28a179a84(0);
                    errorBarsX.aydu(0f);
                    errorBarsX.SetEndCapEnabled(false);
                }
                return errorBarsX;
            }
        }

        /// <summary>
        /// Same lazy defaults as the X bars except that end caps are on, which matches the
        /// constructor's rule for Y bars with no aydi.
        /// </summary>
        public IErrorBarsFormat ErrorBarsYFormat
        {
            get
            {
                if (errorBarsY == null)
                {
                    errorBarsY = new ErrorBarsFormat(this);
                    errorBarsY.aydv(false);
                    errorBarsY.aydu(ErrorBarSimpleType.Both);
                    errorBarsY.aydu(ErrorValueType.StandardError);
                    errorBarsY.aydv(0f);
                    errorBarsY.__nd47cbf0188d34bf28a179a84(0);
                    errorBarsY.aydu(0f);
                    errorBarsY.SetEndCapEnabled(true);
                }
                return errorBarsY;
            }
        }

        public Spire.Presentation.Collections.CellRanges YValues
        {
            get { return yValues; }
            set
            {
                yValues = value;
            }
        }

        public Spire.Presentation.Collections.CellRanges Bubbles
        {
            get { return bubbles; }
            set
            {
                bubbles = value;
            }
        }

        public Spire.Presentation.Collections.CellRanges Values
        {
            get { return values; }
            set { values = value; }
        }

        /// <summary>
        /// Setting the type stores it first and then asks the chart to place the series again,
        /// keeping the returned group index.
        /// </summary>
        public ChartType Type
        {
            get
            {
                return SeriesType;
            }
            set
            {
                SeriesType = value;
                groupIndex = OwnerSpace.AddSeriesEntry(this);
            }
        }

        /// <summary>
        /// Fill, Line, Effect and Effect3D read through this accessor, so they follow
        /// BaseEffectFormat when the constructor replaces it.
        /// </summary>
        internal ChartEffectFormat ChartEffectFormat
        {
            get
            {
                return BaseEffectFormat;
            }
        }

        public Spire.Presentation.Drawing.FillFormat Fill
        {
            get
            {
                return this.ChartEffectFormat.Fill;
            }
        }

        public IChartGridLine Line
        {
            get
            {
                return this.ChartEffectFormat.Line;
            }
        }

        public Spire.Presentation.Drawing.EffectDag Effect
        {
            get
            {
                return this.ChartEffectFormat.Effect;
            }
        }

        public Spire.Presentation.Drawing.FormatThreeD Effect3D
        {
            get
            {
                return this.ChartEffectFormat.Effect3D;
            }
        }

        /// <summary>
        /// A new series chooses its index from these values; the setter does not check for clashes
        /// with other series.
        /// </summary>
        public int Index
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

        internal UpDownBarsFormat UpBars
        {
            get { return upBars; }
        }
        internal UpDownBarsFormat DownBars
        {
            get { return downBars; }
        }

        /// <summary>
        /// Setting this flag neither creates nor discards the UpBars and DownBars objects.
        /// </summary>
        internal bool HasUpDownBars
        {
            get { return hasUpDownBars; }
            set
            {

                hasUpDownBars = value;
            }
        }

        public System.Collections.ArrayList TrendLines
        {
            get { return trendLines; }
        }

        /// <summary>
        /// Creates a trend line of the given type, appends it to TrendLines and returns it. For
        /// MovingAverage it passes 2 to one setter; for Polynomial it passes 2 to a different
        /// overload. Other types keep the trend line's defaults.
        /// </summary>
        public ITrendlines AddTrendLine(TrendlinesType type)
        {
            TrendlinesPart trendline = new TrendlinesPart();
            trendline.__n5feceb66ffc86f38d952786c(type);
            if (type == TrendlinesType.MovingAverage)
            {
                trendline.__n6b86b273ff34fce19d6b804e(2);
            }
            if (type == TrendlinesType.Polynomial)
            {
                trendline.__n5feceb66ffc86f38d952786c(2);
            }
            TrendLines.Add(trendline);
            return trendline;
        }

        /// <summary>
        /// Stores the flag first and then recomputes groupIndex through AddSeriesEntry, as the Type
        /// setter does.
        /// </summary>
        public bool UseSecondAxis
        {
            get { return useSecondAxis; }
            set
            {
                useSecondAxis = value;
                groupIndex = OwnerSpace.AddSeriesEntry(this);
            }
        }

        public Spire.Presentation.Collections.ChartDataPointCollection DataPoints
        {
            get { return dataPoints; }
        }

        /// <summary>
        /// The value is written to every series in the chart whose Type equals this one's,
        /// including this series when it is in the chart's series list. The early return compares
        /// the new value only with this series' current value.
        /// </summary>
        public bool IsVaryColor
        {
            get { return varyColors; }
            set
            {
                if (value == varyColors)
                    return;
                foreach (ChartSeriesDataFormat cd in OwnerSpace.ozk().bbhs())
                {
                    if (cd.Type == this.Type)
                        cd.varyColors = value;
                }
            }
        }

        /// <summary>
        /// Same rule as IsVaryColor: every chart series of the same Type receives the value.
        /// </summary>
        public bool HasSeriesLines
        {
            get { return seriesLines; }
            set
            {
                if (value == seriesLines)
                    return;
                foreach (ChartSeriesDataFormat cd in OwnerSpace.ozk().bbhs())
                {
                    if (cd.Type == this.Type)
                        cd.seriesLines = value;
                }
            }
        }
        
        /// <summary>
        /// Same rule as IsVaryColor: every chart series of the same Type receives the angle, with
        /// no range check.
        /// </summary>
        public ushort FirstSliceAngleInPieChart
        {
            get { return firstSliceAngle; }
            set
            {
                if (value == firstSliceAngle)
                    return;
                foreach (ChartSeriesDataFormat cd in OwnerSpace.ozk().bbhs())
                {
                    if (cd.Type == this.Type)
                        cd.firstSliceAngle = value;
                }
            }
        }

        /// <summary>
        /// Takes effect only when ozj() reports Doughnut; otherwise the getter returns 0 and the
        /// setter does nothing. Both accessors call AddSeriesEntry to find the group index and
        /// require that entry to be a ChartAxisHolder.
        /// </summary>
        public int DoughnutHoleSize
        {
            get
            {
                int result = 0;
                if (OwnerSpace.ozj() == ChartType.Doughnut)
                {
                    ArrayList groups = OwnerSpace.ChartData.aewj.avva;
                    int index = OwnerSpace.AddSeriesEntry(this);
                    // An empty group list, a negative index or a group of another type leaves the
                    // result at 0.
                    if (groups.Count > 0 && index > -1 && (groups[index] is ChartAxisHolder))
                    {
                        ChartAxisHolder holder = groups[index] as ChartAxisHolder;
                        result = holder.aqct.aqcm;
                    }
                }
                return result;
            }
            set
            {
                if (OwnerSpace.ozj() == ChartType.Doughnut)
                {
                    ArrayList groups = OwnerSpace.ChartData.aewj.avva;
                    int index = OwnerSpace.AddSeriesEntry(this);
                    if (groups.Count > 0 && index > -1 && (groups[index] is ChartAxisHolder))
                    {
                        ChartAxisHolder holder = groups[index] as ChartAxisHolder;
                        // Clamps the value to the range 10 to 90: for example, 95 stores 90, 5
                        // stores 10 and 50 stores 50.
                        if (value > 90)
                        {
                            holder.aqct.aqcm = 90;
                            return;
                        }
                        if (value < 10)
                        {
                            holder.aqct.aqcm = 10;
                            return;
                        }
                        holder.aqct.aqcm = value;
                    }
                }
            }
        }

        /// <summary>
        /// ApplyLineFormat passes this flag into the element it writes.
        /// </summary>
        public bool InvertIfNegative
        {
            get { return invertIfNegative; }
            set
            {
                invertIfNegative = value;
            }
        }

        /// <summary>
        /// Inverse view of isVisible, which a loaded series takes from its element and a new series
        /// starts as true.
        /// </summary>
        public bool IsHidden
        {
            get { return !isVisible; }
            set
            {
                isVisible = !value;
            }
        }
        #endregion
    }
}
