/// <summary>
/// Serializes/deserializes data point marker style.
/// </summary>
internal class MarkerSymbol : ChartElement
{
	internal MarkerSymbolType Symbol;

	internal MarkerSymbol()
	{
	}

	#region ReadWrite

	internal override byte[] ToBytes()
	{
		// The enum is cast straight to its byte value, the same number SetSymbol takes back, so
		// SetSymbol((byte)s) restores any listed symbol s.
		WriteValue(ElementIds.MarkerSymbolValue, (byte?)(byte)this.Symbol);

		return Stream.ToArray();
	}

	/// <summary>
	/// Accepts only a byte that equals one of the twelve listed MarkerSymbolType members; any other
	/// byte falls through the switch and leaves Symbol and the has-value flag as they were. Returns
	/// this so calls can be chained.
	/// </summary>
	internal MarkerSymbol SetSymbol(byte value)
	{
		switch ((MarkerSymbolType)value)
		{
			case MarkerSymbolType.Circle:
				this.Symbol = MarkerSymbolType.Circle;
				this.SetHasValue(true);
				break;

			case MarkerSymbolType.Dash:
				this.Symbol = MarkerSymbolType.Dash;
				this.SetHasValue(true);
				break;

			case MarkerSymbolType.Diamond:
				this.Symbol = MarkerSymbolType.Diamond;
				this.SetHasValue(true);
				break;

			case MarkerSymbolType.Dot:
				this.Symbol = MarkerSymbolType.Dot;
				this.SetHasValue(true);
				break;

			case MarkerSymbolType.None:
				this.Symbol = MarkerSymbolType.None;
				this.SetHasValue(true);
				break;

			case MarkerSymbolType.Picture:
				this.Symbol = MarkerSymbolType.Picture;
				this.SetHasValue(true);
				break;

			case MarkerSymbolType.Plus:
				this.Symbol = MarkerSymbolType.Plus;
				this.SetHasValue(true);
				break;

			case MarkerSymbolType.Square:
				this.Symbol = MarkerSymbolType.Square;
				this.SetHasValue(true);
				break;

			case MarkerSymbolType.Star:
				this.Symbol = MarkerSymbolType.Star;
				this.SetHasValue(true);
				break;

			case MarkerSymbolType.Triangle:
				this.Symbol = MarkerSymbolType.Triangle;
				this.SetHasValue(true);
				break;

			case MarkerSymbolType.X:
				this.Symbol = MarkerSymbolType.X;
				this.SetHasValue(true);
				break;

			case MarkerSymbolType.Auto:
				this.Symbol = MarkerSymbolType.Auto;
				this.SetHasValue(true);
				break;
		}
		return this;
	}

	internal bool ParseSymbol(string value)
	{
		// The flag is set first and cleared only in the final else. A recognized name leaves it
		// true; anything else, including null or "Circle" with a capital, leaves it false with
		// Symbol unchanged. The return value tells the caller which case happened.
		this.SetHasValue(true);
		if ("circle" == value)
			this.Symbol = MarkerSymbolType.Circle;
		else if ("dash" == value)
			this.Symbol = MarkerSymbolType.Dash;
		else if ("diamond" == value)
			this.Symbol = MarkerSymbolType.Diamond;
		else if ("dot" == value)
			this.Symbol = MarkerSymbolType.Dot;
		else if ("none" == value)
			this.Symbol = MarkerSymbolType.None;
		else if ("picture" == value)
			this.Symbol = MarkerSymbolType.Picture;
		else if ("plus" == value)
			this.Symbol = MarkerSymbolType.Plus;
		else if ("square" == value)
			this.Symbol = MarkerSymbolType.Square;
		else if ("star" == value)
			this.Symbol = MarkerSymbolType.Star;
		else if ("triangle" == value)
			this.Symbol = MarkerSymbolType.Triangle;
		else if ("x" == value)
			this.Symbol = MarkerSymbolType.X;
		else if ("auto" == value)
			this.Symbol = MarkerSymbolType.Auto;
		else
			this.SetHasValue(false);

		return this.HasValue();
	}

	/// <summary>
	/// Inverse of ParseSymbol: each listed member maps back to the same lower-case name, so after
	/// ParseSymbol("star") this returns "star".
	/// </summary>
	internal string FormatSymbol(MarkerSymbolType symbol)
	{
		if (MarkerSymbolType.Circle == symbol)
			return "circle";
		if (MarkerSymbolType.Dash == symbol)
			return "dash";
		if (MarkerSymbolType.Diamond == symbol)
			return "diamond";
		if (MarkerSymbolType.Dot == symbol)
			return "dot";
		if (MarkerSymbolType.None == symbol)
			return "none";
		if (MarkerSymbolType.Picture == symbol)
			return "picture";
		if (MarkerSymbolType.Plus == symbol)
			return "plus";
		if (MarkerSymbolType.Square == symbol)
			return "square";
		if (MarkerSymbolType.Star == symbol)
			return "star";
		if (MarkerSymbolType.Triangle == symbol)
			return "triangle";
		if (MarkerSymbolType.X == symbol)
			return "x";
		if (MarkerSymbolType.Auto == symbol)
			return "auto";

		// A value that is none of the listed members, such as an arbitrary number cast to the
		// enum, gives an empty string.
		return string.Empty;
	}

	internal override void ReadXml(System.Xml.XmlNode xmlNode)
	{
		base.ReadXml(xmlNode);

		foreach  (System.Xml.XmlAttribute xmlAttribute in xmlNode.Attributes)
		{
			var val = xmlAttribute.Value;
			// There is no empty check here, unlike MarkerSize, because ParseSymbol already rejects
			// empty text by clearing the flag.
			if (xmlAttribute.LocalName == "val")
				ParseSymbol(val);
		}
	}

	internal override string ToXml(string xml)
	{
		this.StringBuilder.Append("<");
		this.StringBuilder.Append(xml);
		
		// val is written only when the flag is set, so a symbol whose text was rejected comes out
		// as a bare self-closing tag.
		if (HasValue())
		{
			this.StringBuilder.Append(" val=\"");
			this.StringBuilder.Append(FormatSymbol(Symbol));
			this.StringBuilder.Append("\"");
		}
		this.StringBuilder.Append("/>");

		return this.StringBuilder.ToString();
	}
	#endregion
}
