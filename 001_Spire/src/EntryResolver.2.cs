/*
 * Loads a presentation from a stream: it opens the storage container, throws
 * InvalidFormatException when certain named storage items are found, and removes two named entries
 * when present. It then reads a chain of locator records from a binary blob, each pointing to a
 * slide offset list, and merges the records of all lists in the chain into one keyed set, with
 * newer entries winning, before building the render state. After that it repacks embedded chunk
 * data, builds slide and shape contexts, fills missing named records in format collections, clears
 * unused slot references and creates the palette, change tracker and brush cache. ReadRecordData
 * checks each payload length against the bytes left in the stream.
 */
using System;
using System.Collections;
using System.IO;
using Spire.Presentation.Collections;

internal sealed partial class EntryResolver
{
	internal void LoadPresentation(Stream stream)
	{
		// stringKey is passed with every string lookup in this method.
		int stringKey = 14;
		Document document = new Document(stream);
		IEnumerator storageItems = document.pvg().aslr().GetEnumerator();
		bool foundFirstMarker = false;
		bool foundPageMarker = false;
		bool foundSecondMarker = false;
		// Every storage item is scanned once; the flags only record whether a match was seen, so
		// duplicates change nothing.
		while (storageItems.MoveNext())
		{
			StorageItem item = storageItems.Current as StorageItem;
			string itemName;
			if (item != null && item is BlobEntry && (itemName = item.ryk()) != null)
			{
				if (itemName == TextLineFormatCollection.b("", stringKey))
				{
					foundFirstMarker = true;
				}
				else if (itemName == TextLineFormatCollection.b("", stringKey))
				{
					foundSecondMarker = true;
				}
			}
			if (item != null && item is PageMarker && item.ryk() == TextLineFormatCollection.b("", stringKey))
			{
				foundPageMarker = true;
			}
		}
		// These checks run in order, so a match on the first flag throws before the second flag is
		// looked at; inside it the message depends on whether the page marker was also found.
		if (foundFirstMarker)
		{
			if (!foundPageMarker)
			{
				throw new InvalidFormatException(TextLineFormatCollection.b("", stringKey));
			}
			throw new InvalidFormatException(TextLineFormatCollection.b("", stringKey));
		}
		if (foundSecondMarker)
		{
			throw new InvalidFormatException(TextLineFormatCollection.b("", stringKey));
		}
		// If either named entry exists, the render options' asit value, when set, goes to
		// PresentationLoader.akgz with a new DefaultSettings, and then each entry that is present
		// is removed.
		if (document.pvg().aslr(TextLineFormatCollection.b("", stringKey)) != null || document.pvg().aslr(TextLineFormatCollection.b("", stringKey)) != null)
		{
			if (GetRenderOptions().asit() != null)
			{
				PresentationLoader.akgz(GetRenderOptions().asit(), (IMetadataSink)new DefaultSettings());
			}
			StorageItem obsoleteItem = document.pvg().aslr(TextLineFormatCollection.b("", stringKey));
			if (obsoleteItem != null)
			{
				document.pvg().aslr(obsoleteItem);
			}
			obsoleteItem = document.pvg().aslr(TextLineFormatCollection.b("", stringKey));
			if (obsoleteItem != null)
			{
				document.pvg().aslr(obsoleteItem);
			}
		}
		// acze has to be set here because its avte() gives the stream position of the first
		// locator record.
		acze = PackageReader.avtd(document, this);
		ArrayList records = new ArrayList();
		DocumentHost host = null;
		Stream dataStream;
		try
		{
			// Every record is framed as a short instance, a short type and an int length, followed
			// by that many bytes of payload; the same four reads repeat for each record below.
			dataStream = new MemoryStream(((BlobEntry)document.pvg().aslr(TextLineFormatCollection.b("", stringKey))).ryu());
			dataStream.Position = (long)acze.avte();
			short recordInstance = BinaryIO.apwt(dataStream);
			short recordType = BinaryIO.apwt(dataStream);
			int recordLength = BinaryIO.apwu(dataStream);
			byte[] recordData = ReadRecordData(dataStream, recordLength);
			RecordLocator locator = (RecordLocator)RecordFactory.arwv(this, recordInstance, recordType, 0, recordLength, recordData);
			// The locator's tjt() gives the offset of the slide list record it points to.
			dataStream.Position = (long)locator.tjt();
			recordInstance = BinaryIO.apwt(dataStream);
			recordType = BinaryIO.apwt(dataStream);
			recordLength = BinaryIO.apwu(dataStream);
			recordData = ReadRecordData(dataStream, recordLength);
			SlideRecord slideList = (SlideRecord)RecordFactory.arwv(this, recordInstance, recordType, 0, recordLength, recordData);
			// A nonzero tjw() sends the document through PartWriter.afct, with key text taken from
			// the render options or a default, and aczt comes back as an out flag.
			if (locator.tjw() != 0)
			{
				string keyText;
				if (GetRenderOptions().asiu() != null)
				{
					keyText = GetRenderOptions().asiu();
				}
				else
				{
					keyText = TextLineFormatCollection.b("", stringKey);
				}
				PartWriter.afct(document, locator, slideList, keyText, GetRenderOptions().asiv(), out aczt);
				// When asiv() is set, a true aczt aborts the load; otherwise imageCache is
				// created, and because it is then non-null the whole record merge below is
				// skipped.
				if (GetRenderOptions().asiv())
				{
					if (aczt)
					{
						imageCache = null;
						throw new Exception(TextLineFormatCollection.b("", stringKey));
					}
					imageCache = new ContentTypeMap(document, true);
				}
			}
			if (imageCache == null)
			{
				// recordsByKey maps each key of the slide list to its parsed record, and dib
				// stamps that key onto the record.
				SortedList recordsByKey = new SortedList();
				SortedList offsets = slideList.agqm;
				IDictionaryEnumerator offsetEntries = offsets.GetEnumerator();
				while (offsetEntries.MoveNext())
				{
					dataStream.Position = (long)(int)offsetEntries.Value;
					recordInstance = BinaryIO.apwt(dataStream);
					recordType = BinaryIO.apwt(dataStream);
					recordLength = BinaryIO.apwu(dataStream);
					recordData = ReadRecordData(dataStream, recordLength);
					BinaryBlock record = RecordFactory.arwv(this, recordInstance, recordType, 0, recordLength, recordData);
					record.dib((int)offsetEntries.Key);
					recordsByKey.Add(offsetEntries.Key, record);
				}
				// The record under locator.tjs() is used as the host; its key and the ayac() key
				// of the first Image2 in each CommandGroup content are marked as kept. A missing
				// host key yields null here, and the foreach then throws, which the catch below
				// wraps.
				host = (DocumentHost)recordsByKey[locator.tjs()];
				Hashtable keptKeys = new Hashtable();
				keptKeys[locator.tjs()] = null;
				foreach (BinaryBlock hostBlock in host.dke)
				{
					CommandGroup group = hostBlock as CommandGroup;
					if (group == null)
					{
						continue;
					}
					foreach (TextContent content in group.adcf)
					{
						Image2 image = content.FindFirstOfType(typeof(Image2)) as Image2;
						if (image != null)
						{
							keptKeys[image.ayac()] = null;
						}
					}
				}
				RecordLocator currentLocator = locator;
				// Walks back through earlier locators while tjr() is positive. Keys already in
				// offsets are skipped, so the newest version of each record is kept, and each
				// older entry added to offsets also blocks still older lists from overriding it.
				while (currentLocator.tjr() > 0)
				{
					dataStream.Position = (long)currentLocator.tjr();
					recordInstance = BinaryIO.apwt(dataStream);
					recordType = BinaryIO.apwt(dataStream);
					recordLength = BinaryIO.apwu(dataStream);
					recordData = ReadRecordData(dataStream, recordLength);
					RecordLocator previousLocator = (RecordLocator)RecordFactory.arwv(this, recordInstance, recordType, 0, recordLength, recordData);
					dataStream.Position = (long)previousLocator.tjt();
					recordInstance = BinaryIO.apwt(dataStream);
					recordType = BinaryIO.apwt(dataStream);
					recordLength = BinaryIO.apwu(dataStream);
					recordData = ReadRecordData(dataStream, recordLength);
					SlideRecord previousList = (SlideRecord)RecordFactory.arwv(this, recordInstance, recordType, 0, recordLength, recordData);
					SortedList previousOffsets = previousList.agqm;
					IDictionaryEnumerator previousEntries = previousOffsets.GetEnumerator();
					while (previousEntries.MoveNext())
					{
						if (offsets.ContainsKey(previousEntries.Key))
						{
							continue;
						}
						dataStream.Position = (long)(int)previousEntries.Value;
						recordInstance = BinaryIO.apwt(dataStream);
						recordType = BinaryIO.apwt(dataStream);
						recordLength = BinaryIO.apwu(dataStream);
						// Older records of type 1000, 1006 or 1016 are dropped unless their key
						// was marked kept; only the header has been read, so a dropped record's
						// payload is never read.
						bool isMainRecord = recordType == 1000 || recordType == 1006 || recordType == 1016;
						if (isMainRecord && !keptKeys.ContainsKey(previousEntries.Key))
						{
							continue;
						}
						offsets.Add(previousEntries.Key, previousEntries.Value);
						recordData = ReadRecordData(dataStream, recordLength);
						BinaryBlock previousRecord = RecordFactory.arwv(this, recordInstance, recordType, 0, recordLength, recordData);
						previousRecord.dib((int)previousEntries.Key);
						recordsByKey.Add(previousEntries.Key, previousRecord);
					}
					// A previous locator whose tjr() equals the current one would loop forever, so
					// it throws; for example, current 500 and previous 500 stops here.
					if (currentLocator.tjr() == previousLocator.tjr())
					{
						throw new InvalidStateException();
					}
					currentLocator = previousLocator;
				}
				// Every record that is not a DocumentHost, ShapeInfo or LayoutSource is kept, so
				// records of those three types survive only if they were marked earlier.
				IDictionaryEnumerator recordEntries = recordsByKey.GetEnumerator();
				while (recordEntries.MoveNext())
				{
					object recordValue = recordEntries.Value;
					if (!(recordValue is DocumentHost) && !(recordValue is ShapeInfo) && !(recordValue is LayoutSource))
					{
						keptKeys[recordEntries.Key] = null;
					}
				}
				// SortedList enumerates in key order, so kept records are added in ascending key
				// order, followed by the slide list and then the locator.
				foreach (DictionaryEntry entry in recordsByKey)
				{
					if (keptKeys.ContainsKey(entry.Key))
					{
						records.Add(entry.Value);
					}
				}
				records.Add(slideList);
				records.Add(locator);
			}
		}
		catch (ValidationException)
		{
			// ValidationException passes through unchanged, while any other failure is wrapped in
			// InvalidSlideStateException.
			throw;
		}
		catch (Exception ex)
		{
			throw new InvalidSlideStateException(TextLineFormatCollection.b("", stringKey), ex);
		}
		try
		{
			// If this entry is missing or unreadable, the error is logged, clipBounds is built
			// from the DataStore.drg defaults, and their bytes are passed to aslq as a new entry.
			dataStream = new MemoryStream(((BlobEntry)document.pvg().aslr(TextLineFormatCollection.b("", stringKey))).ryu());
			clipBounds = new DataStore(dataStream);
			dataStream.Close();
		}
		catch (Exception ex)
		{
			ErrorLogger.aepy(ex);
			clipBounds = new DataStore(new MemoryStream(DataStore.drj(DataStore.drg)));
			byte[] defaultData = clipBounds.dri();
			BlobEntry defaultEntry = new BlobEntry(TextLineFormatCollection.b("", stringKey));
			defaultEntry.ryu(defaultData);
			document.pvg().aslq((StorageItem)defaultEntry);
		}
		try
		{
			// Same fallback for viewportBounds, using DataStore.drh.
			dataStream = new MemoryStream(((BlobEntry)document.pvg().aslr(TextLineFormatCollection.b("", stringKey))).ryu());
			viewportBounds = new DataStore(dataStream);
			dataStream.Close();
		}
		catch (Exception ex)
		{
			ErrorLogger.aepy(ex);
			viewportBounds = new DataStore(new MemoryStream(DataStore.drj(DataStore.drh)));
			byte[] defaultData = viewportBounds.dri();
			BlobEntry defaultEntry = new BlobEntry(TextLineFormatCollection.b("", stringKey));
			defaultEntry.ryu(defaultData);
			document.pvg().aslq((StorageItem)defaultEntry);
		}
		layoutCache = new CorePropertiesEntry(viewportBounds, clipBounds);
		renderState = DocumentContext.ajxn(this, records);
		// With imageCache set, loading ends once the render state is built, skipping contexts,
		// fonts and all setup below.
		if (imageCache != null)
		{
			return;
		}
		BlobEntry picturesEntry = null;
		try
		{
			picturesEntry = (BlobEntry)document.pvg().aslr(TextLineFormatCollection.b("", stringKey));
		}
		catch (Exception ex)
		{
			ErrorLogger.aepy(ex);
		}
		try
		{
			if (picturesEntry != null)
			{
				// The chunk table comes from the SettingsProvider at dkh(1035) on the render
				// state's host; without it no chunks are processed.
				DocumentHost settingsHost = renderState.ajxx();
				SettingsProvider settings = settingsHost.dkh(1035) as SettingsProvider;
				if (settings != null && settings.pfy().asln() != null)
				{
					byte[] picturesData = picturesEntry.ryu();
					MemoryStream picturesStream = new MemoryStream(picturesData);
					BinaryReader picturesReader = new BinaryReader(picturesStream);
					PropertyTable chunkTable = settings.pfy().asln();
					// Chunks are repacked in table order: each stored offset is read, then
					// replaced by writeOffset, which grows by the size the reader reports. If the
					// readers report 100 and 40, the chunks get offsets 0 and 100 and writeOffset
					// ends at 140.
					int writeOffset = 0;
					for (int chunkIndex = 0; chunkIndex < chunkTable.ptz().Count; chunkIndex++)
					{
						// Each chunk has its own try, so one bad chunk is logged and the rest
						// still load.
						try
						{
							ChunkInfo chunk = chunkTable.ptz()[chunkIndex] as ChunkInfo;
							if (chunk == null)
							{
								continue;
							}
							int readOffset = chunk.awik().aznt;
							int chunkSize = chunk.awik().aznr;
							// A chunk with zero or negative size is skipped without advancing
							// writeOffset.
							if (chunkSize <= 0)
							{
								continue;
							}
							chunk.awik().aznt = writeOffset;
							picturesStream.Seek((long)readOffset, SeekOrigin.Begin);
							ChunkReader chunkReader = EmbeddedDataLoader.ptw(this, picturesReader) as ChunkReader;
							if (chunkReader == null)
							{
								continue;
							}
							chunkReader.puk = writeOffset;
							ImagePart imagePart = new ImagePart(this, chunkReader);
							aczf.rtn(imagePart, 0);
							Guid actualId = imagePart.adeu.pul();
							Guid expectedId = new Guid(chunk.awik().aznp);
							// When the image part's id differs from the GUID stored in the chunk,
							// the stored GUID is set on it through pum.
							if (!object.Equals(actualId, expectedId))
							{
								imagePart.adeu.pum(expectedId);
							}
							chunk.awik().aznr = chunkReader.__na68b412c4282555f15546cf6();
							writeOffset += chunk.awik().aznr;
						}
						catch (Exception ex)
						{
							ErrorLogger.aepy(ex);
						}
					}
				}
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.aepy(ex);
		}
		RenderTarget = new ImageLoader(this);
		RenderTarget.gkd();
		ArrayList layouts = renderState.ajxv();
		// Each layout source becomes a ConvertedSlide added to aczi, and it gets a PartRelation
		// only when renderState has an adapter for its key.
		for (int layoutIndex = 0; layoutIndex < layouts.Count; layoutIndex++)
		{
			ConvertedSlide slide = new ConvertedSlide(this, layouts[layoutIndex] as LayoutSource);
			aczi.atlf((ContextSource)slide);
			PartAdapter slideAdapter = renderState.ajxn(slide.__n6b86b273ff34fce19d6b804e());
			if (slideAdapter != null)
			{
				slide.__n5feceb66ffc86f38d952786c(new PartRelation((ContextSource)slide, slideAdapter));
			}
		}
		ArrayList shapes = renderState.ajxu();
		// Shapes follow the same pattern, as ContextSource objects added to aczh.
		for (int shapeIndex = 0; shapeIndex < shapes.Count; shapeIndex++)
		{
			ContextSource source = new ContextSource(this, shapes[shapeIndex] as ShapeInfo);
			aczh.atlf(source);
			PartAdapter sourceAdapter = renderState.ajxn(source.__n6b86b273ff34fce19d6b804e());
			if (sourceAdapter != null)
			{
				source.__n5feceb66ffc86f38d952786c(new PartRelation(source, sourceAdapter));
			}
		}
		adbo();
		adbn();
		adbp();
		ObjectRecord fontRecords = renderState.ajxx().agqq().ajzq();
		// Only FontBuilder entries among the font records are wrapped in FontReference and added.
		for (int fontIndex = 0; fontIndex < fontRecords.dke.Count; fontIndex++)
		{
			if (fontRecords.dke[fontIndex] is FontBuilder)
			{
				aczj.dvq(new FontReference((FontBuilder)fontRecords.dke[fontIndex]));
			}
		}
		FormatTable formatTable = host.agqr();
		TableEntry tableEntry = null;
		// Takes the first TableEntry among viewportBounds' entries, if there is one.
		if (viewportBounds.drm() != null)
		{
			foreach (DictionaryEntry entry in viewportBounds.drm().aexi())
			{
				if (entry.Value is TableEntry)
				{
					tableEntry = (TableEntry)entry.Value;
					break;
				}
			}
		}
		if (formatTable != null && tableEntry != null)
		{
			// textIndex advances for every ItemCollection2, so texts pair with collections by
			// position whether or not a collection receives one; entry 0 of each collection is not
			// examined.
			int textIndex = 0;
			for (int listIndex = 0; listIndex < formatTable.dke.Count; listIndex++)
			{
				ItemCollection2 collection = formatTable.dke[listIndex] as ItemCollection2;
				if (collection == null)
				{
					continue;
				}
				NamedRecord firstRecord = null;
				NamedRecord secondRecord = null;
				for (int recordIndex = 1; recordIndex < collection.dke.Count; recordIndex++)
				{
					if (!(collection.dke[recordIndex] is NamedRecord))
					{
						continue;
					}
					NamedRecord named = (NamedRecord)collection.dke[recordIndex];
					if (named.dih() == 1)
					{
						firstRecord = named;
					}
					else if (named.dih() == 3)
					{
						secondRecord = named;
					}
				}
				// A collection with no record whose dih() is 1 or 3 gets the text, split at the
				// first '#': "Intro#2" adds "Intro" with kind 1 and "2" with kind 3, and text
				// without '#' adds only the kind 1 record.
				if (tableEntry.asbu().Count > textIndex && firstRecord == null && secondRecord == null)
				{
					string text = ((TextHolder)tableEntry.asbu()[textIndex]).asbs();
					string suffix = null;
					if (text.IndexOf('#') >= 0)
					{
						int separator = text.IndexOf('#');
						suffix = text.Substring(separator + 1);
						text = text.Substring(0, separator);
					}
					collection.__n5feceb66ffc86f38d952786c((BinaryBlock)new NamedRecord(text, (short)1));
					if (suffix != null)
					{
						collection.__n5feceb66ffc86f38d952786c((BinaryBlock)new NamedRecord(suffix, (short)3));
					}
				}
				textIndex++;
			}
		}
		try
		{
			// usedSlots gathers the distinct pug() values of the ResourceItem at dkh(1036) in each
			// PartCatalog.
			SortedList usedSlots = new SortedList();
			DocumentContext context = renderState;
			for (int partIndex = 0; partIndex < context.dke.Count; partIndex++)
			{
				PartCatalog catalog = context.dke[partIndex] as PartCatalog;
				if (catalog == null)
				{
					continue;
				}
				ResourceItem resource = catalog.dkh(1036) as ResourceItem;
				if (resource == null)
				{
					continue;
				}
				int slotId = resource.ayav().pug();
				usedSlots[slotId] = null;
			}
			ProviderTwo provider = renderState.ajxx().agqt().pfy().aslo();
			// The provider gets the number of distinct slots, then any slot whose nonzero aznk is
			// not among them is reset to 0.
			provider.azop(usedSlots.Count);
			for (int slotIndex = 0; slotIndex < provider.azom().Count; slotIndex++)
			{
				SlotEntry slot = provider.azom()[slotIndex] as SlotEntry;
				if (slot != null && slot.aznk != 0 && !usedSlots.ContainsKey(slot.aznk))
				{
					slot.aznk = 0;
				}
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.aepy(ex);
		}
		palette = new ColorPalette(this);
		textMetrics = new ChangeTracker(this);
		brushCache = new BrushCache((ThemeCatalog)host.dkh(1040));
		aczy();
	}

	/// <summary>
	/// Negative lengths and lengths beyond the remaining bytes throw InvalidStateException before
	/// anything is allocated, and a zero length returns an empty array.
	/// </summary>
	private static byte[] ReadRecordData(Stream stream, int length)
	{
		if (length < 0 || length > stream.Length - stream.Position)
		{
			throw new InvalidStateException();
		}
		byte[] data = new byte[length];
		stream.Read(data, 0, length);
		return data;
	}
}
