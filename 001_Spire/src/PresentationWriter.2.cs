/*
 * WriteBody reads the element reached through RootElementName. It builds SlideWriter and
 * ChartWriter2 only when their marker names resolve, and keeps the sldMasterId and extLst nodes
 * unchanged. Each recognized child element becomes a SectionNode or ParagraphNode that reads
 * itself and joins Sections or Paragraphs. A second pass marks each section whose background key
 * matches a repeated paragraph. WriteContent emits everything in a fixed order, and FindByKey
 * looks paragraphs up by that key.
 */
using System.Collections;
using System.Xml;
partial class PresentationWriter
{
	internal SlideWriter SlideSerializer;
	internal ChartWriter2 ChartSerializer;
	internal BlipFillData TableSerializer;
	internal static string RootElementName = "sldMasterIdLst";
	internal ArrayList Sections = new ArrayList();
	internal ArrayList Paragraphs = new ArrayList();
	internal XmlElementNode CurrentContext;
	internal void WriteBody(XmlElementNode A_0)
	{
		A_0 = A_0.ᜀ(RootElementName, A_0.NamespaceURI);
		if (A_0.ᜀ(SlideWriter.ᜇ, A_0.NamespaceURI) != null)
		{
			SlideSerializer = new SlideWriter();
			SlideSerializer.ᜁ(A_0);
		}
		CurrentContext = A_0.ᜀ("sldMasterId", A_0.NamespaceURI);
		if (A_0.ᜀ(ChartWriter2.ᜂ, A_0.NamespaceURI) != null)
		{
			ChartSerializer = new ChartWriter2();
			ChartSerializer.ᜁ(A_0);
		}
		TableSerializer = (BlipFillData)(object)A_0.ᜀ("extLst", A_0.NamespaceURI);
		Paragraphs.Clear();
		// Flag a covers the cNvSpPr and nvSpPr kinds, and b covers the nvGraphicFramePr and
		// nvPicPr kinds. The first element of a group leaves IsLoaded unset, and every later one
		// in that group gets IsLoaded true. For example, nvSpPr followed by cNvSpPr marks only the
		// cNvSpPr paragraph.
		bool a = false;
		bool b = false;
		foreach (XmlNode A_1 in A_0)
		{
			XmlElementNode A_2 = A_1 as XmlElementNode;
			if (A_2 == null)
			{
				continue;
			}
			SectionNode x = null;
			ParagraphNode y = null;
			switch (A_2.LocalName)
			{
				case "noChart":
				{
					x = new ShapeFill();
					break;
				}
				case "cNvCxnSpPr":
				{
					x = new ImageShape();
					break;
				}
				case "nvGrpSpPr":
				{
					x = new ChartShape2();
					break;
				}
				case "pRichText":
				{
					x = new Line3DChart();
					break;
				}
				case "noRows":
				{
					x = new ShapeEffects2();
					break;
				}
				case "noPhoto":
				{
					x = new HyperlinkRun();
					break;
				}
				case "cNvGrpSpPr":
				{
					x = new ShapeOutline();
					break;
				}
				case "noGrp":
				{
					x = new NotesSlide2();
					break;
				}
				case "nvPr":
				{
					x = new ConnectorShape2();
					break;
				}
				case "cNvGraphicFramePr":
				{
					x = new VaryColorsChartSerializer();
					break;
				}
				case "sldAll":
				{
					x = new TitleShape();
					break;
				}
				case "cNvPr":
				{
					x = new SurfaceChartSerializer();
					break;
				}
				case "cNvPicPr":
				{
					x = new DoughnutChartSerializer();
					break;
				}
				case "noSp":
				{
					x = new AutoShape();
					break;
				}
				case "noCxnSp":
				{
					x = new ChartGroupNode();
					break;
				}
				case "nvCxnSpPr":
				{
					x = new EmptyRun();
					break;
				}
				case "nvGraphicFramePr":
				{
					y = new ListParagraph();
					if (b)
					{
						y.IsLoaded = true;
					}
					else
					{
						b = true;
					}
					break;
				}
				case "cNvSpPr":
				{
					y = new ValueAxisSerializer();
					if (a)
					{
						y.IsLoaded = true;
					}
					else
					{
						a = true;
					}
					break;
				}
				case "nvPicPr":
				{
					y = new ParagraphBreak();
					if (b)
					{
						y.IsLoaded = true;
					}
					else
					{
						b = true;
					}
					break;
				}
				case "nvSpPr":
				{
					y = new SpecialElementParser();
					if (a)
					{
						y.IsLoaded = true;
					}
					else
					{
						a = true;
					}
					break;
				}
			}
			// Elements with no matching case leave x and y null and are not kept, so WriteContent
			// never emits them.
			if (x != null)
			{
				x.ReadXml(A_2);
				Sections.Add(x);
			}
			else if (y != null)
			{
				y.ReadFrom(A_2);
				Paragraphs.Add(y);
			}
		}
		foreach (SectionNode A_3 in Sections)
		{
			// The key comes from the section's first eyz entry; with no entries it stays 0 and
			// matches paragraphs whose key is 0.
			int A_4 = 0;
			if (A_3.eyz.Count > 0)
			{
				A_4 = (A_3.eyz[0] as BackgroundFillParser).zbn;
			}
			foreach (ParagraphNode A_5 in Paragraphs)
			{
				// Only paragraphs marked IsLoaded count, and the first match ends the search for
				// this section.
				if (A_5.BackgroundFill.zbn == A_4 && A_5.IsLoaded)
				{
					A_3.ezb = true;
					break;
				}
			}
		}
	}
	internal void WriteContent(XmlElementNode A_0)
	{
		// Output order is chart part, all sections, all paragraphs, slide part, extLst, then
		// sldMasterId, whatever order the children were read in.
		A_0 = A_0.ᜇ(RootElementName, A_0.NamespaceURI);
		if (ChartSerializer != null)
		{
			ChartSerializer.ᜀ(A_0);
		}
		foreach (SectionNode A_1 in Sections)
		{
			A_1.WriteXml(A_0);
		}
		foreach (ParagraphNode A_2 in Paragraphs)
		{
			A_2.WriteTo(A_0);
		}
		if (SlideSerializer != null)
		{
			SlideSerializer.ᜀ(A_0);
		}
		if (TableSerializer != null)
		{
			A_0.AppendChild(TableSerializer);
		}
		if (CurrentContext != null)
		{
			A_0.AppendChild(CurrentContext);
		}
	}
	internal SectionNode FirstSection
	{
		get
		{
			if (Sections.Count > 0)
			{
				return (SectionNode)Sections[0];
			}
			return null;
		}
		set
		{
			// Replaces the first section when one exists, otherwise adds value as the only entry.
			if (Sections.Count > 0)
			{
				Sections[0] = value;
			}
			else
			{
				Sections.Add(value);
			}
		}
	}
	/// <summary>
	/// Returns the BackgroundFill of the first paragraph whose zbn equals A_0, or null when none
	/// matches.
	/// </summary>
	internal BackgroundFillParser FindByKey(int A_0)
	{
		foreach (ParagraphNode A_2 in Paragraphs)
		{
			if (A_0 == A_2.BackgroundFill.zbn)
			{
				return A_2.BackgroundFill;
			}
		}
		return null;
	}
}
