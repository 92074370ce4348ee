/*
 * Keeps a slide's ordered list of animation effects and converts it to and from a tree of timing
 * nodes. On load, LoadTimeNodes takes a sequence node and resolves the trigger shape for
 * interactive sequences. It then calls LoadEffects, which walks nodes recursively and creates one
 * AnimationEffect per timed node, with one behavior per child node filled through
 * ApplyBehaviorProps. On save, BuildSequence creates a fresh sequence node, EnsureRootSequence
 * opens click groups, and BuildTimeNodes writes each effect. These three share CurrentNode,
 * LastGroupNode, nodeIdCounter and the time accumulators, so they must run in that order.
 * AddEffect builds an XML fragment from a template, parses it into a time node and loads it
 * through LoadEffects while PendingShape is set.
 */
using System;
using System.Collections;
using Spire.Presentation.Drawing.Animation;
using Spire.Presentation.Exceptions;
using Spire.Presentation.Drawing;
using PptxTimeNode = Spire.Presentation.Drawing.TimeLine.TimeNode;
using System.Collections.Generic;
using Spire.Presentation.Drawing.TimeLine;

namespace Spire.Presentation.Collections
{
    /// <summary>
    /// Represents a colletion of Animation effect in a slide
    /// </summary>
    public partial class AnimationEffectCollection : IEnumerable
    {
        /// <summary>
        /// Owning timeline; gives access to the slide, its XML document and the befs list of
        /// TextAnimation entries that Clear and AddEffectForShape maintain.
        /// </summary>
        internal TimeLine OwnerTimeLine;
        /// <summary>
        /// Sequence node set by LoadTimeNodes or created by BuildSequence; EnsureRootSequence
        /// appends each click group to its children.
        /// </summary>
        internal MainSequence RootSequence;
        /// <summary>
        /// Running id for nodes written by BuildSequence. It is reset to 2, the sequence's own id,
        /// and incremented before each new node is numbered, so ids continue 3, 4, 5 and so on.
        /// </summary>
        internal int nodeIdCounter;
        /// <summary>
        /// Click group that BuildTimeNodes attaches new group nodes to; EnsureRootSequence replaces
        /// it, so it must have run before BuildTimeNodes.
        /// </summary>
        internal AnimationTimeNode CurrentNode;
        /// <summary>
        /// Start offset of the next group inside the current click group; BuildTimeNodes advances
        /// it and EnsureRootSequence resets it to 0.
        /// </summary>
        internal float CurrentTimeOffset;
        /// <summary>
        /// Tick values of the last effect node read, with the 2147483648 bias already removed;
        /// LoadEffects uses them to derive behz and beis.
        /// </summary>
        internal long StartTicks;
        internal long EndTicks;
        /// <summary>
        /// Non-null only inside CreateEffect; while set, LoadEffects and ApplyBehaviorProps take
        /// the target shape and PendingTriggerType from here instead of from the node's ids and
        /// codes.
        /// </summary>
        internal Shape PendingShape;
        internal AnimationTriggerType PendingTriggerType;
        /// <summary>
        /// Selects which sequence layout BuildSequence writes, whether EnsureRootSequence starts
        /// the first group at 0, and whether LoadTimeNodes resolves a trigger shape.
        /// </summary>
        internal SignedCode PresetKind;
        internal Shape TriggerShapeTarget;
        /// <summary>
        /// Group created most recently by BuildTimeNodes; a WithPrevious effect joins it instead of
        /// opening a new group. BuildSequence resets it to null.
        /// </summary>
        internal AnimationTimeNode LastGroupNode;
        /// <summary>
        /// End time of the previously built effect, meaning its latest behavior end plus its own
        /// delay; the WithPrevious branch of BuildTimeNodes compares against it.
        /// </summary>
        internal float MaxEndTime;
        /// <summary>
        /// Latest delay plus duration among the behaviors of the effect being built; it is reset to
        /// 0 at the start of each effect.
        /// </summary>
        internal float CurrentEnd;
        /// <summary>
        /// Effects in load or insertion order; BuildSequence writes them in this order, so the
        /// order decides grouping and timing.
        /// </summary>
        internal ArrayList Effects = new ArrayList();
        private UnsupportedPropsBag unsupportedProps = new UnsupportedPropsBag();
        internal AnimationEffectCollection(TimeLine timeLine)
        {
            this.OwnerTimeLine = timeLine;
        }
        /// <summary>
        /// Get the Animation effect count
        /// </summary>
        public int Count
        {
            get
            {
                return this.Effects.Count;
            }
        }

        internal UnsupportedPropsBag PPTXUnsupportedProps
        {
            get
            {
                return this.unsupportedProps;
            }
        }

        /// <summary>
        /// Remove animation effect in slide.
        /// </summary>
        public void Remove(AnimationEffect item)
        {
            // The effect is also unlinked from the befv list of its TextAnimation.
            // ArrayList.Remove does nothing when the item is absent.
            if (null != item)
            {
                item.beik.befv.Remove(item);
            }
            Effects.Remove(item);
        }

        /// <summary>
        /// Remove animation effect in slide.
        /// </summary>
        public void RemoveAt(int index)
        {
            // The ArrayList indexer throws ArgumentOutOfRangeException for an index outside
            // 0..Count-1 before anything is removed.
            if (null != Effects[index])
            {
                ((AnimationEffect)Effects[index]).beik.befv.Remove(Effects[index]);
            }
            Effects.RemoveAt(index);
        }

        /// <summary>
        /// Clear animation list
        /// </summary>
        public void Clear()
        {
            // Matching TextAnimation entries are collected first and removed in a second pass, so
            // the list being walked is not changed while the foreach runs.
            ArrayList arrayList = new ArrayList();
            foreach (TextAnimation textAnimation in OwnerTimeLine.befs)
            {
                // Only entries created for this collection, linked through begc, are removed;
                // entries of other collections on the same timeline stay.
                if (textAnimation.begc == this)
                {
                    arrayList.Add(textAnimation);
                }
            }
            foreach (TextAnimation textAnimation2 in arrayList)
            {
                OwnerTimeLine.befs.Animations.Remove(textAnimation2);
            }
            Effects.Clear();
        }

        /// <summary>
        /// Geth the animation list
        /// </summary>
        /// <returns>Animaton Effect</returns>
        public AnimationEffect this[int index]
        {
            get
            {
                return (AnimationEffect)Effects[index];
            }
        }
        /// <summary>
        /// Get the effect collection enumerator
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return Effects.GetEnumerator();
        }
        /// <summary>
        /// Get/set the animation effect trigger shape
        /// </summary>
        public Shape TriggerShape
        {
            get
            {
                return TriggerShapeTarget;
            }
            set
            {
                TriggerShapeTarget = value;
            }
        }
        /// <summary>
        /// Two passes are used because Remove changes Effects, and changing Effects while the
        /// foreach walks it would throw. Shapes are compared by reference.
        /// </summary>
        internal void RemoveEffectsForShape(IShape shape)
        {
            ArrayList arrayList = new ArrayList();
            foreach (AnimationEffect animationEffect in Effects)
            {
                if (animationEffect.beif == shape)
                {
                    arrayList.Add(animationEffect);
                }
            }
            foreach (AnimationEffect item in arrayList)
            {
                Remove(item);
            }
        }
        /// <summary>
        /// Matches either the effect's target shape or the shape returned by its
        /// PPTXUnsupportedProps.qnu(); with no match, an empty list is returned.
        /// </summary>
        internal ArrayList GetEffectsForShape(IShape shape)
        {
            ArrayList arrayList=new ArrayList();
            foreach (AnimationEffect animationEffect in Effects)
            {
                if (animationEffect.beif == shape || animationEffect.PPTXUnsupportedProps.qnu() == shape)
                {
                    arrayList.Add(animationEffect);
                }
            }
            return arrayList;
        }
        /// <summary>
        /// Matches by ShapeId instead of by reference, so a different object with the same id also
        /// matches.
        /// </summary>
        internal ArrayList GetEffectsByShapeId(uint shapeId)
        {
            ArrayList arrayList=new ArrayList();
            foreach (AnimationEffect animationEffect in Effects)
            {
                if (animationEffect.beif.ShapeId == shapeId) {arrayList.Add(animationEffect);}
            }
            return arrayList;
        }
        /// <summary>
        /// Counts only direct target matches by reference, unlike GetEffectsForShape, which also
        /// checks qnu().
        /// </summary>
        internal int CountEffectsForShape(IShape shape)
        {
            int num=0;
            foreach (AnimationEffect animationEffect in Effects)
            {
                if (animationEffect.beif == shape) {num++;}
            }
            return num;
        }
        /// <summary>
        /// Appends as is; no TextAnimation is created and no timing nodes are built until
        /// BuildSequence runs.
        /// </summary>
        internal void AddEffectInternal(AnimationEffect effect)
        {
            Effects.Add(effect);
        }
        /// <summary>
        /// Builds an effect by parsing a template instead of assembling objects by hand. It fills
        /// the template, reads it as a time node, loads that node through LoadEffects with
        /// PendingShape set, then discards the temporary element and returns the effect that was
        /// appended last.
        /// </summary>
        internal AnimationEffect CreateEffect(Shape shape, AnimationEffectType effectType, AnimationEffectSubtype subtype, TimeNodePresetClassType presetClass, AnimationTriggerType triggerType)
        {
            // Must be set before LoadEffects runs, so the new effect binds to this shape and
            // trigger type instead of looking up a shape id from the template.
            this.PendingShape = shape;
            this.PendingTriggerType = triggerType;
            SlideXmlDocument document = this.OwnerTimeLine.Slide.SlideDocument;
            string otherNamespace = TextLineFormatCollection.b("", 5);
            string namespaceUri = document.dan().NamespaceURI;
            ElementNode element = document.dan().dch(TextLineFormatCollection.b("", 5), namespaceUri);
            // When no template exists for the requested subtype, the lookup is retried with
            // AnimationEffectSubtype.None.
            string template = AnimationEffect.bejl(effectType, subtype, presetClass, shape);
            if (template == null)
            {
                template = AnimationEffect.bejl(effectType, AnimationEffectSubtype.None, presetClass, shape);
            }
            // Placeholders {0} and {1} in the template receive the document's prefixes for the
            // root namespace and the second namespace.
            element.InnerXml = string.Format(template, document.dan().GetPrefixOfNamespace(namespaceUri), document.dan().GetPrefixOfNamespace(otherNamespace));
            element.__n4b227777d4dd1fc61c6f884f();
            element.__n7902699be42c8a8e46fbbb45();
            AnimationTimeNode timeNode = new AnimationTimeNode();
            // The element's content is parsed into a standalone AnimationTimeNode; only the parsed
            // node is kept afterward.
            timeNode.Read(element);
            this.LoadEffects(timeNode);
            // The element only served as parsing scaffolding, so it is removed from the document
            // root once parsing is done.
            document.dan().RemoveChild(element);
            // Cleared so that later loads from a file resolve targets from the node's shape ids
            // again.
            this.PendingShape = null;
            // LoadEffects appends at the end of Effects, so the last item is the effect just
            // created from the template.
            AnimationEffect ae = (AnimationEffect)this.Effects[this.Effects.Count - 1];
            ae.Timing.TriggerType = triggerType;
            return ae;
        }
        /// <summary>
        /// Add an effect for shape
        /// </summary>
        public AnimationEffect AddEffect(IShape shape, AnimationEffectType animationEffectType)
        {
            // Uses subtype None and an on-click trigger.
            return this.AddEffectForShape(shape, animationEffectType, AnimationEffectSubtype.None, AnimationTriggerType.OnPageClick);
        }
        internal AnimationEffect AddEffectForShape(IShape shape, AnimationEffectType effectType, AnimationEffectSubtype subtype, AnimationTriggerType triggerType)
        {
            // The preset class (entrance, exit, emphasis and so on) is derived from the effect
            // type and subtype before the template is chosen.
            TimeNodePresetClassType presetClass = AnimationEffect.bejl(effectType, subtype);
            AnimationEffect animationEffect = this.CreateEffect(shape as Shape, effectType, subtype, presetClass, triggerType);
            // Each added effect gets its own TextAnimation, linked to this collection through begc
            // so Clear can find it. It builds the whole text, not per paragraph. The effect keeps
            // the back link beik, which Remove uses to unlink it.
            TextAnimation textAnimation = new TextAnimation();
            textAnimation.begc = this;
            this.OwnerTimeLine.befs.Add(textAnimation);
            textAnimation.begd = animationEffect;
            textAnimation.bega = shape as Shape;
            textAnimation.befw = ParagraphBuildType.Whole;
            textAnimation.befv.Add(animationEffect);
            animationEffect.beid = true;
            animationEffect.beik = textAnimation;
            return animationEffect;
        }
        internal void ApplyBehaviorProps(TimeNodeBase node, AnimationEffect effect, CommonBehavior behavior)
        {
            // Copies the node's timing values onto the behavior; this runs after behavior.Init, so
            // these values overwrite anything Init set for the same fields.
            behavior.Timing.Duration = node.bks;
            behavior.Timing.Accelerate = node.bkw;
            behavior.Timing.Decelerate = node.bkx;
            behavior.Timing.AutoReverse = node.bky;
            behavior.Timing.RepeatCount = node.bkt;
            behavior.Timing.RepeatDuration = node.bku;
            behavior.Timing.Restart = (AnimationRestartType)node.bkz;
            behavior.Timing.Speed = node.bkv;
            behavior.bedw = node.Preset;
            behavior.bedy = node.bld;
            behavior.bedz = (EffectFillType)node.blb;
            behavior.bedx = node.Reference;
            // Maps Unset to Null, None to False and Always to True; any other value leaves
            // Accumulate as it was.
            SignedKind accumulate = node.Line;
            if (accumulate != SignedKind.Unset)
            {
                if (accumulate == SignedKind.None)
                {
                    behavior.Accumulate = TriState.False;
                }
                else if (accumulate == SignedKind.Always)
                {
                    behavior.Accumulate = TriState.True;
                }
            }
            else
            {
                behavior.Accumulate = TriState.Null;
            }
            behavior.Additive = (BehaviorAdditiveType)node.Fill;
            // Each later condition overwrites the earlier one, so the last non-NaN delay wins.
            foreach (BehaviorTarget condition in node.bkg)
            {
                float delay = condition.amzm;
                if (!float.IsNaN(delay))
                {
                    behavior.Timing.TriggerDelayTime = delay;
                }
            }
            // During CreateEffect the pending shape is the target and the node's shape ids are
            // ignored, so no text range is set.
            if (this.PendingShape != null)
            {
                effect.beif = this.PendingShape;
                return;
            }
            // Slide, sound and ink targets leave the effect without a target shape; only Shape
            // continues, and any other kind throws.
            switch (node.ShapeIds.dlm)
            {
                case ValueKind2.Slide:
                case ValueKind2.Sound:
                case ValueKind2.Ink:
                    return;
                case ValueKind2.Shape:
                    break;
                default:
                    throw new AppException(TextLineFormatCollection.b("", 4));
            }
            // The shape id is stored as a string; int.Parse throws FormatException on text that is
            // not numeric, and FindShapeById throws when no shape on the slide has that id.
            int shapeId = int.Parse(node.ShapeIds.dlr);
            effect.beif = this.FindShapeById(shapeId);
            // Only text-element targets carry a paragraph or character range; otherwise the whole
            // shape is the target.
            if (node.ShapeIds.dlq != BehaviorAttributeType.TextElement)
            {
                return;
            }
            switch (node.ShapeIds.dlv)
            {
                case BehaviorAdditiveType2.ParagraphRange:
                {
                    // Example: indices 1 and 2 on a shape with 3 paragraphs set the start and end
                    // paragraphs to Paragraphs[1] and Paragraphs[2].
                    int startIndex = (int)node.ShapeIds.dlw;
                    int endIndex = (int)node.ShapeIds.dlx;
                    TextShape2 textShape = (TextShape2)effect.beif;
                    int paragraphCount = textShape.__ne7f6c011776e8db7cd330b54().Paragraphs.Count;
                    // An index past the paragraph count leaves the range unset and does not throw.
                    if (startIndex > paragraphCount || endIndex > paragraphCount)
                    {
                        return;
                    }
                    effect.bejb = textShape.__ne7f6c011776e8db7cd330b54().Paragraphs[startIndex];
                    effect.bejc = textShape.__ne7f6c011776e8db7cd330b54().Paragraphs[endIndex];
                    break;
                }
                case BehaviorAdditiveType2.CharRange:
                    // Character offsets are kept as plain numbers; BuildTimeNodes writes them back
                    // whenever neither is -1.
                    effect.bejd = (int)node.ShapeIds.dlw;
                    effect.beje = (int)node.ShapeIds.dlx;
                    break;
            }
        }
        /// <summary>
        /// Recursive and pre-order. A node whose bkp is -1 is only a container and is just
        /// descended into. Any other node becomes one AnimationEffect appended to Effects, and its
        /// AnimationTimeNode children are loaded after it.
        /// </summary>
        internal void LoadEffects(PptxTimeNode node)
        {
            if (node.bkp != -1L)
            {
                // The stored ticks carry a bias of 2147483648, which is removed here; for example,
                // bkp 2147483650 gives StartTicks 2. BuildTimeNodes adds the bias back.
                this.StartTicks = node.bkp - 2147483648L;
                this.EndTicks = node.bkr - 2147483648L;
                AnimationEffect animationEffect = new AnimationEffect(this);
                animationEffect.Timing.Accelerate = node.bkw;
                animationEffect.Timing.Decelerate = node.bkx;
                animationEffect.Timing.AutoReverse = node.bky;
                animationEffect.Timing.RepeatCount = (uint)node.bkt;
                animationEffect.Timing.RepeatDuration = node.bku;
                animationEffect.Timing.Restart = (AnimationRestartType)node.bkz;
                animationEffect.Timing.Speed = node.bkv;
                animationEffect.Timing.Duration = node.bks;
                // The last condition with a finite delay wins; infinite delays are skipped.
                foreach (BehaviorTarget condition in node.bkg)
                {
                    if (!float.IsInfinity(condition.amzm))
                    {
                        animationEffect.Timing.TriggerDelayTime = condition.amzm;
                    }
                }
                // The trigger from CreateEffect overrides the code stored in the node; without it,
                // click, with and after codes map to the three trigger types, and other codes
                // leave the default.
                if (this.PendingShape != null)
                {
                    animationEffect.Timing.TriggerType = this.PendingTriggerType;
                }
                else
                {
                    switch (node.blk)
                    {
                        case SignedCode.ClickEffect:
                            animationEffect.Timing.TriggerType = AnimationTriggerType.OnPageClick;
                            break;
                        case SignedCode.WithEffect:
                            animationEffect.Timing.TriggerType = AnimationTriggerType.WithPrevious;
                            break;
                        case SignedCode.AfterEffect:
                            animationEffect.Timing.TriggerType = AnimationTriggerType.AfterPrevious;
                            break;
                    }
                }
                // Each child node becomes one behavior, with its kind chosen by the node's type.
                // The behavior gets a back link to the effect, initializes from the node, is
                // appended, and then receives timing and target through ApplyBehaviorProps.
                foreach (TimeNodeBase behaviorNode in node.ChildNodes)
                {
                    CommonBehavior behavior = null;
                    if (behaviorNode is spr7789)
                    {
                        behavior = new AnimationMotion();
                    }
                    else if (behaviorNode is spr3666)
                    {
                        behavior = new AnimationSet();
                    }
                    else if (behaviorNode is TimeNodeWithChild)
                    {
                        behavior = new AnimationFilterEffect();
                    }
                    else if (behaviorNode is TimeNodeWithChildAndValues)
                    {
                        behavior = new AnimationProperty();
                    }
                    else if (behaviorNode is spr13500)
                    {
                        behavior = new AnimationColorBehavior();
                    }
                    else if (behaviorNode is spr5960)
                    {
                        behavior = new AnimationScale();
                    }
                    else if (behaviorNode is spr10078)
                    {
                        behavior = new AnimationRotation();
                    }
                    else if (behaviorNode is TimeNodeWithValue)
                    {
                        behavior = new AnimationCommandBehavior();
                    }
                    behavior.bedv = animationEffect;
                    behavior.Init(behaviorNode);
                    animationEffect.CommonBehaviorCollection.Append(behavior);
                    this.ApplyBehaviorProps(behaviorNode, animationEffect, behavior);
                }
                // Sub nodes are kept unchanged in beiv; BuildTimeNodes reattaches them to the
                // rebuilt effect node.
                foreach (PptxTimeNode subNode in node.SubNodes)
                {
                    animationEffect.beiv.Add(subNode);
                }
                animationEffect.beiy = node.bkl;
                animationEffect.beix = node.bkk;
                animationEffect.beiw = node.bkj;
                animationEffect.beiz = (EffectFillType)node.blb;
                animationEffect.beii = node.bkq;
                // Maps the node's preset class to the public enum; other values leave beij
                // unchanged.
                switch (animationEffect.beii)
                {
                    case ExitKind.Entrance:
                        animationEffect.beij = TimeNodePresetClassType.Entrance;
                        break;
                    case ExitKind.Exit:
                        animationEffect.beij = TimeNodePresetClassType.Exit;
                        break;
                    case ExitKind.Emphasis:
                        animationEffect.beij = TimeNodePresetClassType.Emphasis;
                        break;
                    case ExitKind.Path:
                        animationEffect.beij = TimeNodePresetClassType.Path;
                        break;
                    case ExitKind.MediaCall:
                        animationEffect.beij = TimeNodePresetClassType.MediaCall;
                        break;
                }
                animationEffect.beic = (uint)node.bli;
                // beid is set from the first child node only: it becomes true when that node
                // targets the Background attribute.
                animationEffect.beid = ((TimeNodeBase)node.ChildNodes[0]).ShapeIds.dlq == BehaviorAttributeType.Background;
                // behz is derived from StartTicks and the preset class, and beis from the class,
                // behz and EndTicks; BuildTimeNodes converts both back into ticks.
                animationEffect.behz = AnimationEffect.bejl(this.StartTicks, node.bkq);
                animationEffect.beis = AnimationEffect.bejl(animationEffect.beii, animationEffect.behz, this.EndTicks);
                // For these effect types, beiu.bekh is copied from every behavior that is not a
                // set behavior, so the last such behavior's value wins; BuildTimeNodes applies the
                // effect duration to the same group.
                switch (animationEffect.AnimationEffectType)
                {
                    case AnimationEffectType.Fade:
                    case AnimationEffectType.FadedZoom:
                    case AnimationEffectType.Fly:
                    case AnimationEffectType.Ascend:
                    case AnimationEffectType.Split:
                    case AnimationEffectType.Wipe:
                    case AnimationEffectType.Circle:
                    case AnimationEffectType.Wheel:
                    case AnimationEffectType.RandomBars:
                    case AnimationEffectType.GrowAndTurn:
                    case AnimationEffectType.PathDown:
                    case AnimationEffectType.PathArcDown:
                    case AnimationEffectType.PathTurnDown:
                    case AnimationEffectType.PathCircle:
                    case AnimationEffectType.PathHorizontalFigure8:
                    case AnimationEffectType.FadedSwivel:
                    {
                        CommonBehaviorCollection commonBehaviorCollection = animationEffect.CommonBehaviorCollection;
                        if (commonBehaviorCollection != null)
                        {
                            foreach (CommonBehavior commonBehavior in commonBehaviorCollection)
                            {
                                if (!(commonBehavior is AnimationSet) && commonBehavior != null)
                                {
                                    animationEffect.beiu.bekh = commonBehavior.beec.bekh;
                                }
                            }
                        }
                        break;
                    }
                }
                this.Effects.Add(animationEffect);
            }
            // Only AnimationTimeNode children are descended into; other child kinds were already
            // handled as behaviors above.
            foreach (PptxTimeNode child in node.ChildNodes)
            {
                if (child is AnimationTimeNode)
                {
                    this.LoadEffects(child);
                }
            }
        }
        /// <summary>
        /// Linear search over the slide's shapes that returns the first id match; it throws instead
        /// of returning null when none matches.
        /// </summary>
        internal Shape FindShapeById(int shapeId)
        {
            foreach (Shape shape in this.OwnerTimeLine.Slide.btr())
            {
                if (shape.ShapeId == shapeId)
                {
                    return shape;
                }
            }
            throw new AppException(TextLineFormatCollection.b("", 0));
        }

        /// <summary>
        /// Writes one effect beneath CurrentNode as a group node, then an effect node, then one
        /// node per behavior. It also updates CurrentTimeOffset and MaxEndTime so the next group
        /// starts after this one. EnsureRootSequence must have set CurrentNode before this runs.
        /// </summary>
        internal void BuildTimeNodes(AnimationEffect effect)
        {
            BehaviorTarget condition = null;
            AnimationTimeNode groupNode = null;
            // A WithPrevious effect joins the previous group and so starts with it; the first
            // effect after BuildSequence's reset always opens a new group.
            if (effect.Timing.TriggerType == AnimationTriggerType.WithPrevious && this.LastGroupNode != null)
            {
                groupNode = this.LastGroupNode;
            }
            else
            {
                groupNode = new AnimationTimeNode();
                this.LastGroupNode = groupNode;
                this.nodeIdCounter++;
                groupNode.bko = this.nodeIdCounter;
                groupNode.blb = AccelerationKind.Hold;
                groupNode.bkl = false;
                groupNode.bkk = AdditiveKind.None;
                groupNode.bkj = float.NaN;
                groupNode.bkv = 1f;
                groupNode.bkw = 0f;
                groupNode.bkx = 0f;
                condition = new BehaviorTarget();
                // The new group starts at the current offset inside the click group, which is the
                // running sum of earlier groups' ends.
                condition.amzm = this.CurrentTimeOffset;
                condition.amzl = SignedIndex.None;
                condition.amzn.dlm = ValueKind2.None;
                groupNode.bkg.ader(condition);
                // The group is attached to the current click group and not to the sequence
                // directly.
                this.CurrentNode.ChildNodes.Add(groupNode);
            }

            AnimationTimeNode effectNode = new AnimationTimeNode();
            groupNode.ChildNodes.Add(effectNode);
            this.nodeIdCounter++;
            effectNode.bko = this.nodeIdCounter;
            // The 2147483648 bias that LoadEffects removed is added back when converting behz and
            // beis into ticks.
            effectNode.bkp = AnimationEffect.bejl(effect.behz, effect.beii) + 2147483648L;
            effectNode.bkr = AnimationEffect.bejl(effect.beis) + 2147483648L;
            effectNode.bkq = effect.beii;
            effectNode.bkw = effect.Timing.Accelerate;
            effectNode.bkx = effect.Timing.Decelerate;
            effectNode.bky = effect.Timing.AutoReverse;
            effectNode.bkz = (SignedStep)effect.Timing.Restart;
            effectNode.bkv = effect.Timing.Speed;
            effectNode.bks = effect.Timing.Duration;
            effectNode.bkt = effect.Timing.RepeatCount;
            effectNode.blb = (AccelerationKind)effect.beiz;
            effectNode.bkl = effect.beiy;
            effectNode.bkk = effect.beix;
            effectNode.bkj = effect.beiw;
            // The effect keeps a link to the node written for it.
            effect.beie = effectNode;
            // Inverse of the mapping in LoadEffects; any trigger type outside these three throws.
            switch (effect.Timing.TriggerType)
            {
                case AnimationTriggerType.AfterPrevious:
                    effectNode.blk = SignedCode.AfterEffect;
                    break;
                case AnimationTriggerType.OnPageClick:
                    effectNode.blk = SignedCode.ClickEffect;
                    break;
                case AnimationTriggerType.WithPrevious:
                    effectNode.blk = SignedCode.WithEffect;
                    break;
                default:
                    throw new AppException(TextLineFormatCollection.b("", 12));
            }

            condition = new BehaviorTarget();
            // The effect node's own start condition carries the effect delay as is, including NaN.
            condition.amzm = effect.Timing.TriggerDelayTime;
            condition.amzl = SignedIndex.None;
            condition.amzn.dlm = ValueKind2.None;
            effectNode.bkg.ader(condition);
            // Reset for each effect so that only this effect's behaviors decide its end.
            this.CurrentEnd = 0f;
            foreach (CommonBehavior behavior in effect.beit)
            {
                TimeNodeBase behaviorNode = null;
                // Each behavior produces its own node; a behavior that yields none aborts the save
                // with an exception.
                behavior.PptxPrepareForSaving(ref behaviorNode);
                if (behaviorNode == null)
                {
                    throw new AppException(TextLineFormatCollection.b("", 12));
                }
                // Inverse of the Accumulate mapping in ApplyBehaviorProps.
                switch (behavior.Accumulate)
                {
                    case TriState.Null:
                        behaviorNode.Line = SignedKind.Unset;
                        break;
                    case TriState.False:
                        behaviorNode.Line = SignedKind.None;
                        break;
                    case TriState.True:
                        behaviorNode.Line = SignedKind.Always;
                        break;
                }
                behaviorNode.Reference = behavior.bedx;
                // Behavior nodes always get these fixed values, whatever was loaded.
                behaviorNode.bkl = false;
                behaviorNode.bkk = AdditiveKind.None;
                behaviorNode.bkj = float.NaN;
                behaviorNode.bks = behavior.Timing.Duration;
                // For the listed effect types, when the effect duration is set, behaviors other
                // than set behaviors take the effect's duration instead of their own; this mirrors
                // the copying done in LoadEffects.
                if (!float.IsNaN(effect.Timing.Duration))
                {
                    switch (effect.AnimationEffectType)
                    {
                        case AnimationEffectType.Fade:
                        case AnimationEffectType.FadedZoom:
                        case AnimationEffectType.Fly:
                        case AnimationEffectType.Ascend:
                        case AnimationEffectType.Split:
                        case AnimationEffectType.Wipe:
                        case AnimationEffectType.Circle:
                        case AnimationEffectType.Wheel:
                        case AnimationEffectType.RandomBars:
                        case AnimationEffectType.GrowAndTurn:
                        case AnimationEffectType.PathDown:
                        case AnimationEffectType.PathArcDown:
                        case AnimationEffectType.PathTurnDown:
                        case AnimationEffectType.PathCircle:
                        case AnimationEffectType.PathHorizontalFigure8:
                        case AnimationEffectType.FadedSwivel:
                            if (!(behavior is AnimationSet))
                            {
                                behaviorNode.bks = effect.Timing.Duration;
                            }
                            break;
                    }
                }
                behaviorNode.bkv = behavior.Timing.Speed;
                behaviorNode.bkw = behavior.Timing.Accelerate;
                behaviorNode.bkx = behavior.Timing.Decelerate;
                behaviorNode.bky = behavior.Timing.AutoReverse;
                behaviorNode.bkt = behavior.Timing.RepeatCount;
                behaviorNode.Fill = (AdditiveMode)behavior.Additive;
                // Every behavior targets the effect's shape, written as the decimal string of its
                // ShapeId.
                behaviorNode.ShapeIds.dlm = ValueKind2.Shape;
                ShapeIdRegistry shapeIds = behaviorNode.ShapeIds;
                shapeIds.dlr = effect.beif.ShapeId.ToString();
                // Paragraph indices are found by reference comparison; a paragraph not found
                // leaves the previous index value. When a character range is also set, the block
                // below overwrites this range.
                if (effect.StartParagraph != null && effect.EndParagraph != null)
                {
                    behaviorNode.ShapeIds.dlq = BehaviorAttributeType.TextElement;
                    behaviorNode.ShapeIds.dlv = BehaviorAdditiveType2.ParagraphRange;
                    TextShape2 textShape = (TextShape2)effect.ShapeTarget;
                    for (int index = 0; index < textShape.__ne7f6c011776e8db7cd330b54().Paragraphs.Count; index++)
                    {
                        if (textShape.__ne7f6c011776e8db7cd330b54().Paragraphs[index] == effect.StartParagraph)
                        {
                            behaviorNode.ShapeIds.dlw = (uint)index;
                        }
                        if (textShape.__ne7f6c011776e8db7cd330b54().Paragraphs[index] == effect.EndParagraph)
                        {
                            behaviorNode.ShapeIds.dlx = (uint)index;
                        }
                    }
                }
                // A value of -1 in either field means no character range.
                if (effect.bejd != -1 && effect.beje != -1)
                {
                    behaviorNode.ShapeIds.dlq = BehaviorAttributeType.TextElement;
                    behaviorNode.ShapeIds.dlv = BehaviorAdditiveType2.CharRange;
                    behaviorNode.ShapeIds.dlw = (uint)effect.bejd;
                    behaviorNode.ShapeIds.dlx = (uint)effect.beje;
                }
                behaviorNode.blb = (AccelerationKind)behavior.bedz;
                behaviorNode.Preset = behavior.bedw;
                behaviorNode.bld = behavior.bedy;
                this.nodeIdCounter++;
                behaviorNode.bko = this.nodeIdCounter;
                // A NaN delay counts as 0. Example: delay 0.25 and duration 1.0 give an end of
                // 1.25. The behavior's own duration is used here, not a duration overridden above.
                float behaviorDelay = float.IsNaN(behavior.Timing.TriggerDelayTime) ? 0f : behavior.Timing.TriggerDelayTime;
                if (behaviorDelay + behavior.Timing.Duration > this.CurrentEnd)
                {
                    this.CurrentEnd = behaviorDelay + behavior.Timing.Duration;
                }
                // A start condition is written only when the behavior has a real delay.
                if (!float.IsNaN(behavior.Timing.TriggerDelayTime))
                {
                    condition = new BehaviorTarget();
                    condition.amzm = behavior.Timing.TriggerDelayTime;
                    condition.amzl = SignedIndex.None;
                    condition.amzn.dlm = ValueKind2.None;
                    behaviorNode.bkg.ader(condition);
                }
                effectNode.ChildNodes.Add(behaviorNode);
            }

            // Only the first Begin condition of each audio sub node is rebound to the new effect
            // node's id, so the audio stays tied to the rebuilt effect.
            foreach (PptxTimeNode subNode in effect.beiv)
            {
                TimeNodeAudio audioNode = subNode as TimeNodeAudio;
                if (audioNode != null)
                {
                    foreach (BehaviorTarget audioCondition in audioNode.bkg)
                    {
                        if (audioCondition.amzl == SignedIndex.Begin)
                        {
                            audioCondition.amzo.dcg(TextLineFormatCollection.b("", 12), "", effectNode.bko);
                            break;
                        }
                    }
                }
                effectNode.SubNodes.Add(subNode);
            }

            // Example: an effect ending at 1.25 moves the offset from 0 to 1.25. If an
            // AfterPrevious effect ending at 1.0 follows, the offset becomes 2.25 and MaxEndTime
            // becomes 1.0. A WithPrevious effect ending at 2.0 then exceeds 1.0, so the offset
            // becomes 2.25 - 1.0 + 2.0 = 3.25.
            if (effect.Timing.TriggerType != AnimationTriggerType.WithPrevious)
            {
                float delay = float.IsNaN(effect.Timing.TriggerDelayTime) ? 0f : effect.Timing.TriggerDelayTime;
                this.CurrentTimeOffset = this.CurrentTimeOffset + (this.CurrentEnd + delay);
            }
            else
            {
                float delay = float.IsNaN(effect.Timing.TriggerDelayTime) ? 0f : effect.Timing.TriggerDelayTime;
                float end = this.CurrentEnd + delay;
                if (end > this.MaxEndTime)
                {
                    this.CurrentTimeOffset -= this.MaxEndTime;
                    this.CurrentTimeOffset += end;
                }
            }
            float triggerDelay = float.IsNaN(effect.Timing.TriggerDelayTime) ? 0f : effect.Timing.TriggerDelayTime;
            // Records this effect's end, including its delay, for the next WithPrevious
            // comparison.
            this.MaxEndTime = this.CurrentEnd + triggerDelay;
        }

        /// <summary>
        /// Rebuilds the timing tree from Effects. It creates a sequence node, attaches it to the
        /// first node of transition.rpj(), resets the counters, then writes the effects in order.
        /// Each on-click effect after the first opens a new click group, and effects whose shape is
        /// no longer on the slide are skipped.
        /// </summary>
        internal void BuildSequence(SlideTransitionData transition)
        {
            // With no effects, no sequence node is written at all.
            if (Effects.Count == 0)
            {
                return;
            }
            MainSequence sequence = new MainSequence();
            if (PresetKind == SignedCode.MainSequence)
            {
                // The main sequence gets id 2 and infinite duration, with previous and next
                // conditions bound to the slide.
                sequence.bko = 2L;
                sequence.pgx = TriState.True;
                sequence.pgz = spr1928.Seek;
                sequence.bks = float.PositiveInfinity;
                sequence.blk = SignedCode.MainSequence;
                sequence.bkv = 1f;
                sequence.bkw = 0f;
                sequence.bkx = 0f;
                sequence.bkl = false;
                sequence.bkk = AdditiveKind.None;
                sequence.bkj = float.NaN;
                sequence.pgv.ader(new BehaviorTarget());
                sequence.pgv[0].amzl = SignedIndex.OnPrev;
                sequence.pgv[0].amzm = 0f;
                sequence.pgv[0].amzn.dlm = ValueKind2.Slide;
                sequence.pgw.ader(new BehaviorTarget());
                sequence.pgw[0].amzl = SignedIndex.OnNext;
                sequence.pgw[0].amzm = 0f;
                sequence.pgw[0].amzn.dlm = ValueKind2.Slide;
            }
            else if (PresetKind == SignedCode.InteractiveSequence)
            {
                // An interactive sequence is written only if its trigger shape is still on the
                // slide; otherwise nothing is added.
                bool flag = false;
                foreach (Shape shape in OwnerTimeLine.Slide.btr())
                {
                    if (shape == this.TriggerShapeTarget)
                    {
                        flag = true;
                        break;
                    }
                }
                if (!flag)
                {
                    return;
                }
                uint triggerShapeId = this.TriggerShapeTarget.ShapeId;
                sequence.bko = 2L;
                sequence.pgx = TriState.True;
                sequence.pgz = spr1928.Seek;
                sequence.bks = float.NaN;
                sequence.blk = SignedCode.InteractiveSequence;
                sequence.bkv = 1f;
                sequence.bkw = 0f;
                sequence.bkx = 0f;
                sequence.bkl = false;
                sequence.bkk = AdditiveKind.None;
                sequence.bkj = float.NaN;
                sequence.bkz = SignedStep.WhenNotActive;
                sequence.blb = AccelerationKind.Hold;
                sequence.ble = TextLineFormatCollection.b("", 2);
                sequence.bkg.ader(new BehaviorTarget());
                // Both the begin condition and the next condition fire on a click on the trigger
                // shape, whose id is written as a string.
                sequence.bkg[0].amzl = SignedIndex.OnClick;
                sequence.bkg[0].amzm = 0f;
                sequence.bkg[0].amzn.dlm = ValueKind2.Shape;
                sequence.bkg[0].amzn.dlr = triggerShapeId.ToString();
                sequence.pgw.ader(new BehaviorTarget());
                sequence.pgw[0].amzl = SignedIndex.OnClick;
                sequence.pgw[0].amzm = 0f;
                sequence.pgw[0].amzn.dlm = ValueKind2.Shape;
                sequence.pgw[0].amzn.dlr = triggerShapeId.ToString();
                sequence.bki = new BehaviorTarget();
                sequence.bki.amzl = SignedIndex.End;
                sequence.bki.amzm = 0f;
                sequence.bki.amzn.dlm = ValueKind2.None;
                SlideXmlDocument document = this.OwnerTimeLine.Slide.SlideDocument;
                string nameSpace = TextBodyEntry.bayp;
                string prefixOfNamespace = document.dan().GetPrefixOfNamespace(nameSpace);
                sequence.bki.amzo = (ElementNode)document.CreateElement(prefixOfNamespace, TextLineFormatCollection.b("", 2), nameSpace);
                sequence.bki.amzo.__nd4735e3a265e16eee03f5971();
                sequence.bki.amzo.SetAttribute(TextLineFormatCollection.b("", 2), TextLineFormatCollection.b("", 2));
            }
            transition.rpj()[0].ChildNodes.Add(sequence);
            this.RootSequence = sequence;
            // Counters restart so the first click group gets id 3, following the sequence's id 2;
            // LastGroupNode is cleared so no effect joins a group from an earlier build.
            this.RootSequence.ChildNodes.Clear();
            this.nodeIdCounter = 2;
            this.LastGroupNode = null;
            EnsureRootSequence(true);
            int num = 0;
            while (num < Effects.Count)
            {
                AnimationEffect animationEffect = (AnimationEffect)Effects[num];
                bool flag2 = false;
                foreach (Shape shape2 in OwnerTimeLine.Slide.btr())
                {
                    if (shape2 == animationEffect.beif)
                    {
                        flag2 = true;
                        break;
                    }
                }
                if (flag2)
                {
                    // The first effect always goes into the group opened just above, even when it
                    // is on-click; later on-click effects start a new click group.
                    if (num > 0 && animationEffect.Timing.TriggerType == AnimationTriggerType.OnPageClick)
                    {
                        EnsureRootSequence(false);
                    }
                    BuildTimeNodes(animationEffect);
                }
                num++;
            }
        }

        /// <summary>
        /// Opens a new click group, resets the offset and MaxEndTime, and makes the group current.
        /// The first group of an interactive sequence starts at delay 0; every other group gets an
        /// infinite delay. LastGroupNode is not reset here.
        /// </summary>
        internal void EnsureRootSequence(bool isFirst)
        {
            this.CurrentTimeOffset = 0f;
            this.MaxEndTime = 0f;
            this.CurrentNode = new AnimationTimeNode();
            this.nodeIdCounter++;
            this.CurrentNode.bko = this.nodeIdCounter;
            this.CurrentNode.blb = AccelerationKind.Hold;
            this.CurrentNode.bkl = false;
            this.CurrentNode.bkk = AdditiveKind.None;
            this.CurrentNode.bkj = float.NaN;
            this.CurrentNode.bkv = 1f;
            this.CurrentNode.bkw = 0f;
            this.CurrentNode.bkx = 0f;
            this.CurrentNode.bkg.ader(new BehaviorTarget());
            if (PresetKind == SignedCode.InteractiveSequence && isFirst)
            {
                this.CurrentNode.bkg[0].amzm = 0f;
            }
            else
            {
                this.CurrentNode.bkg[0].amzm = float.PositiveInfinity;
            }
            this.CurrentNode.bkg[0].amzn.dlm = ValueKind2.None;
            // When the first effect in Effects starts with or after the previous one, a second
            // OnBegin condition is added that references id nodeIdCounter-1. Right after
            // BuildSequence, the group has id 3, so the reference is 2, the sequence's id.
            if (isFirst)
            {
                AnimationEffect animationEffect = (AnimationEffect)this.Effects[0];
                if (animationEffect.Timing.TriggerType == AnimationTriggerType.AfterPrevious || animationEffect.Timing.TriggerType == AnimationTriggerType.WithPrevious)
                {
                    this.CurrentNode.bkg.ader(new BehaviorTarget());
                    this.CurrentNode.bkg[1].amzm = 0f;
                    this.CurrentNode.bkg[1].amzl = SignedIndex.OnBegin;
                    this.CurrentNode.bkg[1].amzn.dlm = ValueKind2.None;
                    SlideXmlDocument document = this.OwnerTimeLine.Slide.SlideDocument;
                    string nameSpace = TextBodyEntry.bayp;
                    string prefixOfNamespace = document.dan().GetPrefixOfNamespace(nameSpace);
                    this.CurrentNode.bkg[1].amzo = (ElementNode)document.CreateElement(prefixOfNamespace, TextLineFormatCollection.b("", 4), nameSpace);
                    this.CurrentNode.bkg[1].amzo.__nd4735e3a265e16eee03f5971();
                    this.CurrentNode.bkg[1].amzo.dcg(TextLineFormatCollection.b("", 4), "", this.nodeIdCounter - 1, 0);
                }
            }
            this.RootSequence.ChildNodes.Add(this.CurrentNode);
        }
        /// <summary>
        /// Every child of the sequence must be an AnimationTimeNode, or an exception is thrown;
        /// each child is loaded recursively into Effects in document order.
        /// </summary>
        internal void LoadTimeNodes(PptxTimeNode node)
        {
            this.RootSequence = (MainSequence)node;
            if (this.PresetKind == SignedCode.InteractiveSequence)
            {
                // Each OnClick condition resolves its shape id, so the last one wins; an id
                // missing from the slide throws.
                foreach (BehaviorTarget condition in node.bkg)
                {
                    if (condition.amzl == SignedIndex.OnClick)
                    {
                        int shapeId = int.Parse(condition.amzn.dlr);
                        this.TriggerShapeTarget = this.FindShapeById(shapeId);
                    }
                }
            }
            foreach (PptxTimeNode child in node.ChildNodes)
            {
                if (!(child is AnimationTimeNode))
                {
                    throw new AppException(TextLineFormatCollection.b("", 9));
                }
                this.LoadEffects(child);
            }
        }

        /// <summary>
        /// Scans the children of the node. When it meets an AnimationTimeNode child with no
        /// children, it returns that child. When the AnimationTimeNode child has children, scanning
        /// restarts at index 0 one level down, inside the node's first child. If no
        /// AnimationTimeNode child is found, the current node itself is returned.
        /// </summary>
        internal static AnimationTimeNode FindFirstGroupNode(PptxTimeNode node)
        {
            int index = 0;
            while (index < node.ChildNodes.Count)
            {
                if (node.ChildNodes[index] is AnimationTimeNode)
                {
                    if (node.ChildNodes[index].ChildNodes.Count == 0)
                    {
                        node = node.ChildNodes[index];
                        break;
                    }
                    index = 0;
                    node = node.ChildNodes[index];
                    continue;
                }
                index++;
            }
            return (AnimationTimeNode)node;
        }
    }
}
