/*
 * Holds the 3D scene settings of a shape (camera, light rig and backdrop) and moves them between
 * XML and a tagged binary block. Each part is optional and is created only when its XML child or
 * its binary tag appears. The binary writer and reader share tags 0, 1 and 2 for camera, light rig
 * and backdrop.
 */
using System.Xml;

internal class Scene3D : ChartElement
{
    internal Camera CameraInfo;

    internal LightRig LightRigInfo;

    internal Backdrop BackdropInfo;

    internal Scene3D(string name): base(name)
    {
    }

    internal override byte[] ToBinary()
    {
        class61_0.WriteByte(OfficeValueConverters.PrimaryByteLimit);
        // The attribute run between the two marker bytes is left empty, since the scene has no
        // attributes of its own.
        class61_0.WriteByte(OfficeValueConverters.SecondaryByteLimit);
        method_10(0, CameraInfo);
        method_10(1, LightRigInfo);
        method_10(2, BackdropInfo);
        return class61_0.GetTrimmedBuffer();
    }

    internal override void ReadBinary(PacketBuffer buffer)
    {
        long end = buffer.GetReadPosition() + buffer.ReadInt32() + 4;
        // Skips one byte, then discards bytes up to the closing marker, passing over the empty
        // attribute run that ToBinary writes.
        buffer.SkipRead(1L);
        while (buffer.ReadByte() != OfficeValueConverters.SecondaryByteLimit)
        {
        }
        // Each child block reads its own length, so the loop steps from block to block until end;
        // a tag other than 0, 1 or 2 is consumed without reading a body.
        while (buffer.GetReadPosition() < end)
        {
            switch (buffer.ReadByte())
            {
                case 0:
                    CameraInfo = new Camera();
                    CameraInfo.ReadBinary(buffer);
                    break;
                case 1:
                    LightRigInfo = new LightRig();
                    LightRigInfo.ReadBinary(buffer);
                    break;
                case 2:
                    BackdropInfo = new Backdrop();
                    BackdropInfo.ReadBinary(buffer);
                    break;
            }
        }
        buffer.SeekRead(end);
    }

    internal override void ParseXml(XmlNode node)
    {
        base.ParseXml(node);
        // A repeated child element replaces the object built for an earlier one.
        foreach (XmlNode child in node.ChildNodes)
        {
            switch (child.LocalName)
            {
                case "camera":
                    CameraInfo = new Camera();
                    CameraInfo.LoadXml(child);
                    break;
                case "lightRig":
                    LightRigInfo = new LightRig();
                    LightRigInfo.LoadXml(child);
                    break;
                case "backdrop":
                    BackdropInfo = new Backdrop();
                    BackdropInfo.LoadXml(child);
                    break;
            }
        }
    }

    internal override string ToXml()
    {
        // The tag name is built from string_1 and string_0 joined by a colon.
        return ToXml(string_1 + ":" + string_0);
    }

    internal override string ToXml(string tagName)
    {
        // Parts left null are omitted, and those present are written under fixed a: tag names
        // whatever tagName is.
        stringBuilder_0.Append("<").Append(tagName).Append(">");
        if (CameraInfo != null)
        {
            stringBuilder_0.Append(CameraInfo.ToXml("a:camera"));
        }
        if (LightRigInfo != null)
        {
            stringBuilder_0.Append(LightRigInfo.ToXml("a:lightRig"));
        }
        if (BackdropInfo != null)
        {
            stringBuilder_0.Append(BackdropInfo.ToXml("a:backdrop"));
        }
        stringBuilder_0.Append("</").Append(tagName).Append(">");
        return stringBuilder_0.ToString();
    }
}
