/*
 * Reads one animation time-node element from an XmlReader into typed fields and writes those
 * fields back out with an XmlWriter. ReadElement first hands the attributes to ReadAttributes,
 * which maps each known attribute name through a shared dictionary to a field and parses it. It
 * then walks the child elements, builds a typed child object for each recognised name and skips
 * the rest. ResetDefaults fills every scalar field with a sentinel, and WriteElement emits an
 * attribute only when its field differs from that sentinel. The delegate pairs wired in
 * ConnectHandlers let outside code create or replace each child object.
 */
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class TimeNodeSerializer : ElementReaderBase
{
    /// <summary>
    /// Attributes are read first, while the reader is still on the start tag. The loop then runs
    /// until it meets the end tag whose local name matches the one captured here, so nested
    /// elements of the same name are consumed by their own readers or by Skip and do not end this
    /// loop early.
    /// </summary>
    protected override void ReadElement(XmlReader reader)
    {
        // The name is captured before ReadAttributes moves across attribute nodes, and it is the
        // only way the loop recognises its own closing tag.
        string elementName = reader.LocalName;
        ReadAttributes(reader);
        // A self-closing element has no children and no end tag, so returning here leaves the
        // reader on the element itself.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // After reader.Skip() the reader already sits on the next sibling node, so this flag stops
        // the loop from calling Read() again and stepping over that node.
        bool skipped = false;
        // When the previous pass skipped, the current node is examined as is unless Skip reached
        // the end of input. Otherwise Read() advances, and a false result at end of input ends the
        // loop.
        while ((skipped && !reader.EOF) || reader.Read())
        {
            // Only the end tag with this element's own name stops reading. Text, comments and
            // whitespace fall through to the Element check below and are passed over by continue.
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
            {
                return;
            }
            skipped = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                continue;
            }
            string childName = reader.LocalName;
            if (childName != null)
            {
                // The name-to-index table is built on first use and stored in a static slot, so
                // every instance after that reuses the same six-entry dictionary.
                if (NameLookup.bdzh == null)
                {
                    Dictionary<string, int> children = new Dictionary<string, int>(6);

                    children.Add("animMotion", 0);
                    children.Add("animClr", 1);
                    children.Add("animRot", 2);
                    children.Add("animScale", 3);
                    children.Add("set", 4);
                    children.Add("anim", 5);
                    NameLookup.bdzh = children;
                }
                int index;
                // Names missing from the table fall through to Skip below, so unknown children are
                // ignored rather than rejected.
                if (NameLookup.bdzh.TryGetValue(childName, out index))
                {
                    // Each case hands the reader to a child constructor and continues without
                    // setting skipped, so the next pass calls Read() from wherever that
                    // constructor left the reader. A repeated child name simply overwrites the
                    // earlier object, because these assignments bypass the single-definition check
                    // in the Create methods.
                    switch (index)
                    {
                        case 0:
                            effect = new AnimationEffect2(reader);
                            continue;
                        case 1:
                            secondEffect = new AnimationEffect2(reader);
                            continue;
                        case 2:
                            motion = new AnimationMotion(reader);
                            continue;
                        case 3:
                            timing = new AnimationTiming(reader);
                            continue;
                        case 4:
                            behavior = new AnimationBehavior(reader);
                            continue;
                        case 5:
                            secondBehavior = new AnimationBehavior(reader);
                            continue;
                    }
                }
            }
            // Skip moves past the whole unrecognised subtree, including its descendants, to the
            // following node.
            reader.Skip();
            skipped = true;
        }
    }

    /// <summary>
    /// Visits every attribute on the current element and stores the recognised ones. Unknown names,
    /// names the helper cannot resolve, and attributes with the "spire" prefix leave their fields
    /// at whatever ResetDefaults set.
    /// </summary>
    private void ReadAttributes(XmlReader reader)
    {
        while (reader.MoveToNextAttribute())
        {
            // Attributes carrying this prefix are passed over before any name lookup, so they
            // never reach a field.
            if (reader.Prefix == "spire")
            {
                continue;
            }
            // A null result from the helper means the attribute is ignored.
            string name = __nc2356069e9d1e79ca9243781(reader);
            if (name == null)
            {
                continue;
            }
            // Like the child table, this 24-entry table is built once and shared through a static
            // slot.
            if (NameLookup.bdzi == null)
            {
                Dictionary<string, int> attributes = new Dictionary<string, int>(24);

                attributes.Add("spid", 0);
                attributes.Add("subTnLst", 1);
                attributes.Add("cond", 2);
                attributes.Add("nodeType", 3);
                attributes.Add("bg", 4);
                attributes.Add("dur", 5);
                attributes.Add("rate", 6);
                attributes.Add("from", 7);
                attributes.Add("to", 8);
                attributes.Add("by", 9);
                attributes.Add("path", 10);
                attributes.Add("ptsTypes", 11);
                attributes.Add("rctx", 12);
                attributes.Add("rcty", 13);
                attributes.Add("x", 14);
                attributes.Add("y", 15);
                attributes.Add("r", 16);
                attributes.Add("px", 17);
                attributes.Add("py", 18);
                attributes.Add("presetClass", 19);
                attributes.Add("presetID", 20);
                attributes.Add("presetSubtype", 21);
                attributes.Add("calcmode", 22);
                attributes.Add("valueType", 23);
                NameLookup.bdzi = attributes;
            }
            int index;
            if (!NameLookup.bdzi.TryGetValue(name, out index))
            {
                continue;
            }
            switch (index)
            {
                case 0:
                    // XmlConvert.ToInt32 throws FormatException or OverflowException on malformed
                    // or out-of-range text. No case catches these, so one bad attribute aborts the
                    // whole read.
                    loopCount = XmlConvert.ToInt32(reader.Value);
                    break;
                case 1:
                    startDelay = XmlConvert.ToInt32(reader.Value);
                    break;
                case 2:
                    presetClass = PresetClassConverter.apae(reader.Value);
                    break;
                case 3:
                    endDelay = XmlConvert.ToInt32(reader.Value);
                    break;
                case 4:
                    targetName = reader.Value;
                    break;
                case 5:
                    attributeName = reader.Value;
                    break;
                case 6:
                    fromValue = reader.Value;
                    break;
                case 7:
                    // A trailing '%' means the number before it is taken as is, and otherwise an
                    // integer scaled by 1/1000 is expected. For example "50%" gives 50.0 and
                    // "50000" gives 50.0, while "1500" gives 1.5. An empty value makes the index
                    // Length - 1 equal -1, which throws IndexOutOfRangeException.
                    speed = reader.Value[reader.Value.Length - 1] == '%'
                     ? (float) XmlConvert.ToDouble(reader.Value.Substring(0, reader.Value.Length - 1))
                     : XmlConvert.ToInt32(reader.Value) / 1000.0f;
                    break;
                case 8:
                    accelerate = reader.Value[reader.Value.Length - 1] == '%'
                     ? (float) XmlConvert.ToDouble(reader.Value.Substring(0, reader.Value.Length - 1))
                     : XmlConvert.ToInt32(reader.Value) / 1000.0f;
                    break;
                case 9:
                    decelerate = reader.Value[reader.Value.Length - 1] == '%'
                     ? (float) XmlConvert.ToDouble(reader.Value.Substring(0, reader.Value.Length - 1))
                     : XmlConvert.ToInt32(reader.Value) / 1000.0f;
                    break;
                case 10:
                    autoReverse = XmlConvert.ToBoolean(reader.Value);
                    break;
                case 11:
                    effectKind = EffectTypeConverter.adzq(reader.Value);
                    break;
                case 12:
                    valueMode = ValueKindConverter.ajes(reader.Value);
                    break;
                case 13:
                    conditionKind = ConditionKindConverter.oms(reader.Value);
                    break;
                case 14:
                    toValue = reader.Value;
                    break;
                case 15:
                    byValue = reader.Value;
                    break;
                case 16:
                    // OptionalBoolean records the three states: true, false, or NotDefined when
                    // the attribute is absent.
                    isRelative = XmlConvert.ToBoolean(reader.Value) ? OptionalBoolean.True : OptionalBoolean.False;
                    break;
                case 17:
                    textBreak = TextBreakConverter.afrb(reader.Value);
                    break;
                case 18:
                    repeatDuration = XmlConvert.ToInt32(reader.Value);
                    break;
                case 19:
                    // The value is parsed as a 64-bit integer and then narrowed. In an unchecked
                    // context "-1" becomes uint.MaxValue, which is the same as the unset sentinel,
                    // so WriteElement would then leave it out.
                    syncId = (uint) XmlConvert.ToInt64(reader.Value);
                    break;
                case 20:
                    isFillHold = XmlConvert.ToBoolean(reader.Value) ? OptionalBoolean.True : OptionalBoolean.False;
                    break;
                case 21:
                    colorSetting = ColorModeConverter.apac(reader.Value);
                    break;
                case 22:
                    isReverseOnStop = XmlConvert.ToBoolean(reader.Value) ? OptionalBoolean.True : OptionalBoolean.False;
                    break;
                case 23:
                    rotation = reader.Value[reader.Value.Length - 1] == '%'
                     ? (float) XmlConvert.ToDouble(reader.Value.Substring(0, reader.Value.Length - 1))
                     : XmlConvert.ToInt32(reader.Value) / 1000.0f;
                    break;
            }
        }
        // This returns the reader from the last attribute node to the element node. ReadElement's
        // IsEmptyElement test and the following Read() depend on starting from there.
        reader.MoveToElement();
    }

    /// <summary>
    /// The reader is passed through to the base constructor, and what the base does with it decides
    /// whether ReadElement runs during construction.
    /// </summary>
    public TimeNodeSerializer(XmlReader reader) : base(reader)
    {
    }

    /// <summary>
    /// The parameterless form creates a node with no reader, for building one in code and filling
    /// it through the properties.
    /// </summary>
    public TimeNodeSerializer()
    {
    }

    /// <summary>
    /// Each value set here is the sentinel that WriteElement compares against, so a field left at
    /// its default produces no attribute. A change made here has to be matched in WriteElement, or
    /// defaults will start being written, or real values dropped.
    /// </summary>
    protected override void ResetDefaults()
    {
        loopCount = -1;
        // One below int.MinValue, so no value parsed through XmlConvert.ToInt32 can ever equal it.
        // This is why StartDelay and EndDelay are typed as long.
        startDelay = -2147483649L;
        presetClass = Spire.Presentation.Drawing.Animation.TimeNodePresetClassType.None;
        endDelay = -2147483649L;
        attributeName = "node";
        speed = 100.0f;
        accelerate = 0.0f;
        decelerate = 0.0f;
        autoReverse = false;
        effectKind = EffectType.NotDefined;
        valueMode = AdditiveMode.NotDefined;
        conditionKind = ConditionKind.NotDefined;
        isRelative = OptionalBoolean.NotDefined;
        textBreak = FillBehavior.NotDefined;
        repeatDuration = -1;
        syncId = uint.MaxValue;
        isFillHold = OptionalBoolean.NotDefined;
        colorSetting = AnimationKind.NotDefined;
        isReverseOnStop = OptionalBoolean.NotDefined;
        // NaN marks rotation as unset. Because NaN never compares equal to itself, WriteElement
        // has to test it with float.IsNaN rather than !=.
        rotation = float.NaN;
    }

    /// <summary>
    /// Each private Create/Set method is wrapped in its creator or handler delegate and exposed
    /// through the matching property. Until this has run, those properties return null.
    /// </summary>
    protected override void ConnectHandlers()
    {
        effectFactory = new AnimationEffect2.EffectCreator(CreateEffect);
        effectHandler = new AnimationEffect2.EffectHandler(SetEffect);
        secondEffectFactory = new AnimationEffect2.EffectCreator(CreateSecondEffect);
        secondEffectHandler = new AnimationEffect2.EffectHandler(SetSecondEffect);
        motionFactory = new AnimationMotion.MotionCreator(CreateMotion);
        motionHandler = new AnimationMotion.MotionHandler(SetMotion);
        timingFactory = new AnimationTiming.TimingCreator(CreateTiming);
        timingHandler = new AnimationTiming.TimingHandler(SetTiming);
        behaviorFactory = new AnimationBehavior.BehaviorCreator(CreateBehavior);
        behaviorHandler = new AnimationBehavior.BehaviorHandler(SetBehavior);
        secondBehaviorFactory = new AnimationBehavior.BehaviorCreator(CreateSecondBehavior);
        secondBehaviorHandler = new AnimationBehavior.BehaviorHandler(SetSecondBehavior);
    }

    protected override void InitializeState()
    {
    }

    /// <summary>
    /// Opens the element under the given prefix, writes each attribute whose field differs from its
    /// ResetDefaults sentinel, then writes the child objects, and finally closes the element.
    /// </summary>
    public override void WriteElement(string prefix, XmlWriter writer, string localName)
    {
        writer.WriteStartElement(prefix, localName, null);
        // Each sentinel test here mirrors a value in ResetDefaults, for example -1 for loopCount.
        if (loopCount != -1)
        {
            writer.WriteAttributeString("spid", XmlConvert.ToString(loopCount));
        }
        if (startDelay != -2147483649L)
        {
            writer.WriteAttributeString("subTnLst", XmlConvert.ToString(startDelay));
        }
        if (presetClass != 0)
        {
            writer.WriteAttributeString("nodeType", PresetClassConverter.apae(presetClass));
        }
        if (endDelay != -2147483649L)
        {
            writer.WriteAttributeString("cond", XmlConvert.ToString(endDelay));
        }
        if (targetName != null)
        {
            writer.WriteAttributeString("bg", targetName);
        }
        // The default "node" is compared by string value, so an explicitly assigned "node" is also
        // left out.
        if (attributeName != "node")
        {
            writer.WriteAttributeString("dur", attributeName);
        }
        if (fromValue != null)
        {
            writer.WriteAttributeString("path", fromValue);
        }
        // Fractions are written as integers scaled by 1000 and rounded. A speed of 1.5 becomes
        // "1500", and 0.0004 rounds to "0".
        if (speed != 100.0f)
        {
            writer.WriteAttributeString("rctx", XmlConvert.ToString((int) Math.Round(speed * 1000.0f)));
        }
        if (accelerate != 0.0f)
        {
            writer.WriteAttributeString("rcty", XmlConvert.ToString((int) Math.Round(accelerate * 1000.0f)));
        }
        if (decelerate != 0.0f)
        {
            writer.WriteAttributeString("r", XmlConvert.ToString((int) Math.Round(decelerate * 1000.0f)));
        }
        // This branch is entered only when autoReverse is true, so the value it writes is always
        // "1".
        if (autoReverse)
        {
            writer.WriteAttributeString("tmFilter", autoReverse ? "1" : "0");
        }
        if (effectKind != EffectType.NotDefined)
        {
            writer.WriteAttributeString("calcmode", EffectTypeConverter.adzq(effectKind));
        }
        if (valueMode != AdditiveMode.NotDefined)
        {
            writer.WriteAttributeString("valueType", ValueKindConverter.ajes(valueMode));
        }
        if (conditionKind != ConditionKind.NotDefined)
        {
            writer.WriteAttributeString("presetClass", ConditionKindConverter.oms(conditionKind));
        }
        if (toValue != null)
        {
            writer.WriteAttributeString("presetID", toValue);
        }
        if (byValue != null)
        {
            writer.WriteAttributeString("presetSubtype", byValue);
        }
        if (isRelative != OptionalBoolean.NotDefined)
        {
            writer.WriteAttributeString("calcmode", isRelative == OptionalBoolean.True ? "1" : "0");
        }
        if (textBreak != FillBehavior.NotDefined)
        {
            writer.WriteAttributeString("calcmode", TextBreakConverter.afrb(textBreak));
        }
        if (repeatDuration != -1)
        {
            writer.WriteAttributeString("x", XmlConvert.ToString(repeatDuration));
        }
        if (syncId != uint.MaxValue)
        {
            writer.WriteAttributeString("y", XmlConvert.ToString(syncId));
        }
        if (isFillHold != OptionalBoolean.NotDefined)
        {
            writer.WriteAttributeString("r", isFillHold == OptionalBoolean.True ? "1" : "0");
        }
        if (colorSetting != AnimationKind.NotDefined)
        {
            writer.WriteAttributeString("px", ColorModeConverter.apac(colorSetting));
        }
        if (isReverseOnStop != OptionalBoolean.NotDefined)
        {
            writer.WriteAttributeString("py", isReverseOnStop == OptionalBoolean.True ? "1" : "0");
        }
        // Rotation follows the same times-1000 rounding as speed, so 0.25 becomes "250".
        if (!float.IsNaN(rotation))
        {
            writer.WriteAttributeString("by", XmlConvert.ToString((int) Math.Round(rotation * 1000.0f)));
        }
        // Child elements come after every attribute because XmlWriter throws
        // InvalidOperationException if an attribute is written once element content has started.
        if (effect != null)
        {
            effect.WriteElement("from", writer, "rule");
        }
        if (secondEffect != null)
        {
            secondEffect.WriteElement("to", writer, "rule");
        }
        if (motion != null)
        {
            motion.WriteElement("anim", writer, "rule");
        }
        if (timing != null)
        {
            timing.WriteElement("animMotion", writer, "rule");
        }
        if (behavior != null)
        {
            behavior.WriteElement("animScale", writer, "rule");
        }
        if (secondBehavior != null)
        {
            secondBehavior.WriteElement("animClr", writer, "rule");
        }
        // This closes the element opened at the top, after all of the children have written their
        // own start and end tags.
        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns the delegate stored by ConnectHandlers, which is null if that method has not run
    /// yet.
    /// </summary>
    public AnimationEffect2.EffectCreator EffectFactory
    {
        get { return effectFactory; }
    }

    public AnimationEffect2.EffectHandler OnEffectChanged
    {
        get { return effectHandler; }
    }

    /// <summary>
    /// Creating a child a second time throws, so each child object is made at most once through its
    /// creator delegate.
    /// </summary>
    private AnimationEffect2 CreateEffect()
    {
        if (effect != null)
        {
            throw new Exception("This element is singular and has already been defined.");
        }
        effect = new AnimationEffect2();
        return effect;
    }

    /// <summary>
    /// The handler replaces the child with no singular check, so it can also clear the child by
    /// passing null.
    /// </summary>
    private void SetEffect(AnimationEffect2 value)
    {
        effect = value;
    }

    public AnimationEffect2.EffectCreator SecondEffectFactory
    {
        get { return secondEffectFactory; }
    }

    public AnimationEffect2.EffectHandler OnSecondEffectChanged
    {
        get { return secondEffectHandler; }
    }

    /// <summary>
    /// Has the same single-creation rule as CreateEffect, applied to the second effect child.
    /// </summary>
    private AnimationEffect2 CreateSecondEffect()
    {
        if (secondEffect != null)
        {
            throw new Exception("This element is singular and has already been defined.");
        }
        secondEffect = new AnimationEffect2();
        return secondEffect;
    }

    private void SetSecondEffect(AnimationEffect2 value)
    {
        secondEffect = value;
    }

    public AnimationMotion.MotionCreator MotionFactory
    {
        get { return motionFactory; }
    }

    public AnimationMotion.MotionHandler OnMotionChanged
    {
        get { return motionHandler; }
    }

    /// <summary>
    /// The motion child can be created only once through this path, and setting it to null through
    /// SetMotion allows creating it again.
    /// </summary>
    private AnimationMotion CreateMotion()
    {
        if (motion != null)
        {
            throw new Exception("This element is singular and has already been defined.");
        }
        motion = new AnimationMotion();
        return motion;
    }

    private void SetMotion(AnimationMotion value)
    {
        motion = value;
    }

    public AnimationTiming.TimingCreator TimingFactory
    {
        get { return timingFactory; }
    }

    public AnimationTiming.TimingHandler OnTimingChanged
    {
        get { return timingHandler; }
    }

    /// <summary>
    /// Throws if a timing child already exists, whether it came from parsing or from an earlier
    /// call.
    /// </summary>
    private AnimationTiming CreateTiming()
    {
        if (timing != null)
        {
            throw new Exception("This element is singular and has already been defined.");
        }
        timing = new AnimationTiming();
        return timing;
    }

    private void SetTiming(AnimationTiming value)
    {
        timing = value;
    }

    public AnimationBehavior.BehaviorCreator BehaviorFactory
    {
        get { return behaviorFactory; }
    }

    public AnimationBehavior.BehaviorHandler OnBehaviorChanged
    {
        get { return behaviorHandler; }
    }

    /// <summary>
    /// Throws if a behavior child already exists, whether it came from parsing or from an earlier
    /// call.
    /// </summary>
    private AnimationBehavior CreateBehavior()
    {
        if (behavior != null)
        {
            throw new Exception("This element is singular and has already been defined.");
        }
        behavior = new AnimationBehavior();
        return behavior;
    }

    private void SetBehavior(AnimationBehavior value)
    {
        behavior = value;
    }

    public AnimationBehavior.BehaviorCreator SecondBehaviorFactory
    {
        get { return secondBehaviorFactory; }
    }

    public AnimationBehavior.BehaviorHandler OnSecondBehaviorChanged
    {
        get { return secondBehaviorHandler; }
    }

    /// <summary>
    /// The second behavior has its own slot and its own check, independent of the first.
    /// </summary>
    private AnimationBehavior CreateSecondBehavior()
    {
        if (secondBehavior != null)
        {
            throw new Exception("This element is singular and has already been defined.");
        }
        secondBehavior = new AnimationBehavior();
        return secondBehavior;
    }

    private void SetSecondBehavior(AnimationBehavior value)
    {
        secondBehavior = value;
    }

    /// <summary>
    /// The setters do not validate input, so assigning the sentinel -1 makes WriteElement leave the
    /// attribute out.
    /// </summary>
    public int LoopCount
    {
        get { return loopCount; }
        set { loopCount = value; }
    }

    /// <summary>
    /// Typed as long so that the out-of-int-range sentinel from ResetDefaults can be stored
    /// alongside any valid int value.
    /// </summary>
    public long StartDelay
    {
        get { return startDelay; }
        set { startDelay = value; }
    }

    public Spire.Presentation.Drawing.Animation.TimeNodePresetClassType PresetClass
    {
        get { return presetClass; }
        set { presetClass = value; }
    }

    public long EndDelay
    {
        get { return endDelay; }
        set { endDelay = value; }
    }

    public string TargetName
    {
        get { return targetName; }
        set { targetName = value; }
    }

    public string AttributeName
    {
        get { return attributeName; }
        set { attributeName = value; }
    }

    public string FromValue
    {
        get { return fromValue; }
        set { fromValue = value; }
    }

    public float Speed
    {
        get { return speed; }
        set { speed = value; }
    }

    public float Accelerate
    {
        get { return accelerate; }
        set { accelerate = value; }
    }

    public float Decelerate
    {
        get { return decelerate; }
        set { decelerate = value; }
    }

    public bool AutoReverse
    {
        get { return autoReverse; }
        set { autoReverse = value; }
    }

    internal EffectType EffectKind
    {
        get { return effectKind; }
        set { effectKind = value; }
    }

    internal AdditiveMode ValueMode
    {
        get { return valueMode; }
        set { valueMode = value; }
    }

    internal ConditionKind Condition
    {
        get { return conditionKind; }
        set { conditionKind = value; }
    }

    public string ToValue
    {
        get { return toValue; }
        set { toValue = value; }
    }

    public string ByValue
    {
        get { return byValue; }
        set { byValue = value; }
    }

    /// <summary>
    /// Assigning NotDefined removes the attribute from output, and True or False write "1" or "0".
    /// </summary>
    public OptionalBoolean IsRelative
    {
        get { return isRelative; }
        set { isRelative = value; }
    }

    internal FillBehavior TextBreak
    {
        get { return textBreak; }
        set { textBreak = value; }
    }

    public int RepeatDuration
    {
        get { return repeatDuration; }
        set { repeatDuration = value; }
    }

    /// <summary>
    /// Setting uint.MaxValue marks the value as unset and suppresses its attribute.
    /// </summary>
    public uint SyncId
    {
        get { return syncId; }
        set { syncId = value; }
    }

    public OptionalBoolean IsFillHold
    {
        get { return isFillHold; }
        set { isFillHold = value; }
    }

    internal AnimationKind ColorSetting
    {
        get { return colorSetting; }
        set { colorSetting = value; }
    }

    public OptionalBoolean IsReverseOnStop
    {
        get { return isReverseOnStop; }
        set { isReverseOnStop = value; }
    }

    /// <summary>
    /// Assign float.NaN to mark the rotation as unset.
    /// </summary>
    public float Rotation
    {
        get { return rotation; }
        set { rotation = value; }
    }

    /// <summary>
    /// The child getters are read-only. Child objects are replaced through the handler delegates or
    /// by parsing.
    /// </summary>
    public AnimationEffect2 Effect
    {
        get { return effect; }
    }

    public AnimationEffect2 SecondEffect
    {
        get { return secondEffect; }
    }

    public AnimationMotion Motion
    {
        get { return motion; }
    }

    public AnimationTiming Timing
    {
        get { return timing; }
    }

    public AnimationBehavior Behavior
    {
        get { return behavior; }
    }

    public AnimationBehavior SecondBehavior
    {
        get { return secondBehavior; }
    }
}
