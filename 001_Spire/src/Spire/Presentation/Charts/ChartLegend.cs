/*
 * Models a chart legend: its position, overlay flag, manual layout, entries, shape formatting and
 * text body. The constructor loads these from a serializer model, and SaveToModel writes them
 * back. Layout values are kept in absolute units: on load they are fractions multiplied by the
 * chart size, and on save they are divided back into fractions. NaN means a value is unset. Shape
 * formatting is held by a ChartEffectFormat, and its node is created only when that format has
 * data. Entries are GroupSerializer items keyed by their Effect.Priority index. TextProperties
 * fills unset font values from theme defaults when it is read.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using Spire.Presentation.Drawing;

namespace Spire.Presentation.Charts
{
    public class ChartLegend
    {
        /// <summary>
        /// NaN marks an unset value. SaveToModel writes a manual layout only if at least one of
        /// these four is a number.
        /// </summary>
        float left, top, width, height;
        bool isOverlay;   //if present, specifies that other chart elements will overlap the legend.

        internal ChartLegendPositionType positionType = ChartLegendPositionType.Right;
        internal ChartEffectFormat effectFormat;
        internal ActiveSlideWriter legendTextBody;

        internal Spire.Presentation.Collections.LegendEntryCollection entries;
        internal PresentationChart owner;

        internal ChartLegend(ShapeContainerSerializer model ,PresentationChart chart)
        {
            this.left = float.NaN;
            this.top = float.NaN;
            this.width = float.NaN;
            this.height = float.NaN;
            owner = chart;
            // A default format is created first so the legend always has one; when a model is
            // given, it is replaced by the format read from the model's extension node.
            this.effectFormat = new ChartEffectFormat(null, chart);
            if (model != null)
            {
                if (model.LineWriter != null)
                {
                    // When the model has no LineWriter, isOverlay keeps its default of false.
                    this.isOverlay = model.LineWriter.Value;
                }
                if (model.FillWriter != null)
                {
                    if (model.FillWriter.Style != null)
                    {
                        // The insets carry the layout crosswise, and SaveToModel mirrors this:
                        // LeftInset holds the width fraction, TopInset the height, RightInset the
                        // left and BottomInset the top. For example, LeftInset 0.25 on a chart 400
                        // wide gives a width of 100. A NaN chart size gives 0.
                        this.width = float.IsNaN(chart.ShapeRectangleRotated.Width) ? 0 : (model.FillWriter.Style.LeftInset.Value * chart.ShapeRectangleRotated.Width);
                        this.height = float.IsNaN(chart.ShapeRectangleRotated.Height) ? 0 : (model.FillWriter.Style.TopInset.Value * chart.ShapeRectangleRotated.Height);
                        this.left = float.IsNaN(chart.ShapeRectangleRotated.Width) ? 0 : (model.FillWriter.Style.RightInset.Value * chart.ShapeRectangleRotated.Width);
                        this.top = float.IsNaN(chart.ShapeRectangleRotated.Height) ? 0 : (model.FillWriter.Style.BottomInset.Value * chart.ShapeRectangleRotated.Height);
                    }
                }
                if (model.LegendPosition != null)
                {
                    this.positionType = model.LegendPosition.Position;
                }
                // When the model has no child elements, entries stays null; later readers check
                // for this.
                if (model.ChildElements != null && model.ChildElements.Count > 0)
                {
                    this.entries = new Spire.Presentation.Collections.LegendEntryCollection();
                    foreach (GroupSerializer i in model.ChildElements)
                    {
                        this.entries.AddEntry(i);
                    }
                }
                // ExtensionNode may be null, and then the format starts with an automatic line
                // colour.
                this.effectFormat = new ChartEffectFormat(model.ExtensionNode, chart);
                if (model.SlideWriter != null)
                {
                    this.legendTextBody = model.SlideWriter;
                }
                else
                {
                    // The new text body gets one empty paragraph so that SaveToModel and
                    // TextProperties, which read the first paragraph, have one to read.
                    this.legendTextBody = new ActiveSlideWriter((IActiveSlide)chart);
                    this.legendTextBody.GetParagraphs().Append(new TextParagraph());
                }
            }
            else
            {
                this.legendTextBody = new ActiveSlideWriter((IActiveSlide)chart);
                this.legendTextBody.GetParagraphs().Append(new TextParagraph());
            }
        }

        internal void SaveToModel(ShapeContainerSerializer model , PresentationChart chart)
        {
            // The overlay flag is written only as false; when isOverlay is true, the model's
            // LineWriter is left as it was.
            if (!isOverlay)
            {
                model.LineWriter = new LegendFlagModel();
                model.LineWriter.Value = false;
            }
            model.FillWriter = new ContainerElement();
            // FillWriter is always replaced, but it gets a Style only when some layout value is
            // set; each inset is then filled only for the values that are not NaN.
            if (!float.IsNaN(this.left) || !float.IsNaN(this.top) || !float.IsNaN(this.width) || !float.IsNaN(this.height))
            {
                model.FillWriter.Style = new TextLineFormatSerializer();
                model.FillWriter.Style.BoldToggle = RowCode.Edge;
                model.FillWriter.Style.ItalicToggle = RowCode.Edge;
                if (!float.IsNaN(this.left))
                {

                    // Converts back to a fraction: left 100 on a chart 400 wide stores 0.25. A NaN
                    // or zero chart width stores 0 here, while the size insets below fall back to
                    // 1.
                    model.FillWriter.Style.RightInset.Value = float.IsNaN(chart.Width) || chart.Width.Equals(0) ? 0 : this.left / chart.Width;
                }
                if (!float.IsNaN(this.top))
                {
                    model.FillWriter.Style.BottomInset.Value = float.IsNaN(chart.Height) || chart.Height.Equals(0) ? 0 : this.top / chart.Height;
                }
                if (!float.IsNaN(this.width))
                {
                    model.FillWriter.Style.LeftInset.Value = float.IsNaN(chart.Width) || chart.Width.Equals(0) ? 1 : this.width / chart.Width;
                }
                if (!float.IsNaN(this.height))
                {
                    model.FillWriter.Style.TopInset.Value = float.IsNaN(chart.Height) || chart.Height.Equals(0) ? 1 : this.height / chart.Height;
                }

            }
            // With position None, LegendPosition is not assigned, so the model keeps whatever it
            // already held.
            if (this.positionType != ChartLegendPositionType.None)
            {
                model.LegendPosition = new EffectListWriter();
                model.LegendPosition.Position = this.positionType;
            }
            if (entries != null && entries.Count > 0)
            {
                // The entries are copied into a new list, but the GroupSerializer items themselves
                // are shared with this legend.
                model.ChildElements = new ArrayList();
                foreach (GroupSerializer i in entries)
                {
                    model.ChildElements.Add(i);
                }
            }
            // The extension node is built only when the format has data; otherwise it is set to
            // null, so an empty format leaves no node in the output.
            if (this.effectFormat.HasFormatting())
            {
                const int z = 15;
                string space_02 = Collections.TextLineFormatCollection.GetString("", z);
                // The same looked-up string is used as both the element name and its namespace,
                // with the prefix that the document's root element has for that namespace.
                string space_03 = chart.ChartDocument.GetRootElement().GetPrefixOfNamespace(space_02);
                model.ExtensionNode = (ColorModeSettings)chart.ChartDocument.CreateElement(space_03, Collections.TextLineFormatCollection.GetString("", z), space_02);
                // The node is initialized before the format writes its parts into it.
                model.ExtensionNode.Initialize();
                this.effectFormat.WriteTo(model.ExtensionNode);
            }
            else
            {
                model.ExtensionNode = null;
            }
            if (this.legendTextBody != null)
            {
                // Only the first paragraph's default run properties decide whether the text body
                // is saved.
                DefaultTextRangeProperties textProperties = this.legendTextBody.GetParagraphs()[0].ParagraphProperties.DefaultTextRangeProperties;
                if (!float.IsNaN(textProperties.FontHeight)
                    || textProperties.IsBold == TriState.True
                    || textProperties.IsItalic == TriState.True
                    || textProperties.LatinFont != null
                    || textProperties.EastAsianFont != null)
                {
                    // The text body is assigned only if a font height, bold, italic, Latin font or
                    // East Asian font is set; if none is set, model.SlideWriter is left unchanged.
                    model.SlideWriter = this.legendTextBody;
                }
            }
            else
            {
                model.SlideWriter = null;
            }

        }
        /// <summary>
        /// Gets or sets the legend width.
        /// </summary>
        public float Width
        {
            get
            {
                return this.width;
            }
            set
            {
                this.width = value;
            }
        }
        /// <summary>
        /// Gets or sets the legend height.
        /// </summary>
        public float Height
        {
            get
            {
                return this.height;
            }
            set
            {
                this.height = value;
            }
        }
        /// <summary>
        /// Gets or sets the left position of the legend.
        /// </summary>
        public float Left
        {
            get
            {
                return this.left;
            }
            set
            {
                this.left = value;
            }
        }
         /// <summary>
        /// Gets or sets the top position of the legend.
        /// </summary>
        public float Top
         {
             get
             {
                 return this.top;
             }
             set
             {
                 this.top = value;
             }
        }
        /// <summary>
        /// Gets or sets a value that specifies whether the chart is plotted. 
        /// False: the chart will be resized to make room for the legend, then plotted;
        /// True: the chart will overlap with the legend.
        /// </summary>
        public bool IsOverlay 
        {
            get
            {
                return this.isOverlay;
            }
            set
            {
                this.isOverlay = value; 
            }
        }
        /// <summary>
        /// Gets or sets the defined position of the legend.
        /// </summary>
        public ChartLegendPositionType Position 
        {
            get
            {
                return this.positionType;
            }
            set
            {
                this.positionType = value;
            }
        }
        /// <summary>
        /// The public Fill, Line, Effect and Effect3D properties all go through this accessor, so
        /// they always reach the current format, including the one replaced during loading.
        /// </summary>
        internal ChartEffectFormat ChartEffectFormat 
        {
            get 
            {
                return effectFormat;
            }
        }
        /// <summary>
        /// FillFormat of a legend.
        /// </summary>
        public FillFormat Fill
        {
            get
            {
                return this.ChartEffectFormat.Fill;
            }
        }
        /// <summary>
        /// Line Format of lines.
        /// </summary>
        public IChartGridLine Line
        {
            get
            {
                return this.ChartEffectFormat.Line;
            }
        }
        /// <summary>
        /// Gets EffectDag object.
        /// </summary>
        public EffectDag Effect 
        {
            get
            {
                return this.ChartEffectFormat.Effect;
            }
        }
        /// <summary>
        /// Refers to the 3-D formatting properties of a legend.
        /// </summary>
        public FormatThreeD Effect3D
        {
            get
            {
                return this.ChartEffectFormat.Effect3D;
            }
        }

        /// <summary>
        /// Gets the text properties.
        /// </summary>
        public ITextFrameProperties TextProperties 
        {
            // Reading this property changes the text body: an unset font height or Latin font is
            // filled from the chart's theme font defaults, but only when that default is not null.
            // Because a font height is then set, a later SaveToModel writes the text body into the
            // model.
            get 
            {
                Dictionary<string, object> fontDefaults = owner.GetThemeFontDefaults();
                if (float.IsNaN(legendTextBody.GetFirstParagraph().DefaultCharacterProperties.FontHeight))
                {
                    if (fontDefaults[Collections.TextLineFormatCollection.GetString("", 15)] != null)
                    {
                        legendTextBody.GetFirstParagraph().DefaultCharacterProperties.FontHeight = (float)fontDefaults[Collections.TextLineFormatCollection.GetString("", 15)];
                    }
                }
                if (legendTextBody.GetFirstParagraph().DefaultCharacterProperties.LatinFont == null)
                {
                    if (fontDefaults[Collections.TextLineFormatCollection.GetString("", 15)] != null)
                    {
                        legendTextBody.GetFirstParagraph().DefaultCharacterProperties.LatinFont = new TextFont((string)fontDefaults[Collections.TextLineFormatCollection.GetString("", 15)]);
                    }
                }
                return legendTextBody;
            }
        }

        /// <summary>
        /// Sets the LegendEntries collection with a range of string type data.
        /// </summary>
        /// <param name="range">LegendEntries</param>
        public void setEntrys(Collections.CellRanges range)
        {
            // Replaces any existing entries with one entry per cell, numbered from 0 in the order
            // the range is enumerated; for example, three cells give indexes 0, 1 and 2.
            int i = 0;
            this.entries = new Spire.Presentation.Collections.LegendEntryCollection();
            foreach (CellRange c in range)
            {
                entries.AddEntry(c.Text, i++);
            }

        }
        /// <summary>
        /// remove the legend key by the index
        /// </summary>
        /// <param name="index"></param>
        public void DeleteEntry(int index)
        {
            // Valid indexes run up to the number of categories for pie, exploded pie, 3-D pie,
            // doughnut, pie-of-pie and pie-bar charts, and up to the number of series for other
            // charts. If GetSeries returns null, the count stays 0 and every index throws. For
            // example, a pie with 5 categories accepts indexes 0 to 4.
            int number = 0;
            GroupSerializer item = null;
            if (this.owner.GetSeries() != null)
            {
                if (this.owner.GetChartType() == ChartType.Pie || 
                    owner.GetChartType() == ChartType.PieExploded ||
                    owner.GetChartType() == ChartType.Pie3D ||
                    owner.GetChartType() == ChartType.Pie3DExploded
                    )
                {
                    number = this.owner.GetCategories().Count;
                }
                else if (this.owner.GetChartType() == ChartType.DoughnutExploded || this.owner.GetChartType() == ChartType.Doughnut )
                {
                    number = this.owner.GetCategories().Count;
                }
                else if (this.owner.GetChartType() == ChartType.PieOfPie || this.owner.GetChartType() == ChartType.PieBar)
                {
                    number = this.owner.GetCategories().Count;
                }
                else
                {

                    number = this.owner.GetSeries().Count;
                }
            }
            if (index >= number)
            {
                throw new ArgumentException(Collections.TextLineFormatCollection.GetString("", 11));
            }
            if (index < 0)
            {
                throw new ArgumentException(Collections.TextLineFormatCollection.GetString("", 11));
            }
            if (this.entries == null || entries.Count <= 0)
            {
                this.entries = new Spire.Presentation.Collections.LegendEntryCollection();
            }
            else
            {
                // Every existing entry whose Priority equals the index gets a new Border flag set
                // to true; if any matched, the method returns without adding another entry.
                foreach (GroupSerializer i in this.entries)
                {
                    if (i.Effect.Priority == index)
                    {
                        item = i;
                        item.Border = new FlagSerializer2();
                        item.Border.FlagValue = true;
                    }
                }
            }
            if (item != null)
            {
                return;
            }

            // When no entry has this index, a new one is created with that Priority and the flag
            // set, and appended to the collection.
            item = new GroupSerializer();
            item.Effect = new IndexElement();
            item.Effect.Priority = index;
            item.Border = new FlagSerializer2();
            item.Border.FlagValue = true;
            entries.AddEntry(item);
        }
        /// <summary>
        /// Text character
        /// </summary>
        public TextCharacterProperties[] EntryTextProperties
        {
            // Returns null when there are no entries. Otherwise the array has one slot per entry,
            // in enumeration order, and a slot stays null when its entry has no text body or no
            // paragraphs.
            get
            {
                if (this.entries != null)
                {
                    if (this.entries.Count < 1)
                    {
                        return null;
                    }
                    TextCharacterProperties[] att = new TextCharacterProperties[this.entries.Count];
                    int index = 0;
                    foreach (GroupSerializer a in this.entries)
                    {
                        if (a.TextBody != null && a.TextBody.GetParagraphs().Count > 0)
                        {
                            att[index] = a.TextBody.GetParagraphs()[0].DefaultCharacterProperties;
                        }
                        index++;
                    }
                    return att;
                }
                return null;
            }
        }
    }

}
