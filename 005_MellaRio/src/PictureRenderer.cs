/// <summary>
/// Draws one conditional-format icon inside a cell area. GetIconIndex computes one threshold per
/// session entry and walks the entries from last to first. It returns the first index whose
/// threshold the cell value reaches, using &gt;= for Enabled entries and &gt; otherwise. It returns
/// 0 when no threshold is reached, and -1 for error or string cells or when any step throws.
/// DrawBars mirrors that index when the session is Frozen. It picks the icon from the session
/// layout or, for a Custom layout, from the matching item's own set and index, then scales and
/// places a 12-unit image. Icons come from a resource archive and a cache, both static and shared
/// by every instance.
/// </summary>
internal class PictureRenderer:ItemValue {
	private static RecordCollection4 iconArchive;
	private static System.Collections.Hashtable imageCache;
	private ReportSession session;
	private ArrayFormulaBuilder builder;
	private Cell4 cell;
	private CellBounds bounds;
	public PictureRenderer(ReportSession session, ArrayFormulaBuilder builder, Cell4 cell, CellBounds bounds)
	{
		// Only the first instance opens the resource stream and creates the cache; later instances
		// reuse both.
		if (iconArchive==null) {
			iconArchive=RecordCollection4.Open(ResourceHelper.GetResourceStream(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("É곺퇧떮", 2)));
			imageCache=new System.Collections.Hashtable();
		}
		this.session=session;
		this.builder=builder;
		this.cell=cell;
		this.bounds=bounds;
	}
	private ImageDocument GetIconImage(PaletteIndex iconSet, int iconIndex)
	{
		object[] parts=new object[4];
		parts[0]=SpreadsheetEnumLabels.GetConditionName(iconSet);
		parts[1]=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("É곺퇧떮", 7);
		parts[2]=iconIndex;
		parts[3]=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.Decode("É곺퇧떮", 7);
		string key=string.Concat(parts);
		ImageDocument image=(ImageDocument)imageCache[key];
		lock (imageCache) {
			if ((object)image==null) {
				ArchiveEntry entry=iconArchive.GetEntry(key);
				System.IO.BinaryReader reader=new System.IO.BinaryReader(iconArchive.OpenEntry(entry));
				// The whole entry is read into memory and turned into a 12-by-12 image at the
				// origin, so DrawBars positions it only through a transform.
				byte[] bytes=new byte[(int)entry.GetSize()];
				reader.Read(bytes, 0, bytes.Length);
				System.IO.MemoryStream stream=new System.IO.MemoryStream(bytes);
				image=ImageDocument.FromStream(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF(12f, 12f), stream);
				imageCache[key]=image;
			}
		}
		return image;
	}
	private int GetIconIndex()
	{
		System.Collections.ArrayList thresholds=new System.Collections.ArrayList();
		try {
			foreach (ChildNode2 entry in session.Entries) {
				if (entry.Bytes!=null) {
					object threshold=ItemValue.ComputeThreshold(cell, entry, bounds, builder);
					thresholds.Add(threshold);
				}
			}
			// Going from the last entry down lets the highest reached threshold win: with
			// thresholds 0, 33 and 67, a value of 50 returns 1.
			for (int index=session.Entries.Count-1; index>=0; index--) {
				ChildNode2 entry=session.Entries.GetAt(index);
				double threshold=(double)thresholds[index];
				if (cell.GetTypeTag()==CellKind5.Error || cell.GetTypeTag()==CellKind5.String) {
					return -1;
				}
				if (entry.Enabled) {
					if (cell.ToDouble()>=threshold) {
						return index;
					}
				}
				else if (cell.ToDouble()>threshold) {
					return index;
				}
			}
			return 0;
		}
		catch {
			return -1;
		}
	}
	public override DrawingGroup DrawBars(System.Drawing.RectangleF area, double[] scales, LineStyle3 alignment)
	{
		int count=session.Entries.Count;
		int index=GetIconIndex();
		if (index== -1) {
			return null;
		}
		if (session.Frozen) {
			// Frozen mirrors the order: with 3 entries, index 0 becomes 2 and 2 becomes 0.
			index=count-1-index;
		}
		ImageDocument image=null;
		if (session.Layout!=PaletteIndex.Custom) {
			image=GetIconImage(session.Layout, index);
		}
		else if (session.Items.GetItem(index).IconSet!=PaletteIndex.NoIcons) {
			image=GetIconImage(session.Items.GetItem(index).IconSet, session.Items.GetItem(index).IconIndex);
		}
		else {
			image=null;
		}
		DrawingGroup group=new DrawingGroup();
		DrawingGroup iconGroup=new DrawingGroup();
		// Without an image an empty group is returned, whereas an index of -1 returns null.
		if ((object)image==null) {
			return group;
		}
		((Container)iconGroup).Add((DrawingElement)image);
		float scale=(float)System.Math.Min(scales[0], scales[1]);
		float top=0f;
		float left=area.Left;
		LineStyle3 position=alignment;
		if (position==LineStyle3.Center) {
			// Centring subtracts half the scaled 12-unit height: an area from 0 to 40 at scale 1
			// gives a top of 14.
			top=(area.Top+area.Bottom)/2f-6f*scale;
		}
		else if (position==LineStyle3.Top) {
			top=area.Top;
		}
		else {
			// Bottom placement keeps the scaled icon 1 unit above the bottom edge.
			top=area.Bottom-12f*scale-1f;
		}
		if (!session.Visible) {
			// With Visible false the icon is centred horizontally, and HasContent reports false.
			left=area.Left+area.Width/2f-6f*scale;
		}
		iconGroup.SetTransform(new Matrix2(scale, 0f, 0f, scale, left, top));
		// The outer group is clipped to the area, so a scaled icon cannot draw past the cell.
		group.SetClip(BitmapSurface.FromRectangle(area));
		((Container)group).Add((DrawingElement)iconGroup);
		return group;
	}
	public override bool HasContent()
	{
		return session.Visible;
	}
}
