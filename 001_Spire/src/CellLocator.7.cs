/*
 * Reads and writes document-level settings of a presentation by walking the record tree that
 * starts at document.ajyd().agqy(). Text, style and frame data sit in keyed ElementNode entries
 * inside the TextBody2 returned by dkl(5000), and the payload lives in each entry's AnchorNode
 * from dkp(). SetText and ApplyProperties build any missing body, entry or anchor before writing
 * to it. SyncItems loads style entries into Registry(), and ApplyProperties reads them back from
 * there. Selection and sync failures are logged and swallowed; ApplyProperties and
 * ApplyToParagraphs rethrow any exception other than the index-range and null-reference kinds they
 * log.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spire.Presentation.Collections;

internal sealed partial class CellLocator
{
	private PresentationDocument2 document;

	private ErrorHandler font;

	private LayoutBox layout;

	internal LayoutEngine layout2;

	private Renderer renderer;

	private readonly ColorMap colorMap;

	/// <summary>
	/// IsAttached tests only whether this field is non-null, and that result decides whether
	/// locking is allowed.
	/// </summary>
	private FallbackRenderer fallbackRenderer;

	public short Zoom()
	{
		return document.ajyd().agqv().akaq();
	}

	public void Zoom(short value)
	{
		document.ajyd().agqv().__n5feceb66ffc86f38d952786c(value);
	}

	public uint Tint()
	{
		RecordHeader header = Document().ajxv();
		// 256 is returned when the document has no header record; otherwise the header supplies
		// the value.
		uint result = 256u;
		if (header != null)
		{
			result = header.tjw();
		}
		return result;
	}

	public void Tint(uint value)
	{
		// The lookup runs before the header check, but a missing header makes the setter return
		// quietly; with a header present, a value that adaf cannot resolve throws and leaves the
		// header unchanged.
		GridNode node = adaf(value);
		RecordHeader header = Document().ajxv();
		if (header == null)
		{
			return;
		}
		if (node == null)
		{
			throw new BadStructureException(TextLineFormatCollection.b("", 6));
		}
		header.__n5feceb66ffc86f38d952786c(value);
	}

	public bool IsComplete()
	{
		try
		{
			SelectionRange selection = Document().ajyd().agqy().amug().aieq();
			// Any failure along the chain is logged and reported as false.
			return selection.agqj();
		}
		catch (Exception ex)
		{
			ErrorLogger.aeqe(ex);
		}
		return false;
	}

	public void FinishSelection()
	{
		try
		{
			SelectionRange selection = Document().ajyd().agqy().amug().aieq();
			// Works only while the flag is set: it removes the block item selected by agqi(), then
			// clears the flag and zeroes the value, so a second call does nothing.
			if (selection.agqj())
			{
				BlockItem item = Document().ajxt(selection.agqi());
				Document().dki.Remove(item);
				selection.__n5feceb66ffc86f38d952786c(false);
				selection.__n5feceb66ffc86f38d952786c(0);
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.aeqe(ex);
		}
	}

	public ErrorHandler Outline()
	{
		return font;
	}

	public LayoutBox Ruler()
	{
		return layout;
	}

	public LayoutEngine Layout()
	{
		return layout2;
	}

	public BindingRegistry Registry()
	{
		return registry;
	}

	public Renderer Renderer()
	{
		return renderer;
	}

	public string Title()
	{
		return colorMap.asiz();
	}

	public void Title(string value)
	{
		colorMap.asja(value);
	}

	public bool IsLocked()
	{
		return aczz;
	}

	public void IsLocked(bool value)
	{
		// Locking is refused while a fallback renderer is attached; unlocking always succeeds.
		if (IsAttached() && value)
		{
			throw new Exception(TextLineFormatCollection.b("", 11));
		}
		aczz = value;
	}

	public bool IsAttached()
	{
		return fallbackRenderer != null;
	}

	public bool HasTextFrame()
	{
		// Every link is null-checked before dkp() is called, so a partly built tree gives false
		// instead of throwing.
		if (document.ajyd() != null && document.ajyd().agqy() != null && document.ajyd().agqy().amuh() != null && document.ajyd().agqy().amuh().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 11)) != null && document.ajyd().agqy().amuh().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 11)).dkp() != null)
		{
			AnchorNode anchor = document.ajyd().agqy().amuh().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 11)).dkp();
			return anchor.rpb() != null;
		}
		return false;
	}

	public void SetText(string value)
	{
		// A null or empty string removes the existing run instead of storing an empty value.
		if (value == null || value == "")
		{
			ClearTextRun();
			return;
		}
		TextRangeInfo range = document.ajyd().agqy();
		TextBody2 body = range.amuh();
		// Missing pieces are created on demand: first the body, then the keyed entry holding a
		// kind-0 CellValue key and an empty AnchorNode.
		if (body == null)
		{
			body = new TextBody2();
			body.dic = this;
			body.dif(true);
			range.dki.Add(body);
		}
		ElementNode element = body.__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 19));
		if (element == null)
		{
			element = new ElementNode();
			element.dki.Add(new CellValue(TextLineFormatCollection.b("", 19), 0));
			AnchorNode anchor = new AnchorNode
			{
				dic = this
			};
			element.dif(true);
			element.dki.Add(anchor);
			body.__n5feceb66ffc86f38d952786c(element);
		}
		// The entry is looked up again through the full chain; whatever rpb() returns is removed
		// before the new kind-3 CellValue is appended.
		AnchorNode target = document.ajyd().agqy().amuh().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 19)).dkp();
		target.dki.Remove(target.rpb());
		target.dki.Add(new CellValue(value, 3));
	}

	public void ClearTextRun()
	{
		AnchorNode anchor = null;
		// If any link is missing, nothing is removed.
		if (document.ajyd() != null && document.ajyd().agqy() != null && document.ajyd().agqy().amuh() != null && document.ajyd().agqy().amuh().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 2)) != null && document.ajyd().agqy().amuh().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 2)).dkp() != null)
		{
			anchor = document.ajyd().agqy().amuh().__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 2)).dkp();
			anchor.dki.Remove(anchor.rpb());
		}
	}

	internal void SyncItems()
	{
		try
		{
			TextBody2 body = document.ajyd().agqy().dkl(5000) as TextBody2;
			ElementNode element = null;
			if (body != null)
			{
				element = body.__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 12));
			}
			if (element == null)
			{
				return;
			}
			StyleRecord2 style = element.dkp().dkl(2040) as StyleRecord2;
			if (style == null)
			{
				return;
			}
			// Each CharacterEntry becomes one BulletImagePart built from its addo() value; this
			// loop does not check for duplicates.
			foreach (CharacterEntry item in style.dki)
			{
				Registry().dqz(new BulletImagePart(this, item.addo()));
			}
		}
		catch (Exception ex)
		{
			ErrorLogger.aeqe(ex);
		}
	}

	internal void ApplyProperties(IDictionary properties)
	{
		// Declared outside the try so later steps know whether a style record already existed; its
		// entries are cleared first, so the dictionary replaces them completely.
		StyleRecord2 style = null;
		try
		{
			TextBody2 body = document.ajyd().agqy().dkl(5000) as TextBody2;
			ElementNode element = null;
			if (body != null)
			{
				element = body.__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 14));
			}
			if (element != null)
			{
				style = element.dkp().dkl(2040) as StyleRecord2;
				if (style != null)
				{
					style.dki.Clear();
				}
			}
		}
		catch (Exception ex)
		{
			if (!(ex is IndexOutOfRangeException) && !(ex is NullReferenceException) && !(ex is ArgumentOutOfRangeException))
			{
				throw ex;
			}
			ErrorLogger.aeqe(ex);
		}
		// An empty dictionary deletes the style record. If that leaves the anchor empty, the keyed
		// entry is also removed through pft.
		if (properties.Count == 0)
		{
			if (style == null)
			{
				return;
			}
			try
			{
				TextBody2 owner = document.ajyd().agqy().dkl(5000) as TextBody2;
				ElementNode holder = owner.__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 14));
				if (holder != null)
				{
					AnchorNode anchor = holder.dkp();
					anchor.dki.Remove(style);
					if (anchor.dki.Count == 0)
					{
						owner.pft(TextLineFormatCollection.b("", 14));
					}
				}
			}
			catch (Exception ex)
			{
				if (!(ex is IndexOutOfRangeException) && !(ex is NullReferenceException) && !(ex is ArgumentOutOfRangeException))
				{
					throw ex;
				}
				ErrorLogger.aeqe(ex);
			}
			return;
		}
		// A missing style record is created, together with the body and keyed entry if those are
		// absent too.
		if (style == null)
		{
			TextBody2 target = document.ajyd().agqy().dkl(5000) as TextBody2;
			if (target == null)
			{
				target = new TextBody2();
				target.dic = document;
				document.ajyd().agqy().dki.Add(target);
			}
			ElementNode element = target.__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 14));
			if (element == null)
			{
				element = new ElementNode();
				element.dki.Add(new CellValue(TextLineFormatCollection.b("", 14), 0));
				AnchorNode anchor = new AnchorNode
				{
					dic = target.dic
				};
				element.dif(true);
				element.dki.Add(anchor);
				target.__n5feceb66ffc86f38d952786c(element);
			}
			style = new StyleRecord2();
			style.dic = element.dic;
			style.dif(true);
			element.dkp().dki.Add(style);
		}
		IDictionaryEnumerator enumerator = properties.GetEnumerator();
		using (enumerator as IDisposable)
		{
			while (enumerator.MoveNext())
			{
				DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
				// Keys and values must be boxed shorts, or the casts throw. For example, {3: 7}
				// adds one entry that carries part 3's adfa and the value 7.
				int id = (short)dictionaryEntry.Key;
				BulletImagePart part = Registry().dqy(id);
				CharacterEntry entry = new CharacterEntry();
				entry.__n5feceb66ffc86f38d952786c(part.adfa);
				entry.__n4b227777d4dd1fc61c6f884f((short)dictionaryEntry.Value);
				style.dki.Add(entry);
			}
		}
	}

	internal void ApplyToParagraphs()
	{
		// frame stays null when the entry or a TableCellFrame child is missing, and in that case
		// every node is given null.
		GridNode node = null;
		TableCellFrame frame = null;
		try
		{
			TextBody2 body = document.ajyd().agqy().dkl(5000) as TextBody2;
			ElementNode element = null;
			if (body != null)
			{
				element = body.__n5feceb66ffc86f38d952786c(TextLineFormatCollection.b("", 18));
			}
			if (element != null)
			{
				frame = element.dkp().dkl(4014) as TableCellFrame;
			}
		}
		catch (Exception ex)
		{
			if (!(ex is IndexOutOfRangeException) && !(ex is NullReferenceException))
			{
				throw ex;
			}
			ErrorLogger.aeqe(ex);
		}
		// The same frame goes to every GridNode from adam() and then from adal(); any other item
		// type fails the cast.
		IEnumerator enumerator = adam().GetEnumerator();
		using (enumerator as IDisposable)
		{
			while (enumerator.MoveNext())
			{
				node = (GridNode)enumerator.Current;
				node.__n5feceb66ffc86f38d952786c(frame);
			}
		}
		enumerator = adal().GetEnumerator();
		using (enumerator as IDisposable)
		{
			while (enumerator.MoveNext())
			{
				node = (GridNode)enumerator.Current;
				node.__n5feceb66ffc86f38d952786c(frame);
			}
		}
	}
}
