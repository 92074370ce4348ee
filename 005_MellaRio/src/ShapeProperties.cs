/*
 * Holds a shape's properties (transform, geometry, fill, line, effects, 3D scene, 3D shape
 * settings and a black-and-white mode) and moves them between XML and a tagged binary block. Each
 * part is optional; it is built only when its XML element or binary tag shows up, and is then
 * handed its node or buffer to read itself. The binary writer and reader share tags 0 to 6 for
 * transform, geometry, fill, line, effects, scene and 3D shape, in that order. The mode travels as
 * attribute tag 0.
 */
using System.Collections.Generic;
using System.Xml;

internal partial class ShapeProperties : ChartElement
{
    internal ShapeTransform Transform;

    internal ShapeGeometry Geometry;

    internal FillProperties Fill;

    internal LineProperties Line;

    internal EffectList Effects;

    internal Scene3D Scene;

    internal Shape3D Properties3D;

    /// <summary>
    /// Set from the bwMode attribute as a preset name, or from binary attribute tag 0 as a preset
    /// byte.
    /// </summary>
    internal ColorMode BwMode;

    internal List<Effect> Extensions;

    internal ShapeProperties()
    {
    }

    internal ShapeProperties(string name): base(name)
    {
    }

    internal override void ReadBinary(PacketBuffer buffer)
    {
        long end = buffer.GetReadPosition() + buffer.ReadInt32() + 4;
        // One byte is skipped, then the attribute run is read up to the closing marker; tag 0
        // carries the mode as a single byte, and any other tag ends the loop.
        buffer.SkipRead(1L);
        byte tag;
        while ((tag = buffer.ReadByte()) != OfficeValueConverters.SecondaryByteLimit)
        {
            if (tag == 0)
            {
                BwMode = new ColorMode();
                BwMode.SetPreset(buffer.ReadByte());
            }
            else
            {
                break;
            }
        }
        // Each part block reads its own length, so the loop steps from part to part until end; an
        // unknown tag byte is consumed without reading a body.
        while (buffer.GetReadPosition() < end)
        {
            switch (buffer.ReadByte())
            {
                case 0:
                    Transform = new ShapeTransform("a:xfrm");
                    Transform.ReadBinary(buffer);
                    break;
                case 1:
                    // ShapeGeometry writes preset XML only when string_0 is "prstGeom", which its
                    // ReadBinary sets for a kind 1 block.
                    Geometry = new ShapeGeometry("a:geometry");
                    Geometry.ReadBinary(buffer);
                    break;
                case 2:
                    Fill = new FillProperties();
                    Fill.ReadBinary(buffer);
                    break;
                case 3:
                    Line = new LineProperties("a:ln");
                    Line.vmethod_10(buffer);
                    break;
                case 4:
                    Effects = new EffectList();
                    Effects.vmethod_10(buffer);
                    break;
                case 5:
                    Scene = new Scene3D("a:scene3d");
                    Scene.ReadBinary(buffer);
                    break;
                case 6:
                    Properties3D = new Shape3D("a:sp3d");
                    Properties3D.ReadBinary(buffer);
                    break;
            }
        }
        buffer.SeekRead(end);
    }

    internal override byte[] ToBinary()
    {
        class61_0.WriteByte(OfficeValueConverters.PrimaryByteLimit);
        vmethod_18(0, BwMode);
        class61_0.WriteByte(OfficeValueConverters.SecondaryByteLimit);
        method_10(0, Transform);
        method_8(1, Geometry);
        method_8(2, Fill);
        method_10(3, Line);
        method_8(4, Effects);
        method_10(5, Scene);
        method_10(6, Properties3D);
        return class61_0.GetTrimmedBuffer();
    }

    internal override void ParseXml(XmlNode node)
    {
        base.ParseXml(node);
        if (node.Attributes != null && node.Attributes.Count > 0)
        {
            foreach (XmlAttribute attribute in node.Attributes)
            {
                if (attribute.LocalName == "bwMode")
                {
                    BwMode = new ColorMode();
                    BwMode.PresetName = attribute.Value;
                }
            }
        }
        // A repeated or alternative element replaces the earlier part; for fills, the last of the
        // six fill elements wins.
        foreach (XmlNode child in node.ChildNodes)
        {
            switch (child.LocalName)
            {
                case "blipFill":
                case "solidFill":
                case "noFill":
                case "pattFill":
                case "gradFill":
                case "grpFill":
                    Fill = new FillProperties();
                    Fill.LoadFromXml(child);
                    break;
                case "custGeom":
                case "prstGeom":
                    // Built without a name, so the preset or custom choice rests on string_0 after
                    // base.ParseXml inside ShapeGeometry.ParseXml.
                    Geometry = new ShapeGeometry();
                    Geometry.ParseXml(child);
                    break;
                case "ln":
                    Line = new LineProperties("a:ln");
                    Line.vmethod_7(child);
                    break;
                case "effectLst":
                case "effectDag":
                    Effects = new EffectList();
                    Effects.vmethod_7(child);
                    break;
                case "sp3d":
                    Properties3D = new Shape3D("a:sp3d");
                    Properties3D.LoadXml(child);
                    break;
                case "scene3d":
                    Scene = new Scene3D("a:scene3d");
                    Scene.ParseXml(child);
                    break;
                case "xfrm":
                    Transform = new ShapeTransform("a:xfrm");
                    Transform.ReadXml(child);
                    break;
            }
        }
    }

    internal override string ToXml(string tagName)
    {
        stringBuilder_0.Append("<").Append(tagName);
        vmethod_19("bwMode", BwMode);
        stringBuilder_0.Append(">");
        // Parts go to vmethod_39 in the order xfrm, geometry, fill, ln, then effects, scene3d and
        // sp3d, the sequence of the spPr schema; when Effects is null, an empty effectLst is
        // written in its place.
        vmethod_39(Transform, null);
        vmethod_39(Geometry, null);
        vmethod_39(Fill, null);
        vmethod_39(Line, null);
        if (Effects != null)
        {
            stringBuilder_0.Append(Effects.vmethod_5());
        }
        else
        {
            stringBuilder_0.Append("<a:effectLst/>");
        }
        vmethod_39(Scene, null);
        vmethod_39(Properties3D, null);
        stringBuilder_0.Append("</").Append(tagName).Append(">");
        return stringBuilder_0.ToString();
    }
}
