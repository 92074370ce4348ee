/*
 * Converts slide animation timing trees to an effect collection and back. On read,
 * ApplySlideAnimations finds the click trigger shape of an interactive sequence.
 * AppendChildAnimations then walks the node tree depth-first, turning each qualifying time node
 * into an effect through CreateEffect and ApplyBehavior, and AssignClickIndices numbers the
 * results. On write, BuildEffectTree builds a main or interactive sequence node, sorts effects
 * into click groups, and calls ApplyEffectPreset for each effect in list order. The writing
 * methods share a node counter, the current with-previous group node and running start, total and
 * group times, all kept on effects.PPTXUnsupportedProps, so calls must follow list order.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing.Animation;
using Spire.Presentation.Drawing.TimeLine;

/// <summary>
/// A static class with no fields. All mutable state for a conversion lives on the effect
/// collection's PPTXUnsupportedProps and on the tree nodes passed in.
/// </summary>
internal class AnimationConverter
{
    /// <summary>
    /// Reads one sequence node into the collection. It throws InvalidOperationException when target
    /// is null and AnimationFormatException when a behavior child has an unexpected element name.
    /// Effects are appended in tree order before click indices are assigned.
    /// </summary>
    public static void ApplySlideAnimations(AnimationEffectCollection effects, AnimationTarget target, ShapeLookup shapes)
    {
        if (target == null)
        {
            throw new InvalidOperationException();
        }
        // Only interactive sequences carry a trigger shape. Each on-click condition whose target
        // content is the DrawingML element overwrites TriggerShape, so the last matching condition
        // wins.
        if (effects.PPTXUnsupportedProps.SequenceKind() == AnimationKind.InteractiveSequence)
        {
            AnimationMotion[] conditions = target.TimeNode().Effect().Conditions();
            for (int i = 0; i < conditions.Length; i++)
            {
                AnimationMotion condition = conditions[i];
                if (condition.Event() != ValueKind.OnClick)
                {
                    continue;
                }
                // The cast yields null for other target kinds, and those conditions are then
                // ignored.
                ShapeContainer container = condition.Target().CreateChild() as ShapeContainer;
                if (container != null && container.Content().ElementName() == "http://schemas.openxmlformats.org/drawingml/2006/main")
                {
                    TextBody body = container.Content().CreateChild() as TextBody;
                    // FindShapeById returns null for an unknown or null id, which leaves
                    // TriggerShape null. A found shape that is not a Shape makes this cast throw.
                    effects.TriggerShape = (Shape)FindShapeById(shapes, body.ShapeId());
                }
            }
        }
        if (target.TimeNode().Behavior() != null)
        {
            ChildHolder[] children = target.TimeNode().Behavior().Children();
            for (int i = 0; i < children.Length; i++)
            {
                ChildHolder child = children[i];
                // One child with a different element name aborts the whole read, and effects
                // appended for earlier children stay in the collection.
                if (child.ElementName() != TextLineFormatCollection.Decode("", 11))
                {
                    throw new AnimationFormatException("runProperties.BuildInfoSchemaUri");
                }
                ChildFormatReader node = child.CreateChild() as ChildFormatReader;
                // A null parent marks these as top-level effects, and AssignClickIndices later
                // gives them click index 0.
                AppendChildAnimations(effects, null, node, shapes);
            }
        }
        // This must run after every child has been appended, because it walks the collection's
        // internal effect list.
        AssignClickIndices(effects, target);
    }

    /// <summary>
    /// Gives each effect a click index by comparing LoopCount ids. It walks the top-level children
    /// in order and numbers them from 1. Every effect whose parent's LoopCount is greater than the
    /// current child's LoopCount takes that number, and later children overwrite earlier ones.
    /// Example: children with LoopCount 3 and 7 and an effect whose parent has 9 gives index 1,
    /// then 2, so the result is 2. A parent with 5 gives only 1. Effects with no parent get 0.
    /// </summary>
    private static void AssignClickIndices(AnimationEffectCollection effects, AnimationTarget target)
    {
        if (effects == null || target == null || target.TimeNode().Behavior() == null)
        {
            return;
        }
        ChildHolder[] children = target.TimeNode().Behavior().Children();
        if (children == null)
        {
            return;
        }
        // Children that are not ChildFormatReader are skipped by the continue below before this
        // counter advances, so they use no index.
        int clickIndex = 1;
        for (int i = 0; i < children.Length; i++)
        {
            ChildFormatReader node = children[i].CreateChild() as ChildFormatReader;
            if (node == null)
            {
                continue;
            }
            foreach (AnimationEffect effect in effects.PPTXUnsupportedProps.Effects())
            {
                if (effect.PPTXUnsupportedProps.ParentNode() == null)
                {
                    effect.PPTXUnsupportedProps.ClickIndex(0);
                }
                else if (effect.PPTXUnsupportedProps.ParentNode().ChildFormat().LoopCount() > node.ChildFormat().LoopCount())
                {
                    effect.PPTXUnsupportedProps.ClickIndex(clickIndex);
                }
            }
            clickIndex++;
        }
    }

    /// <summary>
    /// Recursive pre-order walk: a qualifying node's effect is added before those of its
    /// descendants, and each node is passed as the parent of its own children. Effects go into both
    /// the internal list used by the writing path and the public collection.
    /// </summary>
    public static void AppendChildAnimations(AnimationEffectCollection effects, ChildFormatReader parent, ChildFormatReader node, ShapeLookup shapes)
    {
        TimeNodeSerializer timeNode = node.ChildFormat();
        // Only nodes whose start delay differs from this constant become effects. Their children
        // are still visited either way, so container nodes are skipped without losing nested
        // effects.
        if (timeNode.StartDelay() != -2147483649L)
        {
            AnimationEffect effect = CreateEffect(effects, parent, timeNode, shapes);
            effects.PPTXUnsupportedProps.Effects().Add(effect);
            effects.AddEffect(effect);
        }
        if (timeNode.Behavior() != null)
        {
            ChildHolder[] children = timeNode.Behavior().Children();
            for (int i = 0; i < children.Length; i++)
            {
                ChildFormatReader child = children[i].CreateChild() as ChildFormatReader;
                if (child != null)
                {
                    AppendChildAnimations(effects, node, child, shapes);
                }
            }
        }
    }

    /// <summary>
    /// Builds one effect from a time node. It copies timing, resolves the trigger type, converts
    /// each recognised behavior element, keeps the raw second behavior list, iteration settings and
    /// preset class, and derives the preset and end info from the start and end delays.
    /// Precondition: the node has a behavior list with at least one child, since both are read
    /// without a check.
    /// </summary>
    private static AnimationEffect CreateEffect(AnimationEffectCollection effects, ChildFormatReader parent, TimeNodeSerializer timeNode, ShapeLookup shapes)
    {
        long startDelay = timeNode.StartDelay();
        long endDelay = timeNode.EndDelay();
        AnimationEffect effect = new AnimationEffect(effects);
        // Percent-style values are scaled to fractions, so an accelerate of 50 becomes 0.5.
        // ApplyEffectPreset multiplies by 100 again when writing.
        effect.Timing.Accelerate = timeNode.Accelerate() / 100f;
        effect.Timing.Decelerate = timeNode.Decelerate() / 100f;
        effect.Timing.AutoReverse = timeNode.AutoReverse();
        effect.Timing.RepeatCount = ValueConverter.ToFloat(timeNode.AttributeName());
        effect.Timing.RepeatDuration = ValueConverter.ToFloat(timeNode.FromValue());
        effect.Timing.Restart = (AnimationRestartType)timeNode.EffectKind();
        effect.Timing.Speed = timeNode.Speed() / 100f;
        effect.Timing.Duration = ValueConverter.ToFloat(timeNode.TargetName());
        effect.PPTXUnsupportedProps.ParentNode(parent);
        if (timeNode.Effect() != null)
        {
            AnimationMotion[] conditions = timeNode.Effect().Conditions();
            for (int i = 0; i < conditions.Length; i++)
            {
                AnimationMotion condition = conditions[i];
                // Each condition whose delay differs from this decoded value overwrites the
                // trigger delay, so the last such condition wins.
                if (condition.Delay() != TextLineFormatCollection.Decode("", 13))
                {
                    effect.Timing.TriggerDelayTime = ValueConverter.ToFloat(condition.Delay());
                }
            }
        }
        // When the collection has a current trigger, its default trigger type replaces the node's
        // own kind.
        if (effects.PPTXUnsupportedProps.CurrentTrigger() != null)
        {
            effect.Timing.TriggerType = effects.PPTXUnsupportedProps.DefaultTrigger();
        }
        else
        {
            // Node kinds other than these three leave TriggerType at whatever the new effect
            // started with.
            switch (timeNode.ColorSetting())
            {
                case AnimationKind.ClickEffect:
                    effect.Timing.TriggerType = AnimationTriggerType.OnPageClick;
                    break;

                case AnimationKind.WithEffect:
                    effect.Timing.TriggerType = AnimationTriggerType.WithPrevious;
                    break;

                case AnimationKind.AfterEffect:
                    effect.Timing.TriggerType = AnimationTriggerType.AfterPrevious;
                    break;
            }
        }
        ChildHolder[] behaviorElements = timeNode.Behavior().Children();
        for (int i = 0; i < behaviorElements.Length; i++)
        {
            ChildHolder element = behaviorElements[i];
            CommonBehavior behavior;
            ChildElement4 common;
            // Elements that TryCreateBehavior does not recognise are skipped, so they add no
            // behavior to the effect.
            if (TryCreateBehavior(element, effects, out behavior, out common))
            {
                // The owning effect is stored before mapping and ApplyBehavior run, so the
                // behavior's data already refers to its effect during both.
                behavior.OpenXmlDataProps.Store(effect);
                BehaviorMapper.Map(behavior, element, shapes);
                effect.CommonBehaviorCollection.Append(behavior);
                ApplyBehavior(effects, common, effect, behavior, shapes);
            }
        }
        // The raw second behavior list is kept as it is, so ApplyEffectPreset can hand it back to
        // the written node.
        effect.PPTXUnsupportedProps.SecondBehavior(timeNode.SecondBehavior());
        if (timeNode.SecondBehavior() != null)
        {
            ChildHolder[] bindings = timeNode.SecondBehavior().Children();
            for (int i = 0; i < bindings.Length; i++)
            {
                ShapeBinding binding = bindings[i].CreateChild() as ShapeBinding;
                if (binding == null || binding.Details().Target() == null)
                {
                    continue;
                }
                // Each binding whose target content is a paragraph reference sets LinkedItem, so
                // the last one wins. A key that shapes.Resolve cannot match still gets passed
                // through.
                ParagraphRef paragraph = binding.Details().Target().Content().CreateChild() as ParagraphRef;
                if (paragraph != null)
                {
                    effect.PPTXUnsupportedProps.LinkedItem(shapes.Resolve(paragraph.Key()));
                }
            }
        }
        // Iteration settings go both to the raw props read on write and to the effect's public
        // properties. ReadIterateTime throws for an unrecognised time element.
        if (timeNode.Timing() != null)
        {
            effect.PPTXUnsupportedProps.Backwards(timeNode.Timing().Backwards());
            effect.PPTXUnsupportedProps.IterateType(timeNode.Timing().IterateType());
            effect.PPTXUnsupportedProps.IterateTime(ReadIterateTime(timeNode.Timing().Time()));
            effect.IsBackwards = timeNode.Timing().Backwards();
            effect.IterateType = (AnimateType)timeNode.Timing().IterateType();
            effect.IterateTimeValue = ReadIterateTime(timeNode.Timing().Time());
        }
        effect.FillType = (EffectFillType)timeNode.ValueMode();
        effect.PPTXUnsupportedProps.FillMode((EffectFillType)timeNode.ValueMode());
        effect.PPTXUnsupportedProps.PresetNumber(timeNode.PresetClass());
        // The class type is read back after PresetNumber is set, and each case stores the same
        // value again. Entrance and Verb leave NodeType unchanged, and any other value matches no
        // case.
        switch (effect.PPTXUnsupportedProps.PresetClassType())
        {
            case TimeNodePresetClassType.Entrance:
                effect.PPTXUnsupportedProps.PresetClassType(TimeNodePresetClassType.Entrance);
                break;

            case TimeNodePresetClassType.Exit:
                effect.PPTXUnsupportedProps.PresetClassType(TimeNodePresetClassType.Exit);
                effect.NodeType = NodeTypeCode.Exit;
                break;

            case TimeNodePresetClassType.Emphasis:
                effect.PPTXUnsupportedProps.PresetClassType(TimeNodePresetClassType.Emphasis);
                effect.NodeType = NodeTypeCode.Emphasis;
                break;

            case TimeNodePresetClassType.Path:
                effect.PPTXUnsupportedProps.PresetClassType(TimeNodePresetClassType.Path);
                effect.NodeType = NodeTypeCode.Path;
                break;

            case TimeNodePresetClassType.Verb:
                break;

            case TimeNodePresetClassType.MediaCall:
                effect.PPTXUnsupportedProps.PresetClassType(TimeNodePresetClassType.MediaCall);
                effect.NodeType = NodeTypeCode.MediaCall;
                break;
        }
        effect.PPTXUnsupportedProps.GroupId((int)timeNode.SyncId());
        // Only the first behavior child decides whether the effect targets text. GetPresetClass
        // throws InvalidOperationException for an unrecognised sub-target name, and the [0] index
        // throws on an empty list.
        effect.PPTXUnsupportedProps.IsTextTarget(GetPresetClass(ValueConverter.Convert(timeNode.Behavior().Children()[0])) == PresetClass.TextElement);
        // Preset info comes from the start delay and preset class. End info is then derived from
        // the class, that preset info and the end delay, and ApplyEffectPreset maps both back into
        // delays when writing.
        effect.PPTXUnsupportedProps.PresetInfo(TimingMapper.Map(startDelay, timeNode.PresetClass()));
        effect.PresetInfo = effect.PPTXUnsupportedProps.PresetInfo();
        effect.PPTXUnsupportedProps.EndInfo(TimingMapper.Map(effect.PPTXUnsupportedProps.PresetClassType(), effect.PPTXUnsupportedProps.PresetInfo(), endDelay));
        return effect;
    }

    /// <summary>
    /// Copies a behavior element's common timing and attributes onto the behavior, then resolves
    /// the animated shape. When the collection has a current trigger, it stores that trigger on the
    /// effect and skips target resolution. A null target name, or one outside the accepted set,
    /// throws AnimationFormatException.
    /// </summary>
    private static void ApplyBehavior(AnimationEffectCollection effects, ChildElement4 common, AnimationEffect effect, CommonBehavior behavior, ShapeLookup shapes)
    {
        var data = behavior.OpenXmlDataProps;
        TimeNodeSerializer timeNode = common.TimeNode();
        behavior.Timing.Duration = ValueConverter.ToFloat(timeNode.TargetName());
        behavior.Timing.Accelerate = timeNode.Accelerate() / 100f;
        behavior.Timing.Decelerate = timeNode.Decelerate() / 100f;
        behavior.Timing.AutoReverse = timeNode.AutoReverse();
        behavior.Timing.RepeatCount = ValueConverter.ToFloat(timeNode.AttributeName());
        behavior.Timing.RepeatDuration = ValueConverter.ToFloat(timeNode.FromValue());
        behavior.Timing.Restart = (AnimationRestartType)timeNode.EffectKind();
        behavior.Timing.Speed = timeNode.Speed() / 100f;
        behavior.Fill = (EffectFillType)timeNode.ValueMode();
        // The attribute list, to-value, fill mode and override are stored raw on the behavior
        // data, and ApplyEffectPreset writes them back unchanged.
        data.Store(common.AttributeList());
        data.ToValue(timeNode.ToValue());
        data.Store((EffectFillType)timeNode.ValueMode());
        data.StoreOverride(common.Override());
        // Accumulate values outside these three leave the behavior's Accumulate unchanged.
        switch (common.Accumulate())
        {
            case AccumulateMode.Unset:
                behavior.Accumulate = TriState.Null;
                break;

            case AccumulateMode.None:
                behavior.Accumulate = TriState.False;
                break;

            case AccumulateMode.Always:
                behavior.Accumulate = TriState.True;
                break;
        }
        behavior.Additive = (BehaviorAdditiveType)common.Additive();
        if (timeNode.Effect() != null)
        {
            AnimationMotion[] conditions = timeNode.Effect().Conditions();
            for (int i = 0; i < conditions.Length; i++)
            {
                // Delays that convert to NaN are ignored, and the last condition with a real delay
                // wins.
                float delay = ValueConverter.ToFloat(conditions[i].Delay());
                if (!float.IsNaN(delay))
                {
                    behavior.Timing.TriggerDelayTime = delay;
                }
            }
        }
        if (effects.PPTXUnsupportedProps.CurrentTrigger() != null)
        {
            effect.PPTXUnsupportedProps.TriggerInfo(effects.PPTXUnsupportedProps.CurrentTrigger());
            return;
        }
        ShapeContainer target = common.Target();
        // A target with no content leaves the effect without a target shape, and no error is
        // raised.
        if (target.Content() == null)
        {
            return;
        }
        string name = target.Content().ElementName();
        if (name == null)
        {
            throw new AnimationFormatException("runProperties.BuildInfoSchemaUri");
        }
        // A shape target: the text body gives the shape id and an optional sub-target that can
        // narrow the effect to text.
        if (name == "http://schemas.openxmlformats.org/drawingml/2006/main")
        {
            TextBody body = target.Content().CreateChild() as TextBody;
            effect.PPTXUnsupportedProps.TextTarget(body);
            // TargetShape is null when the id is unknown. The paragraph-range branch below then
            // does nothing, because it needs a shape.
            effect.PPTXUnsupportedProps.TargetShape(FindShapeById(shapes, body.ShapeId()));
            ChildHolder subTarget = body.SubTarget();
            if (subTarget == null || subTarget.ElementName() != TextLineFormatCollection.Decode("", 1))
            {
                return;
            }
            TextElement element = subTarget.CreateChild() as TextElement;
            // A range in the DrawingML form is applied directly as paragraphs on a text shape.
            // Shapes that are not TextShape2 keep no range.
            if (element.Range().ElementName() == "http://schemas.openxmlformats.org/drawingml/2006/main" && effect.PPTXUnsupportedProps.TargetShape() != null)
            {
                TextShape2 shape = effect.PPTXUnsupportedProps.TargetShape() as TextShape2;
                if (shape == null)
                {
                    return;
                }
                ParagraphCollection paragraphs = shape.TextFrame().Paragraphs;
                // An IndexOutOfRangeException from the paragraph lookup is rethrown as
                // AnimationReadException, with the original kept as the inner exception.
                try
                {
                    GradientReader range = element.Range().CreateChild() as GradientReader;
                    // Start and End are truncated to int indices. A range of 0 to 2 selects the
                    // first and third paragraphs as the bounds.
                    effect.SetParagraphRange(paragraphs[(int)range.Start()], paragraphs[(int)range.End()]);
                }
                catch (IndexOutOfRangeException exception)
                {
                    throw new AnimationReadException("componentPresetFormat", exception);
                }
                return;
            }
            if (element.Range().ElementName() == TextLineFormatCollection.Decode("", 1) && effect.PPTXUnsupportedProps.TargetShape() != null)
            {
                // The other range form is kept raw on the props instead of being resolved to
                // paragraphs.
                effect.PPTXUnsupportedProps.Range(element.Range().CreateChild() as GradientReader);
            }
            return;
        }
        // These target kinds are accepted but resolve no shape, and any other name throws below.
        if (name == TextLineFormatCollection.Decode("", 1)
            || name == TextLineFormatCollection.Decode("", 1)
            || name == TextLineFormatCollection.Decode("", 1)
            || name == TextLineFormatCollection.Decode("", 1))
        {
            return;
        }
        throw new AnimationFormatException("runProperties.BuildInfoSchemaUri");
    }

    /// <summary>
    /// Returns the shape named by a container whose content has this decoded element name. It
    /// returns null for any other content and also when the id is not found.
    /// </summary>
    internal static IShape ResolveShapeFromTarget(ShapeLookup shapes, ShapeContainer container)
    {
        if (container.Content().ElementName() == TextLineFormatCollection.Decode("", 18))
        {
            TextBody body = container.Content().CreateChild() as TextBody;
            return FindShapeById(shapes, body.ShapeId());
        }
        return null;
    }

    /// <summary>
    /// Looks the id up in the shape map and returns null, without throwing, for a null or unknown
    /// id.
    /// </summary>
    internal static IShape FindShapeById(ShapeLookup shapes, string shapeId)
    {
        if (shapeId == null)
        {
            return null;
        }
        if (shapes.ShapesById().ContainsKey(shapeId))
        {
            return shapes.ShapesById()[shapeId];
        }
        return null;
    }

    /// <summary>
    /// Maps a behavior element to its parsed element and to a new behavior from the collection's
    /// factory, checking names in order so the first match wins. The frame and transform branches
    /// take their common part from Details() and Child instead of Common(). For unknown names both
    /// outs are null and the method returns false.
    /// </summary>
    private static bool TryCreateBehavior(ChildHolder element, AnimationEffectCollection effects, out CommonBehavior behavior, out ChildElement4 common)
    {
        if (element.ElementName() == TextLineFormatCollection.Decode("", 0))
        {
            AnimateElement animate = element.CreateChild() as AnimateElement;
            common = animate.Common();
            behavior = effects.PPTXUnsupportedProps.BehaviorFactory().CreateAnimate();
        }
        else if (element.ElementName() == TextLineFormatCollection.Decode("", 0))
        {
            ColorElement color = element.CreateChild() as ColorElement;
            common = color.Common();
            behavior = effects.PPTXUnsupportedProps.BehaviorFactory().CreateColor();
        }
        else if (element.ElementName() == TextLineFormatCollection.Decode("", 0))
        {
            EffectElement effectElement = element.CreateChild() as EffectElement;
            common = effectElement.Common();
            behavior = effects.PPTXUnsupportedProps.BehaviorFactory().CreateEffect();
        }
        else if (element.ElementName() == TextLineFormatCollection.Decode("", 0))
        {
            MotionElement motion = element.CreateChild() as MotionElement;
            common = motion.Common();
            behavior = effects.PPTXUnsupportedProps.BehaviorFactory().CreateMotion();
        }
        else if (element.ElementName() == TextLineFormatCollection.Decode("", 0))
        {
            CommandElement command = element.CreateChild() as CommandElement;
            common = command.Common();
            behavior = effects.PPTXUnsupportedProps.BehaviorFactory().CreateCommand();
        }
        else if (element.ElementName() == TextLineFormatCollection.Decode("", 0))
        {
            FrameElement frame = element.CreateChild() as FrameElement;
            common = frame.Details();
            behavior = effects.PPTXUnsupportedProps.BehaviorFactory().CreateFrame();
        }
        else if (element.ElementName() == TextLineFormatCollection.Decode("", 0))
        {
            ShapeTransform transform = element.CreateChild() as ShapeTransform;
            common = transform.Child;
            behavior = effects.PPTXUnsupportedProps.BehaviorFactory().CreateTransform();
        }
        else if (element.ElementName() == TextLineFormatCollection.Decode("", 0))
        {
            SetElement set = element.CreateChild() as SetElement;
            common = set.Common();
            behavior = effects.PPTXUnsupportedProps.BehaviorFactory().CreateSet();
        }
        else
        {
            behavior = null;
            common = null;
        }
        return behavior != null;
    }

    /// <summary>
    /// Reads an iteration time from one of two element kinds. The first returns the negated
    /// converted value and the second returns its scale. A null or unrecognised name throws a plain
    /// Exception whose message includes that name.
    /// </summary>
    private static float ReadIterateTime(ChildHolder element)
    {
        string name = element.ElementName();
        if (name != null)
        {
            if (name == TextLineFormatCollection.Decode("", 7))
            {
                IValueWriter value = (IValueWriter)element.CreateChild();
                return -ValueConverter.ToFloat(value.Value());
            }
            if (name == TextLineFormatCollection.Decode("", 7))
            {
                ScaleElement scale = (ScaleElement)element.CreateChild();
                return scale.GetScale();
            }
        }
        throw new Exception(string.Concat(TextLineFormatCollection.Decode("", 7), element.ElementName(), TextLineFormatCollection.Decode("", 7)));
    }

    /// <summary>
    /// Classifies the sub-target of a behavior's text body. A missing common part, target, content,
    /// body or sub-target gives None, while a sub-target name that is present but unrecognised
    /// throws InvalidOperationException.
    /// </summary>
    private static PresetClass GetPresetClass(ChildElement4 common)
    {
        if (common == null || common.Target() == null || common.Target().Content() == null)
        {
            return PresetClass.None;
        }
        TextBody body = common.Target().Content().CreateChild() as TextBody;
        if (body == null || body.SubTarget() == null)
        {
            return PresetClass.None;
        }
        string name = body.SubTarget().ElementName();
        if (name != null)
        {
            if (name == TextLineFormatCollection.Decode("", 4))
            {
                return PresetClass.TextElement;
            }
            if (name == TextLineFormatCollection.Decode("", 4))
            {
                return PresetClass.Background;
            }
            if (name == TextLineFormatCollection.Decode("", 4))
            {
                return PresetClass.SubShape;
            }
            if (name == TextLineFormatCollection.Decode("", 4))
            {
                return PresetClass.ChartElement;
            }
            if (name == TextLineFormatCollection.Decode("", 4))
            {
                return PresetClass.GraphicElement;
            }
        }
        throw new InvalidOperationException(TextLineFormatCollection.Decode("", 4));
    }

    /// <summary>
    /// Writes the collection as one sequence node under behavior. nodeId is advanced for the
    /// sequence and seeds the props node counter, and every node created afterwards takes the next
    /// id. The final counter is copied back so the caller's next id continues from there. An empty
    /// collection, or an interactive sequence whose trigger shape is not in shapes, returns with
    /// nodeId unchanged.
    /// </summary>
    internal static void BuildEffectTree(AnimationEffectCollection effects, ref int nodeId, AnimationBehavior behavior, ShapeSet shapes)
    {
        if (effects.Count == 0)
        {
            return;
        }
        AnimationTarget sequence;
        if (effects.PPTXUnsupportedProps.SequenceKind() == AnimationKind.MainSequence)
        {
            nodeId = nodeId + 1;
            sequence = CreateMainSequence(behavior.ChildCreator(), nodeId);
        }
        else
        {
            if (effects.PPTXUnsupportedProps.SequenceKind() != AnimationKind.InteractiveSequence)
            {
                // Sequence kinds other than main and interactive cannot be written and throw.
                throw new InvalidOperationException(TextLineFormatCollection.Decode("", 17));
            }
            if (!shapes.Contains((IShape)effects.TriggerShape))
            {
                return;
            }
            nodeId = nodeId + 1;
            sequence = CreateInteractiveSequence(effects, behavior.ChildCreator(), nodeId);
        }
        AnimationBehavior sequenceBehavior = sequence.TimeNode().BehaviorFactory().Invoke();
        // Clearing GroupNode makes the first with-previous effect start a group of its own instead
        // of joining a group left from an earlier sequence.
        effects.PPTXUnsupportedProps.NodeCounter(nodeId);
        effects.PPTXUnsupportedProps.GroupNode(null);
        if (effects.PPTXUnsupportedProps.Effects().Count == 0)
        {
            // An empty internal list still gets one click group, so the sequence node is never
            // written empty.
            CreateClickGroup(effects, sequenceBehavior);
        }
        else
        {
            // Groups are looked up first by target shape id, then by the effect's group key, in
            // two separate maps.
            Dictionary<int, ChildFormatReader> groupsByKey = new Dictionary<int, ChildFormatReader>();
            Dictionary<int, ChildFormatReader> groupsByShape = new Dictionary<int, ChildFormatReader>();
            ChildFormatReader group = null;
            for (int i = 0; i < effects.PPTXUnsupportedProps.Effects().Count; i++)
            {
                AnimationEffect effect = effects.PPTXUnsupportedProps.Effects()[i];
                // This is computed from the GroupNode state left by the previous effect, before
                // the shape check.
                bool withPrevious = IsGroupedWithPrevious(effects, effect);
                // Effects whose target shape is not in the set are skipped. The cast to Shape
                // below requires the others to be Shape instances.
                if (!shapes.Contains(effect.PPTXUnsupportedProps.TargetShape()))
                {
                    continue;
                }
                int shapeId = (int)(effect.PPTXUnsupportedProps.TargetShape() as Shape).ShapeId;
                int groupKey = effect.PPTXUnsupportedProps.GroupKey();
                // A new group is chosen only for the first effect or one not joined to the
                // previous. Example, none with-previous: A (shape 5, key 1) makes G1 stored by
                // shape 5; B (shape 5, key 1) makes G2 stored by key 1; C (shape 5, key 2) makes
                // G3; D (shape 5, key 1) reuses G2.
                if (group == null || !withPrevious)
                {
                    if (!groupsByShape.ContainsKey(shapeId))
                    {
                        group = CreateGroupNode(groupsByShape, shapeId, effect, effects, sequenceBehavior);
                    }
                    else if (groupsByKey.ContainsKey(groupKey))
                    {
                        group = groupsByKey[effect.PPTXUnsupportedProps.GroupKey()];
                    }
                    else
                    {
                        group = CreateGroupNode(groupsByKey, groupKey, effect, effects, sequenceBehavior);
                    }
                }
                // Each on-page-click effect after the first adds a further click node under its
                // group. That resets the running start and total times and advances the counter.
                if (i > 0 && effect.Timing.TriggerType == AnimationTriggerType.OnPageClick)
                {
                    AddSequenceEffect(effects, group.ChildFormat().Behavior().ChildCreator());
                }
                ApplyEffectPreset(effects, effect, withPrevious, group.ChildFormat().Behavior().ChildCreator(), shapes);
            }
        }
        // Copies the counter back so ids taken by groups, effects and behaviors are reserved for
        // the caller.
        nodeId = effects.PPTXUnsupportedProps.NodeCounter();
    }

    /// <summary>
    /// Creates a click group under the sequence behavior, gives it an empty behavior list, and
    /// registers it under key. Dictionary.Add throws on a duplicate key, and BuildEffectTree checks
    /// before calling.
    /// </summary>
    private static ChildFormatReader CreateGroupNode(Dictionary<int, ChildFormatReader> groups, int key, AnimationEffect effect, AnimationEffectCollection effects, AnimationBehavior behavior)
    {
        ChildFormatReader node = CreateClickGroup(effects, behavior);
        node.ChildFormat().BehaviorFactory().Invoke();
        groups.Add(key, node);
        return node;
    }

    /// <summary>
    /// Creates a group node through the given creator and records it as the current click group. It
    /// resets TotalTime and StartTime to 0, gives the node the next id, a hold fill and the group
    /// kind, and adds a begin condition with an infinite delay.
    /// </summary>
    internal static ChildFormatReader AddSequenceEffect(AnimationEffectCollection effects, VoidAction create)
    {
        effects.PPTXUnsupportedProps.TotalTime(0f);
        effects.PPTXUnsupportedProps.StartTime(0f);
        ChildFormatReader node = (ChildFormatReader)create.Invoke(TextLineFormatCollection.Decode("", 19)).CreateChild();
        effects.PPTXUnsupportedProps.ClickGroup(node);
        TimeNodeSerializer timeNode = node.ChildFormat();
        var props = effects.PPTXUnsupportedProps;
        int id = props.NodeCounter() + 1;
        props.NodeCounter(id);
        timeNode.LoopCount(id);
        node.ChildFormat().ValueMode(AdditiveMode.Hold);
        node.ChildFormat().ColorSetting(AnimationKind.WithGroup);
        AnimationEffect2 conditions = node.ChildFormat().EffectFactory().Invoke();
        AnimationMotion condition = conditions.ConditionCreator().Invoke();
        condition.Delay(ValueConverter.Convert(float.PositiveInfinity));
        return node;
    }

    /// <summary>
    /// Turns a new sequence node into a click-paragraph group. In interactive sequences the first
    /// condition's infinite delay becomes 0, so the group starts as soon as the sequence does.
    /// </summary>
    private static ChildFormatReader CreateClickGroup(AnimationEffectCollection effects, AnimationBehavior behavior)
    {
        ChildFormatReader node = AddSequenceEffect(effects, behavior.ChildCreator());
        node.ChildFormat().ColorSetting(AnimationKind.ClickParagraph);
        if (effects.PPTXUnsupportedProps.SequenceKind() == AnimationKind.InteractiveSequence)
        {
            node.ChildFormat().Effect().Conditions()[0].Delay(ValueConverter.Convert(0f));
        }
        AdjustFirstCondition(effects, node.ChildFormat().Effect().ConditionCreator());
        return node;
    }

    /// <summary>
    /// When the first effect runs after or with the previous one, this adds an on-begin condition
    /// with zero delay that refers to a time node. In the first group built by BuildEffectTree, the
    /// counter minus one is the sequence id: sequence 2 and group 3 give a reference of 2. A
    /// counter of 1 leaves the id unset.
    /// </summary>
    private static void AdjustFirstCondition(AnimationEffectCollection effects, MotionCreator create)
    {
        if (effects.PPTXUnsupportedProps.Effects().Count == 0)
        {
            return;
        }
        AnimationEffect first = effects.PPTXUnsupportedProps.Effects()[0];
        if (first.Timing.TriggerType != AnimationTriggerType.AfterPrevious && first.Timing.TriggerType != AnimationTriggerType.WithPrevious)
        {
            return;
        }
        AnimationMotion condition = create.Invoke();
        condition.Delay(ValueConverter.Convert(0f));
        condition.Event(ValueKind.OnBegin);
        TimeNodeReference reference = (TimeNodeReference)condition.TargetCreator().Invoke(TextLineFormatCollection.Decode("", 16)).CreateChild();
        if (effects.PPTXUnsupportedProps.NodeCounter() != 1)
        {
            reference.Id(effects.PPTXUnsupportedProps.NodeCounter() - 1);
        }
    }

    /// <summary>
    /// Writes one effect as a time node with the next id. A with-previous effect goes under the
    /// current GroupNode, and any other effect opens a new group node that becomes GroupNode.
    /// Fractions are scaled back to percent (0.5 becomes 50). Optional attributes are written only
    /// when they differ from their defaults. Each behavior then gets its own node and id, and the
    /// running start, group and total times are updated for the next effect.
    /// </summary>
    internal static void ApplyEffectPreset(AnimationEffectCollection effects, AnimationEffect effect, bool withPrevious, VoidAction create, ShapeSet shapes)
    {
        ChildFormatReader group;
        if (withPrevious)
        {
            group = effects.PPTXUnsupportedProps.GroupNode();
        }
        else
        {
            group = CreateWithPreviousNode(effect, effects, create);
        }
        AnimationBehavior groupBehavior = group.ChildFormat().Behavior();
        // A group reused from earlier already has a behavior list, so one is created only when it
        // is missing.
        if (groupBehavior == null)
        {
            groupBehavior = group.ChildFormat().BehaviorFactory().Invoke();
        }
        ChildFormatReader node = (ChildFormatReader)groupBehavior.ChildCreator().Invoke(TextLineFormatCollection.Decode("", 13)).CreateChild();
        var props = effects.PPTXUnsupportedProps;
        int id = props.NodeCounter() + 1;
        props.NodeCounter(id);
        node.ChildFormat().LoopCount(id);
        // Start and end delays are mapped back from the preset and end info that CreateEffect
        // derived.
        node.ChildFormat().StartDelay((long)TimingMapper.Map(effect.PPTXUnsupportedProps.PresetInfo(), effect.PPTXUnsupportedProps.PresetClassType()));
        node.ChildFormat().EndDelay((long)TimingMapper.Map(effect.PPTXUnsupportedProps.EndInfo()));
        node.ChildFormat().PresetClass(effect.PPTXUnsupportedProps.PresetClassType());
        node.ChildFormat().Accelerate(effect.Timing.Accelerate * 100f);
        node.ChildFormat().Decelerate(effect.Timing.Decelerate * 100f);
        node.ChildFormat().AutoReverse(effect.Timing.AutoReverse);
        node.ChildFormat().EffectKind((EffectType)(int)effect.Timing.Restart);
        node.ChildFormat().Speed(effect.Timing.Speed * 100f);
        // A group id of -1 means no sync id is written.
        if (effect.PPTXUnsupportedProps.GroupId() != -1)
        {
            node.ChildFormat().SyncId((uint)effect.PPTXUnsupportedProps.GroupId());
        }
        if (!float.IsNaN(effect.Timing.Duration))
        {
            node.ChildFormat().TargetName(ValueConverter.Convert(effect.Timing.Duration));
        }
        // A repeat count of 1 and a NaN duration are left out of the output.
        if (effect.Timing.RepeatCount != 1f)
        {
            node.ChildFormat().AttributeName(ValueConverter.Convert(effect.Timing.RepeatCount));
        }
        node.ChildFormat().ValueMode((AdditiveMode)(int)effect.PPTXUnsupportedProps.FillMode());
        // An iteration timing element is written only when backwards, iterate type or iterate time
        // differs from its default.
        if (effect.PPTXUnsupportedProps.Backwards() || (int)effect.PPTXUnsupportedProps.IterateType() != 0 || effect.PPTXUnsupportedProps.IterateTime() != 0f)
        {
            AnimationTiming timing = node.ChildFormat().TimingFactory().Invoke();
            timing.Backwards(effect.PPTXUnsupportedProps.Backwards());
            timing.IterateType(effect.PPTXUnsupportedProps.IterateType());
            SetIterateTime(timing.TimeCreator(), effect.PPTXUnsupportedProps.IterateTime());
        }
        effect.PPTXUnsupportedProps.TimeNode(node);
        switch (effect.Timing.TriggerType)
        {
            case AnimationTriggerType.AfterPrevious:
                node.ChildFormat().ColorSetting(AnimationKind.AfterEffect);
                break;

            case AnimationTriggerType.OnPageClick:
                node.ChildFormat().ColorSetting(AnimationKind.ClickEffect);
                break;

            case AnimationTriggerType.WithPrevious:
                node.ChildFormat().ColorSetting(AnimationKind.WithEffect);
                break;

            // A trigger type other than these three cannot be written and throws
            // AnimationFormatException.
            default:
                throw new AnimationFormatException(TextLineFormatCollection.Decode("", 13));
        }
        AnimationMotion start = CreateCondition(node.ChildFormat().EffectFactory());
        start.Delay(ValueConverter.Convert(effect.Timing.TriggerDelayTime));
        // GroupDuration is reset here, and the behavior loop below sets it from each behavior's
        // delay and duration.
        props.GroupDuration(0f);
        AnimationBehavior behaviors = null;
        // The behaviors list exists only when there is at least one behavior, so the loop below
        // never runs while it is null.
        if (effect.CommonBehaviorCollection.Count > 0)
        {
            behaviors = node.ChildFormat().BehaviorFactory().Invoke();
        }
        IEnumerator enumerator = effect.CommonBehaviorCollection.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                CommonBehavior behavior = (CommonBehavior)enumerator.Current;
                var data = behavior.OpenXmlDataProps;
                ChildElement4 common = null;
                BehaviorMapper.Map(behavior, behaviors.ChildCreator(), ref common);
                // BehaviorMapper must return a common part for every behavior, or the write fails.
                if (common == null)
                {
                    throw new AnimationFormatException(TextLineFormatCollection.Decode("", 13));
                }
                switch (behavior.Accumulate)
                {
                    case TriState.Null:
                        common.Set(AccumulateMode.Unset);
                        break;

                    case TriState.False:
                        common.Set(AccumulateMode.None);
                        break;

                    case TriState.True:
                        common.Set(AccumulateMode.Always);
                        break;
                }
                common.Override(data.Override());
                if (!float.IsNaN(behavior.Timing.Duration))
                {
                    common.TimeNode().TargetName(ValueConverter.Convert(behavior.Timing.Duration));
                }
                common.TimeNode().Speed(behavior.Timing.Speed * 100f);
                common.TimeNode().Accelerate(behavior.Timing.Accelerate * 100f);
                common.TimeNode().Decelerate(behavior.Timing.Decelerate * 100f);
                common.TimeNode().AutoReverse(behavior.Timing.AutoReverse);
                if (behavior.Timing.RepeatCount != 1f)
                {
                    common.TimeNode().AttributeName(ValueConverter.Convert(behavior.Timing.RepeatCount));
                }
                common.Set((AdditiveKind)(int)behavior.Additive);
                // Each behavior target gets a new text body carrying the effect's target shape id.
                TextBody body = (TextBody)common.Target().ContentCreator().Invoke(TextLineFormatCollection.Decode("", 13)).CreateChild();
                body.ShapeId(ValueConverter.Convert(effect.PPTXUnsupportedProps.TargetShape()));
                if (effect.PPTXUnsupportedProps.IsTextTarget() && body.SubTarget() == null)
                {
                    body.SubTargetCreator().Invoke(TextLineFormatCollection.Decode("", 13));
                }
                // A sub-target read from the source text target is attached to the new body.
                if (effect.PPTXUnsupportedProps.TextTarget() != null && effect.PPTXUnsupportedProps.TextTarget().SubTarget() != null)
                {
                    SubTargetElement subTarget = effect.PPTXUnsupportedProps.TextTarget().SubTarget().CreateChild() as SubTargetElement;
                    if (subTarget != null)
                    {
                        body.Attach(ChildHolder.CreateChild<SubTargetElement>(TextLineFormatCollection.Decode("", 13), subTarget));
                    }
                }
                common.TimeNode().ValueMode((AdditiveMode)(int)data.FillMode());
                common.Set(data.AttributeList());
                common.TimeNode().ToValue(data.ToValue());
                TimeNodeSerializer behaviorNode = common.TimeNode();
                int behaviorId = props.NodeCounter() + 1;
                props.NodeCounter(behaviorId);
                behaviorNode.LoopCount(behaviorId);
                // A NaN trigger delay counts as 0 here, but only a real delay is written as a
                // condition below.
                float behaviorDelay = float.IsNaN(behavior.Timing.TriggerDelayTime) ? 0f : behavior.Timing.TriggerDelayTime;
                // GroupDuration is set from the delay plus duration when that sum exceeds
                // StartTime. With a delay of 0.5, a duration of 1 and a StartTime of 0, it becomes
                // 1.5.
                if (behaviorDelay + behavior.Timing.Duration > props.StartTime())
                {
                    props.GroupDuration(behaviorDelay + behavior.Timing.Duration);
                }
                if (!float.IsNaN(behavior.Timing.TriggerDelayTime))
                {
                    AnimationMotion condition = CreateCondition(common.TimeNode().EffectFactory());
                    condition.Delay(ValueConverter.Convert(behavior.Timing.TriggerDelayTime));
                }
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        // The second behavior list kept by CreateEffect is handed to the new node.
        node.ChildFormat().OnSecondBehaviorChanged().Invoke(effect.PPTXUnsupportedProps.SecondBehavior());
        if (node.ChildFormat().SecondBehavior() != null)
        {
            ChildHolder[] bindings = node.ChildFormat().SecondBehavior().Children();
            for (int i = 0; i < bindings.Length; i++)
            {
                ShapeBinding binding = bindings[i].CreateChild() as ShapeBinding;
                if (binding == null || binding.Details().TimeNode().Effect() == null)
                {
                    continue;
                }
                AnimationMotion[] conditions = binding.Details().TimeNode().Effect().Conditions();
                for (int j = 0; j < conditions.Length; j++)
                {
                    // The first begin condition in each binding is pointed at this node's id, so
                    // the binding follows the newly written node.
                    if (conditions[j].Event() == ValueKind.Begin)
                    {
                        TimeNodeReference reference = conditions[j].Target().CreateChild() as TimeNodeReference;
                        reference.Id(node.ChildFormat().LoopCount());
                        break;
                    }
                }
                if (binding.Details().Target() != null)
                {
                    binding.Details().Target().Content().CreateChild();
                }
            }
        }
        // An effect not joined to the previous one advances StartTime by its delay and adds
        // StartTime to GroupDuration. Example: StartTime 1, delay 0.5 and GroupDuration 2 give 1.5
        // and 3.5.
        float delay = float.IsNaN(effect.Timing.TriggerDelayTime) ? 0f : effect.Timing.TriggerDelayTime;
        if (effect.Timing.TriggerType != AnimationTriggerType.WithPrevious)
        {
            props.StartTime(props.StartTime() + delay);
            props.GroupDuration(props.StartTime() + props.GroupDuration());
            return;
        }
        // A with-previous effect extends the total only when its end passes the group duration.
        // Example: TotalTime 4, GroupDuration 2, StartTime 1 and delay 3 give an end of 4, so
        // TotalTime becomes 6 and GroupDuration 4.
        float end = props.StartTime() + delay;
        if (end > props.GroupDuration())
        {
            props.TotalTime(props.TotalTime() - props.GroupDuration());
            props.TotalTime(props.TotalTime() + end);
            props.GroupDuration(end);
        }
    }

    /// <summary>
    /// An effect joins the previous group only when it is with-previous and a group node already
    /// exists. The first with-previous effect after a reset therefore opens its own group.
    /// </summary>
    private static bool IsGroupedWithPrevious(AnimationEffectCollection effects, AnimationEffect effect)
    {
        if (effect.Timing.TriggerType == AnimationTriggerType.WithPrevious)
        {
            return effects.PPTXUnsupportedProps.GroupNode() != null;
        }
        return false;
    }

    /// <summary>
    /// Creates the node that with-previous effects share and makes it the current GroupNode. It
    /// takes the next id, a hold fill and the after-group kind. Its begin delay is copied from the
    /// first condition of the effect's parent node when there is one, and otherwise equals
    /// TotalTime, so a TotalTime of 3 gives a delay of 3.
    /// </summary>
    private static ChildFormatReader CreateWithPreviousNode(AnimationEffect effect, AnimationEffectCollection effects, VoidAction create)
    {
        ChildFormatReader node = (ChildFormatReader)create.Invoke(TextLineFormatCollection.Decode("", 16)).CreateChild();
        effects.PPTXUnsupportedProps.GroupNode(node);
        TimeNodeSerializer timeNode = node.ChildFormat();
        var props = effects.PPTXUnsupportedProps;
        int id = props.NodeCounter() + 1;
        props.NodeCounter(id);
        timeNode.LoopCount(id);
        node.ChildFormat().ValueMode(AdditiveMode.Hold);
        node.ChildFormat().ColorSetting(AnimationKind.AfterGroup);
        AnimationEffect2 conditions = node.ChildFormat().EffectFactory().Invoke();
        AnimationMotion condition = conditions.ConditionCreator().Invoke();
        var data = effect.PPTXUnsupportedProps;
        if (data.ParentNode() != null
            && data.ParentNode().ChildFormat().Effect() != null
            && data.ParentNode().ChildFormat().Effect().Conditions() != null
            && data.ParentNode().ChildFormat().Effect().Conditions().Length > 0)
        {
            condition.Delay(data.ParentNode().ChildFormat().Effect().Conditions()[0].Delay());
            return node;
        }
        condition.Delay(ValueConverter.Convert(effects.PPTXUnsupportedProps.TotalTime()));
        return node;
    }

    /// <summary>
    /// Builds the main sequence node with the given id. It runs concurrently, seeks on next, has an
    /// infinite duration and carries previous and next conditions with zero delay.
    /// </summary>
    private static AnimationTarget CreateMainSequence(VoidAction create, int nodeId)
    {
        AnimationTarget sequence = (AnimationTarget)create.Invoke(TextLineFormatCollection.Decode("", 0)).CreateChild();
        sequence.TimeNode().LoopCount(nodeId);
        sequence.SetConcurrent(OptionalBoolean.True);
        sequence.SetNextAction(NextAction.Seek);
        sequence.TimeNode().TargetName(ValueConverter.Convert(float.PositiveInfinity));
        sequence.TimeNode().ColorSetting(AnimationKind.MainSequence);
        AnimationEffect2 previous = sequence.PreviousConditions().Invoke();
        AddCondition(previous, ValueKind.OnPrevious);
        AnimationEffect2 next = sequence.NextConditions().Invoke();
        AddCondition(next, ValueKind.OnNext);
        return sequence;
    }

    /// <summary>
    /// Builds an interactive sequence that begins and advances on a click of the trigger shape. It
    /// restarts only when not active, holds its fill, and has an end condition with zero delay that
    /// refers to every runtime node.
    /// </summary>
    private static AnimationTarget CreateInteractiveSequence(AnimationEffectCollection effects, VoidAction create, int nodeId)
    {
        AnimationTarget sequence = (AnimationTarget)create.Invoke(TextLineFormatCollection.Decode("", 17)).CreateChild();
        sequence.TimeNode().LoopCount(nodeId);
        sequence.SetConcurrent(OptionalBoolean.True);
        sequence.SetNextAction(NextAction.Seek);
        sequence.TimeNode().ColorSetting(AnimationKind.InteractiveSequence);
        sequence.TimeNode().EffectKind(EffectType.WhenNotActive);
        sequence.TimeNode().ValueMode(AdditiveMode.Hold);
        sequence.TimeNode().ByValue(TextLineFormatCollection.Decode("", 17));
        AnimationEffect2 begin = sequence.TimeNode().EffectFactory().Invoke();
        AddShapeCondition(begin, ValueConverter.Convert((IShape)effects.TriggerShape));
        AnimationEffect2 next = sequence.NextConditions().Invoke();
        AddShapeCondition(next, ValueConverter.Convert((IShape)effects.TriggerShape));
        AnimationMotion endSync = sequence.TimeNode().MotionFactory().Invoke();
        endSync.Event(ValueKind.End);
        endSync.Delay(ValueConverter.Convert(0f));
        RuntimeNodeReference runtimeNode = (RuntimeNodeReference)endSync.TargetCreator().Invoke(TextLineFormatCollection.Decode("", 17)).CreateChild();
        runtimeNode.Node(RuntimeNode.All);
        return sequence;
    }

    /// <summary>
    /// Adds one condition of the given event kind with zero delay and a target container holding
    /// empty content.
    /// </summary>
    private static void AddCondition(AnimationEffect2 conditions, ValueKind kind)
    {
        AnimationMotion condition = conditions.ConditionCreator().Invoke();
        condition.Event(kind);
        condition.Delay(ValueConverter.Convert(0f));
        ShapeContainer container = (ShapeContainer)condition.TargetCreator().Invoke(TextLineFormatCollection.Decode("", 10)).CreateChild();
        container.ContentCreator().Invoke(TextLineFormatCollection.Decode("", 10));
    }

    /// <summary>
    /// Adds an on-click condition with zero delay whose target body names the given shape id.
    /// </summary>
    private static void AddShapeCondition(AnimationEffect2 conditions, string shapeId)
    {
        AnimationMotion condition = conditions.ConditionCreator().Invoke();
        condition.Event(ValueKind.OnClick);
        condition.Delay(ValueConverter.Convert(0f));
        ShapeContainer container = (ShapeContainer)condition.TargetCreator().Invoke(TextLineFormatCollection.Decode("", 4)).CreateChild();
        TextBody body = (TextBody)container.ContentCreator().Invoke(TextLineFormatCollection.Decode("", 4)).CreateChild();
        body.ShapeId(shapeId);
    }

    /// <summary>
    /// Writes an iteration time. A positive value goes into a value element, and NaN also takes
    /// this branch but writes no value. Zero or a negative value becomes a scale element holding
    /// its negation, so -0.25 gives a scale of 0.25.
    /// </summary>
    private static void SetIterateTime(VoidAction create, float time)
    {
        if (!(time <= 0f))
        {
            IValueWriter value = (IValueWriter)create.Invoke(TextLineFormatCollection.Decode("", 6)).CreateChild();
            if (!float.IsNaN(time))
            {
                value.Value(ValueConverter.Convert(time));
            }
            return;
        }
        ScaleElement scale = (ScaleElement)create.Invoke(TextLineFormatCollection.Decode("", 6)).CreateChild();
        scale.SetScale(-time);
    }

    /// <summary>
    /// Each call invokes the factory for a conditions list and returns one new condition from it.
    /// </summary>
    private static AnimationMotion CreateCondition(EffectCreator create)
    {
        AnimationEffect2 conditions = create.Invoke();
        return conditions.ConditionCreator().Invoke();
    }
}
