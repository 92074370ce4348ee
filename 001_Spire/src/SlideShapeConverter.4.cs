/*
 * Loads fonts embedded in presentation XML and makes each style variant available for rendering.
 * For every embedded font with a typeface name, the name is registered with the font services.
 * Then each regular, bold, italic or bold-italic variant is read from its related part, decoded
 * and installed. Each decoded variant is also loaded into a GDI+ private font collection stored in
 * a shared family table. The IsActive flag cannot be switched on while a source is attached.
 */
using System;
using System.Collections;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex.General.Paper.Drawing.Fonts.TrueType;

internal sealed partial class SlideShapeConverter
{
	internal void LoadFontElements(XmlElementNode XmlElem)
	{
		XmlElementNode xmlNode_ = null;
		string text = null;
		XmlElementNode[] array = null;
		string namespaceURI = this.akel.NamespaceURI;
		XmlElementNode[] array2 = XmlElem.GetElements("p:embeddedFont", namespaceURI);
		int num = 0;
		// An embedded font with no p:font child or an empty typeface is skipped without
		// registering anything.
		while (num < array2.Length)
		{
			xmlNode_ = array2[num];
			text = string.Empty;
			array = xmlNode_.GetElements("p:font", namespaceURI);
			if (array.Length > 0)
			{
				text = array[0].GetAttribute("typeface");
			}
			if (!string.IsNullOrEmpty(text))
			{
				// The typeface is registered with no font bytes before its style variants are
				// loaded.
				FontServices.GetInstance().RegisterFont(text, (byte[])null, false);
				array = xmlNode_.GetElements("p:regular", namespaceURI);
				if (array.Length > 0)
				{
					this.RegisterFont(text, "Regular", array[0]);
				}
				array = xmlNode_.GetElements("p:bold", namespaceURI);
				if (array.Length > 0)
				{
					this.RegisterFont(text, "Bold", array[0]);
				}
				array = xmlNode_.GetElements("p:italic", namespaceURI);
				if (array.Length > 0)
				{
					this.RegisterFont(text, "Italic", array[0]);
				}
				array = xmlNode_.GetElements("p:boldItalic", namespaceURI);
				if (array.Length > 0)
				{
					this.RegisterFont(text, "BoldItalic", array[0]);
				}
			}
			num++;
		}
	}

	private void RegisterFont(string EmbeddedFontName, string FontType, XmlElementNode EmbedXmlElem)
	{
		Stream stream = null;
		byte[] array = null;
		byte[] array2 = null;
		// The r:id is resolved to a part path; a missing stream or a failed decode ends the method
		// silently.
		string attribute = EmbedXmlElem.GetAttribute("r:id", this.akel.NamespaceURI);
		stream = this.aken.GetStream(FontResourceLocator.GetInstance().GetRelationship(attribute).GetTarget());
		if (stream == null)
		{
			return;
		}
		array = new byte[stream.Length];
		stream.Read(array, 0, (int)stream.Length);
		array2 = FontDecoder.Decode(array);
		if (array2 == null)
		{
			return;
		}
		FontInstaller installer = new FontInstaller();
		FontFile fontFile = installer.Install(array2, EmbeddedFontName);
		// When the installed family differs, 1033 (US English) names are written so that, for
		// example, "Arial" plus "Bold" gives the full name "Arial Bold".
		if (fontFile.GetFamilyName() != EmbeddedFontName)
		{
			NameTable namestring = new NameTable();
			namestring.Add(NameString.FontFamily, 1033, EmbeddedFontName);
			namestring.Add(NameString.FontSubFamily, 1033, FontType);
			namestring.Add(NameString.FontName, 1033, EmbeddedFontName + " " + FontType);
			fontFile.SetNameTable(namestring);
		}
		EmbeddedFontInfo value = (EmbeddedFontInfo)FontServices.GetInstance().EmbeddedFonts[EmbeddedFontName];
		if (value != null)
		{
			value.SetFontFile(fontFile);
		}
		PrivateFontCollection privateFontCollection = new PrivateFontCollection();
		// The unmanaged copy exists only for AddMemoryFont and is freed in finally, even if adding
		// fails.
		IntPtr intPtr = Marshal.AllocHGlobal(array2.Length);
		try
		{
			Marshal.Copy(array2, 0, intPtr, array2.Length);
			privateFontCollection.AddMemoryFont(intPtr, array2.Length);
			Hashtable families = FontRegistry.FontFamilies;
			// The shared table is locked while written; a later variant with the same key
			// overwrites the earlier one.
			lock (families)
			{
				families[EmbeddedFontName + " " + FontType] = privateFontCollection.Families[0];
			}
		}
		catch
		{
		}
		finally
		{
			Marshal.FreeHGlobal(intPtr);
		}
	}

	public bool IsActive
	{
		get
		{
			return this.akeq;
		}
		set
		{
			// Setting false is always allowed; true is refused only when a source exists.
			if (HasSource && value)
			{
				throw new Exception("The value cannot be enabled while a source is attached.");
			}
			this.akeq = value;
		}
	}

	public bool HasSource
	{
		get
		{
			return this.aker != null;
		}
	}
}
