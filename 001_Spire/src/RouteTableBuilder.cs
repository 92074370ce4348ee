/*
 * Orders a set of layout rules into a resolution sequence and applies them to trees of chart
 * nodes. Nodes registered through Attach are kept in a list. RunInitialization first reorders the
 * rule list with BuildRouteTables, then resolves every rule against each registered node and
 * passes SmartArtLayoutEngine visitors the node so they can arrange it. BuildRouteTables also
 * fills the four arrays returned by FirstRoutes through FourthRoutes, so those accessors reflect
 * the last initialization run. Separately, ProcessEntries walks each registered tree and, for each
 * entry in the column given to the constructor, either links target nodes to a source node or sets
 * a fixed value on them.
 */
using System;
using System.Collections.Generic;

internal partial class RouteTableBuilder : Element2
{
    /// <summary>
    /// Entries that ApplyProperties enumerates for every node it visits; set once by the
    /// constructor.
    /// </summary>
    private Column2 properties;
    /// <summary>
    /// Root nodes in the order they were attached; RunInitialization and ProcessEntries walk only
    /// these.
    /// </summary>
    private List<ChartNode2> nodes;

    public override string Label()
    {
        return string.Empty;
    }

    /// <summary>
    /// Rules whose target and reference are both Descendant and whose reference is not Constant, in
    /// the order produced by BuildRouteTables.
    /// </summary>
    public LayoutRule[] FirstRoutes()
    {
        return firstRoutes;
    }

    public LayoutRule[] SecondRoutes()
    {
        return secondRoutes;
    }

    public LayoutRule[] ThirdRoutes()
    {
        return thirdRoutes;
    }

    public LayoutRule[] FourthRoutes()
    {
        return fourthRoutes;
    }

    public RouteTableBuilder(Column2 slideMaster)
    {
        properties = slideMaster;
        nodes = new List<ChartNode2>();

    }

    /// <summary>
    /// Making this builder the node's style is what lets ComputeRuleValue later read
    /// node.Style().Items() for referenced rules.
    /// </summary>
    public override void Attach(ChartNode2 slide, ChartItem2 effect)
    {
        nodes.Add(slide);
        slide.Style(this);
    }

    /// <summary>
    /// The rule list is reordered once, before any node is resolved. Each node has the whole
    /// ordered list applied before its visitor arranges it.
    /// </summary>
    protected override void RunInitialization()
    {
        this.BuildRouteTables();
        foreach (ChartNode2 slide in nodes)
        {
            ResolveRules(slide);
            SmartArtLayoutEngine root = slide.Visitor() as SmartArtLayoutEngine;
            if (root != null)
            {
                root.ArrangeShapes(slide);
            }
        }

    }

    /// <summary>
    /// Applies each rule, in current Items() order, to the nodes it resolves from the given node. A
    /// rule that resolves to no nodes is skipped.
    /// </summary>
    private void ResolveRules(ChartNode2 node)
    {
        foreach (LayoutRule rule in Items())
        {
            List<ChartNode2> collection = rule.ResolveNodes(node);
            if (collection.Count <= 0)
            {
                continue;
            }
            // A constant or reference-less rule with value 0 is ignored unless its operator is
            // LessOrEqual. For example, a constant 0 with Equal writes nothing, while LessOrEqual
            // 0 still proceeds.
            if ((rule.ReferenceType() == ShapeProperty.Constant) || (rule.ReferenceType() == ShapeProperty.None))
            {
                if ((rule.Value() == 0.0) && (rule.Operator() != RouteKind.LessOrEqual))
                {
                    continue;
                }
            }
            bool flag = true;
            // For size properties, only LessOrEqual or None rules are applied here. Non-size
            // properties pass whatever their operator.
            if (GeometryHelper.IsSizeProperty(rule.PropertyType()))
            {
                flag = (rule.Operator() == RouteKind.LessOrEqual) || (rule.Operator() == RouteKind.None);
            }
            if (!flag)
            {
                continue;
            }
            // The value is computed once against the node the rules were resolved from and reused
            // for every target.
            double num2 = this.ComputeRuleValue(rule, node);
            foreach (ChartNode2 target in collection)
            {
                // If a Relative reference gave 0 on the source node, it is recomputed against the
                // current target. Because num2 is overwritten, later targets reuse that value
                // unless it is still 0.
                if ((num2 == 0.0) && (rule.ReferenceType() == ShapeProperty.Relative))
                {
                    num2 = this.ComputeRuleValue(rule, target);
                }
                double d = target.GetResult(rule.PropertyType());
                // Writes when the target has no result yet (0), or when the value differs and the
                // rule's target is not Descendant. For example, with an existing 5 and a new 8, a
                // Self or Child rule writes 8, while a Descendant rule keeps 5.
                if ((d == 0.0) || ((d != num2) && (rule.Target() != Level2.Descendant)))
                {
                    target.SetResult(rule.PropertyType(), num2);
                }
            }
        }
    }

    /// <summary>
    /// Tries each source in turn: the constant value; a Descendant reference scaled by Measure; a
    /// matching rule in the node's style, evaluated recursively and scaled by Measure; a size
    /// reference read from the node itself; a Relative reference with a minimum. Otherwise it
    /// returns 0.
    /// </summary>
    private double ComputeRuleValue(LayoutRule rule, ChartNode2 node)
    {
        double num = 0.0;
        if ((rule.ReferenceType() == ShapeProperty.Constant) || (rule.ReferenceType() == ShapeProperty.None))
        {
            return rule.Value();
        }
        if (rule.ReferenceTarget() == Level2.Descendant)
        {
            return this.CalculateValue(node, rule.ReferenceType(), rule.Target(), node.Measure(rule));
        }
        LayoutRule option = null;
        if (node.Style() != null)
        {
            foreach (LayoutRule option2 in node.Style().Items())
            {
                // The first style rule that returns 1 from CompareTo against this rule and writes
                // exactly the referenced property, target, name and point, with operator None or
                // LessOrEqual, is used.
                if ((option2.CompareTo(rule) == 1) && (option2.PropertyType() == rule.ReferenceType()) && (option2.Target() == rule.ReferenceTarget()) && (option2.TargetName() == rule.ReferenceName()) && (option2.PointType() == rule.ReferencePointType()) && ((option2.Operator() == RouteKind.None) || (option2.Operator() == RouteKind.LessOrEqual)))
                {
                    option = option2;
                    break;
                }
            }
        }
        if (option != null)
        {
            // Chains through the referenced rule. For example, a referenced constant 40 with
            // Measure 0.5 gives 20.
            return this.ComputeRuleValue(option, node) * node.Measure(rule);
        }
        if (GeometryHelper.IsSizeProperty(rule.ReferenceType()))
        {
            return this.CalculateValue(node, rule.ReferenceType(), Level2.Self, node.Measure(rule));
        }
        if (rule.ReferenceType() == ShapeProperty.Relative)
        {
            // The computed value is raised to at least the unit size derived from the owner's
            // scale, then multiplied by Factor. For example, computed 2, minimum 5 and Factor 3
            // give 15. If Metrics().Source() is null, the result stays 0.
            double num2 = node.ComputeValue(rule.ReferenceType());
            if (node.Metrics().Source() != null)
            {
                double minimum = GeometryHelper.GetUnitSize(this.Owner().Scale);
                if (num2 < minimum)
                {
                    num = minimum * rule.Factor();
                }
                else
                {
                    num = num2 * rule.Factor();
                }
            }
        }
        return num;
    }

    private double CalculateValue(ChartNode2 node, ShapeProperty property, Level2 level, double factor)
    {
        // The Descendant level reads ComputeValue and every other level reads GetCurrent; the
        // chosen value is multiplied by factor.
        return (((level != Level2.Descendant) ? node.GetCurrent(property) : node.ComputeValue(property)) * factor);
    }

    /// <summary>
    /// Returns, in Items() order, a new list of the rules the predicate accepts.
    /// </summary>
    private List<LayoutRule> Filter(RouteFilter filter)
    {
        List<LayoutRule> list = new List<LayoutRule>();
        foreach (LayoutRule rule in this.Items())
        {
            if (filter(rule))
            {
                list.Add(rule);
            }
        }
        return list;
    }

    /// <summary>
    /// Rebuilds Items() in resolution order. Constant or reference-less rules come first in their
    /// original order, then Descendant-targeted rules, then Self and Child rules grouped by target
    /// name in context order. Unplaced rules are appended last.
    /// </summary>
    private void BuildRouteTables()
    {
        List<LayoutRule> list = new List<LayoutRule>();
        List<LayoutRule> list2 = new List<LayoutRule>();
        foreach (LayoutRule rule in this.Items())
        {
            if ((rule.ReferenceType() == ShapeProperty.Constant) || (rule.ReferenceType() == ShapeProperty.None))
            {
                list.Add(rule);
            }
            else
            {
                list2.Add(rule);
            }
        }
        Dictionary<Level2, List<LayoutRule>> dictionary = GroupByTarget((IEnumerable<LayoutRule>) list2);
        if (dictionary.ContainsKey(Level2.Descendant))
        {
            SortInto((IEnumerable<LayoutRule>) dictionary[Level2.Descendant], list);
        }
        // Named groups follow this order of contexts: the builder's own ChartContext items, then
        // the container's contents.
        List<ChartContext> list3 = this.ItemsOfType<ChartContext>().ToList();
        list3.AddRange((IEnumerable<ChartContext>) this.Container().Contents().ToList());
        if (dictionary.ContainsKey(Level2.Self))
        {
            OrderByContext((IEnumerable<LayoutRule>) dictionary[Level2.Self], (IEnumerable<ChartContext>) list3, list);
        }
        if (dictionary.ContainsKey(Level2.Child))
        {
            OrderByContext((IEnumerable<LayoutRule>) dictionary[Level2.Child], (IEnumerable<ChartContext>) list3, list);
        }
        // Rules with other targets, or whose names match no context label, are not yet placed.
        // They are appended in their original order.
        if (list.Count < this.Items().GetCount())
        {
            foreach (LayoutRule rule in this.Items())
            {
                if (!list.Contains(rule))
                {
                    list.Add(rule);
                }
            }
        }
        // Taken before Items() is cleared, so this array keeps the original order and can include
        // GreaterOrEqual rules that the rebuild below drops.
        this.fourthRoutes = this.Filter(new RouteFilter(IsUnconstrained)).ToArray();
        this.Items().Clear();
        foreach (LayoutRule sr2 in list)
        {
            // A GreaterOrEqual rule is dropped when another Equal size rule matches it on target,
            // name, property, reference name, reference type and point type. Every other rule is
            // re-added in the new order.
            if (sr2.Operator() != RouteKind.GreaterOrEqual)
            {
                this.Items().Add(sr2);
                continue;
            }
            bool flag = false;
            foreach (LayoutRule other in list)
            {
                if ((other != sr2) && (other.Operator() == RouteKind.Equal) && GeometryHelper.IsSizeProperty(other.PropertyType()) && (other.TargetName() == sr2.TargetName()) && (other.Target() == sr2.Target()) && (other.PropertyType() == sr2.PropertyType()) && (other.ReferenceName() == sr2.ReferenceName()) && (other.ReferenceType() == sr2.ReferenceType()) && (other.PointType() == sr2.PointType()))
                {
                    flag = true;
                    break;
                }
            }
            if (!flag)
            {
                this.Items().Add(sr2);
            }
        }
        // All three arrays come from the rebuilt Items(), so they follow resolution order. Rules
        // with a Constant reference type are excluded from all three.
        this.thirdRoutes = this.Filter(new RouteFilter(IsNonDescendant)).ToArray();
        this.secondRoutes = this.Filter(new RouteFilter(IsDescendantToOther)).ToArray();
        this.firstRoutes = this.Filter(new RouteFilter(IsDescendantToDescendant)).ToArray();
    }

    /// <summary>
    /// Appends the rules that reference Descendant, then the rest, each block sorted by
    /// LayoutRule's own comparison. Entries already in result are kept ahead of them.
    /// </summary>
    private static void SortInto(IEnumerable<LayoutRule> rules, List<LayoutRule> result)
    {
        List<LayoutRule> list = new List<LayoutRule>();
        List<LayoutRule> list2 = new List<LayoutRule>();
        foreach (LayoutRule rule in rules)
        {
            if (rule.ReferenceTarget() == Level2.Descendant)
            {
                list.Add(rule);
            }
            else
            {
                list2.Add(rule);
            }
        }
        list.Sort();
        list2.Sort();
        result.AddRange(list);
        result.AddRange(list2);
    }

    /// <summary>
    /// Unnamed rules go first, then named groups in the order their names appear among the
    /// contexts. Each group is removed once appended, so a repeated label adds nothing more. Groups
    /// whose name matches no context stay for the final append in BuildRouteTables.
    /// </summary>
    private static void OrderByContext(IEnumerable<LayoutRule> sortedEffects, IEnumerable<ChartContext> animations, List<LayoutRule> newSortedEffects)
    {
        Dictionary<string, List<LayoutRule>> dictionary = GroupByName(sortedEffects);
        if (dictionary.ContainsKey(string.Empty))
        {
            SortInto(dictionary[string.Empty], newSortedEffects);
            dictionary.Remove(string.Empty);
        }
        foreach (ChartContext context in animations)
        {
            if (dictionary.ContainsKey(context.Label()))
            {
                SortInto(dictionary[context.Label()], newSortedEffects);
                dictionary.Remove(context.Label());
            }
        }
    }

    /// <summary>
    /// Keeps input order within each target group.
    /// </summary>
    private static Dictionary<Level2, List<LayoutRule>> GroupByTarget(IEnumerable<LayoutRule> rules)
    {
        Dictionary<Level2, List<LayoutRule>> dictionary = new Dictionary<Level2, List<LayoutRule>>();
        foreach (LayoutRule rule in rules)
        {
            List<LayoutRule> list;
            if (!dictionary.ContainsKey(rule.Target()))
            {
                list = new List<LayoutRule>();
                dictionary.Add(rule.Target(), list);
            }
            else
            {
                list = dictionary[rule.Target()];
            }
            list.Add(rule);
        }
        return dictionary;
    }

    /// <summary>
    /// Keeps input order within each name group. TargetName is a dictionary key here, so it must
    /// not be null.
    /// </summary>
    private static Dictionary<string, List<LayoutRule>> GroupByName(IEnumerable<LayoutRule> rules)
    {
        Dictionary<string, List<LayoutRule>> dictionary = new Dictionary<string, List<LayoutRule>>();
        foreach (LayoutRule rule in rules)
        {
            List<LayoutRule> list;
            if (!dictionary.ContainsKey(rule.TargetName()))
            {
                list = new List<LayoutRule>();
                dictionary.Add(rule.TargetName(), list);
            }
            else
            {
                list = dictionary[rule.TargetName()];
            }
            list.Add(rule);
        }
        return dictionary;
    }

    private static bool IsDescendantToDescendant(LayoutRule rule)
    {
        return ((rule.Target() == Level2.Descendant) && (rule.ReferenceTarget() == Level2.Descendant) && (rule.ReferenceType() != ShapeProperty.Constant));
    }

    private static bool IsDescendantToOther(LayoutRule rule)
    {
        return ((rule.Target() == Level2.Descendant) && (rule.ReferenceTarget() != Level2.Descendant) && (rule.ReferenceType() != ShapeProperty.Constant));
    }

    private static bool IsNonDescendant(LayoutRule rule)
    {
        return ((rule.Target() != Level2.Descendant) && (rule.ReferenceType() != ShapeProperty.Constant));
    }

    /// <summary>
    /// Selects the rules stored as the fourth route table.
    /// </summary>
    private static bool IsUnconstrained(LayoutRule rule)
    {
        return (rule.Operator() == RouteKind.None);
    }


    /// <summary>
    /// Starts ApplyProperties at each registered root; it then recurses through every child.
    /// </summary>
    public void ProcessEntries()
    {
        foreach (ChartNode2 slide in nodes)
        {
            ApplyProperties(slide);
        }
    }

    /// <summary>
    /// For each entry, finds one source and all targets under this node. With a source and
    /// LineHeight 0, each target gets a link to the source's PrimaryUnit scaled by ScaleFactor.
    /// Otherwise a fixed value is set, even when a source exists. The method then recurses, so
    /// every entry is evaluated at each level.
    /// </summary>
    private void ApplyProperties(ChartNode2 slide)
    {
        foreach (ParagraphProperties2 effective in properties)
        {
            ChartNode2 source = this.FindSource(slide, effective);
            List<ChartNode2> list = new List<ChartNode2>();
            this.CollectTargets(list, slide, effective);
            foreach (ChartNode2 local2 in list)
            {
                if ((source != null) && (effective.LineHeight == 0f))
                {
                    ChartLink link = new ChartLink(source, effective.PrimaryUnit, effective.ScaleFactor);
                    local2.AddLink(effective.SecondaryUnit, link);
                }
                else
                {
                    // For example, LineHeight 127 gives 360, and LineHeight 0 with no source gives
                    // 0.
                    local2.SetCurrent(effective.SecondaryUnit, ((effective.LineHeight * 360.0) / 127.0));
                }
            }
        }
        foreach (ChartNode2 local3 in slide.Children())
        {
            this.ApplyProperties(local3);
        }
    }

    /// <summary>
    /// Descendant alignment means the node itself and None means no source. Otherwise, direct
    /// children are searched, and the first match is returned.
    /// </summary>
    private ChartNode2 FindSource(ChartNode2 node, ParagraphProperties2 settings)
    {
        if (settings.SecondaryAlignment == Level2.Descendant)
        {
            return node;
        }
        if (settings.SecondaryAlignment == Level2.None)
        {
            return null;
        }
        foreach (ChartNode2 local in node.Children())
        {
            // A child whose context label equals the entry's Label is returned at once.
            if (local.Context().Label() == settings.Label)
            {
                return local;
            }
            // With an empty FontName, a child also matches when its model matches EndLevel. If one
            // of its geometry items matches instead, the sibling whose model is that item is
            // returned, not the child itself.
            if (settings.FontName == string.Empty)
            {
                if (local.IsMatch(local.Model().Category(), settings.EndLevel))
                {
                    return local;
                }
                foreach (ChartItem2 local3 in local.Geometry())
                {
                    if (local3.IsMatch(local3.Category(), settings.EndLevel))
                    {
                        foreach (ChartNode2 local5 in local.Parent().Children())
                        {
                            if (local5.Model() == local3)
                            {
                                return local5;
                            }
                        }
                    }
                }
            }
            // Child alignment searches each child's subtree before the next sibling, giving a
            // depth-first first hit. Other alignments look only at direct children.
            if (settings.SecondaryAlignment == Level2.Child)
            {
                ChartNode2 local8 = this.FindSource(local, settings);
                if (local8 != null)
                {
                    return local8;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Uses the same alignment rules as FindSource but collects every match. Matches are made
    /// against FontName and StartLevel.
    /// </summary>
    private void CollectTargets(List<ChartNode2> targets, ChartNode2 node, ParagraphProperties2 settings)
    {
        if (settings.HorizontalAlignment == Level2.Descendant)
        {
            targets.Add(node);
            return;
        }
        // A None target alignment yields no targets.
        if (settings.HorizontalAlignment == Level2.None)
        {
            return;
        }
        foreach (ChartNode2 local in node.Children())
        {
            if (local.Context().Label() == settings.FontName)
            {
                targets.Add(local);
            }
            else if (settings.FontName == string.Empty)
            {
                bool flag = local.IsMatch(local.Model().Category(), settings.StartLevel);
                foreach (ChartItem2 local2 in local.Geometry())
                {
                    if (local2.IsMatch(local2.Category(), settings.StartLevel))
                    {
                        flag = true;
                    }
                }
                if (flag)
                {
                    targets.Add(local);
                }
            }
            // Child alignment recurses into every child, matched or not, so a node can be added
            // and then its matching descendants after it.
            if (settings.HorizontalAlignment == Level2.Child)
            {
                this.CollectTargets(targets, local, settings);
            }
        }
    }

    /// <summary>
    /// Gathers ChartContext items depth-first. Other elements are always descended into, but
    /// contexts only when recursive is true.
    /// </summary>
    private void CollectContexts(Element2 element, List<ChartContext> contexts, bool recursive)
    {
        foreach (Element2 local in element.Items())
        {
            if (local is ChartContext)
            {
                contexts.Add((ChartContext)local);
                if (recursive)
                {
                    this.CollectContexts(local, contexts, recursive);
                }
            }
            else
            {
                this.CollectContexts(local, contexts, recursive);
            }
        }
    }
}
