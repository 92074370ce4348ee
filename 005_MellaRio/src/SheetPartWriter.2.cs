/*
 * Builds one sheet part's relationship list and gathers the drawable shapes it will write. Either
 * constructor first copies the shape collection's existing relationships and then calls
 * CollectCells. CollectCells walks the shapes, creates relationships for picture links, formula
 * links and chart entries, and keeps qualifying shapes in Cells. CreateRelationship appends
 * ExtensionItem records whose number is above every existing parseable id. NextIndex hands out
 * shape indices that do not clash with those already stored on collected shapes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetPartWriter
{
	/// <summary>
	/// Holds the entries copied from the shape collection plus every record made by
	/// CreateRelationship.
	/// </summary>
	internal ArrayList Relationships = new ArrayList();

	/// <summary>
	/// Maps a picture link key (an nzv value or an nzs number) to its relationship id, so pictures
	/// sharing a key share one relationship.
	/// </summary>
	internal Hashtable ObjectLinks = new Hashtable();

	internal Hashtable TextLinks = new Hashtable();

	internal string Prefix;

	internal string Reference;

	internal ArrayList Entries = new ArrayList();

	internal Workbook5 Workbook;

	internal PackageBuilder Context;

	internal SheetContext2 Record;

	internal Hashtable Cache;

	internal Cell4[] Cells;

	/// <summary>
	/// Starts at 1 and is raised past every anjz stored on a collected cell.
	/// </summary>
	internal int NextIndex = 1;

	internal ArrayList Images = new ArrayList();

	internal SheetPartWriter(PartNode A_0)
	{
		Workbook = A_0.ahol;
		Record = A_0.ahof;
		// Existing relationships are added before CollectCells so that new ids are numbered above
		// them.
		AddRelationships(Record.rok());
		Cells = CollectCells();
		if (Cells != null && Cells.Length > 0)
		{
			Reference = RecordTableEnumerator.b("", 8) + ValueFormatter.anha(Workbook.abtm()) + RecordTableEnumerator.b("", 8);
		}
	}

	internal SheetPartWriter(PackageBuilder A_0)
	{
		int c = 18;
		Context = A_0;
		Workbook = A_0.Context;
		Workbook2 workbook = A_0.Workbook;
		// In Object mode, only the first sheet context becomes an entry and no cells are
		// collected, so Cells stays null.
		if (workbook.lnc() == ReadMode.Object)
		{
			SheetContext2 sheetContext = workbook.lnt().amml(0);
			AddEntry(sheetContext);
			Reference = RecordTableEnumerator.b("", c) + ValueFormatter.anha(Workbook.abtm()) + RecordTableEnumerator.b("", c);
		}
		else
		{
			AddRelationships(workbook.lpg());
			Cells = CollectCells();
			if (Cells != null && Cells.Length > 0)
			{
				Reference = RecordTableEnumerator.b("", c) + ValueFormatter.anha(Workbook.abtm()) + RecordTableEnumerator.b("", c);
			}
		}
		// This runs after collection, and with no relationships no link was created, so the map is
		// not needed.
		if (Relationships.Count == 0)
		{
			ObjectLinks = null;
		}
	}

	/// <summary>
	/// Returns the stored anjz unless it is -1; otherwise it hands out NextIndex, so NextIndex 4
	/// returns 4 and leaves 5.
	/// </summary>
	internal int GetShapeIndex(Cell4 A_0)
	{
		if (A_0.fqq != null && A_0.fqq.anjz != -1)
		{
			return A_0.fqq.anjz;
		}
		return NextIndex++;
	}

	private void AddRelationships(ShapeCollection A_0)
	{
		if (A_0 != null)
		{
			ArrayList arrayList = A_0.vxm();
			if (arrayList != null && arrayList.Count > 0)
			{
				Relationships.AddRange(arrayList);
			}
		}
	}

	internal string SaveImage(byte[] A_0)
	{
		// Null or empty input records nothing and returns null. The image is decoded only so that
		// its RawFormat can shape the file name.
		if (A_0 != null && (A_0.Length != 0))
		{
			ImagePart imagePart = new ImagePart();
			imagePart.Data = A_0;
			Image image = Image.FromStream(new MemoryStream(A_0));
			imagePart.FileName = ValueFormatter.anfl(RecordTableEnumerator.b("", 6), Workbook.abto(), image.RawFormat);
			Images.Add(imagePart);
			imagePart.RelationshipId = CreateRelationship(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6) + imagePart.FileName, null);
			return imagePart.RelationshipId;
		}
		return null;
	}

	private ShapeCollection GetShapes()
	{
		// A PartNode-built writer has Record set; a PackageBuilder-built one falls back to its
		// builder's workbook.
		if (Record != null)
		{
			return Record.rok();
		}
		return Context.Workbook.lpg();
	}

	private Cell4[] CollectCells()
	{
		ShapeCollection shapes = GetShapes();
		// Returns null when there are no shapes, and an empty array when none qualify.
		if (shapes == null || shapes.Count == 0)
		{
			return null;
		}
		int num = shapes.Count;
		Cell4[] array = new Cell4[num];
		int num2 = 0;
		foreach (Cell4 item in shapes)
		{
			// Shapes with fqq.anjt set get no relationships and are not collected.
			if (item.fqq != null && item.fqq.anjt != null)
			{
				continue;
			}
			if (item.ftx() == ObjectKind.Picture)
			{
				CommentShape commentShape = (CommentShape)item;
				if (commentShape.fwx() != null && commentShape.fwx().Length > 0)
				{
					continue;
				}
				if (item.fqq == null || item.fqq.anjy == null)
				{
					if (commentShape.nzx())
					{
						if (!ObjectLinks.ContainsKey(commentShape.nzv()))
						{
							string value = CreateRelationship(RecordTableEnumerator.b("", 3), commentShape.nzv(), RecordTableEnumerator.b("", 3));
							ObjectLinks.Add(commentShape.nzv(), value);
						}
					}
					else if (commentShape.nzs() == 0)
					{
						if (!ObjectLinks.ContainsKey(commentShape.nzs()))
						{
							string text = RecordTableEnumerator.b("", 3);
							string value2 = CreateRelationship(RecordTableEnumerator.b("", 3), text, null);
							ObjectLinks.Add(commentShape.nzs(), value2);
						}
					}
					else
					{
						// A nonzero nzs missing from Workbook.absm skips the picture entirely,
						// including its formula link and cell.
						if (!Workbook.absm.ContainsKey(commentShape.nzs()))
						{
							continue;
						}
						if (!ObjectLinks.ContainsKey(commentShape.nzs()))
						{
							string text2 = RecordTableEnumerator.b("", 3) + (string)Workbook.absm[commentShape.nzs()];
							string value3 = CreateRelationship(RecordTableEnumerator.b("", 3), text2, null);
							ObjectLinks.Add(commentShape.nzs(), value3);
						}
					}
				}
				AddFormulaLink(commentShape.fsx());
			}
			else if (item.ftx() == ObjectKind.Chart)
			{
				ContextBinding binding = (ContextBinding)item;
				SheetContext2 sheetContext = binding.PublicBinding();
				AddEntry(sheetContext);
			}
			if (item.fsx() != null)
			{
				AddFormulaLink(item.fsx());
			}
			// Relationships made above stay in place even though such shapes are not collected.
			if (item.ftn())
			{
				continue;
			}
			if (ValueFormatter.anfl(item) || item.ftx() == ObjectKind.Picture || item.ftx() == ObjectKind.Chart || item.ftx() == ObjectKind.Shape || item.ftx() == ObjectKind.Group || item.ftx() == ObjectKind.Control || item.ftx() == ObjectKind.CheckBox || item.ftx() == ObjectKind.TextBox)
			{
				array[num2++] = item;
				// Keeps later GetShapeIndex calls from reusing an index already stored on a
				// collected cell.
				UpdateNextIndex(item);
			}
		}
		// Trims the oversized buffer; for example, 5 shapes with 2 kept yield a 2-element array.
		Cell4[] array2 = new Cell4[num2];
		Array.Copy(array, array2, num2);
		return array2;
	}

	private void UpdateNextIndex(Cell4 A_0)
	{
		// For example, NextIndex 3 with anjz 7 becomes 8, while anjz 2 leaves it at 3.
		if (A_0.fqq != null && A_0.fqq.anjz >= NextIndex)
		{
			NextIndex = A_0.fqq.anjz + 1;
		}
	}

	private void AddEntry(SheetContext2 A_0)
	{
		PartNode partNode = new PartNode(Workbook, A_0);
		// The counter lives on the workbook, so entry numbers stay distinct across every writer
		// sharing it.
		Workbook.absq++;
		partNode.ahog = Workbook.absq;
		string text = RecordTableEnumerator.b("", 15) + ValueFormatter.anha(partNode.ahog) + RecordTableEnumerator.b("", 15);
		partNode.ahoj = CreateRelationship(RecordTableEnumerator.b("", 15), text, null);
		Entries.Add(partNode);
	}

	internal bool HasMatchingCell(Workbook2 A_0)
	{
		// Returns true only when llt and its aynm exist and some Control shape has fqq.anjy set.
		if (A_0.llt == null || A_0.llt.aynm == null)
		{
			return false;
		}
		ShapeCollection shapes = A_0.lpg();
		int count = shapes.Count;
		for (int num = 0; num < count; num++)
		{
			Cell4 cell = shapes.vxq(num);
			if (cell != null && cell.ftx() == ObjectKind.Control && cell.fqq != null && cell.fqq.anjy != null)
			{
				return true;
			}
		}
		return false;
	}

	private void AddFormulaLink(FormulaCell A_0)
	{
		if (A_0 == null)
		{
			return;
		}
		string text = null;
		int num = A_0.Validate(Workbook.absh.afnh());
		// Validate results 0 and 1 produce a relationship with a third value; any other result
		// produces one without it.
		if (num == 0 || num == 1)
		{
			string text2 = A_0.Content().Replace(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
			if (num == 1 && text2.IndexOf(RecordTableEnumerator.b("", 11)) != -1)
			{
				text2 = RecordTableEnumerator.b("", 11) + text2;
			}
			text = CreateRelationship(RecordTableEnumerator.b("", 11), text2, RecordTableEnumerator.b("", 11));
		}
		else
		{
			text = CreateRelationship(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11) + A_0.Content(), null);
		}
		// Indexer assignment replaces an earlier id for the same cell instead of throwing, as Add
		// would.
		TextLinks[A_0] = text;
	}

	internal string CreateRelationship(string A_0, string A_1, string A_2)
	{
		string text = RecordTableEnumerator.b("", 16) + GetNextRelationshipNumber();
		ExtensionItem value = new ExtensionItem(text, A_0, A_1, A_2);
		Relationships.Add(value);
		return text;
	}

	private int GetNextRelationshipNumber()
	{
		// Starts from the list count and takes the largest number parsed after the third id
		// character; ids that are too short or unparseable are ignored. For example, 3 items with
		// numbers 2, 5 and 7 give 8, and an empty list gives 1.
		int num = Relationships.Count;
		int count = Relationships.Count;
		for (int i = 0; i < count; i++)
		{
			ExtensionItem extensionItem = (ExtensionItem)Relationships[i];
			try
			{
				int num2 = ValueFormatter.anhc(extensionItem.abrj.Substring(3));
				if (num2 > num)
				{
					num = num2;
				}
			}
			catch
			{
			}
		}
		return num + 1;
	}
}
