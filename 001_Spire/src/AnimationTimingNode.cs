/*
 * Maps one animation timing element to and from an XML element tree. Read finds the named child
 * element and fills the two filter sets, the behavior, the timing block, both child sequences and
 * the scalar attributes. Write rebuilds the same parts in the same order and leaves out any
 * attribute whose value equals its default. Fields start at the same sentinels that Read uses when
 * an attribute is absent, so a node that is read and written again gains no new attributes. Static
 * helpers check filter sets and collect every node in a tree whose target is a given shape.
 */
using System;
using System.Collections;
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Collections;

#nullable disable
internal abstract class AnimationTimingNode
{
  internal SpreadsheetAttributes Behavior;
  internal float Delay;
  internal TriggerKind TriggerType;
  internal bool RewindEnabled;
  internal TimeNodeCollection2 MainSequenceNodes;
  internal TimeNodeCollection2 InteractiveSequenceNodes;
  internal bool IsAutoReverse;
  internal string GroupName;
  internal string TargetName;
  internal TimeNodeCollection2 _effectBehavior2;
  internal ChildElementList FirstFilterSet = new ChildElementList();
  internal ChildElementList SecondFilterSet = new ChildElementList();
  /// <summary>
  /// The -1, NaN and TriState.Null starting values mean "attribute absent". Each is the default
  /// that Write compares against, so such a field produces no attribute.
  /// </summary>
  internal long StartOffset = -1L;
  internal long EndOffset = -1L;
  internal RestartType RestartMode = (RestartType)(-1);
  internal long RepeatOffset = -1L;
  internal float OriginX = float.NaN;
  internal float ScaleFactor = 1f;
  internal float OffsetX = float.NaN;
  internal float FadeStart = float.NaN;
  internal float FadeEnd = float.NaN;
  internal float FadeOffset = float.NaN;
  internal AnimationFilter AnimateFilter = (AnimationFilter)(-1);
  internal MotionType MotionKind = (MotionType)(-1);
  internal SignedOffset EasingMode = (SignedOffset)(-1);
  internal TriState IsHidden = TriState.Null;
  internal Direction2 AnimationType = (Direction2)(-1);
  internal int ShapeIndex = -1;
  internal long Order = -1L;
  internal TriState IsLocked = TriState.Null;
  internal DirectionKind Direction = (DirectionKind)(-1);
  internal TriState IsAnimated = TriState.Null;
  private static readonly string[] TimeElementNames;
  private static readonly NamedIndexList TriggerTypeNames;
  private static readonly NamedIndexList RestartTypeNames;
  private static readonly NamedIndexList AnimateFilterNames;
  private static readonly NamedIndexList MotionTypeNames;
  private static readonly NamedIndexList EasingModeNames;
  private static readonly NamedIndexList AnimationTypeNames;
  private static readonly NamedIndexList DirectionNames;

  /// <summary>
  /// The node owns both child sequence collections and passes itself in as their parent.
  /// </summary>
  internal AnimationTimingNode()
  {
    MainSequenceNodes = new TimeNodeCollection2(this);
    InteractiveSequenceNodes = new TimeNodeCollection2(this);
  }

  internal abstract void WriteElement(ElementNode A_0);

  internal abstract void ReadElement(ElementNode A_0);

  public TimeNodeCollection2 GetMainSequenceNodes() => this.MainSequenceNodes;

  public TimeNodeCollection2 GetInteractiveSequenceNodes() => this.InteractiveSequenceNodes;

  internal void Read(ElementNode A_0, string A_1, string A_2)
  {
    string ns = AnimationEffectCollection.b("", 6);
    // Reads from the child element selected by the two name arguments, not from A_0 itself. Every
    // later read in this method uses that child.
    ElementNode node = A_0.bbg(A_1, A_2);
    FirstFilterSet.CollectChildren(node, AnimationEffectCollection.b("", 6), ns);
    SecondFilterSet.CollectChildren(node, AnimationEffectCollection.b("", 6), ns);
    Behavior = SpreadsheetAttributes.Load(node, AnimationEffectCollection.b("", 6), ns);
    ReadTiming(node);
    MainSequenceNodes.AddMatchingChildren(node, AnimationEffectCollection.b("", 6), ns);
    InteractiveSequenceNodes.AddMatchingChildren(node, AnimationEffectCollection.b("", 6), ns);
    StartOffset = node.bbg(AnimationEffectCollection.b("", 6), "", -1L);
    // An absent attribute gives -2147483649, and the added 2147483648 turns that into -1, the
    // field's sentinel. A stored 0 becomes 2147483648. Write subtracts the same constant, so every
    // value survives a round trip. RepeatOffset on the next lines follows the same scheme.
    EndOffset = node.bbg(AnimationEffectCollection.b("", 6), "", -2147483649L) + 2147483648L;
    RestartMode = (RestartType)node.bbg(RestartTypeNames, AnimationEffectCollection.b("", 6), "", -1);
    RepeatOffset = node.bbg(AnimationEffectCollection.b("", 6), "", -2147483649L) + 2147483648L;
    OriginX = ReadTime(node, AnimationEffectCollection.b("", 6), "", float.NaN);
    ScaleFactor = ReadTime(node, AnimationEffectCollection.b("", 6), "", 1f);
    OffsetX = ReadTime(node, AnimationEffectCollection.b("", 6), "", float.NaN);
    // The fade attributes are stored scaled by 100 and kept as fractions. A stored 50 gives 0.5,
    // and an absent FadeStart gives 1.0. Write multiplies by 100 and compares against the same
    // scaled defaults.
    FadeStart = node.bbj(AnimationEffectCollection.b("", 6), "", 100f) / 100f;
    FadeEnd = node.bbj(AnimationEffectCollection.b("", 6), "", 0f) / 100f;
    FadeOffset = node.bbj(AnimationEffectCollection.b("", 6), "", 0f) / 100f;
    IsAutoReverse = node.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", 6), "", false);
    AnimateFilter = (AnimationFilter)node.bbg(AnimateFilterNames, AnimationEffectCollection.b("", 6), "", -1);
    MotionKind = (MotionType)node.bbg(MotionTypeNames, AnimationEffectCollection.b("", 6), "", -1);
    EasingMode = (SignedOffset)node.bbg(EasingModeNames, AnimationEffectCollection.b("", 6), "", -1);
    GroupName = node.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", 6), "", (string)null);
    TargetName = node.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", 6), "", (string)null);
    IsHidden = node.__n4b227777d4dd1fc61c6f884f(AnimationEffectCollection.b("", 6), "");
    AnimationType = (Direction2)node.bbg(AnimationTypeNames, AnimationEffectCollection.b("", 6), "", -1);
    ShapeIndex = node.bbi(AnimationEffectCollection.b("", 6), "", -1);
    Order = node.bbg(AnimationEffectCollection.b("", 6), "", -1L);
    IsLocked = node.__n4b227777d4dd1fc61c6f884f(AnimationEffectCollection.b("", 6), "");
    Direction = (DirectionKind)node.bbg(DirectionNames, AnimationEffectCollection.b("", 6), "", -1);
    IsAnimated = node.__n4b227777d4dd1fc61c6f884f(AnimationEffectCollection.b("", 6), "");
  }

  internal void Write(ElementNode A_0, string A_1, string A_2)
  {
    string ns = AnimationEffectCollection.b("", 10);
    ElementNode node = A_0.__n7902699be42c8a8e46fbbb45(A_1, A_2);
    FirstFilterSet.ApplyToItems(node, AnimationEffectCollection.b("", 10), ns);
    SecondFilterSet.ApplyToItems(node, AnimationEffectCollection.b("", 10), ns);
    // A null Behavior writes no behavior element. MatchesAll treats a null Behavior as a match.
    if (Behavior != null)
      Behavior.Save(node, AnimationEffectCollection.b("", 10), ns);
    WriteTiming(node);
    MainSequenceNodes.WriteChildren(node, AnimationEffectCollection.b("", 10), ns);
    InteractiveSequenceNodes.WriteChildren(node, AnimationEffectCollection.b("", 10), ns);
    node.bbg(AnimationEffectCollection.b("", 10), "", StartOffset, -1L);
    // Subtracting 2147483648 undoes the shift applied in Read. The default here (-2147483649) is
    // what an EndOffset of -1 becomes, so the sentinel is not written.
    node.bbg(AnimationEffectCollection.b("", 10), "", EndOffset - 2147483648L, -2147483649L);
    node.bbg(RestartTypeNames, AnimationEffectCollection.b("", 10), "", (int)RestartMode, -1);
    node.bbg(AnimationEffectCollection.b("", 10), "", RepeatOffset - 2147483648L, -2147483649L);
    WriteTime(node, AnimationEffectCollection.b("", 10), "", OriginX, float.NaN);
    WriteTime(node, AnimationEffectCollection.b("", 10), "", ScaleFactor, 1f);
    WriteTime(node, AnimationEffectCollection.b("", 10), "", OffsetX, float.NaN);
    node.bbj(AnimationEffectCollection.b("", 10), "", FadeStart * 100f, 100f);
    node.bbj(AnimationEffectCollection.b("", 10), "", FadeEnd * 100f, 0f);
    node.bbj(AnimationEffectCollection.b("", 10), "", FadeOffset * 100f, 0f);
    node.bbg(AnimationEffectCollection.b("", 10), "", IsAutoReverse, false);
    node.bbg(AnimateFilterNames, AnimationEffectCollection.b("", 10), "", (int)AnimateFilter, -1);
    node.bbg(MotionTypeNames, AnimationEffectCollection.b("", 10), "", (int)MotionKind, -1);
    node.bbg(EasingModeNames, AnimationEffectCollection.b("", 10), "", (int)EasingMode, -1);
    node.bbg(AnimationEffectCollection.b("", 10), "", GroupName, "");
    node.bbg(AnimationEffectCollection.b("", 10), "", TargetName, "");
    node.bbi(AnimationEffectCollection.b("", 10), "", IsHidden);
    node.bbg(AnimationTypeNames, AnimationEffectCollection.b("", 10), "", (int)AnimationType, -1);
    node.bbg(AnimationEffectCollection.b("", 10), "", ShapeIndex, -1);
    node.bbg(AnimationEffectCollection.b("", 10), "", Order, -1L);
    node.bbi(AnimationEffectCollection.b("", 10), "", IsLocked);
    node.bbg(DirectionNames, AnimationEffectCollection.b("", 10), "", (int)Direction, -1);
    node.bbi(AnimationEffectCollection.b("", 10), "", IsAnimated);
  }

  internal void ReadTiming(ElementNode A_0)
  {
    // When there is no timing block, the three timing fields get exactly the values that make
    // WriteTiming skip the block. A round trip therefore does not create an empty element.
    ElementNode timing = A_0.bbg(AnimationEffectCollection.b("", 6), A_0.NamespaceURI);
    if (timing == null)
    {
      Delay = float.NaN;
      TriggerType = 0;
      RewindEnabled = false;
      return;
    }
    // The timing block holds one child taken from TimeElementNames. Its local name decides how
    // Delay is decoded: either as a time in thousandths, or as a plain float that is negated. A
    // stored 2 in the second form gives a Delay of -2.
    ElementNode child = timing.__nd4735e3a265e16eee03f5971(TimeElementNames, A_0.NamespaceURI);
    if (child.LocalName == AnimationEffectCollection.b("", 6))
      Delay = ReadTime(child, AnimationEffectCollection.b("", 6), "", float.NaN);
    else
      Delay = -child.bbj(AnimationEffectCollection.b("", 6), "", float.NaN);
    TriggerType = (TriggerKind)timing.bbg(TriggerTypeNames, AnimationEffectCollection.b("", 6), "", 0);
    RewindEnabled = timing.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", 6), "", false);
  }

  internal void WriteTiming(ElementNode A_0)
  {
    // The block is written only when at least one timing field differs from the state ReadTiming
    // gives for a missing block.
    if (float.IsNaN(Delay) && TriggerType == 0 && !RewindEnabled)
      return;
    ElementNode timing = A_0.__n7902699be42c8a8e46fbbb45(AnimationEffectCollection.b("", 2), A_0.NamespaceURI);
    // Zero and negative delays are stored negated in the non-time form, which mirrors the negation
    // in ReadTiming. A Delay of -2 is written as 2. Positive delays go through WriteTime as
    // thousandths.
    if (Delay <= 0f)
      timing.__n7902699be42c8a8e46fbbb45(AnimationEffectCollection.b("", 2), A_0.NamespaceURI).bbi(AnimationEffectCollection.b("", 2), "", -Delay);
    else
      WriteTime(timing.__n7902699be42c8a8e46fbbb45(AnimationEffectCollection.b("", 2), A_0.NamespaceURI), AnimationEffectCollection.b("", 2), "", Delay, float.NaN);
    timing.bbg(TriggerTypeNames, AnimationEffectCollection.b("", 2), "", (int)TriggerType, 0);
    timing.bbg(AnimationEffectCollection.b("", 2), "", RewindEnabled, false);
  }

  /// <summary>
  /// Returns A_3 when the attribute is missing. A special literal maps to positive infinity. Any
  /// other value must be an integer count of thousandths, so "1500" becomes 1.5. XmlConvert.ToInt64
  /// throws FormatException on text that is not an integer.
  /// </summary>
  internal static float ReadTime(
    ElementNode A_0,
    string A_1,
    string A_2,
    float A_3)
  {
    if (!A_0.HasAttribute(A_1, A_2))
      return A_3;
    string value = A_0.GetAttribute(A_1, A_2);
    if (value == AnimationEffectCollection.b("", 15))
      return float.PositiveInfinity;
    return XmlConvert.ToInt64(value) / 1000f;
  }

  internal static void WriteTime(
    ElementNode A_0,
    string A_1,
    string A_2,
    float A_3,
    float A_4)
  {
    // A value equal to the default removes the attribute rather than writing it, which keeps
    // output minimal and matches ReadTime returning the default when the attribute is absent.
    if (GraphicsUtils.AreFloatsEqual(A_3, A_4))
    {
      A_0.RemoveAttribute(A_1, A_2);
      return;
    }
    if (float.IsPositiveInfinity(A_3))
    {
      A_0.SetAttribute(A_1, A_2, AnimationEffectCollection.b("", 0));
      return;
    }
    // Converts seconds to whole thousandths with Math.Round, which rounds to even on exact halves.
    // For example, 2.25 is written as 2250.
    A_0.bbi(A_1, A_2, (long)Math.Round((double)(A_3 * 1000f)));
  }

  /// <summary>
  /// All checks must pass: both filter sets first, then the behavior links. Evaluation stops at the
  /// first failure.
  /// </summary>
  internal virtual bool MatchesAll(Hashtable A_0)
  {
    if (!FirstFilterSet.MatchesAll(A_0))
      return false;
    if (!SecondFilterSet.MatchesAll(A_0))
      return false;
    if (Behavior == null)
      return true;
    return Behavior.Links.ndf(A_0);
  }

  internal virtual void ApplyShapeIds(Hashtable A_0)
  {
    MainSequenceNodes.ApplyShapeIds(A_0);
    InteractiveSequenceNodes.ApplyShapeIds(A_0);
  }

  /// <summary>
  /// The shape's id is compared as a string against each node's target reference. The result is an
  /// empty array when nothing matches.
  /// </summary>
  internal static AnimationTimingNode[] FindByShape(TimeNodeCollection2 A_0, Shape A_1)
  {
    ArrayList result = new ArrayList();
    CollectByShape(result, A_0, A_1.ShapeId.ToString());
    return (AnimationTimingNode[])result.ToArray(typeof(AnimationTimingNode));
  }

  /// <summary>
  /// Walks the tree depth-first. Each node is checked before its main sequence and then its
  /// interactive sequence. Only EffectBase and ElementStyle nodes whose target kind is Shape can be
  /// added, but the children of every node are searched, whatever its type.
  /// </summary>
  private static void CollectByShape(ArrayList A_0, TimeNodeCollection2 A_1, string A_2)
  {
    for (int index = 0; index < A_1.Count(); index++)
    {
      AnimationTimingNode node = A_1.ltf(index);
      object item = node;
      if (item is EffectBase)
      {
        EffectBase effect = (EffectBase)item;
        if (effect.Registry != null && effect.Registry.ncf == TargetKind.Shape && effect.Registry.nck == A_2)
          A_0.Add(item);
      }
      else if (item is ElementStyle)
      {
        ElementStyle style = (ElementStyle)item;
        if (style.Attributes != null && style.Attributes.ncf == TargetKind.Shape && style.Attributes.nck == A_2)
          A_0.Add(item);
      }
      CollectByShape(A_0, node.GetMainSequenceNodes(), A_2);
      CollectByShape(A_0, node.GetInteractiveSequenceNodes(), A_2);
    }
  }

  static AnimationTimingNode()
  {
    // These name tables let the enum-valued attributes be read and written as text, with the
    // enum's integer value used as the index into the table. The -1 or 0 defaults passed to bbg
    // stand for "absent" and fall outside these indexes, except for TriggerType, whose default 0
    // is the first entry.
    TimeElementNames = new string[2]{ "mathplaceholder", "path" };
    TriggerTypeNames = new NamedIndexList(new string[3]
    {
      "xVal",
      "numCache",
      "v"
    });
    RestartTypeNames = new NamedIndexList(new string[6]
    {
      "xVal",
      "strCache",
      "strRef",
      "tx",
      "strLit",
      "val"
    });
    AnimateFilterNames = new NamedIndexList(new string[3]
    {
      "yVal",
      "numCache",
      "v"
    });
    MotionTypeNames = new NamedIndexList(new string[4]
    {
      "spTgt",
      "spPr",
      "a:ln",
      "a:tailEnd"
    });
    EasingModeNames = new NamedIndexList(new string[2]
    {
      "xVal",
      "yVal"
    });
    AnimationTypeNames = new NamedIndexList(new string[3]
    {
      "txEl",
      "strRef",
      "pt"
    });
    DirectionNames = new NamedIndexList(new string[9]
    {
      "spPr",
      "solidFill",
      "schemeClr",
      "gradFill",
      "gsLst",
      "gs",
      "p:bgPr",
      "p:bg",
      "background"
    });
  }
}
