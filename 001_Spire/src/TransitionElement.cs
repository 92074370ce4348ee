/*
 * Models an XML element with the attributes tileFlip and rotWithShape and up to three child parts:
 * an EffectOptions read from srcRect, a ChildElement holding either an xfrm TextBodyProperties or
 * an isPhoto ValueElement, and a SoundEffect read from blur. ReadXml fills these from a reader.
 * WriteXml writes only the attributes that differ from their defaults, then each child part that
 * is present. WireHandlers stores delegates that let outside code create or assign the parts. Each
 * creator throws if its part already exists, so a part can be created through them only once.
 */
using System;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class TransitionElement : XmlElementBase2
{
    public delegate TransitionElement TransitionFactory();
    public delegate void TransitionAction(TransitionElement element);
    public delegate void TransitionHandler(TransitionElement element);

    public const TileFlipMode DefaultFlipMode = TileFlipMode.None;

    public const AutoFitKind DefaultDirection = AutoFitKind.ᜀ;

    private TileFlipMode flipMode;

    private AutoFitKind direction;

    private EffectOptions effect;

    private ChildElement content;

    private SoundEffect sound;

    /// <summary>
    /// Cached delegates bound to this instance's creators and setters; they stay null until
    /// WireHandlers runs.
    /// </summary>
    private EffectOptions.EffectStartHandler effectStartHandler;

    private EffectOptions.EffectEndHandler effectEndHandler;

    private ChildElement.ElementHandler contentChangedHandler;

    private SoundEffect.SoundStartHandler soundStartHandler;

    private SoundEffect.SoundEndHandler soundEndHandler;

    protected override void ReadXml(XmlReader reader)
    {
        string elementName = reader.LocalName;
        ReadAttributes(reader);
        if (reader.IsEmptyElement) {
            return;
        }
        bool skipped = false;
        // Same loop as for other elements: known children are handed to constructors that take the
        // reader, and only unknown children are skipped and set the flag.
        while (true) {
            if (!skipped || reader.EOF) {
                if (!reader.Read()) {
                    return;
                }
            }
            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName) {
                return;
            }
            skipped = false;
            if (reader.NodeType != XmlNodeType.Element) {
                continue;
            }
            string name = reader.LocalName;
            if (name == "srcRect") {
                effect = new EffectOptions(reader);
            }
            else if (name == "xfrm") {
                // xfrm and isPhoto share one content slot, so when both appear the later one
                // replaces the earlier.
                content = ChildElement.ᜀ<TextBodyProperties>("xfrm", new TextBodyProperties(reader));
            }
            else if (name == "isPhoto") {
                content = ChildElement.ᜀ<ValueElement>("isPhoto", new ValueElement(reader));
            }
            else if (name == "blur") {
                sound = new SoundEffect(reader);
            }
            else {
                reader.Skip();
                skipped = true;
            }
        }
    }

    private void ReadAttributes(XmlReader reader)
    {
        while (reader.MoveToNextAttribute()) {
            if (reader.Prefix == TextLineFormatCollection.b("", 14)) {
                continue;
            }
            string name = ᜂ(reader);
            switch (name) {
                case "tileFlip":
                    flipMode = TileFlipModeConverter.ParseTileFlipMode(reader.Value);
                    break;
                case "rotWithShape":
                    // true maps to ᜂ and false to ᜁ, while an absent attribute leaves ᜀ from
                    // ResetDefaults, so three states are kept apart.
                    direction = (XmlConvert.ToBoolean(reader.Value) ? AutoFitKind.ᜂ : AutoFitKind.ᜁ);
                    break;
            }
        }
        reader.MoveToElement();
    }

    public TransitionElement(XmlReader reader) : 
            base(reader)
    {
    }

    public TransitionElement()
    {
    }

    protected override void ResetDefaults()
    {
        flipMode = TileFlipMode.None;
        direction = AutoFitKind.ᜀ;
    }

    protected override void WireHandlers()
    {
        effectStartHandler = new EffectOptions.EffectStartHandler(this.CreateEffect);
        effectEndHandler = new EffectOptions.EffectEndHandler(this.SetEffect);
        contentChangedHandler = new ChildElement.ElementHandler(this.GetContent);
        soundStartHandler = new SoundEffect.SoundStartHandler(this.CreateSound);
        soundEndHandler = new SoundEffect.SoundEndHandler(this.SetSound);
    }

    protected override void ClearState()
    {
    }

    public override void WriteXml(string localName, XmlWriter writer, string namespaceUri)
    {
        writer.WriteStartElement(localName, namespaceUri);
        // The flip mode is written only when its underlying value is nonzero, so a flip mode of
        // None, the default, is left out.
        if (((int)(flipMode) != 0)) {
            writer.WriteAttributeString("tileFlip", TileFlipModeConverter.FormatTileFlipMode(flipMode));
        }
        // ᜀ means the attribute was absent, so it stays absent when the element is written again.
        if ((direction != AutoFitKind.ᜀ)) {
            writer.WriteAttributeString("rotWithShape", ((direction == AutoFitKind.ᜂ) ? "rotWithShape" : "rotWithShape"));
        }
        if ((effect != null)) {
            effect.ᜀ("srcRect", writer, "isPhoto");
        }
        if ((content != null)) {
            // The stored name chooses the typed accessor and writer; a ChildElement named anything
            // other than these two produces no output.
            switch (content.ᜂ()) {
                case "xfrm":
                    content.ᜁ<TextBodyProperties>().WriteElement("xfrm", writer, content.ᜂ());
                    break;
                case "isPhoto":
                    content.ᜁ<ValueElement>().WriteXml("isPhoto", writer, content.ᜂ());
                    break;
            }
        }
        if ((sound != null)) {
            sound.ᜀ("blur", writer, "blur");
        }
        writer.WriteEndElement();
    }

    public EffectOptions.EffectStartHandler EffectStartEvent()
    {
        return this.effectStartHandler;
    }

    public EffectOptions.EffectEndHandler EffectEndEvent()
    {
        return this.effectEndHandler;
    }

    /// <summary>
    /// Runs through effectStartHandler; it throws if a srcRect part already exists, otherwise it
    /// creates, stores and returns a new one.
    /// </summary>
    private EffectOptions CreateEffect()
    {
        if ((this.effect != null)) {
            throw new System.Exception("Can't call 'get' on multipart property 'srcRect'.");
        }
        this.effect = new EffectOptions();
        return this.effect;
    }

    private void SetEffect(EffectOptions value)
    {
        this.effect = value;
    }

    public SoundEffect.SoundStartHandler SoundStartEvent()
    {
        return this.soundStartHandler;
    }

    public SoundEffect.SoundEndHandler SoundEndEvent()
    {
        return this.soundEndHandler;
    }

    /// <summary>
    /// Same rule as CreateEffect for the blur part: only one can be created this way.
    /// </summary>
    private SoundEffect CreateSound()
    {
        if ((this.sound != null)) {
            throw new System.Exception("Can't call 'get' on multipart property 'blur'.");
        }
        this.sound = new SoundEffect();
        return this.sound;
    }

    private void SetSound(SoundEffect value)
    {
        this.sound = value;
    }

    public ChildElement.ElementHandler ContentChangedEvent()
    {
        return this.contentChangedHandler;
    }

    /// <summary>
    /// Works like CreateEffect, but the name chooses the concrete type; "xfrm" yields
    /// TextBodyProperties, "isPhoto" yields ValueElement, and any other name throws after the
    /// existing-content check.
    /// </summary>
    private ChildElement GetContent(string name)
    {
        if ((this.content != null)) {
            throw new System.Exception("Can't call 'get' on multipart property '");
        }
        switch (name) {
            case "xfrm":
                this.content = ChildElement.ᜀ<TextBodyProperties>("xfrm", new TextBodyProperties());
                break;
            case "isPhoto":
                this.content = ChildElement.ᜀ<ValueElement>("isPhoto", new ValueElement());
                break;
            default:
                throw new System.Exception(("Unknown multipart value" + name));
        }
        return this.content;
    }

    public TileFlipMode FlipMode()
    {
        return this.flipMode;
    }

    public void SetFlipMode(TileFlipMode value)
    {
        this.flipMode = value;
    }

    public AutoFitKind Direction()
    {
        return this.direction;
    }

    public void SetDirection(AutoFitKind value)
    {
        this.direction = value;
    }

    /// <summary>
    /// There is no public setter; outside code assigns the effect through the delegate from
    /// EffectEndEvent.
    /// </summary>
    public EffectOptions Effect()
    {
        return this.effect;
    }

    public ChildElement Content()
    {
        return this.content;
    }

    public void SetContent(ChildElement value)
    {
        this.content = value;
    }

    public SoundEffect Sound()
    {
        return this.sound;
    }
}
