using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace MellaRio.Core
{
	/// <summary>The members of IXLSRange whose types no built file declares yet; out of the build until they exist.</summary>
	public partial interface IXLSRange
	{
		IBorders Borders { get; }

		MellaRio.CellRange[] Cells { get; }

		MellaRio.Core.IHyperLinks Hyperlinks { get; }

		MellaRio.HorizontalAlignType HorizontalAlignment { get; set; }

		MellaRio.Core.IStyle Style { get; set; }

		MellaRio.Core.IWorksheet Worksheet { get; }

		MellaRio.ConditionalFormats ConditionalFormats { get; }

		MellaRio.Validation DataValidation { get; }

		MellaRio.Core.ICommentShape Comment { get; }

		MellaRio.Core.IRichTextString RichText { get; }

		MellaRio.BuiltInStyles? BuiltInStyle { get; set; }
	}
}
