/*
 * Classifies the node at the cursor's position by setting boolean fields, picking one field of
 * each pair by whether cursor.ajqh() is false; fields are only ever set to true and never cleared,
 * so values build up over repeated calls.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal class FormulaFlagReader
{
	internal bool IsArray;

	internal bool IsBoolean;

	internal bool IsError;

	internal bool IsNumber;

	internal bool IsString;

	internal bool IsReference;

	internal bool IsName;

	internal bool IsMissing;

	internal bool IsEmpty;

	internal bool IsDeleted;

	internal void ApplyFlags(FormulaCursor cursor)
	{
		FormulaNode2 node = cursor.ajqd();
		// Either predicate ends the call before any field changes.
		if (FormulaPredicates.aliw(node))
		{
			return;
		}
		if (FormulaPredicates.aljg(node))
		{
			return;
		}
		IsEmpty = true;
		// When flag is true the error, string, name and array fields are set; otherwise the
		// number, reference, missing and boolean fields are.
		bool flag = !cursor.ajqh();
		string text = null;
		if (FormulaPredicates.alja(node) || FormulaPredicates.aljd(node))
		{
			string prefix = null;
			CellReferenceUtil.ambr(cursor.ajqd(), out prefix, out text);
			if (prefix == RecordTableEnumerator.b("", 12))
			{
				if (flag)
				{
					IsError = true;
				}
				else
				{
					IsNumber = true;
				}
			}
		}
		else if (FormulaPredicates.aljh(node))
		{
			text = CellReferenceUtil.amdg(cursor.ajqd());
		}
		else if (FormulaPredicates.alis(node) || FormulaPredicates.alje(node))
		{
			if (flag)
			{
				IsString = true;
			}
			else
			{
				IsReference = true;
			}
		}
		if (text == RecordTableEnumerator.b("", 12))
		{
			if (flag)
			{
				IsName = true;
			}
			else
			{
				IsMissing = true;
			}
		}
		if (flag)
		{
			IsArray = true;
		}
		else
		{
			IsBoolean = true;
		}
		if (FormulaPredicates.aliz(node))
		{
			IsDeleted = true;
		}
	}
}
