/*
 * Builds four index-and-color references for a border code and works out a line width from the
 * line reference's index. The constructor gives every reference an empty index and a scheme color,
 * and CopyFrom then overwrites those existing objects from another set.
 */
#region Used Namespaces

using System;
using System.Linq;
using System.Drawing;

#endregion


namespace MellaRio.Core.Spreadsheet.Collections
{
	internal class BorderSet
	{
		internal BorderLine2 LineReference;

		internal BorderLine2 FontReference;

		internal BorderLine2 FillReference;

		internal BorderLine2 EffectReference;

		/// <summary>
		/// Maps the parsed index to a width: 0 gives 0, any value up to 1 (negatives included)
		/// gives 9525, and larger values give 25400; for example "3" returns 25400.
		/// </summary>
		internal int GetLineWidth(BinaryDocument document)
		{
			int index = NumberFormatter3.ParseInteger(LineReference.Index);
			if (index == 0)
			{
				return 0;
			}
			if (index <= 1)
			{
				return 9525;
			}
			return 25400;
		}

		/// <summary>
		/// Every other code also gets a shade stop of 50000 on the line color only.
		/// </summary>
		internal BorderSet(BorderCode code)
		{
			switch (code)
			{
			case BorderCode.Arc:
			case BorderCode.Line:
			case BorderCode.StraightConnector:
			case BorderCode.LeftBracket:
			case BorderCode.RightBracket:
			case BorderCode.LeftBrace:
			case BorderCode.RightBrace:
			case BorderCode.BracketPair:
			case BorderCode.BracePair:
				LineReference = new BorderLine2("");
				LineReference.Color.SetColor(BorderSide2.SchemeColor, 4);
				FillReference = new BorderLine2("");
				FillReference.Color.SetColor(BorderSide2.SchemeColor, 4);
				EffectReference = new BorderLine2("");
				EffectReference.Color.SetColor(BorderSide2.SchemeColor, 4);
				FontReference = new BorderLine2("");
				FontReference.Color.SetColor(BorderSide2.SchemeColor, 1);
				return;
			}
			LineReference = new BorderLine2("");
			LineReference.Color.SetColor(BorderSide2.SchemeColor, 4);
			LineReference.Color.ExtensionList().Add(new ColorStop(ExtensionKind.Shade, 50000));
			FillReference = new BorderLine2("");
			FillReference.Color.SetColor(BorderSide2.SchemeColor, 4);
			EffectReference = new BorderLine2("");
			EffectReference.Color.SetColor(BorderSide2.SchemeColor, 4);
			FontReference = new BorderLine2("");
			FontReference.Color.SetColor(BorderSide2.SchemeColor, 1);
		}

		/// <summary>
		/// Both sets need all four references, which the constructor always sets.
		/// </summary>
		internal void CopyFrom(BorderSet source)
		{
			LineReference.CopyFrom(source.LineReference);
			FontReference.CopyFrom(source.FontReference);
			FillReference.CopyFrom(source.FillReference);
			EffectReference.CopyFrom(source.EffectReference);
		}
	}
}
