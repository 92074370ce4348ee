/*
 * Combines a sequence of line formats into one effective line style and writes that style into
 * animation and timing elements. The constructor folds each format in array order through Merge,
 * so a later format overrides an earlier one field by field, and only where it carries a set
 * value. WriteStyle then reads the merged state through the properties, sets values on the effect
 * element from node.cwl(), and creates marker and dash elements through the context's factory.
 * Both WriteStyle and BuildEndId take a numeric suffix from context.zxf and increment it, so
 * element names created in one context do not repeat. The small element classes after it read and
 * write attributes on presentation XML nodes.
 */
using System;
using System.Drawing;
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal class LineStyleWriter {
    private Color color;
    private float[] dashPattern;
    /// <summary>
    /// Each default below is the value Merge treats as unset, and width uses NaN for the same
    /// purpose. A field keeps its default until some merged format supplies another value.
    /// </summary>
    private TextLineStyle style = Spire.Presentation.TextLineStyle.None;
    private double width = double.NaN;
    private LineEndType beginType = LineEndType.UnDefined;
    private LineEndType endType = LineEndType.UnDefined;
    private LineEndLength beginLength = LineEndLength.None;
    private LineEndLength endLength = LineEndLength.None;
    private LineEndWidth beginWidth = LineEndWidth.None;
    private LineEndWidth endWidth = LineEndWidth.None;
    private LineDashStyleType dashStyle = LineDashStyleType.None;
    /// <summary>
    /// Unlike the other fields, the fill applier receives every merged text format, not only
    /// formats with a set value.
    /// </summary>
    private FillApplier fill = new FillApplier();

    /// <summary>
    /// Formats are merged in array order, so for each field the last format that sets it wins.
    /// </summary>
    public LineStyleWriter(LineFormatBase[] formats)
    {
        LineFormatBase format;
        LineFormatBase[] array = formats;
        for (int i = 0; i < array.Length; i++)
        {
            format = array[i];
            this.Merge(format);
        }
    }

    private void Merge(LineFormatBase format)
    {
        // Null entries are skipped, so gaps in the array leave earlier values in place.
        if (format != null)
        {
            if (format is TextLineFormat)
            {
                TextLineFormat textLineFormat = (TextLineFormat)format;
                // Each field is overwritten only when this format carries a value other than its
                // unset sentinel.
                if (textLineFormat.Style != TextLineStyle.None)
                {
                    this.style = textLineFormat.Style;
                }
                if (textLineFormat.DashStyle != LineDashStyleType.None)
                {
                    this.dashStyle = textLineFormat.DashStyle;
                    // The pattern is copied together with the dash style, so a format with no dash
                    // style cannot replace an earlier pattern.
                    this.dashPattern = textLineFormat.DashPattern;
                }
                if (textLineFormat.LineBeginType != LineEndType.UnDefined)
                {
                    this.beginType = textLineFormat.LineBeginType;
                }
                if (textLineFormat.LineEndType != LineEndType.UnDefined)
                {
                    this.endType = textLineFormat.LineEndType;
                }
                if (textLineFormat.LineEndLength != LineEndLength.None)
                {
                    this.endLength = textLineFormat.LineEndLength;
                }
                if (textLineFormat.LineBeginLength != LineEndLength.None)
                {
                    this.beginLength = textLineFormat.LineBeginLength;
                }
                if (textLineFormat.LineBeginWidth != LineEndWidth.None)
                {
                    this.beginWidth = textLineFormat.LineBeginWidth;
                }
                if (textLineFormat.LineEndWidth != LineEndWidth.None)
                {
                    this.endWidth = textLineFormat.LineEndWidth;
                }
                if (!double.IsNaN(textLineFormat.Width))
                {
                    this.width = textLineFormat.Width;
                }
                // Color is copied only when the fill is solid. A gradient or other fill in a later
                // format leaves the previous color in place.
                this.fill.otk((CellFillFormat)textLineFormat.FillFormat);
                if (textLineFormat.FillFormat.FillType == FillFormatType.Solid)
                {
                    this.color = textLineFormat.FillFormat.abpy.Color;
                }
                return;
            }
            if (format is LineColorBinding)
            {
                LineColorBinding binding = (LineColorBinding)format;
                // The wrapped format is merged first, so a non-null ColorFormat on the binding
                // overrides any solid color it supplied.
                this.Merge((LineFormatBase)binding.LineFormat);
                if (binding.ColorFormat != null)
                {
                    this.color = binding.ColorFormat.abox();
                }
            }
        }
    }

    internal void WriteStyle(AnimationNode node, PartContext context)
    {
        // With no usable fill, the effect is marked with no class and nothing else is written.
        if (this.FillSettings.otn() == FillFormatType.UnDefined || this.FillSettings.otn() == FillFormatType.None)
        {
            node.cwl().Class = EffectClass.None;
            return;
        }

        EffectElement effect = node.cwl();
        // An unset width writes zero here, but the multiplications further down still use the raw
        // Width.
        effect.Speed = double.IsNaN(this.Width) ? 0d : this.Width;

        if (this.FillSettings.otn() == FillFormatType.Solid)
        {
            node.cwl().Tint = this.Color;
            // Partial transparency is written as a 0 to 1 ratio. For example, alpha 128 gives a
            // Scale of about 0.502, and opaque colors leave Scale untouched.
            if (this.Color.A < 255)
            {
                node.cwl().Scale = this.Color.A / 255d;
            }
        }

        // A begin marker is written only for a real end type, and its size grows with the width
        // enum.
        if (this.BeginType != LineEndType.None && this.BeginType != LineEndType.UnDefined)
        {
            node.cwl().Target = this.BuildEndId(context, this.BeginType, this.BeginLength, this.BeginWidth);
            // For example, a BeginWidth whose integer value is 1 and a Width of 2 give (1 + 2) * 2
            // * 1.2 = 7.2.
            node.cwl().Amount = (1 + (1 << Math.Abs((int)this.BeginWidth))) * this.Width * 1.2;
        }

        if (this.EndType != LineEndType.None && this.EndType != LineEndType.UnDefined)
        {
            node.cwl().Source = this.BuildEndId(context, this.EndType, this.EndLength, this.EndWidth);
            // This mirrors the begin case for the end of the line.
            node.cwl().Weight = (1 + (1 << Math.Abs((int)this.EndWidth))) * this.Width * 1.2000000476837158;
        }

        // Solid and None need no dash element. None returns without touching Class.
        if (this.DashStyle == LineDashStyleType.Solid)
        {
            node.cwl().Class = EffectClass.Solid;
            return;
        }
        if (this.DashStyle == LineDashStyleType.None)
        {
            return;
        }

        AnimationElementFactory factory = context.zxj;
        string prefix = AnimationEffectCollection.b("", 7);
        // The post-increment gives this dash element the current suffix and reserves the next
        // number for later elements.
        int index = context.zxf++;
        TimingElement dash = factory.AddStyleElement(prefix + index);
        node.cwl().Preset = dash.Kind;
        node.cwl().Class = EffectClass.Dash;

        // Every preset length is a multiple of Width. Duration is the first dash, Offset the gap,
        // and Count how many first dashes there are. For example, Dash at Width 2 gives Duration 8
        // and Offset 6.
        switch (this.DashStyle)
        {
            case LineDashStyleType.Dot:
                dash.Duration = 1d * this.Width;
                dash.Offset = 3d * this.Width;
                dash.Count = 1;
                return;
            case LineDashStyleType.Dash:
                dash.Duration = 4d * this.Width;
                dash.Offset = 3d * this.Width;
                dash.Count = 1;
                return;
            case LineDashStyleType.LargeDash:
                dash.Duration = 8d * this.Width;
                dash.Offset = 3d * this.Width;
                dash.Count = 1;
                return;
            // The dot variants add a second, shorter dash in Amount, and Level counts how many of
            // them follow: one for DashDot, two for DashDotDot.
            case LineDashStyleType.DashDot:
                dash.Duration = 4d * this.Width;
                dash.Amount = 1d * this.Width;
                dash.Offset = 3d * this.Width;
                dash.Count = 1;
                dash.Level = 1;
                return;
            case LineDashStyleType.LargeDashDot:
                dash.Duration = 8d * this.Width;
                dash.Amount = 1d * this.Width;
                dash.Offset = 3d * this.Width;
                dash.Count = 1;
                dash.Level = 1;
                return;
            case LineDashStyleType.LargeDashDotDot:
                dash.Duration = 8d * this.Width;
                dash.Amount = 1d * this.Width;
                dash.Offset = 3d * this.Width;
                dash.Count = 1;
                dash.Level = 2;
                return;
            // The System presets use a gap of one width instead of three.
            case LineDashStyleType.SystemDash:
                dash.Duration = 3d * this.Width;
                dash.Offset = 1d * this.Width;
                dash.Count = 1;
                return;
            case LineDashStyleType.SystemDot:
                dash.Duration = 1d * this.Width;
                dash.Offset = 1d * this.Width;
                dash.Count = 1;
                return;
            case LineDashStyleType.SystemDashDot:
                dash.Duration = 3d * this.Width;
                dash.Amount = 1d * this.Width;
                dash.Offset = 1d * this.Width;
                dash.Count = 1;
                dash.Level = 1;
                return;
            case LineDashStyleType.SystemDashDotDot:
                dash.Duration = 3d * this.Width;
                dash.Amount = 1d * this.Width;
                dash.Offset = 1d * this.Width;
                dash.Count = 1;
                dash.Level = 2;
                return;
            case LineDashStyleType.Custom:
                // A custom pattern needs at least one dash length and one gap, otherwise the dash
                // element is left with default values.
                if (this.DashPattern.Length < 2)
                {
                    return;
                }
                // The gap is taken from index 1 as it stands, while the dash lengths are scaled by
                // Width.
                dash.Offset = this.DashPattern[1];
                int position = 0;
                int group = 1;
                dash.Count = 0;
                dash.Level = 0;
                dash.Duration = this.DashPattern[0] * this.Width;
                float current = this.DashPattern[0];
                // Only even indexes, the dash lengths, are visited. Example: {3,1,3,1,1,1} gives
                // Count 1 and then 2 for the two 3s, then the 1 at index 4 switches to the second
                // group with Amount 1*Width and Level 1, and the loop ends.
                while (position < this.DashPattern.Length - 1)
                {
                    if (this.DashPattern[position] == current)
                    {
                        if (group == 1)
                        {
                            dash.Count = dash.Count + 1;
                        }
                        else
                        {
                            dash.Level = dash.Level + 1;
                        }
                    }
                    else if (group == 1)
                    {
                        group = 2;
                        current = this.DashPattern[position];
                        dash.Amount = this.DashPattern[position] * this.Width;
                        dash.Level = dash.Level + 1;
                    }
                    else
                    {
                        // A third distinct dash length stops the scan, keeping the counts gathered
                        // so far.
                        return;
                    }
                    position += 2;
                }
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Returns null for a missing end type. Otherwise it asks the factory for a marker matching the
    /// preset names and a type name with a unique suffix, and returns that marker's Target.
    /// </summary>
    internal string BuildEndId(PartContext context, LineEndType type, LineEndLength length, LineEndWidth endWidth)
    {
        if (type == LineEndType.UnDefined || type == LineEndType.None)
        {
            return null;
        }
        AnimationElementFactory factory = context.zxj;
        string presetName = LineEndPresets.GetPresetName(type, length, endWidth);
        string secondaryName = LineEndPresets.GetPresetSecondaryName(type, length, endWidth);
        string typeName = LineEndPresets.GetTypeName(type);
        // This shares the context counter with WriteStyle's dash elements, so each call consumes
        // one number.
        int index = context.zxf++;
        NamedElement marker = factory.FindMarkerWithAttributes(presetName, secondaryName, typeName + index);
        return marker.Target;
    }

    /// <summary>
    /// The properties below expose the merged state read by WriteStyle. They are read-only, so the
    /// state changes only through the constructor's merges.
    /// </summary>
    internal TextLineStyle Style
    {
        get { return this.style; }
    }

    internal double Width
    {
        get { return this.width; }
    }

    internal Color Color
    {
        get { return this.color; }
    }

    internal LineEndType BeginType
    {
        get { return this.beginType; }
    }

    internal LineEndType EndType
    {
        get { return this.endType; }
    }

    internal LineEndLength BeginLength
    {
        get { return this.beginLength; }
    }

    internal LineEndLength EndLength
    {
        get { return this.endLength; }
    }

    internal LineEndWidth BeginWidth
    {
        get { return this.beginWidth; }
    }

    internal LineEndWidth EndWidth
    {
        get { return this.endWidth; }
    }

    internal LineDashStyleType DashStyle
    {
        get { return this.dashStyle; }
    }

    internal float[] DashPattern
    {
        get { return this.dashPattern; }
    }

    internal FillApplier FillSettings
    {
        get { return this.fill; }
    }
}
internal class ValueElement : PresentationXmlElement2
{
    /// <summary>
    /// Passes the name parts and owning document straight to the base element.
    /// </summary>
    public ValueElement(string prefix, string localName, string namespaceURI, XmlDocument doc)
        : base(prefix, localName, namespaceURI, doc)
    {
    }

    internal override void ProcessDescendants()
    {
        // The handler is created only after the base has processed the descendants, so it is built
        // over the finished subtree.
        base.ProcessDescendants();
        this.handler = new AnimationXmlState(this);
    }

    public AnimationXmlState Handler
    {
        get { return this.handler; }
        set { this.handler = value; }
    }

    public double Value
    {
        // NaN is passed as the fallback, matching the writer's convention for an unset length.
        get { return this.GetLengthAttribute(AnimationEffectCollection.b("演瀰", 8), this.attributeName, double.NaN); }
        set { this.SetLengthAttribute(AnimationEffectCollection.b("漫滯溨盭瀁滛澾", 14), this.attributeName, value); }
    }

    /// <summary>
    /// The static constructor fills ElementName before any instance or static member is used.
    /// </summary>
    static ValueElement()
    {
        ElementName = AnimationEffectCollection.b("滯盢漯演漭漸激漽", 16);
    }
    protected AnimationXmlState handler;
    /// <summary>
    /// This is passed as the second argument to both accessors of Value.
    /// </summary>
    protected string attributeName = AnimationEffectCollection.b("演瀰", 9);
    internal static readonly string ElementName;
}
internal class EnumElement : PresentationXmlElement2
{
    public EnumElement(string prefix, string localName, string namespaceURI, XmlDocument doc)
        : base(prefix, localName, namespaceURI, doc)
    {
    }

    public TextDirection Kind
    {
        // The stored attribute is converted through the ElementNames table and cast to
        // TextDirection, with 9 passed as the final argument.
        get { return (TextDirection)this.GetConvertedIntAttribute(EnumElement.ElementNames, AnimationEffectCollection.b("潨死激滞潡", 15), base.NamespaceURI, 9); }
        set { this.SetConvertedIntAttribute(EnumElement.ElementNames, AnimationEffectCollection.b("漫漫漭潯漼瀙滄", 13), base.NamespaceURI, (int)value); }
    }

    static EnumElement()
    {
        // Builds the fixed name table of fifteen entries used to convert Kind to and from its
        // attribute form. It is built once per type, before first use.
        EnumElement.ElementNames = new IndexedNames(new string[]
        {
            AnimationEffectCollection.b("ÆÌÏÃÂÍÄÍÍÙÃÄÍÂÈÐÊÉÁÀĺÄÌÔÄĸÉĽÄÂÀÀĺÃĹÄÈÀÐÊÉÁÀÍÉÊÔÍĸÀÅÅ", 1),
            AnimationEffectCollection.b("ÆÌÏÃÂÍÄÍÍÙÃÄÍÂÈÐÊÉÁÀĺÄÌÔÄĸÍÉÂÒÆÅ", 1),
            AnimationEffectCollection.b("ÆÌÏÄÂÊĸÍÉÍÀĺȾɺÆÌÏÍÉÍÀÂÆÈÐ", 1),
            AnimationEffectCollection.b("ÆÌÏÄÂÊĸÍÉÍÀĺȾɺÍÉÍÀÂÆÈÐ", 1),
            AnimationEffectCollection.b("ÆÌÏÄÂÊĸÍÉÍÀĺȾɺÀÆÏÆÈÐÊÉÁÀ", 1),
            AnimationEffectCollection.b("ÆÌÏÄÂÊĸÍÉÍÀĺȾɺÆÇÔÌÀÈÉÌÔÉÊ", 1),
            AnimationEffectCollection.b("ÆÌÏÄÂÊĸÍÉÍÀĺȾɺÃÀÀÀÈÚÄÍÉÀÅÆÈÐ", 1),
            AnimationEffectCollection.b("ÆÌÏÇÉÇľܿĺȾɺÆÌսܸÃÀÈÒÊķ̽ĸÉÍÈÐÍʿܶÊÃÅÅÌÊÐ", 1),
            AnimationEffectCollection.b("ÆÌÏÄÂÊĸÍÉÍÀĺȾɺÆÅÇÚÊÍĸÉľÚÆÍÊÉÁÀ", 1),
            AnimationEffectCollection.b("ÆÌÏÇÉÇľܿĺȾɺÃÍÊÚÔÉӸ¾ÈüÃÀĸÌÊĽÇÌÚÍ", 1),
            AnimationEffectCollection.b("ÆÌÏÆÈÐÊÉÁÀĺÍÉÍÀÂÆÈÐÊÉÁÀ", 1),
            AnimationEffectCollection.b("ÆÌÏÄÂÊĸÆÊÊÔÄĽÌÔÐÔÀÍÉÂÔÍ", 1),
            AnimationEffectCollection.b("ÆÌÏÇÉÇľܿĺȾɺÄÍÊÚÔÉӸÈÍÔÐĸÀÌÈÆÌÏÀÈĻŸÆÌսǺĸǸƺŻŰżźƿƽƹƻżнƻƺżƿźƿſŻżżżŻƿżƿŻſżƿźƾżƺźſżżżƾżϿȞǹǼǵǼǹǻǸǺǵǹϿŹſƿżżſżżżŹƾżſſŹƾŻ¿żżżżżżżżżżżżżżżżżżżżżżżżżżżżżżżżżżżżżżżżżŻżżżżżżżżżżżżżżżżżżżżż¾ǰȡȣȧǹżżżżżżżżżżżżżżżżżżżżż", 1),
            AnimationEffectCollection.b("", 1),
            AnimationEffectCollection.b("", 1)
        });
        EnumElement.RootName = AnimationEffectCollection.b("ÆÌÏÌÂ", 1);
    }

    internal static readonly IndexedNames ElementNames;

    internal static readonly string RootName;
}
internal class ElementWrapper
{
    /// <summary>
    /// Only the element is stored, and the flag has no effect on the wrapper's state.
    /// </summary>
    internal ElementWrapper(PresentationFile element, bool option)
    {
        this.element = element;
    }

    internal PresentationFile Element
    {
        get { return this.element; }
    }

    private PresentationFile element;
}
