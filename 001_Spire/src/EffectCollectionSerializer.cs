/// <summary>
/// Loads and saves one container element, named by RootName, whose children are split into two
/// lists. Groups holds chart-part objects chosen by each child's local name, and Records holds
/// ElementDispatcher objects for four further names. ReadXml first picks up the optional Header,
/// Footer, Extension and Metadata children. It then walks the child elements once through a
/// name-to-index table that is built on first use. Finally it links each group to any marked record
/// whose BackgroundFill.hcc matches the id in the group's first csk entry. WriteXml recreates the
/// container and emits its parts, while Head and FindEntry give access to the first group and to
/// records by id.
/// </summary>
internal class EffectCollectionSerializer {
    /// <summary>
    /// Header and Extension are replaced by ReadXml only when their child element is found, so on a
    /// fresh instance they stay null and WriteXml omits them.
    /// </summary>
    internal SlideChildSerializer Header;
    /// <summary>
    /// Footer and Metadata are assigned from bbg on every read, and WriteXml appends each of them
    /// only when it is non-null.
    /// </summary>
    internal ElementNode Footer;
    internal ContainerSerializer Extension;
    internal ExtensionElement Metadata;
    /// <summary>
    /// Set once in the static constructor; ReadXml descends into the child with this name and
    /// WriteXml creates it, so both directions use the same element.
    /// </summary>
    internal static string RootName;
    internal void ReadXml(ElementNode element) {
        int stringKey = 11;
        // The parameter is rebound to the result of bbg, so every lookup below, including the
        // child loop, runs on that element rather than on the one passed in.
        element = element.bbg(RootName, element.NamespaceURI);
        if (element.bbg(SlideChildSerializer.ElementName, element.NamespaceURI) != null) {
            Header = new SlideChildSerializer();
            Header.ReadChildren(element);
        }
        Footer = element.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), element.NamespaceURI);
        if (element.bbg(ContainerSerializer.ContainerName, element.NamespaceURI) != null) {
            Extension = new ContainerSerializer();
            Extension.ReadContainer(element);
        }
        Metadata = (ExtensionElement)(object)element.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), element.NamespaceURI);
        // Records is emptied before the loop so records from an earlier read are not mixed with
        // the new ones.
        Records.Clear();
        // Cases 16 and 18 share secondKindSeen, and cases 17 and 19 share firstKindSeen. The first
        // record of a pair is left alone, and every later record of that pair gets HasChanged =
        // true before ReadElement runs. Example: children mapping to 17, 19, 16 and 18 leave the
        // 17 and 16 records unmarked and mark the 19 and 18 records.
        bool firstKindSeen = false;
        bool secondKindSeen = false;
        foreach (System.Xml.XmlNode child in element) {
            ElementNode childElement = child as ElementNode;
            // Child nodes that are not ElementNode instances are skipped.
            if (childElement == null) {
                continue;
            }
            ChartPartBase group = null;
            ElementDispatcher record = null;
            string localName = childElement.LocalName;
            if (localName != null) {
                // The name-to-index table is built once, on the first read that reaches a named
                // child, and cached in the static AttributeLookup.abak, so later reads on any
                // instance reuse it.
                if (AttributeLookup.abak == null) {
                    System.Collections.Generic.Dictionary<string, int> lookup = new System.Collections.Generic.Dictionary<string, int>(20);
                    lookup.Add(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), 0);
                    lookup.Add(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), 1);
                    lookup.Add(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), 2);
                    lookup.Add(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), 3);
                    lookup.Add(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), 4);
                    lookup.Add(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), 5);
                    lookup.Add(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), 6);
                    lookup.Add(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), 7);
                    lookup.Add(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), 8);
                    lookup.Add(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), 9);
                    lookup.Add(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), 10);
                    lookup.Add(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), 11);
                    lookup.Add(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), 12);
                    lookup.Add(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), 13);
                    lookup.Add(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), 14);
                    lookup.Add(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), 15);
                    lookup.Add(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), 16);
                    lookup.Add(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), 17);
                    lookup.Add(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), 18);
                    lookup.Add(Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey), 19);
                    AttributeLookup.abak = lookup;
                }
                int index;
                // A name missing from the table leaves both group and record null, so that child
                // is neither read nor kept.
                if (AttributeLookup.abak.TryGetValue(localName, out index)) {
                    switch (index) {
                    // Indices 0 to 15 each create a ChartPartBase subtype that goes to Groups,
                    // while indices 16 to 19 create ElementDispatcher subtypes that go to Records.
                    case 0:
                        group = new AreaChart();
                        break;
                    case 1:
                        group = new Area3DChartSerializer();
                        break;
                    case 2:
                        group = new LineChart();
                        break;
                    case 3:
                        group = new Line3DChart();
                        break;
                    case 4:
                        group = new StockChartPart();
                        break;
                    case 5:
                        group = new RadarChartPart();
                        break;
                    case 6:
                        group = new ImageNode();
                        break;
                    case 7:
                        group = new PieChartPart();
                        break;
                    case 8:
                        group = new Pie3DChartSerializer();
                        break;
                    case 9:
                        group = new ColorNode();
                        break;
                    case 10:
                        group = new Surface3DChartPart();
                        break;
                    case 11:
                        group = new ChartNode();
                        break;
                    case 12:
                        group = new DoughnutChartSeries();
                        break;
                    case 13:
                        group = new Bar3DChartPart();
                        break;
                    case 14:
                        group = new BarChartPart();
                        break;
                    case 15:
                        group = new TableNode();
                        break;
                    case 16:
                        record = new DateAxisData();
                        if (secondKindSeen) {
                            record.HasChanged = true;
                        } else {
                            secondKindSeen = true;
                        }
                        break;
                    case 17:
                        record = new AxisSlot();
                        if (firstKindSeen) {
                            record.HasChanged = true;
                        } else {
                            firstKindSeen = true;
                        }
                        break;
                    case 18:
                        record = new DateAxisSerializer();
                        if (secondKindSeen) {
                            record.HasChanged = true;
                        } else {
                            secondKindSeen = true;
                        }
                        break;
                    case 19:
                        record = new EffectNode7();
                        if (firstKindSeen) {
                            record.HasChanged = true;
                        } else {
                            firstKindSeen = true;
                        }
                        break;
                    }
                }
            }
            // Each object reads its own child element before being added, so both lists keep
            // document order.
            if (group != null) {
                group.__n6b86b273ff34fce19d6b804e(childElement);
                Groups.Add((object)group);
            } else if (record != null) {
                record.ReadElement(childElement);
                Records.Add((object)record);
            }
        }
        // Linking runs only after every child is read, because a group may come before the record
        // it refers to. The id is hcc of the first csk entry, or 0 when csk is empty, and csm
        // becomes true once a record with that BackgroundFill.hcc is found with HasChanged set.
        // Example: csk[0].hcc is 5 and Records holds an unmarked record with id 5, then a marked
        // one with id 5, so csm is set on reaching the second.
        foreach (ChartPartBase part in Groups) {
            int entryId = 0;
            if (part.csk.Count > 0) {
                entryId = (part.csk[0] as AxisIdElement).hcc;
            }
            foreach (ElementDispatcher entry in Records) {
                if (entry.BackgroundFill.hcc == entryId && entry.HasChanged) {
                    part.csm = true;
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Output goes inside the element returned for RootName, in a fixed order: Extension, then
    /// Groups and Records in list order, then Header, Metadata and Footer.
    /// </summary>
    internal void WriteXml(ElementNode element) {
        element = element.__n7902699be42c8a8e46fbbb45(RootName, element.NamespaceURI);
        if (Extension != null) {
            Extension.WriteContainer(element);
        }
        foreach (ChartPartBase part in Groups) {
            part.__n5feceb66ffc86f38d952786c(element);
        }
        foreach (ElementDispatcher entry in Records) {
            entry.__n5feceb66ffc86f38d952786c(element);
        }
        if (Header != null) {
            Header.WriteChildren(element);
        }
        if (Metadata != null) {
            element.AppendChild((System.Xml.XmlNode)(object)Metadata);
        }
        if (Footer != null) {
            element.AppendChild((System.Xml.XmlNode)Footer);
        }
    }
    /// <summary>
    /// Head is the first entry of Groups. The getter returns null when Groups is empty, and the
    /// setter overwrites index 0 or, on an empty list, appends the value.
    /// </summary>
    internal ChartPartBase Head {
        get {
            if (Groups.Count > 0) {
                return (ChartPartBase)Groups[0];
            }
            return null;
        }
        set {
            if (Groups.Count > 0) {
                Groups[0] = (object)value;
                return;
            }
            Groups.Add((object)value);
        }
    }
    /// <summary>
    /// A linear scan that returns the BackgroundFill of the first record whose hcc equals entryId,
    /// or null when none match; it uses the same id ReadXml compares when linking groups. Example:
    /// with records holding ids 3 and 7, FindEntry(7) returns the second record's BackgroundFill
    /// and FindEntry(4) returns null.
    /// </summary>
    internal AxisIdElement FindEntry(int entryId) {
        foreach (ElementDispatcher entry in Records) {
            if (entryId == entry.BackgroundFill.hcc) {
                return entry.BackgroundFill;
            }
        }
        return null;
    }
    /// <summary>
    /// These lists are untyped, but the loops here cast every Groups entry to ChartPartBase and
    /// every Records entry to ElementDispatcher, so adding anything else makes those casts throw.
    /// </summary>
    internal System.Collections.ArrayList Groups = new System.Collections.ArrayList();
    internal System.Collections.ArrayList Records = new System.Collections.ArrayList();
    /// <summary>
    /// Runs once before the type is first used, so RootName is set before ReadXml or WriteXml needs
    /// it.
    /// </summary>
    static EffectCollectionSerializer() {
        RootName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 12);
    }
}
