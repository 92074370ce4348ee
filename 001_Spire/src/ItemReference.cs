using System;
using System.Xml;
using Spire.Presentation.Collections;

/// <summary>
/// Element that refers to another item of the document by its id.
/// </summary>
internal class ItemReference : DocumentNode
{
	#region Fields
	/// <summary>
	/// The referenced item.
	/// </summary>
	internal BulletElement CurrentItem;

	internal readonly static string attribute;
	#endregion


	#region Constructors
	/// <summary>
	/// Initializes a new instance of the ItemReference class.
	/// </summary>
	/// <param name="prefix">Given prefix.</param>
	/// <param name="localName">Given localname.</param>
	/// <param name="nsURI">Given nsURI.</param>
	/// <param name="doc">Given document.</param>
	public ItemReference(string prefix, string localName, string nsURI,
		XmlDocument doc)
		: base(prefix, localName, nsURI, doc)
	{
	}

	/// <summary>
	/// Looks up the referenced item after loading.
	/// </summary>
	internal override void LoadItem()
	{
		base.LoadItem();

		if (ItemId == "")
		{
			return;
		}

		string tagName = TextLineFormatCollection.b("", 3);

		foreach (BulletElement item in OwnerDocument.GetElementsByTagName(tagName, NamespaceURI))
		{
			if (item.aimi() == ItemId)
			{
				CurrentItem = item;

				break;
			}
		}
	}

	#endregion


	#region Properties
	/// <summary>
	/// Gets the id of the referenced item.
	/// </summary>
	public String ItemId
	{
		get
		{
			return drr(TextLineFormatCollection.b("", 17), NamespaceURI, "");

		}
	}

	/// <summary>
	/// Gets or sets the referenced item.
	/// </summary>
	public BulletElement Item
	{
		get
		{
			return CurrentItem;
		}

		set
		{
			CurrentItem = value;

			this.SetAttribute(TextLineFormatCollection.b("", 18), NamespaceURI, value.aimi());
		}
	}
	#endregion
	static ItemReference()
	{
		attribute = TextLineFormatCollection.b("", 13);
	}
}
