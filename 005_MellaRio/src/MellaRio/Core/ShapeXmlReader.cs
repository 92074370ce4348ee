/*
 * Reads a drawing element from an XmlTextReader and builds one shape object for each non-empty
 * spPr child in the shape namespace, skipping every other node. ReadShape fills a shape from its
 * own attributes and then from its children, handing one child to ReadProperties. ParseBool and
 * ParseDouble turn attribute text into values. Initialize must run first, because it interns the
 * namespace strings used by the ReferenceEquals test and checks the root element.
 */
using System;
using System.Xml;
using System.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.ThreadComment;
namespace MellaRio.Core{
	using MellaRio.Core.Spreadsheet.Collections;
	class ShapeXmlReader{
		string shapeNamespace;
		string secondNamespace;
		string thirdNamespace;
		/// <summary>
		/// Returns null for an empty root; otherwise returns a list, which may be empty. The root's
		/// end element is left unread.
		/// </summary>
		internal ArrayList ReadShapes(XmlTextReader reader){
			Initialize(reader);
			if(reader.IsEmptyElement)
			{
				return null;
			}
			ArrayList shapes=new ArrayList();
			reader.Read();
			while(reader.NodeType!=XmlNodeType.EndElement){
				reader.MoveToContent();
				if(reader.NodeType!=XmlNodeType.Element)
				{
					reader.Skip();
					continue;
				}
				// ReferenceEquals is enough because the reader returns names from the same name
				// table the namespace was added to. Empty spPr elements are skipped because
				// ReadShape expects an end element after the content.
				if(object.ReferenceEquals(reader.NamespaceURI,shapeNamespace)&&reader.LocalName==("spPr")&&!reader.IsEmptyElement)
				{
					sprῶ shape=ReadShape(reader);
					shapes.Add(shape);
				}
				else
				{
					reader.Skip();
				}
			}
			return shapes;
		}
		sprῶ ReadShape(XmlTextReader reader){
			sprῶ shape=new sprῶ();
			if(reader.HasAttributes)
			{
				while(reader.MoveToNextAttribute()){
					if(reader.LocalName==("rot"))
					{
						shape.ᜀ(reader.Value);
					}
					else if(reader.LocalName==("spid"))
					{
						shape.ᜂ=reader.Value;
					}
					else if(reader.LocalName==("cNvSpPr"))
					{
						shape.ᜄ=reader.Value!="spid";
					}
				}
				// Returns to the element so the following Read steps into its children rather than
				// onward from the last attribute.
				reader.MoveToElement();
			}
			reader.Read();
			while(reader.NodeType!=XmlNodeType.EndElement){
				reader.MoveToContent();
				if(reader.LocalName==("nvSpPr"))
				{
					ReadProperties(reader,shape);
				}
				else if(reader.LocalName==(""))
				{
					// The attribute is taken before Skip, which moves the reader off this element.
					string flag=reader.GetAttribute("spid");
					reader.Skip();
					if(flag!=null)
					{
						shape.ᜅ=ParseBool(flag);
					}
				}
				else
				{
					reader.Skip();
				}
			}
			// Consumes the shape's end element so the caller's loop sees the next sibling.
			reader.ReadEndElement();
			return shape;
		}
		void ReadProperties(XmlTextReader reader,sprῶ shape){
			if(reader.HasAttributes)
			{
				while(reader.MoveToNextAttribute()){
					if(reader.LocalName==(""))
					{
						shape.ᜁ=reader.Value;
					}
					else if(reader.LocalName==(""))
					{
						shape.ᜃ=reader.Value;
					}
					else if(reader.LocalName==(""))
					{
						shape.ᜈ=ParseDouble(reader.Value);
					}
					else if(reader.LocalName==(""))
					{
						shape.ᜉ=ParseDouble(reader.Value);
					}
					else if(reader.LocalName==("off"))
					{
						shape.ᜊ=ParseDouble(reader.Value);
					}
					else if(reader.LocalName==("xfrm"))
					{
						shape.ᜋ=ParseDouble(reader.Value);
					}
					else if(reader.LocalName==(""))
					{
						shape.ᜍ=ParseDouble(reader.Value);
					}
					else if(reader.LocalName==(""))
					{
						shape.ᜌ=ParseDouble(reader.Value);
					}
					else if(reader.LocalName==("prstGeom"))
					{
						shape.ᜄ=ParseBool(reader.Value);
					}
					else if(reader.LocalName==(""))
					{
						shape.ᜆ=ParseBool(reader.Value);
					}
					else if(reader.LocalName==("hfPr"))
					{
						shape.ᜇ=ParseBool(reader.Value);
					}
				}
				reader.MoveToElement();
			}
			// Only attributes are used here; Skip passes over the whole element, children
			// included.
			reader.Skip();
		}
		/// <summary>
		/// f, t, 1 and 0 must match exactly, while off and on ignore case, so ON gives true but T
		/// throws. A null value throws at ToLower.
		/// </summary>
		internal static bool ParseBool(string value){
			if(value==("f"))
			{
				return false;
			}
			if(value.ToLower()==("off"))
			{
				return false;
			}
			if(value==("t"))
			{
				return true;
			}
			if(value.ToLower()==("on"))
			{
				return true;
			}
			if(value==("1"))
			{
				return true;
			}
			if(value==("0"))
			{
				return false;
			}
			throw new xf(bsc.ᜆ,""+value);
		}
		/// <summary>
		/// With the first suffix, a number part of 131072 gives 2; with the second, 50 gives 0.5.
		/// Any parse failure is swallowed and yields 0.
		/// </summary>
		internal static double ParseDouble(string value){
			double result=0d;
			try{
				if(value.EndsWith(""))
				{
					value=value.Substring(0,value.Length-1);
					double fixedValue=bcs.ᝍ(value);
					result=fixedValue / 65536d;
				}
				else if(value.EndsWith(""))
				{
					value=value.Substring(0,value.Length-1);
					double percentValue=bcs.ᝍ(value);
					result=percentValue * 0.01;
				}
				else
				{
					result=bcs.ᝍ(value);
				}
			}
			catch{
			}
			return result;
		}
		void Initialize(XmlTextReader reader){
			reader.WhitespaceHandling=WhitespaceHandling.Significant;
			XmlNameTable nameTable=reader.NameTable;
			shapeNamespace=nameTable.Add("");
			secondNamespace=nameTable.Add("");
			thirdNamespace=nameTable.Add("");
			reader.MoveToContent();
			// Anything other than a drawing root element stops the read with an exception.
			if(reader.NodeType!=XmlNodeType.Element||reader.LocalName!=("drawing"))
			{
				throw new xf(bsc.ᜆ,"");
			}
		}
	}
}
