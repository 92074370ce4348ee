/*
 * Holds a paragraph's properties and moves them to and from XML: an optional spacing child, a
 * choice child that wraps one of two item types under a stored name, and an auto-fit extension.
 * ReadElement fills these fields from an XmlReader, and WriteXml writes the non-null ones back out
 * in a fixed order. Initialize binds the private create and set methods to delegates, which the
 * public factory and setter properties return. The create methods refuse to run when their child
 * already exists, so each child is built at most once through them.
 */
using System;
using System.IO;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;


#pragma warning disable 1591

internal class ParagraphProperties : XmlElementBase2
{
	#region delegate
	public delegate void ParagraphPropertiesAction(ParagraphProperties properties);

	public delegate void ParagraphPropertiesCallback(ParagraphProperties properties);

	public delegate ParagraphProperties ParagraphPropertiesFactory();



	#endregion

	#region Method

	// Delegate that creates Spacing
	public SpacingElement.SpacingFactory SpacingFactory
	{
		[System.Diagnostics.DebuggerStepThrough]
		get
		{
			// Null until Initialize has run, since the field is assigned only there.
			return spacingFactory;
		}
	}

	// Delegate that sets Spacing
	public SpacingElement.SpacingSetter SpacingSetter
	{
		[System.Diagnostics.DebuggerStepThrough]
		get
		{
			return spacingSetter;
		}
	}
	
	// Initalize object of Spacing
	SpacingElement CreateSpacing()
	{
		// A second call throws rather than replacing the existing child, while SetSpacing replaces
		// it without any check.
		if(spacing != null)
			throw new Exception(TextLineFormatCollection.DecryptString("", 11));
		spacing = new SpacingElement();
		return spacing;
	}

	// Set object of Spacing
	void SetSpacing(SpacingElement value)
	{
		spacing = value;
	}

	// Delegate that creates Extension
	public AutoFitBase.AutoFitCreator ExtensionFactory
	{
		[System.Diagnostics.DebuggerStepThrough]
		get
		{
			return extensionFactory;
		}
	}

	// Delegate that sets Extension
	public AutoFitBase.AutoFitAssigner ExtensionSetter
	{
		[System.Diagnostics.DebuggerStepThrough]
		get
		{
			return extensionSetter;
		}
	}
	
	// Initalize object of Extension
	AutoFitBase CreateExtension()
	{
		if(extension != null)
			throw new Exception(TextLineFormatCollection.DecryptString("", 7));
		// The field is typed as AutoFitElement, so this factory always produces that concrete type
		// even though it returns AutoFitBase.
		extension = new AutoFitElement();
		return extension;
	}

	// Set object of Extension
	void SetExtension(AutoFitBase value)
	{
		// The cast throws InvalidCastException for any other AutoFitBase subtype; null passes
		// through and clears the extension.
		extension = (AutoFitElement)value;
	}

	// Delegate that creates Choice
	public ChildElement.ElementHandler ChoiceFactory
	{
		[System.Diagnostics.DebuggerStepThrough]
		get
		{
			return choiceFactory;
		}
	}
	
	// Initalize object of Choice
	ChildElement CreateChoice(String name)
	{
		// Like the other factories, this refuses to replace a choice that already exists.
		if(choice != null)
			throw new Exception(TextLineFormatCollection.DecryptString("", 8));

		// The requested name selects which of the two item types is wrapped, and that name is
		// stored in the ChildElement so WriteXml can later pick the matching type; any other name
		// throws with the name appended to the message.
		if (name == TextLineFormatCollection.DecryptString("", 8))
			choice = ChildElement.Create<ChoiceItemOne>(TextLineFormatCollection.DecryptString("", 8), new ChoiceItemOne());
		else if (name == TextLineFormatCollection.DecryptString("", 8))
			choice = ChildElement.Create<ChoiceItemTwo>(TextLineFormatCollection.DecryptString("", 8), new ChoiceItemTwo());
		else
			throw new Exception(TextLineFormatCollection.DecryptString("", 8) + name);

		return choice;
	}

	#endregion
	// Define Spacing
	public SpacingElement Spacing
	{
		[System.Diagnostics.DebuggerStepThrough]
		get
		{
			return spacing;
		}
	}
	
	// Define Choice
	public ChildElement Choice
	{
		[System.Diagnostics.DebuggerStepThrough]
		get
		{
			return choice;
		}
		[System.Diagnostics.DebuggerStepThrough]
		set
		{
			// Unlike Spacing and Extension, Choice can be replaced directly with no check for an
			// existing value.
			choice = value;
		}
	}
	
	// Define Extension
	public AutoFitElement Extension
	{
		[System.Diagnostics.DebuggerStepThrough]
		get
		{
			return extension;
		}
	}

	SpacingElement spacing;
	ChildElement choice;
	AutoFitElement extension;
	SpacingElement.SpacingFactory spacingFactory;
	SpacingElement.SpacingSetter spacingSetter;
	ChildElement.ElementHandler choiceFactory;
	AutoFitBase.AutoFitCreator extensionFactory;
	AutoFitBase.AutoFitAssigner extensionSetter;

	/// <summary>Initialize instance for <see cref="ParagraphProperties"/> class.</summary>
	public ParagraphProperties(System.Xml.XmlReader reader)
		: base(reader)
	{
	}

	/// <summary>Initialize instance for <see cref="ParagraphProperties"/> class.</summary>
	public ParagraphProperties()
	{
	}
	

	#region Extended

	/// <summary>Create delegates of child elements.</summary>
	protected override void Initialize()
	{
		// Binding the private methods to delegates lets outside code build or attach children
		// through the public properties without reaching the fields.
		spacingFactory = new SpacingElement.SpacingFactory(CreateSpacing);
		spacingSetter = new SpacingElement.SpacingSetter(SetSpacing);
		choiceFactory = new ChildElement.ElementHandler(CreateChoice);
		extensionFactory = new AutoFitBase.AutoFitCreator(CreateExtension);
		extensionSetter = new AutoFitBase.AutoFitAssigner(SetExtension);
	}

	protected override void Finish()
	{
	}

	protected override void Cleanup()
	{
	}
	
	/// <summary>Read value of variable from reader.</summary>
	protected override void ReadElement(System.Xml.XmlReader reader)
	{		
		String name = reader.LocalName;
		ReadAttributes(reader);
		// An empty element has no children or end tag, so reading further would consume nodes that
		// belong to the parent.
		if (reader.IsEmptyElement)
			return;

		Boolean skipped = false;
		String childName;
		
		// After Skip the reader already sits on the next node, so the flag stops Read from being
		// called and that node from being passed over; the EOF check ends the loop when Skip
		// reaches the end of input.
		while (skipped && !reader.EOF || reader.Read())
		{
			if (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.LocalName == name)
			{
				break;
			}

			skipped = false;
			// Text, whitespace and comments between child elements are ignored.
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
				continue;

			childName = reader.LocalName;
			if (childName == null)
			{
				reader.Skip();
				skipped = true;
			}
			else if (childName == TextLineFormatCollection.DecryptString("", 0))
			{
				// Each child is built from the reader at its start tag; a later child of the same
				// kind replaces the earlier one.
				spacing = new SpacingElement(reader);
			}
			else if (childName == TextLineFormatCollection.DecryptString("", 0))
			{
				choice = ChildElement.Create<ChoiceItemOne>(TextLineFormatCollection.DecryptString("", 0), new ChoiceItemOne(reader));
			}
			else if (childName == TextLineFormatCollection.DecryptString("", 0))
			{
				choice = ChildElement.Create<ChoiceItemTwo>(TextLineFormatCollection.DecryptString("", 0), new ChoiceItemTwo(reader));
			}
			else if (childName == TextLineFormatCollection.DecryptString("", 0))
			{
				extension = new AutoFitElement(reader);
				// The flag is set here, so the next pass examines the reader's current node
				// without calling Read first.
				skipped = true;
			}
			else
			{
				reader.Skip();
				skipped = true;
			}
		}
	}

	private void ReadAttributes(System.Xml.XmlReader reader)
	{
	}

	/// <summary>Write Value of Variable into Writer with Parameter name.</summary>
	public override void WriteXml(string prefix, System.Xml.XmlWriter writer, string localName)
	{
		// Children are written as spacing, then choice, then extension, and any that is null is
		// left out.
		writer.WriteStartElement(prefix, localName, null);
		if (spacing != null)
			spacing.WriteXml(TextLineFormatCollection.DecryptString("", 8), writer, TextLineFormatCollection.DecryptString("", 8));
		if (choice != null)
		{
			// The stored name decides which concrete type GetValue is asked for, and it also
			// serves as the written element's local name.
			String choiceName = choice.GetName();
			if (choiceName == TextLineFormatCollection.DecryptString("", 8))
				choice.GetValue<ChoiceItemOne>().WriteXml(TextLineFormatCollection.DecryptString("", 8), writer, choice.GetName());
			else if (choiceName == TextLineFormatCollection.DecryptString("", 8))
				choice.GetValue<ChoiceItemTwo>().WriteXml(TextLineFormatCollection.DecryptString("", 8), writer, choice.GetName());
		}
		if (extension != null)
			extension.WriteXml(TextLineFormatCollection.DecryptString("", 8), writer, TextLineFormatCollection.DecryptString("", 8));
		writer.WriteEndElement();
	}
	#endregion 

}
