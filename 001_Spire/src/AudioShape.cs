/*
 * Represents an audio object on a slide and carries it between two storage forms: an XML element
 * tree with relationship ids, and a binary record stream. One constructor reads the XML form and
 * the other reads the record form; both fill the shared state of path kind, file path, embedded
 * data, CD range, loop flag and play mode. After loading, PresentationLoaded rebuilds play mode,
 * visibility, looping and volume from the slide's timing nodes and effect sequences.
 * PptxPrepareForSaving works the other way: it writes the path element and relationships, then
 * appends one media timing node that encodes the same settings so a later load reads them back.
 */
using System;
using System.Collections;
using System.IO;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing.Animation;

/// <summary>
/// Audio shape built on the picture shape base, so it keeps the icon picture and adds audio source,
/// CD range and playback settings.
/// </summary>
internal class AudioShape : PictureShape2, IAudio
{
    internal const string ImageRelationshipUri = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image";
    internal const string AudioRelationshipUri = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/audio";
    internal const string MediaRelationshipUri = "http://schemas.microsoft.com/office/2007/relationships/media";
    private const string MediaExtensionId = "{DAA4B4D4-6D71-4841-9C94-3DE7FCFB9230}";

    /// <summary>
    /// Full path or target of linked audio; fileName below always holds only its last segment,
    /// taken with Path.GetFileName.
    /// </summary>
    internal string filePath;
    internal string fileName;
    internal PathType pathType;
    /// <summary>
    /// Non-null means the shape counts as embedded: IsEmbedded tests it, and FileName then reads as
    /// empty.
    /// </summary>
    private EmbeddedAudioData audioData;
    internal AudioPlayMode playMode;
    internal bool isHidden;
    internal bool isLooping;
    internal AudioVolumeType volume;
    /// <summary>
    /// Indexed by the integer value of AudioVolumeType when saving; 0.2, 0.5 and 0.8 are the same
    /// lower bounds PresentationLoaded uses to map a stored ratio back to a volume.
    /// </summary>
    internal static readonly float[] volumeLevels;
    /// <summary>
    /// Names of the mutually exclusive path elements; their order must match PathType, because a
    /// looked-up index is cast to PathType on load and pathType indexes this array on save.
    /// </summary>
    private static readonly string[] pathElementNames;
    private static readonly NamedIndexList pathElementIndex;
    /// <summary>
    /// Created once in each constructor and never replaced; callers change the CD range through the
    /// object returned by AudioCd.
    /// </summary>
    private readonly AudioCD audioCd;

    /// <summary>
    /// Loads the shape from an XML element: finds which path element is present, reads link or
    /// embed ids or the CD range, then resolves those ids through the part's relationships.
    /// </summary>
    internal AudioShape(ActiveSlide slide, LayoutElement2 element)
        : base(slide, element)
    {
        filePath = "";
        fileName = "";
        pathType = PathType.None;
        audioCd = new AudioCD();

        RegistryPart part = (RegistryPart)element.GetPart();
        XmlNodeBase content = element.GetPrimaryChild();
        EffectAttributeElement properties = content.GetElement();
        ElementNode pathNode = null;
        pathNode = properties.SelectFirstChild(pathElementNames, AnimationEffectCollection.DecodeString("_plti", 13));
        // The position of the found element's name in pathElementNames becomes the path kind, so
        // the name order decides which branch runs.
        pathType = (PathType)pathElementIndex.IndexOf(pathNode.LocalName);
        string linkId = null;
        string embedId = null;
        switch (pathType)
        {
            case PathType.Linked:
                linkId = pathNode.GetAttribute(AnimationEffectCollection.DecodeString("_plti", 13), RegistryPart.RelationshipNamespace);
                // For linked audio an extension child, when present, can supply an embed id and a
                // replacement link id, so a linked shape may also end up with embedded data.
                ElementNode extension = NonVisualProperties.FindChild(AnimationEffectCollection.DecodeString("_plti", 13));
                if (extension != null)
                {
                    extension = extension.GetChild(AnimationEffectCollection.DecodeString("_plti", 13), AnimationEffectCollection.DecodeString("_plti", 13));
                    if (extension != null)
                    {
                        if (extension.HasAttribute(AnimationEffectCollection.DecodeString("_plti", 13), AnimationEffectCollection.DecodeString("_plti", 13)))
                        {
                            embedId = extension.GetAttribute(AnimationEffectCollection.DecodeString("_plti", 13), AnimationEffectCollection.DecodeString("_plti", 13));
                        }
                        if (extension.HasAttribute(AnimationEffectCollection.DecodeString("_plti", 13), AnimationEffectCollection.DecodeString("_plti", 13)))
                        {
                            linkId = extension.GetAttribute(AnimationEffectCollection.DecodeString("_plti", 13), AnimationEffectCollection.DecodeString("_plti", 13));
                        }
                    }
                }
                break;
            case PathType.Embedded:
                embedId = pathNode.GetAttribute(AnimationEffectCollection.DecodeString("_plti", 13), RegistryPart.RelationshipNamespace);
                break;
            // The CD range is read from two child elements, start then end, each holding a track
            // and a time; a missing attribute reads as 0.
            case PathType.Cd:
                ElementNode time = pathNode.GetChild(AnimationEffectCollection.DecodeString("_plti", 13), AnimationEffectCollection.DecodeString("_plti", 13));
                AudioCd.StartTrack = time.GetIntAttribute(AnimationEffectCollection.DecodeString("_plti", 13), "", 0);
                AudioCd.StartTime = time.GetIntAttribute(AnimationEffectCollection.DecodeString("_plti", 13), "", 0);
                time = pathNode.GetChild(AnimationEffectCollection.DecodeString("_plti", 13), AnimationEffectCollection.DecodeString("_plti", 13));
                AudioCd.EndTrack = time.GetIntAttribute(AnimationEffectCollection.DecodeString("_plti", 13), "", 0);
                AudioCd.EndTime = time.GetIntAttribute(AnimationEffectCollection.DecodeString("_plti", 13), "", 0);
                break;
            // Any other path kind, including None, stops loading with an exception.
            default:
                throw new AppException(AnimationEffectCollection.DecodeString("_plti", 13));
        }

        // Only an external relationship sets a file path; an internal link id leaves filePath and
        // fileName empty.
        if (linkId != null && linkId.Length > 0
            && part.GetRelationships().FindById(linkId).GetIsExternal() == TriState.True)
        {
            try
            {
                // An absolute URI target becomes a local path, for example a file URI turns into a
                // plain file system path.
                Uri uri = new Uri(part.GetRelationships().FindById(linkId).GetTarget());
                filePath = uri.LocalPath;
            }
            catch (Exception ex)
            {
                // When the target cannot be parsed as a URI, the exception is logged and the raw
                // target string is used as the path.
                GraphicsUtils.LogException(ex);
                filePath = part.GetRelationships().FindById(linkId).GetTarget();
            }
            fileName = Path.GetFileName(filePath);
        }

        // The embedded part is appended to the document-wide audio collection, and the returned
        // entry is what this shape refers to.
        if (embedId != null && embedId.Length > 0)
        {
            audioData = Presentation.DocumentData.GetAudioCollection().AppendFromPart(part.GetRelationships().FindById(embedId).GetTarget());
        }
    }

    /// <summary>
    /// Loads the shape from binary records: the object id in the shape's record selects a media,
    /// file or CD record, and that record decides the path kind and source.
    /// </summary>
    internal AudioShape(ShapeCollection shapes, SlideTiming record, ActiveSlide.LoadContext context)
        : base(shapes, record, context)
    {
        filePath = "";
        fileName = "";
        pathType = PathType.None;
        audioCd = new AudioCD();

        bool found = false;
        RootRecord soundRecord = null;
        StyledTextContainer linkRecord = null;
        MediaFileRecord fileRecord = null;
        ContentRecord2 cdRecord = null;

        // All lookups need the shape's child record list and its first type-B child; without them
        // found stays false and the constructor throws below.
        if (record != null && record.GetFonts() != null && record.GetFonts().FindFirstOfTypeB() != null)
        {
            ChildListRecord children = record.GetFonts();
            if (children != null)
            {
                TimestampRecord timestamp = children.FindFirstOfTypeB();
                if (timestamp != null)
                {
                    // The flags value of the first type-B child is used as the id of the external
                    // object holding the sound.
                    int objectId = (int)record.GetFonts().FindFirstOfTypeB().Flags();
                    EffectGroup2 objects = context.Reader.DocumentRecord.GetExternalObjects();
                    if (objects != null)
                    {
                        // Lookup order is media record first (embedded sound or link), then file
                        // record, then CD record; the first match wins.
                        RecordBase media = objects.FindMediaRecord(objectId);
                        if (media != null)
                        {
                            soundRecord = media as RootRecord;
                            linkRecord = media as StyledTextContainer;
                            found = soundRecord != null || linkRecord != null;
                        }
                        else
                        {
                            fileRecord = objects.FindFileRecord(objectId) as MediaFileRecord;
                            if (fileRecord != null)
                            {
                                found = true;
                            }
                            else
                            {
                                cdRecord = objects.FindCdRecord(objectId) as ContentRecord2;
                                found = cdRecord != null;
                            }
                        }
                    }
                }

                // Play mode comes from bit value 4 of the extended record's second value: set
                // means Auto, clear or no record means OnClick; PresentationLoaded can still
                // replace it.
                ExtendedRecord info = null;
                if (children.FindFirstOfTypeA() != null)
                {
                    info = children.FindFirstOfTypeA().GetExtendedRecord();
                }
                if (info == null)
                {
                    playMode = AudioPlayMode.OnClick;
                }
                else if ((info.SecondValue() & 4u) == 0u)
                {
                    playMode = AudioPlayMode.OnClick;
                }
                else
                {
                    playMode = AudioPlayMode.Auto;
                }
            }
        }

        // No matching sound, link, file or CD record was found, so the shape cannot be built.
        if (!found)
        {
            throw new ProcessingException(AnimationEffectCollection.DecodeString("_plti", 2));
        }

        StyleRecord2 style = null;
        // Embedded sound: the data is copied from the document's sound collection into the audio
        // collection; if that fails the error is logged, pathType stays None and audioData stays
        // null.
        if (soundRecord != null)
        {
            style = soundRecord.Config();
            fileName = "";
            filePath = "";
            try
            {
                SequenceBlock sounds = context.Reader.DocumentRecord.GetSoundCollection();
                SequenceNode sound = sounds.FindById(soundRecord.Status().GetSoundId());
                audioData = Presentation.DocumentData.GetAudioCollection().Append(sound.GetDataRecord().GetData()) as EmbeddedAudioData;
                pathType = PathType.Embedded;
            }
            catch (Exception ex)
            {
                GraphicsUtils.LogException(ex);
            }
        }
        else if (linkRecord != null)
        {
            style = linkRecord.DefaultStyle();
            // Goes through the FileName setter, which applies here because no data is attached and
            // the path kind is not yet CD, so fileName is derived too.
            FileName = linkRecord.Caption();
            pathType = PathType.Linked;
        }
        else if (cdRecord == null)
        {
            style = fileRecord.GetStyle();
            FileName = fileRecord.GetFileName();
            pathType = PathType.Linked;
        }
        else
        {
            style = cdRecord.Header();
            ElementContent content = cdRecord.Content();
            AudioCd.StartTrack = content.StartTrack();
            AudioCd.StartTime = content.StartTime();
            AudioCd.EndTrack = content.EndTrack();
            AudioCd.EndTime = content.EndTime();
            pathType = PathType.Cd;
        }

        // The loop flag is taken from the style record read in whichever branch ran above.
        isLooping = style.IsHidden();
        // Clicking the shape is set to play its media.
        Click = ClickHyperlink.PlayMediaFile;
        volume = AudioVolumeType.Medium;
    }

    /// <summary>
    /// Recomputes playback settings after the whole presentation has loaded, from timing nodes that
    /// target this shape and from the effects that reference it.
    /// </summary>
    internal override void PresentationLoaded(IDictionary map)
    {
        ActiveSlide slide = Slide;
        AnimationTimingNode[] nodes = AnimationTimingNode.FindByShape(slide.TimingRoot.GetNodes(), this);
        FlagElementSerializer mediaNode = null;
        // Starts as Mixed; it changes only when the effect counts below match a known pattern.
        playMode = AudioPlayMode.Mixed;

        // Each media timing node overwrites the settings, so the last one found decides them.
        for (int index = 0; index < nodes.Length; index++)
        {
            AnimationTimingNode node = nodes[index];
            if (!(node is FlagElementSerializer))
            {
                continue;
            }
            mediaNode = (FlagElementSerializer)node;
            IsHidden = !mediaNode.Visible;
            // An infinite repeat count on the media node means looping, the same value saving
            // writes for a looping shape.
            IsLoop = mediaNode.ScaleFactor == float.PositiveInfinity;
            // A set mute flag wins over the ratio; a ratio under 0.2 matches no branch and leaves
            // volume as it was, for example Medium from the record-based constructor.
            if (mediaNode.Enabled)
            {
                volume = AudioVolumeType.Mute;
            }
            else if (mediaNode.Ratio >= 0.8)
            {
                volume = AudioVolumeType.Loud;
            }
            else if (mediaNode.Ratio >= 0.5)
            {
                volume = AudioVolumeType.Medium;
            }
            else if (mediaNode.Ratio >= 0.2)
            {
                volume = AudioVolumeType.Low;
            }
        }

        ArrayList interactiveEffects = new ArrayList();
        foreach (AnimationEffectCollection sequence in Slide.Timeline.InteractiveSequences)
        {
            ArrayList effects = sequence.GetEffectsByShape(this);
            foreach (AnimationEffect effect in effects)
            {
                interactiveEffects.Add(effect);
            }
        }

        ArrayList mainEffects = Slide.Timeline.MainSequence.GetEffectsByShape(this);
        // Exactly one main-sequence effect and no interactive ones means automatic play; a media
        // node weight of 999, the marker written on save, turns that into Presentation.
        if (mainEffects.Count == 1 && interactiveEffects.Count == 0)
        {
            if (mediaNode == null)
            {
                playMode = AudioPlayMode.Auto;
            }
            else
            {
                playMode = mediaNode.Weight == 999u ? AudioPlayMode.Presentation : AudioPlayMode.Auto;
            }
        }
        // A single interactive effect means click-to-play, overriding the result above; any other
        // combination leaves Mixed.
        if (interactiveEffects.Count == 1)
        {
            playMode = AudioPlayMode.OnClick;
        }
        // Without a media node no volume was stored, so volume is reported as Mixed.
        if (mediaNode == null)
        {
            volume = AudioVolumeType.Mixed;
        }

        base.PresentationLoaded(map);
    }

    /// <summary>
    /// After a record-based load, reapplies the play mode found by the constructor through the
    /// PlayMode setter so the slide's effect sequences are rebuilt to match it.
    /// </summary>
    internal override void Ppt2003AfterLoad(ActiveSlide.LoadContext context, IDictionary map)
    {
        base.Ppt2003AfterLoad(context, map);
        AudioPlayMode mode = playMode;
        playMode = AudioPlayMode.Mixed;
        PlayMode = mode;
    }

    /// <summary>
    /// Finds the first target element under the node and parses its name as the shape id, the same
    /// string saving writes from ShapeId; a non-numeric name makes int.Parse throw.
    /// </summary>
    internal static int GetTargetShapeId(ChartElementSerializer node)
    {
        AnimationTimingNode target = null;
        FindNode(node, typeof(TargetElement), ref target);
        return int.Parse(((TargetElement)target).Options.Name);
    }

    /// <summary>
    /// Follows the chain of first nested time-node elements as deep as it goes and returns the
    /// deepest one's direction, or None when the node has none.
    /// </summary>
    internal static DirectionKind GetDirection(ChartElementSerializer node)
    {
        AnimationTimingNode result = null;
        AnimationTimingNode current = node;
        while (true)
        {
            AnimationTimingNode child = null;
            FindNode(current, typeof(TimeNodeElement), ref child);
            if (child == null)
            {
                break;
            }
            current = child;
            result = current;
        }
        if (result != null)
        {
            return result.Direction;
        }
        return DirectionKind.None;
    }

    /// <summary>
    /// Depth-first search for a child of exactly the given type; subclasses do not match. It
    /// returns false to mean found and stop, true when the subtree holds no match, and leaves found
    /// unchanged then.
    /// </summary>
    internal static bool FindNode(AnimationTimingNode node, Type type, ref AnimationTimingNode found)
    {
        foreach (AnimationTimingNode child in node.GetChildren())
        {
            if (child.GetType() == type)
            {
                found = child;
                return false;
            }
            if (!FindNode(child, type, ref found))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Walks the tree in pre-order and overwrites lastId at each node, so the result is the
    /// StartOffset of the last node visited.
    /// </summary>
    internal static void GetLastNodeId(AnimationTimingNode node, ref uint lastId)
    {
        lastId = (uint)node.StartOffset;
        foreach (AnimationTimingNode child in node.GetChildren())
        {
            GetLastNodeId(child, ref lastId);
        }
    }

    /// <summary>
    /// Runs the walk over every top-level timing node; a slide with no nodes yields 0. Saving uses
    /// the result plus one as the new media node's id.
    /// </summary>
    internal static uint GetLastNodeId(ActiveSlide slide)
    {
        uint lastId = 0u;
        foreach (AnimationTimingNode node in slide.TimingRoot.GetNodes())
        {
            GetLastNodeId(node, ref lastId);
        }
        return lastId;
    }

    /// <summary>
    /// Writes the shape's audio source into its XML element and relationships, then appends a new
    /// media timing node that stores visibility, volume, looping and play mode.
    /// </summary>
    internal override void PptxPrepareForSaving(PropertyBag properties)
    {
        // A shape with no XML element yet, such as one loaded from records or newly created, first
        // gets a fresh element.
        if (ShapeElement == null)
        {
            ShapeElement = DefaultShape.Owner.ShapeElement.CreateElement(AnimationEffectCollection.DecodeString("_plti", 5), AnimationEffectCollection.DecodeString("_plti", 5));
            InitializeElement(AnimationEffectCollection.DecodeString("_plti", 5), AnimationEffectCollection.DecodeString("_plti", 5));
        }

        // The path kind is recomputed for non-CD audio: embedded only when data exists, has one
        // particular content type and no extension child is present; everything else is saved as
        // linked.
        if (pathType != PathType.Cd)
        {
            if (audioData != null
                && audioData.GetContentType() == AnimationEffectCollection.DecodeString("_plti", 5)
                && NonVisualProperties.FindChild(AnimationEffectCollection.DecodeString("_plti", 5)) == null)
            {
                pathType = PathType.Embedded;
            }
            else
            {
                pathType = PathType.Linked;
            }
        }

        // Keeps only the path element that matches pathType among the choices in pathElementNames.
        ElementNode pathNode = ((LayoutElement2)ShapeElement).GetPrimaryChild().GetElement().SetChoiceChild(pathElementNames, pathElementNames[(int)pathType], AnimationEffectCollection.DecodeString("_plti", 5));
        if (pathType == PathType.Cd)
        {
            ElementNode time = pathNode.CreateChild(AnimationEffectCollection.DecodeString("_plti", 5), AnimationEffectCollection.DecodeString("_plti", 5));
            time.SetIntAttribute(AnimationEffectCollection.DecodeString("_plti", 5), "", AudioCd.StartTrack);
            time.SetIntAttribute(AnimationEffectCollection.DecodeString("_plti", 5), "", AudioCd.StartTime);
            time = pathNode.CreateChild(AnimationEffectCollection.DecodeString("_plti", 5), AnimationEffectCollection.DecodeString("_plti", 5));
            time.SetIntAttribute(AnimationEffectCollection.DecodeString("_plti", 5), "", AudioCd.EndTrack);
            time.SetIntAttribute(AnimationEffectCollection.DecodeString("_plti", 5), "", AudioCd.EndTime);
        }
        else if (pathType == PathType.Linked)
        {
            // Linked audio points at an external relationship to the escaped file name, or, when
            // data is attached, at an internal relationship to the audio part.
            AnimationItem relationship;
            if (audioData == null)
            {
                relationship = Parent.SlideDocument.GetRelationships().Add(AnimationEffectCollection.DecodeString("_plti", 5), GraphicsUtils.EscapeUri(FileName), TriState.True);
            }
            else
            {
                relationship = Parent.SlideDocument.GetRelationships().Add(AnimationEffectCollection.DecodeString("_plti", 5), audioData.GetPartName(), TriState.False);
            }
            ElementNode link = ((LayoutElement2)ShapeElement).GetPrimaryChild().GetElement().CreateChild(AnimationEffectCollection.DecodeString("_plti", 5), AnimationEffectCollection.DecodeString("_plti", 5));
            link.SetAttribute(AnimationEffectCollection.DecodeString("_plti", 5), RegistryPart.RelationshipNamespace, relationship.GetId());

            // With data attached, the extension child gets one more internal relationship to the
            // same audio part; without data, any such attribute is removed.
            if (audioData != null)
            {
                ElementNode extension = NonVisualProperties.GetOrCreateChild(AnimationEffectCollection.DecodeString("_plti", 5));
                ElementNode media = extension.CreateChild(AnimationEffectCollection.DecodeString("_plti", 5), AnimationEffectCollection.DecodeString("_plti", 5));
                media.SetStringAttribute(AnimationEffectCollection.DecodeString("_plti", 5), AnimationEffectCollection.DecodeString("_plti", 5), Parent.SlideDocument.GetRelationships().Add(AnimationEffectCollection.DecodeString("_plti", 5), audioData.GetPartName(), TriState.False).GetId());
            }
            else
            {
                ElementNode extension = NonVisualProperties.FindChild(AnimationEffectCollection.DecodeString("_plti", 5));
                if (extension != null)
                {
                    ElementNode media = extension.GetChild(AnimationEffectCollection.DecodeString("_plti", 5), AnimationEffectCollection.DecodeString("_plti", 5));
                    if (media != null)
                    {
                        media.RemoveAttribute(AnimationEffectCollection.DecodeString("_plti", 5), AnimationEffectCollection.DecodeString("_plti", 5));
                    }
                }
            }

            // FileName is empty whenever data is attached, so only linked audio without data gets
            // the external relationship here; otherwise the attribute is removed.
            if (FileName != null && FileName.Length > 0)
            {
                ElementNode extension = NonVisualProperties.FindChild(AnimationEffectCollection.DecodeString("_plti", 5));
                if (extension != null)
                {
                    ElementNode media = extension.GetChild(AnimationEffectCollection.DecodeString("_plti", 5), AnimationEffectCollection.DecodeString("_plti", 5));
                    media.SetStringAttribute(AnimationEffectCollection.DecodeString("_plti", 5), AnimationEffectCollection.DecodeString("_plti", 5), Parent.SlideDocument.GetRelationships().Add(AnimationEffectCollection.DecodeString("_plti", 5), GraphicsUtils.EscapeUri(FileName), TriState.True).GetId());
                }
            }
            else
            {
                ElementNode extension = NonVisualProperties.FindChild(AnimationEffectCollection.DecodeString("_plti", 5));
                if (extension != null)
                {
                    ElementNode media = extension.GetChild(AnimationEffectCollection.DecodeString("_plti", 5), AnimationEffectCollection.DecodeString("_plti", 5));
                    if (media != null)
                    {
                        media.RemoveAttribute(AnimationEffectCollection.DecodeString("_plti", 5), AnimationEffectCollection.DecodeString("_plti", 5));
                    }
                }
            }
        }
        else
        {
            AnimationItem relationship = SlideContainer.SlideDocument.Relationships.Add(AnimationEffectCollection.DecodeString("_plti", 5), audioData.GetPartName());
            ElementNode embed = ((LayoutElement2)ShapeElement).GetPrimaryChild().GetElement().GetChild(AnimationEffectCollection.DecodeString("_plti", 5), AnimationEffectCollection.DecodeString("_plti", 5));
            embed.SetAttribute(AnimationEffectCollection.DecodeString("_plti", 5), RegistryPart.RelationshipNamespace, relationship.GetId());
        }

        ActiveSlide slide = Slide;
        // The new media node takes the id one past the last one found in the timing tree.
        uint lastId = GetLastNodeId(slide);
        FlagElementSerializer mediaNode = new FlagElementSerializer();
        if (playMode == AudioPlayMode.Presentation)
        {
            // Weight 999 is the marker PresentationLoaded reads back as Presentation play mode.
            mediaNode.Weight = 999u;
        }
        // The media node is added under the first top-level timing node, so that node must exist
        // before saving.
        slide.TimingRoot.GetNodes().GetNode(0).GetChildren().Add(mediaNode);
        mediaNode.StartOffset = lastId = lastId + 1u;
        mediaNode.FadeStart = 1f;
        mediaNode.FadeEnd = 0f;
        mediaNode.FadeOffset = 0f;
        mediaNode.RewindEnabled = false;
        mediaNode.TriggerType = TriggerKind.None;
        mediaNode.Delay = float.NaN;
        mediaNode.MotionKind = MotionType.Hold;
        // Visible is the inverse of IsHidden, mirroring how PresentationLoaded reads it back.
        mediaNode.Visible = !IsHidden;
        if (Volume == AudioVolumeType.Mute)
        {
            mediaNode.Enabled = true;
        }
        // Mixed has no stored level, so the ratio is written only for the other volumes, e.g.
        // Medium stores the level at index (int)Medium.
        if (Volume != AudioVolumeType.Mixed)
        {
            mediaNode.Ratio = volumeLevels[(int)Volume];
        }
        // Looping is stored as an infinite repeat count and a single play as 1, the values
        // PresentationLoaded tests.
        mediaNode.ScaleFactor = IsLoop ? float.PositiveInfinity : 1f;
        mediaNode.IsHidden = TriState.False;
        mediaNode.Attributes.Mode = TargetKind.Shape;
        EffectOptions target = mediaNode.Attributes;
        uint shapeId = ShapeId;
        // The target is this shape's id as decimal text, the form GetTargetShapeId parses.
        target.Name = shapeId.ToString();

        mediaNode.FirstFilterSet.Add(new SpreadsheetAttributes());
        mediaNode.FirstFilterSet[0].Rotation = float.PositiveInfinity;
        mediaNode.FirstFilterSet[0].Links.Mode = TargetKind.None;

        // Non-CD audio gets an OnNext entry first, so CD audio ends with two entries (OnPrevious,
        // OnStopAudio) and other audio with three.
        int index = 0;
        if (pathType != PathType.Cd)
        {
            mediaNode.SecondFilterSet.Add(new SpreadsheetAttributes());
            mediaNode.SecondFilterSet[index].Rotation = 0f;
            mediaNode.SecondFilterSet[index].Links.Mode = TargetKind.Slide;
            mediaNode.SecondFilterSet[index].Mode = EffectKind4.OnNext;
            index++;
        }
        mediaNode.SecondFilterSet.Add(new SpreadsheetAttributes());
        mediaNode.SecondFilterSet[index].Rotation = 0f;
        mediaNode.SecondFilterSet[index].Links.Mode = TargetKind.Slide;
        mediaNode.SecondFilterSet[index].Mode = EffectKind4.OnPrevious;
        index++;
        mediaNode.SecondFilterSet.Add(new SpreadsheetAttributes());
        mediaNode.SecondFilterSet[index].Rotation = 0f;
        mediaNode.SecondFilterSet[index].Links.Mode = TargetKind.Slide;
        mediaNode.SecondFilterSet[index].Mode = EffectKind4.OnStopAudio;

        // The base class saves its own parts only after the audio element and timing node are in
        // place.
        base.PptxPrepareForSaving(properties);
    }

    public AudioVolumeType Volume
    {
        get
        {
            return volume;
        }
        set
        {
            volume = value;
        }
    }

    /// <summary>
    /// Setting the mode rebuilds this shape's effects: every interactive and main-sequence effect
    /// for the shape is removed, then one play effect is inserted for Auto, OnClick or
    /// Presentation.
    /// </summary>
    public AudioPlayMode PlayMode
    {
        get
        {
            return playMode;
        }
        set
        {
            playMode = value;
            switch (playMode)
            {
                case AudioPlayMode.Auto:
                    {
                        foreach (AnimationEffectCollection sequence in Slide.Timeline.InteractiveSequences)
                        {
                            sequence.RemoveByShape(this);
                        }
                        Slide.Timeline.MainSequence.RemoveByShape(this);
                        // Auto and Presentation insert the same after-previous effect in the main
                        // sequence; only the weight 999 written on save tells them apart.
                        Slide.Timeline.MainSequence.InsertEffect(this, AnimationEffectType.MediaPlay, AnimationEffectSubtype.None, AnimationTriggerType.AfterPrevious);
                        break;
                    }
                case AudioPlayMode.OnClick:
                    {
                        foreach (AnimationEffectCollection sequence in Slide.Timeline.InteractiveSequences)
                        {
                            sequence.RemoveByShape(this);
                        }
                        Slide.Timeline.MainSequence.RemoveByShape(this);
                        // Click-to-play gets its own interactive sequence tied to this shape, with
                        // the play effect triggered by a click.
                        AnimationEffectCollection interactive = Slide.Timeline.InteractiveSequences.Add(this);
                        interactive.InsertEffect(this, AnimationEffectType.MediaPlay, AnimationEffectSubtype.None, AnimationTriggerType.OnPageClick);
                        break;
                    }
                case AudioPlayMode.Presentation:
                    {
                        foreach (AnimationEffectCollection sequence in Slide.Timeline.InteractiveSequences)
                        {
                            sequence.RemoveByShape(this);
                        }
                        Slide.Timeline.MainSequence.RemoveByShape(this);
                        Slide.Timeline.MainSequence.InsertEffect(this, AnimationEffectType.MediaPlay, AnimationEffectSubtype.None, AnimationTriggerType.AfterPrevious);
                        break;
                    }
            }
        }
    }

    internal bool IsHidden
    {
        get
        {
            return isHidden;
        }
        set
        {
            isHidden = value;
        }
    }

    public bool IsLoop
    {
        get
        {
            return isLooping;
        }
        set
        {
            isLooping = value;
        }
    }

    /// <summary>
    /// Embedded means data is attached, whatever pathType says.
    /// </summary>
    public bool IsEmbedded
    {
        get
        {
            return audioData != null;
        }
    }

    /// <summary>
    /// Reads as empty for embedded or CD audio; the setter is ignored in those cases and otherwise
    /// updates both the path and the bare file name.
    /// </summary>
    public string FileName
    {
        get
        {
            if (IsEmbedded)
            {
                return "";
            }
            if (pathType == PathType.Cd)
            {
                return "";
            }
            return filePath;
        }
        set
        {
            if (IsEmbedded || pathType == PathType.Cd)
            {
                return;
            }
            filePath = value;
            fileName = Path.GetFileName(filePath);
        }
    }

    public IAudioData Data
    {
        get
        {
            return audioData;
        }
        set
        {
            // Data must belong to this shape's own document; null detaches the data, so the shape
            // then counts as not embedded.
            if (value != null && Presentation.DocumentData != (value as EmbeddedAudioData).Owner)
            {
                throw new DocumentEditException(AnimationEffectCollection.DecodeString("_plti", 16));
            }
            audioData = value as EmbeddedAudioData;
        }
    }

    public AudioCD AudioCd
    {
        get
        {
            return audioCd;
        }
    }

    /// <summary>
    /// Shows the document's shared audio icon image as the shape's picture.
    /// </summary>
    internal void SetAudioIcon()
    {
        PictureFill.Picture.EmbedImage = Presentation.DocumentData.GetImageCollection().AudioEmbedImage;
    }

    /// <summary>
    /// Appends the stream to the document's audio collection and attaches the result; pathType is
    /// left alone and decided again on save.
    /// </summary>
    internal bool SetEmbeddedAudio(Stream stream)
    {
        audioData = Presentation.DocumentData.GetAudioCollection().Append(stream) as EmbeddedAudioData;
        return true;
    }

    /// <summary>
    /// Sets the stored volume levels and the path element names; pathElementIndex is built from the
    /// same array so lookup order matches save order.
    /// </summary>
    static AudioShape()
    {
        volumeLevels = new float[] { 0f, 0.2f, 0.5f, 0.8f };
        pathElementNames = new string[]
        {
            AnimationEffectCollection.DecodeString("_plti", 1),
            AnimationEffectCollection.DecodeString("_plti", 1),
            AnimationEffectCollection.DecodeString("_plti", 1)
        };
        pathElementIndex = new NamedIndexList(pathElementNames);
    }
}
