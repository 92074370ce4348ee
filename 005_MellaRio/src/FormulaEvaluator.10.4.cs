/*
 * Evaluates several spreadsheet functions from a parsed formula tree. Each method reads its
 * arguments from the parent node's child list and evaluates each one through EvaluateOperand2 with
 * the shared EvaluationContext. Problems are returned as ErrorValue objects, except that a wrong
 * argument count throws in EvaluateScalar and EvaluateDateFunction. FillResults builds three
 * index-aligned lists per argument, EvaluateScalar formats a value as text, and the two array
 * methods flatten row arrays of values and dates into matching sequences before calling a
 * calculator. EvaluateDateFunction turns two day serials and a basis code into a fraction of a
 * year.
 */
using System;
using System.Text;
using System.Collections;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEvaluator
{
	/// <summary>
	/// 求得各参数的值和公式文本
	/// </summary>
	private void FillResults(FormulaNode parentNode, EvaluationContext state, ArrayList plainList, ArrayList formulaList, ArgumentCollector array)
	{
		// With no child list there are no arguments, so all three output lists are left unchanged.
		if (parentNode.ᜃ() == null)
			return;

		for (int i = 0; i < parentNode.ᜃ().Count; i++)
		{
			FormulaNode node = (FormulaNode)parentNode.ᜃ()[i];
			// Each argument is evaluated once, and an ErrorValue result is passed through
			// ErrorConverter before it is stored in plainList.
			object obj = this.EvaluateOperand2(node, state);

			//如果是错误值，先转换
			if (obj != null && obj is ErrorValue)
				obj = ErrorConverter.ᜀ((ErrorValue)obj);

			//数组映射列表
			plainList.Add(obj);

			// The formula text is rebuilt from the node itself rather than from the value, so
			// formulaList stays index-aligned with plainList and the child list.
			StringBuilder formula_text = new StringBuilder();
			Engine.ola().ᜫ().ᜀ(formula_text, node, state.kcp(), state.ᜧ(), false);
			//添加到值公式映射列表
			formulaList.Add(formula_text.ToString());

			// A null placeholder is added so that the array collector still gains an entry for
			// this argument.
			if (node.ᜁ() == null)
			{
				array.ᜀ((ArrayOperand)null);
				continue;
			}

			// The collector count is taken before the array engine runs. If the engine adds
			// nothing, a null placeholder is added, so each argument adds at least one entry.
			int elementCount = array.Count;
			ArrayCalculationEngine.ᜀ(node.ᜁ(), 0, node.ᜁ().Length - 1, state.kcp(), state.ᜧ(), Engine.ola(), state.kco(), array, false, null, state.kco().ouz().ᜮ());
			if (array.Count == elementCount)
				array.ᜀ((ArrayOperand)null);
		}
	}

	/// <summary>
	/// 按指定格式把数值转换为文本
	/// </summary>
	/// <param name="parentNode">当前语法分析树结点</param>
	/// <param name="state">链</param>
	/// <returns>返回值</returns>
	private object EvaluateScalar(FormulaNode parentNode, EvaluationContext state)
	{
		// Exactly two arguments, value and format, are required. Any other count throws instead of
		// returning an error value.
		if (parentNode.ᜃ() == null || parentNode.ᜃ().Count != 2)
		{
			throw new FormulaException(ErrorCode2.ᜅ, RecordTableEnumerator.b("", 3) + state.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 3) + state.ᝀ());
		}

		FormulaNode node = (FormulaNode)parentNode.ᜃ()[0];
		object pValue = this.EvaluateOperand2(node, state);
		// An empty value becomes the number 0. An error value is returned before the format
		// argument is evaluated at all.
		if (pValue == null)
			pValue = 0d;
		else if (pValue is ErrorValue)
			return pValue;

		// isNumber decides whether numeric format handling applies. It is cleared for DateTime
		// values and for strings that the parser classifies as text.
		bool isNumber = true;
		switch (Type.GetTypeCode(pValue.GetType()))
		{
			// Booleans return fixed strings without looking at the format argument.
			case TypeCode.Boolean:
				if ((bool)pValue)
					return RecordTableEnumerator.b("", 3);
				return RecordTableEnumerator.b("", 3);
			case TypeCode.Double:
				break;
			case TypeCode.DateTime:
				isNumber = false;
				break;
			case TypeCode.String:
				string text = (string)pValue;
				// A string that FormulaParser2.ᜂ cannot parse is returned unchanged. Otherwise the
				// parsed value replaces the string.
				ValueSource source = FormulaParser2.ᜂ(text, Engine.ᜧ());
				if (source == null)
					return text;
				pValue = source.ᜅ();
				isNumber = !(source.ᜀ() == CellKind6.Text2);
				break;
			default:
				return pValue.ToString();
		}

		FormulaNode node2 = (FormulaNode)parentNode.ᜃ()[1];
		object pFormat = this.EvaluateOperand2(node2, state);
		// A missing format yields an empty string, a boolean format yields an error, and a numeric
		// format is used through its ToString text.
		if (pFormat == null)
			return "";
		if (pFormat is ErrorValue)
			return pFormat;

		string format = null;
		switch (Type.GetTypeCode(pFormat.GetType()))
		{
			case TypeCode.Boolean:
				return ErrorValue.ᜈ;
			case TypeCode.Double:
				format = pFormat.ToString();
				break;
			case TypeCode.String:
				format = (string)pFormat;
				break;
			default:
				return pFormat.ToString();
		}

		// This block applies only to numeric values whose format matches the EnumConverter.nwd
		// pattern, ignoring case.
		if (Regex.IsMatch(format, EnumConverter.nwd, RegexOptions.IgnoreCase) && isNumber)
		{
			if (format == RecordTableEnumerator.b("", 3) || format == RecordTableEnumerator.b("", 3))
				return (double)(int)((double)pValue * 24d);

			if ((double)pValue < 0d)
				return ErrorValue.ᜈ;

			// Negative values were rejected above. The rest become a DateTime through
			// DateConverter and are then no longer treated as numbers.
			pValue = DateConverter.ᜀ((double)pValue, Engine.ᜧ().mdd());
			isNumber = false;
		}

		// Only numeric values have their format rewritten by FormulaParser2.ᜁ before the final
		// formatting call.
		if (isNumber)
			format = FormulaParser2.ᜁ(format, Engine.ᜧ());

		return FormulaParser2.ᜀ(pValue, format, Engine.ᜧ()).ᜇ();
	}

	/// <summary>
	/// 返回内部收益率。XIRR(values,dates,guess)
	/// </summary>
	/// <param name="parentNode">当前语法分析树节点</param>
	/// <param name="state">链</param>
	/// <returns>计算结果</returns>
	private object EvaluateArrayOperation(FormulaNode parentNode, EvaluationContext state)
	{
		//取得values和dates
		object pUsedValue0 = this.EvaluateOperand2((FormulaNode)parentNode.ᜃ()[0], state);
		object pUsedValue1 = this.EvaluateOperand2((FormulaNode)parentNode.ᜃ()[1], state);

		//如果提出猜想值
		double guess0 = 0.1;
		// The optional third argument replaces the 0.1 starting guess only when it evaluates to a
		// double. Any other type is ignored.
		if (parentNode.ᜃ().Count == 3)
		{
			object pUsedValue2 = this.EvaluateOperand2((FormulaNode)parentNode.ᜃ()[2], state);
			if (pUsedValue2 != null && Type.GetTypeCode(pUsedValue2.GetType()) == TypeCode.Double)
				guess0 = (double)pUsedValue2;
		}

		if (pUsedValue0 == null || pUsedValue1 == null)
			return ErrorValue.ᜂ;

		// If the first argument is not an array, its own error is passed through. Otherwise the
		// error code depends on whether the second argument is an array.
		if (!(pUsedValue0 is Array))
		{
			if (pUsedValue0 is ErrorValue)
				return pUsedValue0;
			if (pUsedValue1 is Array)
				return ErrorValue.ᜅ;
			return ErrorValue.ᜂ;
		}

		if (!(pUsedValue1 is Array))
		{
			if (pUsedValue1 is ErrorValue)
				return pUsedValue1;
			return ErrorValue.ᜅ;
		}

		// The shape comes from the first row. Cell (i, j) is stored at index i*columnCount+j, e.g.
		// cell (1,2) of a 2x3 grid goes to index 5. Null cells are skipped and keep 0.
		Array valueRows = (Array)pUsedValue0;
		int rowCount = valueRows.Length;
		Array row = (Array)valueRows.GetValue(0);
		int columnCount = row.Length;
		double[] values = new double[rowCount * columnCount];
		for (int i = 0; i < rowCount; i++)
		{
			row = (Array)valueRows.GetValue(i);
			for (int j = 0; j < columnCount; j++)
			{
				object item = row.GetValue(j);
				if (item == null)
					continue;
				switch (Type.GetTypeCode(item.GetType()))
				{
					case TypeCode.Double:
						values[i * columnCount + j] = (double)item;
						break;
					case TypeCode.DateTime:
						values[i * columnCount + j] = DateConverter.ᜀ((DateTime)item, Engine.ᜧ().mdd());
						break;
					default:
						return ErrorValue.ᜈ;
				}
			}
		}

		//如果values和dates的数量不一致，则返回参数错误
		Array dateRows = (Array)pUsedValue1;
		// Dates must have the same row count and first-row length as values.
		if (dateRows.Length != rowCount)
			return ErrorValue.ᜅ;
		Array dateRow = (Array)dateRows.GetValue(0);
		if (dateRow.Length != columnCount)
			return ErrorValue.ᜅ;

		// Dates use the same layout as values, so each value and its date share an index.
		double[] dates = new double[values.Length];
		for (int i = 0; i < rowCount; i++)
		{
			dateRow = (Array)dateRows.GetValue(i);
			for (int j = 0; j < columnCount; j++)
			{
				object item = dateRow.GetValue(j);
				if (item == null)
					continue;
				switch (Type.GetTypeCode(item.GetType()))
				{
					case TypeCode.Double:
						dates[i * columnCount + j] = (double)item;
						break;
					case TypeCode.DateTime:
						dates[i * columnCount + j] = DateConverter.ᜀ((DateTime)item, Engine.ᜧ().mdd());
						break;
					default:
						return ErrorValue.ᜈ;
				}
			}
		}

		//返回计算值
		ArrayCalculator support = new ArrayCalculator();
		return support.ᜀ(values, dates, guess0);
	}

	/// <summary>
	/// 返回一组未必定期的现金流的净现值。XNPV(rate,values,dates)
	/// </summary>
	/// <param name="parentNode">当前语法分析树结点</param>
	/// <param name="state">链</param>
	/// <returns>计算结果</returns>
	private object EvaluateArrayFunction(FormulaNode parentNode, EvaluationContext state)
	{
		//取得discount（贴现数）
		object pUsedDiscountValue = ValueConverter.ᜁ(this.EvaluateOperand2((FormulaNode)parentNode.ᜃ()[0], state), Engine.ᜧ().mdd());
		// A discount that ValueConverter.ᜁ cannot turn into a double is returned as the result.
		if (!(pUsedDiscountValue is double))
			return pUsedDiscountValue;
		double discount = (double)pUsedDiscountValue;

		//取得values
		object pUsedValue1 = this.EvaluateOperand2((FormulaNode)parentNode.ᜃ()[1], state);
		if (pUsedValue1 != null && pUsedValue1 is ErrorValue)
			return pUsedValue1;

		//取得dates
		object pUsedValue2 = this.EvaluateOperand2((FormulaNode)parentNode.ᜃ()[2], state);
		if (pUsedValue2 != null && pUsedValue2 is ErrorValue)
			return pUsedValue2;

		ArrayList values = new ArrayList();
		ArrayList dates = new ArrayList();

		if (!(pUsedValue1 is Array))
			return ErrorValue.ᜅ;
		Array valueRows = (Array)pUsedValue1;

		// A scalar date is accepted only with a single-row values argument. A single-cell row
		// supplies one value; otherwise the values list stays empty while dates holds one
		// unfloored entry.
		if (!(pUsedValue2 is Array))
		{
			object date = ValueConverter.ᜁ(pUsedValue2, Engine.ᜧ().mdd());
			if (!(date is double))
				return date;
			dates.Add(date);

			if (valueRows.Length != 1)
				return ErrorValue.ᜅ;
			Array single = (Array)valueRows.GetValue(0);
			if (single.Length == 1)
			{
				object value = ValueConverter.ᜁ(single.GetValue(0), Engine.ᜧ().mdd());
				if (!(value is double))
					return value;
				values.Add(value);
			}
			return sprᾆ.NetPresentValue(discount, values, dates);
		}

		Array dateRows = (Array)pUsedValue2;
		//如果values和dates的数量不一致，则返回参数错误
		if (valueRows.Length != dateRows.Length)
			return ErrorValue.ᜅ;

		Array valueRow = (Array)valueRows.GetValue(0);
		Array dateRow = (Array)dateRows.GetValue(0);
		// Only the first rows are compared for length. Later rows are read using their own
		// value-row length.
		if (valueRow.Length != dateRow.Length)
			return ErrorValue.ᜈ;

		for (int i = 0; i < valueRows.Length; i++)
		{
			valueRow = (Array)valueRows.GetValue(i);
			dateRow = (Array)dateRows.GetValue(i);
			for (int j = 0; j < valueRow.Length; j++)
			{
				object value = valueRow.GetValue(j);
				// Unlike EvaluateArrayOperation, a null cell here ends the evaluation with an
				// error instead of being skipped.
				if (value == null)
					return ErrorValue.ᜈ;
				value = ValueConverter.ᜁ(value, Engine.ᜧ().mdd());
				if (!(value is double))
					return value;
				values.Add(value);

				object date = dateRow.GetValue(j);
				if (date == null)
					return ErrorValue.ᜈ;
				date = ValueConverter.ᜁ(date, Engine.ᜧ().mdd());
				if (!(date is double))
					return date;
				// Dates are floored to whole days, e.g. 45000.75 becomes 45000.
				dates.Add(Math.Floor((double)date));
			}
		}

		//返回计算值
		return sprᾆ.NetPresentValue(discount, values, dates);
	}

	/// <summary>
	/// 返回两个日期之间的天数占全年天数的比例
	/// </summary>
	/// <param name="parentNode">当前语法分析树结点</param>
	/// <param name="state">链</param>
	/// <returns>计算值</returns>
	private object EvaluateDateFunction(FormulaNode parentNode, EvaluationContext state)
	{
		// Two or three arguments are required. Other counts throw.
		if (parentNode.ᜃ() == null || parentNode.ᜃ().Count < 2 || parentNode.ᜃ().Count > 3)
		{
			throw new FormulaException(ErrorCode2.ᜅ, RecordTableEnumerator.b("", 7) + state.kco().ouz().ᜮ() + RecordTableEnumerator.b("", 7) + state.ᝀ());
		}

		//开始日期
		FormulaNode node = (FormulaNode)parentNode.ᜃ()[0];
		object pUsedValue0 = ValueConverter.ᜁ(this.EvaluateOperand2(node, state), Engine.ᜧ().mdd());
		if (!(pUsedValue0 is double))
			return pUsedValue0;
		// Flooring both dates means any time of day is ignored.
		double startDate = Math.Floor((double)pUsedValue0);

		//结束日期
		node = (FormulaNode)parentNode.ᜃ()[1];
		object pUsedValue1 = ValueConverter.ᜁ(this.EvaluateOperand2(node, state), Engine.ᜧ().mdd());
		if (!(pUsedValue1 is double))
			return pUsedValue1;
		double endDate = Math.Floor((double)pUsedValue1);

		//基准
		int basis = 0;
		if (parentNode.ᜃ().Count == 3)
		{
			node = (FormulaNode)parentNode.ᜃ()[2];
			object pUsedValue2 = ValueConverter.ᜁ(this.EvaluateOperand2(node, state), Engine.ᜧ().mdd());
			if (!(pUsedValue2 is double))
				return pUsedValue2;
			// The basis defaults to 0 and is converted to an int through NumberConverter2.ᜃ.
			basis = (int)NumberConverter2.ᜃ(pUsedValue2);
		}

		// Bases 0 and 4 call CriteriaEvaluator.ᜀ with the earlier date first and divide by 360, so
		// the result is never negative. Basis 1 divides the actual day count by another
		// CriteriaEvaluator.ᜀ overload. Equal dates give 0.
		switch (basis)
		{
			case 0:
				if (startDate < endDate)
					return CriteriaEvaluator.ᜀ(startDate, endDate, false, Engine.ᜧ().mdd()) / 360d;
				if (startDate > endDate)
					return CriteriaEvaluator.ᜀ(endDate, startDate, false, Engine.ᜧ().mdd()) / 360d;
				return 0d;
			case 1:
				if (startDate < endDate)
					return (endDate - startDate) / CriteriaEvaluator.ᜀ(startDate, endDate, Engine.ᜧ().mdd());
				if (startDate > endDate)
					return (startDate - endDate) / CriteriaEvaluator.ᜀ(endDate, startDate, Engine.ᜧ().mdd());
				return 0d;
			// Bases 2 and 3 divide the actual day count by 360 or 365, e.g. 90 days with basis 3
			// gives 90/365 ≈ 0.2466. Any other basis returns an error.
			case 2:
				return Math.Abs(startDate - endDate) / 360d;
			case 3:
				return Math.Abs(startDate - endDate) / 365d;
			case 4:
				if (startDate < endDate)
					return CriteriaEvaluator.ᜀ(startDate, endDate, true, Engine.ᜧ().mdd()) / 360d;
				if (startDate > endDate)
					return CriteriaEvaluator.ᜀ(endDate, startDate, true, Engine.ᜧ().mdd()) / 360d;
				return 0d;
			default:
				return ErrorValue.ᜅ;
		}
	}
}
