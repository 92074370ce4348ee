/*
 * Declares a delegate shape for writing one sheet-protection attribute, plus enums naming cell
 * value kinds and formula kinds.
 */
using System.Xml;
using MellaRio;

internal partial class SheetXmlWriter
{
	private delegate void AttributeWriter(XmlWriter writer, string attributeName, SheetProtectionType protection, bool defaultValue, SheetProtectionType flag);

	public enum CellType
	{
		Boolean = 0,
		Error = 1,
		inlineStr = 2,
		Number = 3,
		SharedString = 4,
		str = 5,
		Date = 6,
	}

	public enum FormulaType
	{
		array = 0,
		dataTable = 1,
		normal = 2,
		shared = 3,
	}
}
