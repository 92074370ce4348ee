/// <summary>
/// Collects the relationship entries and part names that one sheet's package needs. The constructor
/// first gathers pictures and returns early when there is nothing to record. Otherwise it copies
/// existing relationships, adds entries for linked pictures, comments and shape targets, gives file
/// and shape entries part ids, and creates image parts for cell-value shapes and collected
/// pictures. Every new relationship id comes from NextRelationshipNumber, which numbers past all
/// the ids already in Relationships. FindPictureRelationId gives useful results only after the
/// constructor has filled ImageParts.
/// </summary>
internal class WorkbookPackager2
{
	internal string RootRelationshipId;

	internal string RootTarget;

	internal PackageWriter2 Workbook;

	internal System.Collections.ArrayList Relationships = new System.Collections.ArrayList();

	internal System.Collections.Hashtable StringRelationIds = new System.Collections.Hashtable();

	internal System.Collections.Hashtable ExtraRelationIds = new System.Collections.Hashtable();

	internal System.Collections.ArrayList Pictures = new System.Collections.ArrayList();

	internal System.Collections.ArrayList ImageParts = new System.Collections.ArrayList();

	internal WorkbookPackager2()
	{
	}

	internal WorkbookPackager2(PackageWriter2 A_0)
	{
		this.Workbook = A_0;
		this.Pictures = this.CollectPictures();
		// When this returns early, Relationships and ImageParts stay empty and RootTarget and
		// RootRelationshipId stay null.
		if (!this.Workbook.HasPendingItems() && !this.Workbook.HasCustomData() && !this.Workbook.HasFileLinks() && this.Pictures.Count == 0 && !this.Workbook.HasNamedTables())
		{
			return;
		}
		// Existing relationships are copied before any are added, so new ids are numbered past
		// them.
		if (this.Workbook.Workbook.PackageInfo != null && this.Workbook.Workbook.PackageInfo.Relationships.Count > 0)
		{
			foreach (PartInfo partInfo in this.Workbook.Workbook.PackageInfo.Relationships)
			{
				this.Relationships.Add(partInfo);
			}
		}
		for (int i = 0; i < this.Workbook.Workbook.GetDrawingShapes().Count; i++)
		{
			DrawingShape drawingShape = this.Workbook.Workbook.GetDrawingShapes().ShapeAt(i);
			if (drawingShape.Anchor != null && drawingShape.Anchor.LinkId != null && drawingShape.GetAlignment() == NodeKind.Picture)
			{
				PictureShape pictureShape = (PictureShape)drawingShape;
				// Keying by ItemCount() gives each picture key only one relationship, even when
				// several shapes share it.
				if (!this.StringRelationIds.ContainsKey(pictureShape.ItemCount()))
				{
					string s = "0" + (string)this.Workbook.Naming.PictureTargets[pictureShape.ItemCount()];
					string value = this.AddRelationship("0", s);
					this.StringRelationIds.Add(pictureShape.ItemCount(), value);
				}
			}
		}
		int entryCount = this.Workbook.FileEntries.Count;
		for (int j = 0; j < entryCount; j++)
		{
			DocumentProperties2 entry = (DocumentProperties2)this.Workbook.FileEntries[j];
			if (entry.Comments != null)
			{
				entry.CommentsRelationId = this.AddRelationship("0", "0" + entry.Comments);
			}
			// A part id taken from the trailing number of the link id wins over the embed id. A
			// generated name is used only when both are missing.
			if (entry.Shape.Anchor != null && entry.Shape.Anchor.LinkId != null)
			{
				entry.PartId = CodeTranslator.NumberToText(CodeTranslator.ParseTrailingNumber(entry.Shape.Anchor.LinkId));
			}
			else if (entry.Shape.Anchor != null && entry.Shape.Anchor.EmbedId != null)
			{
				entry.PartId = CodeTranslator.NumberToText(CodeTranslator.ParseTrailingNumber(entry.Shape.Anchor.EmbedId));
			}
			else
			{
				entry.PartId = this.CreateUniqueName(j);
			}
		}
		if (this.Workbook.ShapeEntries != null)
		{
			// Fallback names for shapes use indexes that carry on after the file entries, so they
			// cannot reuse a file entry's index.
			int offset = entryCount;
			int shapeCount = this.Workbook.ShapeEntries.Count;
			for (int k = 0; k < shapeCount; k++)
			{
				ShapeInfo info = (ShapeInfo)this.Workbook.ShapeEntries[k];
				if (info.Target != null)
				{
					info.RelationId = this.AddRelationship("0", "0" + info.Target);
				}
				if (info.Shape.Anchor != null && info.Shape.Anchor.LinkId != null)
				{
					info.PartId = CodeTranslator.NumberToText(CodeTranslator.ParseTrailingNumber(info.Shape.Anchor.LinkId));
				}
				else if (info.Shape.Anchor != null && info.Shape.Anchor.EmbedId != null)
				{
					info.PartId = CodeTranslator.NumberToText(CodeTranslator.ParseTrailingNumber(info.Shape.Anchor.EmbedId));
				}
				else
				{
					info.PartId = this.CreateUniqueName(k + offset);
				}
			}
		}
		if (this.Workbook.HasPendingItems())
		{
			foreach (CellValue4 cellValue in this.Workbook.Workbook.GetCellValues())
			{
				DrawingShape drawingShape = cellValue.GetShape();
				this.AddImagePart(drawingShape);
			}
		}
		foreach (DrawingShape picture in this.Pictures)
		{
			this.AddImagePart(picture);
		}
		// The root part is registered through Workbook.CreatePartNamed, not added to the local
		// Relationships list.
		this.RootTarget = "0" + CodeTranslator.NumberToText(this.Workbook.Naming.GetSheetNumber()) + "0";
		string s3 = "0" + this.RootTarget;
		this.RootRelationshipId = this.Workbook.CreatePartNamed("0", s3);
	}

	/// <summary>
	/// Shapes with no image data get no part. The bytes are decoded only to read RawFormat for the
	/// file name, and bytes that are not an image make FromStream throw.
	/// </summary>
	private void AddImagePart(DrawingShape A_0)
	{
		byte[] array = A_0.GetFill().GetImageData();
		if (array == null)
		{
			return;
		}
		EmbeddedPart embeddedPart = new EmbeddedPart();
		embeddedPart.Data = array;
		System.Drawing.Image image = System.Drawing.Image.FromStream(new System.IO.MemoryStream(array));
		embeddedPart.FileName = CodeTranslator.BuildImageFileName("0", this.Workbook.Naming.NextImageNumber(), image.RawFormat);
		embeddedPart.Shape = A_0;
		this.ImageParts.Add(embeddedPart);
		embeddedPart.RelationId = this.AddRelationshipWithMode("0", "0" + embeddedPart.FileName, null);
	}

	/// <summary>
	/// Matches by object reference and returns the first part found, or null when the shape has
	/// none.
	/// </summary>
	internal string FindPictureRelationId(DrawingShape A_0)
	{
		foreach (object obj in this.ImageParts)
		{
			EmbeddedPart embeddedPart = (EmbeddedPart)obj;
			if (embeddedPart.Shape == A_0)
			{
				return embeddedPart.RelationId;
			}
		}
		return null;
	}

	/// <summary>
	/// The prefix is the one-based sheet number. Only when custom data exists is the name checked
	/// against existing part names, and each clash pads the index with more zeros.
	/// </summary>
	private string CreateUniqueName(int A_0)
	{
		string prefix = CodeTranslator.NumberToText(this.Workbook.Workbook.GetSheetIndex() + 1);
		string text = prefix + PadNumber(A_0, 4);
		if (this.Workbook.HasCustomData())
		{
			int width = 3;
			while (this.IsNameUsed(text))
			{
				width++;
				text = prefix + PadNumber(A_0, width);
			}
		}
		return text;
	}

	/// <summary>
	/// Left-pads with zeros up to the width, so PadNumber(7, 4) gives "0007". A value already at
	/// least that wide, such as 12345 with width 4, is returned unchanged.
	/// </summary>
	internal static string PadNumber(int A_0, int A_1)
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(A_1);
		string str = A_0.ToString();
		stringBuilder.Append(str);
		int num = 0;
		while (num < A_1 - str.Length)
		{
			stringBuilder.Insert(0, '0');
			num++;
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Uses a substring test, so a name inside any longer part name counts as used.
	/// </summary>
	private bool IsNameUsed(string A_0)
	{
		System.Collections.ArrayList partNames = this.Workbook.Workbook.PackageInfo.PartNames;
		int count = partNames.Count;
		for (int i = 0; i < count; i++)
		{
			string text = (string)partNames[i];
			if (text.IndexOf(A_0) != -1)
			{
				return true;
			}
		}
		return false;
	}

	internal string AddRelationship(string A_0, string A_1)
	{
		string text = "0" + this.NextRelationshipNumber();
		PartInfo value = new PartInfo(text, A_0, A_1, null);
		this.Relationships.Add(value);
		return text;
	}

	internal string AddRelationshipWithMode(string A_0, string A_1, string A_2)
	{
		string text = "0" + this.NextRelationshipNumber();
		PartInfo value = new PartInfo(text, A_0, A_1, A_2);
		this.Relationships.Add(value);
		return text;
	}

	/// <summary>
	/// Starts from the current count and raises it to the highest number parsed from the id text
	/// after its first three characters, then adds one. With three entries whose highest parsed
	/// number is 7, it returns 8. If none parse, it returns 4.
	/// </summary>
	private int NextRelationshipNumber()
	{
		int num = this.Relationships.Count;
		int num2 = this.Relationships.Count;
		for (int i = 0; i < num2; i++)
		{
			PartInfo partInfo = (PartInfo)this.Relationships[i];
			// An id that is too short or does not parse is skipped silently.
			try
			{
				int num3 = CodeTranslator.ParseNumber(partInfo.Id.Substring(3));
				if (num3 > num)
				{
					num = num3;
				}
			}
			catch
			{
			}
		}
		return num + 1;
	}

	/// <summary>
	/// Looks one level into groups: the image children of a group are collected, but groups nested
	/// inside them are not searched.
	/// </summary>
	private System.Collections.ArrayList CollectPictures()
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		if (this.Workbook == null)
		{
			return arrayList;
		}
		foreach (DrawingShape shape in this.Workbook.Workbook.GetAllShapes())
		{
			if (CodeTranslator.HasImageData(shape))
			{
				arrayList.Add(shape);
			}
			else if (shape.GetAlignment() == NodeKind.Group)
			{
				WorkbookContext2 group = ((BaseRecord)shape).TargetAccessor();
				if (group.GetChildShapes() != null && group.GetChildShapes().Count > 0)
				{
					foreach (DrawingShape child in group.GetChildShapes())
					{
						if (CodeTranslator.HasImageData(child))
						{
							arrayList.Add(child);
						}
					}
				}
			}
		}
		return arrayList;
	}
}
