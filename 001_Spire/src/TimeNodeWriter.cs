/*
 * Turns an in-memory animation time node into serializer settings and child animation elements.
 * WriteAnimationNode is the entry point: it writes timing attributes, node attributes and the
 * behavior list onto the serializer, then builds motion, timing and behavior children only for the
 * parts the node carries. Missing attributes reach the serializer as sentinel values (-1 casts or
 * NaN) rather than being skipped. Several values arrive as raw uint bits and are read back as
 * floats before they are scaled to milliseconds or percentages.
 */
using System;
using System.Xml;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing.Animation;

internal partial class TimeNodeWriter
{
    public static void WriteAnimationNode(TimeNodeSerializer serializer, AnimationEffect2.EffectCreator firstCreator, AnimationEffect2.EffectCreator secondCreator, ITimeNode node, IWriteContext context)
    {
        // A null serializer writes nothing; node is not checked, so a null node with a non-null
        // serializer throws.
        if (serializer == null)
        {
            return;
        }

        // Node attributes are written with a null NodeContext; the attribute helpers accept it but
        // never read it.
        WriteTimingAttributes(serializer, node.arxg(), context);
        WriteNodeAttributes(serializer, node.arxh(), null);
        IBehaviorWriter.baeu(firstCreator, node.arxt(), context);
        IBehaviorWriter.baeu(secondCreator, node.arxu(), context);
        WriteBehaviorList(serializer, node.arxw());

        if (node.arxv() != null)
        {
            AnimationMotion motion = serializer.MotionFactory().Invoke();
            IEffectBuilder.awwz(motion, node.arxv(), context);
        }

        if (node.arxr() != null)
        {
            AnimationTiming timing = serializer.TimingFactory().Invoke();
            uint kind = node.arxr().gxp();
            switch (kind)
            {
                case 0:
                    {
                        // The uint from gxk() is reinterpreted bit for bit as a float, so its bits
                        // must already hold a float; FormatMilliseconds then turns 1.5 into
                        // "1500".
                        IValueWriter valueWriter = (IValueWriter)timing.evb().Invoke(TextLineFormatCollection.b("", 4)).sol();
                        valueWriter.__n4ec9599fc203d176a301536c(FormatMilliseconds(BitConverter.ToSingle(BitConverter.GetBytes(node.arxr().gxk()), 0)));
                        break;
                    }
                case 1:
                    {
                        ScaleElement scale = (ScaleElement)timing.evb().Invoke(TextLineFormatCollection.b("", 4)).sol();
                        scale.SetScale(BitConverter.ToSingle(BitConverter.GetBytes(node.arxr().gxk()), 0));
                        break;
                    }
            }
            // A gxn() of zero is written as true and any other value as false.
            timing.__n4ec9599fc203d176a301536c(ToNodeTypeCode(node.arxr().gxl()));
            timing.__n4ec9599fc203d176a301536c(node.arxr().gxn() == 0u);
        }

        // A null or zero-length array produces no behavior element, so the factory is only invoked
        // when there is content.
        if (node.arxy() != null && node.arxy().Length > 0)
        {
            AnimationBehavior behavior = serializer.BehaviorFactory().Invoke();
            IElementWriter.aozt(behavior, node.arxy(), context);
        }

        if (node.arxx() != null && node.arxx().Length > 0)
        {
            AnimationBehavior secondBehavior = serializer.SecondBehaviorFactory().Invoke();
            IElementWriter.aozt(secondBehavior, node.arxx(), context);
        }
    }

    public static void WriteNodeAttributes(TimeNodeSerializer serializer, IAttributeSource source, NodeContext nodeContext)
    {
        serializer.PresetClass(GetPresetClass(source, nodeContext));
        // GetStartDelay adds 2^31 to a present value and this line takes it away again, so a count
        // of 500 arrives as 500; an absent count (-1) arrives as -2147483649.
        serializer.StartDelay(GetStartDelay(source, nodeContext) + -2147483648L);
        serializer.EndDelay(GetEndDelay(source, nodeContext) + -2147483648L);
        serializer.ToValue(GetToText(source, nodeContext));
        serializer.ByValue(GetByText(source, nodeContext));
        serializer.IsRelative(GetRelativeFlag(source, nodeContext));
        // A missing count (-1) cast to uint becomes 4294967295 in an unchecked context.
        serializer.SyncId((uint)GetCount(source, (AttributeKey2)19, nodeContext));
        serializer.IsFillHold(GetFillHoldFlag(source, nodeContext));
        serializer.ColorSetting(GetAnimationKind(source, nodeContext));
        serializer.IsReverseOnStop(GetReverseOnStopFlag(source, nodeContext));
        serializer.TextBreak(GetFillBehavior(source, nodeContext));
    }

    /// <summary>
    /// Every value except the -1 "absent" marker is shifted up by 2^31; the caller undoes that
    /// shift.
    /// </summary>
    private static long GetStartDelay(IAttributeSource source, NodeContext nodeContext)
    {
        long value = GetCount(source, (AttributeKey2)9, nodeContext);
        if (value != -1L)
        {
            return value - -2147483648L;
        }
        return value;
    }

    private static long GetEndDelay(IAttributeSource source, NodeContext nodeContext)
    {
        long value = GetCount(source, (AttributeKey2)10, nodeContext);
        if (value != -1L)
        {
            return value - -2147483648L;
        }
        return value;
    }

    /// <summary>
    /// Returns null when there is no source or the key-16 attribute is not a text source.
    /// </summary>
    private static string GetToText(IAttributeSource source, NodeContext nodeContext)
    {
        if (source == null)
        {
            return null;
        }
        ITextSource2 text = source.alri((AttributeKey2)16) as ITextSource2;
        if (text == null)
        {
            return null;
        }
        return text.aozs();
    }

    private static string GetByText(IAttributeSource source, NodeContext nodeContext)
    {
        if (source == null)
        {
            return null;
        }
        ITextSource2 text = source.alri((AttributeKey2)17) as ITextSource2;
        if (text == null)
        {
            return null;
        }
        return text.aozs();
    }

    /// <summary>
    /// The -1 cast marks "not set", distinct from the 0 and 1 that come from the restart source.
    /// </summary>
    private static OptionalBoolean GetReverseOnStopFlag(IAttributeSource source, NodeContext nodeContext)
    {
        if (source == null)
        {
            return (OptionalBoolean)(-1);
        }
        IRestartSource restart = source.alri((AttributeKey2)21) as IRestartSource;
        if (restart == null)
        {
            return (OptionalBoolean)(-1);
        }
        return restart.baes() ? (OptionalBoolean)1 : (OptionalBoolean)0;
    }

    private static OptionalBoolean GetFillHoldFlag(IAttributeSource source, NodeContext nodeContext)
    {
        if (source == null)
        {
            return (OptionalBoolean)(-1);
        }
        IRestartSource restart = source.alri((AttributeKey2)13) as IRestartSource;
        if (restart == null)
        {
            return (OptionalBoolean)(-1);
        }
        return restart.baes() ? (OptionalBoolean)1 : (OptionalBoolean)0;
    }

    /// <summary>
    /// The mapping is inverted: a stored count of 0 yields 1 and any other count yields 0.
    /// </summary>
    private static OptionalBoolean GetRelativeFlag(IAttributeSource source, NodeContext nodeContext)
    {
        if (source == null)
        {
            return (OptionalBoolean)(-1);
        }
        ICountSource count = source.alri((AttributeKey2)2) as ICountSource;
        if (count == null)
        {
            return (OptionalBoolean)(-1);
        }
        return count.qou() == 0 ? (OptionalBoolean)1 : (OptionalBoolean)0;
    }

    /// <summary>
    /// GetCount's -1 for a missing attribute, and any number outside 1 to 6, falls to None.
    /// </summary>
    private static TimeNodePresetClassType GetPresetClass(IAttributeSource source, NodeContext nodeContext)
    {
        switch (GetCount(source, (AttributeKey2)11, nodeContext))
        {
            case 1:
                return TimeNodePresetClassType.Entrance;
            case 2:
                return TimeNodePresetClassType.Exit;
            case 3:
                return TimeNodePresetClassType.Emphasis;
            case 4:
                return TimeNodePresetClassType.Path;
            case 5:
                return TimeNodePresetClassType.Verb;
            case 6:
                return TimeNodePresetClassType.MediaCall;
            default:
                return TimeNodePresetClassType.None;
        }
    }

    /// <summary>
    /// Count 0 keeps value 0, count 1 maps to value 2, and everything else, including a missing
    /// attribute, becomes -1.
    /// </summary>
    private static FillBehavior GetFillBehavior(IAttributeSource source, NodeContext nodeContext)
    {
        if (source == null)
        {
            return (FillBehavior)(-1);
        }
        ICountSource count = source.alri((AttributeKey2)5) as ICountSource;
        if (count == null)
        {
            return (FillBehavior)(-1);
        }
        switch (count.qou())
        {
            case 0:
                return (FillBehavior)0;
            case 1:
                return (FillBehavior)2;
            default:
                return (FillBehavior)(-1);
        }
    }

    /// <summary>
    /// Returns -1 when the source is null or the key does not hold a count source, so a stored
    /// count of -1 cannot be told apart from a missing one.
    /// </summary>
    private static int GetCount(IAttributeSource source, AttributeKey2 key, NodeContext nodeContext)
    {
        if (source == null)
        {
            return -1;
        }
        ICountSource count = source.alri(key) as ICountSource;
        if (count == null)
        {
            return -1;
        }
        return count.qou();
    }

    /// <summary>
    /// Counts 1 to 9 are shifted down by one, so 3 becomes kind 2; anything else, including
    /// missing, becomes -1.
    /// </summary>
    private static AnimationKind GetAnimationKind(IAttributeSource source, NodeContext nodeContext)
    {
        int value = GetCount(source, (AttributeKey2)20, nodeContext);
        if (value >= 1 && value <= 9)
        {
            return (AnimationKind)(value - 1);
        }
        return (AnimationKind)(-1);
    }

    /// <summary>
    /// Each of the three flags gates its own setting, so a timing source can contribute any subset;
    /// a null source writes nothing.
    /// </summary>
    public static void WriteTimingAttributes(TimeNodeSerializer serializer, ITimingSource timing, IWriteContext context)
    {
        if (timing == null)
        {
            return;
        }
        if (timing.tli())
        {
            // tle() holds milliseconds: 2500 becomes 2.5 seconds here and "2500" after formatting.
            serializer.TargetName(FormatMilliseconds(GetDurationSeconds(timing)));
        }
        if (timing.tlg())
        {
            serializer.EffectKind(GetEffectType(timing));
        }
        if (timing.tlf())
        {
            serializer.ValueMode(GetAdditiveMode(timing));
        }
    }

    /// <summary>
    /// NaN signals "no duration" when the tli() flag is off.
    /// </summary>
    internal static float GetDurationSeconds(ITimingSource timing)
    {
        if (!timing.tli())
        {
            return float.NaN;
        }
        return timing.tle() / 1000f;
    }

    /// <summary>
    /// Positive infinity maps to -1; otherwise Convert.ToInt32 rounds to the nearest integer with
    /// ties to even, so 0.0025 seconds gives 2.
    /// </summary>
    internal static int ToMilliseconds(float seconds)
    {
        if (float.IsPositiveInfinity(seconds))
        {
            return -1;
        }
        return Convert.ToInt32(seconds * 1000f);
    }

    /// <summary>
    /// Positive infinity gets a fixed text from the string table instead of a number; Math.Round
    /// rounds ties to even, so 0.0025 seconds gives "2".
    /// </summary>
    internal static string FormatMilliseconds(float seconds)
    {
        if (float.IsPositiveInfinity(seconds))
        {
            return TextLineFormatCollection.b("", 19);
        }
        return XmlConvert.ToString((long)Math.Round((double)(seconds * 1000f)));
    }

    private static EffectType GetEffectType(ITimingSource timing)
    {
        if (!timing.tlg())
        {
            return (EffectType)(-1);
        }
        // Codes 0 and 3 both map to type 2, 1 to 0, 2 to 1, and unknown codes to -1.
        switch (timing.tlb())
        {
            case 0:
            case 3:
                return (EffectType)2;
            case 1:
                return (EffectType)0;
            case 2:
                return (EffectType)1;
            default:
                return (EffectType)(-1);
        }
    }

    /// <summary>
    /// Unlike GetEffectType this does not check its own flag; WriteTimingAttributes only calls it
    /// when tlf() is true.
    /// </summary>
    private static AdditiveMode GetAdditiveMode(ITimingSource timing)
    {
        switch (timing.tlc())
        {
            case 0:
            case 3:
                return (AdditiveMode)2;
            case 1:
                return (AdditiveMode)0;
            default:
                return (AdditiveMode)(-1);
        }
    }

    public static void WriteBehaviorList(TimeNodeSerializer serializer, Behavior[] behaviors)
    {
        // Defaults are written before the list is read, so a null or empty list still writes every
        // one of the six settings.
        serializer.AttributeName(FormatMilliseconds(1f));
        serializer.FromValue(FormatMilliseconds(float.NaN));
        serializer.Speed(100f);
        serializer.Accelerate(0f);
        serializer.Decelerate(0f);
        serializer.AutoReverse(false);
        if (behaviors == null)
        {
            return;
        }
        // Each behavior calls the same setter again after its default, and entries are processed
        // in array order.
        foreach (Behavior behavior in behaviors)
        {
            WriteBehavior(serializer, behavior);
        }
    }

    private static void WriteBehavior(TimeNodeSerializer serializer, Behavior behavior)
    {
        // ajdr() picks which setting the entry targets and ajds() carries its raw uint; kinds
        // outside 0 to 5 are ignored.
        switch (behavior.ajdr())
        {
            case 0:
                // The repeat value is formatted as milliseconds, so a mapped count of 2 is written
                // as "2000".
                serializer.AttributeName(FormatMilliseconds(ToRepeatValue(behavior.ajds())));
                return;
            case 1:
                serializer.FromValue(FormatMilliseconds(BitConverter.ToSingle(BitConverter.GetBytes(behavior.ajds()), 0)));
                return;
            case 2:
                serializer.Speed(BitConverter.ToSingle(BitConverter.GetBytes(behavior.ajds()), 0));
                return;
            case 3:
                // The fraction is scaled to a percentage, so bits holding 0.25 are written as 25.
                serializer.Accelerate(BitConverter.ToSingle(BitConverter.GetBytes(behavior.ajds()), 0) * 100f);
                return;
            case 4:
                serializer.Decelerate(BitConverter.ToSingle(BitConverter.GetBytes(behavior.ajds()), 0) * 100f);
                return;
            case 5:
                // Any non-zero raw value turns auto-reverse on.
                serializer.AutoReverse(behavior.ajds() != 0u);
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Only the exact bit values listed map to the counts 1, 2, 3, 4, 5, 10 or 0; any other value
    /// falls back to 1.
    /// </summary>
    private static float ToRepeatValue(uint bits)
    {
        switch (bits)
        {
            case 1065353216u:
                return 1f;
            case 1073741824u:
                return 2f;
            case 1077936128u:
                return 3f;
            case 1082130432u:
                return 4f;
            case 1084227584u:
                return 5f;
            case 1092616192u:
                return 10f;
            case 2139095039u:
                return 0f;
            default:
                return 1f;
        }
    }
}
