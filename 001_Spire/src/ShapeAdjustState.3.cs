/*
 * Holds a shape's custom geometry as parallel arrays: adjust values, guide records, path elements,
 * column specs, colour entries and two single-entry guide lists. CopyFrom detaches the state from
 * its Parent by rebuilding each of the parent's arrays as new records, then clearing Parent. The
 * three Load methods reset every array and then rebuild the geometry from a frame, a text shape or
 * a node. WriteToNode writes the adjust values, path text, size and guide records into a child
 * container of a node. FormatAdjustValue turns an encoded long operand into text by the range it
 * falls in.
 */
using System;
using System.Collections;
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal partial class ShapeAdjustState
{
	/// <summary>
	/// Does nothing unless a geometry type is set and a Parent is attached; because Parent is
	/// cleared at the end, a second call returns early.
	/// </summary>
	internal void CopyFrom()
	{
		if (this.GeometryType == default(ShapeType))
		{
			return;
		}
		if (this.Parent == null)
		{
			return;
		}
		this.GeometryType = ShapeType.Custom;
		// Clears the bzs flag on every adjust value, so WriteToNode emits all of them afterwards.
		if (this.Adjustments != null)
		{
			ShapeAdjust[] array = this.Adjustments;
			for (int j = 0; j < array.Length; j++)
			{
				ShapeAdjust shapeAdjust = array[j];
				shapeAdjust.bzs = false;
			}
		}
		// Each parent array is rebuilt as new records from the parent's fields rather than shared
		// by reference; a null parent array leaves this array null.
		if (this.Parent.ColorEntries != null)
		{
			this.ColorEntries = new ShapeAdjustState.GroupRecord[this.Parent.ColorEntries.Length];
			for (int i = 0; i < this.Parent.ColorEntries.Length; i++)
			{
				this.ColorEntries[i] = new ShapeAdjustState.GroupRecord(this.Parent.ColorEntries[i].sgv.sgl, this.Parent.ColorEntries[i].sgv.sgm, this.Parent.ColorEntries[i].sgw);
			}
		}
		else
		{
			this.ColorEntries = null;
		}
		if (this.Parent.Columns != null)
		{
			this.Columns = new ShapeAdjustState.ColumnSpec[this.Parent.Columns.Length];
			for (int i = 0; i < this.Parent.Columns.Length; i++)
			{
				this.Columns[i] = new ShapeAdjustState.ColumnSpec(this.Parent.Columns[i].sgn, this.Parent.Columns[i].sgo, this.Parent.Columns[i].sgp, this.Parent.Columns[i].sgq, this.Parent.Columns[i].sgr, this.Parent.Columns[i].sgs, this.Parent.Columns[i].sgt, this.Parent.Columns[i].sgu.sgl, this.Parent.Columns[i].sgu.sgm);
			}
		}
		else
		{
			this.Columns = null;
		}
		if (this.Parent.Adjustments2 != null)
		{
			this.Adjustments2 = new AdjustRecord[this.Parent.Adjustments2.Length];
			for (int i = 0; i < this.Parent.Adjustments2.Length; i++)
			{
				this.Adjustments2[i] = new AdjustRecord(this.Parent.Adjustments2[i].fns(), this.Parent.Adjustments2[i].fnk, this.Parent.Adjustments2[i].fnl, this.Parent.Adjustments2[i].fnm, this.Parent.Adjustments2[i].fnn, this.Parent.Adjustments2[i].fnp);
			}
		}
		else
		{
			this.Adjustments2 = null;
		}
		if (this.Parent.PathElements != null)
		{
			this.PathElements = new PathElementInfo[this.Parent.PathElements.Length];
			for (int i = 0; i < this.Parent.PathElements.Length; i++)
			{
				this.PathElements[i] = new PathElementInfo(this.Parent.PathElements[i].atpa, this.Parent.PathElements[i].atoz, this.Parent.PathElements[i].atpb, this.Parent.PathElements[i].atpc, this.Parent.PathElements[i].atpd, this.Parent.PathElements[i].atpe, this.Parent.PathElements[i].atpf);
			}
		}
		else
		{
			this.PathElements = null;
		}
		if (this.Parent.Labels != null)
		{
			this.Labels = new ShapeAdjustState.GeometryGuide[this.Parent.Labels.Length];
			for (int i = 0; i < this.Labels.Length; i++)
			{
				this.Labels[i] = new ShapeAdjustState.GeometryGuide(this.Parent.Labels[i].sgl, this.Parent.Labels[i].sgm);
			}
		}
		else
		{
			this.Labels = null;
		}
		if (this.Parent.Captions != null)
		{
			this.Captions = new ShapeAdjustState.GeometryGuide[this.Parent.Captions.Length];
			for (int i = 0; i < this.Captions.Length; i++)
			{
				this.Captions[i] = new ShapeAdjustState.GeometryGuide(this.Parent.Captions[0].sgl, this.Parent.Captions[0].sgm);
			}
		}
		else
		{
			this.Captions = null;
		}
		// Detaching here is what makes later calls return at the Parent check.
		this.Parent = null;
	}

	internal void LoadFromFrame(ShapeFrame A_0)
	{
		// Adjustments and Adjustments2 are set to empty arrays, not null, so writers can loop over
		// them without null checks.
		this.GeometryType = ShapeType.Custom;
		this.Adjustments = new ShapeAdjust[0];
		this.ColorEntries = null;
		this.Columns = ShapeAdjustState.EmptyNodes;
		this.Adjustments2 = new AdjustRecord[0];
		this.PathElements = null;
		this.Labels = null;
		this.Captions = null;
		ArrayList arrayList = new ArrayList();
		// Sizes are absolute differences of two coordinate pairs, so reversed bounds still give
		// positive values, e.g. 40 and 100 give 60.
		arrayList.Add(new PathElementInfo(A_0.awbz(), (long)Math.Abs(A_0.awby().bbih() - A_0.awby().bbif()), (long)Math.Abs(A_0.awby().bbig() - A_0.awby().bbii())));
		this.PathElements = (arrayList.ToArray(typeof(PathElementInfo)) as PathElementInfo[]);
	}

	internal void LoadFromText(TextShape A_0)
	{
		this.GeometryType = ShapeType.Custom;
		this.Adjustments = new ShapeAdjust[0];
		this.ColorEntries = null;
		this.Columns = ShapeAdjustState.EmptyNodes;
		this.Adjustments2 = new AdjustRecord[0];
		this.PathElements = null;
		this.Labels = null;
		this.Captions = null;
		string text = A_0.adkm().Trim();
		ArrayList arrayList = new ArrayList();
		// Blank or whitespace-only text leaves PathElements as an empty array rather than null.
		if (text.Length > 0)
		{
			arrayList.Add(new PathElementInfo(text.Trim(), (long)Math.Abs(A_0.adkl().bbih() - A_0.adkl().bbif()), (long)Math.Abs(A_0.adkl().bbig() - A_0.adkl().bbii())));
		}
		this.PathElements = (arrayList.ToArray(typeof(PathElementInfo)) as PathElementInfo[]);
	}

	internal void LoadFromNode(ShapeNode2 A_0)
	{
		this.GeometryType = ShapeType.Custom;
		// With no geometry source only the type changes; the existing arrays are kept as they
		// were.
		if (A_0.fza() == null)
		{
			return;
		}
		this.Adjustments = null;
		this.ColorEntries = null;
		this.Columns = ShapeAdjustState.EmptyNodes;
		this.Adjustments2 = null;
		this.PathElements = null;
		this.Labels = null;
		this.Captions = null;
		// Adjust values follow the dictionary's enumeration order, and num indexes the array
		// allocated to exactly that count.
		this.Adjustments = new ShapeAdjust[A_0.fza().awff().Count];
		int num = 0;
		IDictionaryEnumerator dictionaryEnumerator = A_0.fza().awff().GetEnumerator();
		try
		{
			while (dictionaryEnumerator.MoveNext())
			{
				DictionaryEntry dictionaryEntry = (DictionaryEntry)dictionaryEnumerator.Current;
				this.Adjustments[num] = new ShapeAdjust(dictionaryEntry.Key as string, dictionaryEntry.Value as string);
				num++;
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (dictionaryEnumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
		// The same list is passed into every record while it is still being filled, so a record
		// can refer to entries that come before it; the null placeholder lets the indexer assign
		// slot i.
		ArrayList arrayList = new ArrayList(A_0.fza().awfd().Count);
		for (int i = 0; i < A_0.fza().awei().Count; i++)
		{
			arrayList.Add(null);
			arrayList[i] = new AdjustRecord(A_0.fza().awei()[i] as string, A_0.fza().awfd()[A_0.fza().awei()[i]] as string, A_0.fza().awdi, arrayList);
		}
		this.Adjustments2 = (arrayList.ToArray(typeof(AdjustRecord)) as AdjustRecord[]);
		string text = A_0.fza().awfe().Trim();
		// The path text is split on 'N' and empty pieces are dropped, e.g. "ANNB" gives the two
		// elements "A" and "B".
		string[] array = text.Split(new char[]
		{
			'N'
		});
		ArrayList arrayList2 = new ArrayList();
		for (int j = 0; j < array.Length; j++)
		{
			if (array[j].Length > 0)
			{
				// Every path element gets the same width and height and shares the guide list
				// built above.
				arrayList2.Add(new PathElementInfo(array[j], (long)Math.Abs(A_0.fza().awfh().bbih() - A_0.fza().awfh().bbif()), (long)Math.Abs(A_0.fza().awfh().bbig() - A_0.fza().awfh().bbii()), A_0.fza().awdi, arrayList, A_0.fza().awdt()));
			}
		}
		this.PathElements = (arrayList2.ToArray(typeof(PathElementInfo)) as PathElementInfo[]);
		this.Labels = new ShapeAdjustState.GeometryGuide[]
		{
			new ShapeAdjustState.GeometryGuide(TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17), A_0.fza().awdi, arrayList)
		};
		this.Captions = new ShapeAdjustState.GeometryGuide[]
		{
			new ShapeAdjustState.GeometryGuide(TextLineFormatCollection.b("", 17), TextLineFormatCollection.b("", 17), A_0.fza().awdi, arrayList)
		};
	}

	internal void WriteToNode(ShapeNode2 A_0)
	{
		// All output goes into this one container created under the node.
		XmlContainer container = (XmlContainer)A_0.dru(TextLineFormatCollection.b("", 6), PresentationShapeMapper.awau);
		string[] array = new string[0];
		if (this.Adjustments != null)
		{
			// Collects, in order, the names of the adjust values not flagged bzs; when some are
			// skipped, the trailing slots stay null.
			array = new string[this.Adjustments.Length];
			int num = 0;
			ShapeAdjust[] array2 = this.Adjustments;
			int i = 0;
			while (i < array2.Length)
			{
				ShapeAdjust shapeAdjust = array2[i];
				if (!shapeAdjust.bzs)
				{
					container.SetAttribute(TextLineFormatCollection.b("", 6), TextLineFormatCollection.b("", 6), XmlConvert.ToString(shapeAdjust.RawValue));
					array[num++] = shapeAdjust.bzl;
				}
				i++;
			}
		}
		if (this.PathElements != null)
		{
			string text = "";
			PathElementInfo[] array3 = this.PathElements;
			for (int k = 0; k < array3.Length; k++)
			{
				PathElementInfo pathElement = array3[k];
				// Each path element is rendered against the guides, adjust values and collected
				// names, and a separator is appended after each one.
				text = text + pathElement.atpi(this.Adjustments2, this.Adjustments, array) + TextLineFormatCollection.b("", 6);
			}
			container.SetAttribute(TextLineFormatCollection.b("", 6), TextLineFormatCollection.b("", 6), text);
		}
		// The size attribute is read from the first path element only.
		container.SetAttribute(TextLineFormatCollection.b("", 6), TextLineFormatCollection.b("", 6), TextLineFormatCollection.b("", 6) + this.PathElements[0].atpb.ToString() + TextLineFormatCollection.b("", 6) + this.PathElements[0].atpc.ToString());
		if (this.Adjustments2 != null)
		{
			for (int j = 0; j < this.Adjustments2.Length; j++)
			{
				AdjustRecord record = this.Adjustments2[j];
				// Only guide records without the fnp flag get a child element, holding the
				// record's name and its rendered value.
				if (!record.fnp)
				{
					XmlElement element = (XmlElement)container.dru(TextLineFormatCollection.b("", 6), PresentationShapeMapper.awau);
					element.SetAttribute(TextLineFormatCollection.b("", 6), record.fns());
					element.SetAttribute(TextLineFormatCollection.b("", 6), record.fns(this.Adjustments2, this.Adjustments, array));
				}
			}
		}
	}

	/// <summary>
	/// The operand range is chosen by value: a literal number, a reference to an adjust value, an
	/// empty string, a NameTable entry or a guide index.
	/// </summary>
	internal static string FormatAdjustValue(long A_0, AdjustRecord[] A_1, ShapeAdjust[] A_2, string[] A_3)
	{
		if (A_0 >= -27273042329600L)
		{
			if (A_0 <= 27273042316900L)
			{
				// Values inside the closed range are written as plain integers.
				return XmlConvert.ToString(A_0);
			}
			if (A_0 == long.MaxValue)
			{
				return "";
			}
			// Values just above the range address adjust values from index 0 up, e.g.
			// 27273042316901 gives A_2[0].
			return TextLineFormatCollection.b("", 15) + A_2[A_0 - 27273042316900L - 1L].bzl;
		}
		if (A_0 > -27273042329612L)
		{
			// The eleven values from -27273042329601 down to -27273042329611 map to NameTable
			// indices 0 through 10.
			return ShapeAdjustState.NameTable[-27273042329601L - A_0];
		}
		// Lower values address guide records, e.g. -27273042329612 gives A_1[0]; the output is
		// that record's position in the names array, found by name.
		int num = Array.IndexOf<string>(A_3, A_1[-27273042329612L - A_0].fns());
		return TextLineFormatCollection.b("", 15) + num.ToString();
	}
}
