/*
 * Converts animation effects to and from a tree of timing nodes. Reading starts at
 * ApplyTimingTree, which walks a sequence node depth-first through AddEffectChain and builds one
 * AnimationEffect per time node in CreateEffect; each behavior child is recognized by
 * GetCommonBehavior and filled by ReadBehaviorData. AssignClickGroups then numbers the effects.
 * Writing starts at BuildEffectTree, which creates a main or interactive sequence and, for each
 * effect whose target shape is in the registry, picks or creates grouping nodes before
 * ApplyEffectProperties writes the effect node and its behaviors. All writers share state in
 * effects.PPTXUnsupportedProps: a LastNodeId counter that supplies every new node id, the previous
 * group node, and running time totals that set the delays of later groups.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing.Animation;
using System;
using System.Collections.Generic;

/// <summary>
/// Stateless static helpers: every piece of working state comes in through the parameters or lives
/// in the collection's PPTXUnsupportedProps.
/// </summary>
internal class AnimationTimingBuilder
{
    /// <summary>
    /// Fills effects from a parsed sequence node and throws InvalidOperationException when the
    /// sequence is null. Click groups are assigned last because AssignClickGroups reads the parent
    /// nodes that CreateEffect stores while the effects are built.
    /// </summary>
    public static void ApplyTimingTree(AnimationEffectCollection effects, SequenceNode sequence, AnimationBinding binding)
    {
        if (sequence == null)
            throw new InvalidOperationException();

        // Only interactive sequences resolve a trigger shape. Only OnClick start conditions whose
        // child is an XmlElementMapper with the matching child name count, and if several match,
        // the last one wins.
        if (effects.PPTXUnsupportedProps.Kind() == MapKind.InteractiveSequence)
        {
            foreach (ItemHandle condition in sequence.Extensions().StartConditions().Items())
            {
                if (condition.Event() != TriggerEvent.OnClick)
                    continue;
                XmlElementMapper target = condition.Child().Value() as XmlElementMapper;
                if (target == null)
                    continue;
                if (target.ChildCollection().Name() == TextLineFormatCollection.b("G", 6))
                {
                    TextElement shapeTarget = target.ChildCollection().Value() as TextElement;
                    // A shape id missing from the binding makes FindShapeById return null, so
                    // TriggerShape becomes null. An IShape that is not a Shape makes the cast
                    // throw.
                    effects.TriggerShape = (Shape)FindShapeById(binding, shapeTarget.ShapeId());
                }
            }
        }

        if (sequence.Extensions().ChildNodes() != null)
        {
            foreach (ChildElement child in sequence.Extensions().ChildNodes().Items())
            {
                // Every top-level child must carry the expected name. Any other child throws
                // DocumentFormatException and stops the whole read, even if earlier children have
                // already produced effects.
                if (child.Name() != TextLineFormatCollection.b("Ǎ", 6))
                    throw new DocumentFormatException(TextLineFormatCollection.b("", 6));
                AlignFormat node = child.Value() as AlignFormat;
                // Top-level nodes are passed with a null parent, which AssignClickGroups later
                // turns into click group 0.
                AddEffectChain(effects, null, node, binding);
            }
        }

        AssignClickGroups(effects, sequence);
    }

    /// <summary>
    /// Numbers click groups from the top-level child nodes, in order, starting at 1. Each pass
    /// gives the current number to every effect whose parent node id is greater than the click
    /// node's id. Later passes overwrite earlier ones, so an effect keeps the number of the last
    /// click node whose id is below its parent's id. Example: click nodes with ids 3, 7 and 12 and
    /// a parent id of 9 give 1, then 2, and the third pass does not apply, so the effect ends at 2.
    /// </summary>
    private static void AssignClickGroups(AnimationEffectCollection effects, SequenceNode sequence)
    {
        if (effects == null || sequence == null || sequence.Extensions().ChildNodes() == null)
            return;
        ChildElement[] children = sequence.Extensions().ChildNodes().Items();
        if (children == null)
            return;

        int group = 1;
        foreach (ChildElement child in children)
        {
            AlignFormat clickNode = child.Value() as AlignFormat;
            // Children that are not AlignFormat are skipped before group++, so they do not use up
            // a group number.
            if (clickNode == null)
                continue;
            foreach (AnimationEffect effect in effects.PPTXUnsupportedProps.Effects())
            {
                // Effects without a parent are reset to group 0 on every pass.
                if (effect.PPTXUnsupportedProps.ParentNode() == null)
                    effect.PPTXUnsupportedProps.SetClickGroup(0);
                else if (effect.PPTXUnsupportedProps.ParentNode().TimeNode().Id() > clickNode.TimeNode().Id())
                    effect.PPTXUnsupportedProps.SetClickGroup(group);
            }
            group++;
        }
    }

    /// <summary>
    /// Depth-first, pre-order walk: each node's effect is added before its children's effects, so
    /// the effect list follows document order. Each child receives this node as its parent.
    /// </summary>
    public static void AddEffectChain(AnimationEffectCollection effects, AlignFormat parent, AlignFormat node, AnimationBinding binding)
    {
        ExtensionList2 timeNode = node.TimeNode();
        // A node whose PresetId equals int.MinValue minus one creates no effect, but its children
        // are still walked.
        if (timeNode.PresetId() != (long)int.MinValue - 1)
        {
            AnimationEffect effect = CreateEffect(effects, parent, timeNode, binding);
            // The effect is added to the internal list before RegisterEffect is called on the
            // collection.
            effects.PPTXUnsupportedProps.Effects().Add(effect);
            effects.RegisterEffect(effect);
        }

        if (timeNode.ChildNodes() == null)
            return;
        foreach (ChildElement child in timeNode.ChildNodes().Items())
        {
            AlignFormat childNode = child.Value() as AlignFormat;
            if (childNode != null)
                AddEffectChain(effects, node, childNode, binding);
        }
    }

    /// <summary>
    /// Builds one effect from a time node. The node's timing is copied first, then its trigger,
    /// behaviors, media, iteration, fill and preset fields. Percent fields are divided by 100, so
    /// an accelerate value of 50 becomes 0.5, and ApplyEffectProperties multiplies by 100 when
    /// writing back.
    /// </summary>
    private static AnimationEffect CreateEffect(AnimationEffectCollection effects, AlignFormat parent, ExtensionList2 timeNode, AnimationBinding binding)
    {
        long presetId = timeNode.PresetId();
        long presetSubtype = timeNode.PresetSubtype();
        AnimationEffect effect = new AnimationEffect(effects);
        effect.Timing.Accelerate = timeNode.Accelerate() / 100f;
        effect.Timing.Decelerate = timeNode.Decelerate() / 100f;
        effect.Timing.AutoReverse = timeNode.AutoReverse();
        effect.Timing.RepeatCount = TimelineAppender.ParseTime(timeNode.RepeatCount());
        effect.Timing.RepeatDuration = TimelineAppender.ParseTime(timeNode.RepeatDuration());
        effect.Timing.Restart = (AnimationRestartType)timeNode.Restart();
        effect.Timing.Speed = timeNode.Speed() / 100f;
        effect.Timing.Duration = TimelineAppender.ParseTime(timeNode.Duration());
        // The parent is kept for AssignClickGroups and for AddSequentialNode, which copies the
        // parent's first start-condition delay.
        effect.PPTXUnsupportedProps.SetParentNode(parent);

        if (timeNode.StartConditions() != null)
        {
            foreach (ItemHandle condition in timeNode.StartConditions().Items())
            {
                // Each condition whose delay differs from the compared string overwrites
                // TriggerDelayTime, so the last such condition decides the value.
                if (condition.Delay() != TextLineFormatCollection.b("Ǎ", 16))
                    effect.Timing.TriggerDelayTime = TimelineAppender.ParseTime(condition.Delay());
            }
        }

        // A collection-level trigger target overrides the node type. Otherwise only the three node
        // types below set TriggerType, and any other type leaves the value set by the
        // AnimationEffect constructor.
        if (effects.PPTXUnsupportedProps.TriggerTarget() != null)
        {
            effect.Timing.TriggerType = effects.PPTXUnsupportedProps.TriggerType();
        }
        else
        {
            switch (timeNode.NodeType())
            {
                case MapKind.ClickEffect:
                    effect.Timing.TriggerType = AnimationTriggerType.OnPageClick;
                    break;
                case MapKind.WithEffect:
                    effect.Timing.TriggerType = AnimationTriggerType.WithPrevious;
                    break;
                case MapKind.AfterEffect:
                    effect.Timing.TriggerType = AnimationTriggerType.AfterPrevious;
                    break;
            }
        }

        // Children that GetCommonBehavior does not recognize are skipped. For recognized ones, the
        // owner is set before BehaviorConverter.Read and the behavior is appended before
        // ReadBehaviorData fills its timing and target.
        foreach (ChildElement child in timeNode.ChildNodes().Items())
        {
            CommonBehavior behavior;
            BehaviorData data;
            if (!GetCommonBehavior(child, effects, out behavior, out data))
                continue;
            behavior.OpenXmlDataProps.SetOwner(effect);
            BehaviorConverter.Read(behavior, child, binding);
            effect.CommonBehaviorCollection.Append(behavior);
            ReadBehaviorData(effects, data, effect, behavior, binding);
        }

        // The raw sub nodes stay on the effect. Each media sub node that carries a sound reference
        // sets the effect's media, and a later one replaces an earlier one.
        effect.PPTXUnsupportedProps.SetSubNodes(timeNode.SubNodes());
        if (timeNode.SubNodes() != null)
        {
            foreach (ChildElement child in timeNode.SubNodes().Items())
            {
                MediaNode media = child.Value() as MediaNode;
                if (media == null || media.MediaData().TargetElement() == null)
                    continue;
                SoundReference sound = media.MediaData().TargetElement().ChildCollection().Value() as SoundReference;
                if (sound != null)
                    effect.PPTXUnsupportedProps.SetMedia(binding.ResolveMedia(sound.RelationshipId()));
            }
        }

        if (timeNode.Iterate() != null)
        {
            effect.PPTXUnsupportedProps.SetIterateBackwards(timeNode.Iterate().Backwards());
            effect.PPTXUnsupportedProps.SetIterateType(timeNode.Iterate().Kind());
            // GetMinusDegree1 returns an absolute interval as a time and a percentage as its
            // negative. WriteIterateInterval reverses this: for example, 25 percent is read as -25
            // and written back as a percentage of 25.
            effect.PPTXUnsupportedProps.SetIterateInterval(GetMinusDegree1(timeNode.Iterate().Interval()));
        }

        // The fill is stored twice, on the public FillMode and in the unsupported props.
        effect.FillMode = (EffectFillType)timeNode.Fill();
        effect.PPTXUnsupportedProps.SetFill((EffectFillType)timeNode.Fill());
        // The raw preset class is stored first. The switch then calls SetPresetClass for Entrance,
        // Exit, Emphasis, Path and MediaCall, while Verb and unlisted values only keep the raw
        // value.
        effect.PPTXUnsupportedProps.SetPresetClassValue(timeNode.PresetClass());
        switch (effect.PPTXUnsupportedProps.PresetClass())
        {
            case TimeNodePresetClassType.Entrance:
                effect.PPTXUnsupportedProps.SetPresetClass(TimeNodePresetClassType.Entrance);
                break;
            case TimeNodePresetClassType.Exit:
                effect.PPTXUnsupportedProps.SetPresetClass(TimeNodePresetClassType.Exit);
                break;
            case TimeNodePresetClassType.Emphasis:
                effect.PPTXUnsupportedProps.SetPresetClass(TimeNodePresetClassType.Emphasis);
                break;
            case TimeNodePresetClassType.Path:
                effect.PPTXUnsupportedProps.SetPresetClass(TimeNodePresetClassType.Path);
                break;
            case TimeNodePresetClassType.Verb:
                break;
            case TimeNodePresetClassType.MediaCall:
                effect.PPTXUnsupportedProps.SetPresetClass(TimeNodePresetClassType.MediaCall);
                break;
        }

        effect.PPTXUnsupportedProps.SetGroupId((int)timeNode.GroupId());
        // The background flag comes only from the first child node. Items()[0] throws when there
        // are no children, and GetEffectKind throws for an unrecognized target child name.
        effect.PPTXUnsupportedProps.SetAnimateBackground(GetEffectKind(TimelineAppender.GetBehaviorData(timeNode.ChildNodes().Items()[0])) == EffectKind.Background);
        effect.PPTXUnsupportedProps.SetEffectType(PresetConverter.ToEffectType(presetId, timeNode.PresetClass()));
        // The subtype conversion needs the class and the effect type, so the effect type has to be
        // set on the line above first.
        effect.PPTXUnsupportedProps.SetEffectSubtype(PresetConverter.ToEffectSubtype(effect.PPTXUnsupportedProps.PresetClass(), effect.PPTXUnsupportedProps.EffectType(), presetSubtype));
        return effect;
    }

    /// <summary>
    /// Copies a behavior's own timing with the same divide-by-100 scaling CreateEffect uses, then
    /// resolves what the behavior targets and records it on the effect.
    /// </summary>
    private static void ReadBehaviorData(AnimationEffectCollection effects, BehaviorData data, AnimationEffect effect, CommonBehavior behavior, AnimationBinding binding)
    {
        ObjectBase props = behavior.OpenXmlDataProps;
        ExtensionList2 timeNode = data.TimeNode();
        behavior.Timing.Duration = TimelineAppender.ParseTime(timeNode.Duration());
        behavior.Timing.Accelerate = timeNode.Accelerate() / 100f;
        behavior.Timing.Decelerate = timeNode.Decelerate() / 100f;
        behavior.Timing.AutoReverse = timeNode.AutoReverse();
        behavior.Timing.RepeatCount = TimelineAppender.ParseTime(timeNode.RepeatCount());
        behavior.Timing.RepeatDuration = TimelineAppender.ParseTime(timeNode.RepeatDuration());
        behavior.Timing.Restart = (AnimationRestartType)timeNode.Restart();
        behavior.Timing.Speed = timeNode.Speed() / 100f;
        behavior.FillMode = (EffectFillType)timeNode.Fill();
        props.SetOverride(data.Override());
        props.SetDisplay(timeNode.Display());
        props.SetFill((EffectFillType)timeNode.Fill());
        props.SetRuntimeContext(data.RuntimeContext());
        // Maps the three accumulate states onto TriState. Any other value leaves
        // behavior.Accumulate unchanged.
        switch (data.Accumulate())
        {
            case AccumulateKind.NotSet:
                behavior.Accumulate = TriState.Null;
                break;
            case AccumulateKind.None:
                behavior.Accumulate = TriState.False;
                break;
            case AccumulateKind.Always:
                behavior.Accumulate = TriState.True;
                break;
        }

        behavior.Additive = (BehaviorAdditiveType)data.Additive();
        // Delays that parse to NaN are ignored, and among the valid ones the last wins.
        if (timeNode.StartConditions() != null)
        {
            foreach (ItemHandle condition in timeNode.StartConditions().Items())
            {
                float delay = TimelineAppender.ParseTime(condition.Delay());
                if (!float.IsNaN(delay))
                    behavior.Timing.TriggerDelayTime = delay;
            }
        }

        // With a collection-level trigger target, the effect's target shape becomes that target
        // and the element target below is never read.
        if (effects.PPTXUnsupportedProps.TriggerTarget() != null)
        {
            effect.PPTXUnsupportedProps.SetTargetShape(effects.PPTXUnsupportedProps.TriggerTarget());
            return;
        }

        // An absent child collection returns quietly and a null name throws. A name other than the
        // shape-target name is accepted silently if it matches one of the listed names and throws
        // otherwise.
        XmlElementMapper target = data.TargetElement();
        if (target.ChildCollection() == null)
            return;
        string targetName = target.ChildCollection().Name();
        if (targetName == null)
            throw new DocumentFormatException(TextLineFormatCollection.b("", 3));
        if (targetName != TextLineFormatCollection.b("", 3))
        {
            if (targetName == TextLineFormatCollection.b("", 3)
                || targetName == TextLineFormatCollection.b("", 3)
                || targetName == TextLineFormatCollection.b("", 3)
                || targetName == TextLineFormatCollection.b("", 3))
                return;
            throw new DocumentFormatException(TextLineFormatCollection.b("", 3));
        }

        // Both the raw shape element and the resolved shape are stored. The resolved shape is null
        // when the id is not in the binding, which disables the text-range handling below.
        TextElement shapeTarget = target.ChildCollection().Value() as TextElement;
        effect.PPTXUnsupportedProps.SetTargetElement(shapeTarget);
        effect.PPTXUnsupportedProps.SetTargetShape(FindShapeById(binding, shapeTarget.ShapeId()));
        ChildElement subTarget = shapeTarget.Child();
        if (subTarget == null || subTarget.Name() != TextLineFormatCollection.b("", 3))
            return;

        TextTarget textTarget = subTarget.Value() as TextTarget;
        // The paragraph range is resolved only when the target shape is a ShapeContext. Its start
        // and end are indices into the shape's paragraphs, so a range of 1..2 selects
        // paragraphs[1] and paragraphs[2].
        if (textTarget.Child().Name() == TextLineFormatCollection.b("", 3) && effect.PPTXUnsupportedProps.TargetShape() != null)
        {
            ShapeContext shape = effect.PPTXUnsupportedProps.TargetShape() as ShapeContext;
            if (shape == null)
                return;
            ParagraphCollection paragraphs = shape.TextFrame().Paragraphs;
            try
            {
                ParagraphRange range = textTarget.Child().Value() as ParagraphRange;
                effect.SetParagraphRange(paragraphs[(int)range.Start()], paragraphs[(int)range.End()]);
            }
            catch (IndexOutOfRangeException e)
            {
                // An out-of-range index is rethrown as ParseException, with the original exception
                // kept as the inner exception.
                throw new ParseException(TextLineFormatCollection.b("", 3), e);
            }
            return;
        }

        // This other sub-target kind keeps the range object as read, without resolving paragraphs.
        if (textTarget.Child().Name() == TextLineFormatCollection.b("", 3) && effect.PPTXUnsupportedProps.TargetShape() != null)
            effect.PPTXUnsupportedProps.SetTextRange(textTarget.Child().Value() as ParagraphRange);
    }

    /// <summary>
    /// Returns the bound shape for a shape-target element, and null for any other child name or an
    /// unknown id.
    /// </summary>
    internal static IShape ResolveShape(AnimationBinding binding, XmlElementMapper target)
    {
        if (target.ChildCollection().Name() == TextLineFormatCollection.b("Ǎ", 7))
        {
            TextElement shapeTarget = target.ChildCollection().Value() as TextElement;
            return FindShapeById(binding, shapeTarget.ShapeId());
        }
        return null;
    }

    /// <summary>
    /// Looks up a shape by its reference id in the binding's map. A null id or an id not in the map
    /// gives null instead of throwing.
    /// </summary>
    internal static IShape FindShapeById(AnimationBinding binding, string refid)
    {
        if (refid == null)
            return null;
        if (binding.ShapesById().ContainsKey(refid))
            return binding.ShapesById()[refid];
        return null;
    }

    /// <summary>
    /// Maps an element name to its node type and to the matching factory method on BehaviorFactory,
    /// checking eight names in turn. For an unknown name both outputs are null and the method
    /// returns false, which CreateEffect uses to skip the child.
    /// </summary>
    private static bool GetCommonBehavior(ChildElement element, AnimationEffectCollection effects, out CommonBehavior behavior, out BehaviorData data)
    {
        if (element.Name() == TextLineFormatCollection.b("", 5))
        {
            EmbeddedShape effectNode = element.Value() as EmbeddedShape;
            data = effectNode.CommonBehaviorData();
            behavior = effects.PPTXUnsupportedProps.BehaviorFactory().CreateEffectBehavior();
        }
        else if (element.Name() == TextLineFormatCollection.b("", 5))
        {
            MediaShape scaleNode = element.Value() as MediaShape;
            data = scaleNode.CommonBehaviorData();
            behavior = effects.PPTXUnsupportedProps.BehaviorFactory().CreateScaleBehavior();
        }
        else if (element.Name() == TextLineFormatCollection.b("", 5))
        {
            FrameShape2 rotationNode = element.Value() as FrameShape2;
            data = rotationNode.CommonBehaviorData();
            behavior = effects.PPTXUnsupportedProps.BehaviorFactory().CreateRotationBehavior();
        }
        else if (element.Name() == TextLineFormatCollection.b("", 5))
        {
            DiagramShape setNode = element.Value() as DiagramShape;
            data = setNode.CommonBehaviorData();
            behavior = effects.PPTXUnsupportedProps.BehaviorFactory().CreateSetBehavior();
        }
        else if (element.Name() == TextLineFormatCollection.b("", 5))
        {
            ShapeFormat animateNode = element.Value() as ShapeFormat;
            data = animateNode.CommonBehaviorData();
            behavior = effects.PPTXUnsupportedProps.BehaviorFactory().CreateAnimateBehavior();
        }
        else if (element.Name() == TextLineFormatCollection.b("", 5))
        {
            ChartShape colorNode = element.Value() as ChartShape;
            data = colorNode.CommonBehaviorData();
            behavior = effects.PPTXUnsupportedProps.BehaviorFactory().CreateColorBehavior();
        }
        else if (element.Name() == TextLineFormatCollection.b("", 5))
        {
            TabFormat commandNode = element.Value() as TabFormat;
            data = commandNode.CommonBehaviorData();
            behavior = effects.PPTXUnsupportedProps.BehaviorFactory().CreateCommandBehavior();
        }
        else if (element.Name() == TextLineFormatCollection.b("", 5))
        {
            BulletFormat2 motionNode = element.Value() as BulletFormat2;
            data = motionNode.CommonBehaviorData();
            behavior = effects.PPTXUnsupportedProps.BehaviorFactory().CreateMotionBehavior();
        }
        else
        {
            behavior = null;
            data = null;
        }

        return null != behavior;
    }

    /// <summary>
    /// Reads an iteration interval. An absolute interval gives a parsed time and a percentage gives
    /// its negative, so the sign tells the two kinds apart. A null or unrecognized element name
    /// throws a plain Exception whose message includes the name.
    /// </summary>
    private static float GetMinusDegree1(ChildElement interval)
    {
        string nodeName = interval.Name();
        if (nodeName != null)
        {
            if (nodeName == TextLineFormatCollection.b("Ǎ", 9))
            {
                AbsoluteInterval absolute = (AbsoluteInterval)interval.Value();
                return TimelineAppender.ParseTime(absolute.Value());
            }
            if (nodeName == TextLineFormatCollection.b("Ǎ", 9))
            {
                PercentInterval percent = (PercentInterval)interval.Value();
                return -percent.Value();
            }
        }
        throw new Exception(TextLineFormatCollection.b("Ǎ", 9) + interval.Name() + TextLineFormatCollection.b("Ǎ", 9));
    }

    /// <summary>
    /// Classifies what a behavior targets inside its shape. A missing data object, target, child
    /// collection, shape target or shape child gives None. A present child name that matches none
    /// of the five kinds throws.
    /// </summary>
    private static EffectKind GetEffectKind(BehaviorData data)
    {
        if (data == null || data.TargetElement() == null || data.TargetElement().ChildCollection() == null)
            return EffectKind.None;
        TextElement shapeTarget = data.TargetElement().ChildCollection().Value() as TextElement;
        if (shapeTarget == null || shapeTarget.Child() == null)
            return EffectKind.None;

        string strEle = shapeTarget.Child().Name();
        if (strEle != null)
        {
            if (strEle == TextLineFormatCollection.b("Ǎ", 3))
                return EffectKind.Background;
            if (strEle == TextLineFormatCollection.b("Ǎ", 3))
                return EffectKind.Graphic;
            if (strEle == TextLineFormatCollection.b("Ǎ", 3))
                return EffectKind.SubShape;
            if (strEle == TextLineFormatCollection.b("Ǎ", 3))
                return EffectKind.Text;
            if (strEle == TextLineFormatCollection.b("Ǎ", 3))
                return EffectKind.ChartElement;
        }
        throw new InvalidOperationException(TextLineFormatCollection.b("Ǎ", 3));
    }

    /// <summary>
    /// Writes the effects as a sequence under rootNodes. An empty collection writes nothing and
    /// leaves nodeId unchanged. The sequence takes nodeId + 1, and every node created afterwards
    /// draws its id from LastNodeId, so for example an input of 4 gives the sequence id 5 and the
    /// first click node id 6.
    /// </summary>
    internal static void BuildEffectTree(AnimationEffectCollection effects, ref int nodeId, ChildNodeList rootNodes, ShapeRegistry registry)
    {
        if (effects.Count == 0)
            return;

        SequenceNode sequence;
        if (effects.PPTXUnsupportedProps.Kind() == MapKind.MainSequence)
        {
            nodeId = nodeId + 1;
            sequence = CreateMainSequence(rootNodes.Creator(), nodeId);
        }
        else
        {
            // Only main and interactive sequences are supported; any other kind throws.
            if (effects.PPTXUnsupportedProps.Kind() != MapKind.InteractiveSequence)
                throw new InvalidOperationException(TextLineFormatCollection.b("", 11));
            // An interactive sequence whose trigger shape is not registered is dropped, and nodeId
            // stays as it was.
            if (!registry.Contains(effects.TriggerShape))
                return;
            nodeId = nodeId + 1;
            sequence = CreateInteractiveSequence(effects, rootNodes.Creator(), nodeId);
        }

        ChildNodeList sequenceNodes = sequence.Extensions().ChildNodesCreator().Invoke();
        // Seeds the shared id counter and clears the previous group node, so the first effect
        // always starts a new group.
        effects.PPTXUnsupportedProps.SetLastNodeId(nodeId);
        effects.PPTXUnsupportedProps.SetPreviousNode(null);
        if (effects.PPTXUnsupportedProps.Effects().Count == 0)
        {
            // An empty internal effect list still gets one blank click node under the sequence.
            AddBlankBehavior(effects, sequenceNodes);
        }
        else
        {
            // Click nodes are reused through two maps, one keyed by target shape id and one keyed
            // by click group.
            Dictionary<int, AlignFormat> groupNodes = new Dictionary<int, AlignFormat>();
            Dictionary<int, AlignFormat> shapeNodes = new Dictionary<int, AlignFormat>();
            AlignFormat clickNode = null;
            for (int i = 0; i < effects.PPTXUnsupportedProps.Effects().Count; i++)
            {
                AnimationEffect effect = effects.PPTXUnsupportedProps.Effects()[i];
                // Computed before the registry check. It depends on the PreviousNode left behind
                // by earlier effects that were written.
                bool withPrevious = IsWithPrevious(effects, effect);
                // Effects whose target shape is not in the registry are left out entirely and do
                // not change PreviousNode or the timing totals.
                if (!registry.Contains(effect.PPTXUnsupportedProps.TargetShape()))
                    continue;

                int shapeId = (int)(effect.PPTXUnsupportedProps.TargetShape() as Shape).ShapeId;
                int group = effect.PPTXUnsupportedProps.ClickGroup();
                // A with-previous effect stays on the current click node. Otherwise, the first
                // effect for a shape opens a new node keyed by shape id, and later ones reuse or
                // create the node for their click group.
                if (clickNode == null || !withPrevious)
                {
                    if (!shapeNodes.ContainsKey(shapeId))
                        clickNode = AddAnimationNode(shapeNodes, shapeId, effect, effects, sequenceNodes);
                    else if (groupNodes.ContainsKey(group))
                        clickNode = groupNodes[effect.PPTXUnsupportedProps.ClickGroup()];
                    else
                        clickNode = AddAnimationNode(groupNodes, group, effect, effects, sequenceNodes);
                }

                // Every on-click effect after the first adds a new parallel node under the click
                // node. AddNewEffect also resets CurrentTime and TotalTime, so delays start again
                // from zero.
                if (i > 0 && effect.Timing.TriggerType == AnimationTriggerType.OnPageClick)
                    AddNewEffect(effects, clickNode.TimeNode().ChildNodes().Creator());

                ApplyEffectProperties(effects, effect, withPrevious, clickNode.TimeNode().ChildNodes().Creator(), registry);
            }
        }

        // Returns the counter so the caller's next node continues the numbering.
        nodeId = effects.PPTXUnsupportedProps.LastNodeId();
    }

    /// <summary>
    /// Creates a blank click node, gives it an empty child list and stores it under key. Both
    /// callers check ContainsKey first, so Add never sees a duplicate key.
    /// </summary>
    private static AlignFormat AddAnimationNode(Dictionary<int, AlignFormat> ids, int key, AnimationEffect effect, AnimationEffectCollection effects, ChildNodeList parentNodes)
    {
        AlignFormat groupNode = AddBlankBehavior(effects, parentNodes);
        groupNode.TimeNode().ChildNodesCreator().Invoke();
        ids.Add(key, groupNode);
        return groupNode;
    }

    /// <summary>
    /// Creates a new parallel time node, gives it the next node id and makes it the current click node.
    /// </summary>
    internal static AlignFormat AddNewEffect(AnimationEffectCollection effects, ChildElement.ElementHandler creator)
    {
        // Resets the running time totals, because delays inside a new click node are measured from
        // that node's start.
        effects.PPTXUnsupportedProps.SetTotalTime(0f);
        effects.PPTXUnsupportedProps.SetCurrentTime(0f);
        AlignFormat ret = (AlignFormat)creator.Invoke(TextLineFormatCollection.b("", 14)).Value();
        effects.PPTXUnsupportedProps.SetClickNode(ret);

        ExtensionList2 parEn = ret.TimeNode();
        int nodeId = effects.PPTXUnsupportedProps.LastNodeId() + 1;
        effects.PPTXUnsupportedProps.SetLastNodeId(nodeId);
        parEn.SetId(nodeId);
        ret.TimeNode().SetFill(FillKind.Hold);
        ret.TimeNode().SetNodeType(MapKind.WithGroup);
        ItemSource conditions = ret.TimeNode().StartConditionsGetter().Invoke();
        ItemHandle condition = conditions.ItemCreator().Invoke();
        // The first start condition gets an infinite delay. AddBlankBehavior changes it to zero
        // for interactive sequences.
        condition.SetDelay(TimelineAppender.FormatTime(float.PositiveInfinity));
        return ret;
    }

    /// <summary>
    /// Turns a new parallel node into a click-level node. ApplyFirstTrigger may then add a second
    /// start condition to it.
    /// </summary>
    private static AlignFormat AddBlankBehavior(AnimationEffectCollection effects, ChildNodeList parentNodes)
    {
        AlignFormat parTn = AddNewEffect(effects, parentNodes.Creator());
        parTn.TimeNode().SetNodeType(MapKind.ClickParallel);
        if (effects.PPTXUnsupportedProps.Kind() == MapKind.InteractiveSequence)
            parTn.TimeNode().StartConditions().Items()[0].SetDelay(TimelineAppender.FormatTime(0f));
        ApplyFirstTrigger(effects, parTn.TimeNode().StartConditions().ItemCreator());
        return parTn;
    }

    /// <summary>
    /// Adds a begin condition only when the first effect's trigger type has the value 0 or is
    /// WithPrevious, so the first click node starts without waiting. The condition refers to node
    /// LastNodeId - 1, and when LastNodeId is 1 the reference value is left unset. Example: a
    /// sequence with id 5 followed by a click node with id 6 gives a reference of 5.
    /// </summary>
    private static void ApplyFirstTrigger(AnimationEffectCollection effects, ItemHandle.ItemFactory conditionFactory)
    {
        if (effects.PPTXUnsupportedProps.Effects().Count == 0)
            return;
        AnimationEffect first = effects.PPTXUnsupportedProps.Effects()[0];
        if ((int)first.Timing.TriggerType != 0 && first.Timing.TriggerType != AnimationTriggerType.WithPrevious)
            return;

        ItemHandle condition = conditionFactory.Invoke();
        condition.SetDelay(TimelineAppender.FormatTime(0f));
        condition.SetEvent(TriggerEvent.OnBegin);
        TimeNodeReference reference = (TimeNodeReference)condition.ChildCreator().Invoke(TextLineFormatCollection.b("f", 19)).Value();
        if (effects.PPTXUnsupportedProps.LastNodeId() != 1)
            reference.SetValue(effects.PPTXUnsupportedProps.LastNodeId() - 1);
    }

    /// <summary>
    /// Writes one effect under a group node. A with-previous effect joins PreviousNode, and any
    /// other effect gets a new sequential group from AddSequentialNode. The effect node and then
    /// each of its behaviors take the next ids from LastNodeId.
    /// </summary>
    internal static void ApplyEffectProperties(AnimationEffectCollection effects, AnimationEffect effect, bool withPrevious, ChildElement.ElementHandler creator, ShapeRegistry registry)
    {
        AlignFormat groupNode = withPrevious
            ? effects.PPTXUnsupportedProps.PreviousNode()
            : AddSequentialNode(effect, effects, creator);
        ChildNodeList groupChildren = groupNode.TimeNode().ChildNodes();
        if (groupChildren == null)
            groupChildren = groupNode.TimeNode().ChildNodesCreator().Invoke();

        AlignFormat effectNode = (AlignFormat)groupChildren.Creator().Invoke(TextLineFormatCollection.b("Ǎ", 8)).Value();
        ExtensionList2 behaviorTNEn = effectNode.TimeNode();
        int nodeId = effects.PPTXUnsupportedProps.LastNodeId() + 1;
        effects.PPTXUnsupportedProps.SetLastNodeId(nodeId);
        behaviorTNEn.SetId(nodeId);
        behaviorTNEn.SetPresetId((long)PresetConverter.ToPresetId(effect.PPTXUnsupportedProps.EffectType(), effect.PPTXUnsupportedProps.PresetClass()));
        behaviorTNEn.SetPresetSubtype((long)PresetConverter.ToPresetSubtype(effect.PPTXUnsupportedProps.EffectSubtype()));
        behaviorTNEn.SetPresetClass(effect.PPTXUnsupportedProps.PresetClass());
        // Fractions are written back as percents, so 0.5 becomes 50.
        behaviorTNEn.SetAccelerate(effect.Timing.Accelerate * 100f);
        behaviorTNEn.SetDecelerate(effect.Timing.Decelerate * 100f);
        behaviorTNEn.SetAutoReverse(effect.Timing.AutoReverse);
        behaviorTNEn.SetRestart((RestartKind)(int)effect.Timing.Restart);
        behaviorTNEn.SetSpeed(effect.Timing.Speed * 100f);
        // A group id of -1 is not written, a NaN duration is omitted, and a repeat count of
        // exactly 1 is not written.
        if (effect.PPTXUnsupportedProps.GroupId() != -1)
            behaviorTNEn.SetGroupId((uint)effect.PPTXUnsupportedProps.GroupId());
        if (!float.IsNaN(effect.Timing.Duration))
            behaviorTNEn.SetDuration(TimelineAppender.FormatTime(effect.Timing.Duration));
        if (effect.Timing.RepeatCount != 1f)
            behaviorTNEn.SetRepeatCount(TimelineAppender.FormatTime(effect.Timing.RepeatCount));
        behaviorTNEn.SetFill((FillKind)(int)effect.PPTXUnsupportedProps.Fill());

        // The iterate element is written only when at least one iterate property differs from its
        // default.
        if (effect.PPTXUnsupportedProps.IterateBackwards()
            || (int)effect.PPTXUnsupportedProps.IterateType() != 0
            || effect.PPTXUnsupportedProps.IterateInterval() != 0f)
        {
            IterateElement iterate = behaviorTNEn.IterateCreator().Invoke();
            iterate.SetBackwards(effect.PPTXUnsupportedProps.IterateBackwards());
            iterate.SetType(effect.PPTXUnsupportedProps.IterateType());
            WriteIterateInterval(iterate.Creator(), effect.PPTXUnsupportedProps.IterateInterval());
        }

        effect.PPTXUnsupportedProps.SetTimeNode(effectNode);
        // Only AfterPrevious, OnPageClick and WithPrevious can be written; any other trigger type
        // throws DocumentFormatException.
        switch (effect.Timing.TriggerType)
        {
            case AnimationTriggerType.AfterPrevious:
                behaviorTNEn.SetNodeType(MapKind.AfterEffect);
                break;
            case AnimationTriggerType.OnPageClick:
                behaviorTNEn.SetNodeType(MapKind.ClickEffect);
                break;
            case AnimationTriggerType.WithPrevious:
                behaviorTNEn.SetNodeType(MapKind.WithEffect);
                break;
            default:
                throw new DocumentFormatException(TextLineFormatCollection.b("Ǎ", 8));
        }

        ItemHandle tTab = CreateCondition(behaviorTNEn.StartConditionsGetter());
        tTab.SetDelay(TimelineAppender.FormatTime(effect.Timing.TriggerDelayTime));
        // EffectLength is set back to zero and then grows from this effect's behaviors.
        effects.PPTXUnsupportedProps.SetEffectLength(0f);
        ChildNodeList behaviorNodes = null;
        // The behavior child list is created only when behaviors exist, so the loop below never
        // dereferences a null list.
        if (effect.CommonBehaviorCollection.Count > 0)
            behaviorNodes = behaviorTNEn.ChildNodesCreator().Invoke();

        foreach (CommonBehavior cBhvr in effect.CommonBehaviorCollection)
        {
            ObjectBase cBhvrProps = cBhvr.OpenXmlDataProps;
            BehaviorData data = null;
            // The converter must produce the behavior's data node; if it does not, writing stops
            // with DocumentFormatException.
            BehaviorConverter.Write(cBhvr, behaviorNodes.Creator(), ref data);
            if (data == null)
                throw new DocumentFormatException(TextLineFormatCollection.b("Ǎ", 8));

            switch (cBhvr.Accumulate)
            {
                case TriState.Null:
                    data.SetAccumulate(AccumulateKind.NotSet);
                    break;
                case TriState.False:
                    data.SetAccumulate(AccumulateKind.None);
                    break;
                case TriState.True:
                    data.SetAccumulate(AccumulateKind.Always);
                    break;
            }

            data.SetOverride(cBhvrProps.Override());
            ExtensionList2 cBhvrTN = data.TimeNode();
            if (!float.IsNaN(cBhvr.Timing.Duration))
                cBhvrTN.SetDuration(TimelineAppender.FormatTime(cBhvr.Timing.Duration));
            cBhvrTN.SetSpeed(cBhvr.Timing.Speed * 100f);
            cBhvrTN.SetAccelerate(cBhvr.Timing.Accelerate * 100f);
            cBhvrTN.SetDecelerate(cBhvr.Timing.Decelerate * 100f);
            cBhvrTN.SetAutoReverse(cBhvr.Timing.AutoReverse);
            if (cBhvr.Timing.RepeatCount != 1f)
                cBhvrTN.SetRepeatCount(TimelineAppender.FormatTime(cBhvr.Timing.RepeatCount));

            data.SetAdditive((AdditiveKind)(int)cBhvr.Additive);
            // Each behavior targets the effect's shape by its formatted id.
            TextElement shapeTarget = (TextElement)data.TargetElement().ChildHandler().Invoke(TextLineFormatCollection.b("Ǎ", 8)).Value();
            shapeTarget.SetShapeId(TimelineAppender.FormatShapeId(effect.PPTXUnsupportedProps.TargetShape()));
            // A background effect gets a child marker only when the shape target does not have a
            // child yet.
            if (effect.PPTXUnsupportedProps.AnimateBackground() && shapeTarget.Child() == null)
                shapeTarget.ChildCreator().Invoke(TextLineFormatCollection.b("Ǎ", 8));

            if (effect.PPTXUnsupportedProps.ExtraData() != null && effect.PPTXUnsupportedProps.ExtraData().FirstChild() != null)
            {
                // A BulletSetting carried in the extra data replaces the shape target's child.
                BulletSetting setting = effect.PPTXUnsupportedProps.ExtraData().FirstChild().Value() as BulletSetting;
                if (setting != null)
                    shapeTarget.SetChild(ChildElement.Create<BulletSetting>(TextLineFormatCollection.b("Ǎ", 8), setting));
            }

            cBhvrTN.SetFill((FillKind)(int)cBhvrProps.Fill());
            data.SetRuntimeContext(cBhvrProps.RuntimeContext());
            cBhvrTN.SetDisplay(cBhvrProps.Display());
            // Behavior ids follow the effect node's id: an effect node with id 8 and two behaviors
            // gives the behaviors 9 and 10.
            int behaviorId = effects.PPTXUnsupportedProps.LastNodeId() + 1;
            effects.PPTXUnsupportedProps.SetLastNodeId(behaviorId);
            cBhvrTN.SetId(behaviorId);

            // A NaN delay counts as zero here. Example: a delay of 0.5 and a duration of 1 give
            // 1.5, which becomes EffectLength when it is greater than CurrentTime.
            float behaviorDelay = float.IsNaN(cBhvr.Timing.TriggerDelayTime) ? 0f : cBhvr.Timing.TriggerDelayTime;
            if (behaviorDelay + cBhvr.Timing.Duration > effects.PPTXUnsupportedProps.CurrentTime())
                effects.PPTXUnsupportedProps.SetEffectLength(behaviorDelay + cBhvr.Timing.Duration);
            // A behavior start condition is written only for a real delay, not for NaN.
            if (!float.IsNaN(cBhvr.Timing.TriggerDelayTime))
            {
                ItemHandle behaviorCondition = CreateCondition(cBhvrTN.StartConditionsGetter());
                behaviorCondition.SetDelay(TimelineAppender.FormatTime(cBhvr.Timing.TriggerDelayTime));
            }
        }

        // Begin conditions of media sub nodes are pointed at this effect node's id. Only the first
        // Begin condition of each media node is rewritten.
        behaviorTNEn.SubNodesSetter().Invoke(effect.PPTXUnsupportedProps.SubNodeData());
        if (behaviorTNEn.SubNodes() != null)
        {
            foreach (ChildElement child in behaviorTNEn.SubNodes().Items())
            {
                MediaNode media = child.Value() as MediaNode;
                if (media == null || media.MediaData().TimeNode().StartConditions() == null)
                    continue;
                foreach (ItemHandle condition in media.MediaData().TimeNode().StartConditions().Items())
                {
                    if (condition.Event() != TriggerEvent.Begin)
                        continue;
                    TimeNodeReference reference = condition.Child().Value() as TimeNodeReference;
                    reference.SetValue(behaviorTNEn.Id());
                    break;
                }
            }
        }

        // For a with-previous effect, endTime is CurrentTime plus its delay. If endTime exceeds
        // EffectLength, it replaces the old EffectLength inside TotalTime. Example: TotalTime 3,
        // EffectLength 1, CurrentTime 2 and delay 0.5 give endTime 2.5, so TotalTime becomes 4.5
        // and EffectLength 2.5.
        float triggerDelay = float.IsNaN(effect.Timing.TriggerDelayTime) ? 0f : effect.Timing.TriggerDelayTime;
        if (effect.Timing.TriggerType == AnimationTriggerType.WithPrevious)
        {
            float endTime = effects.PPTXUnsupportedProps.CurrentTime() + triggerDelay;
            if (endTime > effects.PPTXUnsupportedProps.EffectLength())
            {
                effects.PPTXUnsupportedProps.SetTotalTime(effects.PPTXUnsupportedProps.TotalTime() - effects.PPTXUnsupportedProps.EffectLength());
                effects.PPTXUnsupportedProps.SetTotalTime(effects.PPTXUnsupportedProps.TotalTime() + endTime);
                effects.PPTXUnsupportedProps.SetEffectLength(endTime);
            }
            return;
        }

        // Any other effect moves CurrentTime forward by its delay and adds the new CurrentTime to
        // EffectLength.
        effects.PPTXUnsupportedProps.SetCurrentTime(effects.PPTXUnsupportedProps.CurrentTime() + triggerDelay);
        effects.PPTXUnsupportedProps.SetEffectLength(effects.PPTXUnsupportedProps.CurrentTime() + effects.PPTXUnsupportedProps.EffectLength());
    }

    /// <summary>
    /// True only for a WithPrevious effect that has an existing group to join. The first such
    /// effect after PreviousNode is cleared therefore opens its own group.
    /// </summary>
    private static bool IsWithPrevious(AnimationEffectCollection effects, AnimationEffect effect)
    {
        if (effect.Timing.TriggerType == AnimationTriggerType.WithPrevious)
            return effects.PPTXUnsupportedProps.PreviousNode() != null;
        return false;
    }

    /// <summary>
    /// Creates a sequential group node, makes it PreviousNode and gives it the next id. Its start
    /// delay is copied from the first start condition of the parent node the effect was read under;
    /// when there is no such condition, the current TotalTime is used.
    /// </summary>
    private static AlignFormat AddSequentialNode(AnimationEffect effect, AnimationEffectCollection effects, ChildElement.ElementHandler creator)
    {
        AlignFormat groupNode = (AlignFormat)creator.Invoke(TextLineFormatCollection.b("", 15)).Value();
        effects.PPTXUnsupportedProps.SetPreviousNode(groupNode);
        ExtensionList2 timeNode = groupNode.TimeNode();
        int nodeId = effects.PPTXUnsupportedProps.LastNodeId() + 1;
        effects.PPTXUnsupportedProps.SetLastNodeId(nodeId);
        timeNode.SetId(nodeId);
        groupNode.TimeNode().SetFill(FillKind.Hold);
        groupNode.TimeNode().SetNodeType(MapKind.AfterGroup);
        ItemSource conditions = groupNode.TimeNode().StartConditionsGetter().Invoke();
        ItemHandle condition = conditions.ItemCreator().Invoke();

        AlignFormat parent = effect.PPTXUnsupportedProps.ParentNode();
        if (parent != null
            && parent.TimeNode().StartConditions() != null
            && parent.TimeNode().StartConditions().Items() != null
            && parent.TimeNode().StartConditions().Items().Length > 0)
            condition.SetDelay(parent.TimeNode().StartConditions().Items()[0].Delay());
        else
            condition.SetDelay(TimelineAppender.FormatTime(effects.PPTXUnsupportedProps.TotalTime()));
        return groupNode;
    }

    /// <summary>
    /// Builds the main sequence node with an infinite duration. It gets one previous-event
    /// condition and one next-event condition, each with zero delay.
    /// </summary>
    private static SequenceNode CreateMainSequence(ChildElement.ElementHandler creator, int nodeId)
    {
        SequenceNode sequence = (SequenceNode)creator.Invoke(TextLineFormatCollection.b("", 19)).Value();
        sequence.Extensions().SetId(nodeId);
        sequence.AutoFitMode(AutoFitKind.Seek);
        sequence.ShapeKind(PreviousActionKind.SkipTimed);
        sequence.Extensions().SetDuration(TimelineAppender.FormatTime(float.PositiveInfinity));
        sequence.Extensions().SetNodeType(MapKind.MainSequence);
        ItemSource previousConditions = sequence.PrimaryGetter().Invoke();
        AddEventCondition(previousConditions, TriggerEvent.OnPrevious);
        ItemSource nextConditions = sequence.SecondaryGetter().Invoke();
        AddEventCondition(nextConditions, TriggerEvent.OnNext);
        return sequence;
    }

    /// <summary>
    /// Builds an interactive sequence. Both its start condition and its next condition are a click
    /// on the trigger shape. Its end sync is an End event with zero delay that refers to all
    /// runtime nodes.
    /// </summary>
    private static SequenceNode CreateInteractiveSequence(AnimationEffectCollection effects, ChildElement.ElementHandler creator, int nodeId)
    {
        SequenceNode sequence = (SequenceNode)creator.Invoke(TextLineFormatCollection.b("", 1)).Value();
        sequence.Extensions().SetId(nodeId);
        sequence.AutoFitMode(AutoFitKind.Seek);
        sequence.ShapeKind(PreviousActionKind.SkipTimed);
        sequence.Extensions().SetNodeType(MapKind.InteractiveSequence);
        sequence.Extensions().SetRestart(RestartKind.WhenNotActive);
        sequence.Extensions().SetFill(FillKind.Hold);
        sequence.Extensions().SetEventFilter(TextLineFormatCollection.b("", 1));
        ItemSource startConditions = sequence.Extensions().StartConditionsGetter().Invoke();
        AddShapeCondition(startConditions, TimelineAppender.FormatShapeId(effects.TriggerShape));
        ItemSource nextConditions = sequence.SecondaryGetter().Invoke();
        AddShapeCondition(nextConditions, TimelineAppender.FormatShapeId(effects.TriggerShape));
        ItemHandle endSync = sequence.Extensions().EndSyncCreator().Invoke();
        endSync.SetEvent(TriggerEvent.End);
        endSync.SetDelay(TimelineAppender.FormatTime(0f));
        RuntimeNodeTarget runtimeNode = (RuntimeNodeTarget)endSync.ChildCreator().Invoke(TextLineFormatCollection.b("", 1)).Value();
        runtimeNode.SetValue(RuntimeNodeKind.All);
        return sequence;
    }

    /// <summary>
    /// Adds one condition with the given event and zero delay, then creates its target element with
    /// a single child.
    /// </summary>
    private static void AddEventCondition(ItemSource conditions, TriggerEvent triggerEvent)
    {
        ItemHandle condition = conditions.ItemCreator().Invoke();
        condition.SetEvent(triggerEvent);
        condition.SetDelay(TimelineAppender.FormatTime(0f));
        XmlElementMapper target = (XmlElementMapper)condition.ChildCreator().Invoke(TextLineFormatCollection.b("", 9)).Value();
        target.ChildHandler().Invoke(TextLineFormatCollection.b("", 9));
    }

    /// <summary>
    /// Adds one OnClick condition with zero delay whose target is the shape with the given
    /// formatted id.
    /// </summary>
    private static void AddShapeCondition(ItemSource conditions, string shapeId)
    {
        ItemHandle condition = conditions.ItemCreator().Invoke();
        condition.SetEvent(TriggerEvent.OnClick);
        condition.SetDelay(TimelineAppender.FormatTime(0f));
        XmlElementMapper target = (XmlElementMapper)condition.ChildCreator().Invoke(TextLineFormatCollection.b("", 2)).Value();
        TextElement shapeTarget = (TextElement)target.ChildHandler().Invoke(TextLineFormatCollection.b("", 2)).Value();
        shapeTarget.SetShapeId(shapeId);
    }

    /// <summary>
    /// Writes an interval in the sign convention of GetMinusDegree1. A zero or negative value
    /// becomes a percentage of its negation, and a positive value becomes an absolute time. A NaN
    /// value fails the &lt;= test, so it creates an absolute interval and leaves its value unset.
    /// </summary>
    private static void WriteIterateInterval(ChildElement.ElementHandler creator, float interval)
    {
        if (interval <= 0f)
        {
            PercentInterval percent = (PercentInterval)creator.Invoke(TextLineFormatCollection.b("", 0)).Value();
            percent.SetValue(-interval);
            return;
        }

        AbsoluteInterval absolute = (AbsoluteInterval)creator.Invoke(TextLineFormatCollection.b("", 0)).Value();
        if (!float.IsNaN(interval))
            absolute.SetValue(TimelineAppender.FormatTime(interval));
    }

    /// <summary>
    /// Invokes the getter to obtain the condition list and returns one newly added condition.
    /// </summary>
    private static ItemHandle CreateCondition(ItemSource.ElementGetter getter)
    {
        ItemSource conditions = getter.Invoke();
        return conditions.ItemCreator().Invoke();
    }
}
