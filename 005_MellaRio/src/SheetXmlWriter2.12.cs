using System.Drawing;
using System.Xml;

internal partial class SheetXmlWriter2
{
	/// <summary>
	/// Settings handed to the XML writer factory when the output is opened in WriteDocument.
	/// </summary>
	private WriterSettings settings;

	private PageSetupSettings pageSetup;

	private SheetRenderer renderer;

	/// <summary>
	/// Read from the page setup in PrepareState, together with secondaryMeasure, before any XML is
	/// produced.
	/// </summary>
	private double primaryMeasure;

	private double secondaryMeasure;

	private FormatCode shapeKind;

	/// <summary>
	/// Set in PrepareState from renderer.IsRenderable(). WriteBody asks the renderer again instead
	/// of reading this field.
	/// </summary>
	private bool renderable = false;

	/// <summary>
	/// Six slots are allocated, and every element starts out null.
	/// </summary>
	private double[][] valueTables = new double[6][];

	/// <summary>
	/// Maps role keys to generated style names. WriteDefaultStyle registers its style under
	/// borderKey, and Hashtable.Add throws ArgumentException if that key is already present, so
	/// that method can run only once per instance.
	/// </summary>
	private System.Collections.Hashtable styleNames;

	/// <summary>
	/// Pre-incremented before use, so the first generated style name ends in 1.
	/// </summary>
	private int styleCounter = 0;

	private XmlTextWriter writer = null;

	private string outputName = null;

	private ItemCollection2 renderTarget;

	private string backgroundKey = null;

	private string foregroundKey = null;

	private string borderKey = null;

	private string chartKey = null;

	private string y1Attribute = null;

	private string x1Attribute = null;

	private string x2Attribute = null;

	private string y2Attribute = null;

	private string centerValue = null;

	private string leftValue = null;

	private string topValue = null;

	private string rightValue = null;

	private string bottomValue = null;

	private string arialFont = null;

	private string simSunFont = null;

	private string verdanaFont = null;

	private string noDataValue = null;

	private string widthAttribute = null;

	private string fillColorAttribute = null;

	private string chartSuffix = null;

	private string heightAttribute = null;

	private string defaultFontKey = null;

	private string asianFontKey = null;

	private string complexFontKey = null;

	private string noneValue = null;

	private string strokeValue = null;

	private string maskValue = null;

	private string textValue = null;

	private string leftBorderValue = null;

	private string topBorderValue = null;

	private string diagonalBorderValue = null;

	/// <summary>
	/// Fills the string fields with fixed tokens, then derives the renderer from the page setup and
	/// the render target from that renderer. Only the output name is stored here; nothing is opened
	/// or written until Save.
	/// </summary>
	public SheetXmlWriter2(WriterSettings A_0, PageSetupSettings A_1, string A_2)
	{
		backgroundKey = "background";
		foregroundKey = "foreground";
		borderKey = "border";
		chartKey = "chart";
		y1Attribute = "y1";
		x1Attribute = "x1";
		x2Attribute = "x2";
		y2Attribute = "y2";
		centerValue = "center";
		leftValue = "left";
		topValue = "top";
		rightValue = "right";
		bottomValue = "bottom";
		arialFont = "Arial";
		simSunFont = "SimSun";
		verdanaFont = "Verdana";
		noDataValue = "nodata";
		widthAttribute = "width";
		fillColorAttribute = "fill-color";
		chartSuffix = "_Chart";
		heightAttribute = "height";
		defaultFontKey = "default-font";
		asianFontKey = "asian-font";
		complexFontKey = "complex-font";
		noneValue = "none";
		strokeValue = "stroke";
		maskValue = "mask";
		textValue = "text";
		settings = A_0;
		pageSetup = A_1;
		renderer = pageSetup.aljb();
		renderTarget = SheetExporter.CreateRenderTarget(renderer);
		styleNames = new System.Collections.Hashtable();
		outputName = A_2;
	}

	/// <summary>
	/// The renderer lock is cleared only after the whole document has been written. If
	/// WriteDocument throws, this reset is skipped.
	/// </summary>
	public void Save()
	{
		WriteDocument();
		renderer.IsLocked = false;
	}

	/// <summary>
	/// Takes a snapshot of page and renderer values before the writer exists, then calls
	/// ApplyFlags(false, false) on the renderer, so every later section sees the same captured
	/// measures and flags.
	/// </summary>
	private void PrepareState()
	{
		primaryMeasure = pageSetup.fto();
		secondaryMeasure = pageSetup.ftu();
		shapeKind = renderer.ShapeKind;
		renderable = renderer.IsRenderable();
		renderer.ApplyFlags(false, false);
	}

	/// <summary>
	/// The order matters. State is captured first, then the output is opened, then the root element
	/// is started. The namespace declarations must come right after the root start, because an
	/// XmlWriter accepts attributes on an element only before any of its child content. The body
	/// and workbook follow, and the root is closed before the flush.
	/// </summary>
	private void WriteDocument()
	{
		PrepareState();
		writer = XmlWriterFactory.yci("" + outputName + "", settings);
		writer.WriteStartDocument();
		writer.WriteStartElement("");
		WriteNamespaces();
		WriteBody();
		WriteWorkbook();
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
	}

	/// <summary>
	/// Each call declares a namespace prefix as an xmlns attribute on the element that is currently
	/// open, which is the root.
	/// </summary>
	private void WriteNamespaces()
	{
		writer.WriteAttributeString("xmlns", "office", null, "office");
		writer.WriteAttributeString("xmlns", "style", null, "style");
		writer.WriteAttributeString("xmlns", "text", null, "text");
		writer.WriteAttributeString("xmlns", "table", null, "table");
		writer.WriteAttributeString("xmlns", "drawing", null, "drawing");
		writer.WriteAttributeString("xmlns", "draw", null, "draw");
		writer.WriteAttributeString("xmlns", "fo", null, "fo");
		writer.WriteAttributeString("xmlns", "xlink", null, "xlink");
		writer.WriteAttributeString("xmlns", "dc", null, "dc");
		writer.WriteAttributeString("xmlns", "meta", null, "meta");
		writer.WriteAttributeString("xmlns", "number", null, "number");
		writer.WriteAttributeString("xmlns", "svg", null, "svg");
		writer.WriteAttributeString("xmlns", "chart", null, "chart");
		writer.WriteAttributeString("xmlns", "dr3d", null, "dr3d");
		writer.WriteAttributeString("xmlns", "math", null, "math");
		writer.WriteAttributeString("xmlns", "form", null, "form");
		writer.WriteAttributeString("xmlns", "script", null, "script");
		writer.WriteAttributeString("xmlns", "ooo", null, "ooo");
		writer.WriteAttributeString("xmlns", "ooow", null, "ooow");
		writer.WriteAttributeString("xmlns", "oooc", null, "oooc");
		writer.WriteAttributeString("xmlns", "dom_svg", null, "dom_svg");
		writer.WriteAttributeString("xmlns", "co498", null, "coper");
		writer.WriteAttributeString("xmlns", "field", null, "field");
		writer.WriteAttributeString("xmlns", "xforms", null, "xforms");
		writer.WriteAttributeString("xmlns", "ft0", null, "ft");
		writer.WriteAttributeString("xmlns", "formx", null, "formx");
		writer.WriteAttributeString("xmlns", "", null, "");
		writer.WriteAttributeString("xmlns", "", null, "");
		writer.WriteAttributeString("xmlns", "", null, "");
		writer.WriteAttributeString("xmlns", "", null, "");
		writer.WriteAttributeString("xmlns", "", null, "");
	}

	/// <summary>
	/// The border values are computed before any section is written, so that the later sections can
	/// use them. diagonalBorderValue is assigned only when the renderer is renderable; otherwise it
	/// keeps its earlier value, which is null on a fresh instance.
	/// </summary>
	private void WriteBody()
	{
		writer.WriteStartElement("");
		leftBorderValue = ColumnWidthToPointsScaled(renderer.LeftBorder.tmy());
		topBorderValue = ColumnWidthToPointsScaled(renderer.TopBorder.tmy());
		if (renderer.IsRenderable())
		{
			diagonalBorderValue = ColumnWidthToPointsScaled(renderer.DiagonalBorder.tmy());
		}
		WriteDefaultStyle();
		WriteRelationEntry(renderer.TableStyle, chartKey);
		WriteSheetSection();
		WriteStyleSection();
		ukp();
		WriteCellElement();
		WriteFilterSection();
		WriteSortSection();
		writer.WriteEndElement();
	}

	private void WriteDefaultStyle()
	{
		// Colour and cell format are read from the selection before the style element starts. azul
		// is then called on the ohs() result, ahead of the same object being passed to
		// WriteFillElement.
		Color color = renderer.Selection.raa().oho();
		CellFormat5 cellFormat = renderer.Selection.qzy();
		renderer.Selection.raa().ohs().azul();
		writer.WriteStartElement("style");
		writer.WriteAttributeString("style", "family", null, IdConstants.aopx + ++styleCounter);
		writer.WriteAttributeString("style", "datastyle", null, null);
		WriteFillElement(color, cellFormat, renderer.Selection.raa().ohs());
		writer.WriteEndElement();
		styleNames.Add(borderKey, IdConstants.aopx + styleCounter);
	}
}
