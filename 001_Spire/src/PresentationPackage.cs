/*
 * Loads a presentation package from a stream or from an embedded template, then writes it back out
 * as a new package. Load reads the shared text entries into texts, creates a CellRange2 for each
 * content entry in source.vai, and walks the root element's slide list to add each slide to
 * relationships. WriteParts registers names for the slides with the SaveContext and rebuilds the
 * text list and the slide list. It then collects every part reachable through relations, writes a
 * content-types part and writes each part's bytes. Save depends on archive, rootElement, texts and
 * relationships, which only Load sets.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using Spire.Presentation;

internal partial class PresentationPackage
{
	internal const string ResourcePrefix = "Spire.Presentation.resources.";

	internal PackageArchive archive;

	internal PresentationElement rootElement;

	private RelationshipCollection relationships;

	internal TextCollection texts;

	private string relationshipNamespace;

	internal void Load(PackageArchive source)
	{
		// -1 means no load option; the two-argument overload receives it unchanged.
		Load(source, -1);
	}

	internal void Load(PackageArchive source, int loadOption)
	{
		// The collections are recreated on each call, so loading again drops earlier slides and
		// texts.
		relationships = new RelationshipCollection(this);
		texts = new TextCollection(this);
		archive = source;
		amel = source.vaj;
		rootElement = amel.amec();
		amen = source.vak;
		if (amen != null)
		{
			// Entries are added in document order, so a string's index in texts matches its
			// entry's position.
			ElementNode[] entries = amen.ahtc().dck("", SchemaNamespace.ahtb);
			foreach (ElementNode entry in entries)
			{
				ElementNode child = entry.dcg("", SchemaNamespace.ahtb);
				if (child != null)
				{
					texts.Add(child.InnerText);
				}
				else
				{
					ElementNode[] runs = entry.dck("", SchemaNamespace.ahtb);
					string text = string.Empty;
					foreach (ElementNode run in runs)
					{
						if (run != null)
						{
							ElementNode runText = run.dcg("", SchemaNamespace.ahtb);
							text += runText.InnerText;
						}
					}
					texts.Add(text);
				}
			}
		}
		foreach (ContentEntry slideClasses in source.vai)
		{
			// The new objects are not kept here; slides are later reached by casting part.aerd.
			new CellRange2(this, slideClasses.batd(), texts, loadOption);
		}
		ElementNode slideList = rootElement.dcg("", rootElement.NamespaceURI);
		if (slideList == null)
		{
			// Without a slide list, relationships stays empty.
			return;
		}
		ElementNode[] slideEntries = slideList.dck("", rootElement.NamespaceURI);
		foreach (ElementNode slideEntry in slideEntries)
		{
			string relationId = slideEntry.GetAttribute("", "");
			// The relation id is resolved through amel's relations to a part name, and that name
			// is resolved to the archive part.
			PartEntry part = archive.vap(amel.daj().axyf(relationId).bayb());
			CellRange2 slide = (CellRange2)part.aerd;
			slide.amcz(slideEntry.GetAttribute("", ""));
			slide.amdd(slideEntry.dcg("", "", ""));
			// Adding last makes the order of relationships follow the order of the slide list.
			slide.amcz(relationships.Add(slide));
		}
	}

	internal PresentationPackage(Stream stream, int loadOption)
	{
		relationshipNamespace = "";
		try
		{
			LoadFromStream(stream, loadOption);
		}
		catch (LoadException innerException)
		{
			// Only LoadException is wrapped; other exceptions reach the caller unchanged.
			throw new DocumentReadException("", innerException);
		}
	}

	public PresentationPackage(Stream stream)
	{
		relationshipNamespace = "";
		try
		{
			LoadFromStream(stream);
		}
		catch (LoadException innerException)
		{
			throw new DocumentReadException("", innerException);
		}
	}

	private void LoadFromStream(Stream stream)
	{
		LoadFromStream(stream, -1);
	}

	private void LoadFromStream(Stream stream, int loadOption)
	{
		// A stream that can't seek is copied into memory in 4096-byte chunks, because the check
		// below must step back one byte.
		if (!stream.CanSeek)
		{
			byte[] array = new byte[4096];
			long capacity = 0L;
			MemoryStream memoryStream = new MemoryStream((int)capacity);
			int num;
			while ((num = stream.Read(array, 0, array.Length)) > 0)
			{
				memoryStream.Write(array, 0, num);
			}
			memoryStream.Seek(0L, SeekOrigin.Begin);
			stream = memoryStream;
		}
		byte b = (byte)stream.ReadByte();
		stream.Seek(-1L, SeekOrigin.Current);
		// Only a stream whose first byte is 80 is loaded; any other first byte leaves the package
		// unloaded without raising an error.
		if (b == 80)
		{
			// Resetting to 0 makes the archive read from the start even if the caller's stream
			// began mid-way.
			stream.Position = 0L;
			// Both branches behave alike, since the one-argument Load also passes -1.
			if (loadOption >= 0)
			{
				Load(new PackageArchive(stream, false), loadOption);
			}
			else
			{
				Load(new PackageArchive(stream, false));
			}
		}
	}

	public RelationshipCollection Relationships()
	{
		return relationships;
	}

	public void Save(Stream stream)
	{
		using (OutputPackage outputPackage = new OutputPackage())
		{
			// All parts are built into the OutputPackage, which is written to the stream and then
			// disposed.
			SaveContext context = new SaveContext(outputPackage, null);
			WriteParts(context);
			outputPackage.__n0b918943df0962bc7a1824c0(stream);
		}
	}

	public PresentationPackage()
	{
		// This value is later used as the namespace argument for the relation attribute of each
		// slide entry; the stream constructors use an empty string.
		relationshipNamespace = "at_least_one_slide_must_be_in_presentation_document";
		using (Stream stream = new MemoryStream(LicenseSupport.LoadResourceBytes("Spire.Presentation.resources.Template.ppt")))
		{
			Load(new PackageArchive(stream, false));
		}
	}

	private void WriteParts(SaveContext context)
	{
		// Slides are numbered from 1 in relationship order, and each number is registered under
		// the slide's part key.
		int num = 1;
		foreach (CellRange2 slide in Relationships())
		{
			context.agpd(slide.amcr.czx.aeqx, "d`fdhpÝeÛuCuucnvtd" + num++ + "d`fdhpÝeÛuCuucnvt");
		}
		texts.axpn();
		foreach (CellRange2 slide in Relationships())
		{
			slide.amcz(context);
		}
		amen = archive.vak;
		if (amen != null)
		{
			// The shared text element is cleared and rebuilt from texts in their current order.
			amen.ahtc().RemoveAll();
			foreach (string error in texts)
			{
				amen.ahtc().dch("", "", texts.axpm);
				amen.ahtc().dch("", "", texts.axpl);
				ElementNode entry = amen.ahtc().dch("", SchemaNamespace.ahtb);
				ElementNode textNode = entry.dch("", SchemaNamespace.ahtb);
				// A string made only of whitespace, such as "  ", gets an extra attribute before
				// its text is set.
				if (error.Trim() == string.Empty)
				{
					textNode.SetAttribute("", "");
				}
				textNode.InnerText = error;
			}
		}
		ElementNode slideList = rootElement.dcg("", ContentNamespace.ameb);
		// The slide list is rebuilt with ids from 1, in the order of relationships; each entry
		// points to the relation found for the slide's part name.
		slideList.RemoveAll();
		int slideId = 1;
		foreach (CellRange2 slide in relationships)
		{
			ElementNode slideEntry = slideList.dch("", ContentNamespace.ameb);
			PropertyEntry relation = amel.daj().axyc("", slide.amcr.czx.aeqx);
			slideEntry.SetAttribute("", relationshipNamespace, relation.bayd());
			slideEntry.dch("", "", slideId++);
			slideEntry.dcg("", "", slide.amdc(), "");
		}
		// The hashtable serves as a visited set keyed by part; the root part is added before the
		// walk.
		Hashtable hashtable = new Hashtable(archive.vaf.Count);
		PartEntry rootPart = archive.vap(AllowedFormatType.dgq(""));
		hashtable.Add(rootPart, rootPart);
		CollectReferencedParts(archive, archive.uzv, hashtable);
		byte[] array = new byte[65536];
		ArrayList arrayList2 = new ArrayList(archive.vaf.Count);
		foreach (PartEntry part in hashtable.Values)
		{
			string partName = context.agpe(part.aeqx);
			// Parts for which context.agpe returns null are left out of the output.
			if (partName != null)
			{
				arrayList2.Add(new DictionaryEntry(partName, part));
			}
		}
		arrayList2.Sort(PartComparer.cyg);
		using (MemoryStream memoryStream2 = new MemoryStream())
		{
			string contentTypesName = "Ì:`Ì>";
			// The first character is dropped, as it is for each part name before writing.
			string contentTypesPart = contentTypesName.Substring(1, contentTypesName.Length - 1);
			XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream2, Encoding.UTF8);
			xmlTextWriter.Formatting = context.agoy ? Formatting.Indented : Formatting.None;
			xmlTextWriter.WriteStartDocument();
			xmlTextWriter.WriteStartElement("");
			xmlTextWriter.WriteAttributeString("", "");
			// Maps each lowercased extension, dot included, to one content type. An empty string
			// marks an extension used with differing types. For example, two ".xml" parts with
			// different types give "", so neither gets a default and both get their own entry.
			Hashtable defaults = new Hashtable();
			foreach (DictionaryEntry dictionaryEntry2 in arrayList2)
			{
				PartEntry part = (PartEntry)dictionaryEntry2.Value;
				string key = (string)dictionaryEntry2.Key;
				int num5 = key.LastIndexOf('.');
				if (num5 < 0)
				{
					// A name without a dot gets no content-type entry of either kind.
					continue;
				}
				string text3 = key.Substring(num5).ToLower();
				string text4 = (string)defaults[text3];
				if (text4 == null)
				{
					defaults[text3] = part.aeqy;
				}
				else if (text4 != "" && text4 != part.aeqy)
				{
					defaults[text3] = "";
				}
			}
			foreach (DictionaryEntry dictionaryEntry3 in defaults)
			{
				string contentType = (string)dictionaryEntry3.Value;
				if (contentType != "")
				{
					xmlTextWriter.WriteStartElement("");
					// Substring(1) removes the leading dot from the extension.
					xmlTextWriter.WriteAttributeString("", ((string)dictionaryEntry3.Key).Substring(1));
					xmlTextWriter.WriteAttributeString("", contentType);
					xmlTextWriter.WriteEndElement();
				}
			}
			foreach (DictionaryEntry dictionaryEntry4 in arrayList2)
			{
				PartEntry part = (PartEntry)dictionaryEntry4.Value;
				string key2 = (string)dictionaryEntry4.Key;
				int num6 = key2.LastIndexOf('.');
				if (num6 < 0)
				{
					continue;
				}
				string text5 = key2.Substring(num6).ToLower();
				// This also catches extensions marked "", so every part that has no usable default
				// gets its own entry.
				if ((string)defaults[text5] != part.aeqy)
				{
					xmlTextWriter.WriteStartElement("&#22;&D;&#22;%d0");
					xmlTextWriter.WriteAttributeString("", key2);
					xmlTextWriter.WriteAttributeString("", part.aeqy);
					xmlTextWriter.WriteEndElement();
				}
			}
			xmlTextWriter.WriteEndElement();
			xmlTextWriter.WriteEndDocument();
			xmlTextWriter.Flush();
			context.agpd().__n9f14025af0065b30e47e23eb(contentTypesPart, null, memoryStream2.ToArray());
		}
		foreach (DictionaryEntry dictionaryEntry in arrayList2)
		{
			string text = (string)dictionaryEntry.Key;
			string filename = text;
			text = text.Substring(1, text.Length - 1);
			PartEntry part = (PartEntry)dictionaryEntry.Value;
			using (MemoryStream memoryStream = new MemoryStream())
			{
				// The first non-null source wins, checked in this order: XML document, container,
				// byte array, stream. If none is set, AppException is thrown.
				if (part.aerb != null)
				{
					PresentationLoader.WriteXmlDocument(context, memoryStream, (XmlDocument)part.aerb);
				}
				else if (part.aerc != null)
				{
					// The folder part of the name is passed on, for example
					// "/ppt/slides/slide1.xml" gives "/ppt/slides/".
					part.aerc.axyc(context, memoryStream, filename.Substring(0, filename.LastIndexOf('/') + 1));
				}
				else if (part.aeqz != null)
				{
					memoryStream.Write(part.aeqz, 0, part.aeqz.Length);
				}
				else if (part.aera != null)
				{
					using (Stream stream = part.aera.__n41cfc0d1f2d127b04555b724())
					{
						int num2;
						// The 64 KB buffer is shared by every streamed part.
						while ((num2 = stream.Read(array, 0, array.Length)) > 0)
						{
							memoryStream.Write(array, 0, num2);
						}
					}
				}
				else
				{
					throw new AppException("");
				}
				context.agpd().__n9f14025af0065b30e47e23eb(text, null, memoryStream.ToArray());
			}
		}
		// After writing, dal is called on every part that holds an XML container, including parts
		// that were not written.
		foreach (PartEntry part in archive.vaf.Values)
		{
			IXmlContainer container = part.aerb;
			if (container != null)
			{
				container.dal();
			}
		}
	}

	/// <summary>
	/// Walks the relations depth first. It skips relations whose bayf is True, targets that are
	/// missing, and parts already visited, so cycles end. For an XML part it looks up the relations
	/// part again after __n4e07408562bedb8b60ce05c1 and creates one when none exists and czy.axyf()
	/// is true. It recurses into a relations part only when its aerc.axyf() is true.
	/// </summary>
	private static void CollectReferencedParts(PackageArchive source, ChildCollection relations, Hashtable visited)
	{
		foreach (PropertyEntry relation in relations)
		{
			if (relation.bayf() == TriState.True)
			{
				continue;
			}
			PartEntry part = source.vap(relation.bayb());
			if (part == null || visited.Contains(part))
			{
				continue;
			}
			visited.Add(part, part);
			string relationsName = AllowedFormatType.dgq(part.aeqx);
			PartEntry relationsPart = source.vap(relationsName);
			if (part.aerb != null)
			{
				part.aerb.__n4e07408562bedb8b60ce05c1();
				relationsPart = source.vap(relationsName);
				if (part.aerb.daj() != null)
				{
					part.aerb.daj().axye();
					PresentationLoader.ApplyRootElement(part.aerb);
				}
				if (relationsPart == null && part.aerb.czy != null && part.aerb.czy.axyf())
				{
					relationsPart = new PartEntry(relationsName);
					relationsPart.aeqy = "";
					relationsPart.aerc = part.aerb.czy;
					source.vam(relationsPart);
				}
			}
			else if (relationsPart != null)
			{
				// A part without an XML document still has its existing relations part marked with
				// axyc(true) before any recursion.
				relationsPart.aerc.axyc(true);
			}
			if (relationsPart != null && relationsPart.aerc.axyf())
			{
				visited.Add(relationsPart, relationsPart);
				CollectReferencedParts(source, relationsPart.aerc, visited);
			}
		}
	}
}
