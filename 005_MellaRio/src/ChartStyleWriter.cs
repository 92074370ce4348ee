/*
 * Writes one XML part into a package from a source record, which supplies the workbook context the
 * part's content is read from. Write is the entry point: WriteDocument reads settings from the
 * record and context, creates the part, opens the root element and adds its attributes, then emits
 * the chart element, whose children come from helper methods in a fixed order, and finally a
 * trailer. The part writer, the relationship counter and the relationship table are instance state
 * shared by these helpers. After the document is flushed, Write calls the context's roz with
 * false.
 */
using System.Collections;
using System.Xml;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartStyleWriter {
	/// <summary>
	/// Package that receives the created part; only passed on to XlsxWorkbookWriter.CreateXmlPart.
	/// </summary>
	private PackageWriter packageWriter;
	private BaseRecord sourceRecord;
	private WorkbookContext2 context;
	private double firstValue;
	private double secondValue;
	private TokenKind5 tokenKind;
	private bool isExtended;
	/// <summary>
	/// Six slots whose inner arrays are null until a helper assigns them.
	/// </summary>
	private double[][] valueTable;
	/// <summary>
	/// Maps a key such as styleKey to the relationship id written for it; Hashtable.Add throws
	/// ArgumentException if the same key is added twice.
	/// </summary>
	private Hashtable relationIds;
	/// <summary>
	/// Counter for relationship ids; each id is taken by pre-incrementing it, so the first id ends
	/// in 1.
	/// </summary>
	private int relationCount;
	/// <summary>
	/// Null until WriteDocument creates the part, so every Write helper depends on WriteDocument
	/// running first.
	/// </summary>
	private XmlTextWriter writer;
	private string partName;
	private IWorksheetSource worksheetSource;
	/// <summary>
	/// These string fields are each set once in the constructor and only read afterwards.
	/// </summary>
	private string tagName1;
	private string tagName2;
	private string styleKey;
	private string referenceTag;
	private string tagName5;
	private string tagName6;
	private string tagName7;
	private string tagName8;
	private string tagName9;
	private string tagName10;
	private string tagName11;
	private string tagName12;
	private string tagName13;
	private string tagName14;
	private string tagName15;
	private string tagName16;
	private string tagName17;
	private string tagName18;
	private string tagName19;
	private string tagName20;
	private string tagName21;
	private string tagName22;
	private string tagName23;
	private string tagName24;
	private string tagName25;
	private string tagName26;
	private string tagName27;
	private string tagName28;
	private string firstReference;
	private string secondReference;
	private string thirdReference;

	/// <summary>
	/// Stores the package, the source record and the part name, then derives the context from the
	/// record and an exporter from that context.
	/// </summary>
	public ChartStyleWriter(PackageWriter A_0, BaseRecord A_1, string A_2) {
		var result = 10;
		tagName1 = RecordTableEnumerator.b("", result);
		tagName2 = RecordTableEnumerator.b("", result);
		styleKey = RecordTableEnumerator.b("", result);
		referenceTag = RecordTableEnumerator.b("", result);
		tagName5 = RecordTableEnumerator.b("", result);
		tagName6 = RecordTableEnumerator.b("", result);
		tagName7 = RecordTableEnumerator.b("", result);
		tagName8 = RecordTableEnumerator.b("", result);
		tagName9 = RecordTableEnumerator.b("", result);
		tagName10 = RecordTableEnumerator.b("", result);
		tagName11 = RecordTableEnumerator.b("", result);
		tagName12 = RecordTableEnumerator.b("", result);
		tagName13 = RecordTableEnumerator.b("", result);
		tagName14 = RecordTableEnumerator.b("", result);
		tagName15 = RecordTableEnumerator.b("", result);
		tagName16 = RecordTableEnumerator.b("", result);
		tagName17 = RecordTableEnumerator.b("", result);
		tagName18 = RecordTableEnumerator.b("", result);
		tagName19 = RecordTableEnumerator.b("", result);
		tagName20 = RecordTableEnumerator.b("", result);
		tagName21 = RecordTableEnumerator.b("", result);
		tagName22 = RecordTableEnumerator.b("", result);
		tagName23 = RecordTableEnumerator.b("", result);
		tagName24 = RecordTableEnumerator.b("", result);
		tagName25 = RecordTableEnumerator.b("", result);
		tagName26 = RecordTableEnumerator.b("", result);
		tagName27 = RecordTableEnumerator.b("", result);
		tagName28 = RecordTableEnumerator.b("", result);
		valueTable = new double[6][];
		packageWriter = A_0;
		sourceRecord = A_1;
		// The context must exist before CreateExporter, which takes it as its argument.
		context = sourceRecord.TargetAccessor();
		worksheetSource = NodeWriter.CreateExporter(context);
		relationIds = new Hashtable();
		partName = A_2;
	}

	/// <summary>
	/// roz(false) runs only after WriteDocument returns normally; if writing throws, it is not
	/// reached.
	/// </summary>
	public void Write() {
		WriteDocument();
		context.roz(false);
	}

	/// <summary>
	/// Copies two numbers from the record and two values from the context into fields. The reads
	/// come before the rpf call, so they hold the values as they stand before it runs.
	/// </summary>
	private void LoadSettings() {
		firstValue = sourceRecord.fwd();
		secondValue = sourceRecord.fwj();
		tokenKind = context.rpx();
		isExtended = context.rrq();
		context.rpf(false, false);
	}

	/// <summary>
	/// LoadSettings runs before the part is created, so its fields are set before any element is
	/// written.
	/// </summary>
	private void WriteDocument() {
		var result = 15;
		LoadSettings();
		// The part name is placed between two generated strings to form the name passed to
		// CreateXmlPart.
		writer = XlsxWorkbookWriter.CreateXmlPart(RecordTableEnumerator.b("", result) + partName + RecordTableEnumerator.b("", result), packageWriter);
		writer.WriteStartDocument();
		writer.WriteStartElement(RecordTableEnumerator.b("", result));
		// Attributes are only accepted while the root start tag is still open, so this must
		// precede WriteChartElement.
		WriteRootAttributes();
		WriteChartElement();
		WriteTrailer();
		writer.WriteEndElement();
		writer.WriteEndDocument();
		// Flush pushes buffered output to the part's stream without closing the writer.
		writer.Flush();
	}

	/// <summary>
	/// Adds attributes to the root element through the overload taking a prefix, local name,
	/// namespace URI and value, always passing null as the namespace URI.
	/// </summary>
	private void WriteRootAttributes() {
		var result = 0;
		writer.WriteAttributeString(RecordTableEnumerator.b("", result), RecordTableEnumerator.b("",
			result), null, RecordTableEnumerator.b("", result));
		writer.WriteAttributeString(RecordTableEnumerator.b("", result), RecordTableEnumerator.b("",
			result), null, RecordTableEnumerator.b("", result));
		writer.WriteAttributeString(RecordTableEnumerator.b("", result), RecordTableEnumerator.b("",
			result), null, RecordTableEnumerator.b("", result));
		writer.WriteAttributeString(RecordTableEnumerator.b("", result), RecordTableEnumerator.b("",
			result), null, RecordTableEnumerator.b("", result));
		writer.WriteAttributeString(RecordTableEnumerator.b("", result), RecordTableEnumerator.b("",
			result), null, RecordTableEnumerator.b("", result));
		writer.WriteAttributeString(RecordTableEnumerator.b("", result), RecordTableEnumerator.b("",
			result), null, RecordTableEnumerator.b("", result));
		writer.WriteAttributeString(RecordTableEnumerator.b("", result), RecordTableEnumerator.b("",
			result), null, RecordTableEnumerator.b("", result));
		writer.WriteAttributeString(RecordTableEnumerator.b("", result), RecordTableEnumerator.b("",
			result), null, RecordTableEnumerator.b("", result));
		writer.WriteAttributeString(RecordTableEnumerator.b("", result), RecordTableEnumerator.b("",
			result), null, RecordTableEnumerator.b("", result));
		writer.WriteAttributeString(RecordTableEnumerator.b("", result), RecordTableEnumerator.b("",
			result), null, RecordTableEnumerator.b("", result));
		writer.WriteAttributeString(RecordTableEnumerator.b("", result), RecordTableEnumerator.b("",
			result), null, RecordTableEnumerator.b("", result));
		writer.WriteAttributeString(RecordTableEnumerator.b("", result), RecordTableEnumerator.b("",
			result), null, RecordTableEnumerator.b("", result));
		writer.WriteAttributeString(RecordTableEnumerator.b("", result), RecordTableEnumerator.b("",
			result), null, RecordTableEnumerator.b("", result));
		writer.WriteAttributeString(RecordTableEnumerator.b("", result), RecordTableEnumerator.b("",
			result), null, RecordTableEnumerator.b("", result));
		writer.WriteAttributeString(RecordTableEnumerator.b("", result), RecordTableEnumerator.b("",
			result), null, RecordTableEnumerator.b("", result));
		writer.WriteAttributeString(RecordTableEnumerator.b("", result), RecordTableEnumerator.b("",
			result), null, RecordTableEnumerator.b("", result));
		writer.WriteAttributeString(RecordTableEnumerator.b("", result), RecordTableEnumerator.b("",
			result), null, RecordTableEnumerator.b("", result));
		writer.WriteAttributeString(RecordTableEnumerator.b("", result), RecordTableEnumerator.b("",
			result), null, RecordTableEnumerator.b("", result));
		writer.WriteAttributeString(RecordTableEnumerator.b("", result), RecordTableEnumerator.b("",
			result), null, RecordTableEnumerator.b("", result));
		writer.WriteAttributeString(RecordTableEnumerator.b("", result), RecordTableEnumerator.b("",
			result), null, RecordTableEnumerator.b("", result));
		writer.WriteAttributeString(RecordTableEnumerator.b("", result), RecordTableEnumerator.b("",
			result), null, RecordTableEnumerator.b("", result));
		writer.WriteAttributeString(RecordTableEnumerator.b("", result), RecordTableEnumerator.b("",
			result), null, RecordTableEnumerator.b("", result));
		writer.WriteAttributeString(RecordTableEnumerator.b("", result), RecordTableEnumerator.b("",
			result), null, RecordTableEnumerator.b("", result));
		writer.WriteAttributeString(RecordTableEnumerator.b("", result), RecordTableEnumerator.b("",
			result), null, RecordTableEnumerator.b("", result));
		writer.WriteAttributeString(RecordTableEnumerator.b("", result), RecordTableEnumerator.b("",
			result), null, RecordTableEnumerator.b("", result));
		writer.WriteAttributeString(RecordTableEnumerator.b("", result), RecordTableEnumerator.b("",
			result), null, RecordTableEnumerator.b("", result));
		writer.WriteAttributeString(RecordTableEnumerator.b("", result), RecordTableEnumerator.b("",
			result), null, RecordTableEnumerator.b("", result));
		writer.WriteAttributeString(RecordTableEnumerator.b("", result), RecordTableEnumerator.b("",
			result), null, RecordTableEnumerator.b("", result));
	}

	/// <summary>
	/// Opens the chart element and writes its children in the order the helpers are called, which
	/// is the order they appear in the output.
	/// </summary>
	private void WriteChartElement() {
		var result = 11;
		writer.WriteStartElement(RecordTableEnumerator.b("", result));
		// Each returned reference is kept in a field for the helpers that run later.
		firstReference = WriteTextElement(context.rqe().tzj());
		secondReference = WriteTextElement(context.rqf().tzj());
		// When rrq() is false, thirdReference keeps its previous value, which is null for a fresh
		// instance.
		if (context.rrq()) {
			thirdReference = WriteTextElement(context.rqi().tzj());
		}

		WriteStyleElement();
		WriteReferenceItem(context.rqa(), referenceTag);
		WriteMainSheet();
		WriteSheetInfo();
		WriteSheetBody();
		WriteCellRecords();
		WriteHeaderPart();
		WriteFooterPart();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one element carrying a newly numbered relationship id and fill content, then records
	/// that id under styleKey. Calling it twice on the same instance makes relationIds.Add throw on
	/// the duplicate key.
	/// </summary>
	private void WriteStyleElement() {
		var result = 19;
		Color color = context.rqd().rla().orq();
		AttributeRecord attribute = context.rqd().rky();
		// The result of bbfa is discarded; the call is made only for its effect before any output
		// is written.
		context.rqd().rla().oru().bbfa();
		writer.WriteStartElement(RecordTableEnumerator.b("", result));
		// Example: with relationCount at 0, the id written is the apwo prefix followed by 1, and
		// relationCount becomes 1.
		writer.WriteAttributeString(RecordTableEnumerator.b("", result), RecordTableEnumerator.b("",
			result), null, string.Concat(RelationIdPrefixes.apwo, ++relationCount));
		writer.WriteAttributeString(RecordTableEnumerator.b("", result), RecordTableEnumerator.b("",
			result), null, RecordTableEnumerator.b("", result));
		this.WriteFill(color, attribute, context.rqd().rla().oru());
		writer.WriteEndElement();
		// The id is rebuilt from relationCount after WriteFill, so it matches the written
		// attribute only while WriteFill leaves relationCount unchanged.
		relationIds.Add(styleKey, string.Concat(RelationIdPrefixes.apwo, relationCount));
	}
}
