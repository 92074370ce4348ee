/*
 * Maps a shape-attribute element to and from a node. One method copies the node's attributes into
 * the fields, and the other writes the fields back under the same attribute names. Each method
 * then passes the node on to the base class. The ShapeTypeNames table, built once in the static
 * constructor, links the text of the geom attribute to the ShapeType value held in Geometry. Field
 * names do not match the attributes they carry; for example, IsAnimated holds noChangeAspect and
 * Index holds rotate.
 */
using System;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal class ShapeAttributesElement : EffectSerializerBase
{
    /// <summary>
    /// Namespace passed with the attribute names in both the reading and the writing method.
    /// </summary>
    internal const string RelationshipNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

    internal bool IsAnimated;

    internal bool IsLooping;

    internal bool IsReversed;

    internal float Scale;

    internal ShapeType Geometry;

    /// <summary>
    /// Set when geom holds the text undefined; Geometry is then forced to None and the name table
    /// is not consulted.
    /// </summary>
    internal bool IsUndefined;

    internal int Index;

    /// <summary>
    /// Name table shared by all instances for converting the geom attribute; it is filled once by
    /// the static constructor.
    /// </summary>
    internal static readonly NamedIndexList ShapeTypeNames;

    /// <summary>
    /// Starts as an empty string rather than null, so the id attribute always has a string value to
    /// write.
    /// </summary>
    internal string RelationshipId = "";
    /// <summary>
    /// Despite its name, this method reads. Each field is taken from the node's attribute of the
    /// given name, and each call passes a fallback value of false, 0, an empty string or -1.
    /// </summary>
    internal override void WriteTo(ElementNode A_0)
    {
        RelationshipId = A_0.__nd4735e3a265e16eee03f5971(RelationshipNamespace, "id", "");
        IsAnimated = A_0.__nd4735e3a265e16eee03f5971(RelationshipNamespace, "noChangeAspect", false);
        IsLooping = A_0.__nd4735e3a265e16eee03f5971(RelationshipNamespace, "noMove", false);
        IsReversed = A_0.__nd4735e3a265e16eee03f5971(RelationshipNamespace, "noResize", false);
        Scale = A_0.__n4b227777d4dd1fc61c6f884f(RelationshipNamespace, "adj", 0f);
        // The undefined marker is checked with an unqualified attribute lookup before the name
        // table is tried. Any other text goes through ShapeTypeNames, and the fallback -1 is cast
        // to ShapeType.
        if (A_0.GetAttribute("geom", "") == "undefined")
        {
            IsUndefined = true;
            Geometry = ShapeType.None;
        }
        else
        {
            Geometry = (ShapeType)A_0.bbg(ShapeTypeNames, RelationshipNamespace, "geom", -1);
        }
        Index = A_0.bbi(RelationshipNamespace, "rotate", 0);
        // The base class reads its own part only after this element's fields are set.
        base.WriteTo(A_0);
    }

    /// <summary>
    /// Writes each field back under the attribute it was read from, passing the same fallback
    /// values the reading side uses.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(ElementNode A_0)
    {
        A_0.SetAttribute(RelationshipNamespace, "id", RelationshipId);
        A_0.bbg(RelationshipNamespace, "noChangeAspect", IsAnimated, false);
        A_0.bbg(RelationshipNamespace, "noMove", IsLooping, false);
        A_0.bbg(RelationshipNamespace, "noResize", IsReversed, false);
        A_0.bbi(RelationshipNamespace, "adj", Scale, 0f);
        // An undefined shape writes geom with no value instead of a table name, matching the
        // undefined branch of the reading method.
        if (IsUndefined)
        {
            A_0.SetAttribute(RelationshipNamespace, "geom");
        }
        else
        {
            A_0.bbg(ShapeTypeNames, RelationshipNamespace, "geom", (int)Geometry, -1);
        }

        A_0.bbg(RelationshipNamespace, "rotate", Index, 0);
        // The base class's attributes are written after this element's own.
        base.__n5feceb66ffc86f38d952786c(A_0);
    }

    static ShapeAttributesElement()
    {
        // The name list is built once, before any instance is used. Geometry values are exchanged
        // with these names in both methods, so changing or reordering entries affects how geom
        // text maps to ShapeType.
        ShapeTypeNames = new NamedIndexList(1, new string[] { "Rectangle", "RoundRectangle", "Ellipse", "Diamond", "IsoscelesTriangle", "RightTriangle", "Parallelogram", "Trapezoid", "Hexagon", "Octagon", "Plus", "Star5", "RightArrow", "Home", "Smiley", "Heart", "FoldedCorner", "LeftRightArrow", "Sun", "Moon", "UpDownArrow", "Arc", "DoubleBrace", "DoubleBracket", "LeftArrow", "UpArrow", "LeftBrace", "LeftBracket", "Cylinder", "Magnifier", "Note", "Droplet", "Pie", "UTurnArrow", "LeftRightUpArrow", "StraightConnector1", "Decagon", "Can", "UpDownArrowCallout", "Homeplate", "Plaque", "Sun12", "Sun16", "Sun32", "CurvedDownArrow", "StarPoints12", "StarPoints16", "StarPoints24", "PlainText", "FontwareText", "TextArchUpPour", "TextArchDown", "TextCanDown", "TextCircle", "TextButton", "TextArchUpPourC", "TextArchDownC", "TextCanDownC", "TextCircleC", "TextButtonC", "TextArchUpPourD", "TextArchDownD", "TextCanDownD", "TextCircleD", "TextButtonD", "TextArchUpPourT", "TextArchDownT", "TextCanDownT", "TextCircleT", "TextButtonT", "TextArchUpPourA", "TextArchDownA", "TextCanDownA", "TextCircleA", "TextButtonA", "TextArchUpPourW", "TextArchDownW", "TextCanDownW", "TextCircleW", "TextButtonW", "LineInverse", "Pyramid", "FlowChartAlternateProcess", "FlowChartPredefinedProcess", "FlowChartOffpageConnector", "LeftCurvedRightArrow", "Actionbutton_Help", "Actionbutton_BackPrevious", "Actionbutton_End", "Actionbutton_Information", "Blank", "DDText6", "Double_LeftArrow", "Double_RightArrow", "FlowChartAlternateProcess_", "FlowChart_Connector", "FlowChart_DelayedDecision", "FlowChart_Document", "FlowChart_ExtractInput", "FlowChart_ExtractMerge", "FlowChart_ExtractOr", "FlowChart_InputOutput", "FlowChart_Internal_Storage", "FlowChart_Magnetic_Disk", "FlowChart_ManualInput", "FlowChart_ManualOperation", "FlowChart_MergeInput", "Flowchart_Merge", "FlowChart_MultipleDocuments", "FlowChart_OffpageConnector", "FlowChart_OnlineStorage", "FlowChart_OrInput", "Flowchart_ORInput", "FlowChart_Predefined_Process", "FlowChart_PunchedTape", "FlowChart_Sequential_Access", "FlowChart_SortInput", "FlowChart_Stored_Data", "FlowchartSummingJunction", "Down_Ribbon", "UP_Ribbon", "CurvedUPArrow", "Actionbutton_Sound", "defaultwhiteRect", "CU_StarRatPoints12", "Currency", "CurvedLeftArrow", "CurvedRightArrow", "WPMoonPlaque", "WPHomePlate", "Triangle", "Cube", "Frame", "SouthWestArrow", "NorthEastArrow", "Lightning_Bolt", "Cloud_Callout", "Cloud", "UpArrowCallout", "Citation", "Double_Bracket", "Double_Brace", "Spectrum", "RoundedRectangularCallout", "RectangularCallout", "OvalCallout", "KidSmiley", "FrowningFace", "Action_Button_Document", "Description", "Diagram", "Flash", "CupBottom", "CanBottom", "Stop_Sign", "No", "DoubleWave", "Wave", "VerticleScroll", "HorizontalScroll", "RoundedRect", "FlexRect", "Ellipsis", "ExplosionPoints", "ExplosionPoints16", "EclipseCanvasPoints", "EclipsePathPoints", "EllipsePoints", "EllipseFlatPoints", "Snip1", "Snip2", "Snip3", "Plus+", "X", "Du", "E", "Delta", "S", "Z", "Q", "P", "OpenBook", "C", "A", "B", "SP1", "SP2" });
        return;
    }
    /// <summary>
    /// Fields keep their defaults until the reading method fills them.
    /// </summary>
    public ShapeAttributesElement()
    {
    }
}
