/*
 * Holds a paragraph's bullet choice as one Content element, which is a no-bullet, character,
 * picture or auto-number bullet. LoadXml picks the kind from the XML element's name, and
 * Deserialize picks it from a type byte in the binary form. Serialize, ToMarkup and ToXml all pass
 * the work to Content, and give empty output when no kind was chosen.
 */
using System.Xml;

internal class BulletProperties : ChartElement
{
    /// <summary>
    /// Stays null when LoadXml sees an element name it does not handle, or when Deserialize meets
    /// an empty block.
    /// </summary>
    internal ChartElement Content;

    internal BulletProperties()
    {
    }

    internal BulletProperties(string tagName)
        : base(tagName)
    {
    }

    internal override void LoadXml(XmlNode node)
    {
        base.LoadXml(node);
        // The node is the bullet element itself, so its own name selects the kind. Any other name
        // leaves Content unchanged.
        switch (node.LocalName)
        {
            case "buNone":
                Content = new NoBullet("a:buNone");
                break;
            case "buChar":
                Content = new CharBullet("a:buChar");
                break;
            case "buBlip":
                Content = new PictureBullet("a:buBlip");
                break;
            case "buAutoNum":
                Content = new AutoNumberBullet("a:buAutoNum");
                break;
        }
        if (Content != null)
        {
            Content.LoadXml(node);
            // These values are copied only after Content.LoadXml, so they come from the content
            // that has just loaded this node.
            string_0 = Content.vmethod_2();
            string_1 = Content.vmethod_3();
        }
    }

    internal override byte[] Serialize()
    {
        if (Content != null)
        {
            return Content.Serialize();
        }
        return new byte[0];
    }

    internal override void Deserialize(PacketBuffer reader)
    {
        // The Int32 length counts the bytes after itself. Read at position 100 with length 12, end
        // is 100 + 12 + 4 = 116. A length of 0 returns here with Content left null.
        long end = reader.GetReadPosition() + reader.ReadInt32() + 4;
        if (reader.GetReadPosition() == end)
        {
            return;
        }
        // Type byte 1 is a character bullet, 2 an auto-number bullet and 3 a picture; any other
        // value gives NoBullet.
        switch (reader.ReadByte())
        {
            default:
                Content = new NoBullet();
                break;
            case 1:
                {
                    reader.SkipRead(6L);
                    CharBullet charBullet = new CharBullet();
                    charBullet.string_2 = reader.ReadSizedString();
                    reader.SkipRead(1L);
                    Content = charBullet;
                    break;
                }
            case 2:
                {
                    AutoNumberBullet autoNumber = new AutoNumberBullet();
                    reader.SkipRead(5L);
                    byte tag;
                    // Tag 1 is followed by an Int32 for nullable_0 and tag 0 by a preset byte.
                    // Other tags read no value before the next tag byte.
                    while ((tag = reader.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
                    {
                        switch (tag)
                        {
                            case 1:
                                autoNumber.nullable_0 = reader.ReadInt32();
                                break;
                            case 0:
                                autoNumber.class107_0.SetPreset(reader.ReadByte());
                                break;
                        }
                    }
                    Content = autoNumber;
                    break;
                }
            case 3:
                {
                    reader.SkipRead(5L);
                    PictureBullet picture = new PictureBullet();
                    picture.Blip.ReadBinary(reader);
                    // A picture whose Blip has no EmbedRef is dropped, and a character bullet
                    // using '•' takes its place.
                    if (picture.Blip.EmbedRef != null)
                    {
                        Content = picture;
                        break;
                    }
                    CharBullet fallback = new CharBullet();
                    fallback.string_2 = "•";
                    Content = fallback;
                    break;
                }
        }
        // Jumps to the computed end whatever the chosen case consumed, so the caller's next read
        // starts after this block.
        reader.SeekRead(end);
    }

    internal virtual bool HasBullet()
    {
        // Also true while Content is null, because null is not a NoBullet.
        return !(Content is NoBullet);
    }

    internal override string ToMarkup()
    {
        if (Content != null)
        {
            return Content.ToMarkup();
        }
        return "";
    }

    internal override string ToXml(string tagName)
    {
        if (Content != null)
        {
            return Content.ToXml(tagName);
        }
        return "";
    }
}
