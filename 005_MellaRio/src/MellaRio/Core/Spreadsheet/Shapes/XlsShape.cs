using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.XmlSerialization;

namespace MellaRio.Core.Spreadsheet.Shapes
{
	/// <summary>
	/// A worksheet shape as the drawing readers fill it and the writers read it back: its id, name, alternative
	/// text, visibility, the relation of its hyperlink, its shape-type instance, and the raw XML of the child
	/// elements kept to be written back as read. Written from its callers.
	/// </summary>
	public partial class XlsShape
	{
		private readonly Dictionary<string, string> preservedXml = new Dictionary<string, string>();

		internal int ShapeId { get; set; }

		internal string Name { get; set; }

		internal string AlternativeText { get; set; }

		internal bool Visible { get; set; }

		/// <summary>The relation the shape's hyperlink points through (set with IsHyperlink).</summary>
		internal RelationEntry ImageRelation { get; set; }

		internal bool IsHyperlink { get; set; }

		/// <summary>The shape-type number the drawing records give as the shape's instance.</summary>
		internal int Instance { get; set; }

		/// <summary>Child elements kept as raw XML, by element name.</summary>
		internal Dictionary<string, string> dvm
		{
			get { return preservedXml; }
		}
	}
}
