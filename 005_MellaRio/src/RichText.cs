/*
 * RichText holds a piece of text as a list of runs, each a ColorEntry whose huy string is the text
 * and whose optional hux ColorInfo is that run's own format, together with a base format,
 * alignment overrides, a value, a start index and a link target. SetTaggedValue and SetPlainText
 * fill the runs, and the Write methods copy this state into different targets: ActorState,
 * CellStyle2, RecordSink, LabelInfo and BoundsSnapshot. Most writers follow the same path: ensure
 * CurrentFormat exists, merge the workbook style into it with ApplyStyle, resolve it with
 * WriteFormat, and forward the start index, alignments, text and value. Runs are merged with
 * CurrentFormat through xxf(CurrentFormat, 1.0), and each run becomes a TextSpan whose offset is
 * the sum of the earlier run lengths. The writers mutate CurrentFormat and the run formats in
 * place, so repeated writes act on formats that earlier writes already changed.
 */
using System;
using System.Collections;
using System.Text;

internal class RichText
{
	internal bool IsMarked;

	/// <summary>
	/// -1 means unset, and writers forward the index only when it differs from -1.
	/// </summary>
	internal int StartIndex = -1;

	/// <summary>
	/// Null until something assigns it; WriteRuns adopts the caller's format object, while
	/// WriteRichRuns, WriteFormatted and WriteText create an empty ColorInfo, and ApplyStyle
	/// changes it in place.
	/// </summary>
	internal ColorInfo CurrentFormat;

	internal bool IsTrimmed;

	/// <summary>
	/// Stays true until the HorizontalAlign setter runs; writers forward HorizontalAlign only once
	/// this is false.
	/// </summary>
	internal bool IsHorizontalDefault = true;

	/// <summary>
	/// The VerticalAlign setter clears this flag, and most writers forward VerticalAlign only when
	/// it is false; WriteRichText forwards it regardless.
	/// </summary>
	internal bool IsEnabled = true;

	/// <summary>
	/// ArrayList of ColorEntry items in text order; null means no text has been set, which the
	/// writers treat differently from an empty list.
	/// </summary>
	internal ArrayList Runs;

	/// <summary>
	/// Passed to the target at the end of WriteRuns, WriteRichRuns, WriteCell, WriteText and the
	/// main path of WriteFormatted.
	/// </summary>
	internal MarkerKind Fallback = MarkerKind.Default;

	internal string LinkTarget;

	internal string Value;

	/// <summary>
	/// -1 is the default; WriteRuns and WriteRichText copy it into each span's alji.
	/// </summary>
	internal float LineSpacing = -1f;

	private CellAlignment horizontalAlign = CellAlignment.General;

	private CellAlignment verticalAlign = CellAlignment.Bottom;

	public CellAlignment HorizontalAlign
	{
		get
		{
			return horizontalAlign;
		}
		set
		{
			horizontalAlign = value;
			IsHorizontalDefault = false;
		}
	}

	public CellAlignment VerticalAlign
	{
		get
		{
			return verticalAlign;
		}
		set
		{
			verticalAlign = value;
			IsEnabled = false;
		}
	}

	/// <summary>
	/// Stores value as is, then strips at most one leading '{' and one trailing '}' from text:
	/// "{abc}" becomes "abc" and "{{x}}" becomes "{x}". A null text leaves Runs untouched.
	/// </summary>
	internal void SetTaggedValue(string value, string text)
	{
		Value = value;
		if (text == null)
		{
			return;
		}
		if (text.Length > 0 && text[0] == '{')
		{
			text = text.Substring(1);
		}
		// Length is read after the leading strip, so for "{" the trailing check sees length 0 and
		// does not index.
		int length = text.Length;
		if (length > 0 && text[length - 1] == '}')
		{
			text = text.Substring(0, length - 1);
		}
		SetPlainText(text);
	}

	/// <summary>
	/// Concatenates the huy text of every run, skipping null entries; returns null when Runs is
	/// null and "" for an empty list.
	/// </summary>
	internal string BuildText()
	{
		if (Runs == null)
		{
			return null;
		}
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < Runs.Count; i++)
		{
			ColorEntry entry = (ColorEntry)Runs[i];
			if (entry.huy != null)
			{
				stringBuilder.Append(entry.huy);
			}
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Replaces any existing runs with one run that has no format of its own; null text keeps the
	/// old runs.
	/// </summary>
	internal void SetPlainText(string text)
	{
		if (text == null)
		{
			return;
		}
		ColorEntry entry = new ColorEntry();
		entry.huy = text;
		Runs = new ArrayList();
		Runs.Add(entry);
	}

	/// <summary>
	/// Merges workbook.rdv.oyg into CurrentFormat with factor 1.2 when scaled, else 1.0. It returns
	/// quietly when the workbook or that style is null. Every caller makes sure CurrentFormat is
	/// non-null before this call.
	/// </summary>
	internal void ApplyStyle(Workbook4 workbook, bool scaled)
	{
		if (workbook == null)
		{
			return;
		}
		ColorInfo style = workbook.rdv.oyg;
		if (style == null)
		{
			return;
		}
		double factor = (scaled ? 1.2 : 1.0);
		CurrentFormat.xxf(style, factor);
	}

	internal void WriteRuns(ColorInfo format, ActorState state, WorkbookContext2 context, bool scaled)
	{
		// With no base format yet, the given format is adopted without workbook style or
		// resolution; otherwise the existing base format gets both.
		if (CurrentFormat == null)
		{
			CurrentFormat = format;
		}
		else
		{
			ApplyStyle(state.rbz(), scaled);
			WriteFormat(CurrentFormat, context);
		}
		if (StartIndex != -1)
		{
			state.acyo(StartIndex);
		}
		else if (state.acxw != null && state.acxw.tos().rhd() != RecordKind2.Chart)
		{
			state.acyo(state.acyn() - 1);
		}
		if (!IsHorizontalDefault)
		{
			state.acym(HorizontalAlign);
		}
		if (!IsEnabled)
		{
			state.acyk(VerticalAlign);
		}
		if (Runs != null && Runs.Count > 0)
		{
			// A single run writes its format into the state's existing content, while several runs
			// become separate spans.
			if (Runs.Count == 1)
			{
				ColorEntry entry = (ColorEntry)Runs[0];
				ColorInfo runFormat = entry.hux;
				if (runFormat != null)
				{
					// A run's own format is merged with the base format; a run without one uses
					// CurrentFormat directly.
					runFormat.xxf(CurrentFormat, 1.0);
				}
				else
				{
					runFormat = CurrentFormat;
				}
				CellContent content = state.__n4a44dc15364204a80fe80e90();
				if (runFormat != null)
				{
					WriteFormat(runFormat, context);
					runFormat.xxk(content);
				}
				state.acyt(entry.huy);
			}
			else
			{
				// Spans are rebuilt from scratch. Runs "ab" and "cde" give spans (0,2) and (2,3)
				// and the text "abcde"; null-text runs neither add a span nor advance position.
				state.acyk(new ArrayList());
				StringBuilder stringBuilder = new StringBuilder();
				int position = 0;
				for (int i = 0; i < Runs.Count; i++)
				{
					ColorEntry entry = (ColorEntry)Runs[i];
					if (entry.huy != null)
					{
						int length = entry.huy.Length;
						TextSpan span = new TextSpan(position, length, context, true);
						span.alji = LineSpacing;
						ColorInfo runFormat = entry.hux;
						if (runFormat != null)
						{
							runFormat.xxf(CurrentFormat, 1.0);
						}
						else
						{
							runFormat = CurrentFormat;
						}
						CellContent content = new CellContent(context, (object)null, true);
						// Each span content first receives the workbook style, scaled as
						// requested, before the run format is written over it.
						ActorState.acyk(state.rbz(), content, scaled);
						if (runFormat != null)
						{
							WriteFormat(runFormat, context);
							runFormat.xxf(content);
						}
						span.aljl(content);
						position += length;
						stringBuilder.Append(entry.huy);
						state.acyq().Add(span);
					}
				}
				state.acyt(stringBuilder.ToString());
			}
		}
		if (Value != null)
		{
			state.__n4e07408562bedb8b60ce05c1(Value);
		}
		// Fallback is set last, after text and value.
		state.acyk(Fallback);
	}

	/// <summary>
	/// Always ensures and resolves a base format before any run work. If the base format has no
	/// Size flag when scaled, it calls xxk(360); if it has no Bold flag, it calls xxc(true). It
	/// then writes the base format into the state's content, or creates one with
	/// ValueFormatter.amep when rcg() is null.
	/// </summary>
	internal void WriteRichRuns(ActorState state, WorkbookContext2 context, bool scaled)
	{
		if (CurrentFormat == null)
		{
			CurrentFormat = new ColorInfo();
		}
		ApplyStyle(state.rbz(), scaled);
		WriteFormat(CurrentFormat, context);
		if (scaled && !CurrentFormat.xwd.xxs(FormatFlags2.Size))
		{
			CurrentFormat.xxk(360);
		}
		if (!CurrentFormat.xwd.xxs(FormatFlags2.Bold))
		{
			CurrentFormat.xxc(true);
		}
		if (state.rcg() != null)
		{
			CurrentFormat.xxf(state.__n4a44dc15364204a80fe80e90());
		}
		else
		{
			state.__n4a44dc15364204a80fe80e90(ValueFormatter.amep(CurrentFormat, context));
		}
		if (StartIndex != -1)
		{
			state.acyo(StartIndex);
		}
		if (!IsHorizontalDefault)
		{
			state.acym(HorizontalAlign);
		}
		if (!IsEnabled)
		{
			state.acyk(VerticalAlign);
		}
		if (Runs != null && Runs.Count > 0)
		{
			if (Runs.Count == 1)
			{
				ColorEntry entry = (ColorEntry)Runs[0];
				ColorInfo runFormat = entry.hux;
				if (runFormat == null)
				{
					runFormat = CurrentFormat;
				}
				if (runFormat != null)
				{
					WriteFormat(runFormat, context);
					runFormat.xxf(state.__n4a44dc15364204a80fe80e90());
				}
				state.acyt(entry.huy);
			}
			else
			{
				state.acyk(new ArrayList());
				StringBuilder stringBuilder = new StringBuilder();
				int position = 0;
				for (int i = 0; i < Runs.Count; i++)
				{
					ColorEntry entry = (ColorEntry)Runs[i];
					if (entry.huy != null)
					{
						int length = entry.huy.Length;
						TextSpan span = new TextSpan(position, length, context, true);
						// Unlike WriteRuns, a run without its own format writes CurrentFormat into
						// the span's own aljn() content rather than into a new CellContent.
						if (entry.hux != null)
						{
							entry.hux.xxf(CurrentFormat, 1.0);
							CellContent content = new CellContent(context, (object)null, true);
							WriteFormat(entry.hux, context);
							entry.hux.xxf(content);
							span.aljl(content);
						}
						else
						{
							CurrentFormat.xxf(span.aljn());
						}
						position += length;
						stringBuilder.Append(entry.huy);
						state.acyq().Add(span);
					}
				}
				state.acyt(stringBuilder.ToString());
			}
		}
		if (Value != null)
		{
			state.__n4e07408562bedb8b60ce05c1(Value);
		}
		state.acyk(Fallback);
	}

	/// <summary>
	/// Resolves a string for format through workbook.aeok.baer.baem and stores a non-null result
	/// with xxc. Three cases are tried in order, and at most one runs per call. The lookup is keyed
	/// by workbook.aeov().yxq() when that is nonzero, and otherwise by format.xxf() and xxg().
	/// </summary>
	internal void WriteFormat(ColorInfo format, WorkbookContext2 context)
	{
		Workbook3 workbook = context.stw();
		// First case: xxi() is empty while at least one of xwl, xwn or xwm is set.
		if (string.IsNullOrEmpty(format.xxi()) && (!string.IsNullOrEmpty(format.xwl) || !string.IsNullOrEmpty(format.xwn) || !string.IsNullOrEmpty(format.xwm)))
		{
			string resolved;
			if (workbook.aeov().yxq() != 0)
			{
				resolved = workbook.aeok.baer.baem(workbook.aeov().yxq(), format);
			}
			else
			{
				resolved = workbook.aeok.baer.baem(format.xxf(), format.xxg(), format);
			}
			if (resolved != null)
			{
				format.xxc(resolved);
			}
			return;
		}
		// Second case: xxi() is set, starts with the fixed prefix and equals one of xwl, xwn or
		// xwm.
		if (!string.IsNullOrEmpty(format.xxi()) && format.xxi().StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) && (format.xxi().Equals(format.xwl) || format.xxi().Equals(format.xwn) || format.xxi().Equals(format.xwm)))
		{
			string resolved;
			if (workbook.aeov().yxq() != 0)
			{
				resolved = workbook.aeok.baer.baem(workbook.aeov().yxq(), format);
			}
			else if (format.xxf() != null)
			{
				resolved = workbook.aeok.baer.baem(format.xxf(), format.xxg(), format);
			}
			else
			{
				resolved = workbook.aeok.baer.baem(workbook.aeov().yxq(), format);
			}
			if (resolved != null)
			{
				format.xxc(resolved);
			}
			return;
		}
		// A non-null xxi(), including "", or a missing xxa() ends the call without a change.
		if (format.xxi() != null || format.xxa() == null)
		{
			return;
		}
		// Third case: the flag passed to baem is true when the lowercased xxa() differs from the
		// fixed string.
		bool isDefault = !(format.xxa().ToLower() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
		string text;
		if (workbook.aeov().yxq() != 0)
		{
			text = workbook.aeok.baer.baem(workbook.aeov().yxq(), isDefault);
		}
		else
		{
			text = workbook.aeok.baer.baem(format.xxf(), format.xxg(), isDefault);
		}
		if (text != null)
		{
			format.xxc(text);
		}
	}

	/// <summary>
	/// Copies this text into a CellStyle2. When there is no base format and style.adde() is a
	/// CellRecord3, the runs are written bare and the method returns early, skipping the start
	/// index, alignments and Fallback. In every other case an empty base format is created and the
	/// full path runs.
	/// </summary>
	internal void WriteFormatted(CellStyle2 style, WorkbookContext2 context)
	{
		// A non-empty Value is forwarded, and adbw(false) follows when adci() is already set.
		if (Value != null && Value != "")
		{
			style.adcc(Value);
			if (style.adci() != null)
			{
				style.adbw(false);
			}
		}
		if (CurrentFormat == null)
		{
			if (style.adde() is CellRecord3)
			{
				if (Runs == null)
				{
					return;
				}
				if (Runs.Count == 1)
				{
					ColorEntry entry = (ColorEntry)Runs[0];
					// A single run with null text writes nothing more.
					if (entry.huy == null)
					{
						return;
					}
					style.adcd(entry.huy);
					style.adbw(false);
					ColorInfo runFormat = entry.hux;
					if (runFormat == null)
					{
						return;
					}
					if (style.rcg() != null)
					{
						runFormat.xxf(style.__n4a44dc15364204a80fe80e90());
					}
					else
					{
						WriteFormat(runFormat, context);
						style.__n4a44dc15364204a80fe80e90(ValueFormatter.amep(runFormat, context));
					}
					return;
				}
				style.adcd(new ArrayList());
				StringBuilder stringBuilder = new StringBuilder();
				int position = 0;
				for (int i = 0; i < Runs.Count; i++)
				{
					ColorEntry entry = (ColorEntry)Runs[i];
					if (entry.huy != null)
					{
						int length = entry.huy.Length;
						TextSpan span = new TextSpan(position, length, context, true);
						if (entry.hux != null)
						{
							CellContent content = new CellContent(context, (object)null, true);
							WriteFormat(entry.hux, context);
							entry.hux.xxf(content);
							span.aljl(content);
						}
						position += length;
						stringBuilder.Append(entry.huy);
						style.adcg().Add(span);
					}
				}
				// adbw(false) is called only when the combined text is non-empty.
				if (stringBuilder.Length > 0)
				{
					style.adbw(false);
				}
				style.adcd(stringBuilder.ToString());
				return;
			}
			CurrentFormat = new ColorInfo();
		}
		ApplyStyle(style.rbz(), false);
		if (CurrentFormat != null)
		{
			WriteFormat(CurrentFormat, context);
		}
		if (StartIndex != -1)
		{
			style.adcc(StartIndex);
		}
		if (!IsHorizontalDefault)
		{
			style.adcc(HorizontalAlign);
		}
		if (!IsEnabled)
		{
			style.adbv(VerticalAlign);
		}
		// With no runs, only the base format reaches the style content.
		if (Runs == null)
		{
			if (style.rcg() != null)
			{
				CurrentFormat.xxf(style.__n4a44dc15364204a80fe80e90());
			}
			else
			{
				style.__n4a44dc15364204a80fe80e90(ValueFormatter.amep(CurrentFormat, context));
			}
		}
		else if (Runs.Count == 1)
		{
			ColorEntry entry = (ColorEntry)Runs[0];
			if (entry.huy != null)
			{
				style.adcd(entry.huy);
				ColorInfo runFormat = entry.hux;
				if (entry.hux == null)
				{
					runFormat = CurrentFormat;
				}
				if (runFormat != null)
				{
					WriteFormat(runFormat, context);
					if (style.rcg() != null)
					{
						runFormat.xxf(style.__n4a44dc15364204a80fe80e90());
					}
					else
					{
						style.__n4a44dc15364204a80fe80e90(ValueFormatter.amep(runFormat, context));
					}
				}
			}
		}
		else
		{
			// With several runs, the base format goes to the style content first; each run format
			// is then resolved before being merged with CurrentFormat, the reverse of
			// WriteRichRuns.
			if (style.rcg() != null)
			{
				CurrentFormat.xxf(style.__n4a44dc15364204a80fe80e90());
			}
			else
			{
				style.__n4a44dc15364204a80fe80e90(ValueFormatter.amep(CurrentFormat, context));
			}
			style.adcd(new ArrayList());
			StringBuilder stringBuilder = new StringBuilder();
			int position = 0;
			for (int i = 0; i < Runs.Count; i++)
			{
				ColorEntry entry = (ColorEntry)Runs[i];
				if (entry.huy != null)
				{
					int length = entry.huy.Length;
					TextSpan span = new TextSpan(position, length, context, true);
					if (entry.hux != null)
					{
						WriteFormat(entry.hux, context);
						entry.hux.xxf(CurrentFormat, 1.0);
						CellContent content = new CellContent(context, (object)null, true);
						entry.hux.xxf(content);
						span.aljl(content);
					}
					else
					{
						CurrentFormat.xxf(span.aljn());
					}
					position += length;
					stringBuilder.Append(entry.huy);
					style.adcg().Add(span);
				}
			}
			style.adcd(stringBuilder.ToString());
		}
		style.adcc(Fallback);
	}

	/// <summary>
	/// Writes only the start index, the styled base format and Fallback; runs, alignments and Value
	/// are not passed to the sink.
	/// </summary>
	internal void WriteCell(RecordSink sink, Workbook4 workbook, WorkbookContext2 context)
	{
		if (StartIndex != -1)
		{
			sink.ajqr(StartIndex);
		}
		if (CurrentFormat != null)
		{
			ApplyStyle(workbook, false);
			sink.ajqm(ValueFormatter.amep(CurrentFormat, context));
		}
		sink.ajqp(Fallback);
	}

	/// <summary>
	/// Appends runs to whatever text the label already holds. Offsets start at the length of
	/// label.vdz(), so existing "ab" plus runs "c" and "de" gives spans (2,1) and (3,2) and the
	/// label text "abcde". The span list is created only when missing, so earlier spans are kept.
	/// </summary>
	internal void WriteRichText(LabelInfo label, WorkbookContext2 context)
	{
		label.vds(VerticalAlign);
		if (CurrentFormat != null)
		{
			label.veb(ValueFormatter.amep(CurrentFormat, context));
		}
		if (Runs != null)
		{
			if (label.veg() == null)
			{
				label.vds(new ArrayList());
			}
			StringBuilder stringBuilder = new StringBuilder();
			int position = 0;
			if (label.vdz() != null)
			{
				position = label.vdz().Length;
			}
			for (int i = 0; i < Runs.Count; i++)
			{
				ColorEntry entry = (ColorEntry)Runs[i];
				if (entry.huy != null)
				{
					int length = entry.huy.Length;
					TextSpan span = new TextSpan(position, length, context, true);
					span.alji = LineSpacing;
					CellContent content = null;
					ColorInfo runFormat = entry.hux;
					if (entry.hux != null)
					{
						Workbook3 workbook = context.stw();
						// This is the same first case as WriteFormat, applied to the run format.
						if (string.IsNullOrEmpty(runFormat.xxi()) && (!string.IsNullOrEmpty(runFormat.xwl) || !string.IsNullOrEmpty(runFormat.xwn) || !string.IsNullOrEmpty(runFormat.xwm)))
						{
							string resolved;
							if (workbook.aeov().yxq() != 0)
							{
								resolved = workbook.aeok.baer.baem(workbook.aeov().yxq(), runFormat);
							}
							else
							{
								resolved = workbook.aeok.baer.baem(entry.hux.xxf(), entry.hux.xxg(), runFormat);
							}
							if (resolved != null)
							{
								entry.hux.xxc(resolved);
							}
						}
						else if (entry.hux.xxi() == null && label.vec().wwd() != null)
						{
							bool isDefault = !(label.vec().wwd().ToLower() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
							string resolved;
							if (workbook.aeov().yxq() != 0)
							{
								resolved = workbook.aeok.baer.baem(workbook.aeov().yxq(), isDefault);
							}
							else
							{
								resolved = workbook.aeok.baer.baem(entry.hux.xxf(), entry.hux.xxg(), isDefault);
							}
							if (resolved != null)
							{
								entry.hux.xxc(resolved);
							}
						}
						// When xxl() reports gzu(), the label's wvr is merged into the run format
						// before the base format.
						if (entry.hux.xxl() != null && entry.hux.xxl().gzu())
						{
							entry.hux.xxf(label.vec().wvr);
						}
						entry.hux.xxf(CurrentFormat, 1.0);
						content = new CellContent(context, (object)null, true);
						entry.hux.xxf(content);
						span.aljl(content);
					}
					else if (CurrentFormat != null)
					{
						CurrentFormat.xxf(span.aljn());
					}
					position += length;
					stringBuilder.Append(entry.huy);
					label.veg().Add(span);
					// With no base format, the label format comes from the first run's content,
					// and only when index 0 has both text and a format of its own.
					if (CurrentFormat == null && i == 0 && content != null)
					{
						label.veb(ValueFormatter.amep(content, context));
					}
				}
			}
			if (label.vdz() != null)
			{
				label.veb(label.vdz() + stringBuilder.ToString());
			}
			else
			{
				label.veb(stringBuilder.ToString());
			}
		}
		// A link target is registered on the label's vdv() as a Hyperlink part.
		if (LinkTarget != null)
		{
			label.vdv().axiq(PartKind.Hyperlink, LinkTarget);
		}
	}

	/// <summary>
	/// Copies the text into a BoundsSnapshot, always creating and styling a base format first.
	/// </summary>
	internal void WriteText(BoundsSnapshot snapshot, WorkbookContext2 context)
	{
		if (Value != null)
		{
			snapshot.aoey(Value);
		}
		if (CurrentFormat == null)
		{
			CurrentFormat = new ColorInfo();
		}
		ApplyStyle(snapshot.rbz(), false);
		if (StartIndex != -1)
		{
			snapshot.aoeu(StartIndex);
		}
		if (!IsHorizontalDefault)
		{
			snapshot.aoeu(HorizontalAlign);
		}
		if (!IsEnabled)
		{
			snapshot.aoes(VerticalAlign);
		}
		if (Runs != null)
		{
			// Only the first run is read; later runs are not written to the snapshot.
			ColorEntry entry = (ColorEntry)Runs[0];
			if (entry.huy != null)
			{
				snapshot.aoes(entry.huy);
				ColorInfo runFormat = entry.hux;
				if (entry.hux == null)
				{
					runFormat = CurrentFormat;
				}
				if (runFormat != null)
				{
					if (snapshot.rcg() != null)
					{
						runFormat.xxf(snapshot.__n4a44dc15364204a80fe80e90());
					}
					else
					{
						snapshot.__n4a44dc15364204a80fe80e90(ValueFormatter.amep(runFormat, context));
					}
				}
			}
		}
		else if (snapshot.rcg() != null)
		{
			CurrentFormat.xxf(snapshot.__n4a44dc15364204a80fe80e90());
		}
		else
		{
			snapshot.__n4a44dc15364204a80fe80e90(ValueFormatter.amep(CurrentFormat, context));
		}
		snapshot.aoes(Fallback);
	}

	public RichText()
	{
	}
}
