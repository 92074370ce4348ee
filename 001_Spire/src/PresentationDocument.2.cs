/*
 * Loads a presentation from a compound file stream and fills this object's state. It first rejects
 * inputs whose top-level entries carry certain names, then walks a chain of header and
 * offset-table records in one blob, loading each record once from the newest table that lists it.
 * Two package headers are read next, with empty ones created and stored when parsing fails. The
 * record list becomes `document`, after which picture data, groups, slides, cell styles, text and
 * link attributes and an effect table are rebuilt from it. When the encrypted strict path sets
 * `activeTarget`, the method returns right after `document` is built.
 */
#pragma warning disable 1591

using System;
using System.Collections;
using System.IO;

internal sealed partial class PresentationDocument
{
	/// <summary>
	/// Every offset read below is applied to one blob's bytes. Each record there starts with an
	/// 8-byte header: an int16 type, an int16 kind and an int32 length, followed by the record's
	/// data bytes.
	/// </summary>
	internal void ReadPresentation(System.IO.Stream A_0)
	{
		int acxa = 15;
		PresentationFile file = new PresentationFile(A_0);
		IEnumerator nodes = file.GetCurrentRecord().GetItems().GetEnumerator();
		bool
			firstMarker = false,
			containerMarker = false,
			secondMarker = false;
		// Only records whose runtime type matches and whose name equals one of the looked-up names
		// set a flag. Other entries are ignored.
		while (nodes.MoveNext())
		{
			NamedTreeNode c = nodes.Current as NamedTreeNode;
			if (c is BinaryBlob2)
			{
				string name = c.Name();
				if (name != null)
				{
					if (name == Spire.Presentation.Collections.AnimationEffectCollection.b("", acxa))
					{
						firstMarker = true;
					}
					else if (name == Spire.Presentation.Collections.AnimationEffectCollection.b("", acxa))
					{
						secondMarker = true;
					}
				}
			}
			if (c is ElementContainer && c.Name() == Spire.Presentation.Collections.AnimationEffectCollection.b("", acxa))
			{
				containerMarker = true;
			}
		}

		// When the first flag is set, the input is always rejected. The container flag only
		// chooses which message is used.
		if (firstMarker)
		{
			if (!containerMarker)
			{
				throw new InvalidFormatException(Spire.Presentation.Collections.AnimationEffectCollection.b("", acxa));
			}
			throw new InvalidFormatException(Spire.Presentation.Collections.AnimationEffectCollection.b("", acxa));
		}
		if (secondMarker)
		{
			throw new InvalidFormatException(Spire.Presentation.Collections.AnimationEffectCollection.b("", acxa));
		}

		// If either optional entry is present, the callback is told, if there is one, and then
		// each entry that is found is removed from the current record.
		if (file.GetCurrentRecord().Find(Spire.Presentation.Collections.AnimationEffectCollection.b("", acxa)) != null
			|| file.GetCurrentRecord().Find(Spire.Presentation.Collections.AnimationEffectCollection.b("", acxa)) != null)
		{
			if (GetHandle().GetCallback() != null)
			{
				PresentationContext.Report(GetHandle().GetCallback(), new DefaultSink());
			}
			NamedTreeNode obsolete = file.GetCurrentRecord().Find(Spire.Presentation.Collections.AnimationEffectCollection.b("", acxa));
			if (obsolete != null)
			{
				file.GetCurrentRecord().Remove(obsolete);
			}
			obsolete = file.GetCurrentRecord().Find(Spire.Presentation.Collections.AnimationEffectCollection.b("", acxa));
			if (obsolete != null)
			{
				file.GetCurrentRecord().Remove(obsolete);
			}
		}

		contentRecord = ContentRecord.LoadFromResource(file, this);
		ArrayList records = new ArrayList();
		ContainerNode2 root = null;
		Stream stream;
		try
		{
			short recordType;
			short recordKind;
			int recordLength;
			byte[] data;

			// The first header is found at `contentRecord.Level2`, so `contentRecord` must be
			// loaded before this step. Its `Top()` then gives the position of the offset table for
			// that edition.
			stream = new MemoryStream(((BinaryBlob2)file.GetCurrentRecord().Find(Spire.Presentation.Collections.AnimationEffectCollection.b("", acxa))).GetData());
			stream.Position = contentRecord.Level2;
			recordType = EndianBinaryCodec.ReadInt16FromStream(stream);
			recordKind = EndianBinaryCodec.ReadInt16FromStream(stream);
			recordLength = EndianBinaryCodec.ReadInt32FromStream(stream);
			data = ReadRecordData(stream, recordLength);
			FileHeaderRecord header = (FileHeaderRecord)RecordFactory.CreateRecord(this, recordType, recordKind, 0, recordLength, data);

			stream.Position = header.Top();
			recordType = EndianBinaryCodec.ReadInt16FromStream(stream);
			recordKind = EndianBinaryCodec.ReadInt16FromStream(stream);
			recordLength = EndianBinaryCodec.ReadInt32FromStream(stream);
			data = ReadRecordData(stream, recordLength);
			OffsetTableRecord offsets = (OffsetTableRecord)RecordFactory.CreateRecord(this, recordType, recordKind, 0, recordLength, data);

			// A nonzero `Extra()` marks the document as encrypted. Without a password from the
			// handle, a default looked-up string is used. In strict mode a compatibility result
			// throws; otherwise `activeTarget` is set, and the record loading below is skipped.
			if (header.Extra() != 0)
			{
				string password = GetHandle().GetPassword() != null
					? GetHandle().GetPassword()
					: Spire.Presentation.Collections.AnimationEffectCollection.b("", acxa);
				PresentationEncryptor.OpenEncryptedDocument(file, header, offsets, password, GetHandle().IsStrictMode(), out compatibilityMode);
				if (GetHandle().IsStrictMode())
				{
					if (compatibilityMode)
					{
						activeTarget = null;
						throw new Exception(Spire.Presentation.Collections.AnimationEffectCollection.b("", acxa));
					}
					activeTarget = new ElementWrapper(file, true);
				}
			}

			if (activeTarget == null)
			{
				// The newest table's entries are read first. `loaded` is keyed by record id, and
				// each record's `Level` is set to that id.
				SortedList loaded = new SortedList();
				SortedList offsetMap = offsets.OffsetByKey;
				IDictionaryEnumerator entries = offsetMap.GetEnumerator();
				while (entries.MoveNext())
				{
					stream.Position = (int)entries.Value;
					recordType = EndianBinaryCodec.ReadInt16FromStream(stream);
					recordKind = EndianBinaryCodec.ReadInt16FromStream(stream);
					recordLength = EndianBinaryCodec.ReadInt32FromStream(stream);
					data = ReadRecordData(stream, recordLength);
					BinaryRecord record = RecordFactory.CreateRecord(this, recordType, recordKind, 0, recordLength, data);
					record.Level = (int)entries.Key;
					loaded.Add(entries.Key, record);
				}

				// `used` collects the ids to keep: the root id from `Right()`, plus the id of
				// every `EffectNode5` found in items under the root's child containers.
				root = (ContainerNode2)loaded[header.Right()];
				Hashtable used = new Hashtable();
				used[header.Right()] = null;
				foreach (BinaryRecord child in root.Children)
				{
					ContainerNode container = child as ContainerNode;
					if (container != null)
					{
						foreach (ItemContainer2 item in container.Items)
						{
							EffectNode5 effect = item.FindItemOfType(typeof(EffectNode5)) as EffectNode5;
							if (effect != null)
							{
								used[effect.GetId()] = null;
							}
						}
					}
				}

				FileHeaderRecord current = header;
				// The loop follows `Left()` back to earlier editions until it is 0. An id that is
				// already in `offsetMap` is skipped, so the newest copy of a record always wins.
				// Each id that is added here makes older tables skip it as well.
				while (current.Left() > 0)
				{
					stream.Position = current.Left();
					recordType = EndianBinaryCodec.ReadInt16FromStream(stream);
					recordKind = EndianBinaryCodec.ReadInt16FromStream(stream);
					recordLength = EndianBinaryCodec.ReadInt32FromStream(stream);
					data = ReadRecordData(stream, recordLength);
					FileHeaderRecord previous = (FileHeaderRecord)RecordFactory.CreateRecord(this, recordType, recordKind, 0, recordLength, data);

					stream.Position = previous.Top();
					recordType = EndianBinaryCodec.ReadInt16FromStream(stream);
					recordKind = EndianBinaryCodec.ReadInt16FromStream(stream);
					recordLength = EndianBinaryCodec.ReadInt32FromStream(stream);
					data = ReadRecordData(stream, recordLength);
					OffsetTableRecord previousOffsets = (OffsetTableRecord)RecordFactory.CreateRecord(this, recordType, recordKind, 0, recordLength, data);

					IDictionaryEnumerator previousEntries = previousOffsets.OffsetByKey.GetEnumerator();
					while (previousEntries.MoveNext())
					{
						if (offsetMap.ContainsKey(previousEntries.Key))
						{
							continue;
						}
						stream.Position = (int)previousEntries.Value;
						recordType = EndianBinaryCodec.ReadInt16FromStream(stream);
						recordKind = EndianBinaryCodec.ReadInt16FromStream(stream);
						recordLength = EndianBinaryCodec.ReadInt32FromStream(stream);
						// Records of kinds 1000, 1006 and 1016 that come from older editions are
						// loaded only when their id is in `used`. Records of any other kind are
						// always loaded.
						bool guarded = recordKind == 1000 || recordKind == 1006 || recordKind == 1016;
						if (!guarded || used.ContainsKey(previousEntries.Key))
						{
							offsetMap.Add(previousEntries.Key, previousEntries.Value);
							data = ReadRecordData(stream, recordLength);
							BinaryRecord record = RecordFactory.CreateRecord(this, recordType, recordKind, 0, recordLength, data);
							record.Level = (int)previousEntries.Key;
							loaded.Add(previousEntries.Key, record);
						}
					}

					// If an older header points to the same earlier position as the current one,
					// the walk would never end, so the read fails instead.
					if (current.Left() == previous.Left())
					{
						throw new MissingPartException();
					}
					current = previous;
				}

				entries = loaded.GetEnumerator();
				while (entries.MoveNext())
				{
					object value = entries.Value;
					// Records other than the three container-like types are always kept. Those
					// three types are kept only when their id is in `used`. Because `loaded` is a
					// `SortedList`, `records` is in ascending id order, with the offset table and
					// the header added last.
					if (!(value is ContainerNode2) && !(value is AnimationEffect3) && !(value is ShapeGroup2))
					{
						used[entries.Key] = null;
					}
				}

				foreach (DictionaryEntry entry in loaded)
				{
					if (used.ContainsKey(entry.Key))
					{
						records.Add(entry.Value);
					}
				}
				records.Add(offsets);
				records.Add(header);
			}
		}
		catch (ProcessingException)
		{
			throw;
		}
		catch (Exception readError)
		{
			throw new ValidationException(Spire.Presentation.Collections.AnimationEffectCollection.b("", acxa), readError);
		}

		try
		{
			stream = new MemoryStream(((BinaryBlob2)file.GetCurrentRecord().Find(Spire.Presentation.Collections.AnimationEffectCollection.b("", acxa))).GetData());
			accentBrush = new PackageHeader(stream);
			stream.Close();
		}
		catch (Exception accentError)
		{
			GraphicsUtils.LogException(accentError);
			accentBrush = new PackageHeader(new MemoryStream(PackageHeader.BuildEmpty(PackageHeader.ModeGuidA)));
			byte[] headerBytes = accentBrush.ToBytes();
			BinaryBlob2 blob = new BinaryBlob2(Spire.Presentation.Collections.AnimationEffectCollection.b("", acxa));
			blob.SetData(headerBytes);
			file.GetCurrentRecord().Add(blob);
		}
		try
		{
			stream = new MemoryStream(((BinaryBlob2)file.GetCurrentRecord().Find(Spire.Presentation.Collections.AnimationEffectCollection.b("", acxa))).GetData());
			brush = new PackageHeader(stream);
			stream.Close();
		}
		catch (Exception brushError)
		{
			GraphicsUtils.LogException(brushError);
			brush = new PackageHeader(new MemoryStream(PackageHeader.BuildEmpty(PackageHeader.ModeGuidB)));
			byte[] headerBytes = brush.ToBytes();
			BinaryBlob2 blob = new BinaryBlob2(Spire.Presentation.Collections.AnimationEffectCollection.b("", acxa));
			blob.SetData(headerBytes);
			file.GetCurrentRecord().Add(blob);
		}
		// `font` needs both headers, so both try blocks must run before this line. `document` is
		// built from the filtered `records` list, which is empty when `activeTarget` is set.
		font = new Font2(brush, accentBrush);
		document = AnimationEffectList.Create(this, records);

		if (activeTarget != null)
		{
			return;
		}

		BinaryBlob2 pictureBlob = null;
		try
		{
			pictureBlob = (BinaryBlob2)file.GetCurrentRecord().Find(Spire.Presentation.Collections.AnimationEffectCollection.b("", acxa));
		}
		catch (Exception blobError)
		{
			GraphicsUtils.LogException(blobError);
		}
		try
		{
			// Picture entries are packed into a new, gap-free sequence. For example, entries of
			// size 100, 0 and 50 whose parsed images report sizes 120 and 40 get offsets 0 and
			// 120; the zero-size entry keeps its old offset.
			if (pictureBlob != null)
			{
				ContainerNode2 media = document.GetMedia();
				ResourceRecord resource = media.FindChild(1035) as ResourceRecord;
				if (resource != null && resource.Resource().GetPictures() != null)
				{
					byte[] pictureData = pictureBlob.GetData();
					MemoryStream pictureStream = new MemoryStream(pictureData);
					BinaryReader reader = new BinaryReader(pictureStream);
					ListRecord pictures = resource.Resource().GetPictures();
					int offset = 0;
					for (int index = 0; index < pictures.GetItems().Count; index++)
					{
						// A failure on one picture is logged and the loop moves on to the next, so
						// one bad picture does not stop the others from loading.
						try
						{
							AnimatedPart part = pictures.GetItems()[index] as AnimatedPart;
							if (part != null)
							{
								int position = part.GetEntry().Offset;
								int size = part.GetEntry().Size;
								if (size > 0)
								{
									part.GetEntry().Offset = offset;
									pictureStream.Seek(position, SeekOrigin.Begin);
									ImageRecord2 image = ElementFactory.ReadElement(this, reader) as ImageRecord2;
									if (image != null)
									{
										image.SlotIndex = offset;
										ImagePart2 imagePart = new ImagePart2(this, image);
										animationSet.Insert(imagePart, 0);
										Guid currentUid = imagePart.imageData.Uid();
										Guid expectedUid = new Guid(part.GetEntry().UidData);
										// The image uid is replaced by the one stored in the entry
										// whenever the two differ.
										if (!object.Equals(currentUid, expectedUid))
										{
											imagePart.imageData.Uid(expectedUid);
										}
										part.GetEntry().Size = image.GetSize();
										offset += part.GetEntry().Size;
									}
								}
							}
						}
						catch (Exception pictureError)
						{
							GraphicsUtils.LogException(pictureError);
						}
					}
				}
			}
		}
		catch (Exception mediaError)
		{
			GraphicsUtils.LogException(mediaError);
		}

		Surface = new DocumentBuilder(this);
		Surface.Build();

		// Each group and slide wrapper is linked to the record whose id matches its
		// `ColorCount()`, if such a record exists. Slides are added to `columns` in the same order
		// that `document.Effects()` returns them.
		ArrayList groups = document.GroupEffects();
		for (int index = 0; index < groups.Count; index++)
		{
			ShapeGroup4 group = new ShapeGroup4(this, groups[index] as ShapeGroup2);
			annotations.Add(group);
			IdentifiedRecord record = document.FindById(group.ColorCount());
			if (record != null)
			{
				group.SetWrapper(new ShapeWrapper(group, record));
			}
		}

		ArrayList effectList = document.Effects();
		for (int index = 0; index < effectList.Count; index++)
		{
			Slide2 slide = new Slide2(this, effectList[index] as AnimationEffect3);
			columns.Add(slide);
			IdentifiedRecord record = document.FindById(slide.ColorCount());
			if (record != null)
			{
				slide.SetWrapper(new ShapeWrapper(slide, record));
			}
		}

		// These three calls run only after all group and slide wrappers have been created.
		RebindTargets();
		NotifyEffectChildren();
		ResetEffects();

		ValueRecordContainer values = document.GetMedia().GetValueSource().GetValues();
		for (int index = 0; index < values.Children.Count; index++)
		{
			if (values.Children[index] is Record)
			{
				optionSet.Add(new CellStyle((Record)values.Children[index]));
			}
		}

		EffectGroup2 effectGroup = root.GetEffectGroup();
		EffectListBinaryCodec codec = null;
		// The first `EffectListBinaryCodec` found among the secondary header's entries is used;
		// any others are ignored.
		if (brush.Secondary() != null)
		{
			foreach (DictionaryEntry entry in brush.Secondary().GetEntries())
			{
				if (entry.Value is EffectListBinaryCodec)
				{
					codec = (EffectListBinaryCodec)entry.Value;
					break;
				}
			}
		}

		if (effectGroup != null && codec != null)
		{
			// `itemIndex` advances only for `EffectNode4` children, so the codec's items pair up
			// with those nodes in order. The attribute scan starts at child 1, which leaves out
			// each node's first child.
			int itemIndex = 0;
			for (int nodeIndex = 0; nodeIndex < effectGroup.Children.Count; nodeIndex++)
			{
				EffectNode4 node = effectGroup.Children[nodeIndex] as EffectNode4;
				if (node == null)
				{
					continue;
				}

				AttributeItem textItem = null;
				AttributeItem linkItem = null;
				for (int childIndex = 1; childIndex < node.Children.Count; childIndex++)
				{
					if (node.Children[childIndex] is AttributeItem)
					{
						AttributeItem attribute = (AttributeItem)node.Children[childIndex];
						if (attribute.Suffix == 1)
						{
							textItem = attribute;
						}
						else if (attribute.Suffix == 3)
						{
							linkItem = attribute;
						}
					}
				}

				// Text is taken from the codec only when the node has no attribute with suffix 1
				// or 3. It is split at the first '#': "abc#def" gives the text "abc" and the link
				// "def", while text without '#' produces no link.
				if (codec.Items().Count > itemIndex && textItem == null && linkItem == null)
				{
					string text = ((EffectItem)codec.Items()[itemIndex]).GetText();
					string link = null;
					if (text.IndexOf('#') >= 0)
					{
						int hashIndex = text.IndexOf('#');
						link = text.Substring(hashIndex + 1);
						text = text.Substring(0, hashIndex);
					}

					if (textItem == null)
					{
						node.AddChild(new AttributeItem(text, (short)1));
					}
					else
					{
						textItem.SetValue(text);
					}

					if (link == null)
					{
						if (linkItem != null)
						{
							node.Children.Remove(linkItem);
						}
					}
					else if (linkItem == null)
					{
						node.AddChild(new AttributeItem(link, (short)3));
					}
					else
					{
						linkItem.SetValue(link);
					}
				}
				itemIndex++;
			}
		}

		try
		{
			// `usedIds` gathers the id from each top-level child that has a timing child of kind
			// 1036.
			SortedList usedIds = new SortedList();
			AnimationEffectList effectSource = document;
			for (int index = 0; index < effectSource.Children.Count; index++)
			{
				RecordBase item = effectSource.Children[index] as RecordBase;
				if (item == null)
				{
					continue;
				}
				EffectTiming2 timing = item.FindChild(1036) as EffectTiming2;
				if (timing == null)
				{
					continue;
				}
				int effectId = timing.Payload().GetId();
				usedIds[effectId] = null;
			}

			EffectTable table = document.GetMedia().GetResourceRecord().Resource().GetEffectTable();
			// The table's third value is set to the number of distinct ids. Each point whose
			// nonzero `X` is not one of those ids is set to 0: with ids {3, 7}, `X` = 5 becomes 0
			// and `X` = 3 stays as it is. A failure here is only logged.
			table.SetThirdValue(usedIds.Count);
			for (int index = 0; index < table.GetItems().Count; index++)
			{
				IntPoint point = table.GetItems()[index] as IntPoint;
				if (point != null && point.X != 0 && !usedIds.ContainsKey(point.X))
				{
					point.X = 0;
				}
			}
		}
		catch (Exception tableError)
		{
			GraphicsUtils.LogException(tableError);
		}

		layout = new Layout(this);
		effects = new NamedCollectionView(this);
		// This line relies on `root` being set, which happens only on the unencrypted path; the
		// encrypted strict path has already returned by this point.
		effectQueue = new NamedItemCollection((ItemContainer)root.FindChild(1040));
		WriteEnvironmentInfo();
	}

	/// <summary>
	/// Returns exactly `length` bytes, starting at the current position. Lengths that are negative
	/// or larger than the remaining bytes throw `InvalidDataException` before anything is
	/// allocated, so a corrupt length cannot cause an oversized buffer.
	/// </summary>
	private static byte[] ReadRecordData(Stream stream, int length)
	{
		if (length < 0 || length > stream.Length - stream.Position)
		{
			throw new InvalidDataException();
		}
		byte[] data = new byte[length];
		stream.Read(data, 0, length);
		return data;
	}
}
