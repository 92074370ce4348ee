/*
 * Writes spreadsheet shapes as XML: a display element with move and size flags and an eight-number
 * anchor, and fill attributes for text-box shapes chosen by the fill type. Texture, picture and
 * line-pattern fills become images that are registered in a ChartDataCache and referenced through
 * a fresh id added to a RelationsCollection, so both objects must be the ones that belong to the
 * part being written. Small helpers turn colors, transparency, degrees and enum values into
 * attribute text. Several writers briefly switch the shape's Fill.FillType to SolidColor, so they
 * change the shape they write.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet.Shapes;
using System.Drawing;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System.IO;

internal abstract partial class ShapeXmlWriterBase
{
    #region Wrapped
    /// <summary>
    /// Subclasses write one whole shape; the chart data holder and relations are passed on so fills
    /// that need images can register them.
    /// </summary>
    public abstract void Serialize(XmlWriter A_0, XlsShape A_1, ChartDataHolder A_2, RelationsCollection A_3);

    public abstract void Serialize(XmlWriter A_0, System.Type A_1);

    /// <summary>
    /// Builds the anchor as eight space-separated integers from the shape's ClientAnchor. Each of
    /// four anchor values is followed by a second number that dnr computes from that value plus one
    /// and a partner value.
    /// </summary>
    protected static string GetAnchorString(XlsShape A_0)
    {
        AnchorInfo clientAnchorStruct = A_0.ClientAnchor;

        int left = clientAnchorStruct.alxs();

        // The first two calls to dnr pass true and the last two pass false; the anchor values and
        // their partners are paired as alxs/alxw, alxt/alxz, alxv/alxy and alxq/alya.
        int positiveRight = A_0.dnr(left + 1, clientAnchorStruct.alxw(), true);
        var positiveLeft = left.ToString();
        var positiveRight2 = positiveRight.ToString();

        int top = clientAnchorStruct.alxt();

        int positiveBottom = A_0.dnr(top + 1, clientAnchorStruct.alxz(), true);
        var positiveTop = top.ToString();
        var positiveBottom2 = positiveBottom.ToString();

        int bottom = clientAnchorStruct.alxv();

        // positiveRight and positiveBottom are reused for the third and fourth results; their
        // earlier values were already turned into strings, so the reuse loses nothing.
        positiveRight = A_0.dnr(bottom + 1, clientAnchorStruct.alxy(), false);
        var negativeRight = bottom.ToString();
        var negativeBottom = positiveRight.ToString();

        int right = clientAnchorStruct.alxq();

        positiveBottom = A_0.dnr(right + 1, clientAnchorStruct.alya(), false);
        var negativeLeft = right.ToString();
        var negativeTop = positiveBottom.ToString();
        // The output order is alxs, its derived value, alxv, its derived value, alxt, its derived
        // value, alxq, its derived value, which is not the order in which they were computed;
        // consumers read the values by position.
        var anchor = string.Join(" ", new string[8] { positiveLeft, positiveRight2, negativeRight, negativeBottom, positiveTop, positiveBottom2, negativeLeft, negativeTop });

        return anchor;
    }

    /// <summary>
    /// Writes one display element whose attribute holds A_2, then the move-with-cell and
    /// size-with-cell flags as bool text ("True"/"False"), then the anchor string.
    /// </summary>
    protected void WriteDisplay(XmlWriter A_0, XlsShape A_1, string A_2)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        if (A_1 == null)
        {
            throw new ArgumentNullException("");
        }

        string anchor;
        A_0.WriteStartElement("", "");
        A_0.WriteAttributeString("", A_2);
        A_0.WriteElementString("", "", A_1.IsMoveWithCell.ToString());
        A_0.WriteElementString("", "", A_1.IsSizeWithCell.ToString());
        anchor = GetAnchorString(A_1);
        A_0.WriteElementString("", "", anchor);
        // Subclasses add their own children here, inside the element, before it is closed; the
        // base hook writes nothing.
        WriteDisplayContent(A_0, A_1);
        A_0.WriteEndElement();
    }

    /// <summary>
    /// Empty hook called by WriteDisplay just before the display element is closed.
    /// </summary>
    protected virtual void WriteDisplayContent(XmlWriter A_0, XlsShape A_1)
    {
    }

    /// <summary>
    /// Writes nothing at all when the shape has no fill. Otherwise it opens one fill element,
    /// writes attributes for the fill type and closes the element. Fill types not listed in the
    /// switch leave that element without attributes.
    /// </summary>
    protected virtual void WriteTextBoxShape(XmlWriter A_0, XlsShape A_1, ChartDataHolder A_2, RelationsCollection A_3)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        if (A_1 == null)
        {
            throw new ArgumentNullException("");
        }

        if (A_1.HasFill)
        {
            // The shape is read through TextBoxShapeBase because the fill writers below take that
            // type.
            TextBoxShapeBase textbox = A_1 as TextBoxShapeBase;
            A_0.WriteStartElement("", "");
            ShapeFillType fillType = textbox.Fill.FillType;
            switch (fillType)
            {
                case ShapeFillType.SolidColor:
                    WriteSolidFillColor(A_0, textbox);
                    break;
                case ShapeFillType.Gradient:
                    WriteGradientFill(A_0, textbox);
                    break;
                case ShapeFillType.Picture:
                    A_0.WriteAttributeString("", "");
                    // Only the image-based fills need the cache, so aqsi is called only in these
                    // branches.
                    ChartDataCache dataCache = A_2.aqsi();
                    WritePictureFill(A_0, textbox, dataCache, A_3);
                    break;
                case ShapeFillType.Texture:
                    A_0.WriteAttributeString("", "");
                    dataCache = A_2.aqsi();
                    WriteTextureFill(A_0, textbox, dataCache, A_3);
                    WriteFillOpacity(A_0, textbox);
                    break;
                case ShapeFillType.Pattern:
                    dataCache = A_2.aqsi();
                    A_0.WriteAttributeString("", "");
                    A_0.WriteAttributeString("", FormatColor(textbox.Fill.BackColor));
                    A_0.WriteAttributeString("", FormatColor(textbox.Fill.ForeColor));
                    WritePatternPicture(A_0, textbox, dataCache, A_3);
                    WriteFillOpacity(A_0, textbox);
                    break;
            }

            A_0.WriteEndElement();
        }
        return;
    }

    /// <summary>
    /// The fore color is written only when it differs from ColorConverter2.DefaultColor. The
    /// opacity attributes are always written.
    /// </summary>
    protected virtual void WriteSolidFillColor(XmlWriter A_0, TextBoxShapeBase A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        if (A_1 == null)
        {
            throw new ArgumentNullException("");
        }

        if (!IsDefaultColor(A_1.Fill.ForeColor))
        {
            var foreColor = FormatColor(A_1.Fill.ForeColor);
            A_0.WriteAttributeString("", foreColor);
        }

        WriteFillOpacity(A_0, A_1);
    }

    /// <summary>
    /// OneColor writes the back color and the gradient degree, TwoColor writes both colors, and
    /// Preset writes a name from resources. Any other gradient color type writes no attributes
    /// here, but WriteGradientDetails still runs.
    /// </summary>
    protected virtual void WriteGradientFill(XmlWriter A_0, TextBoxShapeBase A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        if (A_1 == null)
        {
            throw new ArgumentNullException("");
        }

        var gradientColorType = A_1.Fill.GradientColorType;
        switch (gradientColorType)
        {
            case GradientColorType.OneColor:
                A_0.WriteAttributeString("", FormatColor(A_1.Fill.BackColor));
                A_0.WriteAttributeString("", FormatDegree(A_1.Fill.GradientDegree));
                break;
            case GradientColorType.TwoColor:
                A_0.WriteAttributeString("", FormatColor(A_1.Fill.BackColor));
                A_0.WriteAttributeString("", FormatColor(A_1.Fill.ForeColor));
                break;
            case GradientColorType.Preset:
                A_0.WriteAttributeString("", "");
                A_0.WriteAttributeString("", GetPresetGradientName(A_1.Fill.PresetGradientType));
                break;
        }

        WriteGradientDetails(A_0, A_1);
    }

    /// <summary>
    /// A user-defined texture reuses the shape's own picture. A built-in texture is rebuilt from
    /// resource bytes keyed by the texture's integer value. Either way a new relation id is created
    /// and written with the texture name.
    /// </summary>
    protected virtual void WriteTextureFill(XmlWriter A_0, TextBoxShapeBase A_1, ChartDataCache A_2, RelationsCollection A_3)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        if (A_1 == null)
        {
            throw new ArgumentNullException("");
        }

        if (A_3 == null)
        {
            throw new ArgumentNullException("");
        }

        if (A_2 == null)
        {
            throw new ArgumentNullException("");
        }

        GradientTextureType textrue = A_1.Fill.Texture;
        if (textrue == GradientTextureType.UserDefined)
        {
            var img = A_1.Fill.Picture;
            var imgName = A_1.Fill.PictureName;
            // Reapplies the current picture and name as the custom texture before they are
            // referenced.
            A_1.Fill.CustomTexture(img, imgName);
            WriteImageReference(A_0, A_1, A_2, A_3);
        }
        else
        {
            string imgStr = ((int)textrue).ToString();
            // The resource must hold at least 25 bytes; a shorter one makes the array length
            // negative and the allocation throws.
            var buffer = XlsShapeFill.GetResData("textrue" + imgStr);
            var resBuff = new byte[buffer.Length - 25];
            Array.Copy(buffer, 25, resBuff, 0, resBuff.Length);
            var ms = new System.IO.MemoryStream();
            // The stream receives drw's output from the whole buffer first, followed by the
            // buffer's bytes after the first 25; Image.FromStream then decodes that combined
            // stream.
            XlsShapeFill.drw(ms, buffer);
            ms.Write(resBuff, 0, resBuff.Length);
            var img = Image.FromStream(ms, true, true);
            var imgName = textrue.ToString();

            // Built-in texture names come from the enum name with underscores turned into spaces;
            // for example "A_B" becomes "A B".
            imgName = imgName.Replace('_', ' ').Trim();
            var rel = A_2.mym(img, null as string);
            var id = A_3.GenerateRelationId();
            A_3[id] = new RelationEntry("/" + rel, "");
            A_0.WriteAttributeString("", "", id);
            A_0.WriteAttributeString("", "", imgName);
        }
    }

    protected virtual void WritePatternPicture(XmlWriter A_0, TextBoxShapeBase A_1, ChartDataCache A_2, RelationsCollection A_3)
    {
        throw new NotImplementedException("");
    }

    /// <summary>
    /// Writes the alpha of Fill.Transparency, read while FillType is SolidColor, then stores the
    /// picture as the custom picture and writes its relation reference.
    /// </summary>
    protected virtual void WritePictureFill(XmlWriter A_0, TextBoxShapeBase A_1, ChartDataCache A_2, RelationsCollection A_3)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        if (A_1 == null)
        {
            throw new ArgumentNullException("");
        }

        if (A_3 == null)
        {
            throw new ArgumentNullException("");
        }

        if (A_2 == null)
        {
            throw new ArgumentNullException("");
        }

        Image img = A_1.Fill.Picture;
        string imgName = A_1.Fill.PictureName;
        ShapeFillType tempFillType = A_1.Fill.FillType;
        A_1.Fill.FillType = ShapeFillType.SolidColor;
        A_0.WriteAttributeString("", FormatFixedAlpha(A_1.Fill.Transparency));
        A_1.Fill.CustomPicture(img, imgName);

        WriteImageReference(A_0, A_1, A_2, A_3);
    }

    /// <summary>
    /// Each call registers the picture in the cache and generates a new relation id, so writing the
    /// same picture twice adds two relation entries. The relation target is "/" followed by the
    /// path that mym returns.
    /// </summary>
    protected virtual void WriteImageReference(XmlWriter A_0, TextBoxShapeBase A_1, ChartDataCache A_2, RelationsCollection A_3)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        if (A_1 == null)
        {
            throw new ArgumentNullException("");
        }

        if (A_3 == null)
        {
            throw new ArgumentNullException("");
        }

        if (A_2 == null)
        {
            throw new ArgumentNullException("");
        }

        Image img = A_1.Fill.Picture;
        string imgName = A_1.Fill.PictureName;
        string imgExt = A_2.mym(img, null as string);
        string id = A_3.GenerateRelationId();
        A_3[id] = new RelationEntry("/" + imgExt, "");
        A_0.WriteAttributeString("", "", id);
        A_0.WriteAttributeString("", "", imgName);
    }

    /// <summary>
    /// Writes the start and end alpha, then attributes for the gradient style and the shading
    /// variant. Horizontal writes no angle. Vertical writes -90, Diagonl_Up writes -135, and the
    /// diagonal-down, corner and center styles write -45. From_Corner also writes a nested child
    /// element.
    /// </summary>
    protected virtual void WriteGradientDetails(XmlWriter A_0, TextBoxShapeBase A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        if (A_1 == null)
        {
            throw new ArgumentNullException("");
        }

        double angle;

        GradientStyleType xlGradientStyle;

        A_0.WriteAttributeString("", FormatFixedAlpha(A_1.Fill.TransparencyFrom));
        A_0.WriteAttributeString("", "");
        A_0.WriteAttributeString("", "");
        A_0.WriteAttributeString("", "", FormatFixedAlpha(A_1.Fill.TransparencyTo));
        angle = 0;
        xlGradientStyle = A_1.Fill.GradientStyle;
        switch (xlGradientStyle)
        {
            case GradientStyleType.Horizontal:
                angle = 0;
                A_0.WriteAttributeString("", "");
                break;
            case GradientStyleType.Vertical:
                angle = -90;
                A_0.WriteAttributeString("", "");
                // angle + "" turns the double into its text form, so -90 is written as "-90".
                A_0.WriteAttributeString("", angle + "");
                break;
            case GradientStyleType.Diagonl_Up:
                angle = -135;
                A_0.WriteAttributeString("", angle + "");
                A_0.WriteAttributeString("", "");
                break;
            case GradientStyleType.Diagonl_Down:
                angle = -45;
                A_0.WriteAttributeString("", angle + "");
                A_0.WriteAttributeString("", "");
                break;
            case GradientStyleType.From_Corner:
                angle = -45;
                A_0.WriteAttributeString("", angle + "");
                A_0.WriteAttributeString("", "");
                A_0.WriteStartElement("", "");
                A_0.WriteAttributeString("", "", "");
                A_0.WriteAttributeString("", "");
                A_0.WriteEndElement();
                break;
            case GradientStyleType.From_Center:
                angle = -45;
                A_0.WriteAttributeString("", angle + "");
                A_0.WriteAttributeString("", "");
                break;
        }

        GradientVariantsType xlVariant = A_1.Fill.GradientVariant;
        // Variant 1 writes 100, variant 3 writes 50 and variant 4 writes -50. Variant 2, like any
        // other value, adds nothing. The early returns have the same effect as break because
        // nothing follows the switch.
        switch (xlVariant)
        {
            case GradientVariantsType.ShadingVariants1:
                A_0.WriteAttributeString("", 100 + "");
                return;
            case GradientVariantsType.ShadingVariants2:

                break;
            case GradientVariantsType.ShadingVariants3:
                A_0.WriteAttributeString("", 50 + "");
                return;

            case GradientVariantsType.ShadingVariants4:
                A_0.WriteAttributeString("", (-50) + "");

                break;

        }
    }

    /// <summary>
    /// Fill.Transparency is read while FillType is temporarily SolidColor. The original type is
    /// restored right afterwards, so later code still sees the real fill type. Example:
    /// Transparency 0.25 is written as "49152f".
    /// </summary>
    protected virtual void WriteFillOpacity(XmlWriter A_0, TextBoxShapeBase A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        if (A_1 == null)
        {
            throw new ArgumentNullException("");
        }

        var tempShape = A_1.Fill.FillType;
        A_1.Fill.FillType = ShapeFillType.SolidColor;
        A_0.WriteAttributeString("", FormatFixedAlpha(A_1.Fill.Transparency));
        A_1.Fill.FillType = tempShape;
        A_0.WriteAttributeString("", "");
        A_0.WriteAttributeString("", "");
    }

    /// <summary>
    /// Patterned lines get an image reference plus the fore color. Other lines get dash-style and
    /// line-style names from ShapeStyleNames plus the fore color. A_2 and A_3 are checked only on
    /// the pattern path, inside WritePatternFill.
    /// </summary>
    protected virtual void WriteLineProperties(XmlWriter A_0, TextBoxShapeBase A_1, ChartDataCache A_2, RelationsCollection A_3)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        if (A_1 == null)
        {
            throw new ArgumentNullException("");
        }

        A_0.WriteStartElement("", "");
        if (A_1.Line.HasPattern)
        {
            WritePatternFill(A_0, A_1, A_2, A_3);
            A_0.WriteAttributeString("", FormatColor(A_1.Line.ForeColor));
        }
        else
        {
            A_0.WriteAttributeString("", GetDashStyleName(A_1.Line.DashStyle));
            A_0.WriteAttributeString("", GetLineStyleName(A_1.Line.Style));
            A_0.WriteAttributeString("", FormatColor(A_1.Line.ForeColor));
        }
        A_0.WriteEndElement();
    }

    /// <summary>
    /// Works like the built-in texture path: it loads resource bytes keyed by the pattern's integer
    /// value, rebuilds an image, registers it and writes the new relation id with the pattern's
    /// display name.
    /// </summary>
    protected virtual void WritePatternFill(XmlWriter A_0, TextBoxShapeBase A_1, ChartDataCache A_2, RelationsCollection A_3)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("");
        }

        if (A_1 == null)
        {
            throw new ArgumentNullException("");
        }

        if (A_2 == null)
        {
            throw new ArgumentNullException("");
        }

        if (A_3 == null)
        {
            throw new ArgumentNullException("");
        }

        var patternType = A_1.Line.Pattern;
        byte[] buffer, resBuff;
        string imgStr = ((int)patternType).ToString();
        buffer = XlsShapeFill.GetResData("patternType" + imgStr);
        // The resource must hold at least 25 bytes or the array allocation throws.
        resBuff = new byte[buffer.Length - 25];
        Array.Copy(buffer, 25, resBuff, 0, resBuff.Length);
        var ms = new System.IO.MemoryStream();
        XlsShapeFill.drw(ms, buffer);
        ms.Write(resBuff, 0, resBuff.Length);
        // UnitConverter.alpw builds the image from the rebuilt stream.
        var img = UnitConverter.alpw(ms);
        imgStr = patternType.ToString();
        imgStr = GetPatternName(patternType);
        var suffix = A_2.mym(img, null as string);
        var id = A_3.GenerateRelationId();
        A_3[id] = new RelationEntry("/" + suffix, "");
        A_0.WriteAttributeString("", "", id);
        A_0.WriteAttributeString("", "", imgStr);
    }

    /// <summary>
    /// Scales a 0–1 value to 0–255. Values above 0.5 are rounded half up and the rest are
    /// truncated. Example: 0.9 gives 229.5 + 0.5, which becomes 230, while 0.25 gives 63.75, which
    /// becomes 63.
    /// </summary>
    protected string FormatDegree(double transparency)
    {
        string result = null;
        if (transparency > 0.5d)
        {
            result = "" + (int)(transparency * 255d + 0.5) + "";
        }
        else
        {
            result = "" + (int)(transparency * 255d) + "";
        }

        return result;
    }

    /// <summary>
    /// Masking with 0xffffff drops the alpha byte, so only RGB is formatted. The text then goes
    /// through TrimColorPrefix and gets a leading '#'.
    /// </summary>
    protected string FormatColor(Color c)
    {
        return '#' + TrimColorPrefix((c.ToArgb() & 0xffffff).ToString(""));
    }

    /// <summary>
    /// Looks the preset's enum name up in a resource table for the current UI culture. A new
    /// ResourceManager is created on each call, and a missing key yields null from GetString.
    /// </summary>
    protected string GetPresetGradientName(GradientPresetType preType)
    {
        var resources = new System.Resources.ResourceManager("MellaRio.Core.Spreadsheet.Shapes.UOFSerialization.OdsFill.OdsFillResource", typeof(GradientResources).Assembly);
        string gradientType = resources.GetString(preType.ToString(), System.Globalization.CultureInfo.CurrentCulture);
        return gradientType;
    }

    /// <summary>
    /// Removes the first four characters of the enum name, turns underscores into spaces and trims.
    /// For example, "abcdEf_Gh" becomes "Ef Gh". A name shorter than four characters makes Remove
    /// throw.
    /// </summary>
    protected string GetPatternName(GradientPatternType pattern)
    {
        string patternName = null;
        patternName = pattern.ToString();
        patternName = patternName.Remove(0, 4);
        patternName = patternName.Replace('_', ' ');
        return patternName.Trim();
    }

    /// <summary>
    /// Turns transparency into opacity and scales it by 65536, truncating, with an "f" suffix. For
    /// example, 0 gives "65536f", 0.25 gives "49152f" and 1 gives "0f".
    /// </summary>
    protected string FormatFixedAlpha(double transparency)
    {
        transparency = 1d - transparency;
        return ((int)(transparency * 65536)) + "f";
    }

    /// <summary>
    /// Removes one character per step while the text starts with "ff", not two at a time. For
    /// example, "fffabc" becomes "ffabc", then "fabc". The loop bound uses the shrinking length, so
    /// it also stops once the string is empty.
    /// </summary>
    protected string TrimColorPrefix(string colorStr)
    {
        int count = 0;
        while (count < colorStr.Length)
        {
            if (!colorStr.StartsWith("ff"))
            {
                break;
            }

            colorStr = colorStr.Remove(0, 1);
            count++;
        }

        return colorStr;
    }

    /// <summary>
    /// Reverse lookup: fills ShapeStyleNames.hen through heq on first use, then walks keys and
    /// values in step and returns the first key whose value matches. Null means no match. The
    /// lookup depends on Keys and Values enumerating in the same order.
    /// </summary>
    protected string GetDashStyleName(ShapeDashLineStyleType dashLixnStyle)
    {
        if (ShapeStyleNames.hen == null)
        {
            ShapeStyleNames.heq();
        }

        var dic = ShapeStyleNames.hen;
        var keyEnor = dic.Keys.GetEnumerator();
        var valEnor = dic.Values.GetEnumerator();

        while (keyEnor.MoveNext())
        {
            valEnor.MoveNext();
            if (valEnor.Current == dashLixnStyle)
            {
                return keyEnor.Current;
            }
        }

        return null;
    }

    /// <summary>
    /// Same reverse lookup as GetDashStyleName, over ShapeStyleNames.hem, which is filled by hep
    /// when null.
    /// </summary>
    protected string GetLineStyleName(ShapeLineStyleType dashLixnStyle)
    {
        if (ShapeStyleNames.hem == null)
        {
            ShapeStyleNames.hep();
        }

        var dic = ShapeStyleNames.hem;
        var keyEnor = dic.Keys.GetEnumerator();
        var valEnor = dic.Values.GetEnumerator();

        while (keyEnor.MoveNext())
        {
            valEnor.MoveNext();
            if (valEnor.Current == dashLixnStyle)
            {
                return keyEnor.Current;
            }
        }

        return null;
    }

    public const string FormulaKey = "f";

    public const string TextKey = "t";

    /// <summary>
    /// Color equality compares the name and known-color state as well as ARGB, so a color with the
    /// same ARGB but created another way may not count as the default.
    /// </summary>
    public static bool IsDefaultColor(Color c)
    {
        return c == ColorConverter2.DefaultColor;
    }
    #endregion
}
