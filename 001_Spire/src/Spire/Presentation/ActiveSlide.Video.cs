/*
 * Represents a slide shape that plays a video. It is loaded either from an Open XML slide part or
 * from legacy binary shape records, and is written back as Open XML. The XML constructor resolves
 * a link path or embedded video data from relationship ids. The binary constructor finds the
 * matching video record by object id. After loading, PresentationLoaded or Ppt2003AfterLoad
 * reconcile the play mode and volume with the slide timeline. The IVideo PlayMode setter rebuilds
 * the shape's play and pause effects in that timeline. PptxPrepareForSaving writes the
 * relationships and a media time node, then calls the base.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Drawing;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;
using Spire.Presentation.Drawing.Animation;
using Spire.Presentation.Drawing.TimeLine;

namespace Spire.Presentation
{
    internal class ActiveSlideVideo : SlidePicture, IVideo
    {
        internal const string VIDEO_TYPE = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/video";
        internal const string MEDIA_TYPE = "http://schemas.microsoft.com/office/2007/relationships/media";
        internal const string IMAGE_TYPE = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image";
        private const string P14_MEDIA_EXTENSION_URI = "{DAA4B4D4-6D71-4841-9C94-3DE7FCFB9230}";
        /// <summary>
        /// Local path of the linked video; it stays empty until a link relationship is resolved,
        /// and setting LinkPathLong to null makes it null.
        /// </summary>
        internal string linkPath = "";

        internal string fileName = "";   // 视频文件名（不含路径），从 linkPath 求得
        /// <summary>
        /// On save, a non-null value makes its part name the target of both the video and media
        /// relationships, and the link path is not used.
        /// </summary>
        internal VideoData embeddedVideoData = null;     // 内嵌到文档中的视频，优先级大于 linkPath

        /// <summary>
        /// Set from animation flags by the binary constructor, forced to Mixed and then refined by
        /// PresentationLoaded, and read on save to pick the start conditions.
        /// </summary>
        internal VideoPlayMode playMode;
        internal bool fullScreenMode = false;
        internal bool hideAtShowing = false;  // 显示时隐藏
        internal AudioVolumeType volume;
        internal bool rewindVideo = false;
        internal bool playLoopMode = false;
        /// <summary>
        /// Indexed by the integer value of the volume on save to give the time node volume; the
        /// entries are the same cut points PresentationLoaded uses when reading a volume back.
        /// </summary>
        internal float[] volumeNumTable = { 0.0f, 0.2f, 0.5f, 0.8f };

        internal ActiveSlideVideo(ActiveSlide pptSlide, ICXmlPart docArchive)
            : base(pptSlide, docArchive)
        {
            ICPackagePart slidePackagePart = docArchive.GetPackagePart();
            ICXmlDocument slideDocument = docArchive.GetXmlDocument();
            FPelement rootElement = slideDocument.GetRootElement();
            // The link id on a:videoFile is only the default; a link attribute on the p14:media
            // extension read below replaces it.
            XBElement videoFileElement = rootElement.SelectElement("a:videoFile", "http://schemas.openxmlformats.org/drawingml/2006/main");
            string linkId = videoFileElement.GetAttribute("link", XmlNamespaces.Relationships);
            string embedId = null;

            XBElement r = nvPrElement.GetChild("p:extLst");
            if (r != null)
            {
                r = r.GetChild("p14:media", "http://schemas.microsoft.com/office/powerpoint/2010/main");
                if (r != null)
                {
                    if (r.HasAttribute("embed", "http://schemas.openxmlformats.org/officeDocument/2006/relationships"))
                        embedId = r.GetAttribute("embed", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
                    if (r.HasAttribute("link", "http://schemas.openxmlformats.org/officeDocument/2006/relationships"))
                        linkId = r.GetAttribute("link", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
                }
            }

            // A missing or empty link id leaves linkPath and fileName as empty strings.
            if (linkId != null && linkId.Length > 0)
            {
                try   // Uri 构造可能抛出异常
                {
                    Uri linkUri = new Uri(slidePackagePart.GetRelationships().GetById(linkId).GetTarget());
                    linkPath = linkUri.LocalPath;
                }
                catch (Exception e)
                {
                    CommonUtility.HandleException(e);
                    linkPath = slidePackagePart.GetRelationships().GetById(linkId).GetTarget();
                }
                fileName = Path.GetFileName(linkPath);
            }

            // The embed relationship target is used as a part name to look up the video already
            // loaded into the presentation's video store.
            if (embedId != null && embedId.Length > 0)
                embeddedVideoData = ((_Presentation)Presentation).innerDocument.GetVideoResourceStore().GetByPartName(slidePackagePart.GetRelationships().GetById(embedId).GetTarget());
        }

        internal ActiveSlideVideo(ShapeCollection shapes, ShapeRecordContainer shapeContainer, ActiveSlide.PPT2003PostLoadInformation ppt03PostLoadInfo)
            : base(shapes, shapeContainer, ppt03PostLoadInfo)
        {
            bool found = false;
            ExVideoContainer exVideo = null;

            // The object reference atom in the client data carries the id used to find the
            // matching video record in the document's external object list.
            if (shapeContainer != null && shapeContainer.GetClientData() != null && shapeContainer.GetClientData().GetExObjRefAtom() != null)
            {
                ClientDataContainer clientData = shapeContainer.GetClientData();
                if (clientData != null)
                {
                    ExObjRefAtom exObjRef = clientData.GetExObjRefAtom();
                    if (exObjRef != null)
                    {
                        int exObjId = (int)shapeContainer.GetClientData().GetExObjRefAtom().GetExObjId();
                        ExObjListContainer exObjList = ppt03PostLoadInfo.documentContainer.exObjList.GetListContainer();
                        if (exObjList != null)
                        {
                            exVideo = exObjList.FindExVideo(exObjId);
                            if (exVideo != null)
                                found = true;
                        }
                    }

                    AnimationInfoAtom animationInfo = null;
                    if (clientData.GetAnimationInfo() != null)
                        animationInfo = clientData.GetAnimationInfo().GetAnimationInfoAtom();
                    // No animation info, or flag bit value 4 clear, gives OnClick; with that bit
                    // set the video starts automatically.
                    if (animationInfo == null)
                        playMode = VideoPlayMode.OnClick;
                    else if ((animationInfo.GetFlags() & 4u) == 0u)
                        playMode = VideoPlayMode.OnClick;
                    else
                        playMode = VideoPlayMode.Auto;
                }
            }

            // Without a matching video record the shape cannot be read as a video, so loading
            // fails; this also guarantees exVideo is non-null below.
            if (!found)
                throw new InvalidDocumentException("");

            ExMediaAtom exMedia = exVideo.GetExMediaAtom();
            SetLinkPath(exVideo.GetLinkAtom().GetText());
            playLoopMode = exMedia.IsLoop();
            // Binary videos default to playing the media file on click at medium volume.
            Click = ClickHyperlink.PlayMediaFile;
            volume = AudioVolumeType.Medium;
        }

        internal override void PresentationLoaded(IDictionary relIdConvertTable)
        {
            ActiveSlide slide = Slide;
            MediaTimeNode mediaNode = null;
            TimeNode[] pptx07playNodeTable;

            // Gathers the top-level time nodes of this slide's timeline that belong to this shape.
            pptx07playNodeTable = TimeNode.GetMediaEffectTimeNodeCollection(slide.timeNodeList.GetTopLevelAllTimeNodeList(), this);
            playMode = VideoPlayMode.Mixed;   // 初始状态设为混合模式，今后会根据解析后的文档状态设置具体需求的播放方式

            // Every node, media or not, runs the sequence check below, so the mode left after the
            // last node wins.
            for (int playNodeListIndex = 0; playNodeListIndex < pptx07playNodeTable.Length; playNodeListIndex++)
            {
                TimeNode playNode = pptx07playNodeTable[playNodeListIndex];

                if (playNode is MediaTimeNode)
                {
                    mediaNode = (MediaTimeNode)playNode;
                    SetHideWhenStopped(!mediaNode.ShowWhenStopped);
                    SetLoopUntilStopped(mediaNode.RepeatCount == float.PositiveInfinity);
                    SetMediaInfo(mediaNode.MediaInfo);
                    SetRewindMedia(mediaNode.Fill == TimeNodeFill.Remove);

                    // Volume maps by thresholds: for example, 0.6 gives Medium. A value below 0.2
                    // that is not muted leaves the previous volume in place.
                    if (mediaNode.IsMute)
                        volume = AudioVolumeType.Mute;
                    else if (mediaNode.Volume >= 0.8)
                        volume = AudioVolumeType.Loud;
                    else if (mediaNode.Volume >= 0.5)
                        volume = AudioVolumeType.Medium;
                    else if (mediaNode.Volume >= 0.2)
                        volume = AudioVolumeType.Low;
                }

                // Counts this shape's media effects over all interactive sequences; the list is
                // rebuilt on each pass of the outer loop.
                ArrayList timeNodeList = new ArrayList();
                foreach (AnimationEffectCollection tlc in Slide.Timeline.InteractiveSequences)
                {
                    foreach (AnimationEffect ae in tlc.GetMediaEffects(this))
                        timeNodeList.Add(ae);
                }

                ArrayList mainEffects = Slide.Timeline.MainSequence.GetMediaEffects(this);
                // One play effect in the main sequence plus one interactive effect is the pattern
                // the Auto and Presentation setters create. SlideCount 999 selects Presentation,
                // matching what saving writes for that mode. A lone interactive effect matches the
                // OnClick pattern, and any other shape leaves Mixed.
                if (mainEffects.Count == 1 && timeNodeList.Count == 1)
                {
                    if (mediaNode == null)
                        playMode = VideoPlayMode.Auto;
                    else
                        playMode = (mediaNode.SlideCount == 999u) ? VideoPlayMode.Presentation : VideoPlayMode.Auto;
                }
                else if (timeNodeList.Count == 1)
                {
                    playMode = VideoPlayMode.OnClick;
                }

                // mediaNode persists across passes, so Mixed is set only while no media node has
                // been seen yet.
                if (mediaNode == null)
                    volume = AudioVolumeType.Mixed;
            }
        }

        internal override void Ppt2003AfterLoad(ActiveSlide.PPT2003PostLoadInformation ppt03PostLoadInfo, IDictionary relIdConvertTable)
        {
            base.Ppt2003AfterLoad(ppt03PostLoadInfo, relIdConvertTable);

            // Routing the mode read by the binary constructor through the IVideo setter rebuilds
            // the slide's play and pause effects for this shape.
            VideoPlayMode vpm = playMode;
            playMode = VideoPlayMode.Mixed;
            IVideo myIVideo = (IVideo)this;

            myIVideo.PlayMode = vpm;
        }

        internal override void PptxPrepareForSaving(ICArchive targetArchive)
        {
            // A shape created in memory has no XML part yet, so one is created and registered
            // before its document is edited.
            if (xmlPart == null)
            {
                xmlPart = hostContext.Package.Archive.CreateXmlPart("", "");
                RegisterXmlPart("", "");
            }
            ((ICXmlPart)xmlPart).GetXmlDocument().GetRootElement().DeclareNamespace("p14", "http://schemas.microsoft.com/office/powerpoint/2010/main");

            // Reuses the target mode of an existing video relationship with the same link target.
            // When none matches, the mode defaults to True.
            TriState targetMode = TriState.True;
            foreach (DictionaryEntry de in Parent.SlideDocument.GetRelationships().relationshipTable)
            {
                PackageRelationship eachRel = (PackageRelationship)de.Value;
                if (eachRel.GetTarget() == CommonUtility.ToUriString(GetLinkPath()) && eachRel.GetRelationshipType() == VIDEO_TYPE)
                {
                    targetMode = eachRel.GetTargetMode();
                    break;
                }
            }

            PackageRelationship videoRel = null;
            ICXmlDocument partDocument = ((ICXmlPart)xmlPart).GetXmlDocument();
            FPelement partRoot = partDocument.GetRootElement();
            XBElement videoFileElement = partRoot.SelectElement("a:videoFile", "http://schemas.openxmlformats.org/drawingml/2006/main");
            // Embedded video gets an internal video relationship plus a media relationship, and
            // the media relationship id goes on p14:media as embed.
            if (embeddedVideoData != null)
            {
                videoRel = Parent.SlideDocument.GetRelationships().Add(VIDEO_TYPE, embeddedVideoData.partName, TriState.False);
                XBElement extLstElement = nvPrElement.GetOrAddChild("p:extLst");
                XBElement p14media = extLstElement.GetOrAddChild("p14:media", "http://schemas.microsoft.com/office/powerpoint/2010/main");
                p14media.SetQualifiedAttribute("embed", "http://schemas.openxmlformats.org/officeDocument/2006/relationships", Parent.SlideDocument.GetRelationships().Add(MEDIA_TYPE, embeddedVideoData.partName, TriState.False).GetId());
            }
            else
            {
                videoRel = Parent.SlideDocument.GetRelationships().Add(VIDEO_TYPE, CommonUtility.ToUriString(GetLinkPath()), targetMode);
                XBElement extLstElement = nvPrElement.GetChild("p:extLst");
                if (extLstElement != null)
                {
                    XBElement p14media = extLstElement.GetChild("p14:media", "http://schemas.microsoft.com/office/powerpoint/2010/main");
                    // With no link path, a leftover link attribute on p14:media is removed so it
                    // does not point at a stale relationship.
                    if (p14media != null && (linkPath == null || linkPath.Length <= 0))
                        p14media.RemoveAttribute("link", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
                }
            }

            // The new relationship id replaces the link on a:videoFile, and the shape name becomes
            // the file name.
            videoRel.SetReferenced(true);
            videoFileElement.SetAttribute("link", XmlNamespaces.Relationships, videoRel.GetId());
            NonVisualPropElement.GetDrawingProperties().Name = fileName;

            // 写其动画效果对应的数据
            ActiveSlide s = Slide;
            // The new node id is one past the slide's highest id, so it cannot clash with existing
            // time nodes.
            uint cTnId = TimeNodeIdHelper.GetMaxTimeNodeId(s);
            MediaTimeNode playNode = new MediaTimeNode();
            if (playMode == VideoPlayMode.Presentation)
                playNode.SlideCount = 999u;

            // Appended under the first top-level time node, so the slide timeline must already
            // hold at least one.
            s.timeNodeList.GetTopLevelAllTimeNodeList()[0].ChildNodes.Add(playNode);
            playNode.TimeNodeId = ++cTnId;
            playNode.Speed = 1f;
            playNode.Acceleration = 0f;
            playNode.Deceleration = 0f;
            playNode.AutoReverse = false;
            playNode.Restart = TimeNodeRestart.Never;
            // A NaN duration and an end condition with infinite delay leave the play node without
            // a fixed end time.
            playNode.Duration = float.NaN;
            playNode.Fill = rewindVideo ? TimeNodeFill.Remove : TimeNodeFill.Hold;
            playNode.MediaInfo = GetMediaInfo();
            if (GetVolume() == AudioVolumeType.Mute)
                playNode.IsMute = false;
            // Mixed has no single value to write, so the node's volume is left unset.
            if (GetVolume() != AudioVolumeType.Mixed)
                playNode.Volume = volumeNumTable[(int)GetVolume()];
            playNode.FullScreen = TriState.False;
            playNode.Target.TargetType = TriggerTargetType.Shape;
            playNode.Target.ShapeId = ShapeId.ToString();
            playNode.ShowWhenStopped = !GetHideWhenStopped();
            playNode.RepeatCount = GetLoopUntilStopped() ? float.PositiveInfinity : 1f;
            playNode.EndConditions.Add(new TimeCondition());
            playNode.EndConditions.GetItem(0).Delay = float.PositiveInfinity;
            playNode.EndConditions.GetItem(0).Target.TargetType = TriggerTargetType.None;

            // Presentation mode starts only on begin, while other modes get two start conditions,
            // on next and on begin.
            if (playMode == VideoPlayMode.Presentation)
            {
                playNode.StartConditions.Add(new TimeCondition());
                playNode.StartConditions.GetItem(0).Delay = 0f;
                playNode.StartConditions.GetItem(0).Target.TargetType = TriggerTargetType.TimeNode;
                playNode.StartConditions.GetItem(0).Event = TriggerEvent.OnBegin;
            }
            else
            {
                playNode.StartConditions.Add(new TimeCondition());
                playNode.StartConditions.GetItem(0).Delay = 0f;
                playNode.StartConditions.GetItem(0).Target.TargetType = TriggerTargetType.TimeNode;
                playNode.StartConditions.GetItem(0).Event = TriggerEvent.OnNext;

                playNode.StartConditions.Add(new TimeCondition());
                playNode.StartConditions.GetItem(1).Delay = 0f;
                playNode.StartConditions.GetItem(1).Target.TargetType = TriggerTargetType.TimeNode;
                playNode.StartConditions.GetItem(1).Event = TriggerEvent.OnBegin;
            }

            // The base call runs last, after the relationships and time node above are in place.
            base.PptxPrepareForSaving(targetArchive);
        }

        /// <summary>
        /// Uses a video-play picture embedded in the assembly as the shape's image, appending it to
        /// the presentation's picture store. It throws AppException when the resource cannot be
        /// found.
        /// </summary>
        internal void SetDefaultEmbeddedImage()
        {
            Stream imageStream;

            imageStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Spire.Presentation.z.VideoPlay.png");
            if (imageStream == null)
                throw new AppException("");
            PictureFill.Picture.EmbedImage = ((_Presentation)Presentation).innerDocument.GetPictureResourceStoreSingleInstance().Append(Image.FromStream(imageStream));
        }

        #region IVideo members

        IImageData IVideo.EmbedImage
        {
            get { return PictureFill.Picture.EmbedImage; }
            set { PictureFill.Picture.EmbedImage = value; }
        }

        bool IVideo.RewindVideo
        {
            get { return rewindVideo; }
            set { rewindVideo = value; }
        }

        bool IVideo.PlayLoopMode
        {
            get { return playLoopMode; }
            set { playLoopMode = value; }
        }

        bool IVideo.HideAtShowing
        {
            get { return hideAtShowing; }
            set { hideAtShowing = value; }
        }

        AudioVolumeType IVideo.Volume
        {
            get { return volume; }
            set { volume = value; }
        }

        /// <summary>
        /// Setting the mode also edits the slide timeline. Mixed leaves the effects as they are.
        /// Auto and Presentation first remove this shape's effects from every sequence, then add a
        /// play effect after the previous one in the main sequence and a pause-on-click effect in a
        /// new interactive sequence. OnClick removes the effects and adds only the pause sequence.
        /// </summary>
        VideoPlayMode IVideo.PlayMode
        {
            get { return playMode; }
            set
            {
                playMode = value;
                VideoPlayMode vpm = playMode;
                switch (vpm)
                {
                    case VideoPlayMode.Mixed:
                        break;
                    case VideoPlayMode.Auto:
                    case VideoPlayMode.Presentation:
                        {
                            foreach (AnimationEffectCollection tlc in Slide.Timeline.InteractiveSequences)
                                tlc.UnLoadMediaShapes(this);
                            Slide.Timeline.MainSequence.UnLoadMediaShapes(this);
                            Slide.Timeline.MainSequence.AddMediaEffect(this, AnimationEffectType.MediaPlay, AnimationEffectSubtype.None, AnimationTriggerType.AfterPrevious);
                            AnimationEffectCollection pauseSequence = Slide.Timeline.InteractiveSequences.Add(this);
                            pauseSequence.AddMediaEffect(this, AnimationEffectType.MediaPause, AnimationEffectSubtype.None, AnimationTriggerType.OnPageClick);
                        }
                        break;
                    case VideoPlayMode.OnClick:
                        {
                            foreach (AnimationEffectCollection tlc in Slide.Timeline.InteractiveSequences)
                                tlc.UnLoadMediaShapes(this);
                            Slide.Timeline.MainSequence.UnLoadMediaShapes(this);
                            AnimationEffectCollection pauseSequence = Slide.Timeline.InteractiveSequences.Add(this);
                            pauseSequence.AddMediaEffect(this, AnimationEffectType.MediaPause, AnimationEffectSubtype.None, AnimationTriggerType.OnPageClick);
                        }
                        break;
                }
            }
        }

        bool IVideo.FullScreenMode
        {
            get { return fullScreenMode; }
            set { fullScreenMode = value; }
        }

        string IVideo.LinkPathLong
        {
            get { return linkPath; }
            set
            {
                // Forward slashes are stored as backslashes before the file name is taken, so
                // a/b/clip.mp4 gives the path a\b\clip.mp4 and the file name clip.mp4.
                if (value != null)
                {
                    linkPath = value.Replace("/", "\\");
                    fileName = Path.GetFileName(linkPath);
                }
                else
                    this.linkPath = this.fileName = null;
            }
        }

        VideoData IVideo.EmbeddedVideoData
        {
            get { return embeddedVideoData; }
            set
            {
                // Video data must belong to this presentation's inner document or a
                // DocumentEditException is thrown; null is accepted and clears the embedded video.
                if (value != null && ((_Presentation)Presentation).innerDocument != value.ownerDocument)
                    throw new DocumentEditException("");
                embeddedVideoData = value;
            }
        }
        #endregion
    }
}
