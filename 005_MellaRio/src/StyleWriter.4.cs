/*
 * Copies style settings from source data objects onto writer and record objects, and from the
 * `aare` source onto `outputFactory`. `WriteContentNode` and `WriteIndexedNode` pick each border,
 * brush, node and element value by falling back from a more specific source to a more general one.
 * They then pass each non-null result to `WriteBorder`, `WriteBrush`, `WriteNode` or
 * `WriteElement` along with the matching target on the record. The `Sync*`, `WriteAllSections` and
 * `RefreshSelection` methods push values from `aare` onto `outputFactory`. The `hasPalette` field
 * switches several branches in `SyncTextStyle`, `WriteElement` and `RefreshSelection`.
 */
using System;
internal partial class StyleWriter : IDisposable
{
	/// <summary>
	/// Border, brush and node each come from `data` first and from `data.atcv()` when `data` has
	/// none; if both are null, that part is not written. The element has no such fallback.
	/// </summary>
	private void WriteContentNode(CellFormulaData data, CellRecord record)
	{
		BorderInfo border = default(BorderInfo);
		BaseNode brush = default(BaseNode);
		RowFormatData node = default(RowFormatData);
		CellData4 element = default(CellData4);
		if (data.atbp() != null)
		{
			border = data.atbp();
		}
		else
		{
			border = data.atcv().ajrh();
		}
		if (border != null)
		{
			this.WriteBorder(border, record.__ne7f6c011776e8db7cd330b54());
		}
		if (data.atbm() != null)
		{
			brush = data.atbm();
		}
		else
		{
			brush = data.atcv().ajri();
		}
		if (brush != null)
		{
			this.WriteBrush(brush, record.__nef2d127de37b942baad06145());
		}
		if (data.atcz() != null)
		{
			node = data.atcz();
		}
		else
		{
			node = data.atcv().ajrg();
		}
		if (node != null)
		{
			this.WriteNode(node, record.__n7902699be42c8a8e46fbbb45());
		}
		element = data.atcs();
		if (element != null)
		{
			this.WriteElement(element, record.__n2c624232cdd221771294dfbb(), data.atcu());
		}
		// Here this value is applied after the element is written, while the no-item branch of
		// `WriteIndexedNode` applies it before.
		record.__n2c624232cdd221771294dfbb(data.atcm());
	}

	/// <summary>
	/// Looks up an item for `index`; without one it behaves like `WriteContentNode`. With an item,
	/// each part uses up to three levels. For example, if `item.aahy()` and `data.atbp()` are both
	/// null, the border comes from `data.atcv().ajrh()`.
	/// </summary>
	private void WriteIndexedNode(CellFormulaData data, CellRecord record, int index)
	{
		BorderInfo border = default(BorderInfo);
		BaseNode brush = default(BaseNode);
		RowFormatData node = default(RowFormatData);
		CellData4 element = default(CellData4);
		BorderInfo itemBorder = default(BorderInfo);
		BaseNode itemBrush = default(BaseNode);
		RowFormatData itemNode = default(RowFormatData);
		CellData4 itemElement = default(CellData4);
		ExtensionItem item = data.atbf().jyy(index);
		if (item == null)
		{
			record.__n2c624232cdd221771294dfbb(data.atcm());
			border = data.atbp();
			if (border == null)
			{
				border = data.atcv().ajrh();
			}
			if (border != null)
			{
				this.WriteBorder(border, record.__ne7f6c011776e8db7cd330b54());
			}
			brush = data.atbm();
			if (brush == null)
			{
				brush = data.atcv().ajri();
			}
			if (brush != null)
			{
				this.WriteBrush(brush, record.__nef2d127de37b942baad06145());
			}
			node = data.atcz();
			if (node == null)
			{
				node = data.atcv().ajrg();
			}
			if (node != null)
			{
				this.WriteNode(node, record.__n7902699be42c8a8e46fbbb45());
			}
			element = data.atcs();
			if (element != null)
			{
				this.WriteElement(element, record.__n2c624232cdd221771294dfbb(), data.atcu());
			}
			return;
		}
		record.__n2c624232cdd221771294dfbb(item.aahs());
		// The `aaht()` value is written as a float only while `aahv()` is false.
		if (!item.aahv())
		{
			record.__n5feceb66ffc86f38d952786c((float)item.aaht());
		}
		if (item.aahy() != null)
		{
			itemBorder = item.aahy();
		}
		else
		{
			itemBorder = data.atbp();
		}
		if (itemBorder == null)
		{
			itemBorder = data.atcv().ajrh();
		}
		if (itemBorder != null)
		{
			this.WriteBorder(itemBorder, record.__ne7f6c011776e8db7cd330b54());
		}
		if (item.aaia() != null)
		{
			itemBrush = item.aaia();
		}
		else
		{
			itemBrush = data.atbm();
		}
		if (itemBrush == null)
		{
			itemBrush = data.atcv().ajri();
		}
		if (itemBrush != null)
		{
			this.WriteBrush(itemBrush, record.__nef2d127de37b942baad06145());
		}
		if (item.aaic() != null)
		{
			itemNode = item.aaic();
		}
		else
		{
			itemNode = data.atcz();
		}
		if (itemNode == null)
		{
			itemNode = data.atcv().ajrg();
		}
		if (itemNode != null)
		{
			this.WriteNode(itemNode, record.__n7902699be42c8a8e46fbbb45());
		}
		// The element has two levels only, item then `data`, with no `atcv()` default.
		itemElement = ((item.aail() != null) ? item.aail() : data.atcs());
		if (itemElement != null)
		{
			this.WriteElement(itemElement, record.__n2c624232cdd221771294dfbb(), data.atcu());
		}
	}

	/// <summary>
	/// Writes the anchor data from `aare.rft()`, then two values from `aare.ren()`, onto the same
	/// `outputFactory` target.
	/// </summary>
	private void SyncViewport()
	{
		this.WriteBorder((AnchorData)aare.rft(), outputFactory.__n8527a891e224136950ff32ca());
		outputFactory.__n8527a891e224136950ff32ca().__n5feceb66ffc86f38d952786c(aare.ren().fty());
		outputFactory.__n8527a891e224136950ff32ca().__n6b86b273ff34fce19d6b804e(aare.ren().fud());
	}

	private void SyncTextStyle()
	{
		this.WriteBorder((AnchorData)aare.rfs(), outputFactory.__n4ec9599fc203d176a301536c());
		// Both bits `0x08` and `0x10` must be set. For example, 0x1A masks to 0x18 and copies the
		// four values, while 0x08 masks to 0x08 and skips them.
		if ((aare.rey() & 0x18) == 24)
		{
			outputFactory.__n4ec9599fc203d176a301536c().__nd4735e3a265e16eee03f5971(aare.rfs().rbe());
			outputFactory.__n4ec9599fc203d176a301536c().__n4e07408562bedb8b60ce05c1(aare.rfs().rbg());
			outputFactory.__n4ec9599fc203d176a301536c().__n5feceb66ffc86f38d952786c(aare.rfs().rbi());
			outputFactory.__n4ec9599fc203d176a301536c().__n6b86b273ff34fce19d6b804e(aare.rfs().rbf());
		}
		outputFactory.__n5feceb66ffc86f38d952786c(aare.rfs().qzu());
		// Runs with a palette when `qzu()` is true and at least one of `rat()` or `raz()` is
		// false. It overwrites the four values just copied, and the setter receives false before
		// `aafh()`.
		if (hasPalette && aare.rfs().qzu() && (!aare.rfs().rat() || !aare.rfs().raz()))
		{
			outputFactory.__n4ec9599fc203d176a301536c().__n4e07408562bedb8b60ce05c1(false);
			outputFactory.__n4ec9599fc203d176a301536c().__nd4735e3a265e16eee03f5971(aare.rfs().aafg());
			outputFactory.__n4ec9599fc203d176a301536c().__n4e07408562bedb8b60ce05c1(aare.rfs().aafh());
			outputFactory.__n4ec9599fc203d176a301536c().__n5feceb66ffc86f38d952786c(aare.rfs().aafj());
			outputFactory.__n4ec9599fc203d176a301536c().__n6b86b273ff34fce19d6b804e(aare.rfs().__nef2d127de37b942baad06145());
		}
	}

	/// <summary>
	/// Writes four child collections to separate targets, then marks targets `Custom` from
	/// `aare.rcw`. A fifth collection is written only when `IsOperatorToken(aare)` holds.
	/// </summary>
	private void WriteAllSections()
	{
		this.WriteChildren(aare.rfu(), outputFactory.__ne7f6c011776e8db7cd330b54());
		this.WriteChildren(aare.rfv(), outputFactory.__n2c624232cdd221771294dfbb());
		this.WriteChildren(aare.rfx(), outputFactory.__n7902699be42c8a8e46fbbb45());
		this.WriteChildren(aare.rfw(), outputFactory.__n19581e27de7ced00ff1ce50b());
		for (int i = 0; i < aare.rcw.Count; i++)
		{
			Record record = aare.rcw.mci(i);
			// Records that fail `CharClassifier.aljx` or have `ajsq()` set do not affect either
			// target.
			if (!CharClassifier.aljx(record.ajrk()) || record.ajsq())
			{
				continue;
			}
			// `ajro()` picks which of the two targets gets `Custom`. Repeated records just set the
			// same value again.
			if (record.ajro())
			{
				outputFactory.__n7902699be42c8a8e46fbbb45().__n5feceb66ffc86f38d952786c(LayoutMode2.Custom);
			}
			else
			{
				outputFactory.__ne7f6c011776e8db7cd330b54().__n5feceb66ffc86f38d952786c(LayoutMode2.Custom);
			}
		}
		if (this.IsOperatorToken(aare))
		{
			this.WriteChildren(aare.rfy(), outputFactory.__n4a44dc15364204a80fe80e90());
		}
	}

	/// <summary>
	/// Copies one element's settings onto the writer. Several settings are written as a flag
	/// followed by a value that is sent only when the flag is false.
	/// </summary>
	private void WriteElement(ElementNode element, ElementWriter3 writer)
	{
		writer.__n4e07408562bedb8b60ce05c1(element.toy());
		writer.__n5feceb66ffc86f38d952786c(element.tlj);
		writer.__n5feceb66ffc86f38d952786c(element.tok());
		// Without a palette, a visible element overrides the `tok()` value just written with true.
		if (!hasPalette && element.tnc() == Visibility.Visible)
		{
			writer.__n5feceb66ffc86f38d952786c(true);
		}
		if (element.tnz() != null)
		{
			this.WriteTextItem(element.tny(), writer.__n6b86b273ff34fce19d6b804e());
		}
		writer.__n5feceb66ffc86f38d952786c(ValueConverter.kcr(element.tou()));
		// With `Automatic` these four settings are not written at all.
		if (element.tou() != BorderStyle2.Automatic)
		{
			writer.__n4b227777d4dd1fc61c6f884f(element.tnv());
			if (!element.tnv())
			{
				writer.__n5feceb66ffc86f38d952786c(ValueConverter.kcr(element.tov()));
			}
			writer.__n6b86b273ff34fce19d6b804e(ValueConverter.kcr(element.tow()));
			writer.__nd4735e3a265e16eee03f5971(ValueConverter.kcr(element.tox()));
		}
		writer.__n5feceb66ffc86f38d952786c(ValueConverter.kcr(element.toe()));
		// `Custom` alignment writes `tod()`; alignment 0 with `toh()` true writes 1 instead.
		if (element.toe() == Alignment.Custom)
		{
			writer.__n5feceb66ffc86f38d952786c(element.tod());
		}
		else if (element.toe() == 0 && element.toh())
		{
			writer.__n5feceb66ffc86f38d952786c(1d);
		}
		writer.__n6b86b273ff34fce19d6b804e(element.toh());
		writer.__n6b86b273ff34fce19d6b804e(element.tog());
		writer.__nd4735e3a265e16eee03f5971(element.toj());
		writer.__n2c624232cdd221771294dfbb(element.tnr());
		if (!element.tnr())
		{
			// Numeric values go through `RoundToPrecision` before they are written.
			writer.__nd4735e3a265e16eee03f5971(RoundToPrecision(element.tns()));
		}
		writer.__n19581e27de7ced00ff1ce50b(element.tnw());
		if (!element.tnw())
		{
			writer.__n4b227777d4dd1fc61c6f884f(RoundToPrecision(element.tnx()));
		}
		writer.__n7902699be42c8a8e46fbbb45(element.tnp());
		if (!element.tnp())
		{
			// The value must be a `DateTime` or a boxed double. Dates are converted using a
			// setting reached through `aare.rfi()`. Any other boxed type makes the `(double)`
			// unboxing throw `InvalidCastException`.
			if (element.tnm() is DateTime)
			{
				writer.__n4e07408562bedb8b60ce05c1(AddressFormatter.atyi((DateTime)element.tnm(), aare.rfi().aljx().lfy().ssf().aenf().yus()));
			}
			else
			{
				writer.__n4e07408562bedb8b60ce05c1(RoundToPrecision((double)element.tnm()));
			}
		}
		writer.__ne7f6c011776e8db7cd330b54(element.tnh());
		if (!element.tnh())
		{
			if (element.tnk() is DateTime)
			{
				writer.__nef2d127de37b942baad06145(AddressFormatter.atyi((DateTime)element.tnk(), aare.rfi().aljx().lfy().ssf().aenf().yus()));
			}
			else
			{
				writer.__nef2d127de37b942baad06145(RoundToPrecision((double)element.tnk()));
			}
		}
		// A missing brush is written as `FillMode.None` rather than left unset.
		if (element.toz() != null)
		{
			this.WriteBrush(element.tpa(), writer.__n4fc82b26aecb47d2868c4efb());
		}
		else
		{
			writer.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(FillMode.None);
		}
		if (element.tpb() != null)
		{
			this.WriteBrush(element.tpc(), writer.__n6b51d431df5d7f141cbececc());
		}
		else
		{
			writer.__n6b51d431df5d7f141cbececc().__n5feceb66ffc86f38d952786c(FillMode.None);
		}
		// The cell is written only when `tot()` has non-empty `acxc()` text or `acxf()` set.
		if (element.tos() != null && (!string.IsNullOrEmpty(element.tot().acxc()) || element.tot().acxf()))
		{
			this.WriteCell(element.tot(), writer.__n5f9c4ab08cac7457e9111a30(), false);
		}
		// The next block of settings is written only when `tof()` is true.
		if (element.tof())
		{
			writer.__n5feceb66ffc86f38d952786c(ValueConverter.kcr(element.toa()));
			writer.__n6b86b273ff34fce19d6b804e(ValueConverter.kcr(element.tob()));
			writer.__n5feceb66ffc86f38d952786c(ValueConverter.kcr(element.toc()));
			writer.__nef2d127de37b942baad06145(element.ton());
			if (!element.ton())
			{
				writer.__n5feceb66ffc86f38d952786c(element.tom());
			}
			writer.__n6b86b273ff34fce19d6b804e(element.too());
			if (element.tol() != null)
			{
				this.WriteStyle(element, element.tnl(), writer.__n785f3ec7eb32f30b90cd0fcf());
			}
		}
		// Zero skips this target. Otherwise `tor()` decides whether the true flag and a border are
		// written, or false alone.
		if (element.toq() != 0)
		{
			writer.__neb1e33e8a81b697b75855af6().__n5feceb66ffc86f38d952786c(ValueConverter.kcr(element.toq()));
			if (element.tor())
			{
				writer.__neb1e33e8a81b697b75855af6().__n5feceb66ffc86f38d952786c(true);
				this.WriteBorder(element.toi(), writer.__neb1e33e8a81b697b75855af6());
			}
			else
			{
				writer.__neb1e33e8a81b697b75855af6().__n5feceb66ffc86f38d952786c(false);
			}
		}
	}

	/// <summary>
	/// Sets `outputFactory`'s flag from `aare.rgh()`. When it is true and `rgc()` is non-null, the
	/// method copies the `rga()` grid's settings into a brush taken from `outputFactory`.
	/// </summary>
	private void RefreshSelection()
	{
		CellGrid grid = default(CellGrid);
		Brush2 brush = default(Brush2);
		BorderStyle style = default(BorderStyle);
		if (!aare.rgh())
		{
			outputFactory.__n4b227777d4dd1fc61c6f884f(false);
			return;
		}
		outputFactory.__n4b227777d4dd1fc61c6f884f(true);
		if (aare.rgc() == null)
		{
			return;
		}
		grid = aare.rga();
		brush = outputFactory.__nb17ef6d19c7a5b1ee83b907c();
		brush.__n5feceb66ffc86f38d952786c(grid.aagp());
		this.WriteBorder((AnchorData)grid, brush.__n5feceb66ffc86f38d952786c());
		brush.__n5feceb66ffc86f38d952786c(ValueConverter.kcr(grid.aagj()));
		brush.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971(grid.raz());
		brush.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(grid.rau());
		brush.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(grid.rax());
		// Without a palette, a `Custom` style forces the flag to true. This happens only when the
		// flag is still false and `aare.rfs()` has both `raz()` and `rat()` set.
		if (!hasPalette)
		{
			style = grid.aagj();
			if (style == BorderStyle.Custom && !brush.__n5feceb66ffc86f38d952786c().__n19581e27de7ced00ff1ce50b() && aare.rfs().raz() && aare.rfs().rat())
			{
				brush.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(true);
			}
		}
		// The two values are copied only when `raz()` is false.
		if (!grid.raz())
		{
			brush.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(grid.rbi());
			brush.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(grid.rbf());
		}
		// Cell styles are written only when `aago()` is non-null.
		if (grid.aago() != null)
		{
			this.WriteCellStyles();
		}
	}
}
