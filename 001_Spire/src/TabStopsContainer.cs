/*
 * Wraps a single tab stop list element for XML reading and writing. ReadElement builds the list
 * from a child named longhandOverride and skips every other child element, while Finish supplies
 * an empty list. WriteXml always writes the list as the only child.
 */
using System;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;


#pragma warning disable 1591

internal class TabStopsContainer : XmlElementBase2
{
	#region delegate

	public delegate TabStopsContainer TabStopsFactory();
	public delegate void TabStopsHandler(TabStopsContainer container);
	public delegate void TabStopsCallback(TabStopsContainer container);
	#endregion

	/// <summary>
	/// Created empty by Finish and replaced when a longhandOverride child is read; WriteXml
	/// dereferences it, so it must be non-null by then.
	/// </summary>
	private TabStopsElement tabStops;		

	/// <summary>Initialize instance for <see cref="TabStopsContainer"/> class.</summary>
	public TabStopsContainer(System.Xml.XmlReader reader)
		: base(reader)
	{
	}			

	/// <summary>Initialize instance for <see cref="TabStopsContainer"/> class.</summary>
	public TabStopsContainer()
	{
	}

	#region Extended

	protected override void Initialize()
	{
	}

	/// <summary>Reset value of variable.</summary>
	protected override void Finish()
	{
		// Gives TabStops and WriteXml an empty list to work with once this has run, even when no
		// child was read.
		tabStops = new TabStopsElement();
	}

	protected override void Cleanup()
	{
	}

	/// <summary>Read value of variable from reader.</summary>
	protected override void ReadElement(System.Xml.XmlReader reader)
	{			
		String name = reader.LocalName;
		ReadAttributes(reader);
		if (reader.IsEmptyElement)
			return;

		Boolean skipped = false;

		while (skipped && !reader.EOF || reader.Read())
		{
			if (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.LocalName == name)
			{
				break;
			}

			skipped = false;
			if (reader.NodeType == System.Xml.XmlNodeType.Element)
			{
				switch (reader.LocalName)
				{
					// Only this child name is recognised; it is read without setting the flag, so
					// the loop's Read then advances past it.
					case "longhandOverride":
						tabStops = new TabStopsElement(reader);
						break;
					default:
						reader.Skip();
						skipped = true;
						break;
				}
			}
		}
	}

	private void ReadAttributes(System.Xml.XmlReader reader)
	{
	}

	/// <summary>Write Value of Variable into Writer with Parameter name.</summary>
	public override void WriteXml(string prefix, System.Xml.XmlWriter writer, string localName)
	{
		writer.WriteStartElement(prefix, localName, null);
		// The list is written unconditionally as the element's only child.
		tabStops.WriteXml(TextLineFormatCollection.DecryptString("", 1), writer, TextLineFormatCollection.DecryptString("", 1));
		writer.WriteEndElement();
	}
	#endregion 

	public TabStopsElement TabStops
	{
		[System.Diagnostics.DebuggerStepThrough]
		get
		{
			return tabStops;
		}
	}

}
