/*
 * Holds a theme override with optional color, font and format schemes, loaded from a binary part
 * and written back to it. The loading constructor or Load parses the part's XML and keeps the
 * part, linking it back to this object. Serialize later clears the part's root and rewrites the
 * schemes, or creates a fresh part when none was loaded. On both paths the static excluded-key
 * table is applied to the part's settings.
 */
using System.Collections;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal partial class ThemeOverridePart : IActivePresentation
{
	internal const string RelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/themeOverride";
	private IActivePresentation presentation;

	private ColorScheme colorScheme;
	private FontScheme fontScheme;
	private FormatScheme formatScheme;
	private BinaryPart part;
	private static readonly Hashtable excludedKeys;

	internal ThemeOverridePart(IActivePresentation owner)
	{
		presentation = owner;
	}

	internal ThemeOverridePart(IActivePresentation owner, ContextBase context, BinaryPart sourcePart) : this(owner)
	{
		Load(context, sourcePart);
	}

	internal void Load(ContextBase context, BinaryPart sourcePart)
	{
		CommentsPartWriter document = new CommentsPartWriter(context);

		// Loads the source part's content into the new document before its root is read.
		context.ᜀ(document, sourcePart.tmk, null,
			false, false, false);

		ReadSchemes(document.ᜈ());

		document.ᜎ.SetExcludedKeys(excludedKeys);
		part = document.ᜍ;
		part.ᜇ = this;
	}

	private void ReadSchemes(XmlElementNode node)
	{
		string namespaceUri = TextLineFormatCollection.b("", 3);

		// Each scheme is created only when its element is present, so any that are absent stay
		// null.
		if (node.ᜀ(TextLineFormatCollection.b("", 3), namespaceUri) != null)
		{
			colorScheme = new ColorScheme(this);
			colorScheme.ᜁ(node, TextLineFormatCollection.b("", 3), namespaceUri);
		}

		if (node.ᜀ(TextLineFormatCollection.b("", 3), namespaceUri) != null)
		{
			fontScheme = new FontScheme();
			fontScheme.ᜁ(node, TextLineFormatCollection.b("", 3), namespaceUri);
		}

		if (node.ᜀ(TextLineFormatCollection.b("", 3), namespaceUri) != null)
		{
			formatScheme = new FormatScheme(this);
			formatScheme.ᜁ(node, TextLineFormatCollection.b("", 3), namespaceUri);
		}
	}

	internal string Serialize()
	{
		// With no scheme at all, any existing part is emptied and null is returned instead of
		// part.tmk.
		if (AreSchemesMissing)
		{
			if (part != null)
			{
				part.ᜅ.ᜈ().RemoveAll();
			}
			return null;
		}

		if (part != null)
		{
			part.ᜅ.ᜈ().RemoveAll();
		}
		else
		{
			ContextBase context = ((_Presentation)ᜀ()).ᜀ.vxe;
			part = context.ᜁ(TextLineFormatCollection.b("", 1), TextLineFormatCollection.b("", 1),
				TextLineFormatCollection.b("", 1));

			part.ᜇ = this;

			// A new part gets its own document, linked both ways and seeded with initial XML, and
			// uses the same excluded-key table that Load applies.
			part.ᜅ = new CommentsPartWriter(context);

			part.ᜅ.ᜍ = part;
			part.ᜅ.LoadXml(TextLineFormatCollection.b("", 1));

			part.ᜅ.ᜎ = new SettingCollection(excludedKeys);
		}

		WriteSchemes(part.ᜅ.ᜈ());
		return part.tmk;
	}

	private void WriteSchemes(XmlElementNode node)
	{
		string namespaceUri = TextLineFormatCollection.b("", 18);

		// Only non-null schemes are written, in color, font, format order.
		if (colorScheme != null)
		{
			colorScheme.ᜀ(node, TextLineFormatCollection.b("", 18), namespaceUri);
		}

		if (fontScheme != null)
		{
			fontScheme.ᜀ(node, TextLineFormatCollection.b("", 18), namespaceUri);
		}

		if (formatScheme != null)
		{
			formatScheme.ᜀ(node, TextLineFormatCollection.b("", 18), namespaceUri);
		}
	}

	public ColorScheme ColorSchemeValue
	{
		get { return colorScheme; }
	}

	public FontScheme FontSchemeValue
	{
		get { return fontScheme; }
	}

	public FormatScheme FormatSchemeValue
	{
		get { return formatScheme; }
	}

	internal ColorScheme GetOrCreateColorScheme()
	{
		// Created lazily so that callers can edit colors on an override that had no color scheme.
		if (colorScheme == null)
		{
			colorScheme = new ColorScheme(this);
		}
		return colorScheme;
	}

	internal bool AreSchemesMissing
	{
		get
		{
			if (colorScheme != null)
				return false;
			if (fontScheme != null)
				return false;
			// True only when all three schemes are null.
			return formatScheme == null;
		}
	}

	Presentation IActivePresentation.Presentation
	{
		get { return presentation.Presentation; }
	}

	static ThemeOverridePart()
	{
		string[] keys = new string[] {
			"http://schemas.openxmlformats.org/officeDocument/2006/relationships/theme",
		};
		excludedKeys = SettingCollection.CreateKeyTable(keys);
	}
}
