using System.Collections.Generic;

namespace MellaRio.Core.Spreadsheet.Shapes
{
	/// <summary>
	/// A worksheet shape that holds text (text box, check box, option button ...), as the drawing
	/// readers fill it and the VML / DrawingML writers read it back: the text's alignment, rotation
	/// and lock, line spacing, the inset mode and style entries of its VML, the body properties kept
	/// as read, and whether it has a fill and a line. Written from its callers.
	/// </summary>
	public class TextBoxShapeBase : XlsShape
	{
		private readonly Dictionary<string, string> textVariables = new Dictionary<string, string>();

		private bool isTextLocked = true;
		private CommentHAlignType hAlignment = CommentHAlignType.Left;
		private CommentVAlignType vAlignment = CommentVAlignType.Top;
		private TextRotationType textRotation = TextRotationType.LeftToRight;
		private float lineSpacing = -1f;

		public bool IsTextLocked
		{
			get { return isTextLocked; }
			set { isTextLocked = value; }
		}

		public CommentHAlignType HAlignment
		{
			get { return hAlignment; }
			set { hAlignment = value; }
		}

		public CommentVAlignType VAlignment
		{
			get { return vAlignment; }
			set { vAlignment = value; }
		}

		public TextRotationType TextRotation
		{
			get { return textRotation; }
			set { textRotation = value; }
		}

		/// <summary>Whether the shape is filled (the writers then write its fill).</summary>
		internal bool HasFill { get; set; } = true;

		/// <summary>Whether the shape's outline is drawn.</summary>
		internal bool HasLineFormat { get; set; } = true;

		/// <summary>The VML inset mode of the text box (null: the writers write the default).</summary>
		internal string InsetMode { get; set; }

		/// <summary>The DrawingML body properties (attributes of bodyPr) kept as read.</summary>
		internal Dictionary<string, string> UnknownBodyProperties { get; set; }

		/// <summary>The line spacing of the text as read (-1 until the readers find one).</summary>
		internal float LineSpacing
		{
			get { return lineSpacing; }
			set { lineSpacing = value; }
		}

		internal float acc
		{
			get { return lineSpacing; }
			set { lineSpacing = value; }
		}

		internal float ParagraphSpacing
		{
			get { return lineSpacing; }
			set { lineSpacing = value; }
		}

		/// <summary>The VML style entries of the text (name and value) written after the shape's own.</summary>
		internal Dictionary<string, string> TextVariables
		{
			get { return textVariables; }
		}

		internal Dictionary<string, string> vw
		{
			get { return textVariables; }
		}
	}
}
