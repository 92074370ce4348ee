/*
 * Copies the settings of one CellRecord3 onto an IDocumentReader in a fixed order. It first sets
 * the reader's text value, then an optional string list taken from a one-row or one-column range,
 * and then builds one point node per value from the record's primary value source. For table or
 * hidden kinds, second and third value sources overwrite node fields by index, which can renumber
 * positions and trim trailing blank nodes. It then writes per-node output and copies the remaining
 * flags and sub-objects. It reads the shared fields useCache, document, palette, writer and
 * isInitialized.
 */
using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Qsif;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.QsiFormat;
using MellaRio.Core.IO;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using System.Collections;
using Spire.Collections;
using MellaRio.Core.Spreadsheet.Charts.Data;
using MellaRio.Core.Spreadsheet.Formatting;
using sw4k_ios;

internal partial class NodeWriter : IDisposable
{
	private void FormatCell(CellRecord3 record, IDocumentReader reader)
	{
		reader.__n5feceb66ffc86f38d952786c(ColorConverter.kla(record.aukt()));
		string text = null;
		bool flag = false;
		// The text value has three sources, tried in order: a string object is taken through aujz;
		// when useCache is set, the cached auim is used; otherwise the object is cast to byte[]
		// and parsed, so any other non-string type throws InvalidCastException.
		if (record.aukb() != null)
		{
			if (record.aukb() is string)
			{
				reader.__n5feceb66ffc86f38d952786c(record.aujz());
			}
			else if (useCache && record.auim != null)
			{
				reader.__n5feceb66ffc86f38d952786c(record.auim);
			}
			else
			{
				bool isValid = false;
				CellRange6 parser = CellRangeParser.apju(record.aujx(), record.aujy());
				parser.__n5feceb66ffc86f38d952786c((byte[])record.aukb());
				// The parser sets isValid through ref. When it is true, the cached auim is used,
				// if present, and the parsed list is ignored.
				ArrayList values = parser.__n5feceb66ffc86f38d952786c(false, useCache, ref isValid);
				if (isValid)
				{
					if (record.auim != null)
					{
						reader.__n5feceb66ffc86f38d952786c(record.auim);
					}
				}
				else if (values != null && values.Count != 0)
				{
					// The value is reset and then built up with each value's text, with the
					// separator placed between values but not after the last one. For three values
					// the result is v1, sep, v2, sep, v3.
					reader.__n5feceb66ffc86f38d952786c("");
					for (int i = 0; i < values.Count; i++)
					{
						CellValue2 value = (CellValue2)values[i];
						reader.__n5feceb66ffc86f38d952786c(string.Concat(reader.__n19581e27de7ced00ff1ce50b(), this.abob(value)));
						if (i != values.Count - 1)
						{
							reader.__n5feceb66ffc86f38d952786c(string.Concat(reader.__n19581e27de7ced00ff1ce50b(), RecordTableEnumerator.b("", 14)));
						}
					}
				}
			}
		}
		// Only a single-column or single-row range fills the list, and a two-dimensional range is
		// ignored. The count is capped by khf: a height of 10 with a cap of 5 reads cells 0 to 4.
		// Cells whose display value is null are skipped, so the list can be shorter than the
		// count.
		if (record.aumo() != null && record.aumn())
		{
			CellRange3 range = record.aumo();
			if (range.Width() == 1)
			{
				int count = Math.Min(range.Height(), record.aujm().khf());
				reader.__n5feceb66ffc86f38d952786c(new List<string>());
				for (int i = 0; i < count; i++)
				{
					Cell4 cell = range.GetCell(0, i);
					if (cell.GetDisplayValue() != null)
					{
						reader.__n5f9c4ab08cac7457e9111a30().Add(cell.DisplayText());
					}
				}
			}
			else if (range.Height() == 1)
			{
				int count = Math.Min(range.Width(), record.aujm().khf());
				reader.__n5feceb66ffc86f38d952786c(new List<string>());
				for (int i = 0; i < count; i++)
				{
					Cell4 cell = range.GetCell(i, 0);
					if (cell.GetDisplayValue() != null)
					{
						reader.__n5f9c4ab08cac7457e9111a30().Add(cell.DisplayText());
					}
				}
			}
		}
		if (record.aumm())
		{
			reader.__n7902699be42c8a8e46fbbb45(record.aumm());
		}
		// With no values the method returns here, so none of the settings below are copied to the
		// reader.
		bool hasValues = false;
		ArrayList items = record.aukh().__n5feceb66ffc86f38d952786c(true, useCache, ref hasValues);
		if (items == null || items.Count == 0)
		{
			return;
		}
		// Bold is applied only when no non-logical value's hdy text parses as a double. For
		// example, a source made only of text labels gets Bold.
		bool hasNumber = false;
		for (int i = 0; i < items.Count; i++)
		{
			CellValue2 item = (CellValue2)items[i];
			if (item.dataType != CellKind6.LgclV)
			{
				double number = 0.0;
				if (double.TryParse(item.hdy.ToString(), out number))
				{
					hasNumber = true;
					break;
				}
			}
		}
		if (!hasNumber)
		{
			record.aulc().agjb(CellFormatKind.Bold);
		}
		for (int i = 0; i < items.Count; i++)
		{
			CellValue2 item = (CellValue2)items[i];
			// When document.rpl() is true, disabled items get no node at all.
			if (document.rpl() && !item.isEnabled)
			{
				continue;
			}
			double position;
			this.abob(item, out position);
			CellRecord15 node = reader.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(position);
			node.__n6b86b273ff34fce19d6b804e(item.hdy);
			node.__n6b86b273ff34fce19d6b804e(ColorConverter.MapToBlockResult(item.dataType));
			// An empty or null name falls back to the palette lookup only when the index is
			// nonzero, so index 0 keeps the empty name.
			text = item.name;
			if ((text == null || text == "") && item.index != 0)
			{
				text = palette.afok().zsf().oik(item.index);
			}
			node.__n6b86b273ff34fce19d6b804e(text);
			node.__ne7f6c011776e8db7cd330b54(flag);
			// With the None pattern a blank item sets one flag. With Gradient it sets two. Any
			// other pattern leaves blank items unmarked.
			if (item.isBlank)
			{
				if (document.rpk() == PatternType.None)
				{
					node.__n5feceb66ffc86f38d952786c(true);
				}
				else if (document.rpk() == PatternType.Gradient)
				{
					node.__nd4735e3a265e16eee03f5971(true);
					node.__n5feceb66ffc86f38d952786c(true);
				}
			}
			if (item.dataType == CellKind6.LgclV)
			{
				node.__n4b227777d4dd1fc61c6f884f(true);
			}
		}
		if (ShapeCollection2.IsTableKind(record.auky()) || ShapeCollection2.IsHiddenKind(record.auky()))
		{
			bool renumber = false;
			// With no secondary source the positions are always renumbered.
			if (record.aukj() == null)
			{
				renumber = true;
			}
			else
			{
				items = record.aukj().__n5feceb66ffc86f38d952786c(true, useCache, ref hasValues);
				for (int i = 0; items != null && i < items.Count; i++)
				{
					CellValue2 item = (CellValue2)items[i];
					int index = i;
					double position;
					this.abob(item, out position);
					// In this pass nodes are looked up by loop index, not by position. Missing
					// nodes are skipped, and the loop stops at the last existing node, so surplus
					// values are ignored.
					CellRecord15 node = reader.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index);
					if (node == null)
					{
						continue;
					}
					node.__n5feceb66ffc86f38d952786c(position);
					node.__n5feceb66ffc86f38d952786c(item.hdy);
					node.__n5feceb66ffc86f38d952786c(ColorConverter.MapToBlockResult(item.dataType));
					text = item.name;
					if ((text == null || text == "") && item.index != 0)
					{
						text = palette.afok().zsf().oik(item.index);
					}
					node.__n5feceb66ffc86f38d952786c(text);
					node.__nef2d127de37b942baad06145(flag);
					if (item.dataType == CellKind6.LgclV)
					{
						node.__n4e07408562bedb8b60ce05c1(true);
					}
					// A blank item under the None pattern only has its flag set. The switch and
					// the last-index check are skipped for that item.
					if (item.isBlank && document.rpk() == PatternType.None)
					{
						reader.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index).__n6b86b273ff34fce19d6b804e(true);
						continue;
					}
					switch (item.dataType)
					{
						case CellKind6.LgclV:
							node.__n6b86b273ff34fce19d6b804e(true);
							break;
						// A single error or nil value is enough to force renumbering of every
						// node.
						case CellKind6.ErrV:
						case CellKind6.NilV:
							renumber = true;
							break;
					}
					if (index == reader.__n4fc82b26aecb47d2868c4efb().Count - 1)
					{
						break;
					}
				}
				DataPointCollection points = reader.__n4fc82b26aecb47d2868c4efb() as DataPointCollection;
				if (points != null)
				{
					// The loop walks down from the last node to index 1 and removes nodes until it
					// reaches one that has both a non-empty value and a result other than Blank.
					// Node 0 is never removed.
					for (int i = reader.__n4fc82b26aecb47d2868c4efb().Count - 1; i >= 1; i--)
					{
						if ((object)reader.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(i).__n4fc82b26aecb47d2868c4efb() != (object)""
							&& reader.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(i).__n4a44dc15364204a80fe80e90() != BlockResult.Blank)
						{
							break;
						}
						points.RemoveAt(i);
					}
				}
			}
			if (renumber)
			{
				// Renumbering clears both flags and sets positions to 1..n. Three nodes, for
				// example, get 1, 2 and 3. For the hidden kind the writer's value is also set to
				// 1.0.
				for (int i = 0; i < reader.__n4fc82b26aecb47d2868c4efb().Count; i++)
				{
					CellRecord15 node = reader.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(i);
					node.__n6b86b273ff34fce19d6b804e(false);
					node.__n4e07408562bedb8b60ce05c1(false);
					node.__n5feceb66ffc86f38d952786c((double)(i + 1));
				}
				if (ShapeCollection2.IsHiddenKind(record.auky()))
				{
					writer.__ne7f6c011776e8db7cd330b54().__nd4735e3a265e16eee03f5971(1.0);
				}
			}
		}
		// Hidden kinds with an aukm source get a third pass that writes a secondary position and
		// text into the existing nodes by index. A null list is replaced with an empty one, and
		// the pass stops at the first missing node or at the last node.
		if (ShapeCollection2.IsHiddenKind(record.auky()) && record.aukm() != null)
		{
			reader.__n7902699be42c8a8e46fbbb45(record.aumf());
			reader.__n19581e27de7ced00ff1ce50b(record.auju());
			reader.__n5feceb66ffc86f38d952786c(ColorConverter.kla(record.aukl()));
			items = record.aukm().__n5feceb66ffc86f38d952786c(true, useCache, ref hasValues);
			int count = 0;
			foreach (CellValue2 item in items ?? new ArrayList())
			{
				int index = count;
				double position;
				this.abob(item, out position);
				CellRecord15 node = reader.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(index);
				if (node == null)
				{
					break;
				}
				node.__nd4735e3a265e16eee03f5971(position);
				text = item.name;
				if ((text == null || text == "") && item.index != 0)
				{
					text = palette.afok().zsf().oik(item.index);
				}
				node.__nd4735e3a265e16eee03f5971(text);
				node.__n7902699be42c8a8e46fbbb45(flag);
				count++;
				if (index == reader.__n4fc82b26aecb47d2868c4efb().Count - 1)
				{
					break;
				}
			}
		}
		if (this.abob(record.auky()))
		{
			this.abob(record.aulc(), reader.__n2c624232cdd221771294dfbb());
		}
		// The record's own object is used when its marker is non-null. Otherwise the default from
		// aujl is used, if there is one.
		if (record.aujp() != null)
		{
			this.abob(record.auji(), reader.__n7902699be42c8a8e46fbbb45());
		}
		else if (record.aujl().akuv() != null)
		{
			this.abob(record.aujl().akuv(), reader.__n7902699be42c8a8e46fbbb45());
		}
		if (record.aujs() != null)
		{
			this.abob(record.aujr(), reader.__ne7f6c011776e8db7cd330b54());
		}
		else if (record.aujl().akuu() != null)
		{
			this.abob(record.aujl().akuu(), reader.__ne7f6c011776e8db7cd330b54());
		}
		bool nodesWritten = false;
		// Per-node output uses WriteNodeAt when aujn is set. Otherwise it uses WriteNode, but only
		// when one of the listed sub-settings is non-default.
		if (record.aujn() != null)
		{
			nodesWritten = true;
			for (int i = 0; i < reader.__n4fc82b26aecb47d2868c4efb().Count; i++)
			{
				this.WriteNodeAt(record, reader.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(i), i);
			}
			if (document.rpx() == TokenKind5.LgclX || document.rpx() == TokenKind5.LgclY)
			{
				// For LgclX and LgclY one extra node is written, with index Count, one past the
				// last point.
				this.WriteNodeAt(record, reader.__nd4735e3a265e16eee03f5971(), reader.__n4fc82b26aecb47d2868c4efb().Count);
			}
		}
		else if ((record.aujs() != null && !record.aujr().argw())
			|| (record.aujp() != null && (int)record.auji().ors() != 0)
			|| (record.auld() != null && (int)record.aulc().agja() != 0)
			|| (record.auld() != null && (int)record.aulc().agiy().argl() != 0)
			|| (record.auld() != null && (int)record.aulc().agiz().ors() != 0))
		{
			nodesWritten = true;
			for (int i = 0; i < reader.__n4fc82b26aecb47d2868c4efb().Count; i++)
			{
				this.WriteNode(record, reader.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(i));
			}
			if (document.rpx() == TokenKind5.LgclX || document.rpx() == TokenKind5.LgclY)
			{
				this.WriteNode(record, reader.__nd4735e3a265e16eee03f5971());
			}
		}
		// When alignment is not Auto, the marker variants of the line and radar kinds are replaced
		// by the plain Line and Radar kinds.
		if (reader.__n2c624232cdd221771294dfbb().__n4e07408562bedb8b60ce05c1() != Alignment3.Auto)
		{
			TokenKind kind = reader.__n8527a891e224136950ff32ca();
			if (kind == TokenKind.LineMarkers)
			{
				reader.__n5feceb66ffc86f38d952786c(TokenKind.Line);
			}
			else if (kind == TokenKind.RadarMarkers)
			{
				reader.__n5feceb66ffc86f38d952786c(TokenKind.Radar);
			}
		}
		reader.__n5feceb66ffc86f38d952786c(record.aulk());
		reader.__nd4735e3a265e16eee03f5971(record.auly());
		if (record.aukw() != null)
		{
			this.abob(record.aukv(), reader.__n4e07408562bedb8b60ce05c1(), record.auky());
			// When no per-node output was written above, aukv is also applied to each node's own
			// object.
			if (!nodesWritten)
			{
				for (int i = 0; i < reader.__n4fc82b26aecb47d2868c4efb().Count; i++)
				{
					this.abob(record.aukv(), reader.__n4fc82b26aecb47d2868c4efb().__n5feceb66ffc86f38d952786c(i).__n2c624232cdd221771294dfbb(), record.auky());
				}
			}
		}
		if (record.aulm() != null)
		{
			this.abob(record.aull(), reader.__nef2d127de37b942baad06145());
		}
		if (record.aulo() != null)
		{
			this.abob(record.auln(), reader.__n4b227777d4dd1fc61c6f884f());
		}
		// In each flag-and-object pair below, the flag is always copied, and the object is copied
		// only when the flag is true.
		reader.__n6b86b273ff34fce19d6b804e(record.aukp());
		reader.__n4e07408562bedb8b60ce05c1(record.auls());
		if (record.auls())
		{
			this.abob(record.aukg(), reader.__n785f3ec7eb32f30b90cd0fcf());
		}
		reader.__n4b227777d4dd1fc61c6f884f(record.aulp());
		if (record.aulp())
		{
			this.abob(record.aulq(), reader.__n535fa30d7e25dd8a49f15367());
		}
		reader.__ne7f6c011776e8db7cd330b54(record.aumk());
		if (record.aumk())
		{
			this.abob(record.aump(), reader.__n670671cd97404156226e5079());
		}
		reader.__nef2d127de37b942baad06145(record.aulu());
		if (record.aulu())
		{
			this.abob(record.aulw(), reader.__n59e19706d51d39f66711c265());
			this.abob(record.aulx(), reader.__n35135aaa6cc23891b40cb3f3());
		}
		reader.__nd4735e3a265e16eee03f5971((int)record.aulz());
		reader.__n4e07408562bedb8b60ce05c1((int)record.aumb());
		reader.__n4b227777d4dd1fc61c6f884f((int)record.auma());
		reader.__nef2d127de37b942baad06145(record.aumg());
		reader.__ne7f6c011776e8db7cd330b54((int)record.aumc());
		// The float value is copied only when aumi is false.
		if (!record.aumi())
		{
			reader.__n5feceb66ffc86f38d952786c((float)record.aumh());
		}
		// When aume is true the channel result is None and aumd is not copied.
		if (record.aume())
		{
			reader.__n5feceb66ffc86f38d952786c(ChannelResult.None);
		}
		else
		{
			reader.__n5feceb66ffc86f38d952786c(ColorConverter.MapToChannelResult(record.ault()));
			reader.__n5feceb66ffc86f38d952786c(record.aumd());
		}
		reader.__n2c624232cdd221771294dfbb(record.auks());
		if (record.auks())
		{
			this.abob(record.aulr(), reader.__n86e50149658661312a9e0b35());
		}
		reader.__n5feceb66ffc86f38d952786c(record.aujh());
		reader.__n6b86b273ff34fce19d6b804e(record.aumr());
		// aumu is copied only while isInitialized is false.
		if (!isInitialized)
		{
			reader.__n4a44dc15364204a80fe80e90(record.aumu());
		}
		reader.__n4fc82b26aecb47d2868c4efb(record.aukr());
	}
}
