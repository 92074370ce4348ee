/*
 * Represents the unary formula operators listed in the class attributes: minus, plus and percent.
 * The static constructor builds a table of three FormulaTokenAttribute entries keyed by their
 * ktb() symbol, and both FromSymbol and the string constructor resolve symbols through it. The
 * string constructor falls back to scanning the list from __n4e07408562bedb8b60ce05c1 when the
 * table has no match. It throws if that list is null or has no match either. Evaluate turns the
 * token back into text on a string operand stack, ParseOperands reads the single operand to its
 * right, and GetSize reports one byte.
 */
using System.Collections.Generic;
using System.Globalization;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using System;




[FormulaTokenAttribute(FormulaToken.tPercent, "%", true)] 
[FormulaTokenAttribute(FormulaToken.tUnaryMinus, "-")] 
[FormulaTokenAttribute(FormulaToken.tUnaryPlus, "+")] 
internal partial class UnaryOperatorToken : FormulaTokenBase
{
static UnaryOperatorToken()
{
    operatorsBySymbol = new Dictionary<string, FormulaTokenAttribute>(3);
    operators = new FormulaTokenAttribute[] { 
                new FormulaTokenAttribute(FormulaToken.tUnaryMinus, FilePassRecord.b("鄝匧错掦替", 4)),
				new FormulaTokenAttribute(FormulaToken.tUnaryPlus, FilePassRecord.b("鄝匧错矦替", 4)),
				new FormulaTokenAttribute(FormulaToken.tPercent, FilePassRecord.b("钝", 4), true)
			};

    foreach (FormulaTokenAttribute operationAttribute in operators)
    {
        // Dictionary.Add throws on a repeated key, so each of the three entries needs a distinct
        // symbol.
        operatorsBySymbol.Add(operationAttribute.ktb(), operationAttribute);
    }
}		

public static FormulaToken FromSymbol(string symbol)
{
    if (symbol == null)
    {
        throw new ArgumentNullException(FilePassRecord.b("", 6));
    }

    if (symbol.Length == 0)
    {
        throw new ArgumentException(FilePassRecord.b("", 6));
    }

    // The indexer throws KeyNotFoundException for a symbol not in the table, and nothing here
    // handles it.
    FormulaTokenAttribute operationAttribute = operatorsBySymbol[symbol];
    return operationAttribute.kta();
}

public UnaryOperatorToken()
{
}

/// <summary>
/// Initializes a new instance of the <see cref="UnaryOperatorToken"/> class.
/// </summary>
public UnaryOperatorToken(string token)
{
		FormulaTokenAttribute operationAttribute;
		// A null token makes TryGetValue throw ArgumentNullException before any fallback runs.
		if (!operatorsBySymbol.TryGetValue(token, out operationAttribute))
		{
				var availableAttributes = __n4e07408562bedb8b60ce05c1();
				if (availableAttributes != null)
				{
						foreach (var operation in availableAttributes)
						{
								if(operation.ktb() == token)
								{
										operationAttribute = operation;
										break;
								}
						}
				}
				else
				{
						throw new ArgumentNullException(FilePassRecord.b("̥瘨粬瀮漮嚨猪为Ȧ绊栬٤꺠ᾲⶴ뾶ꚸ", 18));
				}

				// Reached when the scan ends without a match, so operationAttribute is still null
				// from TryGetValue.
				if (operationAttribute == null)
				{
						throw new ArgumentNullException(FilePassRecord.b("̥瘨粬瀮漮嚨猪为Ȧ绊栬٤ꚾ◰렲䅴쾶橸䃺뮼㚾Ứ曂", 18));
				}
		}
		
									__n4b227777d4dd1fc61c6f884f(token);

    // Both a table hit and a fallback match end here, taking the token code from kta() and passing
    // ktc() to nzk.
    TokenCode = operationAttribute.kta();
    nzk(operationAttribute.ktc());
}

public UnaryOperatorToken(DataProvider provider, int position, ExcelVersion version) : base(provider, position, version)
{
}
#region overloads

public override TOperation OperationType
{
    get
    {
        return MellaRio.Core.Parser.Biff_Records.Formula.TOperation.TYPE_UNARY;
    }
}
#endregion

#region Protected_Methods
protected override FormulaTokenAttribute[] GetOperators
{
    get
    {
        return operators;
    }
}

#endregion
#region Public_Methods
public override int GetSize(ExcelVersion version)
{
    return 1;
}

public override void Evaluate(FormulaUtil formula, Stack<object> operands, bool isRefNotation)
{
    if (operands == null)
    {
        throw new ArgumentNullException(FilePassRecord.b("ㄺ似娾儀异堄椆氈锊匌攎", 11));
    }

    MellaRio.Core.Spreadsheet.FormulaUtil.PushOperandToStack(operands, ToString());
    // The first value popped is used as the operator text and the second as its operand.
    string op = (string)operands.Pop(), method = (string)operands.Pop();

    // When nzj() is true the operator follows the operand, e.g. "A1" and "%" give "A1%". Otherwise
    // it comes first, e.g. "-" and "A1" give "-A1".
    if (nzj())
						operands.Push(method + op);
    else
						operands.Push(op + method);
}

public override string ToString(FormulaUtil formula, int sheetIndex, int rowIndex, bool isRefNotation, NumberFormatInfo formatProvider, bool forceRefNotation)
{
    return nzi();
}

public override string[] ParseOperands(string code, ref int codeIndex, FormulaUtil formulaUtil)
{
    string[] tokens = new string[1];
    tokens[0] = formulaUtil.GetRightUnaryOperand(code, codeIndex);

    // Moves codeIndex past both the operand and the operator text, e.g. operand "A1" and a
    // one-character operator advance it by 3.
    codeIndex = codeIndex + (tokens[0].Length + this.ToString().Length);
    return tokens;
}
#endregion

	}
