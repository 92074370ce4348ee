/*
 * Acts as a wrapper and factory for media references: CreateMedia picks a concrete reader by
 * element name, and the XML output and name calls on a wrapper pass through to its Media. On its
 * own it has no binary form, giving an empty array from ToBytes and reading nothing in ReadBinary.
 */
using System.Xml;

internal class MediaReference : ChartElement
{
    internal MediaReference()
    {
    }

    internal MediaReference(string tagName) : base(tagName)
    {
    }

    internal static ChartElement CreateMedia(XmlNode node)
    {
        // The wrapper only holds the result. CreateMedia returns the inner Media, which is null
        // when the element name matches none of the five cases.
        MediaReference reference = new MediaReference();
        string localName;
        if ((localName = node.LocalName) != null)
        {
            // audioCd maps to a track range, wavAudioFile to embedded media, and audioFile,
            // videoFile and quickTimeFile to linked media.
            if (!(localName == "audioCd"))
            {
                if (!(localName == "wavAudioFile"))
                {
                    if (!(localName == "audioFile"))
                    {
                        if (!(localName == "videoFile"))
                        {
                            if (localName == "quickTimeFile")
                            {
                                reference.Media = new LinkedMedia();
                                reference.Media.ReadXml(node);
                            }
                        }
                        else
                        {
                            reference.Media = new LinkedMedia();
                            reference.Media.ReadXml(node);
                        }
                    }
                    else
                    {
                        reference.Media = new LinkedMedia();
                        reference.Media.ReadXml(node);
                    }
                }
                else
                {
                    reference.Media = new EmbeddedMedia();
                    reference.Media.ReadXml(node);
                }
            }
            else
            {
                reference.Media = new CdTrackRange();
                reference.Media.ReadXml(node);
            }
        }
        return reference.Media;
    }

    internal override void ReadXml(XmlNode node)
    {
        base.ReadXml(node);
    }

    internal override byte[] ToBytes()
    {
        return new byte[0];
    }

    internal override void ReadBinary(PacketBuffer buffer)
    {
    }

    internal override string ToXmlString(string tagName)
    {
        // Without Media, both this method and GetXmlName return an empty string rather than
        // failing.
        if (this.Media != null)
        {
            return this.Media.ToXmlString(tagName);
        }
        return "";
    }

    internal override string GetXmlName()
    {
        if (this.Media != null)
        {
            return this.Media.GetXmlName();
        }
        return "";
    }

    internal ChartElement Media;
}
