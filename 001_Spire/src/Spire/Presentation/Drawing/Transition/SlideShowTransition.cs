/*
 * Reads and writes the transition settings of one slide: the effect object, speed, duration,
 * advance-after time, click-advance flag and an optional sound. LoadFromXml finds the transition
 * element either directly under the given element or inside the node held as alternateContent (its
 * choice branch first, then its fallback), and picks a Transition subclass from each child's local
 * name. SaveTransition writes the settings back, choosing the direct or the wrapped form, and
 * SaveTimingAndSound adds the timing attributes and the sound action to each transition node it is
 * given. The Type setter replaces the effect object and drops any loaded extension list, and
 * Option reads or sets the one direction-like setting of whichever subclass is current. Assigning
 * WavData makes the next save add a new sound part and relationship instead of reusing the ones
 * that were loaded.
 */
using System;
using System.Collections.Generic;
using Spire.Presentation.Packaging;
using Spire.Presentation.Formatting;
using Spire.Presentation.Collections;

namespace Spire.Presentation.Drawing.Transition
{
    public class SlideShowTransition
    {
        private const string TransitionElementName = "transition";
        internal const string AudioRelationshipNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/audio";
        /// <summary>
        /// Set when an Ext child is read. While it is non-null, LoadFromXml skips the effect's own
        /// Load and SaveTransition writes this list through bene instead of calling Save on the
        /// effect. The Type setter sets it back to null.
        /// </summary>
        internal ExtensionList extensions;
        /// <summary>
        /// Changes only when the speed attribute is one of the three recognised strings; any other
        /// string keeps the previous value.
        /// </summary>
        internal TransitionSpeed transitionSpeed;
        /// <summary>
        /// Only the choice branch of LoadFromXml sets this. A nonzero value forces SaveTransition
        /// into the wrapped form and is written on the transition node there.
        /// </summary>
        internal uint durationValue;
        /// <summary>
        /// Exchanged with the XML as an int in both directions: it is cast to uint on load and back
        /// to int on save.
        /// </summary>
        internal uint advanceAfterMs;
        /// <summary>
        /// Holds this object's own copy of the sound bytes, filled either from the package part on
        /// load or by the WavData setter. While it is null, a StartSound mode writes no sound
        /// action.
        /// </summary>
        internal byte[] wavBytes;
        /// <summary>
        /// The owning slide. Sound loading and saving reach the slide document and the presentation
        /// package through it, so it must be set before any sound is read or written.
        /// </summary>
        internal ActiveSlide activeSlide = null;
        /// <summary>
        /// The Name attribute of the loaded sound node. It is written back unchanged as long as the
        /// wav data has not been replaced.
        /// </summary>
        internal string soundRelationshipValue;
        private bool builtInSound;
        private bool loopSound;
        /// <summary>
        /// Only the WavData setter sets this to true. SaveTimingAndSound uses it to choose between
        /// reusing soundRelationshipId and creating a new part and relationship.
        /// </summary>
        private bool wavDataChanged = false;
        /// <summary>
        /// Starts as a plain Transition of type None, which SaveTransition does not ask to save
        /// itself. Loading and the Type setter replace it with a subclass.
        /// </summary>
        internal Transition currentTransition = new Transition(TransitionType.None);
        /// <summary>
        /// Defaults to true, which is also the default used when the attribute is absent on load
        /// and the default passed when saving.
        /// </summary>
        internal bool clickAdvances = true;
        /// <summary>
        /// Empty until a start sound is loaded. It is reused on save only while the wav data is
        /// unchanged.
        /// </summary>
        internal string soundRelationshipId = "";
        internal TransitionSoundMode soundMode = TransitionSoundMode.None;

        /// <summary>
        /// The slide is assigned before LoadFromXml runs, because loading a start sound
        /// dereferences activeSlide to resolve the audio part.
        /// </summary>
        internal SlideShowTransition(ElementNode transitionElement, ActiveSlide slide)
        {
            this.activeSlide = slide;
            LoadFromXml(transitionElement);
        }

        /// <summary>
        /// Leaves every setting at its default: no effect, advance on click, and no sound.
        /// </summary>
        internal SlideShowTransition(ActiveSlide activeSlide)
        {
            this.activeSlide = activeSlide;
        }

        /// <summary>
        /// Gets or sets Sound Adio byte array.
        /// </summary> 
        public byte[] WavData
        {
            get { return wavBytes; }
            // The value must not be null, because value.Length is read directly. The bytes are
            // copied, so later changes to the caller's array do not reach the saved sound.
            set 
            {
                // Marks the sound as replaced, so the next save creates a new sound part rather
                // than pointing at the loaded relationship.
                wavDataChanged = true;
                this.wavBytes = new byte[value.Length];
                value.CopyTo(this.wavBytes, 0);
            }
        }

        /// <summary>
        /// Gets or sets TransitionSoundMode.
        /// </summary> 
        public TransitionSoundMode SoundMode
        {
            get { return soundMode; }
            // Setting StartSound without wav bytes makes SaveTimingAndSound write only the timing
            // attributes and no sound action.
            set { soundMode = value; }
        }

        #region Load
        /// <summary>
        /// Fills the fields from the XML. Fields with no matching element or attribute keep their
        /// current values. When one loop sees more than one recognised child, the last one wins,
        /// since each match overwrites currentTransition.
        /// </summary>
        internal void LoadFromXml(ElementNode slideShowElement)
        {
            // First looks for the transition element directly under the given element, in the
            // SlideXmlDocument.dbx namespace.
            ElementNode transitionNode = slideShowElement.dcg(XmlNodeNames.Transition, SlideXmlDocument.dbx);
            if (transitionNode == null)
            {
                // There is no direct transition, so the wrapper node is tried instead.
                ElementNode alternateContent = slideShowElement.dcg(TextLineFormatCollection.b("", 5), TextLineFormatCollection.b("", 5));
                if (alternateContent == null)
                {
                    // If there is neither a direct transition nor a wrapper, nothing is loaded and
                    // every field keeps its value.
                    return;
                }
                ElementNode choice = alternateContent.dcg(TextLineFormatCollection.b("", 5), TextLineFormatCollection.b("", 5));
                if (choice != null)
                {
                    // This is the transition element inside the choice branch. The effect types
                    // matched in the loop below are recognised only here, never in the direct
                    // form.
                    transitionNode = choice.dcg(TextLineFormatCollection.b("", 5), SlideXmlDocument.dbx);
                    if (transitionNode != null)
                    {
                        // Duration is read only from this branch, with 0 as the default. A direct
                        // transition element therefore leaves durationValue untouched.
                        this.durationValue = (uint)transitionNode.dcg(TextLineFormatCollection.b("", 5), TextLineFormatCollection.b("", 5), 0);
                        // This pass only picks the effect type. Ext, sound and the basic effect
                        // names are handled afterwards by the common loop, which runs again over
                        // these same children.
                        foreach (ElementNode item in transitionNode.ChildNodes)
                        {
                            switch (item.LocalName)
                            {
                                case XmlNodeNames.Honeycomb: this.currentTransition = new GenericTransition(TransitionType.Honeycomb); break;
                                case XmlNodeNames.Flash: this.currentTransition = new GenericTransition(TransitionType.FLash); break;
                                case XmlNodeNames.Ripple: this.currentTransition = new StripsSlideTransition(TransitionType.Ripple); break;
                                case XmlNodeNames.Pan: this.currentTransition = new SideDirectionTransition(TransitionType.Pan); break;
                                case XmlNodeNames.Vortex: this.currentTransition = new SideDirectionTransition(TransitionType.Vortex); break;
                                case XmlNodeNames.Cube: this.currentTransition = new SideDirectionTransition(TransitionType.Cube); break;
                                case XmlNodeNames.Doors: this.currentTransition = new BlindsSlideTransition(TransitionType.Doors); break;
                                case XmlNodeNames.Window: this.currentTransition = new BlindsSlideTransition(TransitionType.Window); break;
                                case XmlNodeNames.Warp: this.currentTransition = new ZoomSlideTransition(TransitionType.Warp); break;
                                case XmlNodeNames.Glitter: this.currentTransition = new GlitterTransition(TransitionType.Glitter); break;
                                case XmlNodeNames.Conveyor: this.currentTransition = new LRTransition(TransitionType.Conveyor); break;
                                case XmlNodeNames.Flip: this.currentTransition = new LRTransition(TransitionType.Flip); break;
                                case XmlNodeNames.Switch: this.currentTransition = new LRTransition(TransitionType.Switch); break;
                                case XmlNodeNames.Gallery: this.currentTransition = new LRTransition(TransitionType.Gallery); break;
                                case XmlNodeNames.Ferris: this.currentTransition = new LRTransition(TransitionType.Ferris); break;
                                case XmlNodeNames.Shred: this.currentTransition = new ShredTransition(TransitionType.Shred); break;
                                case XmlNodeNames.Flythrough: this.currentTransition = new FlythroughTransition(TransitionType.Flythrough); break;
                                case XmlNodeNames.Reveal: this.currentTransition = new RevealTransition(TransitionType.Reveal); break;
                                // One particular child name carries a preset attribute that
                                // selects the effect. Its value chooses between InvXTransition and
                                // GenericTransition types.
                                default:
                                    if (item.LocalName == TextLineFormatCollection.b("", 5))
                                    {
                                        // The preset attribute is read with a default, so a
                                        // missing attribute still yields a string to compare.
                                        string preset = item.dcg(TextLineFormatCollection.b("", 5), "", TextLineFormatCollection.b("", 5));
                                        if (preset == XmlNodeNames.FallOver)
                                            this.currentTransition = new InvXTransition(TransitionType.FallOver);
                                        else if (preset == XmlNodeNames.Drape)
                                            this.currentTransition = new InvXTransition(TransitionType.Drape);
                                        else if (preset == XmlNodeNames.Origami)
                                            this.currentTransition = new InvXTransition(TransitionType.Origami);
                                        else if (preset == TextLineFormatCollection.b("", 5))
                                            this.currentTransition = new InvXTransition(TransitionType.Airplane);
                                        else if (preset == XmlNodeNames.PageCurlDouble)
                                            this.currentTransition = new InvXTransition(TransitionType.PageCurlDouble);
                                        else if (preset == XmlNodeNames.PeelOff)
                                            this.currentTransition = new InvXTransition(TransitionType.PeelOff);
                                        else if (preset == XmlNodeNames.Wind)
                                            this.currentTransition = new InvXTransition(TransitionType.Wind);
                                        else if (preset == XmlNodeNames.Curtains)
                                            this.currentTransition = new GenericTransition(TransitionType.Curtains);
                                        else if (preset == XmlNodeNames.Crush)
                                            this.currentTransition = new GenericTransition(TransitionType.Crush);
                                        else if (preset == XmlNodeNames.Prestige)
                                            this.currentTransition = new GenericTransition(TransitionType.Prestige);
                                        else if (preset == XmlNodeNames.Fracture)
                                            this.currentTransition = new GenericTransition(TransitionType.Fracture);
                                        else
                                            this.currentTransition = new InvXTransition(TransitionType.FallOver);
                                    }
                                    // Children with any other name leave currentTransition as it
                                    // was.
                                    break;
                            }
                        }
                    }
                }
                // This is reached when the choice branch, or the transition inside it, is missing.
                // If the choice did yield a node, that node is kept and the fallback is ignored.
                if (transitionNode == null)
                {
                    // Looks for the fallback branch of the wrapper. Its transition is used with
                    // only the common handling below.
                    ElementNode fallback = alternateContent.dcg(TextLineFormatCollection.b("", 5), TextLineFormatCollection.b("", 5));
                    if (fallback == null)
                    {
                        // A wrapper with neither a usable choice nor a fallback loads nothing.
                        return;
                    }
                    transitionNode = fallback.dcg(TextLineFormatCollection.b("", 5), SlideXmlDocument.dbx);
                    if (transitionNode == null)
                    {
                        // The fallback exists but holds no transition element, so nothing is
                        // loaded.
                        return;
                    }
                }
            }

            // This loop is common to the direct, choice and fallback cases. It maps the basic
            // effect names, stores an Ext list and reads the sound action.
            foreach (ElementNode item in transitionNode.ChildNodes)
            {
                switch (item.LocalName)
                {
                    case XmlNodeNames.Blinds: this.currentTransition = new BlindsSlideTransition(TransitionType.Blinds); break;
                    case XmlNodeNames.Checker: this.currentTransition = new BlindsSlideTransition(TransitionType.Checker); break;
                    case XmlNodeNames.Circle: this.currentTransition = new GenericTransition(TransitionType.Circle); break;
                    case XmlNodeNames.Comb: this.currentTransition = new BlindsSlideTransition(TransitionType.Comb); break;
                    case XmlNodeNames.Cover: this.currentTransition = new DirectionalTransition(TransitionType.Cover); break;
                    case XmlNodeNames.Cut: this.currentTransition = new OptionalBlackTransition(TransitionType.Cut); break;
                    case XmlNodeNames.Diamond: this.currentTransition = new GenericTransition(TransitionType.Diamond); break;
                    case XmlNodeNames.Fade: this.currentTransition = new OptionalBlackTransition(TransitionType.Fade); break;
                    case XmlNodeNames.NewsFlash: this.currentTransition = new GenericTransition(TransitionType.Newsflash); break;
                    case XmlNodeNames.Plus: this.currentTransition = new GenericTransition(TransitionType.Plus); break;
                    case XmlNodeNames.Push: this.currentTransition = new SideDirectionTransition(TransitionType.Push); break;
                    case XmlNodeNames.Random: this.currentTransition = new GenericTransition(TransitionType.Random); break;
                    case XmlNodeNames.RandomBar: this.currentTransition = new BlindsSlideTransition(TransitionType.RandomBar); break;
                    case XmlNodeNames.Split: this.currentTransition = new SplitSlideTransition(TransitionType.Split); break;
                    case XmlNodeNames.Strips: this.currentTransition = new StripsSlideTransition(TransitionType.Strips); break;
                    case XmlNodeNames.Wedge: this.currentTransition = new GenericTransition(TransitionType.Wedge); break;
                    case XmlNodeNames.Wheel: this.currentTransition = new WheelSlideTransition(TransitionType.Wheel); break;
                    case XmlNodeNames.Wipe: this.currentTransition = new SideDirectionTransition(TransitionType.Wipe); break;
                    case XmlNodeNames.Zoom: this.currentTransition = new ZoomSlideTransition(TransitionType.Zoom); break;
                    case XmlNodeNames.Dissolve: this.currentTransition = new GenericTransition(TransitionType.Dissolve); break;
                    case XmlNodeNames.Pull: this.currentTransition = new DirectionalTransition(TransitionType.Pull); break;

                    // Keeping the extension list here changes what happens later: the effect's
                    // Load below is skipped, and SaveTransition writes this list instead of the
                    // effect.
                    case XmlNodeNames.Ext:
                        this.extensions = new ExtensionList(item);
                        break;
                    // A stop element takes precedence. When it is present, the start branch is not
                    // examined at all.
                    case XmlNodeNames.SoundAction:
                        if (item.dcg(XmlNodeNames.SoundStop, SlideXmlDocument.dbx) != null)
                        {
                            SoundMode = TransitionSoundMode.StopPrevoiusSound;
                            break;
                        }
                        ElementNode sndAcNode = item.dcg(XmlNodeNames.SoundStart, SlideXmlDocument.dbx);
                        // A sound action with neither stop nor start leaves SoundMode unchanged.
                        if (sndAcNode == null)
                        {
                            break;
                        }
                        SoundMode = TransitionSoundMode.StartSound;
                        // The loop and builtIn flags are read from the sound action element
                        // itself, each with false as the default.
                        this.loopSound = item.dcg(XmlAttributeNames.Loop, "", false);
                        // Descends one level below the start element. There is no null check
                        // before GetAttribute, so this inner element must exist.
                        sndAcNode = sndAcNode.dcg(TextLineFormatCollection.b("", 5), SlideXmlDocument.dbx);
                        this.soundRelationshipValue = sndAcNode.GetAttribute(XmlAttributeNames.Name);
                        this.builtInSound = item.dcg(XmlAttributeNames.BuiltIn, "", false);
                        // The relationship id is read in the SlideXmlDocument.dby namespace. It is
                        // kept so that an unchanged sound can point at the same part when saved.
                        string str = sndAcNode.GetAttribute(XmlAttributeNames.Required, SlideXmlDocument.dby);
                        this.soundRelationshipId = str;
                        // Resolves the relationship id through the slide document to a part path,
                        // then fetches that part from the package collection dey.
                        string dataPath = this.activeSlide.SlideDocument.daj().axyf(str).bayb();
                        PartEntry part = (PartEntry)this.activeSlide.Presentation.ccg.akeh.dey[dataPath];
                        // aerf is called on the part before its aeqz bytes are copied. A missing
                        // part makes the cast above yield null and this call throw.
                        part.aerf(this.activeSlide.Presentation.ccg.akeh.dex);
                        // Copies the part bytes, so changes to wavBytes do not touch the package
                        // part.
                        this.wavBytes = new byte[part.aeqz.Length];
                        part.aeqz.CopyTo(this.wavBytes, 0);
                        break;
                    default: break;
                }
            }

            // The effect parses its own details only when no extension list was read, and it
            // receives only the first child. The effect element is therefore expected to come
            // first.
            if (this.extensions == null && transitionNode.ChildNodes.Count > 0)
            {
                this.currentTransition.Load(transitionNode.ChildNodes[0] as ElementNode);
            }

            // The click-advance attribute defaults to true when it is absent.
            this.clickAdvances = transitionNode.dcg(XmlAttributeNames.AdvanceClickEnabled, "", true);
            // Only "fast", "medium" and "slow" are mapped. Any other value, including the default
            // returned when the attribute is missing, leaves transitionSpeed unchanged.
            string speed = transitionNode.dcg(XmlAttributeNames.Speed, "", TextLineFormatCollection.b("", 5));
            switch (speed)
            {
                case "fast": this.transitionSpeed = TransitionSpeed.Fast; break;
                case "medium": this.transitionSpeed = TransitionSpeed.Medium; break;
                case "slow": this.transitionSpeed = TransitionSpeed.Slow; break;
            }
            // The advance-after attribute defaults to 0 and is cast from int to uint.
            this.advanceAfterMs = (uint)transitionNode.dcg(XmlAttributeNames.DurationInvliad, "", 0);
        }
        #endregion

        /// <summary>
        /// Writes the click flag, speed and advance time onto the given transition node, and then
        /// the sound action for the current SoundMode. In the wrapped form SaveTransition calls
        /// this once for the fallback node and once for the choice node, so both carry the same
        /// timing.
        /// </summary>
        internal void SaveTimingAndSound(ElementNode transitionNode)
        {
            // dch receives true as the default value alongside the current flag.
            transitionNode.dch(XmlAttributeNames.AdvanceClickEnabled, "", this.clickAdvances, true);
            // A fixed attribute is written on every call, whatever the settings are.
            transitionNode.SetAttribute(TextLineFormatCollection.b("", 8), "", TextLineFormatCollection.b("", 8));
            TransitionSpeed speed = this.transitionSpeed;
            // Speeds other than Fast, Medium and Slow write no speed attribute.
            switch (speed)
            {
                case TransitionSpeed.Fast: transitionNode.SetAttribute(XmlAttributeNames.Speed, "", "fast"); break;
                case TransitionSpeed.Medium: transitionNode.SetAttribute(XmlAttributeNames.Speed, "", "medium"); break;
                case TransitionSpeed.Slow: transitionNode.SetAttribute(XmlAttributeNames.Speed, "", "slow"); break;
            }
            // The advance time is passed as an int together with a default of 0.
            transitionNode.dcg(XmlAttributeNames.DurationInvliad, "", (int)this.advanceAfterMs, 0);

            ElementNode sndAcNode = null;
            switch (this.soundMode)
            {
                case TransitionSoundMode.StartSound:
                    // Start mode with no bytes writes no sound action at all; the timing
                    // attributes above are already on the node.
                    if (this.wavBytes == null)
                    {
                        return;
                    }
                    // Builds the sound action, its start element and then the inner element that
                    // receives the relationship attributes.
                    sndAcNode = transitionNode.dch(XmlNodeNames.SoundAction, SlideXmlDocument.dbx);
                    sndAcNode = sndAcNode.dch(XmlNodeNames.SoundStart, SlideXmlDocument.dbx);
                    sndAcNode.dch(XmlAttributeNames.Loop, "", this.loopSound, false);
                    sndAcNode = sndAcNode.dch(TextLineFormatCollection.b("", 8), SlideXmlDocument.dbx);
                    // While the bytes are those that were loaded, the original relationship id,
                    // name and builtIn flag are written back and no part is added.
                    if (!this.wavDataChanged)
                    {
                        sndAcNode.SetAttribute(XmlAttributeNames.Required, SlideXmlDocument.dby, this.soundRelationshipId);
                        sndAcNode.SetAttribute(XmlAttributeNames.Name, this.soundRelationshipValue);
                        sndAcNode.dch(XmlAttributeNames.BuiltIn, "", this.builtInSound, false);
                        return;
                    }

                    // Picks the first free part name by counting up. For example, if Sound_1.wav
                    // and Sound_2.wav are already in dey, the loop stops at i = 3 and uses
                    // Sound_3.wav.
                    int i = 1;
                    string sndName;
                    while (true)
                    {
                        sndName = "Sound_" + i + ".wav";
                        if (this.activeSlide.Presentation.ccg.akeh.dey[sndName] == null)
                        {
                            break; 
                        }
                        else
                        {
                            i++;
                        }
                    }

                    // Finds the current slide's part in the package so that a relationship to the
                    // new sound can be added on it.
                    string curSlideUri = AllowedFormatType.dgq(this.activeSlide.SlideDocument.czx.aeqx);
                    PartEntry slide = (PartEntry)this.activeSlide.Presentation.ccg.akeh.dey[curSlideUri];
                    // Add sounds effect to PresentationDocument 
                    PropertyEntry ralationShip = slide.aerc.axyc(TextLineFormatCollection.b("", 8), sndName);
                    // bayc(true) is applied to the new relationship before its id is read with
                    // bayd and written onto the inner sound node.
                    ralationShip.bayc(true);
                    sndAcNode.SetAttribute(XmlAttributeNames.Required, SlideXmlDocument.dby, ralationShip.bayd());

                    // The new part holds a reference to wavBytes and gets its aeqy value set
                    // before dgm adds it to the package.
                    PartEntry sound = new PartEntry(sndName, this.wavBytes);
                    sound.aeqy = TextLineFormatCollection.b("", 8);
                    this.activeSlide.Presentation.ccg.akeh.dgm(sound);
                    break;

                // Stop mode writes only a stop element under the sound action.
                case TransitionSoundMode.StopPrevoiusSound:
                    sndAcNode = transitionNode.dch(XmlNodeNames.SoundAction, SlideXmlDocument.dbx);
                    sndAcNode.dch(XmlNodeNames.SoundStop, SlideXmlDocument.dbx);
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Writes the transition under slideShowElement. It uses the direct form when the effect's
        /// axu equals SlideXmlDocument.dbx and the duration is zero; otherwise it uses the wrapper
        /// with choice and fallback branches. Either way the effect, or the extension list, and
        /// then the timing and sound are written.
        /// </summary>
        internal void SaveTransition(ElementNode slideShowElement)
        {
            ElementNode transitionNode = null;
            // For example, a loaded Fade with durationValue 0 takes this branch only if its axu
            // equals dbx. Setting Duration to any nonzero value sends the same effect to the
            // wrapper.
            if (this.currentTransition.axu == SlideXmlDocument.dbx && this.durationValue == 0)
            {
                // __nd4735e3a265e16eee03f5971 is called on the parent before dch, and dch then
                // yields the node the effect is written into.
                slideShowElement.__nd4735e3a265e16eee03f5971(TextLineFormatCollection.b("", 10), SlideXmlDocument.dbx);
                transitionNode = slideShowElement.dch(TextLineFormatCollection.b("", 10), SlideXmlDocument.dbx);
            }
            else
            {
                ElementNode alternateContent = slideShowElement.dch(TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10));
                ElementNode choice = alternateContent.dch(TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10));
                // The attributes set on the choice node depend on whether the effect's axu matches
                // this name.
                if (this.currentTransition.axu == TextLineFormatCollection.b("", 10))
                {
                    choice.SetAttribute(TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10));
                    choice.SetAttribute(TextLineFormatCollection.b("", 10), "", TextLineFormatCollection.b("", 10));
                }
                else
                {
                    choice.SetAttribute(TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10));
                    choice.SetAttribute(TextLineFormatCollection.b("", 10), "", TextLineFormatCollection.b("", 10));
                }
                // The fallback branch gets its own transition element with one child and one
                // attribute. It receives timing and sound from SaveTimingAndSound but not the
                // effect's own details.
                ElementNode fallback = alternateContent.dch(TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10));
                ElementNode fallbackTransition = fallback.dch(TextLineFormatCollection.b("", 10), SlideXmlDocument.dbx);
                fallbackTransition.dch(TextLineFormatCollection.b("", 10), SlideXmlDocument.dbx);
                fallbackTransition.SetAttribute(TextLineFormatCollection.b("", 10), "", TextLineFormatCollection.b("", 10));
                // In the wrapped form, the effect, the duration and the main timing go on the
                // transition inside the choice.
                transitionNode = choice.dch(TextLineFormatCollection.b("", 10), SlideXmlDocument.dbx);
                // A zero duration is not written at all.
                if (this.durationValue > 0)
                {
                    transitionNode.dch(TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10), (int)this.durationValue);
                }
                SaveTimingAndSound(fallbackTransition);
            }

            // A stored extension list takes the place of the effect's own Save. It is handed the
            // slideShowElement rather than the transition node.
            if (this.extensions != null)
            {
                this.extensions.bene(slideShowElement);
            }
            else if (this.currentTransition.axw != TransitionType.None)
            {
                this.currentTransition.Save(transitionNode);
            }
            SaveTimingAndSound(transitionNode);
        }

        /// <summary>
        /// Written back only when a loaded sound is saved unchanged; a newly assigned WavData does
        /// not write it.
        /// </summary>
        public bool BuiltInSound
        {
            get { return this.builtInSound; }
            set { this.builtInSound = value; }
        }
        /// <summary>
        /// Written on the start element whenever a StartSound action is saved with wav bytes
        /// present.
        /// </summary>
        public bool Loop
        {
            get { return this.loopSound;}
            set { this.loopSound = value; }
        }
        public bool AdvanceOnClick
        {
            get { return this.clickAdvances; }
            set { this.clickAdvances = value; }
        }
        /// <summary>
        /// Stored as uint but exchanged with the XML as an int.
        /// </summary>
        public uint AdvanceAfterTime
        {
            get { return this.advanceAfterMs; }
            set { this.advanceAfterMs = value; }
        }
        public TransitionSpeed Speed
        {
            get { return this.transitionSpeed; }
            set { this.transitionSpeed = value; }
        }
        /// <summary>
        /// Any nonzero value makes SaveTransition use the wrapped form, where the value is written
        /// on the choice branch.
        /// </summary>
        public uint Duration
        {
            get { return this.durationValue ; }
            set { this.durationValue = value;}
        }
        /// <summary>
        /// Returns the live effect object, so changes made through it are written by the next save.
        /// A later Type assignment replaces it.
        /// </summary>
        public Transition Value
        {
            get { return this.currentTransition ; }
        }

        #region Type
        /// <summary>
        /// Gets or sets the Transition type.
        /// </summary>
        public TransitionType Type
        {
            // Reads the type stored in the current effect object's axw.
            get
            {
                return this.currentTransition.axw ;
            }
            // Each listed type creates a fresh effect object, so direction settings made earlier
            // through Option are lost. Box, Orbit and Rotate can be set here although LoadFromXml
            // never creates them. A value with no case keeps the current effect but still clears
            // the extension list below.
            set
            {
                TransitionType type = value;
                switch (type)
                {
                    case TransitionType.Airplane: this.currentTransition  = new InvXTransition(TransitionType.Airplane); break;
                    case TransitionType.Blinds: this.currentTransition  = new BlindsSlideTransition(TransitionType.Blinds); break;
                    case TransitionType.Box: this.currentTransition  = new SideDirectionTransition(TransitionType.Box); break;
                    case TransitionType.Checker: this.currentTransition  = new BlindsSlideTransition(TransitionType.Checker); break;
                    case TransitionType.Circle: this.currentTransition  = new GenericTransition(TransitionType.Circle); break;
                    case TransitionType.Comb: this.currentTransition  = new BlindsSlideTransition(TransitionType.Comb); break;
                    case TransitionType.Conveyor: this.currentTransition  = new LRTransition(TransitionType.Conveyor); break;
                    case TransitionType.Cover: this.currentTransition  = new DirectionalTransition(TransitionType.Cover); break;
                    case TransitionType.Cut: this.currentTransition  = new OptionalBlackTransition(TransitionType.Cut); break;
                    case TransitionType.Cube: this.currentTransition  = new SideDirectionTransition(TransitionType.Cube); break;
                    case TransitionType.Curtains: this.currentTransition  = new GenericTransition(TransitionType.Curtains); break;
                    case TransitionType.Crush: this.currentTransition  = new GenericTransition(TransitionType.Crush); break;
                    case TransitionType.Diamond: this.currentTransition  = new GenericTransition(TransitionType.Diamond); break;
                    case TransitionType.Dissolve: this.currentTransition  = new GenericTransition(TransitionType.Dissolve); break;
                    case TransitionType.Doors: this.currentTransition  = new BlindsSlideTransition(TransitionType.Doors); break;
                    case TransitionType.Drape: this.currentTransition  = new InvXTransition(TransitionType.Drape); break;
                    case TransitionType.Fade: this.currentTransition  = new OptionalBlackTransition(TransitionType.Fade); break;
                    case TransitionType.Ferris: this.currentTransition  = new LRTransition(TransitionType.Ferris); break;
                    case TransitionType.FLash: this.currentTransition  = new GenericTransition(TransitionType.FLash); break;
                    case TransitionType.Flip: this.currentTransition  = new LRTransition(TransitionType.Flip); break;
                    case TransitionType.Flythrough: this.currentTransition  = new FlythroughTransition(TransitionType.Flythrough); break;
                    case TransitionType.Fracture: this.currentTransition  = new GenericTransition(TransitionType.Fracture); break;
                    case TransitionType.FallOver: this.currentTransition  = new InvXTransition(TransitionType.FallOver); break;
                    case TransitionType.Gallery: this.currentTransition  = new LRTransition(TransitionType.Gallery); break;
                    case TransitionType.Glitter: this.currentTransition  = new GlitterTransition(TransitionType.Glitter); break;
                    case TransitionType.Honeycomb: this.currentTransition  = new GenericTransition(TransitionType.Honeycomb); break;
                    case TransitionType.Newsflash: this.currentTransition  = new GenericTransition(TransitionType.Newsflash); break;
                    case TransitionType.Orbit: this.currentTransition  = new SideDirectionTransition(TransitionType.Orbit); break;
                    case TransitionType.Origami: this.currentTransition  = new InvXTransition(TransitionType.Origami); break;
                    case TransitionType.PageCurlDouble: this.currentTransition  = new InvXTransition(TransitionType.PageCurlDouble); break;
                    case TransitionType.Pan: this.currentTransition  = new SideDirectionTransition(TransitionType.Pan); break;
                    case TransitionType.PeelOff: this.currentTransition  = new InvXTransition(TransitionType.PeelOff); break;
                    case TransitionType.Plus: this.currentTransition  = new GenericTransition(TransitionType.Plus); break;
                    case TransitionType.Prestige: this.currentTransition  = new GenericTransition(TransitionType.Prestige); break;
                    case TransitionType.Pull: this.currentTransition  = new DirectionalTransition(TransitionType.Pull); break;
                    case TransitionType.Push: this.currentTransition  = new SideDirectionTransition(TransitionType.Push); break;
                    case TransitionType.Random: this.currentTransition  = new GenericTransition(TransitionType.Random); break;
                    case TransitionType.Reveal: this.currentTransition  = new RevealTransition(TransitionType.Reveal); break;
                    case TransitionType.RandomBar: this.currentTransition  = new BlindsSlideTransition(TransitionType.RandomBar); break;
                    case TransitionType.Ripple: this.currentTransition  = new StripsSlideTransition(TransitionType.Ripple); break;
                    case TransitionType.Rotate: this.currentTransition  = new SideDirectionTransition(TransitionType.Rotate); break;
                    case TransitionType.Shred: this.currentTransition  = new ShredTransition(TransitionType.Shred); break;
                    case TransitionType.Split: this.currentTransition  = new SplitSlideTransition(TransitionType.Split); break;
                    case TransitionType.Strips: this.currentTransition  = new StripsSlideTransition(TransitionType.Strips); break;
                    case TransitionType.Switch: this.currentTransition  = new LRTransition(TransitionType.Switch); break;
                    case TransitionType.Vortex: this.currentTransition  = new SideDirectionTransition(TransitionType.Vortex); break;
                    case TransitionType.Wedge: this.currentTransition  = new GenericTransition(TransitionType.Wedge); break;
                    case TransitionType.Wheel: this.currentTransition  = new WheelSlideTransition(TransitionType.Wheel); break;
                    case TransitionType.Wipe: this.currentTransition  = new SideDirectionTransition(TransitionType.Wipe); break;
                    case TransitionType.Window: this.currentTransition  = new BlindsSlideTransition(TransitionType.Window); break;
                    case TransitionType.Wind: this.currentTransition  = new InvXTransition(TransitionType.Wind); break;
                    case TransitionType.Warp: this.currentTransition  = new ZoomSlideTransition(TransitionType.Warp); break;
                    case TransitionType.Zoom: this.currentTransition  = new ZoomSlideTransition(TransitionType.Zoom); break;
                    default: break;
                }
                // Dropping the loaded extension list lets SaveTransition call the new effect's
                // Save instead of rewriting the old list.
                this.extensions  = null;
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets Transition option.
        /// </summary> 
        #region Option
        public object Option
        {
            // Returns the direction-like setting of the current effect, boxed. The type tests run
            // in the order shown, so if one listed type derives from another that comes earlier,
            // the earlier branch answers. A GenericTransition or a plain Transition returns null.
            get
            {
                if (this.currentTransition  != null)
                {
                    if (this.currentTransition  is BlindsSlideTransition)
                        return (this.currentTransition
                            as BlindsSlideTransition).Direction;
                    else if (this.currentTransition  is DirectionalTransition)
                        return (this.currentTransition 
                            as DirectionalTransition).__n5feceb66ffc86f38d952786c();
                    else if (this.currentTransition  is OptionalBlackTransition)
                        return (this.currentTransition 
                            as OptionalBlackTransition).FromBlack;
                    else if (this.currentTransition  is SideDirectionTransition)
                        return (this.currentTransition 
                            as SideDirectionTransition).Direction;
                    else if (this.currentTransition  is SplitSlideTransition)
                        return (this.currentTransition
                            as SplitSlideTransition).Direction;
                    else if (this.currentTransition  is StripsSlideTransition)
                        return (this.currentTransition 
                            as StripsSlideTransition).Direction;
                    else if (this.currentTransition  is ZoomSlideTransition)
                        return (this.currentTransition  as ZoomSlideTransition).Direction;
                    else if (this.currentTransition  is GlitterTransition)
                        return (this.currentTransition 
                            as GlitterTransition).Direction;
                    else if (this.currentTransition  is LRTransition)
                        return (this.currentTransition 
                            as LRTransition).Direction;
                    else if (this.currentTransition  is ShredTransition)
                        return (this.currentTransition  as ShredTransition).Direction;
                    else if (this.currentTransition  is FlythroughTransition)
                        return (this.currentTransition  as FlythroughTransition).Direction;
                    else if (this.currentTransition  is RevealTransition)
                        return (this.currentTransition  as RevealTransition).Direction;
                    else if (this.currentTransition  is InvXTransition)
                        return (this.currentTransition 
                            as InvXTransition).IsNotDefaultXDirection;
                }
                // This is reached when no listed subclass matches.
                return null;
            }
            // The value is applied only when its type matches what the current effect expects. For
            // example, a bool given while the effect is a BlindsSlideTransition changes nothing.
            // OptionalBlackTransition and InvXTransition both take a bool.
            set
            {
                if (this.currentTransition  != null)
                {
                    if (this.currentTransition  is BlindsSlideTransition && value is TransitionDirection)
                    {
                        (this.currentTransition
                            as BlindsSlideTransition).Direction = (TransitionDirection)value;
                    }
                    else if (this.currentTransition  is DirectionalTransition && value is TransitionEightDirection)
                    {
                        (this.currentTransition 
                            as DirectionalTransition).__n5feceb66ffc86f38d952786c((TransitionEightDirection)value);
                    }
                    else if (this.currentTransition  is OptionalBlackTransition && value is bool)
                    {
                        (this.currentTransition 
                            as OptionalBlackTransition).FromBlack = (bool)value;
                    }
                    else if (this.currentTransition  is SideDirectionTransition && value is TransitionSideDirectionType)
                    {
                        (this.currentTransition 
                            as SideDirectionTransition).Direction = (TransitionSideDirectionType)value;
                    }
                    else if (this.currentTransition  is SplitSlideTransition && value is TransitionSplitDirection)
                    {
                        (this.currentTransition 
                            as SplitSlideTransition).Direction = (TransitionSplitDirection)value;
                    }
                    else if (this.currentTransition  is StripsSlideTransition && value is TransitionCornerDirection)
                    {
                        (this.currentTransition 
                            as StripsSlideTransition).Direction = (TransitionCornerDirection)value;
                    }
                    else if (this.currentTransition  is ZoomSlideTransition && value is TransitionInOutDirection)
                    {
                        (this.currentTransition 
                            as ZoomSlideTransition).Direction = (TransitionInOutDirection)value;
                    }
                    else if (this.currentTransition  is GlitterTransition && value is GlitterTransitionDirection)
                    {
                        (this.currentTransition 
                            as GlitterTransition).Direction = (GlitterTransitionDirection)value;
                    }
                    else if (this.currentTransition  is LRTransition && value is TransitionTwoDirection)
                    {
                        (this.currentTransition 
                            as LRTransition).Direction = (TransitionTwoDirection)value;
                    }
                    else if (this.currentTransition  is ShredTransition && value is TransitionShredInOutDirection)
                    {
                        (this.currentTransition  as ShredTransition).Direction = (TransitionShredInOutDirection)value;
                    }
                    else if (this.currentTransition  is FlythroughTransition && value is TransitionFlythroughInOutDirection)
                    {
                        (this.currentTransition 
                            as FlythroughTransition).Direction = (TransitionFlythroughInOutDirection)value;
                    }
                    else if (this.currentTransition  is RevealTransition && value is TransitionRevealLRDirection)
                    {
                        (this.currentTransition 
                            as RevealTransition).Direction = (TransitionRevealLRDirection)value;
                    }
                    else if (this.currentTransition  is InvXTransition && value is bool)
                    {
                        (this.currentTransition 
                            as InvXTransition).IsNotDefaultXDirection = (bool)value;
                    }
                }
            }
        }
        #endregion
    }
}
