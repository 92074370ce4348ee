/// <summary>
/// Keeps the settings of a sheet-bound object: a style index limited to 1 to 48, category, value
/// and depth axis targets, a list of entries, 3D view values and lazily created helpers.
/// Constructing with a kind, or calling SetKind, runs InitializeKind, which resets view defaults
/// and rebuilds Styles; SetKind then binds entries to the new style items. RefreshNames rebuilds
/// entry name lists from a range formula or from each entry's values. RebuildEntries walks every
/// formatted part through the Collect overloads, deduplicating contents into one shared list and
/// storing each slot back. CopyFrom builds a sheet-index map once per ChangeInfo before copying.
/// </summary>
internal class Workbook4 {
	/// <summary>
	/// Its oyc member is cleared by SetStyle when a new style is stored, and CopyFrom copies it
	/// from the source.
	/// </summary>
	internal SheetState State;
	internal System.Collections.ArrayList Records;
	/// <summary>
	/// -1 means no style has been set; both setters accept only 1 to 48, so once a style is stored
	/// it can never return to -1 through them.
	/// </summary>
	private int style = -1;
	private System.Collections.Hashtable properties;
	private ClipNode clipNode;
	private System.Collections.ArrayList extras;
	private bool isCustom;
	private Spire.License.InternalLicense license;
	private string rangeFormula;
	/// <summary>
	/// Bit flags. The bit with value 2 is the visible-only switch and is on by default; the bit
	/// with value 4 marks the object as disabled.
	/// </summary>
	private byte flags = 2;
	private Owner owner;
	/// <summary>
	/// Kind selector. It stays at 14 when the constructors without a kind are used, because they
	/// neither assign it nor run InitializeKind.
	/// </summary>
	private RecordKind2 kind = (RecordKind2) 14;
	/// <summary>
	/// Set by every constructor to the negation of the context's stw().aeqd() result.
	/// </summary>
	private bool isLegacy;
	private WorkbookContext2 context;
	private SheetModel sheet;
	private ChildCollection children;
	private FormatSettings formatSettings;
	private bool shown = true;
	private bool autoLayout = true;
	private bool showFlag;
	/// <summary>
	/// Kept on this object, unlike gap width, which lives in the first style item; SetGapDepth
	/// limits it to 0 to 500.
	/// </summary>
	private int gapDepth = 150;
	private bool refreshPending;
	private ShapeList shapes;
	private ProtectionSettings2 protection;
	private ProtectionSettings2 backProtection;
	/// <summary>
	/// Default 20 and 15; InitializeKind lowers these for some kinds, and SetRotation and
	/// SetElevation enforce kind-dependent ranges.
	/// </summary>
	private int rotation = 20;
	private int elevation = 15;
	private bool rightAngleAxes = true;
	private bool autoScaling = true;
	/// <summary>
	/// Setters enforce 5 to 500 for height, 0 to 100 for perspective and 20 to 2000 for depth.
	/// </summary>
	private short heightPercent = 100;
	private short perspective = 30;
	private int depthPercent = 100;
	private bool flatWalls;
	/// <summary>
	/// LinkedEntry objects already placed in the collection target. CollectLinked matches new links
	/// against them, and CollectUnlinked uses them to avoid slots a link owns. The list is created
	/// on demand and is not cleared between rebuilds.
	/// </summary>
	private System.Collections.ArrayList linkedEntries;
	/// <summary>
	/// Non-null only while RebuildEntries runs; CollectUnlinked enumerates it, so that method
	/// depends on being reached from a rebuild.
	/// </summary>
	private System.Collections.ArrayList pendingContents;
	private EntryHash entryHash;
	/// <summary>
	/// Both default to 1 and are copied by CopyFrom.
	/// </summary>
	private double scaleX = 1d;
	private double scaleY = 1d;
	internal CellStyles Styles;
	internal int Counter;
	private ReadFlag readFlag;
	private PrintOptions printOptions;
	private EntryList entries;
	private ActorState actorState;
	private PrintSettings printSettings;
	private RecordList2 recordList;
	private ActorTarget primaryCategory;
	private ActorTarget primaryValue;
	private ActorTarget secondaryValue;
	private ActorTarget secondaryCategory;
	private ActorTarget depthTarget;
	private CellWriter cellWriter;
	private StyleInfo styleInfo;

	internal int GetStyleIndex() {
		return style;
	}
	/// <summary>
	/// Values outside 1 to 48 are ignored without an error, so style keeps its previous value.
	/// Unlike SetStyle, this setter leaves State untouched.
	/// </summary>
	internal void SetStyleIndex(int value) {
		if (value < 1 || value > 48) {
			return;
		}
		style = value;
	}
	internal int GetStyleValue() {
		return style;
	}
	public int GetStyle() {
		return style;
	}
	/// <summary>
	/// Uses the same 1 to 48 filter as SetStyleIndex, but a stored value also clears State.oyc when
	/// State exists.
	/// </summary>
	public void SetStyle(int value) {
		if (value < 1 || value > 48) {
			return;
		}
		style = value;
		if (State != null) {
			State.oyc = null;
		}
	}
	/// <summary>
	/// Created on first access, so callers always get a table; GetExtras below follows the same
	/// pattern.
	/// </summary>
	internal System.Collections.Hashtable GetProperties() {
		if (properties == null) {
			properties = new System.Collections.Hashtable();
		}
		return properties;
	}
	public ClipNode GetClipNode() {
		return clipNode;
	}
	internal System.Collections.ArrayList GetExtras() {
		if (extras == null) {
			extras = new System.Collections.ArrayList();
		}
		return extras;
	}
	/// <summary>
	/// Returns null when GetExtras has never been called.
	/// </summary>
	internal System.Collections.ArrayList GetExtrasRaw() {
		return extras;
	}
	public bool IsCustom() {
		return isCustom;
	}
	public void SetCustom(bool value) {
		isCustom = value;
	}
	public string GetRangeFormula() {
		return rangeFormula;
	}
	public void SetRangeFormula(string value) {
		rangeFormula = value;
	}
	/// <summary>
	/// True only for a non-null, non-empty formula; RefreshNames uses this to choose between the
	/// formula path and the per-entry path.
	/// </summary>
	internal bool HasRangeFormula() {
		return rangeFormula != null && rangeFormula != "";
	}
	internal void AssignRangeFormula(string value) {
		rangeFormula = value;
	}
	/// <summary>
	/// Output is '=' followed by sheetName, '!' and auab(firstRow, firstColumn), then ':' and
	/// auab(lastRow, lastColumn) only when isRange is true. sheetName is appended as given, so any
	/// quoting must be done beforehand.
	/// </summary>
	private string BuildReference(bool isRange, string sheetName, int firstRow, int firstColumn, int lastRow, int lastColumn) {
		System.Text.StringBuilder builder = new System.Text.StringBuilder();
		builder.Append('=');
		builder.Append(sheetName);
		builder.Append('!');
		builder.Append(DateConverter.auab(firstRow, firstColumn));
		if (isRange) {
			builder.Append(':');
			builder.Append(DateConverter.auab(lastRow, lastColumn));
		}
		return builder.ToString();
	}
	/// <summary>
	/// A non-empty range formula takes priority: names are then written through ApplyRangeFormula,
	/// and the entries' own value lists are not read. Otherwise the multi-level check runs once,
	/// before the loop, because its result applies to every entry's category text.
	/// </summary>
	internal void RefreshNames() {
		if (HasRangeFormula()) {
			ApplyRangeFormula();
			return;
		}
		bool multiLevel = HasMultiLevelNames();
		for (int index = 0; index < GetEntries().Count; index++) {
			CellEntry entry = GetEntries().ajrb(index);
			// atdz() goes through UpdateCategoryNames with the multi-level flag, and atdw() goes
			// through UpdateNames. An entry whose text or underlying array is null or empty keeps
			// its current list.
			if (entry.atdz() != null && entry.atdz().__n4b227777d4dd1fc61c6f884f() != null && entry.atdz().__n4b227777d4dd1fc61c6f884f().Length > 0) {
				UpdateCategoryNames(multiLevel, entry.atdz());
			}
			if (entry.atdw() != null && entry.atdw().__n4b227777d4dd1fc61c6f884f() != null && entry.atdw().__n4b227777d4dd1fc61c6f884f().Length > 0) {
				UpdateNames(entry.atdw());
			}
		}
	}
	/// <summary>
	/// Joins the displayable values into one string with the looked-up separator, then splits on
	/// commas to produce the list stored back into text. A value whose type is not 0, 1 or 4
	/// contributes the looked-up default string instead of its own hdt() text. An empty joined
	/// string stores null rather than an empty list.
	/// </summary>
	private void UpdateNames(TextValue2 text) {
		bool found = false;
		System.Text.StringBuilder builder = new System.Text.StringBuilder(50);
		System.Collections.ArrayList values = text.__n5feceb66ffc86f38d952786c(true, false, ref found);
		if (values != null && values.Count != 0) {
			bool first = true;
			for (int index = 0; index < values.Count; index++) {
				RecordEntry4 value = (RecordEntry4) values[index];
				// With visible-only on, values whose hdo is false are left out entirely and take
				// no position in the list.
				if (IsVisibleOnly() && !value.hdo) {
					continue;
				}
				string name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
				if (value.hdr == (CellValueType2) 4 || value.hdr == (CellValueType2) 1 || (int) value.hdr == 0) {
					name = value.hdt();
				}
				if (first) {
					builder.Append(name);
				} else {
					builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + name);
				}
				first = false;
			}
			// Removes every trailing comma, so "a,b,," becomes "a,b" before splitting.
			TrimTrailing(builder, ',');
		}
		string joined = builder.ToString();
		if (joined.Length == 0) {
			text.__n5feceb66ffc86f38d952786c(null);
			return;
		}
		System.Collections.ArrayList names = new System.Collections.ArrayList();
		// Splitting on ',' also breaks apart a single value that contains a comma, so the list can
		// hold more items than there were values.
		names.AddRange(joined.Split(new char[] {','}));
		text.__n5feceb66ffc86f38d952786c(names);
	}
	/// <summary>
	/// levels is passed by reference and set by the value call; it is 1 for a flat list and greater
	/// than 1 when values is a list of per-level lists.
	/// </summary>
	private void UpdateCategoryNames(bool multiLevel, TextValue2 text) {
		int levels = 1;
		System.Text.StringBuilder builder = new System.Text.StringBuilder(50);
		System.Collections.ArrayList values = text.__n5feceb66ffc86f38d952786c(multiLevel, false, ref levels);
		if (values != null && values.Count != 0) {
			if (levels == 1) {
				bool first = true;
				for (int index = 0; index < values.Count; index++) {
					RecordEntry4 value = (RecordEntry4) values[index];
					if (IsVisibleOnly() && !value.hdo) {
						continue;
					}
					string name = "";
					// A value whose hdp is true, or whose hds() is empty, still takes a position
					// in the list, but as an empty name.
					if (!value.hdp && value.hds() != "") {
						name = value.hds();
					}
					if (first) {
						builder.Append(name);
					} else {
						builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + name);
					}
					first = false;
				}
				TrimTrailing(builder, ',');
			} else {
				// The item count comes from level 0, and one line builder is made per item. Each
				// level's list is indexed into those builders, so no level may be longer than
				// level 0.
				int levelCount = values.Count;
				int itemCount = ((System.Collections.ArrayList) values[0]).Count;
				System.Collections.ArrayList lines = new System.Collections.ArrayList(itemCount);
				for (int index = 0; index < itemCount; index++) {
					lines.Add(new System.Text.StringBuilder());
				}
				for (int level = levelCount - 1; level >= 0; level--) {
					System.Collections.ArrayList row = (System.Collections.ArrayList) values[level];
					for (int index = 0; index < row.Count; index++) {
						RecordEntry4 value = (RecordEntry4) row[index];
						string name = "";
						if (!value.hdp && value.hds() != "") {
							name = value.hds();
						}
						System.Text.StringBuilder line = (System.Text.StringBuilder) lines[index];
						// Only the last level, which is processed first, is appended without a
						// leading separator.
						if (level == levelCount - 1) {
							line.Append(name);
						} else {
							line.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + name);
						}
					}
				}
				for (int index = 0; index < itemCount; index++) {
					System.Text.StringBuilder line = (System.Text.StringBuilder) lines[index];
					// Trailing newlines are trimmed per line before the lines are joined with the
					// same separator.
					TrimTrailing(line, '\n');
					if (index == 0) {
						builder.Append(line.ToString());
					} else {
						builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) + line.ToString());
					}
				}
			}
		}
		string joined = builder.ToString();
		if (joined.Length == 0) {
			text.__n5feceb66ffc86f38d952786c(null);
			return;
		}
		System.Collections.ArrayList names = new System.Collections.ArrayList();
		names.AddRange(joined.Split(new char[] {','}));
		text.__n5feceb66ffc86f38d952786c(names);
	}
	/// <summary>
	/// Removes all consecutive trailing occurrences of value; an empty builder is left unchanged.
	/// </summary>
	private void TrimTrailing(System.Text.StringBuilder builder, char value) {
		while (builder.Length > 0 && builder[builder.Length - 1] == value) {
			builder.Remove(builder.Length - 1, 1);
		}
	}
	/// <summary>
	/// Returns true as soon as any entry's atdw() text reports true from its check. It scans every
	/// entry, including those without text.
	/// </summary>
	private bool HasMultiLevelNames() {
		for (int index = 0; index < GetEntries().Count; index++) {
			TextValue2 text = GetEntries().ajrb(index).atdw();
			if (text != null && text.__nd4735e3a265e16eee03f5971()) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Strips an optional bracketed prefix up to the last ']', then splits at the last '!' into a
	/// sheet name and a reference. For example, [x]'My Sheet'!A1:B2 gives the sheet name My Sheet
	/// and the reference A1:B2. Without a '!', the owning sheet and its lhy() name are used.
	/// </summary>
	public void ApplyRangeFormula() {
		GridSnapshot target = null;
		if (rangeFormula == null || rangeFormula == "") {
			return;
		}
		string reference = rangeFormula;
		int separator = -1;
		// Indexing [0] is safe here because the check above has already returned for null or empty
		// text.
		if (reference[0] == '[') {
			separator = reference.LastIndexOf(']');
			// A '[' with no matching ']' leaves the formula unapplied.
			if (separator == -1) {
				return;
			}
			reference = reference.Substring(separator + 1);
		}
		separator = reference.LastIndexOf('!');
		SheetModel model = sheet;
		string sheetName = model.lhy();
		if (separator != -1) {
			sheetName = reference.Substring(0, separator);
			// A quoted name loses its first and last characters, whatever the last character is.
			if (sheetName[0] == '\'') {
				sheetName = sheetName.Substring(1, sheetName.Length - 2);
			}
			// A sheet name that the context cannot resolve ends the method with nothing written.
			model = context.sty(sheetName);
			if (model == null) {
				return;
			}
			reference = reference.Substring(separator + 1);
		}
		string quotedName = sheetName;
		// The name is wrapped in single quotes again when RangeHelper.babv returns true for it;
		// that form is what WriteValue receives.
		if (RangeHelper.babv(sheetName)) {
			quotedName = "'" + quotedName + "'";
		}
		// Takes the first snapshot whose Note() equals the reference, ignoring case. If none
		// matches, or lfy is null, nothing is written.
		if (model.lfy != null) {
			for (int index = 0; index < model.lfy.Count; index++) {
				if (string.Compare(model.lfy.tbt(index).Note(), reference, true) == 0) {
					target = model.lfy.tbt(index);
					break;
				}
			}
		}
		if (target != null) {
			target.WriteValue(this, quotedName);
		}
	}
	internal byte GetFlags() {
		return flags;
	}
	internal void SetFlags(byte value) {
		flags = value;
	}
	public Owner GetOwner() {
		return owner;
	}
	public void SetOwner(Owner value) {
		owner = value;
	}
	public bool IsVisibleOnly() {
		return (flags & 2) != 0;
	}
	public void SetVisibleOnly(bool value) {
		if (value) {
			flags |= 2;
		} else {
			// 0xfd clears only the bit with value 2 and keeps the disabled bit and any others.
			flags &= 0xfd;
		}
	}
	public string GetClipName() {
		return GetClipNode().fsu();
	}
	public void SetClipName(string value) {
		GetClipNode().fsv(value);
	}
	/// <summary>
	/// Enabled means the bit with value 4 is clear; InitializeKind sets that bit when the sheet
	/// state is 2.
	/// </summary>
	public bool IsEnabled() {
		return (GetFlags() & 4) == 0;
	}
	public void SetEnabled(bool value) {
		// Clears the bit first and sets it again only for false, so the result depends on value
		// alone and every other bit is preserved.
		SetFlags((byte) (GetFlags() & 0xfb));
		if (!value) {
			SetFlags((byte) (GetFlags() | 4));
		}
	}
	internal bool IsLegacy() {
		return isLegacy;
	}
	internal void SetLegacy(bool value) {
		isLegacy = value;
	}
	/// <summary>
	/// Unlike the other two constructors, this one calls printSettings.aagv(), marks
	/// primaryValue.tqq() with aqbc(true) and gives both secondary targets tpc(1). It then stores
	/// the kind and runs InitializeKind, which creates Styles with its default items.
	/// </summary>
	internal Workbook4(SheetModel model, RecordKind2 chartKind) {
		context = model.lho();
		sheet = model;
		isLegacy = !(model.lho().stw().aeqd());
		// The clip node is built from the model's ljw() collection here; the third constructor
		// passes the given childCollection instead.
		clipNode = new ClipNode(model.ljw(), this);
		entries = new EntryList(this);
		recordList = new RecordList2(this);
		printSettings = new PrintSettings(this);
		printSettings.aagv();
		primaryCategory = new ActorTarget((AlignmentMode) 0, true, this);
		primaryValue = new ActorTarget((AlignmentMode) 1, true, this);
		primaryValue.tqq().aqbc(true);
		secondaryValue = new ActorTarget((AlignmentMode) 1, false, this);
		secondaryCategory = new ActorTarget((AlignmentMode) 0, false, this);
		secondaryValue.tpc((AlignmentKind) 1);
		secondaryCategory.tpc((AlignmentKind) 1);
		kind = chartKind;
		InitializeKind();
	}
	/// <summary>
	/// No kind is passed, so kind stays 14, InitializeKind does not run and the view values keep
	/// their field defaults. Styles is created here, and no NamedStyleItem is added to it.
	/// </summary>
	internal Workbook4(SheetModel model) {
		context = model.lho();
		sheet = model;
		isLegacy = !(model.lho().stw().aeqd());
		clipNode = new ClipNode(model.ljw(), this);
		entries = new EntryList(this);
		recordList = new RecordList2(this);
		printSettings = new PrintSettings(this);
		primaryCategory = new ActorTarget((AlignmentMode) 0, true, this);
		primaryValue = new ActorTarget((AlignmentMode) 1, true, this);
		secondaryValue = new ActorTarget((AlignmentMode) 1, false, this);
		secondaryCategory = new ActorTarget((AlignmentMode) 0, false, this);
		Styles = new CellStyles(this);
	}
	/// <summary>
	/// Same as the model-only constructor, except that the clip node is built on the supplied
	/// collection.
	/// </summary>
	internal Workbook4(SheetModel model, ChildCollection childCollection) {
		context = model.lho();
		sheet = model;
		isLegacy = !(model.lho().stw().aeqd());
		clipNode = new ClipNode(childCollection, this);
		entries = new EntryList(this);
		recordList = new RecordList2(this);
		printSettings = new PrintSettings(this);
		primaryCategory = new ActorTarget((AlignmentMode) 0, true, this);
		primaryValue = new ActorTarget((AlignmentMode) 1, true, this);
		secondaryValue = new ActorTarget((AlignmentMode) 1, false, this);
		secondaryCategory = new ActorTarget((AlignmentMode) 0, false, this);
		Styles = new CellStyles(this);
	}
	/// <summary>
	/// Runs from the kind constructor and from SetKind. It only ever sets the disabled bit and
	/// never clears it. For kinds where allt holds and allw does not, it replaces any existing
	/// protection object with a new one.
	/// </summary>
	private void InitializeKind() {
		if (sheet.lhx() == (ContextState) 2) {
			flags |= 4;
		}
		if (VersionChecker.allu(kind)) {
			printSettings.rcc().aqbc(false);
			printSettings.rce().ojs((ColorIndex) 1);
		} else if (VersionChecker.allt(kind) && !VersionChecker.allw(kind)) {
			protection = new ProtectionSettings2(this);
		}
		// Only the listed kinds change view values, and the values that are not assigned keep
		// their current setting. For example, switching from kind 71 to kind 3 leaves elevation at
		// 90.
		switch (kind) {
		case (RecordKind2) 3:
		case (RecordKind2) 43:
		case (RecordKind2) 69:
		case (RecordKind2) 70:
			rightAngleAxes = false;
			break;
		case (RecordKind2) 45:
		case (RecordKind2) 48:
			rotation = 0;
			rightAngleAxes = false;
			break;
		case (RecordKind2) 71:
		case (RecordKind2) 72:
			rightAngleAxes = false;
			elevation = 90;
			rotation = 0;
			perspective = 0;
			break;
		}
		// Replaces the whole Styles collection, so any items added earlier are dropped. SetKind
		// and GetFirstAngle rely on the items created below.
		Styles = new CellStyles(this);
		NamedStyleItem item;
		// Kinds 65 and 66 get one item of kind 37. Kinds 67 and 68 get a kind 14 item at position
		// 0 and a kind 37 item at position 1, and they mark the secondary value target with
		// tpl(true). Every other kind gets one item of its own kind.
		switch (kind) {
		case (RecordKind2) 65:
			item = new NamedStyleItem(Styles, (RecordKind2) 37, false);
			item.ajti(true);
			Styles.mdz(item);
			break;
		case (RecordKind2) 66:
			item = new NamedStyleItem(Styles, (RecordKind2) 37, false);
			item.ajti(true);
			item.ajtq(true);
			Styles.mdz(item);
			break;
		case (RecordKind2) 67:
			GetSecondaryValue().tpl(true);
			item = new NamedStyleItem(Styles, (RecordKind2) 14, false);
			Styles.mdz(item);
			item = new NamedStyleItem(Styles, (RecordKind2) 37, true);
			item.ajti(true);
			Styles.mdz(item);
			break;
		case (RecordKind2) 68:
			GetSecondaryValue().tpl(true);
			item = new NamedStyleItem(Styles, (RecordKind2) 14, false);
			Styles.mdz(item);
			item = new NamedStyleItem(Styles, (RecordKind2) 37, true);
			item.ajti(true);
			item.ajtx(100);
			item.ajtq(true);
			Styles.mdz(item);
			break;
		default:
			item = new NamedStyleItem(Styles, kind, false);
			Styles.mdz(item);
			break;
		}
	}
	internal WorkbookContext2 GetContext() {
		return context;
	}
	internal SheetModel GetSheet() {
		return sheet;
	}
	internal VersionChecker GetVersionChecker() {
		return sheet.lix();
	}
	/// <summary>
	/// Created on first use with index -1; GetChildrenRaw returns null until then.
	/// </summary>
	public ChildCollection GetChildren() {
		if (children == null) {
			children = new ChildCollection(context, sheet, context.swg(), this, -1);
		}
		return children;
	}
	internal ChildCollection GetChildrenRaw() {
		return children;
	}
	internal void SetChildren(ChildCollection value) {
		children = value;
	}
	public FormatSettings GetFormatSettings() {
		return formatSettings;
	}
	public void SetFormatSettings(FormatSettings value) {
		formatSettings = value;
	}
	public RecordKind2 GetKind() {
		return kind;
	}
	/// <summary>
	/// Returns at once when the kind is unchanged. Otherwise it calls aaig on an existing cell
	/// writer that has aaie data, rebuilds Styles through InitializeKind, and then binds the
	/// entries to the new items. The entry-count checks come after kind and Styles have already
	/// been replaced.
	/// </summary>
	public void SetKind(RecordKind2 value) {
		if (kind == value) {
			return;
		}
		kind = value;
		if (cellWriter != null && cellWriter.aaie() != null) {
			cellWriter.aaig();
		}
		InitializeKind();
		switch (kind) {
		case (RecordKind2) 65:
			// Kind 65 needs exactly 3 entries. All of them use style item 0, and the third gets
			// value kind 4 with black colours.
			if (entries.Count != 3) {
				throw new SpreadsheetException2((ErrorCode2) 0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
			}
			for (int index = 0; index < 3; index++) {
				entries.ajrb(index).atdg().aqbc(false);
				entries.ajrb(index).atdb(Styles.mdy(0));
			}
			entries.ajrb(2).atdb((ValueKind) 4);
			entries.ajrb(2).atdb(System.Drawing.Color.Black);
			entries.ajrb(2).atdx(System.Drawing.Color.Black);
			return;
		case (RecordKind2) 66:
			// Kind 66 needs exactly 4 entries, all bound to style item 0 with atdg().aqbc(false).
			if (entries.Count != 4) {
				throw new SpreadsheetException2((ErrorCode2) 0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
			}
			for (int index = 0; index < 4; index++) {
				entries.ajrb(index).atdg().aqbc(false);
				entries.ajrb(index).atdb(Styles.mdy(0));
			}
			return;
		case (RecordKind2) 67:
			// Kind 67 needs exactly 4 entries. Entry 0 uses item 0 (kind 14), entries 1 to 3 use
			// item 1 (kind 37), and entry 3 gets value kind 4 with black colours.
			if (entries.Count != 4) {
				throw new SpreadsheetException2((ErrorCode2) 0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
			}
			entries.ajrb(0).atdb(Styles.mdy(0));
			for (int index = 1; index < 4; index++) {
				entries.ajrb(index).atdg().aqbc(false);
				entries.ajrb(index).atdb(Styles.mdy(1));
			}
			entries.ajrb(3).atdb((ValueKind) 4);
			entries.ajrb(3).atdb(System.Drawing.Color.Black);
			entries.ajrb(3).atdx(System.Drawing.Color.Black);
			return;
		case (RecordKind2) 68:
			// Kind 68 needs exactly 5 entries: entry 0 uses item 0 and entries 1 to 4 use item 1.
			if (entries.Count != 5) {
				throw new SpreadsheetException2((ErrorCode2) 0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
			}
			entries.ajrb(0).atdb(Styles.mdy(0));
			for (int index = 1; index < 5; index++) {
				entries.ajrb(index).atdg().aqbc(false);
				entries.ajrb(index).atdb(Styles.mdy(1));
			}
			return;
		default:
			// Every entry is moved to the single default style item; the results of the atel() and
			// atdd() calls are not kept.
			foreach (CellEntry entry in entries) {
				entry.atdb(Styles.mdy(0));
				entry.atel();
				entry.atdd();
			}
			break;
		}
	}
	internal CellStyles GetStyles() {
		return Styles;
	}
	/// <summary>
	/// Changes only the field: unlike SetKind, it runs neither InitializeKind nor the per-entry
	/// updates.
	/// </summary>
	internal void AssignKind(RecordKind2 value) {
		kind = value;
	}
	public void SetClipBounds(int left, int top, int right, int bottom) {
		clipNode.fsp(left, top, right, bottom);
	}
	public EntryList GetEntries() {
		return entries;
	}
	/// <summary>
	/// Created on first use with rcc().aqbc(false) and rce().ojs(1), the same settings
	/// InitializeKind applies to print settings for allu kinds.
	/// </summary>
	public ActorState GetActorState() {
		if (actorState == null) {
			actorState = new ActorState(this);
			actorState.rcc().aqbc(false);
			actorState.rce().ojs((ColorIndex) 1);
		}
		return actorState;
	}
	internal ActorState GetActorStateRaw() {
		return actorState;
	}
	/// <summary>
	/// A new source is built on every call, seeded with four values read from the current print
	/// settings.
	/// </summary>
	public FlagSource CreateFlagSource() {
		FlagSource source = new FlagSource(this);
		source.rcj(printSettings.aagw(), printSettings.aagx(), printSettings.aagz(), printSettings.__nef2d127de37b942baad06145());
		return source;
	}
	public PrintSettings GetPrintSettings() {
		return printSettings;
	}
	public RecordList2 GetRecordList() {
		return recordList;
	}
	public ActorTarget GetPrimaryCategory() {
		return primaryCategory;
	}
	public ActorTarget GetPrimaryValue() {
		return primaryValue;
	}
	public ActorTarget GetSecondaryValue() {
		return secondaryValue;
	}
	public ActorTarget GetSecondaryCategory() {
		return secondaryCategory;
	}
	/// <summary>
	/// Created on first use with alignment mode 2; GetDepthTargetRaw returns null until then.
	/// </summary>
	public ActorTarget GetDepthTarget() {
		if (depthTarget == null) {
			depthTarget = new ActorTarget((AlignmentMode) 2, true, this);
		}
		return depthTarget;
	}
	internal ActorTarget GetDepthTargetRaw() {
		return depthTarget;
	}
	/// <summary>
	/// Routes the target by its tot() mode. The primary side accepts modes 0, 1 and 2; the
	/// secondary side accepts only 0 and 1, and any other mode is ignored without an error.
	/// </summary>
	internal void SetTarget(bool isSecondary, ActorTarget target) {
		if (!isSecondary) {
			switch (target.tot()) {
			case (AlignmentMode) 0:
				primaryCategory = target;
				break;
			case (AlignmentMode) 1:
				primaryValue = target;
				break;
			case (AlignmentMode) 2:
				depthTarget = target;
				break;
			}
			return;
		}
		switch (target.tot()) {
		case (AlignmentMode) 0:
			secondaryCategory = target;
			break;
		case (AlignmentMode) 1:
			secondaryValue = target;
			break;
		}
	}
	public CellWriter GetCellWriter() {
		if (cellWriter == null) {
			cellWriter = new CellWriter(this);
		}
		return cellWriter;
	}
	internal CellWriter GetCellWriterRaw() {
		return cellWriter;
	}
	public StyleInfo GetStyleInfo() {
		if (styleInfo == null) {
			styleInfo = new StyleInfo(this);
		}
		return styleInfo;
	}
	internal StyleInfo GetStyleInfoRaw() {
		return styleInfo;
	}
	public bool IsShown() {
		return shown;
	}
	public void SetShown(bool value) {
		shown = value;
	}
	public bool GetShown() {
		return shown;
	}
	public void UpdateShown(bool value) {
		shown = value;
	}
	public bool IsAutoLayout() {
		return autoLayout;
	}
	public void SetAutoLayout(bool value) {
		autoLayout = value;
	}
	public bool IsShowFlag() {
		return showFlag;
	}
	public void SetShowFlag(bool value) {
		showFlag = value;
	}
	public bool GetShowFlag() {
		return showFlag;
	}
	public void UpdateShowFlag(bool value) {
		showFlag = value;
	}
	/// <summary>
	/// Stored in the first style item, so Styles must hold at least one item; InitializeKind
	/// guarantees that for kinds it handles.
	/// </summary>
	public int GetFirstAngle() {
		return Styles.mdy(0).ajty();
	}
	public void SetFirstAngle(int value) {
		// 0 to 360 inclusive; outside values throw before anything is stored.
		if (value < 0 || value > 360) {
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
		}
		Styles.mdy(0).ajsv(value);
	}
	public int GetGapWidth() {
		return Styles.mdy(0).ajtw();
	}
	public void SetGapWidth(int value) {
		// 0 to 500 inclusive, stored on the first style item.
		if (value < 0 || value > 500) {
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
		}
		Styles.mdy(0).ajtx(value);
	}
	public int GetGapDepth() {
		return gapDepth;
	}
	public void SetGapDepth(int value) {
		if (value < 0 || value > 500) {
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		}
		gapDepth = value;
	}
	/// <summary>
	/// Delegates with full set to true and keepLayout set to false.
	/// </summary>
	public void Reset() {
		Reset(true, false);
	}
	internal void SetRefreshPending(bool value) {
		refreshPending = value;
	}
	internal void Reset(bool full, bool keepLayout) {
	}
	internal void Update() {
	}
	/// <summary>
	/// When changes.abfy is null, this call builds the sheet-index map, and later copies sharing
	/// the same ChangeInfo reuse it. Every index the source context lists for the source sheet maps
	/// to the single index obtained for this sheet.
	/// </summary>
	internal void CopyFrom(Workbook4 source, ChangeInfo changes) {
		if (changes.abfy == null) {
			System.Collections.Hashtable map = new System.Collections.Hashtable();
			SheetModel sourceSheet = source.GetSheet();
			int[] sourceIndexes = sourceSheet.lho().suf().lyj(sourceSheet.lho().suj(), sourceSheet.ljz());
			int targetIndex = GetContext().suf().lyi(GetContext().suj(), GetSheet().ljz());
			for (int index = 0; index < sourceIndexes.Length; index++) {
				// Hashtable.Add throws if sourceIndexes repeats a value; the cross-workbook loop
				// below uses the indexer, which overwrites.
				map.Add(sourceIndexes[index], targetIndex);
			}
			// Ensures that this context has an entry for the 65535, 65535 pair, adding one through
			// lyi when lyj reports -1.
			int defaultIndex = GetContext().suf().lyj(GetContext().suj(), 65535, 65535);
			if (defaultIndex == -1) {
				GetContext().suf().lyi((ushort) GetContext().suj(), (ushort) 65535, (ushort) 65535);
			}
			changes.abfy = map;
			changes.abfz = new System.Collections.Hashtable();
			// Only when copying between different contexts and abgf() is true: other source sheets
			// that have a sheet of the same name here get their indexes remapped to that sheet.
			// Sheets with no match keep no mapping.
			if (!object.ReferenceEquals(context, sourceSheet.lho()) && changes.abgf()) {
				for (int sheetIndex = 0; sheetIndex < sourceSheet.lho().Count; sheetIndex++) {
					SheetModel other = sourceSheet.lho().stx(sheetIndex);
					if (object.ReferenceEquals(other, sourceSheet)) {
						continue;
					}
					SheetModel match = context.sty(other.lhy());
					if (match == null) {
						continue;
					}
					sourceIndexes = sourceSheet.lho().suf().lyj(sourceSheet.lho().suj(), other.ljz());
					targetIndex = GetContext().suf().lyi(GetContext().suj(), match.ljz());
					for (int index = 0; index < sourceIndexes.Length; index++) {
						map[sourceIndexes[index]] = targetIndex;
					}
				}
			}
		}
		autoLayout = source.autoLayout;
		Counter = source.Counter;
		// Axis targets copy through tou with changes, so their sheet references go through the map
		// built above.
		primaryCategory.tou(source.primaryCategory, changes);
		primaryValue.tou(source.primaryValue, changes);
		secondaryCategory.tou(source.secondaryCategory, changes);
		secondaryValue.tou(source.secondaryValue, changes);
		style = source.style;
		// Only oyc is carried over, and only when the source has one; otherwise this object's
		// State is left as it was.
		if (source.State != null && source.State.oyc != null) {
			State = new SheetState();
			State.oyc = source.State.oyc;
		}
		// Styles is cleared and refilled with item copies made through ajsv; a source with null
		// Styles leaves this object's items intact.
		if (source.Styles != null) {
			Styles.Clear();
			foreach (NamedStyleItem item in source.Styles) {
				NamedStyleItem copy = new NamedStyleItem(Styles);
				copy.ajsv(item);
				Styles.mdz(copy);
			}
		}
		if (source.depthTarget != null) {
			GetDepthTarget().tou(source.depthTarget, changes);
		} else {
			depthTarget = null;
		}
		recordList.aofi(source.recordList);
		showFlag = source.showFlag;
		shown = source.shown;
		if (source.cellWriter != null) {
			if (cellWriter == null) {
				cellWriter = new CellWriter(this);
			}
			cellWriter.aaib(source.cellWriter);
		}
		// Assigned directly without InitializeKind, so the styles copied above are not rebuilt for
		// the kind.
		kind = source.kind;
		if (source.styleInfo != null) {
			styleInfo = new StyleInfo(this);
			styleInfo.xcv(source.styleInfo);
		} else {
			styleInfo = null;
		}
		if (source.actorState != null) {
			if (actorState == null) {
				actorState = new ActorState(this);
			}
			actorState.acyk(source.actorState, changes);
		} else {
			actorState = null;
		}
		printSettings.aagx(source.printSettings);
		entries.ajrb(source.entries, changes);
		// Rotation, depth, elevation and height values and the wall, axis and scaling switches are
		// taken from the source.
		rotation = source.rotation;
		depthPercent = source.depthPercent;
		flatWalls = source.flatWalls;
		rightAngleAxes = source.rightAngleAxes;
		autoScaling = source.autoScaling;
		elevation = source.elevation;
		heightPercent = source.heightPercent;
		if (source.protection != null) {
			protection = new ProtectionSettings2(this);
			protection.oke(source.protection);
		} else {
			protection = null;
		}
		if (source.shapes != null) {
			shapes = new ShapeList(this);
			shapes.ojs((ConditionalFormat) source.shapes);
		} else {
			shapes = null;
		}
		// Copies the whole byte, including the visible-only and disabled bits.
		flags = source.flags;
		// children is reset first so that GetChildren creates a fresh collection to receive the
		// copy; an empty or missing source collection leaves null.
		if (source.children != null && source.children.Count != 0) {
			children = null;
			GetChildren().ver(source.GetChildren(), changes);
		} else {
			children = null;
		}
		// Dropped first and then rebuilt through the lazy getter only when the source has one.
		entryHash = null;
		if (source.entryHash != null) {
			GetEntryHash().vmr(source.entryHash, changes);
		}
		rangeFormula = source.rangeFormula;
		isCustom = source.isCustom;
		scaleX = source.scaleX;
		scaleY = source.scaleY;
	}
	/// <summary>
	/// Creates the list only when allt(kind) holds, so for other kinds this can return null.
	/// GetOrCreateShapes creates it regardless of kind.
	/// </summary>
	public ShapeList GetShapes() {
		if (VersionChecker.allt(kind) && shapes == null) {
			shapes = new ShapeList(this);
		}
		return shapes;
	}
	internal ShapeList GetOrCreateShapes() {
		if (shapes == null) {
			shapes = new ShapeList(this);
		}
		return shapes;
	}
	internal ShapeList GetShapesRaw() {
		return shapes;
	}
	/// <summary>
	/// Same allt(kind) gate as GetShapes; GetProtectionInternal below repeats this logic.
	/// </summary>
	public ProtectionSettings2 GetProtection() {
		if (VersionChecker.allt(kind) && protection == null) {
			protection = new ProtectionSettings2(this);
		}
		return protection;
	}
	internal ProtectionSettings2 GetProtectionInternal() {
		if (VersionChecker.allt(kind) && protection == null) {
			protection = new ProtectionSettings2(this);
		}
		return protection;
	}
	internal ProtectionSettings2 GetBackProtection() {
		if (VersionChecker.allt(kind) && backProtection == null) {
			backProtection = new ProtectionSettings2(this);
		}
		return backProtection;
	}
	internal ProtectionSettings2 GetProtectionRaw() {
		return protection;
	}
	internal ProtectionSettings2 GetProtectionValue() {
		return protection;
	}
	/// <summary>
	/// Creates protection regardless of kind, unlike the gated getters.
	/// </summary>
	internal ProtectionSettings2 EnsureProtection() {
		if (protection == null) {
			protection = new ProtectionSettings2(this);
		}
		return protection;
	}
	internal ProtectionSettings2 GetBackProtectionRaw() {
		return backProtection;
	}
	internal ProtectionSettings2 EnsureBackProtection() {
		if (backProtection == null) {
			backProtection = new ProtectionSettings2(this);
		}
		return backProtection;
	}
	internal ProtectionSettings2 EnsureProtectionValue() {
		if (protection == null) {
			protection = new ProtectionSettings2(this);
		}
		return protection;
	}
	/// <summary>
	/// A getter with a side effect: for kinds where allt fails it also resets the stored value to
	/// false.
	/// </summary>
	public bool IsFlatWalls() {
		if (!VersionChecker.allt(kind)) {
			flatWalls = false;
		}
		return flatWalls;
	}
	/// <summary>
	/// Ignored for kinds where allt fails, so the value cannot be turned on there.
	/// </summary>
	public void SetFlatWalls(bool value) {
		if (VersionChecker.allt(kind)) {
			flatWalls = value;
		}
	}
	public int GetRotation() {
		return rotation;
	}
	/// <summary>
	/// Kinds 9, 10 and 11 allow 0 to 44 and all others allow 0 to 360. For example, 45 throws for
	/// kind 9 but is stored for kind 3.
	/// </summary>
	public void SetRotation(int value) {
		if (kind == (RecordKind2) 11 || kind == (RecordKind2) 9 || kind == (RecordKind2) 10) {
			if (value < 0 || value > 44) {
				throw new System.ArgumentException();
			}
			rotation = value;
			return;
		}
		if (value < 0 || value > 360) {
			throw new System.ArgumentException();
		}
		rotation = value;
	}
	public int GetRotationAngle() {
		return rotation;
	}
	public void SetRotationAngle(int value) {
		SetRotation(value);
	}
	public int GetElevation() {
		return elevation;
	}
	/// <summary>
	/// Kinds 9, 10 and 11 allow 0 to 44 and all others allow -90 to 90, so negative elevations are
	/// possible only outside those three kinds.
	/// </summary>
	public void SetElevation(int value) {
		if (kind == (RecordKind2) 11 || kind == (RecordKind2) 9 || kind == (RecordKind2) 10) {
			if (value < 0 || value > 44) {
				throw new System.ArgumentException();
			}
			elevation = value;
			return;
		}
		if (value < -90 || value > 90) {
			throw new System.ArgumentException();
		}
		elevation = value;
	}
	public bool IsRightAngleAxes() {
		return rightAngleAxes;
	}
	public void SetRightAngleAxes(bool value) {
		rightAngleAxes = value;
	}
	public bool IsAutoScaling() {
		return autoScaling;
	}
	public void SetAutoScaling(bool value) {
		autoScaling = value;
	}
	public short GetHeightPercent() {
		return heightPercent;
	}
	/// <summary>
	/// Throws SpreadsheetException2 rather than ArgumentException, like SetPerspective below.
	/// </summary>
	public void SetHeightPercent(short value) {
		if (value < 5 || value > 500) {
			throw new SpreadsheetException2((ErrorCode2) 0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
		}
		heightPercent = value;
	}
	public short GetPerspective() {
		return perspective;
	}
	public void SetPerspective(short value) {
		if (value < 0 || value > 100) {
			throw new SpreadsheetException2((ErrorCode2) 0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
		}
		perspective = value;
	}
	/// <summary>
	/// Returns the same allt(kind) test that gates shapes, protection and flat walls.
	/// </summary>
	public bool IsThreeDimensional() {
		return VersionChecker.allt(kind);
	}
	public int GetDepthPercent() {
		return depthPercent;
	}
	public void SetDepthPercent(int value) {
		if (value < 20 || value > 2000) {
			throw new System.ArgumentException();
		}
		depthPercent = value;
	}
	internal void SetLicense(Spire.License.InternalLicense value) {
		license = value;
	}
	/// <summary>
	/// Only this overload passes the stored license to the exporter, before rendering. The exporter
	/// is disposed after aath returns the bitmap.
	/// </summary>
	public System.Drawing.Bitmap ToImage() {
		using (SheetExporter exporter = new SheetExporter(null)) {
			exporter.aatg(license);
			return exporter.aath(this);
		}
	}
	public void SaveToImage(string fileName) {
		using (SheetExporter exporter = new SheetExporter(null)) {
			exporter.aatg(fileName, this);
		}
	}
	public void SaveToImage(string fileName, System.Drawing.Imaging.ImageFormat format) {
		using (SheetExporter exporter = new SheetExporter(null)) {
			exporter.aatg(fileName, format, this);
		}
	}
	public void SaveToImage(string fileName, long quality) {
		using (SheetExporter exporter = new SheetExporter(null)) {
			exporter.aatg(fileName, quality, this);
		}
	}
	public void SaveToImage(System.IO.Stream stream, long quality) {
		using (SheetExporter exporter = new SheetExporter(null)) {
			exporter.aatg(stream, quality, this);
		}
	}
	/// <summary>
	/// When HasTransparentFill finds a part with nonzero ojy, the setting's SaveFormat is switched
	/// to entry type 13 before export.
	/// </summary>
	public void SaveToImage(System.IO.Stream stream, System.Drawing.Imaging.ImageFormat format) {
		MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting = new MellaRio.Core.Converter.Exporting.EMF.ConverterSetting();
		if (HasTransparentFill()) {
			setting.SaveFormat = (EntryType) 13;
		}
		using (SheetExporter exporter = new SheetExporter(setting)) {
			exporter.aatg(stream, format, this);
		}
	}
	public System.Drawing.Bitmap ToImage(MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting) {
		using (SheetExporter exporter = new SheetExporter(setting)) {
			return exporter.aath(this);
		}
	}
	public void SaveToImage(string fileName, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting) {
		using (SheetExporter exporter = new SheetExporter(setting)) {
			exporter.aatg(fileName, this);
		}
	}
	/// <summary>
	/// Takes the image format from the setting and passes an extra true flag that the other stream
	/// overloads do not use.
	/// </summary>
	public void SaveToImage(System.IO.Stream stream, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting) {
		System.Drawing.Imaging.ImageFormat format = setting.ImageFormat;
		using (SheetExporter exporter = new SheetExporter(setting)) {
			exporter.aatg(stream, format, this, true);
		}
	}
	internal GraphicsSurface CreateSurface() {
		using (SheetExporter exporter = new SheetExporter(null)) {
			return exporter.aatj(this);
		}
	}
	internal System.Collections.ArrayList GetLinkedEntries() {
		if (linkedEntries == null) {
			linkedEntries = new System.Collections.ArrayList();
		}
		return linkedEntries;
	}
	/// <summary>
	/// Contents that report wwj() go through the linked path; all others go through deduplication
	/// against pendingContents and the target list.
	/// </summary>
	internal void Collect(CellContent content, System.Collections.ArrayList target) {
		if (content.wwj()) {
			CollectLinked(content, target);
			return;
		}
		CollectUnlinked(content, target);
	}
	/// <summary>
	/// Returns without change when stw().aeqd() is true, the same test whose negation sets
	/// isLegacy. pendingContents exists only for the duration of this call.
	/// </summary>
	internal void RebuildEntries(System.Collections.ArrayList target) {
		if (GetContext().stw().aeqd()) {
			return;
		}
		pendingContents = new System.Collections.ArrayList();
		if (linkedEntries == null) {
			linkedEntries = new System.Collections.ArrayList();
		}
		CollectEntries(target);
		pendingContents = null;
		if (children != null) {
			children.ves();
		}
	}
	/// <summary>
	/// A content without a LinkedEntry is skipped. If a stored link matches, the content takes that
	/// link's slot and the new link records the content's wxe(). Otherwise the content is appended
	/// and given the new count, so the first content added into an empty target gets 1.
	/// </summary>
	internal void CollectLinked(CellContent content, System.Collections.ArrayList target) {
		LinkedEntry entry = (LinkedEntry) content.wwi();
		if (entry == null) {
			return;
		}
		foreach (LinkedEntry existing in linkedEntries) {
			if (existing.adew(entry, content)) {
				content.wwm(existing.adet);
				entry.adet = content.wxe();
				return;
			}
		}
		target.Add(content);
		content.wwm(target.Count);
		LinkedEntry added = (LinkedEntry) content.wwi();
		linkedEntries.Add(added);
		added.adet = content.wxe();
	}
	/// <summary>
	/// Scans from start onward. Items that share the same link object as a linked content are
	/// skipped, and the first item that content.wwm(item) accepts gives its wxe() to content.
	/// Without a match, content is appended, added is set, and the returned index is the position
	/// of the new item.
	/// </summary>
	internal int FindOrAdd(CellContent content, System.Collections.ArrayList target, int start, ref bool added) {
		added = false;
		int index = start;
		for (; index < target.Count; index++) {
			CellContent item = (CellContent) target[index];
			if (content.wwj() && item.wwj() && content.wwi() == item.wwi()) {
				continue;
			}
			if (content.wwm(item)) {
				content.wwm(item.wxe());
				return index;
			}
		}
		target.Add(content);
		content.wwm(target.Count);
		added = true;
		return index;
	}
	/// <summary>
	/// An equal content already seen in this rebuild is reused first. Otherwise a matching slot is
	/// accepted only when no linked entry owns it; an owned slot makes the search resume after it.
	/// For example, with [A (owned by a link), B], a content equal to A skips index 0 and is
	/// appended unless it matches B.
	/// </summary>
	internal void CollectUnlinked(CellContent content, System.Collections.ArrayList target) {
		foreach (CellContent existing in pendingContents) {
			if (existing.wwm(content)) {
				content.wwm(existing.wxe());
				return;
			}
		}
		int index = -1;
		bool added = false;
		bool used = false;
		while (true) {
			index = FindOrAdd(content, target, index + 1, ref added);
			if (added) {
				pendingContents.Add(content);
				return;
			}
			foreach (LinkedEntry entry in linkedEntries) {
				if (entry.adet == content.wxe()) {
					used = true;
					break;
				}
			}
			if (!used) {
				pendingContents.Add(content);
				return;
			}
			used = false;
		}
	}
	/// <summary>
	/// Returns null when no links have been recorded or when none has slot index.
	/// </summary>
	internal LinkedEntry FindLinkedEntry(int index) {
		if (linkedEntries == null) {
			return null;
		}
		foreach (LinkedEntry entry in linkedEntries) {
			if (entry.adet == index) {
				return entry;
			}
		}
		return null;
	}
	/// <summary>
	/// Skipped when the context's aeqb() is 1 and the record list has no rcg(), or when it has no
	/// rcg() and both rch() and aofi() are set.
	/// </summary>
	internal void CollectRecordList(System.Collections.ArrayList target) {
		if (context.stw().aeqb() == (SheetVisibility2) 1 && recordList.rcg() == null) {
			return;
		}
		if (recordList.rcg() == null && recordList.rch() != -1 && recordList.aofi() != -1) {
			return;
		}
		// The content and a combined content wrapping it with a copied link whose ades is 0 are
		// both collected as links. Each is moved to the front of linkedEntries, so the combined
		// link ends up first.
		if (recordList.rbo()) {
			CellContent content = recordList.__n4a44dc15364204a80fe80e90();
			CollectLinked(content, target);
			GetLinkedEntries().Remove(content.wwi());
			GetLinkedEntries().Insert(0, content.wwi());
			LinkedEntry entry = new LinkedEntry(this, 0, false);
			entry.adew((LinkedEntry) content.wwi());
			entry.ades = 0;
			CellContent combined = new CellContent(GetContext(), entry, true);
			combined.wwg(content);
			combined.wwg(entry);
			CollectLinked(combined, target);
			GetLinkedEntries().Remove(combined.wwi());
			GetLinkedEntries().Insert(0, combined.wwi());
			recordList.__n4a44dc15364204a80fe80e90(recordList.__n4a44dc15364204a80fe80e90().wxe());
		} else {
			Collect(recordList.__n4a44dc15364204a80fe80e90(), target);
			recordList.__n4a44dc15364204a80fe80e90(recordList.__n4a44dc15364204a80fe80e90().wxe());
		}
		// Cleared after collection, so the second early-return test fails on the next rebuild
		// unless the value is set again.
		recordList.aofi(-1);
	}
	/// <summary>
	/// Slots are assigned by appending in this order: record list first, then style info when
	/// showFlag is set, actor state, cell writer and its cells when shown is set, the four axes,
	/// the value pair, the depth target and finally each entry's parts. Reordering changes the slot
	/// numbers stored back.
	/// </summary>
	internal void CollectEntries(System.Collections.ArrayList target) {
		CollectRecordList(target);
		if (showFlag && styleInfo != null && styleInfo.xcx() != null) {
			Collect(styleInfo.xcx(), target);
		}
		Collect(actorState, target);
		if (cellWriter != null) {
			Collect((FlagSource) cellWriter, target);
			if (shown && cellWriter.aaie() != null) {
				CellCollection cells = cellWriter.aaic();
				for (int index = 0; index < cells.Count; index++) {
					CellCursor2 cursor = cells.qys(index);
					if (cursor != null && cursor.tld() != null) {
						Collect(cursor.tld(), target);
					}
				}
			}
		}
		Collect(primaryCategory, target);
		Collect(primaryValue, target);
		Collect(secondaryValue, target);
		Collect(GetSecondaryCategory(), target);
		// Runs after the single-axis pass, so the value contents of both value axes are collected
		// by this method.
		CollectPair(primaryValue, GetSecondaryValue(), target);
		if (GetDepthTargetRaw() != null) {
			Collect(GetDepthTargetRaw(), target);
		}
		for (int index = 0; index < entries.Count; index++) {
			CellEntry entry = entries.ajrb(index);
			Collect((FlagSource) entry.atel(), target);
			if (entry.atdc() != null) {
				FieldWriter fields = entry.atcy();
				for (int fieldIndex = 0; fieldIndex < fields.kan(); fieldIndex++) {
					Collect((FlagSource) fields.kaj(fieldIndex).aakb(), target);
				}
			}
			if (entry.ated() != null && entry.atec().Count != 0) {
				for (int shapeIndex = 0; shapeIndex < entry.atec().Count; shapeIndex++) {
					PositionedShape shape = entry.atec().hcj(shapeIndex);
					Collect((FlagSource) shape.atbg(), target);
				}
			}
		}
	}
	/// <summary>
	/// A null state is skipped. The main content is collected and stored back when rcg() is set.
	/// When rcg() is null and rch() is -1, it is collected without storing back, but only if span
	/// data exists. Each span's aljo() content is then collected.
	/// </summary>
	internal void Collect(ActorState state, System.Collections.ArrayList target) {
		if (state == null) {
			return;
		}
		if (state.rcg() != null) {
			Collect(state.__n4a44dc15364204a80fe80e90(), target);
			state.__n4a44dc15364204a80fe80e90(state.__n4a44dc15364204a80fe80e90().wxe());
		}
		if (state.acyq() == null) {
			return;
		}
		if (state.rcg() == null && state.rch() == -1) {
			Collect(state.__n4a44dc15364204a80fe80e90(), target);
		}
		foreach (TextSpan span in state.acyq()) {
			if (span.aljo() != null) {
				Collect(span.aljo(), target);
			}
		}
	}
	/// <summary>
	/// Sources without rcg() are skipped; otherwise the content is collected and its resulting
	/// wxe() is written back to the source.
	/// </summary>
	internal void Collect(FlagSource source, System.Collections.ArrayList target) {
		if (source == null || source.rcg() == null) {
			return;
		}
		Collect(source.__n4a44dc15364204a80fe80e90(), target);
		source.__n4a44dc15364204a80fe80e90(source.__n4a44dc15364204a80fe80e90().wxe());
	}
	internal void Collect(ActorTarget axis, System.Collections.ArrayList target) {
		if (axis == null) {
			return;
		}
		// Collects the axis number-format content and the tpz() content when each is present, then
		// the axis's own actor state through the ActorState overload.
		if (axis.tqc() != null && axis.tpc().ajqk() != null) {
			Collect(axis.tpc().ajqj(), target);
			axis.tpc().ajqm(axis.tpc().ajqj().wxe());
		}
		if (axis.tpa() != null && axis.tpa().rcg() != null) {
			Collect(axis.tpz().__n4a44dc15364204a80fe80e90(), target);
			axis.tpz().__n4a44dc15364204a80fe80e90(axis.tpz().__n4a44dc15364204a80fe80e90().wxe());
		}
		Collect(axis.tqi(), target);
	}
	/// <summary>
	/// Handles only targets in mode 1 whose tqg() is nonzero and whose tqh() is true. When tpz()
	/// reports rbo(), the content's linked entry is also moved to the content's resulting slot.
	/// </summary>
	internal void CollectPair(ActorTarget first, ActorTarget second, System.Collections.ArrayList target) {
		CellContent content = null;
		bool collect = first.tot() == (AlignmentMode) 1 && (int) first.tqg() != 0 && first.tqh();
		if (collect) {
			content = first.tpz().__n4a44dc15364204a80fe80e90();
			Collect(content, target);
			if (first.tpz().rbo()) {
				((LinkedEntry) content.wwi()).adet = content.wxe();
			}
			first.tpz().__n4a44dc15364204a80fe80e90(content.wxe());
		}
		collect = second.tot() == (AlignmentMode) 1 && (int) second.tqg() != 0 && second.tqh();
		if (collect) {
			content = second.tpz().__n4a44dc15364204a80fe80e90();
			Collect(content, target);
			if (second.tpz().rbo()) {
				((LinkedEntry) content.wwi()).adet = content.wxe();
			}
			second.tpz().__n4a44dc15364204a80fe80e90(content.wxe());
		}
	}
	/// <summary>
	/// Every axis sink and every entry style that has an unresolved name (ajqo or addh) gets it
	/// replaced by the context's suk lookup. Sinks already marked by ajqu, and styles marked by
	/// addj or lacking addu, are left alone.
	/// </summary>
	internal void ResolveReferences() {
		RecordSink sink = primaryCategory.tqc();
		if (sink != null && sink.ajqo() != null && !sink.ajqu()) {
			sink.ajqs(context.suk(sink.ajqo()));
		}
		sink = primaryValue.tqc();
		if (sink != null && sink.ajqo() != null && !sink.ajqu()) {
			sink.ajqs(context.suk(sink.ajqo()));
		}
		sink = GetSecondaryValue().tqc();
		if (sink != null && sink.ajqo() != null && !sink.ajqu()) {
			sink.ajqs(context.suk(sink.ajqo()));
		}
		if (GetDepthTargetRaw() != null) {
			sink = GetDepthTargetRaw().tqc();
			if (sink != null && sink.ajqo() != null && !sink.ajqu()) {
				sink.ajqs(context.suk(sink.ajqo()));
			}
		}
		sink = GetSecondaryCategory().tqc();
		if (sink != null && sink.ajqo() != null && !sink.ajqu()) {
			sink.ajqs(context.suk(sink.ajqo()));
		}
		foreach (CellEntry entry in entries) {
			CellStyle2 cellStyle;
			if (entry.atdc() != null) {
				foreach (CellRecord3 record in entry.atdc().kag) {
					if (record.aakb() == null || !record.aakb().addu()) {
						continue;
					}
					cellStyle = record.aakb();
					if (!cellStyle.addj() && cellStyle.addh() != null) {
						cellStyle.adcx(context.suk(cellStyle.addh()));
					}
				}
			}
			cellStyle = entry.atel();
			if (cellStyle != null && cellStyle.addu() && !cellStyle.addj() && cellStyle.addh() != null) {
				cellStyle.adcx(context.suk(cellStyle.addh()));
			}
		}
	}
	public FlagKind GetFlagKind() {
		return GetClipNode().fuw();
	}
	public void SetFlagKind(FlagKind value) {
		GetClipNode().fss(value);
	}
	/// <summary>
	/// Created on first access and initialised through vob(); CopyFrom and WriteEntryHash read the
	/// field directly and treat null as absent.
	/// </summary>
	public EntryHash GetEntryHash() {
		if (entryHash == null) {
			entryHash = new EntryHash(sheet);
			entryHash.vob();
		}
		return entryHash;
	}
	internal double GetScaleX() {
		return scaleX;
	}
	internal void SetScaleX(double value) {
		scaleX = value;
	}
	internal double GetScaleY() {
		return scaleY;
	}
	internal void SetScaleY(double value) {
		scaleY = value;
	}
	/// <summary>
	/// Children run vfe when present. The acyf arrays of the actor state and of the two primary
	/// axes only pass through CompressionHelper.qtg, as do entry byte[] values and record style
	/// adbg arrays. Entry, fill and line texts are replaced through TextWrapper.qyo, so each of
	/// those texts must be a TextWrapper at this point or the cast throws.
	/// </summary>
	internal void EncodeData() {
		if (GetChildrenRaw() != null && GetChildrenRaw().Count > 0) {
			GetChildren().vfe();
		}
		ActorState state = GetActorStateRaw();
		if (state != null && state.acyf != null) {
			state.acyf = CompressionHelper.qtg(state.acyf, -1, 0, 0, false);
		}
		state = primaryCategory.tqi();
		if (state != null && state.acyf != null) {
			state.acyf = CompressionHelper.qtg(state.acyf, -1, 0, 0, false);
		}
		state = primaryValue.tqi();
		if (state != null && state.acyf != null) {
			state.acyf = CompressionHelper.qtg(state.acyf, -1, 0, 0, false);
		}
		for (int index = 0; index < entries.Count; index++) {
			CellEntry entry = entries.ajrb(index);
			object value = entry.atdq();
			if (value is byte[]) {
				entry.atdb((object) CompressionHelper.qtg((byte[]) value, -1, 0, 0, false));
			}
			if (entry.atdz() != null) {
				entry.atdb((TextValue2) ((TextWrapper) (object) entry.atdz()).qyo());
			}
			if (entry.atdw() != null) {
				entry.atdx((TextValue2) ((TextWrapper) (object) entry.atdw()).qyo());
			}
			if (entry.ateb() != null) {
				entry.atdv((TextValue2) ((TextWrapper) (object) entry.ateb()).qyo());
			}
			if (entry.atfa() != null) {
				CollectionTarget fill = entry.atfa();
				if (fill.aqcc() != null) {
					fill.aqbv((TextValue2) ((TextWrapper) (object) fill.aqcc()).qyo());
				}
				if (fill.aqca() != null) {
					fill.aqbs((TextValue2) ((TextWrapper) (object) fill.aqca()).qyo());
				}
			}
			if (entry.atfc() != null) {
				CollectionTarget line = entry.atfc();
				if (line.aqcc() != null) {
					line.aqbv((TextValue2) ((TextWrapper) (object) line.aqcc()).qyo());
				}
				if (line.aqca() != null) {
					line.aqbs((TextValue2) ((TextWrapper) (object) line.aqca()).qyo());
				}
			}
			if (entry.atdc() != null) {
				System.Collections.ArrayList records = entry.atdc().kag;
				for (int recordIndex = 0; recordIndex < records.Count; recordIndex++) {
					CellRecord3 record = (CellRecord3) records[recordIndex];
					if (record.aakb() != null) {
						CellStyle2 cellStyle = record.aakb();
						if (cellStyle.adbg != null) {
							cellStyle.adbg = CompressionHelper.qtg(cellStyle.adbg, -1, 0, 0, false);
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Touches the same members as EncodeData in the same order, using CompressionUtil.aljd for
	/// arrays and TextBuilder.aszy for texts; each of those texts must be a TextBuilder here.
	/// </summary>
	internal void DecodeData() {
		if (GetChildrenRaw() != null && GetChildrenRaw().Count > 0) {
			GetChildren().vfd();
		}
		ActorState state = GetActorStateRaw();
		if (state != null && state.acyf != null) {
			state.acyf = CompressionUtil.aljd(state.acyf, -1);
		}
		state = primaryCategory.tqi();
		if (state != null && state.acyf != null) {
			state.acyf = CompressionUtil.aljd(state.acyf, -1);
		}
		state = primaryValue.tqi();
		if (state != null && state.acyf != null) {
			state.acyf = CompressionUtil.aljd(state.acyf, -1);
		}
		for (int index = 0; index < entries.Count; index++) {
			CellEntry entry = entries.ajrb(index);
			object value = entry.atdq();
			if (value is byte[]) {
				entry.atdb((object) CompressionUtil.aljd((byte[]) value, -1));
			}
			if (entry.atdz() != null) {
				entry.atdb((TextValue2) ((TextBuilder) (object) entry.atdz()).aszy());
			}
			if (entry.atdw() != null) {
				entry.atdx((TextValue2) ((TextBuilder) (object) entry.atdw()).aszy());
			}
			if (entry.ateb() != null) {
				entry.atdv((TextValue2) ((TextBuilder) (object) entry.ateb()).aszy());
			}
			if (entry.atfa() != null) {
				CollectionTarget fill = entry.atfa();
				if (fill.aqcc() != null) {
					fill.aqbv((TextValue2) ((TextBuilder) (object) fill.aqcc()).aszy());
				}
				if (fill.aqca() != null) {
					fill.aqbs((TextValue2) ((TextBuilder) (object) fill.aqca()).aszy());
				}
			}
			if (entry.atfc() != null) {
				CollectionTarget line = entry.atfc();
				if (line.aqcc() != null) {
					line.aqbv((TextValue2) ((TextBuilder) (object) line.aqcc()).aszy());
				}
				if (line.aqca() != null) {
					line.aqbs((TextValue2) ((TextBuilder) (object) line.aqca()).aszy());
				}
			}
			if (entry.atdc() != null) {
				System.Collections.ArrayList records = entry.atdc().kag;
				for (int recordIndex = 0; recordIndex < records.Count; recordIndex++) {
					CellRecord3 record = (CellRecord3) records[recordIndex];
					if (record.aakb() != null) {
						CellStyle2 cellStyle = record.aakb();
						if (cellStyle.adbg != null) {
							cellStyle.adbg = CompressionUtil.aljd(cellStyle.adbg, -1);
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// With no entryHash, a fixed six-value sequence is written and nothing else. Otherwise the
	/// output comes in this order: an optional chart block when vou() is non-empty, two axis
	/// blocks, two 3-value flag blocks, four optional 8-length blocks, an optional legend and
	/// always a plot block.
	/// </summary>
	internal void WriteEntryHash(PacketWriter writer) {
		if (entryHash == null) {
			writer.aawh(20);
			writer.aawh(21);
			writer.aawh(131203);
			writer.aawg(0);
			writer.aawh(131204);
			writer.aawg(0);
			return;
		}
		if (entryHash.vou() != null && entryHash.vou().Count != 0) {
			ChartWriter chartWriter = new ChartWriter();
			chartWriter.xoq(entryHash.vou());
			chartWriter.xos(writer);
		}
		AxisWriter firstAxis = new AxisWriter(true);
		firstAxis.xox(entryHash.vmf);
		firstAxis.__n5feceb66ffc86f38d952786c(writer);
		AxisWriter secondAxis = new AxisWriter(false);
		secondAxis.xox(entryHash.vmg);
		secondAxis.__n5feceb66ffc86f38d952786c(writer);
		writer.aawg(131);
		writer.aawg(2);
		// Each block is an id, a length of 2 and a 1 or 0 taken from the entryHash flag.
		if (entryHash.vnd()) {
			writer.aawg(1);
		} else {
			writer.aawg(0);
		}
		writer.aawg(132);
		writer.aawg(2);
		if (entryHash.vne()) {
			writer.aawg(1);
		} else {
			writer.aawg(0);
		}
		// Ids 38 to 41 are written only when their tested value is zero or greater, so a negative
		// value omits the whole block.
		if (entryHash.vnp() >= 0d) {
			writer.aawg(38);
			writer.aawg(8);
			writer.aawh(entryHash.vnq());
		}
		if (entryHash.vnr() >= 0d) {
			writer.aawg(39);
			writer.aawg(8);
			writer.aawh(entryHash.vnt());
		}
		if (entryHash.vnu() >= 0d) {
			writer.aawg(40);
			writer.aawg(8);
			writer.aawh(entryHash.vnl());
		}
		if (entryHash.vnv() >= 0d) {
			writer.aawg(41);
			writer.aawg(8);
			writer.aawh(entryHash.vnw());
		}
		if (entryHash.vno() != null) {
			LegendWriter legendWriter = new LegendWriter();
			legendWriter.adyl(entryHash.vno());
			legendWriter.__n5feceb66ffc86f38d952786c(writer);
		}
		PlotWriter plotWriter = new PlotWriter();
		plotWriter.fyn(entryHash.voj());
		plotWriter.__n5feceb66ffc86f38d952786c(writer);
	}
	internal ReadFlag GetReadFlag() {
		return readFlag;
	}
	internal void SetReadFlag(ReadFlag value) {
		readFlag = value;
	}
	internal PrintOptions GetPrintOptions() {
		return printOptions;
	}
	internal void SetPrintOptions(PrintOptions value) {
		printOptions = value;
	}
	/// <summary>
	/// Returns true when any checked part reports a nonzero ojy(). The getters used here create the
	/// cell writer and actor state when missing, and shapes and protection for allt kinds, so a
	/// check leaves those objects behind for later collection.
	/// </summary>
	private bool HasTransparentFill() {
		if (GetPrintSettings() != null && GetPrintSettings().rce() != null && GetPrintSettings().rce().ojy() != 0d) {
			return true;
		}
		for (int index = 0; index < GetEntries().Count; index++) {
			CellEntry entry = GetEntries().ajrb(index);
			if (entry.atde() != null && entry.atde().ojy() != 0d) {
				return true;
			}
		}
		if (GetProtectionInternal() != null && GetProtectionInternal().ojy() != 0d) {
			return true;
		}
		if (GetShapes() != null && GetShapes().ojy() != 0d) {
			return true;
		}
		if (GetCellWriter() != null && GetCellWriter().rce() != null && GetCellWriter().rce().ojy() != 0d) {
			return true;
		}
		if (GetActorState() != null && GetActorState().rce() != null && GetActorState().rce().ojy() != 0d) {
			return true;
		}
		return false;
	}
}
