/*
 * Binds an animation effect to an embedded data object in the presentation and reads and writes
 * the effect's settings. The slide constructor resolves the target shape id, looks up that shape's
 * effect list, and picks the first embedded object whose Level equals the list's FifthValue. Most
 * properties read or write numbered values or text items on that effect list. Text and Payload
 * open the embedded bytes as a nested container and locate a named entry in it. The Payload setter
 * registers an image resource and then either stores the bytes directly or rebuilds that
 * container.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;

/// <summary>
/// Represents an animation effect bound to an embedded multimedia object.
/// </summary>
internal sealed class AnimationEffectBinding : AnimationEffectBase
{
    /// <summary>
    /// Read from the slide's target shape; the same id, cast to int, selects the effect list.
    /// </summary>
    private uint targetShapeId;
    private IEffectList effectList;
    internal EmbeddedDataObject Content;

    /// <summary>
    /// This constructor leaves effectList and Content unset, and the properties below dereference
    /// both.
    /// </summary>
    internal AnimationEffectBinding(ItemContainer3 owner)
        : base(owner)
    {
    }

    internal AnimationEffectBinding(ItemContainer3 owner, SlideTiming slide)
        : base(owner, slide)
    {
        if (slide == null || slide.GetFonts() == null || slide.GetFonts().GetTarget() == null)
            throw new ProcessingException("The specified slide is not valid for this animation.");

        targetShapeId = slide.GetFonts().GetTarget().GetShapeId();
        effectList = GetOwner().GetContext().Presentation.GetMedia().GetEffectLists().FindById((int)targetShapeId);
        // FifthValue is compared with each item's Level; the first EmbeddedDataObject with that
        // level wins, and the loop stops there.
        int level = effectList.GetProperties().FifthValue;
        AnimationEffectList list = GetOwner().GetContext().Presentation;

        for (int i = 0; i < list.Items.Count; i++)
        {
            if (((BinaryRecord)list.Items[i]).Level == level && list.Items[i] is EmbeddedDataObject)
            {
                Content = list.Items[i] as EmbeddedDataObject;
                break;
            }
        }

        // Throws when no matching object exists, so an instance built this way always has Content.
        if (Content == null)
            throw new ProcessingException("The specified slide is not valid for this animation.");
    }

    public PaintLayer Preset
    {
        get
        {
            // The cast to PaintLayer does no range check, so any stored integer comes back as is.
            return (PaintLayer)effectList.GetProperties().FourthValue;
        }
        set
        {
            effectList.GetProperties().FourthValue = (int)value;
        }
    }

    /// <summary>
    /// Gets or sets the name of the multimedia file.
    /// </summary>
    public string Text
    {
        // A name decoded from the embedded data is used first; the effect list's text item is the
        // fallback, then "".
        get
        {
            string name = ReadEncodedName(Content.UncompressedData);
            if (name != null)
                return name;

            AttributeItem item = effectList.GetTextItem();
            if (item != null)
                return item.GetValue();

            return "";
        }
        // The setter only changes the text item and does not touch the embedded data, so the
        // getter can still return the decoded name afterwards.
        set
        {
            AttributeItem item = effectList.GetTextItem();
            if (item != null)
                item.SetValue(value);
        }
    }

    public string Title
    {
        get
        {
            AttributeItem item = effectList.GetTitleItem();
            if (item == null)
                return "";

            return item.GetValue();
        }
        set
        {
            AttributeItem item = effectList.GetTitleItem();
            if (item != null)
                item.SetValue(value);
        }
    }

    /// <summary>
    /// Gets or sets the alternate text string for the multimedia file.
    /// </summary>
    public string Description
    {
        get
        {
            AttributeItem item = effectList.GetDescriptionItem();
            if (item == null)
                return "";

            return item.GetValue();
        }
        set
        {
            AttributeItem item = effectList.GetDescriptionItem();
            if (item != null)
                item.SetValue(value);
        }
    }

    /// <summary>
    /// Skips entries that are not BinaryBlob2 and counts name matches across the record's entries.
    /// The last matching name is kept, and it is returned only when exactly two matches were
    /// counted; otherwise the result is null.
    /// </summary>
    private static string FindEntryName(PresentationFile file)
    {
        IEnumerator entries = file.GetCurrentRecord().GetEntries().GetEnumerator();
        string found = null;
        int matches = 0;

        while (entries.MoveNext())
        {
            NamedTreeNode node = entries.Current as NamedTreeNode;
            if (node == null || !(node is BinaryBlob2))
                continue;

            string name = node.Name;
            if (name.Equals(""))
                matches++;

            if (name.ToLower().Equals(""))
            {
                found = name;
                matches++;
            }

            if (name.Equals(""))
            {
                found = name;
                matches++;
            }
        }

        if (matches != 2 || found == null)
            return null;

        return found;
    }

    /// <summary>
    /// Parsing errors are logged and treated as "no name", so corrupt data yields null rather than
    /// an exception. Data.Length is read before the length check, so null data is not accepted.
    /// </summary>
    private static string ReadEncodedName(byte[] data)
    {
        byte[] bytes = data;
        PresentationFile file = null;
        string entryName = null;

        if (data.Length > 0)
        {
            try
            {
                MemoryStream stream = new MemoryStream(bytes, false);
                file = new PresentationFile(stream);
                entryName = FindEntryName(file);
            }
            catch (Exception ex)
            {
                GraphicsUtils.LogException(ex);
            }
        }

        if (entryName == null)
            return null;

        bytes = ((BinaryBlob2)file.GetCurrentRecord().GetEntry(entryName)).GetData();
        if (!entryName.Equals(""))
            return null;

        // The record is read as a 16-bit kind at offset 4 that must equal 2. The text starts at
        // offset 6 and is decoded with code page 1250.
        int last = bytes.Length - 1;
        int offset = 4;
        short kind = EndianBinaryCodec.ReadInt16At(bytes, offset);
        if (kind != 2)
            return null;

        offset += 2;
        MemoryStream output = new MemoryStream(256);
        // Copies until a zero byte or the end of the array. Bytes 'A','B',0 starting at offset 6
        // give "AB".
        while (offset <= last && bytes[offset] != 0)
        {
            output.WriteByte(bytes[offset++]);
        }

        output.Close();
        return Encoding.GetEncoding(1250).GetString(output.ToArray());
    }

    public byte[] Payload
    {
        get
        {
            return Content.Contents;
        }
        // A missing manifest resource throws before anything changes. Otherwise the image is
        // registered and its id set before the content is rewritten.
        set
        {
            Stream resource = Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Concat(PresentationDocument.Label, ""));
            if (resource == null)
                throw new ProcessingException("");

            int imageId = GetOwner().GetContext().AnimationSet.AddImage(new ImagePart2(GetOwner().GetContext(), resource));
            SetImageId(imageId);
            byte[] data = Content.UncompressedData;
            PresentationFile file = null;
            string entryName = null;

            if (data.Length > 0)
            {
                try
                {
                    MemoryStream stream = new MemoryStream(data, false);
                    file = new PresentationFile(stream);
                    entryName = FindEntryName(file);
                }
                catch (Exception ex)
                {
                    GraphicsUtils.LogException(ex);
                }
            }

            // When the data cannot be opened as a container or has no matching entry, the new
            // bytes replace the contents directly.
            if (entryName == null)
            {
                Content.Contents = value;
                return;
            }

            // Builds a fresh container with the data entry, named as before and holding the new
            // value, followed by a copy of the old info entry's bytes.
            PresentationFile rebuilt = new PresentationFile();
            BinaryBlob2 dataEntry = new BinaryBlob2(entryName);
            dataEntry.SetData(value);
            rebuilt.GetCurrentRecord().AddEntry(dataEntry);
            BinaryBlob2 infoEntry = new BinaryBlob2("");
            infoEntry.SetData(((BinaryBlob2)file.GetCurrentRecord().GetEntry("")).GetData());
            rebuilt.GetCurrentRecord().AddEntry(infoEntry);
            MemoryStream output = new MemoryStream();
            rebuilt.Save(output);
            output.Close();
            Content.Contents = output.ToArray();
        }
    }

    public bool Repeating
    {
        get
        {
            // Only FirstValue 1 means "not repeating", so 0 or 4 both read as true. The setter
            // writes only 4 or 1.
            return effectList.GetProperties().FirstValue != 1;
        }
        set
        {
            effectList.GetProperties().FirstValue = value ? 4 : 1;
        }
    }

    public bool IsTimed
    {
        get
        {
            // Timed means a positive SecondValue; 0 or negative is untimed.
            return effectList.GetProperties().SecondValue > 0;
        }
    }

    public string SourceText
    {
        get
        {
            // Untimed effects report "" without reading Content; TargetText does the same.
            if (!IsTimed)
                return "";

            return Content.MultiLineText;
        }
    }

    public string TargetText
    {
        get
        {
            if (!IsTimed)
                return "";

            return Content.PlainText;
        }
    }

    public EdgeKind Delay
    {
        get
        {
            // Timing is stored only when the effect list is a DurationNode. Otherwise the getter
            // returns the default kind and the setter does nothing.
            DurationNode node = effectList as DurationNode;
            if (node != null)
                return (EdgeKind)node.GetTiming().Value;

            return default(EdgeKind);
        }
        set
        {
            DurationNode node = effectList as DurationNode;
            if (node != null)
                node.GetTiming().Value = (int)value;
        }
    }
}
