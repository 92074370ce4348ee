/*
 * Applies a chart's theme data and draws its user-drawn shapes, reading both from parts that the
 * chart part links to through relationships. Each method walks the chart part's relationships,
 * keeps only those whose type matches the compared string, and resolves the target through the
 * package part table. Font and color schemes come from a theme override part when the chart space
 * declares one; colors otherwise come from the parent's theme. User shapes are gathered into a
 * single group and drawn at positions derived from the chart's own bounds.
 */
using System.Drawing;
using System.Xml;
using Spire.Presentation;
using ColorScheme = Spire.Presentation.Drawing.ColorScheme;
using SchemeColor = Spire.Presentation.Drawing.SchemeColor;

internal partial class PresentationChart : ChartElementBase, Spire.Presentation.Charts.IChart {
    /// <summary>
    /// Does nothing unless the chart space has a theme override. There is no early return, so when
    /// several relationships match, each one loads a fresh FontScheme and the last one is what the
    /// chart keeps.
    /// </summary>
    private void LoadFontScheme(PresentationChart chart) {
        if (chartPart.Document.ChartSpace.ThemeOverride == null) {
            return;
        }

        foreach (PropertyEntry entry in chartPart.GetRelationships()) {
            if (entry.GetRelationType() != "") {
                continue;
            }

            PartEntry part = (PartEntry)Presentation.DocumentPackage.PartTable.Entries[entry.GetTarget()];
            PartContent content = (PartContent)part.Content;
            chart.FontScheme = new Spire.Presentation.FontScheme();
            chart.FontScheme.Load(content.GetDocument(), "", "");
        }
    }

    private void LoadColorScheme(ChartModel model) {
        // The twelve slots are filled in a fixed order: light 1, dark 1, light 2, dark 2, accents
        // 1 to 6, hyperlink and followed hyperlink. Both sources below fill them in the same
        // order, so the model sees one layout either way.
        Color[] colorScheme = new Color[12];

        if (chartPart.Document.ChartSpace.ThemeOverride != null) {
            foreach (PropertyEntry entry in chartPart.GetRelationships()) {
                if (entry.GetRelationType() != "") {
                    continue;
                }

                PartEntry part = (PartEntry)Presentation.DocumentPackage.PartTable.Entries[entry.GetTarget()];
                PartContent content = (PartContent)part.Content;
                ColorScheme themeColorScheme = new ColorScheme(this);
                themeColorScheme.Load(content.GetDocument(), "", "");
                colorScheme[0] = themeColorScheme.Light1.Color;
                colorScheme[1] = themeColorScheme.Dark1.Color;
                colorScheme[2] = themeColorScheme.Light2.Color;
                colorScheme[3] = themeColorScheme.Dark2.Color;
                colorScheme[4] = themeColorScheme.Accent1.Color;
                colorScheme[5] = themeColorScheme.Accent2.Color;
                colorScheme[6] = themeColorScheme.Accent3.Color;
                colorScheme[7] = themeColorScheme.Accent4.Color;
                colorScheme[8] = themeColorScheme.Accent5.Color;
                colorScheme[9] = themeColorScheme.Accent6.Color;
                colorScheme[10] = themeColorScheme.HyperlinkColor.Color;
                colorScheme[11] = themeColorScheme.FollowedHyperlink.Color;
                // IsInitialized is set only on this theme-override path, not on the fallback paths
                // below.
                IsInitialized = true;
                model.SetColorScheme(colorScheme);
                // The model receives one more than GetChartStyle returns; for example, a style of
                // 1 is passed as 2. The fallback path below passes the same value.
                model.SetChartStyle((int)GetChartStyle() + 1);
                // Only the first matching relationship is used, and the parent's theme is then
                // skipped entirely.
                return;
            }
        }

        // Without a color mapping, the theme's colors are read directly by slot. With a mapping,
        // each slot is resolved through GetThemeColor, with Background1 and Text1 standing in for
        // light 1 and dark 1, and Background2 and Text2 for light 2 and dark 2.
        if (Parent.ColorMapping == null) {
            colorScheme[0] = Parent.Theme.ColorScheme.Light1.Color;
            colorScheme[1] = Parent.Theme.ColorScheme.Dark1.Color;
            colorScheme[2] = Parent.Theme.ColorScheme.Light2.Color;
            colorScheme[3] = Parent.Theme.ColorScheme.Dark2.Color;
            colorScheme[4] = Parent.Theme.ColorScheme.Accent1.Color;
            colorScheme[5] = Parent.Theme.ColorScheme.Accent2.Color;
            colorScheme[6] = Parent.Theme.ColorScheme.Accent3.Color;
            colorScheme[7] = Parent.Theme.ColorScheme.Accent4.Color;
            colorScheme[8] = Parent.Theme.ColorScheme.Accent5.Color;
            colorScheme[9] = Parent.Theme.ColorScheme.Accent6.Color;
            colorScheme[10] = Parent.Theme.ColorScheme.HyperlinkColor.Color;
            colorScheme[11] = Parent.Theme.ColorScheme.FollowedHyperlink.Color;
        } else {
            colorScheme[0] = Parent.GetThemeColor(SchemeColor.Background1).Color;
            colorScheme[1] = Parent.GetThemeColor(SchemeColor.Text1).Color;
            colorScheme[2] = Parent.GetThemeColor(SchemeColor.Background2).Color;
            colorScheme[3] = Parent.GetThemeColor(SchemeColor.Text2).Color;
            colorScheme[4] = Parent.GetThemeColor(SchemeColor.Accent1).Color;
            colorScheme[5] = Parent.GetThemeColor(SchemeColor.Accent2).Color;
            colorScheme[6] = Parent.GetThemeColor(SchemeColor.Accent3).Color;
            colorScheme[7] = Parent.GetThemeColor(SchemeColor.Accent4).Color;
            colorScheme[8] = Parent.GetThemeColor(SchemeColor.Accent5).Color;
            colorScheme[9] = Parent.GetThemeColor(SchemeColor.Accent6).Color;
            colorScheme[10] = Parent.GetThemeColor(SchemeColor.Hyperlink).Color;
            colorScheme[11] = Parent.GetThemeColor(SchemeColor.FollowedHyperlink).Color;
        }

        model.SetColorScheme(colorScheme);
        model.SetChartStyle((int)GetChartStyle() + 1);
    }

    private void DrawGroupShapes(RenderContext2 context, RenderContext4 bounds) {
        // Does nothing unless the chart space declares user shapes.
        if (chartPart.Document.ChartSpace.UserShapes == null) {
            return;
        }

        foreach (PropertyEntry entry in chartPart.GetRelationships()) {
            if (entry.GetRelationType() != "") {
                continue;
            }

            PartEntry part = (PartEntry)Presentation.DocumentPackage.PartTable.Entries[entry.GetTarget()];
            XmlPartElement drawing = (XmlPartElement)part.Content;
            XmlNodeList anchors = drawing.GetElementsByTagName("dgm:pt", "http://schemas.openxmlformats.org/drawingml/2006/main");
            // Every shape from all anchors of this drawing part goes into one group, which is
            // drawn once after the loop.
            GroupShape group = new GroupShape(Parent);

            foreach (ElementNode anchor in anchors) {
                ElementNode from = anchor.GetChild("", "");

                // The anchor offsets are fractions of the chart's size and default to 0 when the
                // node is absent. TryParse also leaves 0 when the text does not parse, which
                // places the shape at the chart's top-left corner.
                float x_Float = 0f;
                ElementNode xNode = from.GetChild("x", "");
                if (xNode != null) {
                    float.TryParse(xNode.InnerText, out x_Float);
                }

                float y_Float = 0f;
                ElementNode yNode = from.GetChild("y", "");
                if (yNode != null) {
                    float.TryParse(yNode.InnerText, out y_Float);
                }

                XmlNodeList shapeNodes = anchor.GetElementsByTagName(ControlInfo.ShapeElementName, "http://schemas.openxmlformats.org/drawingml/2006/main");
                foreach (ElementNode shapeNode in shapeNodes) {
                    Shape gotShape = group.Shapes.AddFromXml(Parent, shapeNode, (LoadContext)null);
                    // For example, with Width 400, x 0.25 and Left 50, the shape's Left becomes
                    // 400 × 0.25 + 50 = 150.
                    gotShape.Left = Width * x_Float + Left;
                    gotShape.Top = Height * y_Float + Top;

                    // Each shape added from a shape node is treated as a text shape, so its first
                    // paragraph can receive default text settings.
                    TextShape2 textShape = (TextShape2)gotShape;

                    // An unset font height reads as NaN and is given 11 points, so the text
                    // renders at a concrete size.
                    if (float.IsNaN(textShape.GetTextFrame().Paragraphs[0].ParagraphProperties.DefaultTextRangeProperties.FontHeight)) {
                        textShape.GetTextFrame().Paragraphs[0].ParagraphProperties.DefaultTextRangeProperties.FontHeight = 11f;
                    }

                    // A shape without a style gets a new one with black font color.
                    if (textShape.ShapeStyle == null) {
                        textShape.shapeStyle = new ShapeStyle();
                        textShape.ShapeStyle.FontColor.Color = Color.Black;
                    }
                }

                XmlNodeList pictureNodes = anchor.GetElementsByTagName(PictureXmlData.ElementName, "http://schemas.openxmlformats.org/drawingml/2006/main");
                foreach (ElementNode pictureNode in pictureNodes) {
                    // Pictures are placed with the same offsets as shapes but get none of the text
                    // defaults.
                    Shape gotShape = group.Shapes.AddFromXml(Parent, pictureNode, (LoadContext)null);
                    gotShape.Left = Width * x_Float + Left;
                    gotShape.Top = Height * y_Float + Top;
                }
            }

            // Only the first matching relationship is drawn, because the method returns right
            // after drawing its group.
            group.Draw(context, bounds);
            return;
        }
    }
}
