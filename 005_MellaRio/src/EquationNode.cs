/*
 * Holds one equation inside a document and converts it between LaTeX, MathML and the OMML markup
 * that FormulaReader reads into this node and ElementSerializer writes out. LaTeX text goes
 * through LatexToXml (parse, build, optimize, render to MathML), then MathMLToOmml applies the
 * embedded MML2OMML stylesheet; ToMathMLString runs the reverse route through OMML2MML. For
 * layout, BuildLayoutRoot or MeasureSize must run first, because they store the layout box in
 * class632_0, which Render then reads. EvaluateProcessAction and CanProcessChildren walk the child
 * list with a LayoutBuilder and recurse into nested equations, stopping at the first action that
 * is not a continue.
 */
using System;
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Xml;
using System.Xml.Xsl;
using System.Collections.Generic;
internal partial class EquationNode : ScopeNode, IStyleHolder, IEquationLayout
{
	/// <summary>
	/// Creates the property collection and a character format bound to the document, then registers
	/// this node with that format through method_2.
	/// </summary>
	public EquationNode(Document2 document) : base(document)
	{
		bool_3 = true;
		class598_1 = new ItemCollection4(this);
		class594_0 = new CharacterFormat((IBindingHost) document);
		class594_0.method_2(this);
	}
	/// <summary>
	/// The scope stored here is what Context, IsValidFor and ResolveCategory read.
	/// </summary>
	public EquationNode(Document2 document, NodeScope scope) : this(document)
	{
		class568_0 = scope;
	}
	/// <summary>
	/// Replaces the format made by the chained constructor with the supplied one and registers this
	/// node with it.
	/// </summary>
	internal EquationNode(Document2 document, NodeScope scope, CharacterFormat format) : this(document, scope)
	{
		class594_0 = format;
		class594_0.method_2(this);
	}
	/// <summary>
	/// The visitor dispatches on the concrete node type: vmethod_5 here and vmethod_6 for the
	/// secondary pass.
	/// </summary>
	internal override RulerMode AcceptPrimaryVisitor(Visitor visitor)
	{
		return visitor.vmethod_5(this);
	}
	internal override RulerMode AcceptSecondaryVisitor(Visitor visitor)
	{
		return visitor.vmethod_6(this);
	}
	internal override bool Accept(Visitor visitor)
	{
		return method_11(visitor);
	}
	/// <summary>
	/// EvaluateProcessAction calls this hook before the children are visited and RunPostProcess
	/// after them.
	/// </summary>
	internal ProcessAction RunPreProcess(ProcessingVisitor visitor)
	{
		return visitor.vmethod_2(this);
	}
	internal ProcessAction RunPostProcess(ProcessingVisitor visitor)
	{
		return visitor.vmethod_3(this);
	}
	internal bool IsValidFor(Document document)
	{
		return class568_0.Accepts(document);
	}
	/// <summary>
	/// Collects the chain of parent equations, nearest first, and stops at the first parent that is
	/// not an EquationNode. Of those, the outermost one whose scope kind is not 0 wins. If the
	/// parent has kind 0 and the grandparent has kind 3, the grandparent is returned. With no
	/// match, this node is returned.
	/// </summary>
	internal EquationNode GetTopmostMarked()
	{
		EquationNode result = method_6() as EquationNode;
		List<EquationNode> list = new List<EquationNode>();
		while (result != null)
		{
			list.Add(result);
			result = result.method_6() as EquationNode;
		}
		// Later matches overwrite earlier ones, so the farthest qualifying ancestor wins.
		foreach (var e in list)
		{
			if (e.Context().Kind() != 0)
			{
				result = e;
			}
		}
		// The while loop only ends on null, so result is non-null here only if the foreach found a
		// match.
		if (result == null)
		{
			return this;
		}
		return result;
	}
	/// <summary>
	/// Counts parent equations whose scope kind is none of 0, const_1, const_6 or const_8, and
	/// returns true as soon as the count reaches two. The walk stops at the first non-equation
	/// parent.
	/// </summary>
	internal bool HasMultipleSignificantAncestors()
	{
		var result = method_6() as EquationNode;
		int num = 0;
		while (result != null)
		{
			if (result.Context().Kind() != 0 && result.Context().Kind() != ElementKind.const_1 && result.Context().Kind() != ElementKind.const_6 && result.Context().Kind() != ElementKind.const_8)
			{
				num++;
			}
			if (num > 1)
			{
				return true;
			}
			result = result.method_6() as EquationNode;
		}
		return false;
	}
	/// <summary>
	/// Starts from the kind name and a space, then adds one number per level, from this node
	/// upward: how many non-null siblings the node has under its parent. A node with 2 siblings,
	/// whose parent has 3 siblings under the root, yields "name 2.3". The root adds no number.
	/// </summary>
	internal string GetPathLabel()
	{
		var result = new StringBuilder(Document.smethod_0(GetKind()));
		result.Append(' ');
		Document node = this;
		while (node != null)
		{
			if (node.method_6() == null)
			{
				break;
			}
			var num = 0;
			// The enumerator is disposed in finally, the same way a foreach would dispose it.
			var enumerator = node.method_6().Children().GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					var current = enumerator.Current;
					if (current != null && current != (object)node)
					{
						num++;
					}
				}
			}
			finally
			{
				var disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			// Only this node's own level gets no leading dot.
			result.AppendFormat("{0}{1}", (node == this ? "" : "."), num);
			node = node.method_6();
		}
		return result.ToString();
	}
	internal override void Initialize(Document2 document, TextVisitor visitor)
	{
		base.Initialize(document, visitor);
	}
	public override NodeKind2 Kind()
	{
		return NodeKind2.const_49;
	}
	/// <summary>
	/// The cast throws InvalidCastException if the parent is of another type. A null parent yields
	/// null.
	/// </summary>
	public Paragraph2 GetParentElement()
	{
		return (Paragraph2) method_6();
	}
	/// <summary>
	/// Loads string_1 as an XSLT stylesheet, applies it to string_0 and returns the output as a
	/// fragment without an XML declaration.
	/// </summary>
	private string TransformXml(string string_0, string string_1)
	{
		XmlReader xmlReader = XmlReader.Create(new MemoryStream(Encoding.UTF8.GetBytes(string_0)));
		XmlReader xReader = XmlReader.Create(new MemoryStream(Encoding.UTF8.GetBytes(string_1)));
		XslCompiledTransform xslCompiledTransform = new XslCompiledTransform();
		xslCompiledTransform.Load(xReader);
		StringBuilder sb = new StringBuilder();
		XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
		xmlWriterSettings.ConformanceLevel = ConformanceLevel.Fragment;
		xmlWriterSettings.OmitXmlDeclaration = true;
		XmlWriter result = XmlWriter.Create(sb, xmlWriterSettings);
		xslCompiledTransform.Transform(xmlReader, result);
		return sb.ToString();
	}
	/// <summary>
	/// Markup whose root already has a namespace is returned unchanged. Otherwise every element is
	/// rewritten into the MathML namespace with the "mml" prefix, and its attributes and text are
	/// copied. Node types not handled in the switch are dropped.
	/// </summary>
	private string AddMathMLNamespace(string string_0)
	{
		var text = "mml";
		var text2 = "http://www.w3.org/1998/Math/MathML";
		string result;
		using (var xmlReader = XmlReader.Create(new MemoryStream(Encoding.UTF8.GetBytes(string_0))))
		{
			// Skips the declaration and whitespace so that the namespace check sees the root
			// element.
			xmlReader.MoveToContent();
			if (!string.IsNullOrEmpty(xmlReader.NamespaceURI))
			{
				result = string_0;
			}
			else
			{
				using (var memoryStream = new MemoryStream())
				{
					var settings = new XmlWriterSettings();
					var xmlWriter = XmlWriter.Create(memoryStream, settings);
					using (xmlWriter)
					{
						// Each pass handles the current node, then Read advances the reader.
						while (!xmlReader.EOF)
						{
							switch (xmlReader.NodeType)
							{
							case XmlNodeType.EndElement:
								xmlWriter.WriteEndElement();
								break;
							case XmlNodeType.Element:
								xmlWriter.WriteStartElement(text, xmlReader.LocalName, text2);
								// Attributes keep their own prefix and namespace. Only element
								// names move into the MathML namespace.
								while (xmlReader.MoveToNextAttribute())
								{
									xmlWriter.WriteAttributeString(xmlReader.Prefix, xmlReader.LocalName, xmlReader.NamespaceURI, xmlReader.Value);
								}
								// Moves back to the element so that IsEmptyElement describes it
								// and not the last attribute.
								xmlReader.MoveToElement();
								// A self-closing element has no EndElement node, so it must be
								// closed here or the output would nest wrongly.
								if (xmlReader.IsEmptyElement)
								{
									xmlWriter.WriteEndElement();
								}
								break;
							case XmlNodeType.Attribute:
								xmlWriter.WriteAttributeString(xmlReader.LocalName, xmlReader.Value);
								break;
							case XmlNodeType.Text:
								xmlWriter.WriteString(xmlReader.Value);
								break;
							default:
								break;
							}
							xmlReader.Read();
						}
					}
					// Disposing the writer at the end of the using block flushes it, so the stream
					// holds the full output before it is rewound.
					memoryStream.Position = 0L;
					var streamReader = new StreamReader(memoryStream, Encoding.UTF8);
					result = streamReader.ReadToEnd();
				}
			}
		}
		return result;
	}
	/// <summary>
	/// Clones the stylesheet's own output settings, so its output method and indentation are kept.
	/// Only fragment conformance and the omitted declaration are forced.
	/// </summary>
	private string ApplyStylesheet(string string_0, Stream stream_0)
	{
		string result;
		using (var xmlReader = XmlReader.Create(new MemoryStream(Encoding.UTF8.GetBytes(string_0))))
		{
			var xslCompiledTransform = new XslCompiledTransform();
			xslCompiledTransform.Load(XmlReader.Create(stream_0));
			using (var memoryStream = new MemoryStream())
			{
				var xmlWriterSettings = xslCompiledTransform.OutputSettings.Clone();
				xmlWriterSettings.ConformanceLevel = ConformanceLevel.Fragment;
				xmlWriterSettings.OmitXmlDeclaration = true;
				var xmlWriter = XmlWriter.Create(memoryStream, xmlWriterSettings);
				xslCompiledTransform.Transform(xmlReader, xmlWriter);
				memoryStream.Seek(0, SeekOrigin.Begin);
				result= new StreamReader(memoryStream, Encoding.UTF8).ReadToEnd();
			}
		}
		return result;
	}
	private string MathMLToOmml(string string_0)
	{
		// Puts bare MathML into the MathML namespace before the stylesheet is applied. Markup that
		// already has a namespace passes through unchanged.
		string_0 = AddMathMLNamespace(string_0);
		var manifestResourceStream = ResourceHelper.GetStream("MellaRio.Core.Converter.General.Word.Resources.MML2OMML.XSL");
		return ApplyStylesheet(string_0, manifestResourceStream);
	}
	private string OmmlToMathML(string string_0)
	{
		var manifestResourceStream = ResourceHelper.GetStream("MellaRio.Core.Converter.General.Word.Resources.OMML2MML.XSL");
		return ApplyStylesheet(string_0, manifestResourceStream);
	}
	/// <summary>
	/// Returns the inner XML of the body wrapper, which includes the math element itself. Returns
	/// an empty string when the first child is not math.
	/// </summary>
	internal string GetMathMLInnerXml(string string_0)
	{
		var xmlElement = LatexToXml(string_0);
		if (xmlElement.FirstChild.LocalName.Equals("math"))
		{
			return xmlElement.InnerXml;
		}
		return string.Empty;
	}
	/// <summary>
	/// Takes only the content inside the math element and removes the default-namespace declaration
	/// text by splitting on it. Each piece is trimmed of spaces and the pieces are joined: `&lt;mi
	/// xmlns="…"&gt;x&lt;/mi&gt;` becomes `&lt;mi&gt;x&lt;/mi&gt;`.
	/// </summary>
	internal string GetMathMLCompactXml(string string_0)
	{
		var xmlElement = LatexToXml(string_0);
		if (xmlElement.FirstChild.LocalName.Equals("math"))
		{
			var array = xmlElement.FirstChild.InnerXml.Split(new string[]
			{
				"xmlns=\"http://www.w3.org/1998/Math/MathML\""
			}, StringSplitOptions.RemoveEmptyEntries);
			var stringBuilder = new StringBuilder();
			var array2 = array;
			for (int i = 0; i < array2.Length; i++)
			{
				var text = array2[i];
				stringBuilder.Append(text.Trim(' '));
			}
			return stringBuilder.ToString();
		}
		return string.Empty;
	}
	private XmlElement LatexToXml(string string_0)
	{
		// Adds only the delimiters that are missing, so input already wrapped in $ is not wrapped
		// again.
		if (!string_0.StartsWith("$"))
		{
			string_0 = "$" + string_0;
		}
		if (!string_0.EndsWith("$"))
		{
			string_0 += "$";
		}
		var settings = new ParserBuilder().method_2();
		var input = new TokenSource(string_0);
		var parser = new Parser(settings, input);
		var builder = new ExpressionBuilder(settings);
		var value = builder.method_1(parser);
		var optimizer = new Optimizer(settings);
		optimizer.method_0(value);
		var xmlDocument = new XmlDocument();
		// The rendered MathML goes under a body element in namespace MathMLNamespaces.string_7.
		// Callers look at its first child.
		var xmlElement = xmlDocument.CreateElement("body", MathMLNamespaces.string_7);
		xmlDocument.AppendChild(xmlElement);
		var renderOptions = CreateRenderOptions();
		var renderer = new ExpressionRenderer(settings, renderOptions);
		renderer.method_0(xmlElement, value.method_0());
		return xmlElement;
	}
	public void LoadMathML(string string_0)
	{
		// Null or empty input leaves the node unchanged.
		if (string.IsNullOrEmpty(string_0))
		{
			return;
		}
		var omml = MathMLToOmml(string_0);
		using (var xmlTextReader = new XmlTextReader(new MemoryStream(Encoding.UTF8.GetBytes(omml))))
		{
			FormulaReader.smethod_2(xmlTextReader, this);
		}
	}
	public void LoadFromLatex(string string_0)
	{
		// The text is wrapped in $ here, so LatexToXml adds nothing. If no math element is
		// produced, the empty result makes LoadMathML return without loading anything.
		string latex = "$" + string_0 + "$";
		var latex2 = GetMathMLInnerXml(latex);
		LoadMathML(latex2);
	}
	internal MathParagrahRenderer BuildLayoutRoot()
	{
		// Stores the layout box in class632_0, where Render reads it.
		class632_0 = new LayoutBuilder().method_3(this);
		return ((MathParagrahRow)this.class632_0.method_14()).GetRenderer() as MathParagrahRenderer;
	}
	/// <summary>
	/// Fits the image into a canvas int_2 wide and int_1 high, keeping its aspect ratio, centering
	/// it on a transparent background and never enlarging it. A 400×100 image in a 200×200 canvas
	/// becomes 200×50, drawn at (0, 75).
	/// </summary>
	private Bitmap ResizeBitmap(Bitmap bitmap_0, int int_1, int int_2)
	{
		Image image = bitmap_0;
		int width = 0;
		int height = 0;
		var width2 = image.Width;
		var height2 = image.Height;
		if (height2 <= int_1 && width2 <= int_2)
		{
			width = width2;
			height = height2;
		}
		else if (width2 * int_1 > height2 * int_2)
		{
			width = int_2;
			height = int_2 * height2 / width2;
		}
		else
		{
			height = int_1;
			width = width2 * int_1 / height2;
		}
		var bitmap = new Bitmap(int_2, int_1);
		var graphics = Graphics.FromImage(bitmap);
		graphics.Clear(Color.Transparent);
		graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
		graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
		graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
		graphics.DrawImage(image, new Rectangle((int_2 - width) / 2, (int_1 - height) / 2, width, height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel);
		graphics.Dispose();
		var encoderParameters = new EncoderParameters();
		var value = new long[1];
		value[0] = 100L;
		var encoderParameter = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, value);
		encoderParameters.Param[0] = encoderParameter;
		// The source bitmap is disposed, so callers must not use it after this call.
		image.Dispose();
		return bitmap;
	}
	private Image CreateImage(SizeF sizeF_0, MellaRio.ImageType imageType_0, MemoryStream memoryStream_0, int int_1, GraphicsUnit graphicsUnit_0)
	{
		// The float size is truncated to int. When the unit is Point, it is converted through the
		// unit provider instead.
		var int0 = (int) sizeF_0.Width;
		var int2 = (int) sizeF_0.Height;
		if (graphicsUnit_0 == GraphicsUnit.Point)
		{
			int0 = (int)UnitConjalleTrorovider.smethod_1().method_2(sizeF_0.Width, UnitKind.const_6);
			int2 = (int)UnitConjalleTrorovider.smethod_1().method_2(sizeF_0.Height, UnitKind.const_6);
		}
		if ((imageType_0 != MellaRio.ImageType.Bitmap) && (imageType_0 != MellaRio.ImageType.Metafile))
		{
			throw new ArgumentOutOfRangeException("imageType");
		}
		// One pixel is added to each truncated side, so 10.7×5.2 gives an 11×6 bitmap with a
		// 32-bit ARGB pixel format.
		var sender = new Bitmap(int0 + 1, int2 + 1, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
		ImageHelper.SetResolution(sender, sender.HorizontalResolution, sender.VerticalResolution);
		return sender;
	}
	private 
	RenderOptions CreateRenderOptions()
	{
		var options = new 
		RenderOptions();
		options.vmethod_25(true);
		options.vmethod_15(true);
		return 
		options;
	}
	/// <summary>
	/// Serializes this node into memory, rewinds the stream and reads it as UTF-8. It then converts
	/// the result with the OMML2MML stylesheet. An empty serialization returns an empty string
	/// without running the stylesheet.
	/// </summary>
	public string ToMathMLString()
	{
		string result = string.Empty;
		using (var mem = new MemoryStream())
		{
			ElementSerializer.smethod_0(mem, this);
			mem.Position = 0;
			StreamReader reader = new StreamReader(mem, Encoding.UTF8);
			result = reader.ReadToEnd();
		}
		if (!string.IsNullOrEmpty(result))
		{
			return OmmlToMathML(result);
		}
		return string.Empty;
	}
	internal bool EvaluateProcessAction(LayoutBuilder builder)
	{
		// const_0 visits the children and then lets the post-process result decide. const_1
		// returns true without visiting the children or running the post-process step. const_2
		// returns false.
		switch (RunPreProcess(builder))
		{
		case ProcessAction.const_0:
			if (!CanProcessChildren(builder))
			{
				return false;
			}
			return IsContinueAction(RunPostProcess(builder));
		case ProcessAction.const_1:
			return true;
		case ProcessAction.const_2:
			return false;
		default:
			throw new InvalidOperationException("Unknown process action.");
		}
	}
	internal bool CanProcessChildren(LayoutBuilder builder)
	{
		Document node = Children().method_6();
		while (node != null)
		{
			// The next sibling is read before the visitor runs, so the walk goes on from the
			// sibling that followed the node when its visit began.
			var next = (Document)node.method_8();
			var action = ProcessAction.const_0;
			var kind = node.GetKind();
			if (kind == NodeKind2.const_16)
			{
				action = builder.vmethod_0((ElementRef)node);
			}
			else
			{
				if (kind == NodeKind2.const_4)
				{
					action = builder.vmethod_1((Paragraph2)node);
				}
				else
				{
					// A nested equation that returns true leaves action at const_0, so the walk
					// continues. Other node kinds are skipped the same way.
					if (kind == NodeKind2.const_49 && !((EquationNode)node).EvaluateProcessAction(builder))
					{
						return false;
					}
				}
			}
			if (!IsContinueAction(action))
			{
				return false;
			}
			node = next;
		}
		return true;
	}
	/// <summary>
	/// const_0 and const_1 mean continue, const_2 means stop, and any other value throws.
	/// </summary>
	internal static bool IsContinueAction(ProcessAction action)
	{
		switch (action)
		{
		case ProcessAction.const_0:
		case ProcessAction.const_1:
			return true;
		case ProcessAction.const_2:
			return false;
		default:
			throw new InvalidOperationException("Unknown process action.");
		}
	}
	internal void Render(Graphics graphics_0, bool bool_4)
	{
		var painter = new MathParagrahPainter();
		// Throws NullReferenceException if neither BuildLayoutRoot nor MeasureSize has set the
		// layout box.
		var mathParagrahRenderer = ((MathParagrahRow)this.class632_0.method_14()).GetRenderer() as MathParagrahRenderer;
		painter.Draw((MathParagrahRow)mathParagrahRenderer, graphics_0);
	}
	private SizeF MeasureSize()
	{
		// The builder and layout are created only once. Later calls measure whatever box
		// class632_0 holds, including one set through SetLayout.
		if (class652_0 == null)
		{
			class652_0 = new 
			LayoutBuilder();
			this.class632_0 = class652_0.method_3(this);
		}
		return new SizeF(class632_0.method_26().Width, class632_0.method_26().Height);
	}
	public override ItemCollectionBase Attributes()
	{
		return Properties();
	}
	internal ItemCollection4 Properties()
	{
		return class598_1;
	}
	internal NodeScope Context()
	{
		return class568_0;
	}
	internal void SetContext(NodeScope scope)
	{
		class568_0 = scope;
	}
	internal LayoutBox Layout()
	{
		return class632_0;
	}
	internal void SetLayout(LayoutBox layout)
	{
		class632_0 = layout;
	}
	internal DrawingShape Format()
	{
		return class1065_0;
	}
	internal void SetFormat(DrawingShape shape)
	{
		class1065_0 = shape;
	}
	internal RectangleF Bounds()
	{
		return rectangleF_0;
	}
	internal void SetBounds(RectangleF bounds)
	{
		rectangleF_0 = bounds;
	}
	internal 
	ColumnAlignment ResolveCategory()
	{
		// Stays const_0 without a scope, and for any value not matched below.
		var alignment = ColumnAlignment.const_0;
		if (Context() != null)
		{
			// A fraction scope decides from its column alignment, with const_0 and const_1 both
			// mapping to const_1. Any other scope falls back to the shape's fill mode.
			var fraction = Context() as FractionElement;
			if (fraction != null)
			{
				switch (fraction.ColumnAlign())
				{
				case ColumnAlign2.const_0:
				case ColumnAlign2.const_1:
					alignment = ColumnAlignment.const_1;
					break;
				case ColumnAlign2.const_2:
					alignment = ColumnAlignment.const_2;
					break;
				case ColumnAlign2.const_3:
					alignment = ColumnAlignment.const_3;
					break;
				}
			}
			else
			{
				if (class1065_0 != null)
				{
					switch (class1065_0.FillMode())
					{
					case TextAlignment2.const_8:
						alignment = ColumnAlignment.const_3;
						break;
					case TextAlignment2.const_7:
						alignment = ColumnAlignment.const_2;
						break;
					case TextAlignment2.const_1:
						alignment = ColumnAlignment.const_1;
						break;
					}
				}
			}
		}
		return 
		alignment;
	}
}
