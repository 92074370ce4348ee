/*
 * Writes one sheet as an XML part. The constructor resolves the name strings through
 * RecordTableEnumerator.b and derives the sheet context and cell list from the binding. Export
 * runs WriteDocument, then calls rno(false) on that context. WriteDocument caches sheet state,
 * opens an XmlTextWriter from XmlPartWriterFactory and writes the root element, its attributes and
 * then its child sections in a fixed order. WriteColorStyle hands out ids from idCounter and
 * records the latest id in attributeValues.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter3
{
	private WriteOptions2 Owner;
	private ContextBinding document;
	private SheetContext2 nodeSource;
	private double maxHeight;
	private double maxWidth;
	private TokenKind2 currentToken;
	private bool hasValue;
	/// <summary>
	/// Holds six slots, allocated in the constructor; each inner array stays null until some other
	/// member assigns it.
	/// </summary>
	private double[][] margins;
	/// <summary>
	/// Maps a name key to a generated id string; WriteColorStyle adds one entry, and Hashtable.Add
	/// throws if that key is already present.
	/// </summary>
	private System.Collections.Hashtable attributeValues;
	/// <summary>
	/// Starts at 0 and is raised before each use, so the first id handed out ends in 1.
	/// </summary>
	private int idCounter;
	private System.Xml.XmlTextWriter xmlWriter;
	private string DocumentName;
	private CellList cellList;
	/// <summary>
	/// Label01 through keyTwo are set once in the constructor; titleValue, valueText and
	/// versionValue are filled later by WriteSheetRows.
	/// </summary>
	private string Label01;
	private string Label02;
	private string Label03;
	private string Label04;
	private string firstRefName;
	private string leftName;
	private string fourthRefName;
	private string thirdRefName;
	private string centerName;
	private string sheetDataKey;
	private string fillKey;
	private string secondNodeName;
	private string colorKey;
	private string lineKey;
	private string fifthNodeName;
	private string fourthNodeName;
	private string keyEnd;
	private string keyValue;
	private string firstTextName;
	private string firstKeyName;
	private string fifthKeyName;
	private string fifthTextName;
	private string fourthKeyName;
	private string fourthTextName;
	private string prefixIndex;
	private string cellKeyPrefix;
	private string hyperlinksKey;
	private string keyTwo;
	private string titleValue;
	private string valueText;
	private string versionValue;

	public SheetXmlWriter3(WriteOptions2 owner, ContextBinding binding, string documentName)
	{
		// Each of these names is produced by RecordTableEnumerator.b with this key.
		int stringKey = 13;
		Label01 = RecordTableEnumerator.b("", stringKey);
		Label02 = RecordTableEnumerator.b("", stringKey);
		Label03 = RecordTableEnumerator.b("", stringKey);
		Label04 = RecordTableEnumerator.b("", stringKey);
		firstRefName = RecordTableEnumerator.b("", stringKey);
		leftName = RecordTableEnumerator.b("", stringKey);
		fourthRefName = RecordTableEnumerator.b("", stringKey);
		thirdRefName = RecordTableEnumerator.b("", stringKey);
		centerName = RecordTableEnumerator.b("", stringKey);
		sheetDataKey = RecordTableEnumerator.b("", stringKey);
		fillKey = RecordTableEnumerator.b("", stringKey);
		secondNodeName = RecordTableEnumerator.b("", stringKey);
		colorKey = RecordTableEnumerator.b("", stringKey);
		lineKey = RecordTableEnumerator.b("", stringKey);
		fifthNodeName = RecordTableEnumerator.b("", stringKey);
		fourthNodeName = RecordTableEnumerator.b("", stringKey);
		keyEnd = RecordTableEnumerator.b("", stringKey);
		keyValue = RecordTableEnumerator.b("", stringKey);
		firstTextName = RecordTableEnumerator.b("", stringKey);
		firstKeyName = RecordTableEnumerator.b("", stringKey);
		fifthKeyName = RecordTableEnumerator.b("", stringKey);
		fifthTextName = RecordTableEnumerator.b("", stringKey);
		fourthKeyName = RecordTableEnumerator.b("", stringKey);
		fourthTextName = RecordTableEnumerator.b("", stringKey);
		prefixIndex = RecordTableEnumerator.b("", stringKey);
		cellKeyPrefix = RecordTableEnumerator.b("", stringKey);
		hyperlinksKey = RecordTableEnumerator.b("", stringKey);
		keyTwo = RecordTableEnumerator.b("", stringKey);
		margins = new double[6][];
		Owner = owner;
		document = binding;
		// nodeSource must be set before the next line, because the cell list is derived from it.
		nodeSource = document.PublicBinding();
		cellList = DisposableScope.abmv(nodeSource);
		attributeValues = new System.Collections.Hashtable();
		DocumentName = documentName;
	}
	/// <summary>
	/// The writer is flushed before rno(false) runs; if WriteDocument throws, rno is not reached
	/// because there is no try/finally.
	/// </summary>
	public void Export()
	{
		WriteDocument();
		nodeSource.rno(false);
	}
	/// <summary>
	/// Copies the binding's two dimensions, the current token and the flag into fields before
	/// rnu(false, false) is called on the context, so the copies reflect the state as it was before
	/// that call.
	/// </summary>
	private void LoadSheetState()
	{
		maxHeight = document.fut();
		maxWidth = document.fuz();
		currentToken = nodeSource.rom();
		hasValue = nodeSource.rqg();
		nodeSource.rnu(false, false);
	}
	private void WriteDocument()
	{
		int stringKey = 5;
		LoadSheetState();
		// The part name wraps DocumentName between two resolved strings, and Owner is passed to
		// the factory together with it.
		xmlWriter = XmlPartWriterFactory.yxg(RecordTableEnumerator.b("", stringKey) + DocumentName + RecordTableEnumerator.b("", stringKey), Owner);
		xmlWriter.WriteStartDocument();
		xmlWriter.WriteStartElement(RecordTableEnumerator.b("", stringKey));
		// Attributes must follow WriteStartElement directly; once WriteSheetRows writes a child
		// element, the writer no longer accepts attributes on the root and throws
		// InvalidOperationException.
		WriteRootAttributes();
		WriteSheetRows();
		WriteRootElement();
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndDocument();
		// Flush pushes the buffered output to the underlying stream once the document has been
		// closed by WriteEndDocument.
		xmlWriter.Flush();
	}
	/// <summary>
	/// Writes 31 attributes on the open root element. Each call passes a prefix, a local name, a
	/// null namespace URI and a value; with a null URI, the writer resolves the namespace from the
	/// prefix that is in scope.
	/// </summary>
	private void WriteRootAttributes()
	{
		int stringKey = 16;
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), null, RecordTableEnumerator.b("", stringKey));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), null, RecordTableEnumerator.b("", stringKey));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), null, RecordTableEnumerator.b("", stringKey));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), null, RecordTableEnumerator.b("", stringKey));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), null, RecordTableEnumerator.b("", stringKey));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), null, RecordTableEnumerator.b("", stringKey));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), null, RecordTableEnumerator.b("", stringKey));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), null, RecordTableEnumerator.b("", stringKey));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), null, RecordTableEnumerator.b("", stringKey));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), null, RecordTableEnumerator.b("", stringKey));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), null, RecordTableEnumerator.b("", stringKey));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), null, RecordTableEnumerator.b("", stringKey));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), null, RecordTableEnumerator.b("", stringKey));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), null, RecordTableEnumerator.b("", stringKey));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), null, RecordTableEnumerator.b("", stringKey));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), null, RecordTableEnumerator.b("", stringKey));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), null, RecordTableEnumerator.b("", stringKey));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), null, RecordTableEnumerator.b("", stringKey));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), null, RecordTableEnumerator.b("", stringKey));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), null, RecordTableEnumerator.b("", stringKey));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), null, RecordTableEnumerator.b("", stringKey));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), null, RecordTableEnumerator.b("", stringKey));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), null, RecordTableEnumerator.b("", stringKey));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), null, RecordTableEnumerator.b("", stringKey));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), null, RecordTableEnumerator.b("", stringKey));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), null, RecordTableEnumerator.b("", stringKey));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), null, RecordTableEnumerator.b("", stringKey));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), null, RecordTableEnumerator.b("", stringKey));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), null, RecordTableEnumerator.b("", stringKey));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), null, RecordTableEnumerator.b("", stringKey));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), null, RecordTableEnumerator.b("", stringKey));
	}
	/// <summary>
	/// Opens one child element and writes its sections in a fixed sequence before closing it;
	/// moving a call changes the element order in the output.
	/// </summary>
	private void WriteSheetRows()
	{
		int stringKey = 16;
		xmlWriter.WriteStartElement(RecordTableEnumerator.b("", stringKey));
		// WriteTextElement writes text from the context and returns a string, which is kept in
		// titleValue here, in valueText on the next line and in versionValue below.
		titleValue = WriteTextElement(nodeSource.rot().txz());
		valueText = WriteTextElement(nodeSource.rou().txz());
		// This queries rqg() again rather than reading the cached hasValue; when it returns false,
		// versionValue keeps its previous value, which is null on a fresh instance.
		if (nodeSource.rqg())
		{
			versionValue = WriteTextElement(nodeSource.roy().txz());
		}
		WriteColorStyle();
		// The value from rop() is written under the name held in Label04.
		WriteValueElement(nodeSource.rop(), Label04);
		WriteFirstSection();
		WriteSecondSection();
		WriteDocumentParts();
		WriteThirdSection();
		WriteFourthSection();
		WriteFifthSection();
		xmlWriter.WriteEndElement();
	}
	/// <summary>
	/// Reads a color and an item from the context, opens an element with a fresh id attribute and
	/// delegates its content to WriteColorElement.
	/// </summary>
	private void WriteColorStyle()
	{
		System.Drawing.Color color;
		ItemBase item;
		int stringKey = 16;
		color = nodeSource.ros().rjq().oqg();
		item = nodeSource.ros().rjo();
		// Called before the element is opened; its result is discarded.
		nodeSource.ros().rjq().oqk().bbdn();
		xmlWriter.WriteStartElement(RecordTableEnumerator.b("", stringKey));
		// The assignment inside the expression increments idCounter before concatenation; for
		// example, with idCounter at 0 the value becomes Constants.apvd followed by 1.
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), null, Constants.apvd + (idCounter = idCounter + 1));
		xmlWriter.WriteAttributeString(RecordTableEnumerator.b("", stringKey), RecordTableEnumerator.b("", stringKey), null, RecordTableEnumerator.b("", stringKey));
		WriteColorElement(color, item, nodeSource.ros().rjq().oqk());
		xmlWriter.WriteEndElement();
		// This reads idCounter again after WriteColorElement, so the stored id matches the
		// attribute written above only if that call leaves the counter unchanged. A second call on
		// the same instance throws, because Label03 is already a key.
		attributeValues.Add(Label03, Constants.apvd + idCounter);
	}
}
