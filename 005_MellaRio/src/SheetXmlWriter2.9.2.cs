internal partial class SheetXmlWriter2
{
	/// <summary>
	/// Writes an empty element named "r:" plus tagName, whose only attribute is r:id set to the
	/// given id.
	/// </summary>
	private static void WriteRelationEmptyElementWithChildID(System.Xml.XmlTextWriter xmlWr, string tagName, string id)
	{
		xmlWr.WriteStartElement("r:" + tagName, null);
		xmlWr.WriteAttributeString("r:id", id);
		xmlWr.WriteEndElement();
	}

	/// <summary>
	/// Same as above, but the caller supplies the prefix in place of "r".
	/// </summary>
	private static void WriteRelationEmptyElementWithChildID(System.Xml.XmlTextWriter xmlWr, string typeName, string tagName, string id)
	{
		xmlWr.WriteStartElement(typeName + ":" + tagName, null);
		xmlWr.WriteAttributeString("r:id", id);
		xmlWr.WriteEndElement();
	}

	/// <summary>
	/// Here the caller chooses both the prefix and the attribute name.
	/// </summary>
	private static void WriteRelationEmptyElementWithChildID(System.Xml.XmlTextWriter xmlWr, string qualifiedName, string tagName, string attributeName, string id)
	{
		xmlWr.WriteStartElement(qualifiedName + ":" + tagName, null);
		xmlWr.WriteAttributeString(attributeName, id);
		xmlWr.WriteEndElement();
	}

	/// <summary>
	/// When akrq() is 0 and akro() is null the result is "thin". Otherwise akro() wins whenever it
	/// is set, and only then is akrq() formatted through ValueFormatter.anhp.
	/// </summary>
	private string getBorderStyleAttribute(AttributeBag border)
	{
		if (border.akrq() == 0 && border.akro() == null)
		{
			return "thin";
		}
		if (border.akro() != null)
		{
			return border.akro();
		}
		return ValueFormatter.anhp(border.akrq());
	}

	/// <summary>
	/// An empty string is returned when aebl() holds. Otherwise aebz() is used if non-null, else
	/// aebp() is formatted through ValueFormatter.anhp.
	/// </summary>
	private string getPatternAttribute(BorderRecord2 patternValue)
	{
		if (patternValue.aebl())
		{
			return "";
		}
		if (patternValue.aebz() != null)
		{
			return patternValue.aebz();
		}
		return ValueFormatter.anhp(patternValue.aebp());
	}

	/// <summary>
	/// Negative tint is checked first, so it decides the result if both checks would hold; with
	/// neither, the result is 0.
	/// </summary>
	private static int min(CellData3 pixel)
	{
		if (pixel.HasNegativeTint())
		{
			return 30000;
		}
		if (pixel.HasPositiveTint())
		{
			return -25000;
		}
		return 0;
	}

	/// <summary>
	/// Two nulls match, and a null first argument never matches a non-null second. A non-null first
	/// argument with a null second counts as a match. Otherwise MatchesColorData decides.
	/// </summary>
	private static bool equals(CellData3 pixel, CellData3 p)
	{
		if (pixel == null)
		{
			return p == null;
		}
		if (p == null)
		{
			return true;
		}
		return pixel.MatchesColorData(p);
	}
}
