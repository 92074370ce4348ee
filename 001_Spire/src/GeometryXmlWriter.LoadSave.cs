/*
 * Builds this writer's custom-geometry state from one of several sources and writes that state
 * back out as XML. The shared fields are ShapeKind, Adjustments, Frames, Cells, Formulas, Pages,
 * Arcs and Extras. CopyFrom turns a held DefaultGeometry into per-instance copies, while each Load
 * method first resets every field and then rebuilds the paths from a shape, a text source or an
 * element. SaveToElement reads the same fields, so it only reflects whichever copy or load ran
 * last.
 */
using System;
using System.Collections;
using System.Xml;
using Spire.Presentation.Collections;

internal partial class GeometryXmlWriter {

	/// <summary>
	/// Returns without change when ShapeKind is still its default or no DefaultGeometry is held;
	/// Adjustments keeps its existing items rather than being rebuilt.
	/// </summary>
	internal void CopyFrom() {
		if (ShapeKind == default(Spire.Presentation.ShapeType)) {
			return;
		}
		if (DefaultGeometry == null) {
			return;
		}
		ShapeKind = Spire.Presentation.ShapeType.Custom;
		if (Adjustments != null) {
			Spire.Presentation.ShapeAdjust[] adjusts = Adjustments;

			for (int i = 0; i < adjusts.Length; i++) {
				Spire.Presentation.ShapeAdjust item = adjusts[i];

				// Clearing bzx on every adjustment makes SaveToElement write each of them, since
				// it skips items whose bzx is true.
				item.bzx = false;
			}
		}
		// Each collection is nulled before copying, so a null source array leaves it null instead
		// of keeping earlier contents.
		Frames = null;
		if (DefaultGeometry.Frames != null) {
			Frames = new AdjustItem[DefaultGeometry.Frames.Length];
			for (int i = 0; i < DefaultGeometry.Frames.Length; i++) {
				// New items are constructed from the source's values, so later edits to these
				// arrays do not alter DefaultGeometry's entries.
				Frames[i] = new AdjustItem(DefaultGeometry.Frames[i].sgp.sgf, DefaultGeometry.Frames[i].sgp.sgg, DefaultGeometry.Frames[i].sgq);
			}
		}
		Cells = null;
		if (DefaultGeometry.Cells != null) {
			Cells = new CellItem[DefaultGeometry.Cells.Length];
			for (int i = 0; i < DefaultGeometry.Cells.Length; i++) {
				CellItem cell = DefaultGeometry.Cells[i];
				Cells[i] = new CellItem(cell.sgh, cell.sgi, cell.sgj, cell.sgk, cell.sgl, cell.sgm, cell.sgn, cell.sgo.sgf, cell.sgo.sgg);
			}
		}
		Formulas = null;
		if (DefaultGeometry.Formulas != null) {
			Formulas = new PackedField[DefaultGeometry.Formulas.Length];
			for (int i = 0; i < DefaultGeometry.Formulas.Length; i++) {
				PackedField field = DefaultGeometry.Formulas[i];
				Formulas[i] = new PackedField(field.Name(), field.FieldKind, field.StartOffset, field.EndOffset, field.ExtraOffset, field.Flagged);
			}
		}
		Pages = null;
		if (DefaultGeometry.Pages != null) {
			Pages = new GeometryPath[DefaultGeometry.Pages.Length];
			for (int i = 0; i < DefaultGeometry.Pages.Length; i++) {
				GeometryPath path = DefaultGeometry.Pages[i];
				Pages[i] = new GeometryPath(path.atov, path.atou, path.atow, path.atox, path.atoy, path.atoz, path.atpa);
			}
		}
		if (DefaultGeometry.Arcs != null) {
			Arcs = new LinkItem[DefaultGeometry.Arcs.Length];
			for (int i = 0; i < DefaultGeometry.Arcs.Length; i++) {
				Arcs[i] = new LinkItem(DefaultGeometry.Arcs[i].sgf, DefaultGeometry.Arcs[i].sgg);
			}
		}
		else {
			Arcs = null;
		}
		if (DefaultGeometry.Extras != null) {
			Extras = new LinkItem[DefaultGeometry.Extras.Length];
			for (int i = 0; i < DefaultGeometry.Extras.Length; i++) {
				Extras[i] = new LinkItem(DefaultGeometry.Extras[i].sgf, DefaultGeometry.Extras[i].sgg);
			}
		}
		else {
			Extras = null;
		}
		// Dropping DefaultGeometry makes the conversion one-shot: a second call returns at the
		// null check.
		DefaultGeometry = null;
	}
	/// <summary>
	/// Resets to an empty custom geometry and adds exactly one path from the shape's parsed pairs,
	/// sized by absolute border differences; for example, bbic 100 and bbia 40 give a width of 60.
	/// </summary>
	internal void LoadFromSource(PairListElement shape) {
		ShapeKind = Spire.Presentation.ShapeType.Custom;
		Adjustments = new Spire.Presentation.ShapeAdjust[0];
		Frames = null;
		// Cells gets EmptyPaths rather than null, unlike Frames, Arcs and Extras.
		Cells = EmptyPaths;
		Formulas = new PackedField[0];
		Pages = null;
		Arcs = null;
		Extras = null;
		System.Collections.ArrayList paths = new System.Collections.ArrayList();

		paths.Add((object)new GeometryPath(
			shape.ParsePairs(),
			(long)(System.Math.Abs(shape.Border().bbic() - shape.Border().bbia())),
			(long)(System.Math.Abs(shape.Border().bbib() - shape.Border().bbid()))));
		Pages = (GeometryPath[]) paths.ToArray(typeof(GeometryPath));
	}
	internal void LoadFromText(TextSource source) {
		ShapeKind = Spire.Presentation.ShapeType.Custom;
		Adjustments = new Spire.Presentation.ShapeAdjust[0];
		Frames = null;
		Cells = EmptyPaths;
		Formulas = new PackedField[0];
		Pages = null;
		Arcs = null;
		Extras = null;
		// The text is trimmed, so text that is empty or only whitespace yields a Pages array of
		// length zero rather than null.
		string text = source.adkg().Trim();
		System.Collections.ArrayList paths = new System.Collections.ArrayList();

		if (text.Length > 0) {
			paths.Add((object)new GeometryPath(
				text.Trim(),
				(long)(System.Math.Abs(source.adkf().bbic() - source.adkf().bbia())),
				(long)(System.Math.Abs(source.adkf().bbib() - source.adkf().bbid()))));
		}
		Pages = (GeometryPath[]) paths.ToArray(typeof(GeometryPath));
	}
	/// <summary>
	/// If fyw() is null, only ShapeKind changes and every other field keeps its previous value.
	/// </summary>
	internal void LoadFromElement(ShapeElement3 node) {
		ShapeKind = Spire.Presentation.ShapeType.Custom;
		if (node.fyw() == null) {
			return;
		}
		Adjustments = null;
		Frames = null;
		Cells = EmptyPaths;
		Formulas = null;
		Pages = null;
		Arcs = null;
		Extras = null;
		// Adjustments follow the enumeration order of the awfa dictionary, with key and value cast
		// to strings.
		Adjustments = new Spire.Presentation.ShapeAdjust[node.fyw().awfa().Count];
		int num = 0;
		foreach (System.Collections.DictionaryEntry item in node.fyw().awfa()) {
			Adjustments[num] = new Spire.Presentation.ShapeAdjust((string)item.Key, (string)item.Value);
			num++;
		}
		int index = 0;
		System.Collections.ArrayList collection = new System.Collections.ArrayList(node.fyw().awey().Count);
		int num2 = 0;
		while (num2 < node.fyw().awed().Count)
		{
			// A null placeholder is added first because ArrayList's indexer cannot assign at an
			// index equal to Count; each new PackedField receives the list while it is still being
			// filled.
			collection.Add(null);
			// The name comes from awed()[num2], and its value is looked up in awey by that name.
			collection[index] = new PackedField(
				(string)node.fyw().awed()[num2],
				(string)node.fyw().awey()[node.fyw().awed()[num2]],
				(System.Collections.IDictionary)node.fyw().awdd,
				collection);
			index++;
			num2++;
		}
		Formulas = (PackedField[]) collection.ToArray(typeof(PackedField));
		// Splitting on 'N' and skipping empty pieces means "aNNb" yields two paths, "a" and "b";
		// every path shares the same size, awdd, formula list and awdo().
		string[] array = node.fyw().awez().Trim().Split('N');
		ArrayList list = new ArrayList();
		index = 0;
		while (index < array.Length)
		{
			if (array[index].Length > 0)
			{
				list.Add(new GeometryPath(
					array[index],
					(long)(Math.Abs(node.fyw().awfc().bbic() - node.fyw().awfc().bbia())),
					(long)(Math.Abs(node.fyw().awfc().bbib() - node.fyw().awfc().bbid())),
					(IDictionary) node.fyw().awdd,
					(ArrayList) collection,
					node.fyw().awdo()));
			}
			index++;
		}
		Pages = (GeometryPath[]) list.ToArray(typeof(GeometryPath));
		// Arcs and Extras each hold a single LinkItem built from identical arguments.
		Arcs = new GeometryXmlWriter.LinkItem[]
		{
			new GeometryXmlWriter.LinkItem(TextLineFormatCollection.b("", 13), TextLineFormatCollection.b("", 13), (IDictionary) node.fyw().awdd, (ArrayList) collection)
		};
		Extras = new GeometryXmlWriter.LinkItem[]
		{
			new GeometryXmlWriter.LinkItem(TextLineFormatCollection.b("", 13), TextLineFormatCollection.b("", 13), (IDictionary) node.fyw().awdd, (ArrayList) collection)
		};
	}
	/// <summary>
	/// Adds one child node under element and fills it with attributes; unwritten adjustments leave
	/// trailing null slots in the name array.
	/// </summary>
	internal void SaveToElement(ShapeElement3 element) {
		XmlWriter2 node = (XmlWriter2)element.drq(TextLineFormatCollection.b("", 0), XmlNamespaceSet.awap);
		string[] array = new string[0];
		if (Adjustments != null)
		{
			array = new string[Adjustments.Length];
			int num = 0;
			Spire.Presentation.ShapeAdjust[] array2 = Adjustments;
			foreach (Spire.Presentation.ShapeAdjust shapeAdjust in array2)
			{
				if (!shapeAdjust.bzx)
				{
					node.SetAttribute(TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), XmlConvert.ToString(shapeAdjust.RawValue));
					// num advances only for written adjustments, so the collected bzr names stay
					// in order with no gaps between them.
					array[num++] = shapeAdjust.bzr;
				}
			}
		}
		if (Pages != null)
		{
			string text = "";
			GeometryPath[] array3 = Pages;
			for (int k = 0; k < array3.Length; k++)
			{
				GeometryPath geometryPath = array3[k];
				// A separator is appended after every page, including the last one.
				text = text + geometryPath.atpd(Formulas, Adjustments, array) + TextLineFormatCollection.b("", 0);
			}
			node.SetAttribute(TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), text);
		}
		if (Pages != null && Pages.Length > 0)
		{
			// Only the first page's atow and atox values are written.
			node.SetAttribute(TextLineFormatCollection.b("", 0), TextLineFormatCollection.b("", 0), $"{TextLineFormatCollection.b("", 0)}{Pages[0].atow}{TextLineFormatCollection.b("", 0)}{Pages[0].atox}");
		}
		if (Formulas != null)
		{
			for (int j = 0; j < Formulas.Length; j++)
			{
				PackedField field = Formulas[j];
				// Flagged formulas are skipped; each remaining one becomes its own child carrying
				// its name and its text formatted against Formulas, Adjustments and the collected
				// names.
				if (!field.Flagged)
				{
					ElementWriter writer = (ElementWriter)node.drq(TextLineFormatCollection.b("", 0), XmlNamespaceSet.awap);
					writer.SetAttribute(TextLineFormatCollection.b("", 0), field.Name());
					writer.SetAttribute(TextLineFormatCollection.b("", 0), field.FormatTextLocalized(Formulas, Adjustments, array));
				}
			}
		}
	}
}
