/*
 * Provides the shared base for layout algorithms that size and position chart nodes. CreateFor
 * picks one of ten concrete subclasses from the paragraph's node type, and the instance then runs
 * passes over a ChartNode2 tree. The passes resolve style rules on a node, copy values from source
 * nodes to target nodes, equalize or clamp values across GroupMarker-driven nodes, scale children
 * to fit an available size, and compute anchor offsets. Comparisons throughout use IsRatioClose,
 * which is true when two magnitudes differ by more than about 0.01%.
 */
using System;
using System.Collections.Generic;

internal abstract class ShapeBase : Element2
{
    /// <summary>
    /// Only CreateFor assigns this field, so Placement stays null on a shape created any other way.
    /// </summary>
    private TextStyleBase placement;

    /// <summary>
    /// Created on first read of ChildList, so that property never returns null.
    /// </summary>
    private List<ChartNode2> children;

    /// <summary>
    /// Cached by Group after the first lookup that returns non-null.
    /// </summary>
    private ChartContext group;

    public abstract bool IsApplicable(ChartNode2 node);

    /// <summary>
    /// Maps the paragraph's node type to a concrete shape, then attaches the placement derived from
    /// the same paragraph.
    /// </summary>
    public static ShapeBase CreateFor(Paragraph2 paragraph)
    {
        ShapeBase shape;
        switch (paragraph.asmg)
        {
            case NodeType.spr3160:
                shape = new SmartArtLayoutEngine();
                break;
            case NodeType.spr3161:
                shape = new GridPanel();
                break;
            case NodeType.spr3162:
                shape = new spr11823();
                break;
            case NodeType.spr3163:
                shape = new ItemLayoutEngine();
                break;
            case NodeType.spr3164:
                shape = new LineGeometry();
                break;
            case NodeType.spr3165:
                shape = new ContainerGeometry();
                break;
            case NodeType.spr3166:
                shape = new spr7919();
                break;
            case NodeType.spr3167:
                shape = new NodeGeometry();
                break;
            case NodeType.spr3168:
                shape = new GroupNode();
                break;
            case NodeType.spr3169:
                shape = new GroupMarker();
                break;
            default:
                // Any node type outside the ten listed cases throws, so no shape is returned
                // without a known subclass.
                throw new ConditionException("Unsupported layout node type.");
        }
        shape.placement = TextStyleBase.qeq(paragraph);
        return shape;
    }

    public TextStyleBase Placement
    {
        get
        {
            return this.placement;
        }
    }

    public virtual bool IsPlaceholder
    {
        get
        {
            return false;
        }
    }

    public virtual bool IsResizable
    {
        get
        {
            return true;
        }
    }

    public virtual bool IsLocked
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Derived from IsLocked, so a subclass that overrides IsLocked changes both properties
    /// together.
    /// </summary>
    public virtual bool IsUnlocked
    {
        get
        {
            return !this.IsLocked;
        }
    }

    public ChartContext Group
    {
        get
        {
            // A null result is not cached, so eie is called again on every read until it returns
            // an object.
            if (this.group == null)
            {
                this.group = this.eie<ChartContext>();
            }
            return this.group;
        }
    }

    public List<ChartNode2> ChildList
    {
        get
        {
            if (this.children == null)
            {
                this.children = new List<ChartNode2>();
            }
            return this.children;
        }
    }

    public virtual void OnShapeAdded(ChartNode2 node)
    {
    }

    /// <summary>
    /// Scale per axis is available size over the node's metric (gpc or gpf). For example, 80
    /// available over 100 gives 0.8, and every child is then distributed on that axis by 0.8. A
    /// scale of 0.9999 or more leaves that axis untouched. Returns true if either axis was scaled.
    /// </summary>
    public virtual bool PlaceWithin(ChartNode2 node, AvailableSize size)
    {
        double scaleX = size.astt() / node.Metrics.gpc();
        double scaleY = size.astr() / node.Metrics.gpf();
        foreach (ChartNode2 child in node.efw())
        {
            if (IsNearlyUnit(scaleX))
            {
                child.Distribute(scaleX, ShapeProperty.Width);
            }
            if (IsNearlyUnit(scaleY))
            {
                child.Distribute(scaleY, ShapeProperty.Height);
            }
        }
        if (IsNearlyUnit(scaleX))
        {
            return true;
        }
        return IsNearlyUnit(scaleY);
    }

    public virtual void ApplyScale(ChartNode2 node, double scale)
    {
    }

    /// <summary>
    /// Multiplies the two components of the ratio built from efz and ega by the node's goj and goo
    /// metrics.
    /// </summary>
    public virtual LayoutSize GetSize(ChartNode2 node)
    {
        LayoutSize ratio = LayoutSize.aqmz(node.efz(), node.ega());
        return new LayoutSize(ratio.aqmw() * node.Metrics.goj(), ratio.aqmx() * node.Metrics.goo());
    }

    /// <summary>
    /// The base returns false for every property, so Update never assigns a value unless a subclass
    /// enables that property.
    /// </summary>
    public virtual bool IsEnabledFor(ShapeProperty property)
    {
        return false;
    }

    /// <summary>
    /// For each tzg rule, scales the node's computed and result values of the source property by
    /// Measure. The rule applies only when those two values differ, and it is skipped if an
    /// ancestor rule already targets this node for the same property.
    /// </summary>
    public virtual void ResolveRules(ChartNode2 node)
    {
        if (node.Style != null)
        {
            SpacingCalculator calculator = new SpacingCalculator();
            LayoutRule[] rules = node.Style.tzg();
            for (int i = 0; i < rules.Length; i++)
            {
                LayoutRule rule = rules[i];
                double factor = node.Measure(rule);
                double value = node.ComputeValue(rule.aljv()) * factor;
                double limit = node.GetResult(rule.aljv()) * factor;
                // Skipping ancestor-linked properties keeps this node from overriding a value that
                // an ancestor's tzi rule assigns to it.
                if (!IsRatioClose(value, limit) || IsLinkedFromAncestor(node, rule.aljq()))
                {
                    continue;
                }
                // The route kind decides how the value is fed into the holder: Greater uses sez,
                // Exact uses sey, and every other kind uses sfa.
                DoubleHolder holder = calculator.sep(node, rule.aljq());
                switch (rule.alka())
                {
                    case RouteKind.Greater:
                        holder.sez(value);
                        break;
                    case RouteKind.Exact:
                        holder.sey(value);
                        break;
                    default:
                        holder.sfa(value);
                        break;
                }
                // The flag is set if any engine entry for this property has an infinite airg. The
                // loop does not stop at the first match.
                bool infinite = false;
                if (node.Engine != null && node.Engine.adpf() != null)
                {
                    for (int j = 0; j < node.Engine.adpf().__n5feceb66ffc86f38d952786c(); j++)
                    {
                        if (rule.aljq() == node.Engine.adpf().__n5feceb66ffc86f38d952786c(j).airk && float.IsInfinity(node.Engine.adpf().__n5feceb66ffc86f38d952786c(j).airg))
                        {
                            infinite = true;
                        }
                    }
                }
                Node owner = null;
                if (infinite && node.Root != null && node.Root.GetResult(rule.aljq()) > 0.0 && node.Metrics != null)
                {
                    owner = node.Metrics.god() as Node;
                }
                // When the owner's paragraph type matches tzm, the root's positive result for the
                // property wins. Otherwise the holder's resolved value is written.
                if (owner != null && owner.ecl != null && owner.ecl.glt != null && Paragraph2.tzm == owner.ecl.glt.awjx)
                {
                    node.SetCurrent(rule.aljq(), node.Root.GetResult(rule.aljq()));
                }
                else
                {
                    node.SetCurrent(rule.aljq(), holder.sey());
                }
            }
        }
    }

    /// <summary>
    /// Properties for which bcam is true are never treated as linked. For other properties, the
    /// whole parent chain is searched up to the root.
    /// </summary>
    private static bool IsLinkedFromAncestor(ChartNode2 node, ShapeProperty property)
    {
        if (!GeometryHelper.bcam(property))
        {
            ChartNode2 parent = node.Parent;
            while (parent != null)
            {
                if (HasRuleFor(property, parent, node))
                {
                    return true;
                }
                parent = parent.Parent;
            }
        }
        return false;
    }

    /// <summary>
    /// Checks the owner's tzi rules, which are the same rule set ApplyLayout uses, for one that
    /// targets this property and lists the child among its targets.
    /// </summary>
    private static bool HasRuleFor(ShapeProperty property, ChartNode2 owner, ChartNode2 child)
    {
        if (owner.Style != null)
        {
            LayoutRule[] array = owner.Style.tzi();
            for (int i = 0; i < array.Length; i++)
            {
                LayoutRule rule = array[i];
                if (rule.aljq() == property && rule.alkb(owner).Contains(child))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Pulls values from each tzh rule's source node into this node. The source must exist and pass
    /// HasContent, and its current and result values, scaled by Measure, must differ.
    /// </summary>
    public virtual bool Update(ChartNode2 node)
    {
        bool result = true;
        if (node.Style != null)
        {
            LayoutRule[] rules = node.Style.tzh();
            for (int i = 0; i < rules.Length; i++)
            {
                LayoutRule rule = rules[i];
                ChartNode2 source = rule.alkc(node);
                if (source != null && HasContent(source))
                {
                    double factor = node.Measure(rule);
                    double value = source.GetCurrent(rule.aljv()) * factor;
                    double limit = source.GetResult(rule.aljv()) * factor;
                    if (IsRatioClose(value, limit))
                    {
                        double current = node.ComputeValue(rule.aljq());
                        // Assigns only for the Default route, only when the value differs from the
                        // node's current computed value, and only for properties enabled by
                        // IsEnabledFor.
                        if (rule.alka() == RouteKind.Default && IsRatioClose(value, current) && this.IsEnabledFor(rule.aljq()))
                        {
                            node.SetCurrent(rule.aljq(), value);
                            // The result drops to false once an assignment leaves the computed
                            // value exactly equal to what was set.
                            result &= node.ComputeValue(rule.aljq()) != value;
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Pushes each tzi rule's source value, scaled by Measure, onto every target the rule lists.
    /// Sources that fail HasContent are skipped, as are targets whose current value already
    /// matches.
    /// </summary>
    public virtual bool ApplyLayout(ChartNode2 node)
    {
        bool result = true;
        if (node.Style != null)
        {
            SpacingCalculator calculator = new SpacingCalculator();
            LayoutRule[] rules = node.Style.tzi();
            for (int i = 0; i < rules.Length; i++)
            {
                LayoutRule rule = rules[i];
                ChartNode2 source = rule.alkc(node);
                if (source == null || !HasContent(source))
                {
                    continue;
                }
                foreach (ChartNode2 target in rule.alkb(node))
                {
                    // A Height rule fed from Spacing is skipped for targets whose gpn flag is set.
                    if (rule.aljq() == ShapeProperty.Height && rule.aljv() == ShapeProperty.Spacing && target.Metrics.gpn())
                    {
                        continue;
                    }
                    double factor = node.Measure(rule);
                    double value = source.ComputeValue(rule.aljv()) * factor;
                    double limit = source.GetResult(rule.aljv()) * factor;
                    // A source value that matches its result value is skipped, except on the Exact
                    // route, which applies regardless.
                    if (!IsRatioClose(value, limit) && rule.alka() != RouteKind.Exact)
                    {
                        continue;
                    }
                    double current = target.ComputeValue(rule.aljq());
                    if (!IsRatioClose(value, current))
                    {
                        continue;
                    }
                    DoubleHolder holder = calculator.sep(target, rule.aljq());
                    switch (rule.alka())
                    {
                        case RouteKind.Default:
                            holder.sfa(value);
                            break;
                        case RouteKind.Greater:
                            holder.sez(value);
                            break;
                        case RouteKind.Exact:
                            holder.sey(value);
                            break;
                        default:
                            // For other route kinds, sfa is fed only when the rule is not Primary
                            // with both properties passing bcam, the secondary level is not
                            // Secondary, and the current value is larger in magnitude than the new
                            // one or is zero.
                            if (!(rule.aljr() == Level2.Primary && GeometryHelper.bcam(rule.aljq()) && GeometryHelper.bcam(rule.aljv()))
                                && rule.alju() != Level2.Secondary
                                && (Math.Abs(current) > Math.Abs(value) || current == 0.0))
                            {
                                holder.sfa(value);
                            }
                            break;
                    }
                    // The target is written only when the holder's resolved value lands within
                    // 0.01% of the rule value, or both are zero.
                    if (!IsRatioClose(holder.sey(), value))
                    {
                        target.SetCurrent(rule.aljq(), holder.sey());
                        result &= target.ComputeValue(rule.aljq()) != value;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// For each engine label, runs the GroupMarker check on every node the label selects. For
    /// Primary labels, gpx is called on the node's metrics first. The result is true only if every
    /// check returned true.
    /// </summary>
    public bool VerifyText(ChartNode2 node)
    {
        bool result = true;
        if (node.Engine != null)
        {
            Label[] array = node.Engine.adpe();
            for (int i = 0; i < array.Length; i++)
            {
                Label label = array[i];
                foreach (ChartNode2 item in label.azvw(node))
                {
                    if (label.azvq() == Level2.Primary)
                    {
                        item.Metrics.gpx();
                    }
                    // Each item's Visitor must be a GroupMarker, because any other visitor type
                    // makes this cast throw InvalidCastException.
                    result &= ((GroupMarker)item.Visitor).__n5feceb66ffc86f38d952786c(item, label.azvu(), label.azvu());
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Equalizes heights for every tzj Height rule. Returns false if any node was changed.
    /// </summary>
    public bool IsAligned(ChartNode2 node)
    {
        bool result = true;
        if (node.Style != null)
        {
            LayoutRule[] array = node.Style.tzj();
            for (int i = 0; i < array.Length; i++)
            {
                LayoutRule rule = array[i];
                if (rule.aljq() == ShapeProperty.Height)
                {
                    result &= this.AlignValues(rule.alkb(node), rule.aljq());
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Clamps values for tzj rules and for non-Secondary engine labels whose property passes bcak.
    /// Returns false if any node was lowered.
    /// </summary>
    public bool CheckBounds(ChartNode2 node)
    {
        bool result = true;
        if (node.Style != null)
        {
            LayoutRule[] array = node.Style.tzj();
            for (int i = 0; i < array.Length; i++)
            {
                LayoutRule rule = array[i];
                if (GeometryHelper.bcak(rule.aljq()))
                {
                    result &= this.ClampValues(rule.alkb(node), rule.aljq());
                }
            }
        }
        if (node.Engine != null)
        {
            Label[] array2 = node.Engine.adpe();
            for (int j = 0; j < array2.Length; j++)
            {
                Label label = array2[j];
                if (label.azvq() != Level2.Secondary && GeometryHelper.bcak(label.azvs()))
                {
                    result &= this.ClampValues(label.azvv(node), label.azvs());
                }
            }
        }
        return result;
    }

    /// <summary>
    /// First finds the largest value among GroupMarker nodes that have gph set and the per-property
    /// flag (gpn for Height, gpm otherwise). Then raises every GroupMarker node that differs, even
    /// nodes without gph. For example, heights 30 and 45 both become 45. This method is only called
    /// with Height.
    /// </summary>
    private bool AlignValues(List<ChartNode2> nodes, ShapeProperty property)
    {
        bool result = true;
        double maximum = double.NaN;
        foreach (ChartNode2 item in nodes)
        {
            if (item.Visitor is GroupMarker && item.Metrics.gph())
            {
                bool eligible = property == ShapeProperty.Height ? item.Metrics.gpn() : item.Metrics.gpm();
                if (eligible)
                {
                    double value = item.ComputeValue(property);
                    if (double.IsNaN(maximum) || maximum < value)
                    {
                        maximum = value;
                    }
                }
            }
        }
        if (!double.IsNaN(maximum))
        {
            foreach (ChartNode2 item in nodes)
            {
                // Each raised node gets its gof flag set for Height, or goj otherwise, after its
                // value is set to the maximum.
                if (item.Visitor is GroupMarker)
                {
                    double value = item.ComputeValue(property);
                    if (IsRatioClose(value, maximum))
                    {
                        item.SetCurrent(property, maximum);
                        if (property == ShapeProperty.Height)
                        {
                            item.Metrics.gof(true);
                        }
                        else
                        {
                            item.Metrics.goj(true);
                        }
                        result = false;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Finds the smallest value among GroupMarker nodes with gph set and lowers larger ones to it.
    /// If no node qualifies, the minimum stays NaN and nothing changes.
    /// </summary>
    private bool ClampValues(List<ChartNode2> nodes, ShapeProperty property)
    {
        bool result = true;
        double minimum = double.NaN;
        foreach (ChartNode2 item in nodes)
        {
            if (item.Visitor is GroupMarker && item.Metrics.gph())
            {
                double value = item.ComputeValue(property);
                if (double.IsNaN(minimum) || minimum > value)
                {
                    minimum = value;
                }
            }
        }
        if (!double.IsNaN(minimum))
        {
            foreach (ChartNode2 item in nodes)
            {
                if (item.Visitor is GroupMarker && item.Metrics.gph())
                {
                    double value = item.ComputeValue(property);
                    // Values within 0.01% of the minimum are left alone. For example, with a
                    // minimum of 39.999, a value of 40 stays while 50 is lowered.
                    if (minimum < value && IsRatioClose(value, minimum))
                    {
                        item.SetValue(property, minimum);
                        result = false;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Appends the group's label to the runtime type name, or just the name when Group is null.
    /// </summary>
    public override string ToString()
    {
        string text = string.Empty;
        if (this.Group != null)
        {
            text = this.Group.Label();
        }
        return this.GetType().Name + text;
    }

    /// <summary>
    /// True for any value below 0.9999, including negatives, zero and NaN-free small ratios.
    /// PlaceWithin uses it to detect a shrink factor.
    /// </summary>
    protected static bool IsNearlyUnit(double value)
    {
        return value < 0.9999;
    }

    /// <summary>
    /// Compares magnitudes by the ratio of smaller to larger. For example, 99 and 100 give 0.99, so
    /// the result is true, while 5 and -5 give 1, so the result is false. Two zeros return false,
    /// and one zero against any non-zero returns true.
    /// </summary>
    protected static bool IsRatioClose(double first, double second)
    {
        if (first != 0.0 || second != 0.0)
        {
            first = Math.Abs(first);
            second = Math.Abs(second);
            return IsNearlyUnit(Math.Min(first, second) / Math.Max(first, second));
        }
        return false;
    }

    /// <summary>
    /// Offsets are computed per axis only when the available extent is at least the minimum extent.
    /// Otherwise that axis stays at 0. Center splits the spare space: 200 available and 100 sized
    /// gives 50. End uses all of it, which gives 100.
    /// </summary>
    protected static LayoutSize ComputeAnchor(ChartNode2 node, Stage stage, LayoutSpacing spacing)
    {
        BoxModel box = node.Metrics;
        AvailableSize size = new AvailableSize(box.goz(), box.gpd());
        AvailableSize minimum = new AvailableSize(box.gpc(), box.gpf());
        AvailableSize available = new AvailableSize(box.gpb(), box.gpe());
        double offsetX = 0.0;
        double offsetY = 0.0;
        if (available.astt() >= minimum.astt())
        {
            if (stage == Stage.Center)
            {
                offsetX = (available.astt() - size.astt()) / 2.0;
                // If the centered offset exceeds the node's own extent and the Width geometry is
                // positive, the offset is recomputed from size minus that width. For example, 500
                // available and 100 sized with width 60 gives 20.
                if (box.gol(GeometryProperty.Width) > 0.0 && offsetX > size.astt())
                {
                    offsetX = (size.astt() - box.gol(GeometryProperty.Width)) / 2.0;
                }
            }
            else if (stage == Stage.End)
            {
                offsetX = available.astt() - size.astt();
            }
        }
        if (available.astr() >= minimum.astr())
        {
            if (spacing == LayoutSpacing.Center)
            {
                offsetY = (available.astr() - size.astr()) / 2.0;
            }
            else if (spacing == LayoutSpacing.End)
            {
                offsetY = available.astr() - size.astr();
            }
        }
        return new LayoutSize(offsetX, offsetY);
    }

    /// <summary>
    /// An axis whose mode is None keeps the existing offset from gog or goi. The other axis takes
    /// the computed anchor, and both are written back through gol.
    /// </summary>
    protected static void ApplyAnchor(ChartNode2 node, Stage stage, LayoutSpacing spacing)
    {
        LayoutSize anchor = ComputeAnchor(node, stage, spacing);
        LayoutSize offset = new LayoutSize(stage == Stage.None ? node.Metrics.gog() : anchor.aqmw(), spacing == LayoutSpacing.None ? node.Metrics.goi() : anchor.aqmx());
        node.Metrics.gol(offset);
    }

    /// <summary>
    /// An enabled node always has content. A disabled node needs children plus a non-zero width,
    /// from goj or the computed width, and a non-zero height, from goo or the computed height. A
    /// disabled node with no children has none.
    /// </summary>
    protected static bool HasContent(ChartNode2 node)
    {
        if (node.IsEnabled)
        {
            return true;
        }
        if (node.efw().Count > 0)
        {
            if (node.Metrics.goj() == 0.0 && node.ComputeValue(ShapeProperty.Width) == 0.0)
            {
                return false;
            }
            if (node.Metrics.goo() != 0.0)
            {
                return true;
            }
            return node.ComputeValue(ShapeProperty.Height) != 0.0;
        }
        return false;
    }

    /// <summary>
    /// Shapes expose no caption text.
    /// </summary>
    public override string Caption
    {
        get
        {
            return string.Empty;
        }
    }
}
