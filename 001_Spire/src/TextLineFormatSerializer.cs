internal partial class TextLineFormatSerializer
{
	internal ElementNode RootElement;
	internal LayoutValueModel RightInset;
	internal LayoutValueModel BottomInset;
	internal LayoutValueModel LeftInset;
	internal LayoutValueModel TopInset;
	internal RowCode BoldToggle;
	internal RowCode ItalicToggle;
	internal RowCode UnderlineToggle;
	internal RowCode StrikeToggle;
	internal BulletSerializer2 BulletWriter;

	internal static string ElementName;

	/// <summary>
	/// The four insets start as values tagged with a LengthUnit. Only bold and italic get an
	/// explicit Off default here; underline and strike keep the enum's default value.
	/// </summary>
	internal TextLineFormatSerializer()
	{
		RightInset = new LayoutValueModel(LengthUnit.Right);
		BottomInset = new LayoutValueModel(LengthUnit.Bottom);
		LeftInset = new LayoutValueModel(LengthUnit.Left);
		TopInset = new LayoutValueModel(LengthUnit.Top);
		BoldToggle = RowCode.Off;
		ItalicToggle = RowCode.Off;
	}

	internal void ReadTextLineFormat(ElementNode node)
	{
		ElementNode toggle;
		node = node.GetChild(ElementName, node.NamespaceURI);
		RootElement = node.GetChild("", node.NamespaceURI);
		// Each inset is read only when its child exists; otherwise it keeps the value set up in
		// the constructor.
		if (node.GetChild("", node.NamespaceURI) != null)
		{
			RightInset.ReadValue(node);
		}
		if (node.GetChild("", node.NamespaceURI) != null)
		{
			BottomInset.ReadValue(node);
		}
		if (node.GetChild("", node.NamespaceURI) != null)
		{
			LeftInset.ReadValue(node);
		}
		if (node.GetChild("", node.NamespaceURI) != null)
		{
			TopInset.ReadValue(node);
		}
		toggle = node.GetChild("", node.NamespaceURI);
		if (toggle != null)
		{
			// A toggle becomes On only when its attribute equals the fixed literal. A present
			// element with any other value yields Off, and a missing element leaves the earlier
			// value in place.
			BoldToggle = (toggle.GetAttribute("", "") == "") ? RowCode.On : RowCode.Off;
		}
		toggle = node.GetChild("", node.NamespaceURI);
		if (toggle != null)
		{
			ItalicToggle = (toggle.GetAttribute("", "") == "") ? RowCode.On : RowCode.Off;
		}
		toggle = node.GetChild("", node.NamespaceURI);
		if (toggle != null)
		{
			UnderlineToggle = (toggle.GetAttribute("", "") == "") ? RowCode.On : RowCode.Off;
		}
		toggle = node.GetChild("", node.NamespaceURI);
		if (toggle != null)
		{
			StrikeToggle = (toggle.GetAttribute("", "") == "") ? RowCode.On : RowCode.Off;
		}
		if (node.GetChild(BulletSerializer2.BulletElementName, node.NamespaceURI) != null)
		{
			BulletWriter = new BulletSerializer2();
			BulletWriter.ReadBullet(node);
		}
	}

	/// <summary>
	/// Output order is bullet, toggles, insets, then the raw root element. This differs from the
	/// read order, but reading finds children by name.
	/// </summary>
	internal void WriteTextLineFormat(ElementNode node)
	{
		ElementNode toggle;
		node = node.AddChild(ElementName, node.NamespaceURI);
		if (BulletWriter != null)
		{
			BulletWriter.WriteBullet(node);
		}
		// Toggles are written only when On, so an Off toggle produces no element at all.
		if (BoldToggle == RowCode.On)
		{
			toggle = node.AddChild("", node.NamespaceURI);
			toggle.SetAttribute("", (BoldToggle == RowCode.On) ? "" : "");
		}
		if (ItalicToggle == RowCode.On)
		{
			toggle = node.AddChild("", node.NamespaceURI);
			toggle.SetAttribute("", (ItalicToggle == RowCode.On) ? "" : "");
		}
		if (UnderlineToggle == RowCode.On)
		{
			toggle = node.AddChild("", node.NamespaceURI);
			toggle.SetAttribute("", (UnderlineToggle == RowCode.On) ? "" : "");
		}
		if (StrikeToggle == RowCode.On)
		{
			toggle = node.AddChild("", node.NamespaceURI);
			toggle.SetAttribute("", (StrikeToggle == RowCode.On) ? "" : "");
		}
		// NaN marks an unset inset, and such insets are left out of the output.
		if (!float.IsNaN(RightInset.Value))
		{
			RightInset.WriteValue(node);
		}
		if (!float.IsNaN(BottomInset.Value))
		{
			BottomInset.WriteValue(node);
		}
		if (!float.IsNaN(LeftInset.Value))
		{
			LeftInset.WriteValue(node);
		}
		if (!float.IsNaN(TopInset.Value))
		{
			TopInset.WriteValue(node);
		}
		// The stored root child is appended last, after all the generated children.
		if (RootElement != null)
		{
			node.AppendChild(RootElement);
		}
	}

	static TextLineFormatSerializer()
	{
		ElementName = "";
	}
}
