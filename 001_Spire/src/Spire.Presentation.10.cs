/*
 * Duplicates a slide, including a layout slide re-pointed at a given master, into the presentation
 * held in akeh. The source is first prepared with a Duplicate-mode SaveContext. Then every part it
 * reaches through CollectEntries is either matched to a byte-identical part already in the target
 * or copied under a fresh numbered name. Each old-to-new name pair goes into one map. Relationship
 * parts are rebuilt only after all parts are placed, so every target can be looked up in that map;
 * the new slide part is registered last and handed to akgz.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.Runtime.InteropServices;
using System.Media;
using System.Reflection;
using System.Security;
using Microsoft.Win32;
using Spire.Presentation.Collections;
using Spire.Presentation.Diagrams;
using Spire.Presentation.Drawing;
using Spire.Presentation.Drawing.Animation;

internal sealed partial class PresentationLoader{
	
	internal Spire.Presentation.ActiveSlide DuplicateSlide(Spire.Presentation.ActiveSlide source, Spire.Presentation.ActiveSlide master) {
		SaveContext saveContext = new SaveContext(null, null);
		saveContext.agoz = SaveContext.SaveMode.Duplicate;
		source.PresentationBeforeSave(saveContext);
		source.SlideDocument.__n4e07408562bedb8b60ce05c1();
		// Each Guid key the pre-save pass left in agox goes through GuidMap.tlz with the source
		// presentation's map before any parts are read.
		foreach (DictionaryEntry entry in saveContext.agox)
		{
			GuidMap.tlz((Guid)entry.Key, source.Presentation.ccg.GuidMap);
		}
		PartEntry slidePart = new PartEntry(string.Format(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), akiq()));
		slidePart.aerb = new SlideXmlDocument(akeh);
		slidePart.aerb.czx = slidePart;
		AllowedFormatType.dgm(slidePart.aerb, (IXmlContainer)source.SlideDocument);
		AllowedFormatType sourcePackage = source.SlideDocument.czw;
		source.SlideDocument.daj().axye();
		ApplyRootElement((IXmlContainer)source.SlideDocument);
		source.SlideDocument.daj();
		Hashtable parts = new Hashtable();
		Hashtable nameMap = new Hashtable();
		ArrayList copiedParts = new ArrayList();
		PartEntry sourcePart = sourcePackage.dgp(AllowedFormatType.dgq(source.SlideDocument.czx.aeqx));
		// For a layout given a master, its current slide's part name is mapped to the master's
		// part name. Relationships that pointed at the old part are then retargeted to the master
		// instead of being copied.
		if (source is LayoutSlide && master != null && master is MasterSlide)
		{
			LayoutSlide layout = (LayoutSlide)source;
			string layoutMasterName = layout.CurrentSlide().SlideDocument.czx.aeqx;
			string masterName = ((MasterSlide)master).SlideDocument.czx.aeqx;
			nameMap.Add(layoutMasterName, masterName);
		}
		parts.Add(sourcePart, sourcePart);
		string slideRelsName = AllowedFormatType.dgq(slidePart.aeqx);
		nameMap.Add(sourcePart.aeqx, slideRelsName);
		CollectEntries(sourcePackage, source.SlideDocument.daj(), RelTypeMap, parts);
		foreach (PartEntry part in parts.Keys)
		{
			// Parts holding child collections (aerc) are handled in the second loop, once nameMap
			// is complete.
			if (part.aerc != null)
				continue;
			long size = part.aere();
			PartEntry copy = null;
			// Only parts with no XML container, a non-negative size and a content type absent from
			// ContentTypeLookup can be matched to an existing part. Every other part gets a new
			// copy.
			if (size >= 0L && part.aerb == null && part.aerc == null && !ContentTypeLookup.Contains(part.aeqy))
			{
				if (part.aeqz == null)
					part.aerf(sourcePackage.dex);
				foreach (PartEntry candidate in akeh.dey.Values)
				{
					// A candidate needs the same size, content type and aerf() result before its
					// bytes are compared one by one; a full match reuses it instead of adding a
					// duplicate.
					if (candidate.aerb != null || candidate.aere() != size || candidate.aeqy != part.aeqy || candidate.aerf() != part.aerf())
						continue;
					if (candidate.aeqz == null)
						candidate.aerf(akeh.dex);
					int index = 0;
					while (index < candidate.aeqz.Length && candidate.aeqz[index] == part.aeqz[index])
						index++;
					if (index == candidate.aeqz.Length)
					{
						copy = candidate;
						break;
					}
				}
			}
			else if (part.aerb != null)
			{
				// XML parts other than themes must be one of the listed kinds or content types,
				// otherwise editing fails with the part name. Accepted parts are serialized to
				// UTF-8 bytes in aeqz.
				if (part.aerd is Spire.Presentation.Theme)
				{
					((Spire.Presentation.MasterTheme)part.aerd).bvt();
				}
				else if (!(part.aerd is ThemeOverridePart)
					&& !(part.aerd is Spire.Presentation.Collections.TagCollection)
					&& part.aeqy != Spire.Presentation.Collections.TextLineFormatCollection.b("", 4)
					&& part.aeqy != Spire.Presentation.Collections.TextLineFormatCollection.b("", 4)
					&& !(part.aerd is Spire.Presentation.Collections.OleObjectProperties)
					&& part.aeqy != Spire.Presentation.Collections.TextLineFormatCollection.b("", 4)
					&& part.aeqy != Spire.Presentation.Collections.TextLineFormatCollection.b("", 4)
					&& part.aeqy != Spire.Presentation.Collections.TextLineFormatCollection.b("", 4)
					&& part.aeqy != Spire.Presentation.Collections.TextLineFormatCollection.b("", 4)
					&& part.aeqy != Spire.Presentation.Collections.TextLineFormatCollection.b("", 4)
					&& part.aeqy != Spire.Presentation.Collections.TextLineFormatCollection.b("", 4)
					&& part.aeqy != Spire.Presentation.Collections.TextLineFormatCollection.b("", 4))
				{
					throw new Spire.Presentation.DocumentEditException(string.Format(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), part.aeqx));
				}
				part.aerb.__n4e07408562bedb8b60ce05c1();
				MemoryStream stream = new MemoryStream();
				XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
				part.aerb.WriteTo(writer);
				writer.Close();
				part.aeqz = stream.ToArray();
			}
			if (copy != null)
			{
				nameMap.Add(part.aeqx, copy.aeqx);
			}
			else
			{
				// The part name is split into base, trailing digits and tail. For "/x/item12",
				// where the last match is the '/' or there is none, the tail is empty and the base
				// "/x/item", so "/x/item1", "/x/item2" and so on are tried until one is free in
				// akeh.dey.
				int position = part.aeqx.LastIndexOfAny(InvalidChars);
				if (position < 0 || part.aeqx[position] == '/')
					position = part.aeqx.Length;
				string extension = part.aeqx.Substring(position);
				position--;
				while (position >= 0 && part.aeqx[position] >= '0' && part.aeqx[position] <= '9')
					position--;
				string baseName = part.aeqx.Substring(0, position + 1);
				int number = 1;
				string newName;
				do
				{
					newName = string.Concat(baseName, number++, extension);
				}
				while (akeh.dey.ContainsKey(newName));
				if (part.aeqz == null)
					part.aerf(sourcePackage.dex);
				copy = new PartEntry(newName, part.aeqz);
				copy.aeqy = part.aeqy;
				akeh.dey.Add(newName, copy);
				nameMap.Add(part.aeqx, newName);
				// Both the part name and its dgq-derived name are mapped, so the part's own
				// relationship part is written under the new name too.
				nameMap.Add(AllowedFormatType.dgq(part.aeqx), AllowedFormatType.dgq(newName));
				if (part.aerb != null)
				{
					// The XML copy is built by reflection through the source container type's
					// constructor matching ConstructorArgTypes. It is queued in copiedParts
					// because its relationships exist only after the next loop.
					ConstructorInfo constructor = part.aerb.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, ConstructorArgTypes, null);
					copy.aerb = (IXmlContainer)constructor.Invoke(new object[] { akeh });
					akeh.dgm((XmlDocument)copy.aerb, newName, part.aerb.daf, part.aerb.dab, part.aerb.czz, false);
					copy.aerb.czz = part.aerb.czz;
					copiedParts.Add(copy);
				}
			}
			// Media is registered by the final part name, whether reused or new, and only when
			// that name isn't already listed.
			if (part.aerd is EmbeddedImage)
			{
				if (!akes.bfgw(copy.aeqx))
					akes.Add(new EmbeddedImage(copy, akeh));
			}
			else if (part.aerd is Spire.Presentation.VideoData)
			{
				if (!Videos.bfel(copy.aeqx))
					Videos.Add(new Spire.Presentation.VideoData(copy, akeh));
			}
			if (part.aerd is AudioItem)
			{
				if (!aket.byu(copy.aeqx))
					aket.Add(new AudioItem(copy, akeh));
			}
		}
		foreach (PartEntry part in parts.Keys)
		{
			if (part.aerc == null)
				continue;
			// Relationship parts with no entry in nameMap are dropped rather than copied.
			string relationsName = (string)nameMap[part.aeqx];
			if (relationsName == null)
				continue;
			PartEntry relations = new PartEntry(relationsName);
			relations.aerc = new ChildCollection(part.aerc);
			relations.aeqy = Spire.Presentation.Collections.TextLineFormatCollection.b("", 4);
			foreach (PropertyEntry relation in relations.aerc)
			{
				// Relations whose bayf() is True keep their target. Others are retargeted through
				// nameMap and fall back to a fixed string when their target was never mapped.
				if (relation.bayf() == Spire.Presentation.TriState.True)
					continue;
				string target = (string)nameMap[relation.bayb()];
				if (target == null)
					target = Spire.Presentation.Collections.TextLineFormatCollection.b("", 4);
				relation.bayc(target);
			}
			akeh.dey.Add(relations.aeqx, relations);
		}
		foreach (PartEntry copied in copiedParts)
		{
			// Each copied XML part is handed the relationship collection stored under its derived
			// name, when one exists.
			PartEntry relations = akeh.dgp(AllowedFormatType.dgq(copied.aeqx));
			if (relations != null)
				copied.aerb.dak(relations.aerc);
			if (copied.aeqy == Spire.Presentation.Collections.TextLineFormatCollection.b("", 4))
				new Spire.Presentation.Collections.TagCollection(copied.aerb);
		}
		slidePart.aerb.czy = akeh.dgp(slideRelsName).aerc;
		slidePart.aerb.__nd4735e3a265e16eee03f5971();
		slidePart.aerb.__n2c624232cdd221771294dfbb();
		akeh.dey.Add(slidePart.aeqx, slidePart);
		return akgz(source, slidePart);
	}
}
