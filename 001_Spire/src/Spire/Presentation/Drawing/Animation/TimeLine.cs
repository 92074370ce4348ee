/*
 * Holds a slide's animation timing model: one main sequence, a list of interactive sequences and a
 * list of text build animations. BuildTimingXml reads a parsed timing tree and its build list into
 * these collections, and WriteTextAnimationXml rebuilds the timing tree and build list from them.
 * When reading, sequences are loaded before text animations because each build entry is matched by
 * shape id and group id to effects that are already loaded. When writing, node ids are assigned
 * depth-first only after every sequence has built its nodes, and text animations get fresh group
 * ids counted from zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;
using Spire.Presentation.Drawing.TimeLine;

namespace Spire.Presentation.Drawing.Animation
{
    /// <summary>
    /// Represents the timelines that define how the animation effects for the slide are played
    /// </summary>
    public class TimeLine : PptObject
    {
        #region Field
        /// <summary>
        /// Interactive sequences; during loading, each one is created empty through Add(null) and
        /// then filled from one interactive time node.
        /// </summary>
        internal SequenceCollection InteractiveSequenceColl;
        internal AnimationEffectCollection MainSequenceColl;
        /// <summary>
        /// Text build animations; BuildTimingXml adds only the build entries that match a loaded
        /// effect, and WriteTextAnimationXml writes one build list entry per item, in collection
        /// order.
        /// </summary>
        internal TextAnimationCollection TextAnimationColl=new TextAnimationCollection();
        internal SortedList ShapeCache =new SortedList();
        /// <summary>
        /// Owning slide; its document is used to create a new build list element when the
        /// transition data has none.
        /// </summary>
        private readonly ActiveSlide _slide;
        #endregion
        #region Property
        /// <summary>
        /// Returns the slide that the timeline belongs to.
        /// </summary>
        internal ActiveSlide Slide
        {
            get { return _slide; }
        }

        #endregion
        #region Constructor
        /// <summary>
        /// Both collections are created with this timeline as their owner, and the main one is
        /// tagged with the main-sequence preset kind, which sets it apart from the interactive
        /// collections.
        /// </summary>
        internal TimeLine(ActiveSlide slide)
        {
            _slide = slide;
            InteractiveSequenceColl = new SequenceCollection(this);
            MainSequenceColl = new AnimationEffectCollection(this);
            MainSequenceColl.PresetKind = SignedCode.MainSequence;
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Gets the interactive animation effects for the slide (animation effects outside the main sequence)
        /// </summary>
        public SequenceCollection InteractiveSequences
        {
            get
            {
                return InteractiveSequenceColl;
            }
        }
        /// <summary>
        ///Gets the animations in MainSequence
        /// </summary>
        public AnimationEffectCollection MainSequence
        {
            get
            {
                return MainSequenceColl;
            }
        }

        /// <summary>
        /// Gets the animations which animated the text shape level and paragraph level
        /// </summary>
        public TextAnimationCollection TextAnimations
        {
            get
            {
                return TextAnimationColl;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns without change when there are no time nodes or the root has no children, and
        /// throws DocumentReadException when the first node is not a timing root. After the
        /// sequences are loaded, the build list, if present, is turned into TextAnimation items
        /// linked to those sequences.
        /// </summary>
        internal void BuildTimingXml(SlideTransitionData sequence)
        {
            if (sequence.GetTimeNodes().Count == 0)
            {
                return;
            }
            if (sequence.GetTimeNodes()[0].nodeType != SignedCode.TimingRoot)
            {
                throw new DocumentReadException(TextLineFormatCollection.b("", 19));
            }
            if (sequence.GetTimeNodes()[0].ChildNodes.Count == 0)
            {
                return;
            }
            // Only the root's direct children are examined, and children of any other type are
            // ignored. Every main-sequence child loads into the same main collection, and each
            // interactive child gets a new collection of its own.
            foreach (TimeNode n in sequence.GetTimeNodes()[0].ChildNodes)
            {
                if (n.nodeType == SignedCode.MainSequence)
                {
                    this.MainSequenceColl.LoadTimeNodes(n);
                }
                if (n.nodeType == SignedCode.InteractiveSequence)
                {
                    AnimationEffectCollection interactiveSequence = this.InteractiveSequenceColl.Add(null);
                    interactiveSequence.LoadTimeNodes(n);
                }
            }
            // Any exception while the build list is processed is rethrown as a ValidationException
            // that keeps the original as its inner exception. This includes a target id that
            // cannot be parsed.
            try
            {
                if (sequence.BuildList == null)
                {
                    return;
                }
                // Search order is the main sequence first, then the interactive sequences in
                // order. Because a later match overwrites an earlier one, the last collection that
                // holds an effect with this shape and group wins. For example, if shape 5, group 2
                // has effects in both the main and the second interactive sequence, the
                // interactive one is used.
                List<AnimationEffectCollection> childSequenceList = new List<AnimationEffectCollection>();
                childSequenceList.Add(this.MainSequenceColl);
                foreach (AnimationEffectCollection sequence1 in this.InteractiveSequences)
                {
                    childSequenceList.Add(sequence1);
                }
                ElementNode[] buildNodes = sequence.BuildList.SelectChildElements(TextLineFormatCollection.b("", 19), TextBodyEntry.NamespaceUri);
                for (int i = 0; i < buildNodes.Length; i++)
                {
                    // Both ids are integer attributes that default to 0 when absent.
                    int shapeId = buildNodes[i].ReadAttribute(TextLineFormatCollection.b("", 19), "", 0);
                    int groupId = buildNodes[i].ReadAttribute(TextLineFormatCollection.b("", 19), "", 0);
                    TextAnimation textAnimation;
                    textAnimation = new TextAnimation();
                    textAnimation.animationEffectCollection = null;
                    foreach (AnimationEffectCollection ls in childSequenceList)
                    {
                        ArrayList lsAnimationEffect = ls.GetEffectsByShapeId((uint)shapeId);
                        foreach (AnimationEffect effect in lsAnimationEffect)
                        {
                            if (groupId != effect.GroupId)
                            {
                                continue;
                            }
                            textAnimation.animationEffectCollection = ls;
                        }
                    }
                    // Build entries that match no loaded effect are dropped, so they are not
                    // written back by WriteTextAnimationXml.
                    if (textAnimation.animationEffectCollection == null)
                    {
                        continue;
                    }
                    this.TextAnimationColl.Add(textAnimation);
                    // Only the chosen collection is searched again. Effects are kept in the order
                    // it returns them, and if several background effects match, the last one
                    // becomes backgroundEffect.
                    ArrayList textAnimationEffects = textAnimation.animationEffectCollection.GetEffectsByShapeId((uint)shapeId);
                    foreach (AnimationEffect effect in textAnimationEffects)
                    {
                        if ((int)effect.GroupId != groupId)
                        {
                            continue;
                        }
                        textAnimation.textAnimationEffects.Add(effect);
                        if (effect.IsBackground)
                        {
                            textAnimation.backgroundEffect = effect;
                        }
                    }
                    // One specific string maps to int.MinValue, and WriteTextAnimationXml writes
                    // that same string back for int.MinValue. Any other value must parse as an int
                    // or the catch below wraps the failure.
                    int targetId;
                    string targetShapeId = buildNodes[i].ReadAttribute(TextLineFormatCollection.b("☗ᤗ", 19), "", TextLineFormatCollection.b("", 19));
                    if (targetShapeId == TextLineFormatCollection.b("", 19))
                    {
                        targetId = int.MinValue;
                    }
                    else
                    {
                        targetId = int.Parse(targetShapeId);
                    }
                    textAnimation.targetedId = targetId;
                    textAnimation.isReversed = buildNodes[i].ReadAttribute(TextLineFormatCollection.b("★ᤗᤔᤏᤘ", 19), "", false);
                    // Init runs after the target id and reverse flag are set but before the build
                    // type is read below.
                    textAnimation.Init();
                    // If the attribute is missing, no build type is assigned here. For the
                    // paragraph form, the level defaults to 1, and only levels 1 to 5 map to a
                    // value, so any other level leaves the type unassigned.
                    string buildType = buildNodes[i].GetAttribute(TextLineFormatCollection.b("", 19));
                    if (buildType != null)
                    {
                        if (buildType == TextLineFormatCollection.b("", 19))
                        {
                            textAnimation.textBuildType = ParagraphBuildType.cust;
                        }
                        else if (buildType == TextLineFormatCollection.b("", 19))
                        {
                            textAnimation.textBuildType = ParagraphBuildType.Whole;
                        }
                        else if (buildType == TextLineFormatCollection.b("", 19))
                        {
                            textAnimation.textBuildType = ParagraphBuildType.AllAtOnce;
                        }
                        else if (buildType == TextLineFormatCollection.b("", 19))
                        {
                            int level = buildNodes[i].ReadAttribute(TextLineFormatCollection.b("", 19), "", 1);
                            switch (level)
                            {
                                case 1:
                                    textAnimation.textBuildType = ParagraphBuildType.Paragraphs1;
                                    break;
                                case 2:
                                    textAnimation.textBuildType = ParagraphBuildType.Paragraphs2;
                                    break;
                                case 3:
                                    textAnimation.textBuildType = ParagraphBuildType.Paragraphs3;
                                    break;
                                case 4:
                                    textAnimation.textBuildType = ParagraphBuildType.Paragraphs4;
                                    break;
                                case 5:
                                    textAnimation.textBuildType = ParagraphBuildType.Paragraphs5;
                                    break;
                            }
                        }
                    }
                    // The target shape comes from the first matched effect. The list is not empty,
                    // because the chosen collection was picked for holding at least one effect
                    // with this shape and group.
                    textAnimation.TargetShape = ((AnimationEffect)textAnimationEffects[0]).TargetShape;
                }
            }
            catch (Exception ex)
            {
                throw new ValidationException(TextLineFormatCollection.b("☗ᤗᤔᤏᤘᤕᤈᤌᤅᤘᤎᤉᤈᤅᤘᤌᤏᤎ\u192f ᤐᤉᤊᤗᤈᤈᤖᤉᤔᤌᤔᤕ\u1911 ᤓᤗᤏᤗᤙᤔᤌᤘᤏᤙᤁᤔᤌᤖ\u1947ᤚᤌᤘᤍᤘᤓᤕᤈ\u192cᤘᤁᤏᤔᤆᤏᤗ\u1932ᤕᤂ", 19), ex);
            }
        }

        /// <summary>
        /// Numbers the tree depth-first in pre-order, incrementing the counter before each
        /// assignment, so a whole subtree is numbered before the next sibling. For example, with
        /// root 1, the first child gets 2, its child gets 3 and the second child gets 4.
        /// </summary>
        internal void AssignNodeIds(TimeNode node, ref int index)
        {
            foreach (TimeNode n in node.ChildTimeNodes)
            {
                n.index = ++index;
                AssignNodeIds(n, ref index);
            }
        }

        /// <summary>
        /// Replaces all existing time nodes with a new root and regenerates them from the
        /// collections. The build list is then rewritten with one entry per text animation.
        /// </summary>
        internal void WriteTextAnimationXml(SlideTransitionData sequence)
        {
            int index = 0;

            //Create root node
            sequence.GetTimeNodes().Clear();
            AnimationTimeNode root = new AnimationTimeNode();
            root.nodeType = SignedCode.TimingRoot;
            // The root takes index 1, and AssignNodeIds continues the count from this value
            // through the whole tree.
            root.index = ++index;
            root.durationTimeInMS = AccelerationKind.Indefinite;
            root.repeatCount = float.PositiveInfinity;
            root.MasterRelation = false;
            root.concurrentType = AdditiveKind.None;
            root.acceleration = float.NaN;
            root.speed = 1f;
            root.timeOffsetInMS = 0f;
            root.deceleration = 0f;
            root.nextAction = SignedStep.Seek;
            sequence.GetTimeNodes().Add(root);
            // The main sequence builds before the interactive ones, so its nodes come first under
            // the root and receive lower ids.
            sequence.GetTimeNodes()[0].ChildNodes.Clear();
            this.MainSequenceColl.BuildSequence(sequence);
            foreach (AnimationEffectCollection child in this.InteractiveSequences)
            {
                child.BuildSequence(sequence);
            }
            // Ids are assigned only after every sequence has appended its nodes, so they run in
            // one unbroken sequence from the root.
            AssignNodeIds(root, ref index);

            // An existing build list keeps its other content and only loses its child elements of
            // one name in the namespace. A new list is created only when text animations exist,
            // using the prefix the document root has for that namespace.
            if (sequence.BuildList != null)
            {
                sequence.BuildList.RemoveChildren(TextLineFormatCollection.b("", 18), TextBodyEntry.NamespaceUri);
            }
            else if (this.TextAnimationColl.Count != 0)
            {
                SlideXmlDocument document = _slide.SlideDocument;
                string namespaceUri = TextBodyEntry.NamespaceUri;
                string prefix = document.GetRootElement().GetPrefixOfNamespace(namespaceUri);
                sequence.BuildList = (ElementNode)document.CreateElement(prefix, TextLineFormatCollection.b("", 18), namespaceUri);
                sequence.BuildList.RemoveChildren();
            }

            //write text animate
            int groupId = 0;
            ElementNode ani;
            foreach (TextAnimation animation in this.TextAnimationColl)
            {
                ani = sequence.BuildList.AppendChildElement(TextLineFormatCollection.b("", 18), TextBodyEntry.NamespaceUri);
                ani.SetAttribute(TextLineFormatCollection.b("", 18), animation.TargetShape.ShapeId.ToString());
                ani.WriteAttribute(TextLineFormatCollection.b("", 18), "", groupId);
                // This flag is true only when the animation has more than one effect.
                ani.WriteFlagAttribute(TextLineFormatCollection.b("", 18), "", animation.textAnimationEffects.Count > 1);
                string name = TextLineFormatCollection.b("★ᤗᤔᤏᤘᤕᤈᤌᤅ", 18);
                string prefixOfNamespace = string.Empty;
                // int.MinValue is written as the same string that BuildTimingXml maps to it.
                string value = (animation.targetedId == int.MinValue) ? TextLineFormatCollection.b("", 18) : animation.targetedId.ToString();
                ani.SetAttribute(name, prefixOfNamespace, value);
                ani.WriteAttribute(TextLineFormatCollection.b("★ᤗᤔᤏᤘᤓᤈᤔᤁ", 18), string.Empty, animation.isReversed, false);
                // Counts paragraphs. Each non-background effect targets the single-paragraph range
                // [n, n], and then n is advanced, while background effects target the background
                // and do not consume an index. For example, effects [background, text, text] get
                // the background, then ranges 0..0 and 1..1.
                uint subArray = 0;
                foreach (AnimationEffect effect in animation.textAnimationEffects)
                {
                    effect.EffectNode.GroupId = groupId;
                    // For Whole and cust builds, only the group id is updated, and the behaviors
                    // keep their existing targets.
                    if (animation.textBuildType == ParagraphBuildType.Whole || animation.textBuildType == ParagraphBuildType.cust)
                    {
                        continue;
                    }
                    foreach (TimeNode node in effect.EffectNode.ChildNodes)
                    {
                        TimeNodeBase behavior = node as TimeNodeBase;
                        if (!effect.IsBackground)
                        {
                            behavior.ShapeIds.TargetKind = BehaviorAttributeType.TextElement;
                            behavior.ShapeIds.RangeType = BehaviorAdditiveType2.ParagraphRange;
                            behavior.ShapeIds.RangeStart = subArray;
                            behavior.ShapeIds.RangeEnd = subArray;
                        }
                        else
                        {
                            behavior.ShapeIds.TargetKind = BehaviorAttributeType.Background;
                        }
                    }
                    if (!effect.IsBackground)
                    {
                        subArray++;
                    }
                }
                groupId++;
                // cust has no case in the switch, so it keeps the value set here. Whole and
                // AllAtOnce write no level, and Paragraphs1 to Paragraphs5 also write a level of 1
                // to 5.
                string buildType = TextLineFormatCollection.b("", 18);
                string levelName = TextLineFormatCollection.b("★ᤗᤔᤏᤘᤊᤘᤈᤌᤅ", 18);
                switch (animation.textBuildType)
                {
                    case ParagraphBuildType.Whole:
                        buildType = TextLineFormatCollection.b("", 18);
                        break;
                    case ParagraphBuildType.AllAtOnce:
                        buildType = TextLineFormatCollection.b("", 18);
                        break;
                    case ParagraphBuildType.Paragraphs1:
                        buildType = TextLineFormatCollection.b("", 18);
                        ani.WriteAttribute(levelName, string.Empty, 1);
                        break;
                    case ParagraphBuildType.Paragraphs2:
                        buildType = TextLineFormatCollection.b("", 18);
                        ani.WriteAttribute(levelName, string.Empty, 2);
                        break;
                    case ParagraphBuildType.Paragraphs3:
                        buildType = TextLineFormatCollection.b("", 18);
                        ani.WriteAttribute(levelName, string.Empty, 3);
                        break;
                    case ParagraphBuildType.Paragraphs4:
                        buildType = TextLineFormatCollection.b("", 18);
                        ani.WriteAttribute(levelName, string.Empty, 4);
                        break;
                    case ParagraphBuildType.Paragraphs5:
                        buildType = TextLineFormatCollection.b("", 18);
                        ani.WriteAttribute(levelName, string.Empty, 5);
                        break;
                }
                ani.SetAttribute(TextLineFormatCollection.b("", 18), string.Empty, buildType);
                // This attribute is true only when reading recorded a background effect for this
                // animation.
                ani.WriteAttribute(TextLineFormatCollection.b("", 18), string.Empty, animation.backgroundEffect != null, false);
            }
        }
        #endregion
    }
}
