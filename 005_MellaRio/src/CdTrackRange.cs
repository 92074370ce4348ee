/*
 * Holds a CD audio range as a start track and an end track, each with an optional time, and moves
 * it between XML and XML text. ReadXml fills the four fields from the st and end children and then
 * clamps them through NormalizeRange, so values that come from XML are normalized before use.
 * ToXmlString first builds the attribute text for each end and then emits the wrapper element with
 * a:st and a:end inside it.
 */
using System;
using System.Text;
using System.Xml;

internal class CdTrackRange : MediaReference
{
    /// <summary>
    /// Track numbers stay 0 when the XML has no track attribute, and after ReadXml they lie in 0 to
    /// 255.
    /// </summary>
    internal int StartTrack;

    internal int EndTrack;

    /// <summary>
    /// Null means no time was given, and an empty time attribute also leaves it null; a missing st
    /// or end element leaves both values for that end untouched.
    /// </summary>
    internal int? StartTime;

    internal int? EndTime;

    internal CdTrackRange()
    {
    }

    internal CdTrackRange(string tagName) : base(tagName)
    {
    }

    internal override void ReadXml(XmlNode node)
    {
        // Children other than st and end are ignored, as are attributes other than track and time
        // on them; a repeated st or end overwrites the earlier values.
        foreach (XmlNode xmlNode in node.ChildNodes)
        {
            string localName;
            if ((localName = xmlNode.LocalName) != null)
            {
                if (!(localName == "st"))
                {
                    if (localName == "end")
                    {
                        foreach (XmlAttribute xmlAttribute in xmlNode.Attributes)
                        {
                            string localName2;
                            if ((localName2 = xmlAttribute.LocalName) != null)
                            {
                                if (!(localName2 == "track"))
                                {
                                    if (localName2 == "time")
                                    {
                                        if (!string.IsNullOrEmpty(xmlAttribute.Value))
                                        {
                                            this.EndTime = new int?(int.Parse(xmlAttribute.Value));
                                        }
                                    }
                                }
                                else
                                {
                                    // int.Parse throws on an empty or non-numeric track value,
                                    // whereas the time attribute is checked for emptiness first.
                                    this.EndTrack = int.Parse(xmlAttribute.Value);
                                }
                            }
                        }
                    }
                }
                else
                {
                    foreach (XmlAttribute xmlAttribute2 in xmlNode.Attributes)
                    {
                        string localName2;
                        if ((localName2 = xmlAttribute2.LocalName) != null)
                        {
                            if (!(localName2 == "track"))
                            {
                                if (localName2 == "time")
                                {
                                    if (!string.IsNullOrEmpty(xmlAttribute2.Value))
                                    {
                                        this.StartTime = new int?(int.Parse(xmlAttribute2.Value));
                                    }
                                }
                            }
                            else
                            {
                                this.StartTrack = int.Parse(xmlAttribute2.Value);
                            }
                        }
                    }
                }
            }
        }
        // Clamping runs once after all children are read, so a track of 300 becomes 255 and a
        // track of -2 becomes 0, whichever element supplied it.
        this.NormalizeRange();
    }

    internal override string ToXmlString(string tagName)
    {
        // The attributes are gathered in separate builders so each self-closing child can be
        // written with one append; values assigned directly after reading are written as they
        // stand, since no clamping happens here.
        StringBuilder startAttributes = new StringBuilder();
        StringBuilder endAttributes = new StringBuilder();
        this.AppendIntAttribute(startAttributes, "track", this.StartTrack);
        this.AppendOptionalIntAttribute(startAttributes, "time", this.StartTime);
        this.AppendIntAttribute(endAttributes, "track", this.EndTrack);
        this.AppendOptionalIntAttribute(endAttributes, "time", this.EndTime);
        this.xmlBuilder.Append("<").Append(tagName).Append(">");
        this.xmlBuilder.Append("<a:st").Append(startAttributes.ToString()).Append("/>");
        this.xmlBuilder.Append("<a:end").Append(endAttributes.ToString()).Append("/>");
        this.xmlBuilder.Append("</").Append(tagName).Append(">");
        return this.xmlBuilder.ToString();
    }

    private void NormalizeRange()
    {
        this.StartTrack = Math.Max(0, Math.Min(255, this.StartTrack));
        this.EndTrack = Math.Max(0, Math.Min(255, this.EndTrack));
        this.StartTime = this.NormalizeTime(this.StartTime);
        this.EndTime = this.NormalizeTime(this.EndTime);
    }
}
