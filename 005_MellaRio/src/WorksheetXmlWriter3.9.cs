/*
 * Writes a workbook's top-level XML part through an XmlTextWriter. WriteWorksheet opens the
 * document and root element and picks the default namespace from ValueConverter2.StrictMode. It
 * then calls one helper per child section in a fixed order, closes the root and flushes. Each
 * helper reads the shared workbook (its options, its worksheet collection and, when present,
 * SourcePackage data kept from a loaded file) and the WorkbookWriterContext, whose SheetParts list
 * gives the sheet order and one-based Index values that are written as zero-based sheet numbers.
 * Sheet identifiers are either reused from imported sheets or allocated as the next unused
 * integer.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlWriter3
{
	/// <summary>
	/// Taken from the owner's Workbook in the constructor; every helper reads options, worksheets
	/// and SourcePackage through it.
	/// </summary>
	private Workbook2 workbook;

	/// <summary>
	/// Supplies SheetParts, ChartLinkMap and StyleMap, which tie workbook objects to the parts and
	/// relationship ids produced for this write.
	/// </summary>
	private WorkbookWriterContext context;

	internal WorksheetXmlWriter3(WorkbookWriterContext owner)
	{
		this.context = owner;
		this.workbook = owner.Workbook;
	}

	internal void WriteWorksheet(System.Xml.XmlTextWriter writer)
	{
		// Passing true writes the XML declaration with standalone set to yes.
		writer.WriteStartDocument(true);
		writer.WriteStartElement(RecordTableEnumerator.b("`cqq\u007ff~fv~ft{m", 0));
		if (!ValueConverter2.StrictMode)
		{
			// Only the namespace URI differs between the two branches; the attribute name is the
			// same.
			writer.WriteAttributeString(RecordTableEnumerator.b("`txz~qtx", 0), ValueConverter2.MainNamespace);
		}
		else
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("`txz~qtx", 0), ValueConverter2.StrictNamespace);
		}
		// Uses the prefix, local name, namespace, value overload with a null namespace URI, so the
		// prefix and value are written as given on the root element.
		writer.WriteAttributeString(RecordTableEnumerator.b("`dov\u007fgoivw", 0), RecordTableEnumerator.b("nst}8nvwc`kg{jw01", 0), null, RecordTableEnumerator.b("~a4b~qw5czwc`kwp`ig\u007fq4jxr\u007f~ix5fkmma6q}fw`\u0080..\u007fw57,4fr|gfbbsohjwgjw/\u007ff~fv~ft{m+ovpm}f", 0));
		// The order of these calls is the order of the child elements in the output, so moving a
		// call moves its section in the document.
		this.WriteFileVersion(writer);
		this.WriteFileSharing(writer);
		this.WriteWorkbookProperties(writer);
		this.WriteWorkbookProtection(writer);
		this.WriteBookViews(writer);
		this.WriteSheets(writer);
		this.WriteExternalReferences(writer);
		this.WriteDefinedNames(writer);
		this.WriteCalculationProperties(writer);
		this.WriteCustomContent(writer);
		this.WritePivotCaches(writer);
		this.WriteExtensions(writer);
		writer.WriteEndElement();
		writer.WriteEndDocument();
		// Flush pushes buffered output to the underlying stream; the writer is not closed here, so
		// the caller still owns it.
		writer.Flush();
	}

	private void WriteFileSharing(System.Xml.XmlTextWriter writer)
	{
		// The whole element is skipped unless file sharing is set in the options.
		if (this.workbook.Options().HasFileSharing())
		{
			writer.WriteStartElement(RecordTableEnumerator.b(";wbhft.bs|~ft", 17));
			if (this.workbook.Options().ReadOnlyRecommended())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("xklg", 17), RecordTableEnumerator.b("gkmkkmkk", 17));
			}
			// A null user name is replaced with a fixed string, so the user attribute is written
			// whenever the element is.
			string userName = this.workbook.Worksheets().UserName();
			if (userName == null)
			{
				userName = RecordTableEnumerator.b("~s|\u007f", 17);
			}
			writer.WriteAttributeString(RecordTableEnumerator.b("~sgk", 17), userName);
			// The reservation hash is formatted by NumberFormatter2.ToHexWord and is written every
			// time the element is written.
			writer.WriteAttributeString(RecordTableEnumerator.b("xklg", 17), NumberFormatter2.ToHexWord(this.workbook.Options().ReservationPasswordHash()));
			writer.WriteEndElement();
		}
	}

	private void WriteExtensions(System.Xml.XmlTextWriter writer)
	{
		// Nothing is written unless a loaded package carried this markup; a null at any of the
		// three levels ends the method.
		if (this.workbook.SourcePackage == null || this.workbook.SourcePackage.Data == null || this.workbook.SourcePackage.Data.Marker == null)
		{
			return;
		}
		System.Xml.XmlDocument xmlDocument = XmlHelper.LoadDocument(this.workbook.SourcePackage.Data.Marker);
		// Matches elements by both local name and namespace URI, so same-named elements in other
		// namespaces are left untouched.
		System.Xml.XmlNodeList elementsByTagName = xmlDocument.GetElementsByTagName(RecordTableEnumerator.b(";wbhft.bs|~ft", 0), RecordTableEnumerator.b("M5khmKAAAD7\"\"6ptwwwbquuu", 0));
		System.Collections.IEnumerator enumerator = elementsByTagName.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				System.Xml.XmlElement xmlElement = (System.Xml.XmlElement)enumerator.Current;
				// Elements with no attribute of this name in the relationship namespace have no id
				// to remap and are skipped.
				System.Xml.XmlAttribute xmlAttribute = XmlHelper.GetAttribute(xmlElement, RecordTableEnumerator.b("~sgk", 0), ValueConverter2.RelationshipNamespace);
				if (xmlAttribute == null)
				{
					continue;
				}
				// Linear search of the package's PartEntry keys: the first entry whose OldId
				// equals the attribute value supplies NewId. For example, an attribute holding an
				// entry's OldId ends up holding that entry's NewId, and a value matching no entry
				// stays as it was.
				System.Collections.IEnumerator enumerator2 = this.workbook.SourcePackage.Data.Keys.GetEnumerator();
				try
				{
					while (enumerator2.MoveNext())
					{
						PartEntry partEntry = (PartEntry)enumerator2.Current;
						if (partEntry.OldId == xmlAttribute.Value)
						{
							xmlAttribute.Value = partEntry.NewId;
							break;
						}
					}
				}
				finally
				{
					System.IDisposable disposable = enumerator2 as System.IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}
		}
		finally
		{
			// The enumerators are disposed in finally blocks only when they implement IDisposable,
			// so an exception during remapping still releases them.
			System.IDisposable disposable2 = enumerator as System.IDisposable;
			if (disposable2 != null)
			{
				disposable2.Dispose();
			}
		}
		// The remapped document element goes out as raw text, which the writer neither escapes nor
		// checks, so it must already be well-formed.
		writer.WriteRaw(XmlHelper.GetDocumentElement(xmlDocument).OuterXml);
	}

	private void WriteCustomContent(System.Xml.XmlTextWriter writer)
	{
		// Preserved Target text is copied verbatim as raw markup; when any link in the chain is
		// null nothing is written.
		if (this.workbook.SourcePackage != null && this.workbook.SourcePackage.Data != null && this.workbook.SourcePackage.Data.Target != null)
		{
			writer.WriteRaw(this.workbook.SourcePackage.Data.Target);
		}
	}

	private void WriteCalculationProperties(System.Xml.XmlTextWriter writer)
	{
		// This element is always written; each attribute below is added only when its option calls
		// for it.
		writer.WriteStartElement(RecordTableEnumerator.b("wtxCdmcn", 7));
		if (!this.workbook.Options().UsesDefaultCalculation())
		{
			// The calculation id is written only when the workbook does not use the default
			// calculation.
			writer.WriteAttributeString(RecordTableEnumerator.b("wuxq", 7), this.workbook.Options().CalculationId());
		}
		// A non-default calculation mode is written through FormatCalculationMode; only with the
		// default mode does the else branch add its fixed flag, and only when default calculation
		// is also in use.
		if (this.workbook.Options().CalculationMode() != default(ColorRole2))
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("iqyrwe", 7), ValueConverter2.FormatCalculationMode(this.workbook.Options().CalculationMode()));
		}
		else if (this.workbook.Options().UsesDefaultCalculation())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("}rayg!mi|", 7), RecordTableEnumerator.b("bk", 7));
		}
		if (this.workbook.Options().ReferenceStyleR1C1())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("itx|p", 7), RecordTableEnumerator.b("bk", 7));
		}
		// Both fixed attributes are written only for Manual mode combined with calculate-on-save
		// turned off; manual mode with calculate-on-save writes neither.
		if (this.workbook.Options().CalculationMode() == ColorRole2.Manual && !this.workbook.Options().CalculateOnSave())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("g\u007f\u007fwkzkmlawgiw", 7), RecordTableEnumerator.b("bk", 7));
			writer.WriteAttributeString(RecordTableEnumerator.b("rdbbx`ixq", 7), RecordTableEnumerator.b("bk", 7));
		}
		// With iteration enabled the flag, the iteration count and the change limit are written
		// together.
		if (this.workbook.Options().IterationEnabled())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("wqd~w", 7), RecordTableEnumerator.b("bk", 7));
			int maxIterations = this.workbook.Options().MaxIterations();
			writer.WriteAttributeString(RecordTableEnumerator.b("v|d{fwg", 7), maxIterations.ToString());
			double maxChange = this.workbook.Options().MaxChange();
			// The invariant culture keeps a decimal point in the value whatever the thread's
			// culture is; a comma-decimal culture would otherwise change the text.
			writer.WriteAttributeString(RecordTableEnumerator.b("v|d{fwg", 7), maxChange.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
		if (this.workbook.Options().PrecisionAsDisplayed())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("ryhd", 7), RecordTableEnumerator.b("bk", 7));
		}
		writer.WriteEndElement();
	}

	private void WriteSheets(System.Xml.XmlTextWriter writer)
	{
		// One child element per SheetParts entry, in list order; sheetId is the allocation counter
		// that GetSheetId advances through ref.
		writer.WriteStartElement(RecordTableEnumerator.b("nt{Zxrˌsˌqmpn", 19));
		int sheetId = 0;
		for (int i = 0; i < this.context.SheetParts.Count; i++)
		{
			SheetPartWriter sheetPart = (SheetPartWriter)this.context.SheetParts[i];
			writer.WriteStartElement(RecordTableEnumerator.b("v|d{k|mz", 19));
			writer.WriteAttributeString(RecordTableEnumerator.b("w", 19), sheetPart.Workbook.Name());
			string value = this.GetSheetId(ref sheetId, sheetPart.Workbook);
			writer.WriteAttributeString(RecordTableEnumerator.b("}f", 19), value);
			// The state attribute appears only for sheets that are not visible; very hidden sheets
			// get a different value from plainly hidden ones.
			if (!sheetPart.Workbook.IsVisible())
			{
				string state = RecordTableEnumerator.b("bk", 19);
				if (sheetPart.Workbook.IsVeryHidden())
				{
					state = RecordTableEnumerator.b("", 19);
				}
				writer.WriteAttributeString(RecordTableEnumerator.b("rdbbx`ixq", 19), state);
			}
			// The part's Label is written with a null namespace argument as the sheet's
			// relationship reference.
			writer.WriteAttributeString(RecordTableEnumerator.b("rjog", 19), null, sheetPart.Label);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// An imported sheet that has links or a stored SheetId keeps its stored id. Any other sheet
	/// gets the next free number, and the counter moves to it. For example, with the counter at 0
	/// and imported ids "1" and "2" taken, candidates 1 and 2 are rejected and "3" is returned; the
	/// next new sheet starts looking at 4.
	/// </summary>
	private string GetSheetId(ref int sheetId, SheetContext3 sheet)
	{
		if (sheet.Imported != null && (sheet.Imported.Links.Items.Count > 0 || sheet.Imported.SheetId != null))
		{
			return sheet.Imported.SheetId;
		}
		sheetId = this.NextFreeSheetId(sheetId);
		return ValueConverter2.FormatInt(sheetId);
	}

	private int NextFreeSheetId(int sheetId)
	{
		// Always starts one above the last allocated id, so ids handed out in one pass strictly
		// increase.
		int candidate = sheetId + 1;
		while (IsSheetIdUsed(candidate))
		{
			candidate++;
		}
		return candidate;
	}

	/// <summary>
	/// Compares against the formatted form of the candidate, so a stored id matches only when its
	/// text is identical. Without a SourcePackage no id counts as used and new sheets simply get 1,
	/// 2, 3 and so on. Each call scans every worksheet.
	/// </summary>
	private bool IsSheetIdUsed(int sheetId)
	{
		if (this.workbook.SourcePackage != null)
		{
			System.Collections.IEnumerator enumerator = this.workbook.Worksheets().GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					SheetContext3 sheet = (SheetContext3)enumerator.Current;
					if (sheet.Imported != null && sheet.Imported.SheetId == ValueConverter2.FormatInt(sheetId))
					{
						return true;
					}
				}
			}
			finally
			{
				System.IDisposable disposable = enumerator as System.IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}
		return false;
	}

	private void WriteBookViews(System.Xml.XmlTextWriter writer)
	{
		// The same local name is used for the outer collection element and the single inner view
		// element.
		string localName = RecordTableEnumerator.b("nt{pcr{", 12);
		writer.WriteStartElement(localName);
		writer.WriteStartElement(localName);
		// Hidden and minimized are written only when true, the scroll-bar and tab flags only when
		// false, so attributes holding their usual values are left out.
		if (this.workbook.Options().IsHidden())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("r{q", 12), RecordTableEnumerator.b("gk", 12));
		}
		if (this.workbook.Options().IsMinimized())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("rd}lcc{r", 12), RecordTableEnumerator.b("gk", 12));
		}
		if (!this.workbook.Options().ShowHorizontalScroll())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("ryddq}ayggqdddww", 12), RecordTableEnumerator.b("gk", 12));
		}
		if (!this.workbook.Options().ShowVerticalScroll())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("bs}|{{o", 12), RecordTableEnumerator.b("gk", 12));
		}
		if (!this.workbook.Options().ShowSheetTabs())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("b\u007fxzfr", 12), RecordTableEnumerator.b("gk", 12));
		}
		// Window position and size are always written, formatted by ValueConverter2.FormatInt.
		writer.WriteAttributeString(RecordTableEnumerator.b("a|lq.wvfoh$kxp", 12), ValueConverter2.FormatInt(this.workbook.Options().WindowLeft()));
		writer.WriteAttributeString(RecordTableEnumerator.b("fnofˁjwkh~lKg~S~invOxa", 12), ValueConverter2.FormatInt(this.workbook.Options().WindowTop()));
		writer.WriteAttributeString(RecordTableEnumerator.b("\u007fvjt\u007f`&nzxmjkg+\u007f\u007fvoff!p}", 12), ValueConverter2.FormatInt(this.workbook.Options().WindowWidth()));
		writer.WriteAttributeString(RecordTableEnumerator.b("c{zy\u007f_ȁoɐsӐjkg+\u007f\u007fvoff!p}", 12), ValueConverter2.FormatInt(this.workbook.Options().WindowHeight()));
		// A ratio of 600 is treated as the default and omitted.
		if (this.workbook.Options().TabRatio() != 600)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("`uayr", 12), ValueConverter2.FormatInt(this.workbook.Options().TabRatio()));
		}
		// The workbook's first visible sheet index is a sheet Position. It is mapped to the part
		// with that Position, whose one-based Index is written zero-based; for example, a part
		// with Index 3 writes 2. Index 0 writes nothing.
		if (this.workbook.Worksheets().FirstVisibleSheetIndex() != 0)
		{
			for (int j = 0; j < this.context.SheetParts.Count; j++)
			{
				SheetPartWriter sheetPart = (SheetPartWriter)this.context.SheetParts[j];
				if (sheetPart.Workbook.Position() == this.workbook.Worksheets().FirstVisibleSheetIndex())
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("dychQ{r{", 12), ValueConverter2.FormatInt(sheetPart.Index - 1));
					break;
				}
			}
		}
		// A negative active index means no active sheet and writes nothing; otherwise the matching
		// part's Index minus one is written.
		if (this.workbook.Worksheets().ActiveSheetIndex() >= 0)
		{
			for (int i = 0; i < this.context.SheetParts.Count; i++)
			{
				SheetPartWriter sheetPart = (SheetPartWriter)this.context.SheetParts[i];
				if (sheetPart.Workbook.Position() == this.workbook.Worksheets().ActiveSheetIndex())
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("qwjwkwsYAsG", 12), ValueConverter2.FormatInt(sheetPart.Index - 1));
				}
			}
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one cache entry holding a cache id and a relationship id; callers supply both from a
	/// CellEntry3.
	/// </summary>
	private void WritePivotCache(System.Xml.XmlTextWriter writer, string cacheId, string relationId)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("v}t|", 3));
		writer.WriteAttributeString(RecordTableEnumerator.b("v}t|", 3), cacheId);
		writer.WriteAttributeString(RecordTableEnumerator.b("ow`b{p", 3), relationId);
		writer.WriteEndElement();
	}

	private void WritePivotCaches(System.Xml.XmlTextWriter writer)
	{
		// Skips the whole element only when there are neither preserved pending entries nor a
		// chart link map.
		if ((this.workbook.SourcePackage == null || this.workbook.SourcePackage.Data.PendingNames.Count == 0) && this.context.ChartLinkMap == null)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("dt`~~uuk`~p", 4));
		if (this.workbook.SourcePackage != null)
		{
			System.Collections.ArrayList pendingNames = this.workbook.SourcePackage.Data.PendingNames;
			// Preserved entries from the loaded package come first, in list order.
			for (int i = 0; i < pendingNames.Count; i++)
			{
				CellEntry3 entry = (CellEntry3)pendingNames[i];
				this.WritePivotCache(writer, entry.CacheId, entry.RelationId);
			}
		}
		System.Collections.Hashtable hashtable = this.context.ChartLinkMap;
		if (hashtable != null)
		{
			// Map entries follow, in Hashtable key order, which has no set sequence. Keys marked
			// deleted are skipped, so a map holding only deleted keys still produces an empty
			// element.
			System.Collections.IEnumerator enumerator = hashtable.Keys.GetEnumerator();
			while (enumerator.MoveNext())
			{
				ArrayConstant key = (ArrayConstant)enumerator.Current;
				if (!key.IsDeleted)
				{
					CellEntry3 entry = (CellEntry3)hashtable[key];
					this.WritePivotCache(writer, entry.CacheId, entry.RelationId);
				}
			}
		}
		writer.WriteEndElement();
	}

	private void WriteFileVersion(System.Xml.XmlTextWriter writer)
	{
		HeaderFooter fileVersion = this.workbook.Options().FileVersion();
		// Without stored version data, the string from RecordTableEnumerator.b is written as raw
		// markup in place of the element, and the method returns.
		if (fileVersion == null)
		{
			string rawContent = RecordTableEnumerator.b("nt{J}", 5);
			writer.WriteRaw(rawContent);
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("nt{J}", 5));
		// Each version property becomes an attribute only when it is non-null; an all-null object
		// writes an element with no attributes.
		if (fileVersion.ApplicationName != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("e|hr", 5), fileVersion.ApplicationName);
		}
		if (fileVersion.LastEdited != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("fiba", 5), fileVersion.LastEdited);
		}
		if (fileVersion.LowestEdited != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("owbr", 5), fileVersion.LowestEdited);
		}
		if (fileVersion.BuildVersion != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("|x", 5), fileVersion.BuildVersion);
		}
		if (fileVersion.CodeName != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("yhg", 5), fileVersion.CodeName);
		}
		writer.WriteEndElement();
	}

	private void WriteWorkbookProtection(System.Xml.XmlTextWriter writer)
	{
		// The element is written only when structure or windows are locked.
		if (this.workbook.Worksheets().LockStructure() || this.workbook.Worksheets().LockWindows())
		{
			writer.WriteStartElement(RecordTableEnumerator.b("z|j|fqa~", 14));
			// A zero hash counts as no password, so the attribute is omitted; any other value is
			// formatted by NumberFormatter2.ToHex.
			if (this.workbook.Worksheets().PasswordHash() != 0)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("w{h{p{wuyp\u007f", 14), NumberFormatter2.ToHex(this.workbook.Worksheets().PasswordHash()));
			}
			if (this.workbook.Worksheets().LockStructure())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("y{}|y", 14), RecordTableEnumerator.b("ci", 14));
			}
			if (this.workbook.Worksheets().LockWindows())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("{wsv\u007fz", 14), RecordTableEnumerator.b("ci", 14));
			}
			writer.WriteEndElement();
		}
	}

	private void WriteWorkbookProperties(System.Xml.XmlTextWriter writer)
	{
		string title = null;
		string codeName = this.workbook.Worksheets().CodeName();
		string prefix = null;
		string alias = null;
		string source = null;
		// Title, prefix, alias and source exist only for a workbook loaded from a package;
		// otherwise they stay null and their attributes are omitted.
		if (this.workbook.SourcePackage != null)
		{
			FormulaWriter data = this.workbook.SourcePackage.Data;
			title = data.Title;
			prefix = data.Prefix;
			alias = data.Alias;
			source = data.Source;
		}
		// This element is always written, even when none of its attributes apply.
		writer.WriteStartElement(RecordTableEnumerator.b("{lg~\u007f'bf", 10));
		if (this.workbook.Options().FilterPrivacy())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("\u007fwfA\u007fdm", 10), RecordTableEnumerator.b("ci", 10));
		}
		if (alias != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("yhg", 10), alias);
		}
		if (codeName != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("hqddqt", 10), codeName);
		}
		if (prefix != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("owbr", 10), prefix);
		}
		if (this.workbook.Worksheets().Date1904())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("y|yvmG", 10), RecordTableEnumerator.b("ci", 10));
		}
		if (this.workbook.Worksheets().HidePivotFieldList())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("zkbp{", 10), RecordTableEnumerator.b("ci", 10));
		}
		if (source != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("fiba", 10), source);
		}
		// A title is written only if one was loaded and the workbook does not suppress titles.
		if (title != null && !this.workbook.OmitsTitle())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("|k~K", 10), title);
		}
		writer.WriteEndElement();
	}

	private void WriteExternalReferences(System.Xml.XmlTextWriter writer)
	{
		ArgumentParser names = this.workbook.Worksheets().ExternalNames();
		// The names collection is read first, but the element is written only when the context
		// reports names that are not empty.
		if (this.context.HasNonEmptyNames())
		{
			writer.WriteStartElement(RecordTableEnumerator.b("piɆpхt٭l۸r۴kۺٸپl۸kա", 16));
			for (int i = 0; i < names.Count; i++)
			{
				NameReference reference = names.GetAt(i);
				string text = reference.SheetName();
				// Names whose sheet name is null or only whitespace are skipped; for example, a
				// sheet name of spaces trims to length zero.
				if (text != null && text.Trim().Length != 0)
				{
					// Only the two external kinds and the default kind produce a child; other
					// kinds are passed over silently.
					if (reference.Kind() == TokenKind2.ExternalSheet || reference.Kind() == default(TokenKind2) || reference.Kind() == TokenKind2.ExternalBook)
					{
						writer.WriteStartElement(RecordTableEnumerator.b("tp{zl.c|q\u007fvʌa˚̚ͶkͬͤCGIDOeCfd$t|}b}yx{v~cv{\u007f", 16));
						// The relationship id is looked up in the context's StyleMap, keyed by the
						// same reference object, and cast to string.
						writer.WriteAttributeString(RecordTableEnumerator.b("bl̇gͬmέʬbʦʘǰŪR֮{״XϼPͲѰέmͤ", 16), null, (string)this.context.StyleMap[reference]);
						writer.WriteEndElement();
					}
				}
			}
			writer.WriteEndElement();
		}
	}

	private void WriteDefinedNames(System.Xml.XmlTextWriter writer)
	{
		// This element is always written, holding the live names first and then the preserved
		// removed names.
		writer.WriteStartElement(RecordTableEnumerator.b("\u007fsbllj~gr'ovpm~'{{~lxm&ra'`{|'kqiwsmߥswxc{vdܪ۬Ẵ-ݦ~샻ۢݨ샽݁~م", 10));
		System.Collections.IEnumerator enumerator = this.workbook.Worksheets().DefinedNames().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				Cell cell = (Cell)enumerator.Current;
				// Internal names are never written.
				if (cell.Kind() == ContentKind.Internal)
				{
					continue;
				}
				string formula = cell.Formula();
				// A formula of null or a single character is skipped, because the next step drops
				// the first character and would leave nothing.
				if (formula == null || formula.Length <= 1)
				{
					continue;
				}
				formula = formula.Substring(1);
				if (formula.Equals(RecordTableEnumerator.b("", 10)))
				{
					formula = RecordTableEnumerator.b("", 10);
				}
				// For default-kind names, a formula starting with this prefix is skipped after the
				// first character is removed.
				if (cell.Kind() == default(ContentKind) && formula.StartsWith(RecordTableEnumerator.b("", 10)))
				{
					continue;
				}
				// A value of -1 means workbook scope. A non-zero SheetIndex is one-based and is
				// matched to the part whose Position is one less; for example, SheetIndex 2 finds
				// Position 1, and that part's Index minus one is written.
				int localSheetId = -1;
				if (cell.SheetIndex() != 0)
				{
					for (int i = 0; i < this.context.SheetParts.Count; i++)
					{
						SheetPartWriter sheetPart = (SheetPartWriter)this.context.SheetParts[i];
						if (cell.SheetIndex() - 1 == sheetPart.Workbook.Position())
						{
							localSheetId = sheetPart.Index - 1;
							break;
						}
					}
				}
				// Case-insensitive comparisons rewrite certain names to a fixed spelling, and only
				// the first matching branch applies.
				string name = cell.Name();
				if (string.Compare(name, RecordTableEnumerator.b("", 10), true) == 0)
				{
					name = RecordTableEnumerator.b("", 10);
				}
				else if (string.Compare(name, RecordTableEnumerator.b("", 10), true) == 0)
				{
					name = RecordTableEnumerator.b("", 10);
				}
				else if (string.Compare(name, RecordTableEnumerator.b("", 10), true) == 0)
				{
					name = RecordTableEnumerator.b("", 10);
				}
				// Comment and description exist only when Details is present; otherwise both are
				// passed as null and omitted.
				if (cell.Details != null)
				{
					this.WriteDefinedName(writer, name, localSheetId, formula, cell.IsHidden(), cell.Details.Comment, cell.Details.Description, cell.ShortcutKey());
				}
				else
				{
					this.WriteDefinedName(writer, name, localSheetId, formula, cell.IsHidden(), null, null, cell.ShortcutKey());
				}
			}
		}
		finally
		{
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		// Must run before the closing call so that preserved names end up inside the same element.
		this.WriteStoredDefinedNames(writer);
		writer.WriteEndElement();
	}

	private void WriteStoredDefinedNames(System.Xml.XmlTextWriter writer)
	{
		// Nothing extra is written for a workbook not loaded from a package, or when the list is
		// empty.
		if (this.workbook.SourcePackage == null)
		{
			return;
		}
		System.Collections.ArrayList removedNames = this.workbook.SourcePackage.Data.RemovedNames;
		if (removedNames.Count == 0)
		{
			return;
		}
		for (int i = 0; i < removedNames.Count; i++)
		{
			int localSheetId = -1;
			CellFormat8 entry = (CellFormat8)removedNames[i];
			if (entry.Sheet != null)
			{
				for (int j = 0; j < this.context.SheetParts.Count; j++)
				{
					SheetPartWriter sheetPart = (SheetPartWriter)this.context.SheetParts[j];
					// Scope is found by reference identity between the stored sheet and each
					// part's sheet. A stored sheet with no part left keeps -1 and is written with
					// workbook scope.
					if (object.ReferenceEquals(entry.Sheet, sheetPart.Workbook))
					{
						localSheetId = sheetPart.Index - 1;
						break;
					}
				}
			}
			// Preserved names are never written hidden and carry no shortcut key.
			this.WriteDefinedName(writer, entry.Name, localSheetId, entry.Formula, false, entry.Comment, entry.Description, null);
		}
	}

	private void WriteDefinedName(System.Xml.XmlTextWriter writer, string name, int localSheetId, string text, bool hidden, string comment, string description, string shortcutKey)
	{
		writer.WriteStartElement(RecordTableEnumerator.b(";c|p{", 8));
		writer.WriteAttributeString(RecordTableEnumerator.b(";c|p{&", 8), name);
		// Only a non-negative scope is written; -1 leaves the attribute out, which marks workbook
		// scope.
		if (localSheetId != -1)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("csqkw~", 8), ValueConverter2.FormatInt(localSheetId));
		}
		if (hidden)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("ckxyk~q!bq~|ixo", 8), RecordTableEnumerator.b("ci", 8));
		}
		if (comment != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("zkbp{", 8), comment);
		}
		if (description != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("yr`p", 8), description);
		}
		if (shortcutKey != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("hqii~k|n|", 8), shortcutKey);
		}
		// The formula goes in as element text through WriteString, which escapes characters such
		// as & and <, unlike the raw writes used elsewhere.
		writer.WriteString(text);
		writer.WriteEndElement();
	}
}
