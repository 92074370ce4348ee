/*
 * Holds the drawing items of one sheet or chart, and creates, copies, groups, moves and removes
 * them. Each new item goes through ᜄ(sprấ) or ᜁ(sprấ, Stream), which give it the next
 * lastShapeIndex when its own index is 0, register it with the ri drawing, and append it to the
 * inner list. Where the item is anchored depends on its sprᥩ placement: cell anchors are rows and
 * columns with fractional offsets, while absolute boxes use left, top, width and height, and
 * children of groups use a 0–4000 space. The kind of parent decides the mode: an xf parent makes
 * ᜄ() true, an aew parent makes ᜉ() true, and only an lo parent has removals reported to the
 * sheet's own registries. Row, column and range shifts update the sheet-level collections first,
 * then rewrite each item's formula bytes and anchors.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using MellaRio.Core.Spreadsheet.Collections;

[DefaultMember("Item")]
internal class sprᩱ : CollectionBase
{
	/// <summary>
	/// Reached through ᜋ(). Used to find sibling sheets by index, to register copies with the sheet
	/// at sheet.ᜩ(), and to tell whether a source item comes from the same aac.
	/// </summary>
	private aac worksheets;

	/// <summary>
	/// Owning sheet. Its registries (gvs, gvv, ᝄ, ᜎ, ᜏ, gvw) gain or lose entries alongside this
	/// collection, and gvn() supplies the row and column sizes used to turn offsets into fractions.
	/// </summary>
	private lo sheet;

	/// <summary>
	/// Decides the mode of the whole collection: an xf parent marks a chart, an aew parent blocks
	/// grouping, and an lo parent turns on sheet bookkeeping on removal.
	/// </summary>
	private object parent;

	/// <summary>
	/// Last index handed out. It is incremented before use, so after construction the first added
	/// item gets 1. Being a ushort, it wraps to 0 after 65535.
	/// </summary>
	private ushort lastShapeIndex;

	/// <summary>
	/// Drawing container built in the constructor. ᜄ(sprấ) and ᜁ(sprấ, Stream) pass new items to
	/// it, and picture entries are removed from its ᜂ().ᜂ() list.
	/// </summary>
	private ri drawing;

	/// <summary>
	/// Created lazily by the getter below. ᜀ(sprᩱ, amw) can make two collections share one list by
	/// reference.
	/// </summary>
	private ArrayList extraItems;

	/// <summary>
	/// Returns the field as it is, which may be null, unlike the [SpecialName] getter below, which
	/// creates the list on first use.
	/// </summary>
	internal ArrayList ᜇ()
	{
		return extraItems;
	}

	/// <summary>
	/// Getter that creates an empty list on first call, so callers never get null from it.
	/// </summary>
	[SpecialName]
	internal ArrayList ᜀ()
	{
		if (extraItems == null)
		{
			extraItems = new ArrayList();
		}
		return extraItems;
	}

	/// <summary>
	/// Replaces the list reference. Passing null makes the next getter call create a fresh empty
	/// list.
	/// </summary>
	[SpecialName]
	internal void ᜀ(ArrayList items)
	{
		extraItems = items;
	}

	/// <summary>
	/// A drawingIndex of -1 asks the container to create the ri drawing itself. Any other value
	/// builds an ri bound to that index. lastShapeIndex is reset to 0, so numbering starts at 1.
	/// </summary>
	internal sprᩱ(aac worksheets, lo sheet, bin container, object parent, int drawingIndex)
	{
		this.parent = parent;
		this.worksheets = worksheets;
		this.sheet = sheet;
		if (drawingIndex == -1)
		{
			drawing = container.ᜀ(this, container);
		}
		else
		{
			drawing = new ri(this, container, drawingIndex);
		}
		lastShapeIndex = 0;
	}

	/// <summary>
	/// Maps an hd kind to the rk type that the hd factories below produce. hd.ᜁ maps to rk.ᜂ, hd.ᜃ
	/// to rk.ᜃ, and (hd)19 to rk.ᜄ. hd.ᜂ and every other kind map to (rk)30, matching the sprⳚ
	/// fallback those factories use.
	/// </summary>
	internal static rk ᜀ(hd shapeKind)
	{
		switch (shapeKind)
		{
		case hd.ᜁ:
			return rk.ᜂ;
		case hd.ᜂ:
			return (rk)30;
		case hd.ᜃ:
			return rk.ᜃ;
		default:
			if (shapeKind == (hd)19)
			{
				return rk.ᜄ;
			}
			return (rk)30;
		}
	}

	/// <summary>
	/// Walks every item, casts it to its concrete class by rk type, and passes its epa() or eoz()
	/// data to ᜀ(spr᪁, int) with id 0. Chart items instead have their xf refreshed with the aac's
	/// juw() value. Types not listed are left alone.
	/// </summary>
	internal void ᜈ()
	{
		foreach (sprấ item in this)
		{
			rk type = item.ᜨ();
			switch (type)
			{
			case rk.ᜂ:
				this.ᜀ(((vm)item).epa(), 0);
				break;
			case rk.ᜃ:
				this.ᜀ(((sprᰙ)item).epa(), 0);
				break;
			case rk.ᜄ:
				this.ᜀ(((sprᴠ)item).epa(), 0);
				break;
			case rk.ᜅ:
			{
				xf chart = ((bbk)item).ᜁ();
				chart.ᜁ(ᜋ().juw());
				break;
			}
			case rk.ᜆ:
				this.ᜀ(((sprὙ)item).eoz(), 0);
				break;
			case rk.ᜇ:
				this.ᜀ(((lt)item).eoz(), 0);
				break;
			case rk.ᜊ:
				this.ᜀ(((sprᢱ)item).epa(), 0);
				break;
			case rk.ᜋ:
				this.ᜀ(((spr᭭)item).epa(), 0);
				break;
			case rk.ᜌ:
				this.ᜀ(((bv)item).epa(), 0);
				break;
			case rk.ᜑ:
				this.ᜀ(((aof)item).epa(), 0);
				break;
			default:
				if (type == (rk)30)
				{
					this.ᜀ(((sprⳚ)item).epa(), 0);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Null data is ignored. When ᜍ() is null the given shapeId is stored on the data; otherwise
	/// ᜐ() is handed to the aac. If the ᜊ() list is null or empty the method stops there. Otherwise
	/// ᜆ() runs, and each property's non-null ᜄ() value is also handed to the aac.
	/// </summary>
	internal void ᜀ(spr᪁ shapeData, int shapeId)
	{
		if (shapeData == null)
		{
			return;
		}
		if (shapeData.ᜍ() == null)
		{
			shapeData.ᜁ(shapeId);
		}
		else
		{
			worksheets.ᜀ(shapeData.ᜐ());
		}
		if (shapeData.ᜊ() == null || shapeData.ᜊ().Count == 0)
		{
			return;
		}
		shapeData.ᜆ();
		foreach (bbd property in shapeData.ᜊ())
		{
			if (property.ᜄ() != null)
			{
				worksheets.ᜀ(property.ᜄ());
			}
		}
	}

	/// <summary>
	/// Drawing container created in the constructor.
	/// </summary>
	[SpecialName]
	internal ri ᜃ()
	{
		return drawing;
	}

	/// <summary>
	/// Container of the drawing, read through ri.ᜂ(); picture entry removal goes through this same
	/// object.
	/// </summary>
	[SpecialName]
	internal bin ᜅ()
	{
		return drawing.ᜂ();
	}

	/// <summary>
	/// Indexed access on the inner ArrayList. An index outside 0..Count-1 throws
	/// ArgumentOutOfRangeException, and the cast fails if the entry is not an sprấ.
	/// </summary>
	[SpecialName]
	public sprấ ᜇ(int index)
	{
		return (sprấ)base.InnerList[index];
	}

	/// <summary>
	/// Linear search comparing each item's ᝃ() to name with String.Compare ignoring case. Returns
	/// the first match, or null when none matches or the collection is empty.
	/// </summary>
	[SpecialName]
	public sprấ ᜀ(string name)
	{
		for (int i = 0; i < base.Count; i++)
		{
			if (string.Compare(ᜇ(i).ᝃ(), name, true) == 0)
			{
				return ᜇ(i);
			}
		}
		return null;
	}

	/// <summary>
	/// Copies source into this collection at a new cell position. It returns null for a source
	/// whose enq() is true. The copy's placement is switched to ᜁ while the anchor is written and
	/// restored afterwards, and its width and height are taken from the source's ញ() and eog().
	/// </summary>
	public sprấ ᜀ(sprấ source, int row, int rowOffset, int column, int columnOffset)
	{
		if (source.enq())
		{
			return null;
		}
		amw options = new amw(false, sprᩢ.ᜅ);
		sprấ copy = this.ᜀ(source, null, options);
		sprᥩ placement = copy.ច();
		copy.ᜀ(sprᥩ.ᜁ);
		// Pixel offsets become fractions of the target cell scaled to bu.elv and bu.elu, rounded
		// to nearest. For example, an offset of 10 in a row whose size is 20 becomes half of
		// bu.elv.
		int size = ᜆ().gvn().ᜅ(row);
		rowOffset = (int)(rowOffset * bu.elv / size + 0.5);
		size = ᜆ().gvn().ouy(column);
		columnOffset = (int)(columnOffset * bu.elu / size + 0.5);
		copy.ជ().ᜊ().ᜅ(row);
		copy.ជ().ᜊ().ᜂ(rowOffset);
		copy.ជ().ᜊ().ᜀ(column);
		copy.ជ().ᜊ().ᜇ(columnOffset);
		copy.ជ().ᜊ().ᜁ(source.ញ());
		copy.ជ().ᜊ().ᜄ(source.eog());
		copy.ᜀ(placement);
		return copy;
	}

	/// <summary>
	/// Returns null under a chart parent. Otherwise the new item is positioned, added, and also
	/// registered with the sheet's ᜎ() collection.
	/// </summary>
	public sprᢱ ᜇ(int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		if (ᜄ())
		{
			return null;
		}
		sprᢱ comboBox = new sprᢱ(this);
		comboBox.ᜀ(row, rowOffset, column, columnOffset, height, width);
		ᜄ(comboBox);
		sheet.ᜎ().ᜁ(comboBox);
		return comboBox;
	}

	/// <summary>
	/// Always created and added, but registered with the sheet's ᝄ() collection only when the
	/// parent is not a chart.
	/// </summary>
	public sprὙ ᜌ(int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		sprὙ shape = new sprὙ(this);
		shape.ᜀ(row, rowOffset, column, columnOffset, height, width);
		ᜄ(shape);
		if (!ᜄ())
		{
			sheet.ᝄ().ᜁ(shape);
		}
		return shape;
	}

	/// <summary>
	/// Like the next factory, this kind is refused under a chart parent, and the result is then
	/// null.
	/// </summary>
	public sprᣅ ᜁ(int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		if (ᜄ())
		{
			return null;
		}
		sprᣅ shape = new sprᣅ(this);
		shape.ᜀ(row, rowOffset, column, columnOffset, height, width);
		ᜄ(shape);
		return shape;
	}

	public aad ᜅ(int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		if (ᜄ())
		{
			return null;
		}
		aad shape = new aad(this);
		shape.ᜀ(row, rowOffset, column, columnOffset, height, width);
		ᜄ(shape);
		return shape;
	}

	/// <summary>
	/// Plain cell-anchored factory: it positions the new item from the row, column, offsets and
	/// size, then adds it through ᜄ, which assigns its index.
	/// </summary>
	public spr᭭ ᜄ(int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		spr᭭ shape = new spr᭭(this);
		shape.ᜀ(row, rowOffset, column, columnOffset, height, width);
		ᜄ(shape);
		return shape;
	}

	public sprᰕ ᜋ(int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		sprᰕ shape = new sprᰕ(this);
		shape.ᜀ(row, rowOffset, column, columnOffset, height, width);
		ᜄ(shape);
		return shape;
	}

	public sprẻ ᜆ(int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		sprẻ shape = new sprẻ(this);
		shape.ᜀ(row, rowOffset, column, columnOffset, height, width);
		ᜄ(shape);
		return shape;
	}

	/// <summary>
	/// Placement is set to ᜁ before positioning so the cell anchor is stored. The eoz() data then
	/// gets the value 8, an encoded string, and a true flag, before the item is added.
	/// </summary>
	public aof ᜀ(int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		aof textBox = new aof(this);
		textBox.ជ().ᜊ().ᜀ(sprᥩ.ᜁ);
		textBox.ᜀ(row, rowOffset, column, columnOffset, height, width);
		textBox.eoz().ᜐ().ᜄ(8);
		textBox.eoz().ᜐ().ᜀ(RecordTableEnumerator.b("", 2));
		textBox.eoz().ᜀ(true);
		ᜄ(textBox);
		return textBox;
	}

	public lt ᜈ(int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		lt shape = new lt(this);
		shape.ᜀ(row, rowOffset, column, columnOffset, height, width);
		ᜄ(shape);
		return shape;
	}

	public bv ᜍ(int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		bv shape = new bv(this);
		shape.ᜀ(row, rowOffset, column, columnOffset, height, width);
		ᜄ(shape);
		return shape;
	}

	/// <summary>
	/// Only works under a chart parent and returns null elsewhere. The item is added first and then
	/// given its box. The arguments are reordered from top, left, height, width to left, top,
	/// width, height for ᜄ.
	/// </summary>
	public bv ᜀ(int top, int left, int height, int width)
	{
		if (!ᜄ())
		{
			return null;
		}
		bv shape = new bv(this);
		ᜄ(shape);
		shape.ᜄ(left, top, width, height);
		return shape;
	}

	public sprὙ ᜁ(int top, int left, int height, int width)
	{
		if (!ᜄ())
		{
			return null;
		}
		sprὙ shape = new sprὙ(this);
		ᜄ(shape);
		shape.ᜄ(left, top, width, height);
		return shape;
	}

	/// <summary>
	/// Chart-only form control. The sprⳚ item is added and boxed first, then an sprⰟ wrapped around
	/// it receives the kind, the two strings, the value and the two flags.
	/// </summary>
	public sprấ ᜀ(bt controlKind, string text, string source, int value, bool firstFlag, bool secondFlag, int top, int left, int height, int width)
	{
		if (!ᜄ())
		{
			return null;
		}
		sprⳚ shape = new sprⳚ(this);
		ᜄ(shape);
		shape.ᜄ(left, top, width, height);
		sprⰟ control = new sprⰟ(shape);
		control.ᜀ(controlKind);
		control.ᜀ(text);
		control.ᜁ(source);
		control.ᜀ(value);
		control.ᜀ(firstFlag);
		control.ᜂ(secondFlag);
		return shape;
	}

	/// <summary>
	/// Cell-anchored counterpart of the method above: emp is set, the item is positioned and
	/// configured, and it is added last. There is no chart guard.
	/// </summary>
	public sprấ ᜀ(bt controlKind, string text, string source, int value, bool firstFlag, bool secondFlag, int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		sprⳚ shape = new sprⳚ(this);
		shape.emp = true;
		shape.ᜀ(row, rowOffset, column, columnOffset, height, width);
		sprⰟ control = new sprⰟ(shape);
		control.ᜀ(controlKind);
		control.ᜀ(text);
		control.ᜁ(source);
		control.ᜀ(value);
		control.ᜀ(firstFlag);
		control.ᜂ(secondFlag);
		ᜄ(shape);
		return shape;
	}

	public vm ᜉ(int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		vm shape = new vm(this);
		shape.ᜀ(row, rowOffset, column, columnOffset, height, width);
		ᜄ(shape);
		return shape;
	}

	public sprᰙ ᜊ(int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		sprᰙ shape = new sprᰙ(this);
		shape.ᜀ(row, rowOffset, column, columnOffset, height, width);
		ᜄ(shape);
		return shape;
	}

	public sprⱐ ᜃ(int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		sprⱐ shape = new sprⱐ(this);
		shape.ᜀ(row, rowOffset, column, columnOffset, height, width);
		ᜄ(shape);
		return shape;
	}

	/// <summary>
	/// Handles only rk.ᜁ and rk.ᜈ; any other type returns null. For a picture with data, ᜁ(sprấ,
	/// Stream) both adds the picture and feeds the bytes to the drawing. With null data it is added
	/// empty. useImageSize replaces width and height with the loaded image's size. The item then
	/// gets placement ᜀ and the absolute box.
	/// </summary>
	public sprấ ᜀ(rk type, int top, int left, int height, int width, byte[] data, bool useImageSize)
	{
		sprấ shape = null;
		if (type == rk.ᜁ)
		{
			shape = new sprⱐ(this);
			ᜄ(shape);
		}
		else if (type == rk.ᜈ)
		{
			rf picture = new rf(this);
			shape = picture;
			if (data == null)
			{
				ᜄ(shape);
			}
			else
			{
				// The stream is closed only after the drawing has consumed the bytes through
				// ᜁ(picture, stream).
				MemoryStream stream = new MemoryStream(data);
				picture.ᜁ(ᜁ(picture, stream));
				stream.Close();
				sprᣞ image = picture.hty();
				if (useImageSize)
				{
					width = image.ᜀ();
					height = image.ᜋ();
				}
			}
			sheet.gvs().ᜁ(picture);
		}
		if (shape != null)
		{
			shape.ជ().ᜊ().ᜀ(sprᥩ.ᜀ);
			shape.ជ().ᜊ().ᜂ(top);
			shape.ជ().ᜊ().ᜇ(left);
			shape.ជ().ᜊ().ᜁ(width);
			shape.ជ().ᜊ().ᜄ(height);
		}
		return shape;
	}

	/// <summary>
	/// Builds an item from two cell corners with pixel offsets. A type not listed returns null. For
	/// (rk)24 the data must be non-null, since MemoryStream rejects null. Text items, pictures,
	/// combo boxes and (rk)24 items are also registered with the matching sheet collection.
	/// </summary>
	internal sprấ ᜀ(rk type, sprᥩ placement, int topRow, int topOffset, int leftColumn, int leftOffset, int bottomRow, int bottomOffset, int rightColumn, int rightOffset, byte[] data)
	{
		sprấ shape = null;
		switch (type)
		{
		case rk.ᜁ:
			shape = new sprⱐ(this);
			ᜄ(shape);
			break;
		case rk.ᜂ:
			shape = new vm(this);
			ᜄ(shape);
			break;
		case rk.ᜃ:
			shape = new sprᰙ(this);
			ᜄ(shape);
			break;
		case rk.ᜄ:
			shape = new sprᴠ(this);
			ᜄ(shape);
			break;
		case rk.ᜆ:
		{
			sprὙ textShape = new sprὙ(this);
			shape = textShape;
			ᜄ(shape);
			ᜆ().ᝄ().ᜁ(textShape);
			break;
		}
		case rk.ᜇ:
			shape = new lt(this);
			ᜄ(shape);
			break;
		case rk.ᜈ:
		{
			rf picture = new rf(this);
			shape = picture;
			if (data == null)
			{
				ᜄ(shape);
			}
			else
			{
				MemoryStream stream = new MemoryStream(data);
				picture.ᜁ(ᜁ(picture, stream));
				stream.Close();
			}
			sheet.gvs().ᜁ(picture);
			break;
		}
		case rk.ᜊ:
		{
			sprᢱ comboBox = new sprᢱ(this);
			shape = comboBox;
			ᜄ(shape);
			ᜆ().ᜎ().ᜁ(comboBox);
			break;
		}
		case rk.ᜋ:
			shape = new spr᭭(this);
			ᜄ(shape);
			break;
		case rk.ᜌ:
			shape = new bv(this);
			ᜄ(shape);
			break;
		case rk.ᜎ:
			shape = new sprᣅ(this);
			ᜄ(shape);
			break;
		case rk.ᜏ:
			shape = new aad(this);
			ᜄ(shape);
			break;
		case rk.ᜐ:
			shape = new sprᰕ(this);
			ᜄ(shape);
			break;
		case rk.ᜑ:
			shape = new aof(this);
			ᜄ(shape);
			break;
		case (rk)20:
			shape = new sprẻ(this);
			ᜄ(shape);
			break;
		case (rk)24:
		{
			awx oleObject = new awx(this);
			shape = oleObject;
			MemoryStream stream = new MemoryStream(data);
			oleObject.ᜃ(ᜁ(oleObject, stream));
			stream.Close();
			sheet.gvv().ᜁ(oleObject);
			break;
		}
		case (rk)30:
			shape = new sprⳚ(this);
			ᜄ(shape);
			break;
		}
		if (shape == null)
		{
			return null;
		}
		shape.ជ().ᜊ().ᜀ(sprᥩ.ᜂ);
		// Each offset becomes a fraction of its cell scaled to bu.elv or bu.elu, then is clamped.
		// An offset larger than its row, such as 30 in a row of size 20, would exceed bu.elv and
		// is cut back to bu.elv.
		int size = ᜆ().gvn().ᜂ(topRow);
		topOffset = (int)(topOffset * bu.elv / size + 0.5);
		if (topOffset > bu.elv)
		{
			topOffset = (int)bu.elv;
		}
		size = ᜆ().gvn().ouy(leftColumn);
		leftOffset = (int)(leftOffset * bu.elu / size + 0.5);
		if (leftOffset > bu.elu)
		{
			leftOffset = (int)bu.elu;
		}
		shape.ជ().ᜊ().ᜀ(leftColumn);
		shape.ជ().ᜊ().ᜇ(leftOffset);
		shape.ជ().ᜊ().ᜅ(topRow);
		shape.ជ().ᜊ().ᜂ(topOffset);
		size = ᜆ().gvn().ᜂ(bottomRow);
		bottomOffset = (int)(bottomOffset * bu.elv / size + 0.5);
		if (bottomOffset > bu.elv)
		{
			bottomOffset = (int)bu.elv;
		}
		size = ᜆ().gvn().ouy(rightColumn);
		rightOffset = (int)(rightOffset * bu.elu / size + 0.5);
		if (rightOffset > bu.elu)
		{
			rightOffset = (int)bu.elu;
		}
		shape.ជ().ᜊ().ᜃ(rightColumn);
		shape.ជ().ᜊ().ᜁ(rightOffset);
		shape.ជ().ᜊ().ᜆ(bottomRow);
		shape.ជ().ᜊ().ᜄ(bottomOffset);
		// The caller's placement is applied only after all eight anchor values have been written
		// in ᜂ mode.
		shape.ᜀ(placement);
		return shape;
	}

	/// <summary>
	/// Absolute-box factory that also covers groups (rk.ᜀ) and (rk)29. Unlike the cell-corner
	/// version, it does not register pictures or (rk)24 items with sheet collections. The (rk)24
	/// item is added by ᜁ(shape, stream), so data must be non-null. An unlisted type returns null.
	/// </summary>
	public sprấ ᜀ(rk type, sprᥩ placement, int left, int top, int width, int height, byte[] data)
	{
		sprấ shape = null;
		switch (type)
		{
		case rk.ᜀ:
		{
			azx group = new azx(this);
			shape = group;
			ᜄ(shape);
			break;
		}
		case rk.ᜁ:
			shape = new sprⱐ(this);
			ᜄ(shape);
			break;
		case rk.ᜂ:
			shape = new vm(this);
			ᜄ(shape);
			break;
		case rk.ᜃ:
			shape = new sprᰙ(this);
			ᜄ(shape);
			break;
		case rk.ᜄ:
			shape = new sprᴠ(this);
			ᜄ(shape);
			break;
		case rk.ᜆ:
			shape = new sprὙ(this);
			ᜄ(shape);
			break;
		case rk.ᜇ:
			shape = new lt(this);
			ᜄ(shape);
			break;
		case rk.ᜈ:
		{
			rf picture = new rf(this);
			shape = picture;
			if (data == null)
			{
				ᜄ(shape);
			}
			else
			{
				MemoryStream stream = new MemoryStream(data);
				picture.ᜁ(ᜁ(picture, stream));
				stream.Close();
			}
			break;
		}
		case rk.ᜊ:
			shape = new sprᢱ(this);
			ᜄ(shape);
			break;
		case rk.ᜋ:
			shape = new spr᭭(this);
			ᜄ(shape);
			break;
		case rk.ᜌ:
			shape = new bv(this);
			ᜄ(shape);
			break;
		case rk.ᜎ:
			shape = new sprᣅ(this);
			ᜄ(shape);
			break;
		case rk.ᜏ:
			shape = new aad(this);
			ᜄ(shape);
			break;
		case rk.ᜐ:
			shape = new sprᰕ(this);
			ᜄ(shape);
			break;
		case rk.ᜑ:
			shape = new aof(this);
			ᜄ(shape);
			break;
		case (rk)20:
			shape = new sprẻ(this);
			ᜄ(shape);
			break;
		case (rk)24:
		{
			awx oleObject = new awx(this);
			shape = oleObject;
			MemoryStream stream = new MemoryStream(data);
			oleObject.ᜃ(ᜁ(shape, stream));
			stream.Close();
			break;
		}
		case (rk)29:
			shape = new sprấ(this, (rk)29, (object)this);
			ᜄ(shape);
			break;
		}
		if (shape != null)
		{
			shape.ជ().ᜊ().ᜀ(sprᥩ.ᜂ);
			shape.ជ().ᜊ().ᜇ(left);
			shape.ជ().ᜊ().ᜂ(top);
			shape.ជ().ᜊ().ᜁ(width);
			shape.ជ().ᜊ().ᜄ(height);
			shape.ᜀ(placement);
		}
		return shape;
	}

	/// <summary>
	/// Same as above but without data: pictures are added empty, and (rk)24 is not handled, so that
	/// type returns null.
	/// </summary>
	public sprấ ᜀ(rk type, sprᥩ placement, int left, int top, int width, int height)
	{
		sprấ shape = null;
		switch (type)
		{
		case rk.ᜀ:
		{
			azx group = new azx(this);
			shape = group;
			ᜄ(shape);
			break;
		}
		case rk.ᜁ:
			shape = new sprⱐ(this);
			ᜄ(shape);
			break;
		case rk.ᜂ:
			shape = new vm(this);
			ᜄ(shape);
			break;
		case rk.ᜃ:
			shape = new sprᰙ(this);
			ᜄ(shape);
			break;
		case rk.ᜄ:
			shape = new sprᴠ(this);
			ᜄ(shape);
			break;
		case rk.ᜆ:
			shape = new sprὙ(this);
			ᜄ(shape);
			break;
		case rk.ᜇ:
			shape = new lt(this);
			ᜄ(shape);
			break;
		case rk.ᜈ:
			shape = new rf(this);
			ᜄ(shape);
			break;
		case rk.ᜊ:
			shape = new sprᢱ(this);
			ᜄ(shape);
			break;
		case rk.ᜋ:
			shape = new spr᭭(this);
			ᜄ(shape);
			break;
		case rk.ᜌ:
			shape = new bv(this);
			ᜄ(shape);
			break;
		case rk.ᜎ:
			shape = new sprᣅ(this);
			ᜄ(shape);
			break;
		case rk.ᜏ:
			shape = new aad(this);
			ᜄ(shape);
			break;
		case rk.ᜐ:
			shape = new sprᰕ(this);
			ᜄ(shape);
			break;
		case rk.ᜑ:
			shape = new aof(this);
			ᜄ(shape);
			break;
		case (rk)20:
			shape = new sprẻ(this);
			ᜄ(shape);
			break;
		case (rk)29:
			shape = new sprấ(this, (rk)29, (object)this);
			ᜄ(shape);
			break;
		}
		if (shape != null)
		{
			shape.ជ().ᜊ().ᜀ(sprᥩ.ᜂ);
			shape.ជ().ᜊ().ᜇ(left);
			shape.ជ().ᜊ().ᜂ(top);
			shape.ជ().ᜊ().ᜁ(width);
			shape.ជ().ᜊ().ᜄ(height);
			shape.ᜀ(placement);
		}
		return shape;
	}

	public sprᴠ ᜂ(int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		sprᴠ shape = new sprᴠ(this);
		shape.ᜀ(row, rowOffset, column, columnOffset, height, width);
		ᜄ(shape);
		return shape;
	}

	/// <summary>
	/// Dispatches to the per-type cell factories. Any type not listed, including (rk)30, falls
	/// through to a plain sprⳚ. Several targets return null under a chart parent, so this method
	/// can too.
	/// </summary>
	public sprấ ᜀ(rk type, int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		switch (type)
		{
		case rk.ᜁ:
			return ᜃ(row, rowOffset, column, columnOffset, height, width);
		case rk.ᜂ:
			return ᜉ(row, rowOffset, column, columnOffset, height, width);
		case rk.ᜃ:
			return ᜊ(row, rowOffset, column, columnOffset, height, width);
		case rk.ᜄ:
			return ᜂ(row, rowOffset, column, columnOffset, height, width);
		case rk.ᜆ:
			return ᜌ(row, rowOffset, column, columnOffset, height, width);
		case rk.ᜇ:
			return ᜈ(row, rowOffset, column, columnOffset, height, width);
		case rk.ᜊ:
			return ᜇ(row, rowOffset, column, columnOffset, height, width);
		case rk.ᜋ:
			return ᜄ(row, rowOffset, column, columnOffset, height, width);
		case rk.ᜌ:
			return ᜍ(row, rowOffset, column, columnOffset, height, width);
		case rk.ᜎ:
			return ᜁ(row, rowOffset, column, columnOffset, height, width);
		case rk.ᜏ:
			return ᜅ(row, rowOffset, column, columnOffset, height, width);
		case rk.ᜐ:
			return ᜋ(row, rowOffset, column, columnOffset, height, width);
		case rk.ᜑ:
			return this.ᜀ(row, rowOffset, column, columnOffset, height, width);
		case (rk)20:
			return ᜆ(row, rowOffset, column, columnOffset, height, width);
		}
		sprⳚ shape = new sprⳚ(this);
		shape.ᜀ(row, rowOffset, column, columnOffset, height, width);
		ᜄ(shape);
		return shape;
	}

	/// <summary>
	/// hd.ᜂ and unmatched kinds fall through to an sprⳚ that remembers the kind, matching the
	/// static hd-to-rk mapping.
	/// </summary>
	public sprấ ᜀ(hd shapeKind, int row, int rowOffset, int column, int columnOffset, int height, int width)
	{
		switch (shapeKind)
		{
		case hd.ᜁ:
			return ᜉ(row, rowOffset, column, columnOffset, height, width);
		case hd.ᜃ:
			return ᜊ(row, rowOffset, column, columnOffset, height, width);
		case hd.ᜂ:
			break;
		default:
			if (shapeKind == (hd)19)
			{
				return ᜂ(row, rowOffset, column, columnOffset, height, width);
			}
			break;
		}
		sprⳚ shape = new sprⳚ(this, shapeKind);
		shape.ᜀ(row, rowOffset, column, columnOffset, height, width);
		ᜄ(shape);
		return shape;
	}

	/// <summary>
	/// Always produces an item, because the default branch covers every other kind. Positioning
	/// with both corners happens before the item is added.
	/// </summary>
	internal sprấ ᜀ(hd shapeKind, int row, int rowOffset, int column, int columnOffset, int lastRow, int lastRowOffset, int lastColumn, int lastColumnOffset)
	{
		sprấ shape = null;
		switch (shapeKind)
		{
		case hd.ᜁ:
			shape = new vm(this);
			break;
		case hd.ᜂ:
			shape = new sprⳚ(this, shapeKind);
			break;
		case hd.ᜃ:
			shape = new sprᰙ(this);
			break;
		default:
			if (shapeKind == (hd)19)
			{
				shape = new sprᴠ(this);
			}
			else
			{
				shape = new sprⳚ(this, shapeKind);
			}
			break;
		}
		shape.ᜀ(row, rowOffset, column, columnOffset, lastRow, lastRowOffset, lastColumn, lastColumnOffset);
		ᜄ(shape);
		return shape;
	}

	/// <summary>
	/// Positions through ᜀ(top, left, height, width) and then adds, with no chart guard.
	/// </summary>
	internal sprấ ᜀ(hd shapeKind, int top, int left, int height, int width)
	{
		sprấ shape = null;
		switch (shapeKind)
		{
		case hd.ᜁ:
			shape = new vm(this);
			break;
		case hd.ᜂ:
			shape = new sprⳚ(this, shapeKind);
			break;
		case hd.ᜃ:
			shape = new sprᰙ(this);
			break;
		default:
			if (shapeKind == (hd)19)
			{
				shape = new sprᴠ(this);
			}
			else
			{
				shape = new sprⳚ(this, shapeKind);
			}
			break;
		}
		shape.ᜀ(top, left, height, width);
		ᜄ(shape);
		return shape;
	}

	/// <summary>
	/// Chart-only variant that returns null elsewhere. Unlike the method above, it boxes the item
	/// with ᜄ(left, top, width, height) before adding it.
	/// </summary>
	public sprấ ᜁ(hd shapeKind, int top, int left, int height, int width)
	{
		sprấ shape = null;
		if (!ᜄ())
		{
			return null;
		}
		switch (shapeKind)
		{
		case hd.ᜁ:
			shape = new vm(this);
			break;
		case hd.ᜂ:
			shape = new sprⳚ(this, shapeKind);
			break;
		case hd.ᜃ:
			shape = new sprᰙ(this);
			break;
		default:
			if (shapeKind == (hd)19)
			{
				shape = new sprᴠ(this);
			}
			else
			{
				shape = new sprⳚ(this, shapeKind);
			}
			break;
		}
		shape.ᜄ(left, top, width, height);
		ᜄ(shape);
		return shape;
	}

	/// <summary>
	/// Returns null under a chart parent. The range is passed to bxe.ᜀ before anything is built, so
	/// an exception there leaves the collection unchanged. ᜁ(picture, stream) adds the picture and
	/// loads it, then the picture is fitted to the cell range and registered with gvs().
	/// </summary>
	public rf ᜀ(int topRow, int leftColumn, int bottomRow, int rightColumn, Stream stream)
	{
		if (ᜄ())
		{
			return null;
		}
		bxe.ᜀ(topRow, leftColumn, bottomRow, rightColumn);
		rf picture = new rf(this);
		picture.ᜁ(ᜁ(picture, stream));
		picture.ᜁ(topRow, leftColumn, bottomRow, rightColumn);
		sheet.gvs().ᜁ(picture);
		return picture;
	}

	/// <summary>
	/// Scales are percentages, and either one at or below 0 throws xh. A 200×80 image at widthScale
	/// 150 and heightScale 50 becomes 300×40. It is anchored at zero offsets in the given cell.
	/// </summary>
	public rf ᜀ(int row, int column, Stream stream, int widthScale, int heightScale)
	{
		if (widthScale <= 0 || heightScale <= 0)
		{
			throw new xh(bsd.ᜆ, RecordTableEnumerator.b("", 13));
		}
		bxe.ᜂ(row, column);
		rf picture = new rf(this);
		picture.ᜁ(ᜁ(picture, stream));
		sprᣞ image = picture.hty();
		int width = (int)(image.ᜀ() * widthScale / 100f + 0.5);
		int height = (int)(image.ᜋ() * heightScale / 100f + 0.5);
		picture.ᜀ(row, 0, column, 0, height, width);
		sheet.gvs().ᜁ(picture);
		return picture;
	}

	/// <summary>
	/// The picture is added and indexed before its file is loaded by name, then anchored at zero
	/// offsets.
	/// </summary>
	public rf ᜁ(int row, int column, int height, int width, string fileName)
	{
		rf picture = new rf(this);
		ᜄ(picture);
		picture.ᜀ(fileName);
		picture.ᜀ(row, 0, column, 0, height, width);
		sheet.gvs().ᜁ(picture);
		return picture;
	}

	/// <summary>
	/// Same order as the picture version: the item is added, its file is loaded, it is anchored,
	/// and it is registered with gvv().
	/// </summary>
	public awx ᜀ(int row, int column, int height, int width, string fileName)
	{
		awx oleObject = new awx(this);
		ᜄ(oleObject);
		oleObject.ᜄ(fileName);
		oleObject.ᜀ(row, 0, column, 0, height, width);
		sheet.gvv().ᜁ(oleObject);
		return oleObject;
	}

	/// <summary>
	/// Chart-only. After percentage scaling, the size is converted into the chart's 0–4000 space
	/// using the chart's own ញ() and eog() sizes, then trimmed so the right and bottom edges stay
	/// within 4000. For example, 100 pixels on a chart 400 wide gives 1000, and with left at 3500
	/// the width is cut to 500.
	/// </summary>
	public rf ᜁ(int top, int left, Stream stream, int widthScale, int heightScale)
	{
		if (!ᜄ())
		{
			return null;
		}
		if (widthScale <= 0 || heightScale <= 0)
		{
			throw new xh(bsd.ᜆ, RecordTableEnumerator.b("", 10));
		}
		rf picture = new rf(this);
		picture.ᜁ(ᜁ(picture, stream));
		sprᣞ image = picture.hty();
		int width = (int)(image.ᜀ() * widthScale / 100f + 0.5);
		int height = (int)(image.ᜋ() * heightScale / 100f + 0.5);
		xf chart = (xf)parent;
		width = (int)(width * 4000f / chart.jdy().ញ() + 0.5);
		height = (int)(height * 4000f / chart.jdy().eog() + 0.5);
		if (width + left > 4000)
		{
			width = 4000 - left;
		}
		if (height + top > 4000)
		{
			height = 4000 - top;
		}
		picture.ᜄ(left, top, width, height);
		return picture;
	}

	/// <summary>
	/// Returns null under a chart parent. Only when data is given is the object loaded, added, and
	/// anchored at zero offsets. The aac counter jtx() is raised by one and stored on the object,
	/// and the object is registered with gvv() in both cases.
	/// </summary>
	public awx ᜀ(int row, int rowOffset, int column, int columnOffset, int height, int width, byte[] data)
	{
		if (ᜄ())
		{
			return null;
		}
		bxe.ᜂ(row, column);
		awx oleObject = new awx(this);
		if (data != null)
		{
			MemoryStream stream = new MemoryStream(data);
			oleObject.ᜃ(ᜁ(oleObject, stream));
			oleObject.ជ().ᜊ().ᜀ(sprᥩ.ᜁ);
			oleObject.ᜀ(row, 0, column, 0, height, width);
			stream.Close();
		}
		aac books = ᜋ();
		books.ᜉ(books.jtx() + 1);
		oleObject.ᜂ(ᜋ().jtx());
		sheet.gvv().ᜁ(oleObject);
		return oleObject;
	}

	/// <summary>
	/// Current value of the index counter, widened to int.
	/// </summary>
	[SpecialName]
	internal int ᜁ()
	{
		return lastShapeIndex;
	}

	/// <summary>
	/// Stores the value truncated to 16 bits, so 70000 becomes 4464.
	/// </summary>
	[SpecialName]
	internal void ᜂ(int value)
	{
		lastShapeIndex = (ushort)value;
	}

	/// <summary>
	/// Items whose enq() is true and (rk)25 items are skipped. Anything else goes through the full
	/// removal in ᜀ(sprấ).
	/// </summary>
	public void ᜂ(sprấ shape)
	{
		if (!shape.enq() && shape.ᜨ() != (rk)25)
		{
			this.ᜀ(shape);
		}
	}

	/// <summary>
	/// Copies a band of rows in the sheet-level ᜏ() and gvw() collections from the source's sheet.
	/// Copying rows onto themselves in the same collection does nothing.
	/// </summary>
	internal void ᜁ(sprᩱ source, int sourceRow, int destRow, int rowCount)
	{
		new amw(false);
		if (sourceRow == destRow && source == this)
		{
			return;
		}
		ᜆ().ᜏ().ᜀ(source.ᜆ().ᜏ(), sourceRow, destRow, rowCount);
		ᜆ().gvw().ᜀ(source.ᜆ().gvw(), sourceRow, destRow, rowCount);
	}

	/// <summary>
	/// Copies items lying in rows sourceRow..sourceRow+rowCount-1 and shifts them by
	/// destRow-sourceRow. Items with zero width or height are skipped, as are those with enq() true
	/// or placement 0. (rk)25 items are copied as new entries in the sheet's ᜏ() collection at the
	/// shifted row, with the same size.
	/// </summary>
	internal void ᜀ(sprᩱ source, int sourceRow, int destRow, int rowCount)
	{
		amw options = new amw(false);
		if (sourceRow == destRow && source == this)
		{
			return;
		}
		int firstRow = sourceRow;
		int lastRow = sourceRow + rowCount - 1;
		int offset = destRow - sourceRow;
		int count = source.Count;
		for (int index = 0; index < count; index++)
		{
			sprấ shape = source.ᜇ(index);
			if (shape.ញ() < double.Epsilon || shape.eog() < double.Epsilon || shape.enq())
			{
				continue;
			}
			if (shape.ᜨ() == (rk)25)
			{
				sprᰊ commentShape = (sprᰊ)shape;
				aam comment = commentShape.ᜁ();
				if (comment.ᜎ() < sourceRow || comment.ᜎ() >= sourceRow + rowCount)
				{
					continue;
				}
				int commentIndex = ᜆ().ᜏ().ᜄ(destRow + comment.ᜎ() - sourceRow, comment.ᜊ());
				aam newComment = ᜆ().ᜏ().ᜀ(commentIndex);
				newComment.ᜀ(comment);
				newComment.ᜉ().ᜎ(commentShape.ញ());
				newComment.ᜉ().eoh(commentShape.eog());
				continue;
			}
			if (shape.ច() == 0)
			{
				continue;
			}
			int top = shape.ᜫ();
			int bottom = shape.enx();
			// A top offset equal to bu.elv means the item really starts on the next row, and a
			// bottom offset of 0 means it ends on the row before.
			int startRow = (shape.ឆ() == bu.elv) ? (top + 1) : top;
			int endRow = (shape.eny() == 0) ? (bottom - 1) : bottom;
			// One row of slack is allowed at each end. With a band of 5–9, an item on rows 4–10 is
			// copied, while one starting on row 3 is skipped.
			if (startRow < firstRow && firstRow - startRow != 1)
			{
				continue;
			}
			if (endRow > lastRow && endRow - lastRow != 1)
			{
				continue;
			}
			sprấ copy = this.ᜀ(shape, null, options);
			// ᜁ-placed copies move only their top row. ᜂ-placed copies move both their top and
			// bottom rows by the offset.
			switch (copy.ច())
			{
			case sprᥩ.ᜁ:
				copy.ជ().ᜊ().ᜅ(top + offset);
				break;
			case sprᥩ.ᜂ:
				copy.ជ().ᜊ().ᜅ(top + offset);
				copy.ជ().ᜊ().ᜆ(bottom + offset);
				break;
			}
		}
	}

	/// <summary>
	/// Copies items that lie wholly inside sourceRange and shifts the copies by the difference
	/// between the two ranges' first row (nvz) and first column (ᜂ). Each source item is switched
	/// to ᜂ placement to read its cell bounds, and to ᜁ while it is copied. Its own placement is
	/// always restored, and the copy is given that same placement.
	/// </summary>
	internal void ᜀ(sprᩱ source, aps sourceRange, aps destRange, amw options)
	{
		int count = source.Count;
		for (int index = 0; index < count; index++)
		{
			sprấ shape = source.ᜇ(index);
			if (shape.enq() || shape.ᜨ() == (rk)25)
			{
				continue;
			}
			sprᥩ placement = shape.ច();
			shape.ᜀ(sprᥩ.ᜂ);
			int firstColumn = (shape.ᜰ() == bu.elu) ? (shape.ᜯ() + 1) : shape.ᜯ();
			int lastColumn = (shape.eoc() == 0) ? (shape.eoa() - 1) : shape.eoa();
			int firstRow = (shape.ឆ() == bu.elv) ? (shape.ᜫ() + 1) : shape.ᜫ();
			int lastRow = (shape.eny() == 0) ? (shape.enx() - 1) : shape.enx();
			int rowShift = destRange.nvz - sourceRange.nvz;
			int columnShift = destRange.ᜂ - sourceRange.ᜂ;
			if (firstColumn >= sourceRange.ᜂ && lastColumn <= sourceRange.ᜃ && firstRow >= sourceRange.nvz && lastRow <= sourceRange.ᜁ)
			{
				shape.ᜀ(sprᥩ.ᜁ);
				sprấ copy = this.ᜀ(shape, null, options);
				bu rowAnchor = copy.ជ().ᜊ();
				rowAnchor.ᜅ(rowAnchor.ᜉ() + rowShift);
				bu columnAnchor = copy.ជ().ᜊ();
				columnAnchor.ᜀ(columnAnchor.ᜁ() + columnShift);
				copy.ᜀ(placement);
			}
			shape.ᜀ(placement);
		}
	}

	/// <summary>
	/// Copies every item except those with enq() true and (rk)29 items. The (rk)29 items are
	/// rebuilt only when both collections share the same aac and the same chart mode, and this
	/// collection was empty beforehand. In that case extraItems is shared by reference, and each
	/// (rk)29 item with an emh whose ᜈ is false gets a new item carrying three copied emh fields.
	/// </summary>
	internal void ᜀ(sprᩱ source, amw options)
	{
		int originalCount = base.Count;
		foreach (sprấ shape in source)
		{
			if (shape.enq() || shape.ᜨ() == (rk)29)
			{
				continue;
			}
			this.ᜀ(shape, null, options);
		}
		if (worksheets != source.worksheets || ᜄ() != source.ᜄ() || originalCount != 0)
		{
			return;
		}
		extraItems = source.extraItems;
		foreach (sprấ shape in source)
		{
			if (shape.ᜨ() != (rk)29 || shape.emh == null || shape.emh.ᜈ)
			{
				continue;
			}
			sprấ copy;
			if (shape.ᜧ())
			{
				copy = this.ᜀ((rk)29, sprᥩ.ᜁ, 0, 0, 0, 0);
			}
			else
			{
				copy = this.ᜀ((rk)29, 0, 0, 0, 0, 0, 0);
			}
			copy.emh = new bct();
			copy.emh.ᜃ = shape.emh.ᜃ;
			copy.emh.ᜅ = shape.emh.ᜅ;
			copy.emh.ᜆ = shape.emh.ᜆ;
		}
	}

	/// <summary>
	/// Central copy routine. It builds a new item of the source's rk type, copies the source's
	/// settings into it with the options, and adds it through ᜄ. Groups copy their children
	/// recursively, passing the new group so that each child is attached. Charts, text items,
	/// pictures, (rk)24 items and comments are also registered with the sheet at sheet.ᜩ() when the
	/// parent is not a chart.
	/// </summary>
	internal sprấ ᜀ(sprấ source, azx group, amw options)
	{
		sprấ copy = null;
		switch (source.ᜨ())
		{
		case rk.ᜀ:
		{
			azx sourceGroup = (azx)source;
			azx newGroup = new azx(this);
			copy = newGroup;
			newGroup.ᜀ(sourceGroup, options);
			ᜄ(newGroup);
			sprấ[] children = sourceGroup.ᜄ();
			if (children == null || children.Length == 0)
			{
				newGroup.ᜀ();
			}
			else
			{
				foreach (sprấ child in children)
				{
					this.ᜀ(child, newGroup, options);
				}
			}
			break;
		}
		case rk.ᜁ:
		{
			sprⱐ newShape = new sprⱐ(this);
			copy = newShape;
			newShape.ᜀ((sprⱐ)source, options);
			ᜄ(newShape);
			break;
		}
		case rk.ᜂ:
		{
			vm newShape = new vm(this);
			copy = newShape;
			newShape.ᜀ((vm)source, options);
			ᜄ(newShape);
			break;
		}
		case rk.ᜃ:
		{
			sprᰙ newShape = new sprᰙ(this);
			copy = newShape;
			newShape.ᜀ((sprᰙ)source, options);
			ᜄ(newShape);
			break;
		}
		case rk.ᜄ:
		{
			sprᴠ newShape = new sprᴠ(this);
			copy = newShape;
			newShape.ᜀ((sprᴠ)source, options);
			ᜄ(newShape);
			break;
		}
		case rk.ᜅ:
		{
			xf chart = new xf(sheet);
			chart.jdy().ᜀ((bbk)source, options);
			copy = chart.jdy();
			ᜄ(chart.jdy());
			if (!ᜄ())
			{
				worksheets.ᜊ(sheet.ᜩ()).gvw().ᜁ(chart);
			}
			break;
		}
		case rk.ᜆ:
		{
			sprὙ newShape = new sprὙ(this);
			copy = newShape;
			newShape.ᜀ((sprὙ)source, options);
			ᜄ(newShape);
			if (!ᜄ())
			{
				worksheets.ᜊ(sheet.ᜩ()).ᝄ().ᜁ(newShape);
			}
			break;
		}
		case rk.ᜇ:
		{
			lt newShape = new lt(this);
			copy = newShape;
			newShape.ᜀ((lt)source, options);
			ᜄ(newShape);
			break;
		}
		case rk.ᜈ:
		{
			rf newPicture = new rf(this);
			copy = newPicture;
			newPicture.ᜀ((rf)source, options);
			ᜄ(newPicture);
			if (!ᜄ())
			{
				worksheets.ᜊ(sheet.ᜩ()).gvs().ᜁ(newPicture);
			}
			break;
		}
		case rk.ᜉ:
		{
			spr᱑ sourceButton = (spr᱑)source;
			spr᱑ newButton = new spr᱑(this);
			copy = newButton;
			newButton.ᜀ((sprấ)sourceButton, options);
			ᜄ(newButton);
			break;
		}
		case rk.ᜊ:
		{
			sprᢱ newComboBox = new sprᢱ(this);
			copy = newComboBox;
			newComboBox.ᜀ((sprᢱ)source, options);
			ᜄ(newComboBox);
			worksheets.ᜊ(sheet.ᜩ()).ᜎ().ᜁ(newComboBox);
			break;
		}
		case rk.ᜋ:
		{
			spr᭭ newShape = new spr᭭(this);
			copy = newShape;
			newShape.ᜀ((spr᭭)source, options);
			ᜄ(newShape);
			break;
		}
		case rk.ᜌ:
		{
			bv newShape = new bv(this);
			copy = newShape;
			newShape.ᜀ((bv)source, options);
			ᜄ(newShape);
			break;
		}
		case rk.ᜎ:
		{
			sprᣅ newShape = new sprᣅ(this);
			copy = newShape;
			newShape.ᜀ((sprᣅ)source, options);
			ᜄ(newShape);
			break;
		}
		case rk.ᜏ:
		{
			aad newShape = new aad(this);
			copy = newShape;
			newShape.ᜀ((aad)source, options);
			ᜄ(newShape);
			break;
		}
		case rk.ᜐ:
		{
			sprᰕ newShape = new sprᰕ(this);
			copy = newShape;
			newShape.ᜀ((sprᰕ)source, options);
			ᜄ(newShape);
			break;
		}
		case rk.ᜑ:
		{
			aof newShape = new aof(this);
			copy = newShape;
			newShape.ᜀ((aof)source, options);
			ᜄ(newShape);
			break;
		}
		case (rk)20:
		{
			sprẻ newShape = new sprẻ(this);
			copy = newShape;
			newShape.ᜀ((sprẻ)source, options);
			ᜄ(newShape);
			break;
		}
		case (rk)24:
		{
			awx newOleObject = new awx(this);
			copy = newOleObject;
			newOleObject.ᜀ((awx)source, options);
			ᜄ(newOleObject);
			if (!ᜄ())
			{
				worksheets.ᜊ(sheet.ᜩ()).gvv().ᜁ(newOleObject);
			}
			break;
		}
		case (rk)25:
		{
			aam comment = ((sprᰊ)source).ᜁ();
			// The comment's row is truncated to 16 bits and its column to 8 bits, so column 300
			// becomes 44.
			aam newComment = new aam(ᜆ().ᜏ(), (int)(ushort)comment.ᜎ(), (int)(byte)comment.ᜊ());
			newComment.ᜉ().ᜀ((sprᰊ)source, options);
			copy = newComment.ᜉ();
			ᜄ(newComment.ᜉ());
			if (!ᜄ())
			{
				worksheets.ᜊ(sheet.ᜩ()).ᜏ().ᜁ(newComment);
			}
			break;
		}
		case (rk)30:
		{
			sprⳚ newShape = new sprⳚ(this);
			copy = newShape;
			newShape.ᜀ((sprⳚ)source, options);
			ᜄ(newShape);
			break;
		}
		default:
			copy = new sprấ(this, source.ᜨ(), (object)this);
			copy.ᜀ(source, options);
			ᜄ(copy);
			break;
		}
		// When the source belongs to another aac, the copy's krs data is dropped unless
		// options.ncv is set. With ncv set, the copy keeps the source's index instead, and the
		// counter is raised so later items do not reuse it.
		if (ᜋ() != source.eno() && copy.ᜦ() != null && !options.ncv)
		{
			copy.ᜦ().krs = null;
		}
		if (ᜋ() != source.eno() && options.ncv && source.ᜤ() != copy.ᜤ())
		{
			copy.ᜀ(source.ᜤ());
			if (lastShapeIndex < copy.ᜤ())
			{
				lastShapeIndex = (ushort)copy.ᜤ();
			}
		}
		// The copy is attached to the target group only after it has been fully built and added.
		if (group != null)
		{
			group.ᜀ(copy);
		}
		return copy;
	}

	/// <summary>
	/// Groups the given items and returns null under an aew parent. An item from another
	/// collection, one that is already a group, or one whose ᜦ().ᜅ() is true throws xh. Each item's
	/// box is measured as [x, y, w, h] in absolute units, and the union box becomes the group's box
	/// and its ᜃ() record. Children are then rescaled into 0–4000 group space.
	/// </summary>
	public azx ᜀ(sprấ[] shapes)
	{
		if (ᜉ())
		{
			return null;
		}
		azx group = new azx(this);
		ᜄ(group);
		int[][] bounds = new int[shapes.Length][];
		int left = 0;
		int top = 0;
		int right = 0;
		int bottom = 0;
		for (int i = 0; i < shapes.Length; i++)
		{
			if (shapes[i].enn() != this || shapes[i].ᝪ() || shapes[i].ᜦ().ᜅ())
			{
				throw new xh(bsd.ᜊ, RecordTableEnumerator.b("", 4));
			}
			shapes[i].ជ().ᜂ().ᜃ(true);
			int first = 0;
			int second = 0;
			int[] rect = new int[4];
			if (!ᜄ())
			{
				switch (shapes[i].ច())
				{
				case sprᥩ.ᜀ:
					rect[0] = shapes[i].ជ().ᜊ().ᜇ();
					rect[1] = shapes[i].ជ().ᜊ().ᜃ();
					rect[2] = shapes[i].ជ().ᜊ().ᜈ();
					rect[3] = shapes[i].ជ().ᜊ().ᜀ();
					break;
				case sprᥩ.ᜁ:
					first = shapes[i].ជ().ᜊ().ᜁ();
					second = shapes[i].ជ().ᜊ().ᜇ();
					// For cell placement, ᜃ and ᜂ turn the cell position into an absolute distance
					// from the origin, while width and height are already absolute.
					rect[0] = shapes[i].ᜃ(0, 0, first, second);
					first = shapes[i].ជ().ᜊ().ᜉ();
					second = shapes[i].ជ().ᜊ().ᜃ();
					rect[1] = shapes[i].ᜂ(0, 0, first, second);
					rect[2] = shapes[i].ជ().ᜊ().ᜈ();
					rect[3] = shapes[i].ជ().ᜊ().ᜀ();
					break;
				case sprᥩ.ᜂ:
				{
					int startCell = shapes[i].ជ().ᜊ().ᜁ();
					int startOffset = shapes[i].ជ().ᜊ().ᜇ();
					rect[0] = shapes[i].ᜃ(0, 0, startCell, startOffset);
					first = shapes[i].ជ().ᜊ().ᜄ();
					second = shapes[i].ជ().ᜊ().ᜈ();
					rect[2] = shapes[i].ᜃ(startCell, startOffset, first, second);
					startCell = shapes[i].ជ().ᜊ().ᜉ();
					startOffset = shapes[i].ជ().ᜊ().ᜃ();
					rect[1] = shapes[i].ᜂ(0, 0, startCell, startOffset);
					first = shapes[i].ជ().ᜊ().ᜋ();
					second = shapes[i].ជ().ᜊ().ᜀ();
					rect[3] = shapes[i].ᜂ(startCell, startOffset, first, second);
					break;
				}
				}
			}
			else
			{
				// Under a chart parent the placement of the first item decides how every item is
				// measured. In ᜁ mode, sizes are turned into the chart's 4000-unit space from the
				// chart's own size.
				switch (shapes[0].ច())
				{
				case sprᥩ.ᜁ:
				{
					rect[0] = shapes[i].ជ().ᜊ().ᜇ();
					rect[1] = shapes[i].ជ().ᜊ().ᜃ();
					xf chart = (xf)shapes[i].enn().ᜌ();
					rect[2] = (int)(shapes[i].ជ().ᜊ().ᜈ() * 4000f / chart.jdy().ញ() + 0.5);
					rect[3] = (int)(shapes[i].ជ().ᜊ().ᜀ() * 4000f / chart.jdy().eog() + 0.5);
					break;
				}
				case sprᥩ.ᜂ:
					rect[0] = shapes[i].ជ().ᜊ().ᜇ();
					rect[1] = shapes[i].ជ().ᜊ().ᜃ();
					rect[2] = shapes[i].ជ().ᜊ().ᜈ();
					rect[3] = shapes[i].ជ().ᜊ().ᜀ();
					break;
				}
			}
			bounds[i] = rect;
			if (i == 0)
			{
				left = rect[0];
				top = rect[1];
				right = rect[2] + rect[0];
				bottom = rect[3] + rect[1];
				continue;
			}
			if (left > rect[0])
			{
				left = rect[0];
			}
			if (top > rect[1])
			{
				top = rect[1];
			}
			if (right < rect[0] + rect[2])
			{
				right = rect[0] + rect[2];
			}
			if (bottom < rect[1] + rect[3])
			{
				bottom = rect[1] + rect[3];
			}
		}
		int width = right - left;
		int height = bottom - top;
		group.ជ().ᜊ().ᜇ(left);
		group.ជ().ᜊ().ᜂ(top);
		group.ជ().ᜊ().ᜁ(width);
		group.ជ().ᜊ().ᜄ(height);
		group.ᜃ().nox = left;
		group.ᜃ().ᜂ = top;
		group.ᜃ().ᜁ = width;
		group.ᜃ().ᜃ = height;
		group.ជ().ᜊ().ᜀ(sprᥩ.ᜀ);
		// Outside charts the group itself is held in ᜂ placement, while its absolute box stays in
		// the anchor.
		if (!ᜄ())
		{
			((sprấ)group).ᜀ(sprᥩ.ᜂ);
		}
		for (int j = 0; j < shapes.Length; j++)
		{
			int[] rect = bounds[j];
			// Example: with a group left of 100 and width 400, a child at x 200 and width 100 gets
			// x (200-100)*4000/400 = 1000 and width 1000.
			shapes[j].ជ().ᜊ().ᜇ((int)((rect[0] - left) * 4000f / width + 0.5));
			shapes[j].ជ().ᜊ().ᜂ((int)((rect[1] - top) * 4000f / height + 0.5));
			shapes[j].ជ().ᜊ().ᜁ((int)(rect[2] * 4000f / width + 0.5));
			shapes[j].ជ().ᜊ().ᜄ((int)(rect[3] * 4000f / height + 0.5));
			group.ᜀ(shapes[j]);
		}
		return group;
	}

	/// <summary>
	/// Rescales children into the group's 0–4000 space, taking the group's stored box (ᜃ()) as the
	/// origin and size. Each child is flagged through ᜂ().ᜃ(true) before being attached.
	/// </summary>
	internal void ᜁ(azx group, sprấ[] shapes)
	{
		for (int i = 0; i < shapes.Length; i++)
		{
			shapes[i].ជ().ᜂ().ᜃ(true);
		}
		int left = group.ᜃ().nox;
		int top = group.ᜃ().ᜂ;
		int width = group.ᜃ().ᜁ;
		int height = group.ᜃ().ᜃ;
		for (int j = 0; j < shapes.Length; j++)
		{
			shapes[j].ជ().ᜊ().ᜇ((int)((shapes[j].ជ().ᜊ().ᜇ() - left) * 4000f / width + 0.5));
			shapes[j].ជ().ᜊ().ᜂ((int)((shapes[j].ជ().ᜊ().ᜃ() - top) * 4000f / height + 0.5));
			shapes[j].ជ().ᜊ().ᜁ((int)(shapes[j].ជ().ᜊ().ᜈ() * 4000f / width + 0.5));
			shapes[j].ជ().ᜊ().ᜄ((int)(shapes[j].ជ().ᜊ().ᜀ() * 4000f / height + 0.5));
			group.ᜀ(shapes[j]);
		}
	}

	/// <summary>
	/// Like the method above but without subtracting the group's origin, so child positions are
	/// scaled as they stand.
	/// </summary>
	internal void ᜀ(azx group, sprấ[] shapes)
	{
		for (int i = 0; i < shapes.Length; i++)
		{
			shapes[i].ជ().ᜂ().ᜃ(true);
		}
		int width = group.ᜃ().ᜁ;
		int height = group.ᜃ().ᜃ;
		for (int j = 0; j < shapes.Length; j++)
		{
			shapes[j].ជ().ᜊ().ᜇ((int)(shapes[j].ជ().ᜊ().ᜇ() * 4000f / width + 0.5));
			shapes[j].ជ().ᜊ().ᜂ((int)(shapes[j].ជ().ᜊ().ᜃ() * 4000f / height + 0.5));
			shapes[j].ជ().ᜊ().ᜁ((int)(shapes[j].ជ().ᜊ().ᜈ() * 4000f / width + 0.5));
			shapes[j].ជ().ᜊ().ᜄ((int)(shapes[j].ជ().ᜊ().ᜀ() * 4000f / height + 0.5));
			group.ᜀ(shapes[j]);
		}
	}

	/// <summary>
	/// Ungroups: it does nothing unless the item is a group with enq() false. Each child is
	/// unflagged, given the group's emo, switched to ᜂ placement, and mapped from 0–4000 back to
	/// sheet or chart coordinates. Then group.ᜂ() runs and the group is removed through ᜀ(sprấ).
	/// </summary>
	public void ᜀ(azx group)
	{
		if (!group.ᝪ())
		{
			return;
		}
		if (group.enq())
		{
			return;
		}
		sprấ[] children = group.ᜄ();
		if (ᜄ())
		{
			((sprấ)group).ᜀ(sprᥩ.ᜂ);
			int x = group.ជ().ᜊ().ᜇ();
			int y = group.ជ().ᜊ().ᜃ();
			int width = group.ជ().ᜊ().ᜈ();
			int height = group.ជ().ᜊ().ᜀ();
			for (int i = 0; i < children.Length; i++)
			{
				sprấ child = children[i];
				child.emo = group.emo;
				child.ជ().ᜂ().ᜃ(false);
				child.ជ().ᜊ().ᜀ(sprᥩ.ᜂ);
				// Chart case example: group x 1000 and width 2000, child left 1000 and width 2000.
				// The child's left becomes 1500, and the far-edge value becomes 1500+1000 = 2500.
				child.ជ().ᜊ().ᜇ((int)(width * child.ជ().ᜊ().ᜇ() / 4000f + 0.5 + x));
				child.ជ().ᜊ().ᜂ((int)(height * child.ជ().ᜊ().ᜃ() / 4000f + 0.5 + y));
				int value = (int)(width * child.ជ().ᜊ().ᜈ() / 4000f + 0.5 + child.ជ().ᜊ().ᜇ());
				child.ជ().ᜊ().ᜁ(value);
				value = (int)(height * child.ជ().ᜊ().ᜀ() / 4000f + 0.5 + child.ជ().ᜊ().ᜃ());
				child.ជ().ᜊ().ᜄ(value);
			}
		}
		else
		{
			((sprấ)group).ᜀ(sprᥩ.ᜁ);
			int leftCell = group.ជ().ᜊ().ᜁ();
			int leftOffset = group.ជ().ᜊ().ᜇ();
			int topCell = group.ជ().ᜊ().ᜉ();
			int topOffset = group.ជ().ᜊ().ᜃ();
			int width = group.ជ().ᜊ().ᜈ();
			int height = group.ជ().ᜊ().ᜀ();
			for (int i = 0; i < children.Length; i++)
			{
				sprấ child = children[i];
				child.ជ().ᜂ().ᜃ(false);
				child.emo = group.emo;
				child.ជ().ᜊ().ᜀ(sprᥩ.ᜂ);
				// Sheet case: the distances are scaled from 0–4000 and walked across cells with ᜀ
				// and ᜁ, starting at the group's first cell and offset. Each far corner is walked
				// from the child's new near corner.
				int distance = (int)(width * child.ជ().ᜊ().ᜇ() / 4000f + 0.5);
				int[] horizontal = child.ᜀ(leftCell, leftOffset, distance);
				child.ជ().ᜊ().ᜀ(horizontal[0]);
				child.ជ().ᜊ().ᜇ(horizontal[1]);
				distance = (int)(height * child.ជ().ᜊ().ᜃ() / 4000f + 0.5);
				int[] vertical = child.ᜁ(topCell, topOffset, distance);
				child.ជ().ᜊ().ᜅ(vertical[0]);
				child.ជ().ᜊ().ᜂ(vertical[1]);
				distance = (int)(width * child.ជ().ᜊ().ᜈ() / 4000f + 0.5);
				horizontal = child.ᜀ(horizontal[0], horizontal[1], distance);
				child.ជ().ᜊ().ᜃ(horizontal[0]);
				child.ជ().ᜊ().ᜁ(horizontal[1]);
				distance = (int)(height * child.ជ().ᜊ().ᜀ() / 4000f + 0.5);
				vertical = child.ᜁ(vertical[0], vertical[1], distance);
				child.ជ().ᜊ().ᜆ(vertical[0]);
				child.ជ().ᜊ().ᜄ(vertical[1]);
			}
		}
		group.ᜂ();
		this.ᜀ((sprấ)group);
	}

	/// <summary>
	/// Full removal of the item at index, including its children and sheet bookkeeping.
	/// </summary>
	public void ᜁ(int index)
	{
		this.ᜀ(ᜇ(index));
	}

	public void ᜁ(sprấ shape)
	{
		ᜂ(shape);
	}

	/// <summary>
	/// Calls ក() on every item in list order.
	/// </summary>
	public void ᜍ()
	{
		for (int i = 0; i < base.Count; i++)
		{
			ᜇ(i).ក();
		}
	}

	internal void ᜊ(int index)
	{
		this.ᜀ(ᜇ(index));
	}

	/// <summary>
	/// Raw removal from the inner list. No children, registries or picture entries are touched.
	/// </summary>
	internal void ᜄ(int index)
	{
		base.InnerList.RemoveAt(index);
	}

	/// <summary>
	/// Inserts at index, or appends when index is at or past Count.
	/// </summary>
	internal void ᜀ(int index, sprấ shape)
	{
		if (index >= base.Count)
		{
			base.InnerList.Add(shape);
			return;
		}
		base.InnerList.Insert(index, shape);
	}

	/// <summary>
	/// Raw removal by reference without any bookkeeping.
	/// </summary>
	internal void ᜃ(sprấ shape)
	{
		base.InnerList.Remove(shape);
	}

	/// <summary>
	/// Fully removes the first item whose index matches. The break is needed because removing
	/// during foreach would invalidate the enumerator.
	/// </summary>
	internal void ᜅ(int shapeIndex)
	{
		foreach (sprấ shape in this)
		{
			if (shape.ᜤ() == shapeIndex)
			{
				this.ᜀ(shape);
				break;
			}
		}
	}

	/// <summary>
	/// Inserts rows (positive count) or deletes rows (negative count) at row. It first updates the
	/// sheet's ᜏ() and gvw() collections, then rewrites the formula bytes in each item's eox() and
	/// type-specific arrays through sprↄ.ᜂ, then moves the anchors. Items with enq() true keep
	/// their anchors. Row indexes above 1048575 throw xh.
	/// </summary>
	internal void ᜁ(int row, int count, lo book, bool flag)
	{
		if (count == 0)
		{
			return;
		}
		if (ᜆ().ᜏ().Count != 0)
		{
			ᜆ().ᜏ().ᜃ(row, count);
		}
		if (ᜆ().gvw().Count != 0)
		{
			ᜆ().gvw().ᜁ(row, count, book, flag);
		}
		foreach (sprấ shape in this)
		{
			if (shape.eox() != null)
			{
				byte[] data = shape.eox();
				sprↄ.ᜂ(book, flag, row, count, 0, 0, 0, data.Length - 1, data);
			}
			switch (shape.ᜨ())
			{
			case rk.ᜐ:
			{
				sprᰕ control = (sprᰕ)shape;
				if (control.ᜍ() != null)
				{
					byte[] data = control.ᜍ();
					sprↄ.ᜂ(book, flag, row, count, 0, 0, 0, data.Length - 1, data);
				}
				break;
			}
			case (rk)20:
			{
				sprẻ oleShape = (sprẻ)shape;
				if (oleShape.ᜈ() != null)
				{
					byte[] data = oleShape.ᜈ();
					sprↄ.ᜂ(book, flag, row, count, 0, 0, 0, data.Length - 1, data);
				}
				break;
			}
			}
			if (shape.enq())
			{
				continue;
			}
			switch (shape.ច())
			{
			case sprᥩ.ᜁ:
			{
				int top = shape.ᜫ();
				shape.ឆ();
				// ᜁ placement: an item above row is untouched. Deleting 3 rows at row 5 (rows 5–7)
				// moves an item whose top row is 6 to row 5 with offset 0, and an item at row 9 to
				// row 6.
				if (row > top)
				{
					break;
				}
				if (count < 0 && row - count > top)
				{
					shape.ᜟ(0);
					top = row;
				}
				else
				{
					top += count;
				}
				if (top > 1048575)
				{
					throw new xh(bsd.ᜍ, RecordTableEnumerator.b("", 5));
				}
				shape.ᜡ(top);
				break;
			}
			case sprᥩ.ᜂ:
			{
				int top = shape.ᜫ();
				shape.ឆ();
				int bottom = shape.enx();
				int bottomOffset = shape.eny();
				// ᜂ insert example: an item on rows 2–6 with bottom offset 0 really ends on row 5.
				// Inserting 2 rows at row 4 stretches its bottom to 8, while inserting at row 6
				// leaves it alone.
				if (count > 0)
				{
					if (row > top)
					{
						if (bottomOffset == 0)
						{
							bottom--;
						}
						if (row > bottom)
						{
							break;
						}
						bottom += count;
						if (bottomOffset == 0)
						{
							bottom++;
						}
						shape.ជ().ᜊ().ᜆ(bottom);
					}
					else
					{
						top += count;
						bottom += count;
						if (top > 1048575 || bottom > 1048575)
						{
							throw new xh(bsd.ᜍ, RecordTableEnumerator.b("", 5));
						}
						shape.ជ().ᜊ().ᜅ(top);
						shape.ជ().ᜊ().ᜆ(bottom);
					}
					break;
				}
				// Deletion covers rows row..lastDeletedRow, for example 5..7 for row 5 and count
				// -3. An item touched by the deletion is trimmed, or collapsed to row with zero
				// offsets when the deletion covers it completely. An item wholly below the
				// deletion shifts up.
				int lastRow = (bottomOffset == 0) ? (bottom - 1) : bottom;
				int lastDeletedRow = row - count - 1;
				if (row >= top)
				{
					if (row > lastRow)
					{
						break;
					}
					if (lastDeletedRow >= lastRow)
					{
						shape.ជ().ᜊ().ᜆ(row);
						shape.ជ().ᜊ().ᜄ(0);
					}
					else
					{
						shape.ជ().ᜊ().ᜆ(bottom + count);
					}
				}
				else if (lastDeletedRow >= top)
				{
					if (lastDeletedRow >= lastRow)
					{
						shape.ជ().ᜊ().ᜅ(row);
						shape.ជ().ᜊ().ᜂ(0);
						shape.ជ().ᜊ().ᜆ(row);
						shape.ជ().ᜊ().ᜄ(0);
					}
					else
					{
						top = row;
						shape.ជ().ᜊ().ᜂ(0);
						bottom += count;
						shape.ជ().ᜊ().ᜅ(top);
						shape.ជ().ᜊ().ᜆ(bottom);
					}
				}
				else
				{
					top += count;
					bottom += count;
					shape.ជ().ᜊ().ᜅ(top);
					shape.ជ().ᜊ().ᜆ(bottom);
				}
				break;
			}
			}
		}
	}

	/// <summary>
	/// Column counterpart of the row method above, with the same cases applied to the left and
	/// right columns. Column indexes above 16383 throw xh.
	/// </summary>
	internal void ᜀ(int column, int count, lo book, bool flag)
	{
		if (count == 0)
		{
			return;
		}
		if (ᜆ().ᜏ().Count != 0)
		{
			ᜆ().ᜏ().ᜀ(column, count);
		}
		if (ᜆ().gvw().Count != 0)
		{
			ᜆ().gvw().ᜀ(column, count, book, flag);
		}
		foreach (sprấ shape in this)
		{
			if (shape.eox() != null)
			{
				byte[] data = shape.eox();
				sprↄ.ᜀ(book, flag, column, count, 0, 0, 0, data.Length - 1, data);
			}
			switch (shape.ᜨ())
			{
			case rk.ᜐ:
			{
				sprᰕ control = (sprᰕ)shape;
				if (control.ᜍ() != null)
				{
					byte[] data = control.ᜍ();
					sprↄ.ᜀ(book, flag, column, count, 0, 0, 0, data.Length - 1, data);
				}
				break;
			}
			case (rk)20:
			{
				sprẻ oleShape = (sprẻ)shape;
				if (oleShape.ᜈ() != null)
				{
					byte[] data = oleShape.ᜈ();
					sprↄ.ᜀ(book, flag, column, count, 0, 0, 0, data.Length - 1, data);
				}
				break;
			}
			}
			if (shape.enq())
			{
				continue;
			}
			switch (shape.ច())
			{
			case sprᥩ.ᜁ:
			{
				int left = shape.ᜯ();
				shape.ᜰ();
				if (column > left)
				{
					break;
				}
				if (count < 0 && column - count > left)
				{
					shape.ᜍ(0);
					left = column;
				}
				else
				{
					left += count;
				}
				if (left > 16383)
				{
					throw new xh(bsd.ᜊ, RecordTableEnumerator.b("", 10));
				}
				shape.env(left);
				break;
			}
			case sprᥩ.ᜂ:
			{
				int left = shape.ᜯ();
				shape.ᜰ();
				int right = shape.eoa();
				int rightOffset = shape.eoc();
				if (count > 0)
				{
					if (column > left)
					{
						if (rightOffset == 0)
						{
							right--;
						}
						if (column > right)
						{
							break;
						}
						right += count;
						if (rightOffset == 0)
						{
							right++;
						}
						shape.ជ().ᜊ().ᜃ(right);
					}
					else
					{
						left += count;
						right += count;
						if (left > 16383 || right > 16383)
						{
							throw new xh(bsd.ᜊ, RecordTableEnumerator.b("", 10));
						}
						shape.ជ().ᜊ().ᜀ(left);
						shape.ជ().ᜊ().ᜃ(right);
					}
					break;
				}
				int lastColumn = (rightOffset == 0) ? (right - 1) : right;
				int lastDeletedColumn = column - count - 1;
				if (column >= left)
				{
					if (column > lastColumn)
					{
						break;
					}
					if (lastDeletedColumn >= lastColumn)
					{
						shape.ជ().ᜊ().ᜃ(column);
						shape.ជ().ᜊ().ᜁ(0);
					}
					else
					{
						shape.ជ().ᜊ().ᜃ(right + count);
					}
				}
				else if (lastDeletedColumn >= left)
				{
					if (lastDeletedColumn >= lastColumn)
					{
						shape.ជ().ᜊ().ᜀ(column);
						shape.ជ().ᜊ().ᜇ(0);
						shape.ជ().ᜊ().ᜃ(column);
						shape.ជ().ᜊ().ᜁ(0);
					}
					else
					{
						left = column;
						shape.ជ().ᜊ().ᜇ(0);
						right += count;
						shape.ជ().ᜊ().ᜀ(left);
						shape.ជ().ᜊ().ᜃ(right);
					}
				}
				else
				{
					left += count;
					right += count;
					shape.ជ().ᜊ().ᜀ(left);
					shape.ជ().ᜊ().ᜃ(right);
				}
				break;
			}
			}
		}
	}

	/// <summary>
	/// Shifts cells inside range by count in the given direction. For directions ᜁ and ᜄ only the
	/// sheet's ᜏ() and gvw() collections change, so items in this collection keep their formula
	/// bytes and anchors.
	/// </summary>
	internal void ᜀ(aps range, int count, sprⲻ direction, lo book, bool flag)
	{
		if (count == 0)
		{
			return;
		}
		if (ᜆ().ᜏ().Count != 0)
		{
			ᜆ().ᜏ().ᜄ(range, count, direction);
		}
		if (ᜆ().gvw().Count != 0)
		{
			ᜆ().gvw().ᜀ(range, count, direction, book, flag);
		}
		if (direction == sprⲻ.ᜁ || direction == sprⲻ.ᜄ)
		{
			return;
		}
		foreach (sprấ shape in this)
		{
			if (shape.eox() != null)
			{
				byte[] data = shape.eox();
				sprↄ.ᜀ(range, count, direction, book, flag, data, 0, data.Length - 1, 0, 0, 0, 0);
			}
			switch (shape.ᜨ())
			{
			case rk.ᜐ:
			{
				sprᰕ control = (sprᰕ)shape;
				if (control.ᜍ() != null)
				{
					byte[] data = control.ᜍ();
					sprↄ.ᜀ(range, count, direction, book, flag, data, 0, data.Length - 1, 0, 0, 0, 0);
				}
				break;
			}
			case (rk)20:
			{
				sprẻ oleShape = (sprẻ)shape;
				if (oleShape.ᜈ() != null)
				{
					byte[] data = oleShape.ᜈ();
					sprↄ.ᜀ(range, count, direction, book, flag, data, 0, data.Length - 1, 0, 0, 0, 0);
				}
				break;
			}
			}
		}
		switch (direction)
		{
		case sprⲻ.ᜀ:
			ShiftRowsDown(range, count);
			break;
		case sprⲻ.ᜁ:
			ShiftRowsUp(range, count);
			break;
		case sprⲻ.ᜃ:
			ShiftColumnsRight(range, count);
			break;
		case sprⲻ.ᜄ:
			ShiftColumnsLeft(range, count);
			break;
		}
	}

	/// <summary>
	/// Affects only items whose rows fit inside the range's first row (nvz) and last row (ᜁ). A
	/// ᜁ-placed item moves when its left column is at or after the range's first column. A ᜂ-placed
	/// item starting before the range has its far-column anchor increased by count; otherwise its
	/// first-column anchor is.
	/// </summary>
	private void ShiftColumnsRight(aps range, int count)
	{
		int row = 0;
		int column = 0;
		int lastRow = 0;
		foreach (sprấ shape in this)
		{
			if (shape.enq())
			{
				continue;
			}
			switch (shape.ច())
			{
			case sprᥩ.ᜁ:
				column = shape.ᜯ();
				row = shape.ᜫ();
				lastRow = shape.enx();
				if (column < range.ᜂ || range.nvz > row || range.ᜁ < lastRow)
				{
					break;
				}
				shape.ជ().ᜊ().ᜀ(column + count);
				break;
			case sprᥩ.ᜂ:
				column = shape.ᜯ();
				row = shape.ᜫ();
				lastRow = shape.enx();
				if (range.nvz > row || range.ᜁ < lastRow)
				{
					break;
				}
				if (column < range.ᜂ)
				{
					if (column > range.ᜃ)
					{
						break;
					}
					bu anchor = shape.ជ().ᜊ();
					anchor.ᜃ(anchor.ᜄ() + count);
				}
				else
				{
					bu anchor = shape.ជ().ᜊ();
					anchor.ᜀ(anchor.ᜁ() + count);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Mirror of the column shift for rows, limited to items whose columns lie within the range's
	/// first (ᜂ) and last (ᜃ) columns. ᜂ-placed items above the range's first row grow at the
	/// bottom, and the rest move their top row.
	/// </summary>
	private void ShiftRowsDown(aps range, int count)
	{
		int row = 0;
		int column = 0;
		int lastColumn = 0;
		foreach (sprấ shape in this)
		{
			if (shape.enq())
			{
				continue;
			}
			switch (shape.ច())
			{
			case sprᥩ.ᜁ:
				column = shape.ᜯ();
				lastColumn = shape.eoa();
				row = shape.ᜫ();
				if (range.ᜂ > column || range.ᜃ < lastColumn || row > range.nvz)
				{
					break;
				}
				shape.ᜡ(row + count);
				break;
			case sprᥩ.ᜂ:
				column = shape.ᜯ();
				lastColumn = shape.eoa();
				row = shape.ᜫ();
				if (range.ᜂ > column || range.ᜃ < lastColumn)
				{
					break;
				}
				if (row < range.nvz)
				{
					if (row > range.ᜁ)
					{
						break;
					}
					bu anchor = shape.ជ().ᜊ();
					anchor.ᜆ(anchor.ᜋ() + count);
				}
				else
				{
					bu anchor = shape.ជ().ᜊ();
					anchor.ᜅ(anchor.ᜉ() + count);
				}
				break;
			}
		}
	}

	private void ShiftRowsUp(aps range, int count)
	{
	}

	private void ShiftColumnsLeft(aps range, int count)
	{
	}

	/// <summary>
	/// Full removal. Group children are removed first, recursively, then the item itself is
	/// removed. Only under an lo parent are the matching sheet registries updated, the picture
	/// entry released, and the counter under ᜃ().ᜀ() lowered for (rk)20. The owner's guq, if set,
	/// is then told about the removal.
	/// </summary>
	internal void ᜀ(sprấ shape)
	{
		if (shape.ᝪ())
		{
			azx group = (azx)shape;
			sprấ[] children = group.ᜄ();
			if (children != null && children.Length != 0)
			{
				sprấ[] items = children;
				for (int i = 0; i < items.Length; i++)
				{
					sprấ child = items[i];
					this.ᜀ(child);
				}
			}
		}
		base.InnerList.Remove(shape);
		if (!(parent is lo))
		{
			return;
		}
		rk type = shape.ᜨ();
		switch (type)
		{
		case rk.ᜅ:
			sheet.gvw().ᜀ(((bbk)shape).ᜁ());
			break;
		case rk.ᜆ:
			sheet.ᝄ().ᜀ((sprὙ)shape);
			break;
		case rk.ᜈ:
			sheet.gvs().ᜀ((rf)shape);
			ᜆ(((rf)shape).ᜇ());
			break;
		case rk.ᜊ:
			sheet.ᜎ().ᜀ((sprᢱ)shape);
			break;
		case (rk)20:
		{
			aep counter = ᜃ().ᜀ();
			counter.ᜀ(counter.ᜁ() - 1);
			break;
		}
		case (rk)24:
			sheet.gvv().ᜀ((awx)shape);
			break;
		case (rk)25:
			sheet.ᜏ().ᜀ(((sprᰊ)shape).ᜁ());
			break;
		}
		lo owner = (lo)parent;
		if (owner.guq != null)
		{
			owner.guq.ᜀ(shape);
		}
	}

	/// <summary>
	/// Picture indexes are 1-based, and 0 means none. An entry still referenced by any sheet is
	/// only reset through ᜍ(). Otherwise it is deleted and later references renumbered: removing
	/// entry 3 of 5 deletes list position 2, and references to 4 and 5 become 3 and 4.
	/// </summary>
	internal void ᜆ(int pictureIndex)
	{
		if (pictureIndex == 0)
		{
			return;
		}
		if (ᜃ(pictureIndex))
		{
			drawing.ᜂ().ᜂ().ᜀ(pictureIndex - 1).ᜍ();
			return;
		}
		drawing.ᜂ().ᜂ().RemoveAt(pictureIndex - 1);
		ᜉ(pictureIndex);
	}

	/// <summary>
	/// Asks every sheet of the aac that has a non-null ᜢ() and a non-empty gwi() whether it refers
	/// to the index.
	/// </summary>
	internal bool ᜃ(int pictureIndex)
	{
		for (int i = 0; i < ᜋ().Count; i++)
		{
			lo worksheet = ᜋ().ᜊ(i);
			if (worksheet.ᜢ() != null && worksheet.gwi().Count > 0 && worksheet.gwi().ᜀ(pictureIndex))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Searches this collection, recursing into the item collection of each chart. Pictures and
	/// (rk)24 items store their index in the property with key 16644, where 0 means none.
	/// </summary>
	internal bool ᜀ(int pictureIndex)
	{
		for (int i = 0; i < base.Count; i++)
		{
			rk type = ᜇ(i).ᜨ();
			if (type == rk.ᜅ)
			{
				sprᩱ chartShapes = ((bbk)ᜇ(i)).ᜁ().jef();
				if (chartShapes != null && chartShapes.ᜀ(pictureIndex))
				{
					return true;
				}
			}
			else if (type == rk.ᜈ || type == (rk)24)
			{
				int index = ᜇ(i).ជ().ᜋ().ᜁ((ushort)16644, 0);
				if (index != 0 && index == pictureIndex)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Tells every sheet with a non-null ᜢ() and a non-empty gwi() to renumber past the removed
	/// index.
	/// </summary>
	internal void ᜉ(int pictureIndex)
	{
		for (int i = 0; i < ᜋ().Count; i++)
		{
			lo worksheet = ᜋ().ᜊ(i);
			if (worksheet.ᜢ() != null && worksheet.gwi().Count > 0)
			{
				worksheet.gwi().ᜈ(pictureIndex);
			}
		}
	}

	/// <summary>
	/// Lowers by one every stored index above the removed one, in this collection and in chart
	/// collections, so references stay in step with the shortened entry list.
	/// </summary>
	internal void ᜈ(int pictureIndex)
	{
		for (int i = 0; i < base.Count; i++)
		{
			rk type = ᜇ(i).ᜨ();
			if (type == rk.ᜅ)
			{
				sprᩱ chartShapes = ((bbk)ᜇ(i)).ᜁ().jef();
				if (chartShapes != null)
				{
					chartShapes.ᜈ(pictureIndex);
				}
			}
			else if (type == rk.ᜈ || type == (rk)24)
			{
				int index = ᜇ(i).ជ().ᜋ().ᜁ((ushort)16644, 0);
				if (index != 0 && index > pictureIndex)
				{
					ᜇ(i).ជ().ᜋ().ᜀ((ushort)16644, sprᠶ.ᜀ, (object)(index - 1));
				}
			}
		}
	}

	/// <summary>
	/// Assigns the next index only to items that still have index 0, and only then lets the drawing
	/// read the stream and returns its result. Items that already have an index get 0 and the
	/// stream is not read. The item is appended in both cases.
	/// </summary>
	internal int ᜁ(sprấ shape, Stream stream)
	{
		int result = 0;
		if (shape.ᜤ() == 0)
		{
			lastShapeIndex++;
			shape.ᜀ(lastShapeIndex);
			result = drawing.ᜀ(shape, stream);
		}
		base.InnerList.Add(shape);
		return result;
	}

	/// <summary>
	/// Example: with lastShapeIndex at 4, a new item with index 0 gets 5 and is passed to the
	/// drawing before being appended. Items that already have an index keep it.
	/// </summary>
	internal void ᜄ(sprấ shape)
	{
		if (shape.ᜤ() == 0)
		{
			lastShapeIndex++;
			shape.ᜀ(lastShapeIndex);
			drawing.ᜀ(shape);
		}
		base.InnerList.Add(shape);
	}

	/// <summary>
	/// Appends without assigning an index or reading the stream.
	/// </summary>
	internal void ᜀ(sprấ shape, Stream stream)
	{
		base.InnerList.Add(shape);
	}

	/// <summary>
	/// True under a chart parent. Many factories use it to refuse or allow a kind.
	/// </summary>
	[SpecialName]
	internal bool ᜄ()
	{
		return parent is xf;
	}

	/// <summary>
	/// True when the parent is an aew, in which case grouping returns null.
	/// </summary>
	[SpecialName]
	internal bool ᜉ()
	{
		return parent is aew;
	}

	[SpecialName]
	internal object ᜌ()
	{
		return parent;
	}

	/// <summary>
	/// Always returns a new empty list, whatever type is asked for.
	/// </summary>
	internal ArrayList ᜀ(rk type)
	{
		return new ArrayList();
	}

	[SpecialName]
	internal aac ᜋ()
	{
		return worksheets;
	}

	/// <summary>
	/// Rewrites stored sheet indexes using indexMap, which maps old indexes to new ones. It covers
	/// the sheet's gvw() collection, each item's eox() bytes, and the kind-4 and kind-9 records in
	/// krs.
	/// </summary>
	internal void ᜀ(Hashtable indexMap)
	{
		if (sheet.gvw().Count > 0)
		{
			sheet.gvw().ᜀ(indexMap);
		}
		int newIndex = 0;
		int key = 0;
		int length = 0;
		foreach (sprấ shape in this)
		{
			if (shape.eox() != null)
			{
				sprↄ.ᜀ(shape.eox(), 0, shape.eox().Length - 1, indexMap, worksheets);
			}
			if (shape.ᜦ().krs == null || shape.ᜦ().krs.Count == 0)
			{
				continue;
			}
			foreach (byte[] record in shape.ᜦ().krs)
			{
				byte kind = record[0];
				if (kind == 4)
				{
					// Kind 4: the ushort at byte 4 gives a length, and the 1-based index sits
					// right after it. A stored 3 looks up key 2, and if the map gives 5, 6 is
					// written back. Indexes missing from the map are left as they are.
					length = BitConverter.ToUInt16(record, 4);
					key = BitConverter.ToUInt16(record, 6 + length) - 1;
					if (indexMap[key] != null)
					{
						newIndex = (int)indexMap[key] + 1;
						Array.Copy(BitConverter.GetBytes((ushort)newIndex), 0, record, 6 + length, 2);
					}
				}
				else if (kind == 9)
				{
					// Kind 9: when the ushort at byte 4 is non-zero, the length is re-read from
					// byte 6 and bytes 12..12+length are remapped.
					length = BitConverter.ToUInt16(record, 4);
					if (length != 0)
					{
						length = BitConverter.ToUInt16(record, 6);
						sprↄ.ᜀ(record, 12, 12 + length, indexMap, worksheets);
					}
				}
			}
		}
	}

	[SpecialName]
	internal lo ᜆ()
	{
		return sheet;
	}

	/// <summary>
	/// True when any item has type rk.ᜑ, and false for an empty collection.
	/// </summary>
	[SpecialName]
	internal bool ᜊ()
	{
		foreach (sprấ shape in this)
		{
			if (shape.ᜨ() == rk.ᜑ)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// For each item, it first resolves a non-empty emi through ᜦ(). Chart items hand off to their
	/// xf's ᜦ() and skip the rest. Other items have eox() passed through bbc.ᜀ, and ᜐ and (rk)20
	/// items also have their second byte array passed through it.
	/// </summary>
	internal void ᜂ()
	{
		for (int i = 0; i < base.Count; i++)
		{
			sprấ shape = ᜇ(i);
			byte[] data;
			if (shape.emi != null && shape.emi != "" && shape.ᜦ() != null)
			{
				shape.ᜦ().ᜀ(worksheets, sheet, shape.emi);
			}
			rk type = shape.ᜨ();
			if (type == rk.ᜅ)
			{
				xf chart = ((bbk)shape).ᜁ();
				chart.ᜦ();
				continue;
			}
			switch (type)
			{
			case rk.ᜐ:
			{
				data = shape.eox();
				if (data != null)
				{
					shape.ᜃ(bbc.ᜀ(data, 0));
				}
				sprᰕ control = (sprᰕ)shape;
				data = control.ᜍ();
				if (data != null)
				{
					control.ᜀ(bbc.ᜀ(data, 0));
				}
				break;
			}
			case (rk)20:
			{
				data = shape.eox();
				if (data != null)
				{
					shape.ᜃ(bbc.ᜀ(data, 0));
				}
				sprẻ oleShape = (sprẻ)shape;
				data = oleShape.ᜈ();
				if (data != null)
				{
					oleShape.ᜀ(bbc.ᜀ(data, 0));
				}
				break;
			}
			default:
				data = shape.eox();
				if (data != null)
				{
					shape.ᜃ(bbc.ᜀ(data, 0));
				}
				break;
			}
		}
	}

	/// <summary>
	/// Same traversal as ᜂ(), but each item first runs ᝊ(). Charts call ᝂ(), and the byte arrays
	/// are passed through wr.ᜀ with zero offsets and a false flag.
	/// </summary>
	internal void ᜎ()
	{
		for (int i = 0; i < base.Count; i++)
		{
			sprấ shape = ᜇ(i);
			byte[] data;
			shape.ᝊ();
			rk type = shape.ᜨ();
			if (type == rk.ᜅ)
			{
				xf chart = ((bbk)shape).ᜁ();
				chart.ᝂ();
				continue;
			}
			switch (type)
			{
			case rk.ᜐ:
			{
				data = shape.eox();
				if (data != null)
				{
					shape.ᜃ(wr.ᜀ(data, 0, 0, 0, false));
				}
				sprᰕ control = (sprᰕ)shape;
				data = control.ᜍ();
				if (data != null)
				{
					control.ᜀ(wr.ᜀ(data, 0, 0, 0, false));
				}
				break;
			}
			case (rk)20:
			{
				data = shape.eox();
				if (data != null)
				{
					shape.ᜃ(wr.ᜀ(data, 0, 0, 0, false));
				}
				sprẻ oleShape = (sprẻ)shape;
				data = oleShape.ᜈ();
				if (data != null)
				{
					oleShape.ᜀ(wr.ᜀ(data, 0, 0, 0, false));
				}
				break;
			}
			default:
				data = shape.eox();
				if (data != null)
				{
					shape.ᜃ(wr.ᜀ(data, 0, 0, 0, false));
				}
				break;
			}
		}
	}

	/// <summary>
	/// Creates an empty item of the given type and adds it. Text items and combo boxes are also
	/// registered with the sheet through ᜆ(), even under a chart parent. Unknown types become a
	/// plain sprấ built with that type and a null third argument.
	/// </summary>
	internal sprấ ᜁ(rk type)
	{
		sprấ shape = null;
		switch (type)
		{
		case rk.ᜀ:
			shape = new azx(this);
			ᜄ(shape);
			break;
		case rk.ᜁ:
			shape = new sprⱐ(this);
			ᜄ(shape);
			break;
		case rk.ᜂ:
			shape = new vm(this);
			ᜄ(shape);
			break;
		case rk.ᜃ:
			shape = new sprᰙ(this);
			ᜄ(shape);
			break;
		case rk.ᜄ:
			shape = new sprᴠ(this);
			ᜄ(shape);
			break;
		case rk.ᜆ:
		{
			sprὙ textShape = new sprὙ(this);
			shape = textShape;
			ᜄ(shape);
			ᜆ().ᝄ().ᜁ(textShape);
			break;
		}
		case rk.ᜇ:
			shape = new lt(this);
			ᜄ(shape);
			break;
		case rk.ᜊ:
		{
			sprᢱ comboBox = new sprᢱ(this);
			shape = comboBox;
			ᜄ(shape);
			ᜆ().ᜎ().ᜁ(comboBox);
			break;
		}
		case rk.ᜋ:
			shape = new spr᭭(this);
			ᜄ(shape);
			break;
		case rk.ᜌ:
			shape = new bv(this);
			ᜄ(shape);
			break;
		case rk.ᜎ:
			shape = new sprᣅ(this);
			ᜄ(shape);
			break;
		case rk.ᜏ:
			shape = new aad(this);
			ᜄ(shape);
			break;
		case rk.ᜐ:
			shape = new sprᰕ(this);
			ᜄ(shape);
			break;
		case rk.ᜑ:
			shape = new aof(this);
			ᜄ(shape);
			break;
		case (rk)20:
			shape = new sprẻ(this);
			ᜄ(shape);
			break;
		case (rk)30:
			shape = new sprⳚ(this);
			ᜄ(shape);
			break;
		default:
			shape = new sprấ(this, type, (object)null);
			ᜄ(shape);
			break;
		}
		return shape;
	}
}
