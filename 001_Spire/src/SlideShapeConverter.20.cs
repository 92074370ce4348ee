/*
 * Copies a slide or layout into the presentation held by aken and returns the new slide. It
 * prepares the source slide's XML and creates an empty slide part. It then walks the parts
 * collected from the source and either reuses a byte-identical part already in the target or
 * copies the part under a fresh numbered path, recording every old-to-new path in a rename table.
 * Relationship parts are rebuilt afterwards against that finished table, copied XML parts get
 * their relationships attached, and the new slide part is registered last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal sealed partial class SlideShapeConverter
{
	internal ActiveSlide CopySlide(ActiveSlide slide, ActiveSlide master)
	{
		// The Copy mode is set before PresentationBeforeSave runs, so the pre-save pass over the
		// source slide runs in copy mode.
		SaveContext context = new SaveContext(null, null);
		context.agpf = PreSaveMode.Copy;
		slide.PresentationBeforeSave(context);
		slide.SlideDocument.__n4e07408562bedb8b60ce05c1();

		// Each Guid key gathered in context.agpd by the pre-save pass is handed to Ids.tmf
		// together with the source presentation's id collection.
		IDictionaryEnumerator idEnumerator = context.agpd.GetEnumerator();
		try
		{
			while (idEnumerator.MoveNext())
			{
				DictionaryEntry entry = (DictionaryEntry)idEnumerator.Current;
				this.Ids.tmf((Guid)entry.Key, slide.Presentation.ccb.Ids);
			}
		}
		finally
		{
			IDisposable disposable = idEnumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}

		PackagePart slidePart = new PackagePart(string.Format(TextLineFormatCollection.b("", 2), this.akiw()));
		slidePart.aerh = new SlideContent(this.aken);
		slidePart.aerh.dab = slidePart;
		ChunkCollection.dgq(slidePart.aerh, slide.SlideDocument);

		ChunkCollection sourceChunks = slide.SlideDocument.daa;
		slide.SlideDocument.dan().axyj();
		this.EnsureNamespaceAttribute(slide.SlideDocument);
		slide.SlideDocument.dan();

		// parts is used as a set of source parts, with each key mapped to itself; renamed maps
		// source paths to target paths; copiedContents holds copies with XML content that still
		// need their relationships once the relationship parts exist.
		Hashtable parts = new Hashtable();
		Hashtable renamed = new Hashtable();
		ArrayList copiedContents = new ArrayList();

		PackagePart sourceRelsPart = sourceChunks.dgt(ChunkCollection.dgu(slide.SlideDocument.dab.aerd));

		// When a layout is copied onto a given master, the old master's path is mapped to the new
		// master's path, so the layout's relationship is redirected to that master.
		if (slide is LayoutSlide && master is MasterSlide)
		{
			LayoutSlide layout = (LayoutSlide)slide;
			string oldMasterPath = layout.GetMaster().SlideDocument.dab.aerd;
			string newMasterPath = ((MasterSlide)master).SlideDocument.dab.aerd;
			renamed.Add(oldMasterPath, newMasterPath);
		}

		// The source relationship part is seeded first and mapped to the new slide's relationship
		// path, so the second pass stores the rebuilt set where the new slide reads it at the end.
		parts.Add(sourceRelsPart, sourceRelsPart);
		string slideRelsPath = ChunkCollection.dgu(slidePart.aerd);
		renamed.Add(sourceRelsPart.aerd, slideRelsPath);
		// CopyItemsWithKeys receives the parts table, which the loops below enumerate as the set
		// of parts to copy.
		this.CopyItemsWithKeys(sourceChunks, slide.SlideDocument.dan(), this.Mappings, parts);

		IEnumerator partEnumerator = parts.Keys.GetEnumerator();
		try
		{
			while (partEnumerator.MoveNext())
			{
				PackagePart part = (PackagePart)partEnumerator.Current;
				// Relationship parts are skipped here and rebuilt in the second pass, after every
				// rename is known.
				if (part.aeri != null)
				{
					continue;
				}

				long size = part.aerk();
				PackagePart copy = null;

				// A match is searched for only among raw parts: they need a known size, no XML
				// content, and a content type not listed in LookupDictionary.
				if (size >= 0L && part.aerh == null && part.aeri == null && !this.LookupDictionary.Contains(part.aere))
				{
					if (part.aerf == null)
					{
						part.aerl(sourceChunks.dfb);
					}

					IEnumerator existingEnumerator = this.aken.dfc.Values.GetEnumerator();
					try
					{
						while (existingEnumerator.MoveNext())
						{
							PackagePart existing = (PackagePart)existingEnumerator.Current;
							// A candidate must have no XML content and the same size, content type
							// and aerl() result as the source part.
							if (existing.aerh != null || existing.aerk() != size || existing.aere != part.aere || existing.aerl() != part.aerl())
							{
								continue;
							}

							if (existing.aerf == null)
							{
								existing.aerl(this.aken.dfb);
							}

							// This is a byte-by-byte comparison. For two identical 4-byte parts,
							// position reaches 4 and the existing part is reused. A difference at
							// byte 2 stops the scan at 2, and the search moves on.
							int position = 0;
							while (position < existing.aerf.Length && existing.aerf[position] == part.aerf[position])
							{
								position++;
							}

							if (position == existing.aerf.Length)
							{
								copy = existing;
								break;
							}
						}
					}
					finally
					{
						IDisposable disposable = existingEnumerator as IDisposable;
						if (disposable != null)
						{
							disposable.Dispose();
						}
					}
				}
				else if (part.aerh != null)
				{
					// For XML parts, theme parts get bvq() and parts of any type or content type
					// outside the listed ones throw. The rest are serialized to UTF-8 into aerf,
					// so the copy gets the current XML.
					if (part.aerj is Theme)
					{
						((MasterTheme)part.aerj).bvq();
					}
					else if (!(part.aerj is ActivePresentationHost)
						&& !(part.aerj is TagCollection)
						&& part.aere != TextLineFormatCollection.b("", 2)
						&& part.aere != TextLineFormatCollection.b("", 2)
						&& !(part.aerj is OleObjectProperties)
						&& part.aere != TextLineFormatCollection.b("", 2)
						&& part.aere != TextLineFormatCollection.b("", 2)
						&& part.aere != TextLineFormatCollection.b("", 2)
						&& part.aere != TextLineFormatCollection.b("", 2)
						&& part.aere != TextLineFormatCollection.b("", 2)
						&& part.aere != TextLineFormatCollection.b("", 2)
						&& part.aere != TextLineFormatCollection.b("", 2))
					{
						throw new DocumentEditException(string.Format(TextLineFormatCollection.b("", 2), part.aerd));
					}

					part.aerh.__n4e07408562bedb8b60ce05c1();
					MemoryStream stream = new MemoryStream();
					XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
					part.aerh.WriteTo(writer);
					writer.Close();
					part.aerf = stream.ToArray();
				}

				// A matched duplicate only adds a rename entry and creates no new part.
				if (copy != null)
				{
					renamed.Add(part.aerd, copy.aerd);
				}
				else
				{
					// If the last separator found is '.', then for "/x/image12.png" the extension
					// is ".png", the trailing digits are stripped to give "/x/image", and
					// "/x/image1.png", "/x/image2.png" and so on are tried until a path is free in
					// aken.dfc. A trailing '/' or no match leaves the extension empty.
					int index = part.aerd.LastIndexOfAny(this.PathSeparators);
					if (index < 0 || part.aerd[index] == '/')
					{
						index = part.aerd.Length;
					}
					string extension = part.aerd.Substring(index);
					index--;
					while (index >= 0 && part.aerd[index] >= '0' && part.aerd[index] <= '9')
					{
						index--;
					}
					string prefix = part.aerd.Substring(0, index + 1);

					int number = 1;
					string newPath;
					do
					{
						newPath = string.Concat(prefix, number++, extension);
					}
					while (this.aken.dfc.ContainsKey(newPath));

					if (part.aerf == null)
					{
						part.aerl(sourceChunks.dfb);
					}

					copy = new PackagePart(newPath, part.aerf);
					copy.aere = part.aere;
					this.aken.dfc.Add(newPath, copy);
					renamed.Add(part.aerd, newPath);
					// The part's relationship path is renamed too, so its rebuilt relationships
					// follow it to the new path.
					renamed.Add(ChunkCollection.dgu(part.aerd), ChunkCollection.dgu(newPath));

					if (part.aerh != null)
					{
						// XML content is rebuilt as a new instance of the same runtime type,
						// created by reflection through a constructor that takes aken.
						ConstructorInfo constructor = part.aerh.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, this.ConstructorArgTypes, null);
						copy.aerh = (ISlideContent)constructor.Invoke(new object[] { this.aken });
						this.aken.dgq((XmlDocument)copy.aerh, newPath, part.aerh.daj, part.aerh.daf, part.aerh.dad, false);
						copy.aerh.dad = part.aerh.dad;
						copiedContents.Add(copy);
					}
				}

				// copy may be a shared existing part, so the media collections are checked by path
				// before a wrapper is added.
				if (part.aerj is BitmapSource)
				{
					if (!this.akey.bfha(copy.aerd))
					{
						this.akey.Add(new BitmapSource(copy, this.aken));
					}
				}
				else if (part.aerj is VideoData)
				{
					if (!this.Videos.bfer(copy.aerd))
					{
						this.Videos.Add(new VideoData(copy, this.aken));
					}
				}

				if (part.aerj is AudioShape)
				{
					if (!this.akez.byq(copy.aerd))
					{
						this.akez.Add(new AudioShape(copy, this.aken));
					}
				}
			}
		}
		finally
		{
			IDisposable disposable = partEnumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}

		IEnumerator relsEnumerator = parts.Keys.GetEnumerator();
		try
		{
			while (relsEnumerator.MoveNext())
			{
				PackagePart part = (PackagePart)relsEnumerator.Current;
				if (part.aeri == null)
				{
					continue;
				}

				// Relationship parts with no rename entry were not mapped to any new location and
				// are dropped.
				string relsPath = (string)renamed[part.aerd];
				if (relsPath == null)
				{
					continue;
				}

				PackagePart relsPart = new PackagePart(relsPath);
				relsPart.aeri = new RelationshipSet(part.aeri);
				relsPart.aere = TextLineFormatCollection.b("", 2);

				IEnumerator relationEnumerator = relsPart.aeri.GetEnumerator();
				try
				{
					while (relationEnumerator.MoveNext())
					{
						LineFormatEntry relation = (LineFormatEntry)relationEnumerator.Current;
						// Relations whose bayk() is True keep their target. Every other target is
						// looked up in the rename table and falls back to a fixed string when it
						// is missing.
						if (relation.bayk() == TriState.True)
						{
							continue;
						}

						string target = (string)renamed[relation.bayg()];
						if (target == null)
						{
							target = TextLineFormatCollection.b("", 2);
						}
						relation.bayh(target);
					}
				}
				finally
				{
					IDisposable disposable = relationEnumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}

				this.aken.dfc.Add(relsPart.aerd, relsPart);
			}
		}
		finally
		{
			IDisposable disposable = relsEnumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}

		IEnumerator copiedEnumerator = copiedContents.GetEnumerator();
		try
		{
			while (copiedEnumerator.MoveNext())
			{
				PackagePart copied = (PackagePart)copiedEnumerator.Current;
				// A copied XML part whose relationship part was rebuilt gets that set through dao.
				// Parts of one content type are also wrapped in a TagCollection.
				PackagePart copiedRels = this.aken.dgt(ChunkCollection.dgu(copied.aerd));
				if (copiedRels != null)
				{
					copied.aerh.dao(copiedRels.aeri);
				}

				string contentType = copied.aere;
				if (contentType != null && contentType == TextLineFormatCollection.b("", 2))
				{
					new TagCollection(copied.aerh);
				}
			}
		}
		finally
		{
			IDisposable disposable = copiedEnumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}

		// The slide's relationships come from the part rebuilt from the seeded source relationship
		// path. The slide part is added to the package only after that.
		slidePart.aerh.dac = this.aken.dgt(slideRelsPath).aeri;
		slidePart.aerh.__nd4735e3a265e16eee03f5971();
		slidePart.aerh.__n2c624232cdd221771294dfbb();
		this.aken.dfc.Add(slidePart.aerd, slidePart);

		ActiveSlide result = this.CreateActiveSlide(slide, slidePart);
		return result;
	}
}
