/*
 * Reads and writes the children of one root element that holds slide-level content. ParseContent
 * steps into the root and picks up up to four optional parts: a header, a footer node, a
 * background container and an extension node. It then scans every child element and, through a
 * cached name-to-index table, builds either a content item (stored in Items) or a frame (stored in
 * Frames), tagging repeated frames through fsc. A final pass marks an item through fsx when its
 * first frame reference points at one of those tagged frames. WriteContent re-emits everything in
 * its own fixed order, and FindFrame looks up a frame by its asbd id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Xml;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal class SlideContentWriter
{
    internal static string RootElementName = TextLineFormatCollection.b("dƷdƷ&dǷQȷɷʷ)˷̷˷̷jzͷַdzط۷dܷ؆ٷ*/ݷʷɷɷJɷݷ˷y~ȷ2۷ɷ 9̷/?ַַ׷ַzط%̓وڷҷׂذȷե" +
        "̳׷dY̷ɷķڷ۷ѷܷmͷz{ڷկ̷̯ͷE̶2ַV", 1);
    /// <summary>
    /// Set only when the matching child is present during parsing; otherwise it stays null and is
    /// not written.
    /// </summary>
    internal SlideContentSerializer HeaderSection;
    /// <summary>
    /// Holds ChartGroup instances; both WriteContent and FirstEntry cast each entry to that type.
    /// </summary>
    internal ArrayList Items = new ArrayList();
    internal ElementNode FooterSection;
    /// <summary>
    /// Holds ChartElementSerializer instances in document order; its Count feeds the more-than-two
    /// test in the linking pass.
    /// </summary>
    internal ArrayList Frames = new ArrayList();
    internal ContainerElement BackgroundSection;
    internal ColorModeSettings ExtensionRoot;

    internal void ParseContent(ElementNode A_0)
    {
        // The same key is used for every name lookup in this method.
        int key = 17;
        A_0 = A_0.dcg(RootElementName, A_0.NamespaceURI);

        if (A_0.dcg(SlideContentSerializer.RootElementName, A_0.NamespaceURI) != null)
        {
            HeaderSection = new SlideContentSerializer();
            HeaderSection.ReadSlideContent(A_0);
        }
        FooterSection = A_0.dcg(TextLineFormatCollection.b("#'#$%+*+.!akflaf", key), A_0.NamespaceURI);
        if (A_0.dcg(ContainerElement.ContainerElementName, A_0.NamespaceURI) != null)
        {
            BackgroundSection = new ContainerElement();
            BackgroundSection.ReadContainer(A_0);
        }
        // Reuses the footer lookup, so after parsing ExtensionRoot and FooterSection refer to the
        // same node.
        ExtensionRoot = (ColorModeSettings)A_0.dcg(TextLineFormatCollection.b("#'#$%+*+.!akflaf", key), A_0.NamespaceURI);
        // Frames is emptied first so that the linking pass and FindFrame see only the frames from
        // this parse.
        Frames.Clear();

        // primarySeen is shared by cases 17 and 19, and secondarySeen by cases 16 and 18. In each
        // pair the first frame keeps fsc false and every later frame of that pair gets fsc true.
        bool primarySeen = false;
        bool secondarySeen = false;
        // Counts only case-17 elements and decides which frame type each one becomes.
        int frameCount = 0;

        IEnumerator children = A_0.GetEnumerator();
        try
        {
            // Children that are not ElementNode, such as text or comments, fall through and are
            // ignored.
            while (children.MoveNext())
            {
                XmlNode node = (XmlNode)children.Current;
                ElementNode element = node as ElementNode;
                if (element != null)
                {
                    ChartGroup item = null;
                    ChartElementSerializer frame = null;

                    string name = element.LocalName;
                    if (name != null)
                    {
                        // The table is built once and kept in a shared static field, so later
                        // parses reuse it without rebuilding.
                        if (LookupTables.StringIndexTable154 == null)
                        {
                            Dictionary<string, int> table = new Dictionary<string, int>(20);
                            table.Add(TextLineFormatCollection.b("", key), 0);
                            table.Add(TextLineFormatCollection.b("", key), 1);
                            table.Add(TextLineFormatCollection.b("", key), 2);
                            table.Add(TextLineFormatCollection.b("", key), 3);
                            table.Add(TextLineFormatCollection.b("", key), 4);
                            table.Add(TextLineFormatCollection.b("", key), 5);
                            table.Add(TextLineFormatCollection.b("", key), 6);
                            table.Add(TextLineFormatCollection.b("", key), 7);
                            table.Add(TextLineFormatCollection.b("", key), 8);
                            table.Add(TextLineFormatCollection.b("", key), 9);
                            table.Add(TextLineFormatCollection.b("", key), 10);
                            table.Add(TextLineFormatCollection.b("", key), 11);
                            table.Add(TextLineFormatCollection.b("", key), 12);
                            table.Add(TextLineFormatCollection.b("", key), 13);
                            table.Add(TextLineFormatCollection.b("", key), 14);
                            table.Add(TextLineFormatCollection.b("", key), 15);
                            table.Add(TextLineFormatCollection.b("", key), 16);
                            table.Add(TextLineFormatCollection.b("", key), 17);
                            table.Add(TextLineFormatCollection.b("", key), 18);
                            table.Add(TextLineFormatCollection.b("", key), 19);
                            LookupTables.StringIndexTable154 = table;
                        }

                        int index;
                        // A name missing from the table leaves both item and frame null, so that
                        // element is neither stored nor written back.
                        if (LookupTables.StringIndexTable154.TryGetValue(name, out index))
                        {
                            switch (index)
                            {
                                case 0:
                                    item = new TableItem();
                                    break;
                                case 1:
                                    item = new ImageItem();
                                    break;
                                case 2:
                                    item = new TextItem();
                                    break;
                                case 3:
                                    item = new HyperlinkItem();
                                    break;
                                case 4:
                                    item = new ChartItem();
                                    break;
                                case 5:
                                    item = new PictureItem();
                                    break;
                                case 6:
                                    item = new BorderItem();
                                    break;
                                case 7:
                                    item = new NoteItem();
                                    break;
                                case 8:
                                    item = new ShadowItem();
                                    break;
                                case 9:
                                    item = new ConnectorItem();
                                    break;
                                case 10:
                                    item = new GroupItem();
                                    break;
                                case 11:
                                    item = new SpacerItem();
                                    break;
                                case 12:
                                    item = new ChartAxisHolder();
                                    break;
                                case 13:
                                    item = new EffectItem();
                                    break;
                                case 14:
                                    item = new ContainerItem();
                                    break;
                                case 15:
                                    item = new ChartScale();
                                    break;
                                case 16:
                                    frame = new FrameFilter();
                                    // For example, if a case-16 child comes first and a case-18
                                    // child comes later, the second one gets fsc true because
                                    // secondarySeen is already set.
                                    if (secondarySeen)
                                        frame.fsc = true;
                                    else
                                        secondarySeen = true;
                                    break;
                                case 17:
                                    // With three case-17 children, the first two become
                                    // FrameElement and the third becomes FrameFilter; fsc is false
                                    // for the first and true for the second and third.
                                    frameCount += 1;
                                    if (frameCount > 2)
                                        frame = new FrameFilter();
                                    else
                                        frame = new FrameElement();
                                    if (primarySeen)
                                        frame.fsc = true;
                                    else
                                        primarySeen = true;
                                    break;
                                case 18:
                                    frame = new DateAxisSerializer();
                                    if (secondarySeen)
                                        frame.fsc = true;
                                    else
                                        secondarySeen = true;
                                    break;
                                case 19:
                                    frame = new FrameItemKind();
                                    if (primarySeen)
                                        frame.fsc = true;
                                    else
                                        primarySeen = true;
                                    break;
                            }
                        }
                    }

                    // At most one of item and frame is set for a recognized name, and each parses
                    // its own element before it is stored.
                    if (item != null)
                    {
                        item.__n5feceb66ffc86f38d952786c(element);
                        Items.Add(item);
                    }
                    else if (frame != null)
                    {
                        frame.ReadXmlContent(element);
                        Frames.Add(frame);
                    }
                }
                continue;
            }
        }
        finally
        {
            // Releases the enumerator when it supports IDisposable, just as a foreach loop would.
            IDisposable disposable = children as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        // Linking pass: for example, an item whose first reference has asbd 5 gets fsx true only
        // if some frame has frm.asbd equal to 5 and fsc true, and Frames holds three or more
        // entries. With two or fewer frames, no item is ever marked.
        foreach (ChartGroup group in Items)
        {
            int frameId = 0;
            // An item with no references is matched against frame id 0.
            if (group.fsv.Count > 0)
            {
                frameId = (group.fsv[0] as FrameRef).asbd;
            }
            foreach (ChartElementSerializer entry in Frames)
            {
                if (entry.frm.asbd == frameId && entry.fsc && Frames.Count > 2)
                {
                    group.fsx = true;
                    break;
                }
            }
        }
    }

    internal void WriteContent(ElementNode A_0)
    {
        // Output order is background, items, frames, header, extension and footer, whatever order
        // the children had when read.
        A_0 = A_0.dch(RootElementName, A_0.NamespaceURI);

        if (BackgroundSection != null)
            BackgroundSection.WriteContainer(A_0);

        // Each item writes itself into the new root, in list order.
        if (Items.Count > 0)
        {
            foreach (ChartGroup current in Items)
            {
                current.__n6b86b273ff34fce19d6b804e(A_0);
            }
        }

        if (Frames.Count > 0)
        {
            foreach (ChartElementSerializer current in Frames)
            {
                current.__n5feceb66ffc86f38d952786c(A_0);
            }
        }

        if (HeaderSection != null)
            HeaderSection.WriteSlideContent(A_0);

        if (ExtensionRoot != null)
            A_0.AppendChild(this.ExtensionRoot);

        if (FooterSection != null)
        {
            A_0.AppendChild(this.FooterSection);
        }
    }

    /// <summary>
    /// Returns the first item, or null when Items is empty.
    /// </summary>
    internal ChartGroup FirstEntry
    {
        get
        {
            ChartGroup result;
            if (Items.Count > 0)
            {
                result = (ChartGroup)Items[0];
            }
            else
            {
                result = null;
            }
            return result;
        }
        // Replaces index 0 when the list has entries and appends otherwise, so the value always
        // ends up first.
        set
        {
            if (Items.Count > 0)
            {
                Items[0] = value;
            }
            else
            {
                Items.Add(value);
            }
        }
    }


    /// <summary>
    /// Searches Frames in order and returns the frm of the first frame whose asbd equals the
    /// argument, or null when none match.
    /// </summary>
    internal FrameRef FindFrame(int A_0)
    {
        foreach (ChartElementSerializer current in this.Frames)
        {
            if (A_0 == current.frm.asbd)
            {
                return current.frm;
            }
        }
        return null;
    }
}
