/*
 * Builds the per-sheet list of package entries and ids for a workbook. The constructor runs a
 * fixed series of collectors, and each one asks RegisterEntry or CreateEntry for a fresh id. That
 * id is then stored on the item it belongs to: cells, attachments, images, data parts or comment
 * relations. All ids come from one counter, which NextId moves past any number reserved by
 * AddSourceEntry. Entries collects every entry, while SharedStrings, PartMap and CellPaths link
 * source keys to their ids. WriteSheetParts later sends sheet content to the sink and can rewrite
 * r:id references in stored markup using those maps.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Collections;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal class PackageBuilder
{
	internal Workbook2 Workbook;
	internal Workbook3 Sink;
	internal int SheetIndex;
	internal int Position;
	internal Workbook5 Context;
	internal ArrayList ValueItems;
	/// <summary>
	/// Maps each key of llt.ayof to the id created for its data part in AssignDataParts;
	/// RewriteRelationIds looks keys up here first.
	/// </summary>
	internal Hashtable SharedStrings = new Hashtable();
	internal string SheetPath;
	internal ArrayList Entries;
	/// <summary>
	/// Last number handed out by NextId; it starts at 0, so the first id uses 1 unless 1 is
	/// reserved.
	/// </summary>
	internal int IdCounter;
	/// <summary>
	/// Numbers parsed from supplied ids in AddSourceEntry; NextId never returns one of them.
	/// </summary>
	private ArrayList ReservedIds;
	internal RelationTable Relations = new RelationTable();
	internal ArrayList Attachments = new ArrayList();
	internal Hashtable PartMap = new Hashtable();
	internal ArrayList Pictures = new ArrayList();
	internal Hashtable CellPaths = new Hashtable();
	internal string Title;
	internal SheetPartWriter PartWriter;
	internal RelationTable Hyperlinks;
	internal ArrayList Groups;
	internal string ImagePath;
	internal string ThumbnailPath;
	internal string PartPath;
	/// <summary>
	/// LoadExtensions runs first so that all supplied ids are reserved before any NextId call.
	/// AssignDataParts must run before WriteSheetParts, because it fills SharedStrings for the
	/// later rewrite.
	/// </summary>
	internal PackageBuilder(Workbook5 A_0, Workbook2 A_1, int A_2, int A_3)
	{
		this.Context = A_0;
		this.Sink = A_0.absh;
		this.Workbook = A_1;
		this.SheetIndex = A_2;
		this.Position = A_3;
		this.Entries = new ArrayList();
		this.ReservedIds = new ArrayList();
		this.LoadExtensions();
		this.CollectValueItems();
		this.AssignSheetPath();
		this.CollectAttachments();
		this.CollectGroups();
		this.CreateHyperlinks();
		this.AssignCellPaths();
		this.CreatePartWriter();
		this.RegisterCommentRelations();
		this.AssignImagePaths();
		this.AssignDataParts();
		if (this.Workbook.lnc() == ReadMode.ACTION_WORKBOOK)
		{
			this.AddSourceItems();
		}
		this.RegisterContextEntries();
	}
	/// <summary>
	/// Entries whose qpp is already non-empty keep it. Every other entry gets a new id, which is
	/// stored in CellPaths with the entry as key.
	/// </summary>
	internal void AssignCellPaths()
	{
		CellRow rows = this.Workbook.lnz();
		if (rows == null || rows.Count == 0)
		{
			return;
		}
		for (int j = 0; j < rows.Count; j++)
		{
			CellEntry2 entry = rows.tkr(j);
			if (entry.qpp != null && entry.qpp.Length > 0)
			{
				continue;
			}
			string path = RecordTableEnumerator.b("", 0) + this.Context.abtq() + this.Context.absx;
			string id = this.RegisterEntry(RecordTableEnumerator.b("", 0), path);
			this.CellPaths[entry] = id;
		}
	}
	/// <summary>
	/// Does nothing when the sink has no afmk. Otherwise it writes lpg first, then each sheet's rok
	/// in index order, then llt.ayoc. After that it rewrites llt.aynp in place if aynp is present.
	/// </summary>
	internal void WriteSheetParts()
	{
		if (this.Sink.afmk == null)
		{
			return;
		}
		if (this.Workbook.lpg() != null)
		{
			this.Sink.afmk.hut(this.Workbook.lpg().vxm());
		}
		for (int i = 0; i < this.Workbook.lnt().Count; i++)
		{
			SheetContext2 sheet = this.Workbook.lnt().amml(i);
			if (sheet.rok() != null)
			{
				this.Sink.afmk.hut(sheet.rok().vxm());
			}
		}
		if (this.Workbook.llt != null)
		{
			this.Sink.afmk.hut(this.Workbook.llt.ayoc);
			if (this.Workbook.llt.aynp != null)
			{
				this.RewriteRelationIds();
			}
		}
	}
	/// <summary>
	/// Copies text character by character. Whenever it finds ` r:id=` it takes the characters from
	/// the one after the opening quote up to the next quote as the key. For ` r:id="K"`, j is at
	/// the space, k starts at j+7 on K, and j resumes after the closing quote. The matched prefix
	/// and quotes are not copied. Instead, the looked-up id (from SharedStrings, else the extension
	/// list) or, failing both, the unchanged key is written between two RecordTableEnumerator.b
	/// strings.
	/// </summary>
	private void RewriteRelationIds()
	{
		string text = this.Workbook.llt.aynp;
		int length = text.Length;
		StringBuilder result = new StringBuilder(length);
		int j = 0;
		while (j < length)
		{
			char c = text[j];
			if (c == ' ' && text[j + 1] == 'r' && text[j + 2] == ':' && text[j + 3] == 'i' && text[j + 4] == 'd' && text[j + 5] == '=')
			{
				StringBuilder key = new StringBuilder(3);
				int k = j + 7;
				while (k < length && text[k] != '"')
				{
					key.Append(text[k]);
					k++;
				}
				string id = (string)this.SharedStrings[key.ToString()];
				if (id == null)
				{
					id = this.FindExtensionTarget(key.ToString());
				}
				if (id != null)
				{
					result.Append(RecordTableEnumerator.b("", 15)).Append(id).Append(RecordTableEnumerator.b("", 15));
				}
				else
				{
					result.Append(RecordTableEnumerator.b("", 15)).Append(key.ToString()).Append(RecordTableEnumerator.b("", 15));
				}
				j = k + 1;
				continue;
			}
			result.Append(c);
			j++;
		}
		this.Workbook.llt.aynp = result.ToString();
	}
	/// <summary>
	/// Linear search returning abrj of the first extension whose abri equals A_0, or null when none
	/// matches.
	/// </summary>
	private string FindExtensionTarget(string A_0)
	{
		foreach (ExtensionItem item in this.Workbook.llt.aynw)
		{
			if (item.abri == A_0)
			{
				return item.abrj;
			}
		}
		return null;
	}
	/// <summary>
	/// Each source item becomes a PackagePart whose content is the UTF-16 little-endian bytes of
	/// opg(). The part is added to Pictures and paired with a NamedEntry appended to Context.absw.
	/// </summary>
	private void AddSourceItems()
	{
		if (this.Workbook.lnq() == null)
		{
			return;
		}
		int count = this.Workbook.lnq().Count;
		int i = 0;
		while (i != count)
		{
			SourceItem item = this.Workbook.lqd().aazl(i);
			PackagePart part = new PackagePart();
			part.upz = item.ope();
			part.uqb = RecordTableEnumerator.b("", 2) + this.Context.abtp() + RecordTableEnumerator.b("", 2);
			part.uqa = this.RegisterEntry(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2) + part.uqb);
			part.uqc = Encoding.Unicode.GetBytes(item.opg());
			this.Pictures.Add(part);
			NamedEntry entry = new NamedEntry();
			entry.kpx = RecordTableEnumerator.b("", 2);
			entry.kpw = RecordTableEnumerator.b("", 2) + part.uqb;
			this.Context.absw.Add(entry);
			i++;
		}
	}
	private void AssignImagePaths()
	{
		// lqa returns either null, an ArrayList or raw image bytes; only the byte form produces a
		// path.
		object picture = this.Workbook.lqa();
		if (picture == null)
		{
			return;
		}
		if (picture is ArrayList)
		{
			return;
		}
		// The image is decoded only to read its RawFormat. BMP uses the bare index, and any other
		// format goes through ValueFormatter.anfl.
		Image image = Image.FromStream(new MemoryStream((byte[])picture));
		int index = this.Context.abto();
		if (image.RawFormat.Equals(ImageFormat.Bmp))
		{
			this.ImagePath = "\"" + index.ToString(NumberFormatInfo.InvariantInfo) + "\"";
		}
		else
		{
			this.ImagePath = ValueFormatter.anfl("\"", index, image.RawFormat);
		}
		this.ThumbnailPath = this.RegisterEntry(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13) + this.ImagePath);
	}
	/// <summary>
	/// Returns at once when Context.absx equals the b("",13) string. Each data blob gets a name
	/// built from Context.abth, which is incremented after each use, so successive parts get
	/// successive numbers.
	/// </summary>
	private void AssignDataParts()
	{
		if (this.Context.absx == RecordTableEnumerator.b("", 13))
		{
			return;
		}
		byte[] data = this.Workbook.lop().wgl();
		bool hasParts = false;
		if (data != null && data.Length > 0)
		{
			string name = RecordTableEnumerator.b("", 13) + this.Context.abth++ + RecordTableEnumerator.b("", 13);
			string id = this.RegisterEntry(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13) + name);
			this.PartPath = id;
			hasParts = true;
			this.PartMap.Add(RecordTableEnumerator.b("", 13) + name, data);
			// With abti set, every part gets its own NamedEntry with kpu false, and no default
			// entry is added at the end.
			if (this.Context.abti)
			{
				NamedEntry entry = new NamedEntry();
				entry.kpw = RecordTableEnumerator.b("", 13) + name;
				entry.kpx = RecordTableEnumerator.b("", 13);
				entry.kpu = false;
				this.Context.absw.Add(entry);
			}
		}
		if (this.Workbook.llt != null && this.Workbook.llt.ayof != null && this.Workbook.llt.ayof.Count > 0)
		{
			foreach (string key in this.Workbook.llt.ayof.Keys)
			{
				string name = RecordTableEnumerator.b("", 13) + this.Context.abth++ + RecordTableEnumerator.b("", 13);
				string id = this.RegisterEntry(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13) + name);
				this.SharedStrings.Add(key, id);
				this.PartMap.Add(RecordTableEnumerator.b("", 13) + name, this.Workbook.llt.ayof[key]);
				if (this.Context.abti)
				{
					NamedEntry entry = new NamedEntry();
					entry.kpw = RecordTableEnumerator.b("", 13) + name;
					entry.kpx = RecordTableEnumerator.b("", 13);
					entry.kpu = false;
					this.Context.absw.Add(entry);
				}
			}
			hasParts = true;
		}
		// Without abti, one default entry with kpu true is appended after at least one part is
		// registered. It is skipped if an entry already has kpu set, the same kpx, and a kpv equal
		// to "background_picture" ignoring case.
		if (!hasParts || this.Context.abti)
		{
			return;
		}
		for (int r = 0; r < this.Context.absw.Count; r++)
		{
			NamedEntry existing = (NamedEntry)this.Context.absw[r];
			if (existing.kpu && existing.kpx == RecordTableEnumerator.b("", 13) && existing.kpv != null && existing.kpv.ToLower() == "background_picture")
			{
				return;
			}
		}
		NamedEntry defaultEntry = new NamedEntry();
		defaultEntry.kpv = RecordTableEnumerator.b("", 13);
		defaultEntry.kpx = RecordTableEnumerator.b("", 13);
		defaultEntry.kpu = true;
		this.Context.absw.Add(defaultEntry);
	}
	private void AssignSheetPath()
	{
		// A sheet path is created only when the workbook has at least one link, so SheetPath stays
		// null otherwise.
		if (this.HasLinks())
		{
			this.SheetPath = "3" + ValueFormatter.anha(this.SheetIndex) + this.Context.absx;
			this.RegisterEntry("3", "3" + this.SheetPath);
		}
	}
	/// <summary>
	/// Groups stays null unless some shape has a non-null fwx. A shape whose nzs is non-zero also
	/// takes its pfu from Context.absm.
	/// </summary>
	private void CollectGroups()
	{
		for (int j = 0; j < this.Workbook.lnx().Count; j++)
		{
			CommentShape shape = this.Workbook.lnx().awvb(j);
			if (shape.fwx() == null)
			{
				continue;
			}
			if (this.Groups == null)
			{
				this.Groups = new ArrayList();
			}
			LinkEntry link = new LinkEntry();
			link.pfr = shape;
			if (shape.nzs() != 0)
			{
				link.pfu = (string)this.Context.absm[shape.nzs()];
			}
			this.Groups.Add(link);
		}
	}
	private void CollectAttachments()
	{
		// Every embedded object adds a RelationshipInfo, even when ajzl is true. In that case it
		// has no Type or Target.
		int count = this.Workbook.lod().Count;
		for (int i = 0; i < count; i++)
		{
			EmbeddedObject item = this.Workbook.lod().aoja(i);
			RelationshipInfo info = new RelationshipInfo();
			info.Owner = item;
			if (!item.ajzl())
			{
				if (item.ajzw())
				{
					info.Type = Path.GetFileName(item.akac());
					info.Target = this.RegisterEntry("6", "6" + info.Type);
				}
				else
				{
					// When ajzz is set or akac is empty, a name is generated from lpi and the loop
					// index i, so objects without a usable akac still get distinct names.
					if (item.ajzz() || item.akac() == null || item.akac() == "")
					{
						info.Type = RecordTableEnumerator.b("", 18) + this.Workbook.lpi() + RecordTableEnumerator.b("", 18) + i + RecordTableEnumerator.b("", 18);
					}
					else
					{
						info.Type = item.akac();
					}
					info.Target = this.RegisterEntry("6", "6" + info.Type);
				}
			}
			if (item.ajzr() != -1)
			{
				info.Suffix = (string)this.Context.absm[item.ajzr()];
			}
			this.Attachments.Add(info);
		}
	}
	private void CreateHyperlinks()
	{
		this.Hyperlinks = new RelationTable(this);
	}
	internal bool HasAttachments()
	{
		int count = this.Workbook.lod().Count;
		return count > 0;
	}
	/// <summary>
	/// Uses the same fwx test as CollectGroups, so it returns true exactly when Groups was created.
	/// </summary>
	internal bool AllNamesResolved()
	{
		for (int i = 0; i < this.Workbook.lnx().Count; i++)
		{
			CommentShape shape = this.Workbook.lnx().awvb(i);
			if (shape.fwx() != null)
			{
				return true;
			}
		}
		return false;
	}
	private void RegisterContextEntries()
	{
		if (this.Workbook.lld == null || this.Workbook.lld.Count == 0)
		{
			return;
		}
		for (int i = 0; i < this.Workbook.lld.Count; i++)
		{
			WorkbookContext item = this.Workbook.lld.tjr(i);
			int index = (int)this.Context.absp[item];
			// For example, an index of 4 gives the name "141".
			string name = "1" + index + "1";
			this.RegisterEntry("1", name);
		}
	}
	private void LoadExtensions()
	{
		if (this.Workbook.llt == null)
		{
			return;
		}
		// Each extension's id is reserved and copied into abri before any reference asks NextId
		// for an id.
		ArrayList extensions = this.Workbook.llt.aynw;
		ArrayList references;
		foreach (ExtensionItem item in extensions)
		{
			item.abri = item.abrj;
			this.AddSourceEntry(item.abrj, item.abrk, item.abrl);
		}
		references = this.Workbook.llt.aynu;
		foreach (CellReference2 reference in references)
		{
			reference.ayol = this.RegisterEntry(RecordTableEnumerator.b("", 4), reference.ayok);
		}
	}
	private void CreatePartWriter()
	{
		this.PartWriter = new SheetPartWriter(this);
		if (this.PartWriter.Reference != null)
		{
			this.PartWriter.Prefix = this.RegisterEntry("1", "1" + this.PartWriter.Reference);
		}
	}
	private void RegisterCommentRelations()
	{
		// Relations is replaced only when absn has entries. An early return after the reset leaves
		// an empty table.
		if (Context.absn == null || Context.absn.Count == 0)
		{
			return;
		}
		Relations = new RelationTable();
		ShapeCollection shapes = this.Workbook.lop().whn();
		if (shapes == null || shapes.Count == 0)
		{
			return;
		}
		foreach (CommentShape shape in shapes)
		{
			if (!Context.absn.ContainsKey(shape.nzs()))
			{
				continue;
			}
			// Each distinct nzs present in absn gets one relation id, and repeated shapes reuse
			// it.
			if (Relations.kpn.ContainsKey(shape.nzs()))
			{
				continue;
			}
			string target = "1" + (string)this.Context.absn[shape.nzs()];
			string id = Relations.kps("1", target);
			Relations.kpn.Add(shape.nzs(), id);
		}
		// If no relation was added, a fresh empty table replaces the partly built one and no entry
		// is registered.
		if (Relations.kpm.Count == 0)
		{
			Relations = new RelationTable();
			return;
		}
		Relations.kpl = "1" + ValueFormatter.anha(Context.abtl()) + "1";
		string path = "1" + Relations.kpl;
		Relations.kpk = this.RegisterEntry("1", path);
	}
	internal bool HasLinks()
	{
		if (this.Workbook.lmw() != null && this.Workbook.lmw().Count > 0)
		{
			return true;
		}
		return false;
	}
	internal bool HasRelationItems()
	{
		if (this.Hyperlinks.kpq.Count > 0)
		{
			return true;
		}
		return false;
	}
	internal bool HasCommentData()
	{
		if (this.Workbook.llt != null && this.Workbook.llt.aynn != null)
		{
			return true;
		}
		return false;
	}
	private void CollectValueItems()
	{
		// ValueItems stays null when there are no formula cells.
		if (this.Workbook.lok() == null || this.Workbook.lok().Count < 1)
		{
			return;
		}
		int count = this.Workbook.lok().Count;
		this.ValueItems = new ArrayList(count);
		string text;
		for (int i = 0; i < count; i++)
		{
			FormulaCell cell = this.Workbook.lok().attd(i);
			ValueRecord3 record = new ValueRecord3();
			record.uqe = cell;
			record.uqf = cell.Validate(this.Sink.afnh());
			// Only validation results 0 and 1 register text. Newlines become CRLF, so "a\nb"
			// becomes "a\r\nb". For result 1, a leading "\n" is also added, giving "\na\r\nb".
			if (record.uqf == 0 || record.uqf == 1)
			{
				text = cell.Content().Replace("\n", "\r\n");
				if (record.uqf == 1 && text.IndexOf("\n") != -1)
				{
					text = "\n" + text;
				}
				record.uqd = this.RegisterEntry("16", text, "16");
			}
			this.ValueItems.Add(record);
		}
	}
	internal void AddSourceEntry(string A_0, string A_1, string A_2)
	{
		// Takes everything after the first three characters as the number, so "abc12" reserves 12.
		// Non-digits there make int.Parse throw a FormatException.
		int id = int.Parse(A_0.Substring(3, A_0.Length - 3));
		this.ReservedIds.Add(id);
		ExtensionItem item = new ExtensionItem(A_0, A_1, A_2, null);
		this.Entries.Add(item);
	}
	/// <summary>
	/// The id is "14" followed by the next number, so a counter at 2 yields "143".
	/// </summary>
	internal string RegisterEntry(string A_0, string A_1)
	{
		string id = "14" + this.NextId();
		ExtensionItem item = new ExtensionItem(id, A_0, A_1, null);
		this.Entries.Add(item);
		return id;
	}
	/// <summary>
	/// Same as RegisterEntry but uses the "2" prefix and returns the created item instead of its
	/// id.
	/// </summary>
	internal ExtensionItem CreateEntry(string A_0, string A_1)
	{
		string id = "2" + this.NextId();
		ExtensionItem item = new ExtensionItem(id, A_0, A_1, null);
		this.Entries.Add(item);
		return item;
	}
	/// <summary>
	/// This overload uses the prefix from RecordTableEnumerator.b and stores A_2 as the item's
	/// fourth value.
	/// </summary>
	private string RegisterEntry(string A_0, string A_1, string A_2)
	{
		string id = RecordTableEnumerator.b("", 19) + this.NextId();
		ExtensionItem item = new ExtensionItem(id, A_0, A_1, A_2);
		this.Entries.Add(item);
		return id;
	}
	/// <summary>
	/// Pre-increments until it finds an unreserved number. With reserved {1, 2} and the counter at
	/// 0, it returns 3 and leaves the counter at 3.
	/// </summary>
	private int NextId()
	{
		int id = ++this.IdCounter;
		while (this.ReservedIds.Contains(id))
		{
			id = ++this.IdCounter;
		}
		return id;
	}
}
