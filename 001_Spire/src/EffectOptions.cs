/*
 * Holds the settings of one target/effect XML element and converts them in both directions.
 * ReadElement fills the fields from the child it finds under a given element, and WriteElement
 * rebuilds the same element tree from the fields. Each enum-typed field stores a position in one
 * of the NamedIndexList tables built once in the static constructor, so reading and writing agree
 * only while list order and enum numbering match. Mode drives everything: -1 means nothing is read
 * or written, and the nested Effect, Container and Timing values choose which further fields carry
 * data.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;

class EffectOptions {
    /// <summary>
    /// Position of the mode element's name in ModeNames. Values 1 to 3 select Tag/Value/Flag, Name
    /// plus the effect fields, or Label; -1 marks an absent element.
    /// </summary>
    internal TargetKind Mode;
    internal string Tag;
    internal string Value;
    internal bool Flag;
    /// <summary>
    /// Zero when the mode element has no effect child; WriteElement then skips WriteEffect.
    /// </summary>
    internal EffectKind5 Effect;
    internal string Name;
    internal string Label;
    /// <summary>
    /// Read through RepeatNames with -1 passed as the last argument, the same value WriteEffect
    /// passes.
    /// </summary>
    internal NumberingKind Repeat;
    /// <summary>
    /// Read as a 64-bit value and narrowed to uint; WriteEffect widens it back to long.
    /// </summary>
    internal uint Delay;
    internal uint StartTime;
    internal uint EndTime;
    internal TimingKind Timing;
    internal TrimMode Direction;
    private static readonly NamedIndexList ModeNames;
    private static readonly NamedIndexList EffectNames;
    private static readonly NamedIndexList ContainerNames;
    private static readonly NamedIndexList TimingNames;
    private static readonly NamedIndexList RepeatNames;
    private static readonly NamedIndexList DirectionNames;
    private static readonly NamedIndexList SpeedNames;
    /// <summary>
    /// All-zero Guid used as the initial Identifier and as the last argument when Identifier is
    /// read and written.
    /// </summary>
    private static readonly System.Guid EmptyId = new System.Guid(0, (System.Int16)(0), (System.Int16)(0), ((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
    /// <summary>
    /// -1 means no container child was read; WriteEffect writes a container element only when this
    /// is not -1.
    /// </summary>
    internal ContainerKind Container = (ContainerKind)(-1);
    internal System.Guid Identifier = EmptyId;
    internal SpeedKind Speed = (SpeedKind)5;
    /// <summary>
    /// OffsetX and OffsetY start at -1, the same value passed as the last argument when they are
    /// read and written.
    /// </summary>
    internal System.Int32 OffsetX = -1;
    internal System.Int32 OffsetY = -1;
    public EffectOptions() {
        return;
    }
    /// <summary>
    /// A null element sets Mode to -1 so WriteElement later emits nothing. Otherwise the child
    /// found by looking up ModeNames decides Mode and which fields are filled; fields belonging to
    /// other modes keep whatever values they had.
    /// </summary>
    internal void ReadElement(ElementNode element) {
        if (element == null) {
            Mode = (TargetKind)(-1);
            return;
        }
        System.String ns = element.NamespaceURI;
        ElementNode modeNode = element.__nd4735e3a265e16eee03f5971(ModeNames.names, ns);
        // The name's position passes through a signed byte into Mode, so position 2 gives Mode 2;
        // any value outside 0 to 3 reaches the default case and throws DocumentReadException.
        Mode = (TargetKind)((System.SByte)(ModeNames.IndexOf(modeNode.LocalName)));
        switch (Mode) {
            // Mode 0 carries no data beyond the element itself.
            case (TargetKind)0:
                return;
            case (TargetKind)1:
                Tag = modeNode.GetAttribute(AnimationEffectCollection.b("", 4), AnimationEffectCollection.b("", 4));
                Value = modeNode.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", 4), "", (string)null);
                Flag = modeNode.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", 4), "", false);
                return;
            // Mode 2 reads its Name attribute, then the nested effect element.
            case (TargetKind)2:
                Name = modeNode.GetAttribute(AnimationEffectCollection.b("", 4), "");
                ReadEffect(modeNode, ns);
                return;
            case (TargetKind)3:
                Label = modeNode.GetAttribute(AnimationEffectCollection.b("", 4), "");
                return;
            default:
                throw new DocumentReadException(AnimationEffectCollection.b("", 4));
        }
    }
    private void ReadEffect(ElementNode modeNode, System.String ns) {
        // A missing effect child is not an error: Effect becomes 0 and no other field changes.
        ElementNode effectNode = modeNode.__nd4735e3a265e16eee03f5971(EffectNames.names, ns);
        if (effectNode == null) {
            Effect = (EffectKind5)0;
            return;
        }
        Effect = (EffectKind5)((System.SByte)(EffectNames.IndexOf(effectNode.LocalName)));
        switch (Effect) {
            case (EffectKind5)1:
                return;
            case (EffectKind5)2:
                Label = effectNode.GetAttribute(AnimationEffectCollection.b("", 4), "");
                return;
            case (EffectKind5)3:
                Repeat = (NumberingKind)((System.SByte)(effectNode.bbg(RepeatNames, AnimationEffectCollection.b("", 4), "", -1)));
                Delay = (System.UInt32)(effectNode.bbg(AnimationEffectCollection.b("", 4), "", 0L));
                return;
            case (EffectKind5)4: {
                // A missing container child is allowed and recorded as -1, leaving StartTime and
                // EndTime untouched.
                ElementNode containerNode = effectNode.__nd4735e3a265e16eee03f5971(ContainerNames.names, ns);
                if (containerNode == null) {
                    Container = (ContainerKind)(-1);
                    return;
                }
                Container = (ContainerKind)((System.SByte)(ContainerNames.IndexOf(containerNode.LocalName)));
                // Both times are read as 64-bit values and narrowed to uint; WriteEffect widens
                // them back to long.
                StartTime = (System.UInt32)(containerNode.bbg(AnimationEffectCollection.b("", 4), "", 0L));
                EndTime = (System.UInt32)(containerNode.bbg(AnimationEffectCollection.b("", 4), "", 0L));
                return;
            }
            case (EffectKind5)5: {
                // A timing child is not optional here: its name selects Timing 0, which carries
                // Identifier and Direction, or Timing 1, which carries OffsetX, OffsetY and Speed,
                // and any other index throws.
                ElementNode timingNode = effectNode.__nd4735e3a265e16eee03f5971(TimingNames.names, AnimationEffectCollection.b("", 4));
                Timing = (TimingKind)((System.SByte)(TimingNames.IndexOf(timingNode.LocalName)));
                switch (Timing) {
                    case (TimingKind)0:
                        Identifier = timingNode.bbg(AnimationEffectCollection.b("", 4), "", EmptyId);
                        Direction = (TrimMode)((System.SByte)(timingNode.bbg(DirectionNames, AnimationEffectCollection.b("", 4), "", 0)));
                        return;
                    case (TimingKind)1:
                        OffsetX = timingNode.bbi(AnimationEffectCollection.b("", 4), "", -1);
                        OffsetY = timingNode.bbi(AnimationEffectCollection.b("", 4), "", -1);
                        Speed = (SpeedKind)((System.SByte)(timingNode.bbg(SpeedNames, AnimationEffectCollection.b("", 4), "", -1)));
                        return;
                    default:
                        throw new DocumentReadException(AnimationEffectCollection.b("", 4));
                }
            }
            // Effect values outside 1 to 5 throw DocumentReadException.
            default:
                throw new DocumentReadException(AnimationEffectCollection.b("", 4));
        }
    }
    /// <summary>
    /// Creates a child called name under parent, then the mode element named by ModeNames at index
    /// Mode, then the attributes for that mode. Mode -1 writes nothing at all, and Mode 0 writes
    /// only an empty mode element.
    /// </summary>
    internal void WriteElement(ElementNode parent, string name, string namespaceUri) {
        if (Mode == (TargetKind)(-1)) {
            return;
        }
        System.String ns = AnimationEffectCollection.b("", 8);
        ElementNode root = parent.__n7902699be42c8a8e46fbbb45(name, namespaceUri);
        // NameAt maps Mode back to the name ReadElement matched; for example, Mode 3 gives the
        // fourth name in the list.
        ElementNode modeNode = root.__n7902699be42c8a8e46fbbb45(ModeNames.NameAt(((System.Int32)(Mode))), ns);
        switch (Mode) {
            case (TargetKind)1:
                modeNode.SetAttribute(AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8), Tag);
                modeNode.SetAttribute(AnimationEffectCollection.b("", 8), "", Value);
                modeNode.bbg(AnimationEffectCollection.b("", 8), "", Flag, false);
                return;
            case (TargetKind)2:
                modeNode.SetAttribute(AnimationEffectCollection.b("", 8), "", Name);
                // Effect 0 stands for an absent effect element, so none is created, mirroring
                // ReadEffect.
                if (Effect != (EffectKind5)0) {
                    WriteEffect(modeNode, ns);
                }
                return;
            case (TargetKind)3:
                modeNode.SetAttribute(AnimationEffectCollection.b("", 8), "", Label);
                return;
            default:
                return;
        }
    }
    /// <summary>
    /// Creates the effect element named for Effect and writes the fields ReadEffect reads for that
    /// case; Effect 1 gets an empty element.
    /// </summary>
    private void WriteEffect(ElementNode modeNode, System.String ns) {
        ElementNode effectNode = modeNode.__n7902699be42c8a8e46fbbb45(EffectNames.NameAt(((System.Int32)(Effect))), ns);
        switch (Effect) {
            case (EffectKind5)2:
                effectNode.SetAttribute(AnimationEffectCollection.b("", 8), "", Label);
                return;
            case (EffectKind5)3:
                effectNode.bbg(RepeatNames, AnimationEffectCollection.b("", 8), "", ((System.Int32)(Repeat)), -1);
                effectNode.bbg(AnimationEffectCollection.b("", 8), "", ((System.Int64)(Delay)), 0L);
                return;
            case (EffectKind5)4:
                // With no container read, only the effect element is written.
                if (Container != (ContainerKind)(-1)) {
                    ElementNode containerNode = effectNode.__n7902699be42c8a8e46fbbb45(ContainerNames.NameAt(((System.Int32)(Container))), ns);
                    containerNode.bbi(AnimationEffectCollection.b("", 8), "", ((System.Int64)(StartTime)));
                    containerNode.bbi(AnimationEffectCollection.b("", 8), "", ((System.Int64)(EndTime)));
                }
                return;
            case (EffectKind5)5: {
                // Timing values other than 0 and 1 leave an empty timing element here, while
                // reading such a value throws.
                ElementNode timingNode = effectNode.__n7902699be42c8a8e46fbbb45(TimingNames.NameAt(((System.Int32)(Timing))), AnimationEffectCollection.b("", 8));
                switch (Timing) {
                    case (TimingKind)0:
                        timingNode.bbg(AnimationEffectCollection.b("", 8), "", Identifier, EmptyId);
                        timingNode.bbg(DirectionNames, AnimationEffectCollection.b("", 8), "", ((System.Int32)(Direction)), 0);
                        return;
                    case (TimingKind)1:
                        timingNode.bbg(AnimationEffectCollection.b("", 8), "", OffsetX, -1);
                        timingNode.bbg(AnimationEffectCollection.b("", 8), "", OffsetY, -1);
                        timingNode.bbg(SpeedNames, AnimationEffectCollection.b("", 8), "", ((System.Int32)(Speed)), -1);
                        return;
                    default:
                        return;
                }
            }
            default:
                return;
        }
    }
    /// <summary>
    /// Only Mode 2 refers to another item by Name. It is valid when names contains that key; every
    /// other mode, including -1, counts as valid.
    /// </summary>
    internal System.Boolean IsValid(System.Collections.Hashtable names) {
        if (Mode == (TargetKind)2) {
            return names.ContainsKey(Name);
        }
        return true;
    }
    /// <summary>
    /// Builds the seven name tables once for the type. Each list's order defines the numeric values
    /// of the matching enum fields, and only EffectNames is built with a leading 1.
    /// </summary>
    static EffectOptions() {
        ModeNames = new NamedIndexList(new string[] { AnimationEffectCollection.b("", 19), AnimationEffectCollection.b("", 19), AnimationEffectCollection.b("", 19), AnimationEffectCollection.b("", 19) });
        EffectNames = new NamedIndexList(1, new string[] { AnimationEffectCollection.b("", 19), AnimationEffectCollection.b("", 19), AnimationEffectCollection.b("", 19), AnimationEffectCollection.b("", 19), AnimationEffectCollection.b("", 19) });
        ContainerNames = new NamedIndexList(new string[] { AnimationEffectCollection.b("", 19), AnimationEffectCollection.b("", 19) });
        TimingNames = new NamedIndexList(new string[] { AnimationEffectCollection.b("", 19), AnimationEffectCollection.b("", 19) });
        RepeatNames = new NamedIndexList(new string[] { AnimationEffectCollection.b("", 19), AnimationEffectCollection.b("", 19), AnimationEffectCollection.b("", 19), AnimationEffectCollection.b("", 19), AnimationEffectCollection.b("", 19) });
        DirectionNames = new NamedIndexList(new string[] { AnimationEffectCollection.b("", 19), AnimationEffectCollection.b("", 19) });
        SpeedNames = new NamedIndexList(new string[] { AnimationEffectCollection.b("", 19), AnimationEffectCollection.b("", 19), AnimationEffectCollection.b("", 19), AnimationEffectCollection.b("", 19), AnimationEffectCollection.b("", 19), AnimationEffectCollection.b("", 19) });
    }
}
