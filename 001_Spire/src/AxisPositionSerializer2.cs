/// <summary>
/// Holds one ChartBaseUnitType and moves it between this object and the UnitName child of an
/// ElementNode. ReadBaseUnit steps into that child and casts the result of a lookup against
/// UnitNames to the enum. WriteBaseUnit steps into the child returned by dch and passes the enum's
/// integer through the same list.
/// </summary>
internal class AxisPositionSerializer2 {
    internal Spire.Presentation.Charts.ChartBaseUnitType BaseUnit;

    internal static string UnitName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 5);

    /// <summary>
    /// Both ReadBaseUnit and WriteBaseUnit convert through this one list, so editing its entries
    /// changes both directions at once.
    /// </summary>
    internal static readonly NamedIndexList UnitNames = new NamedIndexList(new string[] {
        Spire.Presentation.Collections.TextLineFormatCollection.b("", 5),
        Spire.Presentation.Collections.TextLineFormatCollection.b("", 5),
        Spire.Presentation.Collections.TextLineFormatCollection.b("", 5)
    });

    internal void ReadBaseUnit(ElementNode node)
    {
        node = node.dcg(UnitName, node.NamespaceURI);
        BaseUnit = (Spire.Presentation.Charts.ChartBaseUnitType)node.dcg(UnitNames,
          Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), "", 0);
    }

    internal void WriteBaseUnit(ElementNode node)
    {
        node = node.dch(UnitName, node.NamespaceURI);
        node.dcg(UnitNames, Spire.Presentation.Collections.TextLineFormatCollection.b("", 14), "", (int)BaseUnit, 0);
    }
}
