using System;
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Formula.Operations;

internal class FormulaService
{
    #region Variables
    private IFormulaEvaluator workbookAccessor;
    #endregion
    #region Methods
    /// <summary>
    /// Wire in an IFormulaEvaluator allowing the evaluator to reference cell values 
    /// and do references by name
    /// </summary>
    /// <param name="workbookAccessor"></param>
    public void SetWorkbook(IFormulaEvaluator workbookAccessor)
    {
        this.workbookAccessor = workbookAccessor;
    }
    /// <summary>
    /// Perform the formula calculation using the referenced spreadsheet to look for cell values
    /// unrecognized references, etc.
    /// </summary>
    /// <param name="formula"></param>
    /// <param name="workbook"></param>
    /// <returns></returns>
    public object EvaluateFormula(string formula, object workbook)
    {
        sprᜲ formulaParser;
        FormulaParser syntaxParser;
        FormulaNode operation;
        ExpressionEvaluator evaluator;
        object returnValue;
        try
        {
            formulaParser = new sprᜲ(formula);
            syntaxParser = new FormulaParser(formulaParser);
            syntaxParser.ᜊ();
            operation = syntaxParser.ᜋ();
            evaluator = new ExpressionEvaluator();
            evaluator.ᜀ(workbookAccessor);
            evaluator.ᜀ(workbook);
            returnValue = evaluator.ᜁ(operation, 0);
        }
        catch (Exception e)
        {
            returnValue = new FormulaErrorValue(FormulaErrorType.General, e.Message, e);
        }
        return returnValue;
    }

    /// <summary>
    /// Parse the formula and return its operation tree without evaluating it
    /// </summary>
    /// <param name="formula"></param>
    /// <returns></returns>
    public object ParseFormula(string formula)
    {
        sprᜲ formulaParser;
        FormulaParser syntaxParser;
        FormulaNode operation;
        object returnValue;
        try
        {
            formulaParser = new sprᜲ(formula);
            syntaxParser = new FormulaParser(formulaParser);
            syntaxParser.ᜊ();
            operation = syntaxParser.ᜋ();
            returnValue = operation;
        }
        catch (Exception e)
        {
            returnValue = new FormulaErrorValue(FormulaErrorType.General, e.Message, e);
        }
        return returnValue;
    }
    /// <summary>
    /// This is for storing functions that are used over and over it uses memory to store the 
    /// structure of the function but you never have to parse it again and it takes a lot less CPU
    /// </summary>
    /// <param name="operation"></param>
    /// <param name="workbook"></param>
    /// <returns></returns>
    public object EvaluateExpression(object operation, object workbook)
    {
        FormulaNode calcOperation;
        ExpressionEvaluator evaluator;
        object returnValue;

        if (!(operation is FormulaNode))
        {
            return new FormulaErrorValue(FormulaErrorType.General, HeaderClickEventHandler.b("", 11));
        }
        calcOperation = (FormulaNode)operation;

        try
        {
            evaluator = new ExpressionEvaluator();
            evaluator.ᜀ(this.workbookAccessor);
            evaluator.ᜀ(workbook);
            returnValue = evaluator.ᜁ(calcOperation, 0);
        }
        catch (Exception e)
        {
            returnValue = new FormulaErrorValue(FormulaErrorType.General, e.Message, e);
        }
        return returnValue;
    }

    /// <summary>
    /// Parses a formula and returns the value produced by the parsed operation.
    /// </summary>
    /// <param name="formula"></param>
    /// <returns></returns>
    public object EvaluateToText(string formula)
    {
        sprᜲ formulaParser;
        FormulaParser syntaxParser;
        FormulaNode operation;
        object returnValue;
        try
        {
            formulaParser = new sprᜲ(formula);
            syntaxParser = new FormulaParser(formulaParser);
            syntaxParser.ᜊ();
            operation = syntaxParser.ᜋ();

            returnValue = operation.ᜅ();

        }
        catch (Exception e)
        {
            returnValue = new FormulaErrorValue(FormulaErrorType.General, e.Message, e);
        }
        return returnValue;
    }
    /// <summary>
    /// Parses a formula and hands the parsed operation to the evaluator.
    /// </summary>
    /// <param name="formula"></param>
    /// <returns></returns>

    public object EvaluateTokens(string formula)
    {
        sprᜲ formulaParser;
        FormulaParser syntaxParser;
        FormulaNode operation;
        object returnValue;
        try
        {
            formulaParser = new sprᜲ(formula);
            syntaxParser = new FormulaParser(formulaParser);
            syntaxParser.ᜊ();
            operation = syntaxParser.ᜋ();

            returnValue = ExpressionEvaluator.ᜁ(operation);
        }
        catch (Exception e)
        {
            returnValue = new FormulaErrorValue(FormulaErrorType.General, e.Message, e);
        }
        return returnValue;
    }
    /// <summary>
    /// Command to calc the return from a previously parsed operation
    /// </summary>
    /// <param name="operation"></param>
    /// <returns></returns>
    public object EvaluateTree(object operation)
    {
        FormulaNode calcOperation;
        object returnValue;

        if (!(operation is FormulaNode))
        {
            return new FormulaErrorValue(FormulaErrorType.General, HeaderClickEventHandler.b("", 3));
        }
        calcOperation = (FormulaNode)operation;

        try
        {
            returnValue = ExpressionEvaluator.ᜁ(calcOperation);
        }
        catch (Exception e)
        {
            returnValue = new FormulaErrorValue(FormulaErrorType.General, e.Message, e);
        }
        return returnValue;
    }
    /// <summary>
    /// Parse the given formula into op codes with the given name resolver that will be called
    /// on to resolve the names in it
    /// </summary>
    /// <param name="formula"></param>
    /// <param name="nameResolver"></param>
    /// <param name="context"></param>
    /// <returns></returns>

    public object EvaluateWithResolver(string formula, INameResolver nameResolver, object context)
    {
        try
        {
            sprᜲ formulaParser;
            FormulaParser syntaxParser;
            FormulaNode operation;

            formulaParser = new sprᜲ(formula);
            syntaxParser = new FormulaParser(formulaParser);
            syntaxParser.ᜊ();
            operation = syntaxParser.ᜋ();

            object returnValue = ResolveNames(operation, nameResolver, context);

            if (returnValue == null)
            {
                return ExpressionEvaluator.ᜁ(operation);
            }
            return returnValue;

        }
        catch (Exception e)
        {
            return new FormulaErrorValue(FormulaErrorType.General, e.Message, e);
        }
    }

    /// <summary>
    /// Resolves the function, variable and array names in the operation tree through the
    /// name resolver
    /// </summary>
    /// <param name="operation"></param>
    /// <param name="nameResolver"></param>
    /// <param name="context"></param>
    /// <returns></returns>
    public object ResolveNames(object operation, INameResolver nameResolver, object context)
    {
        FormulaNode calcOperation;
        FormulaNode childOperation;
        string returnValue;
        object operand;

        calcOperation = operation as FormulaNode;
        if (calcOperation == null)
        {
            return new FormulaErrorValue(FormulaErrorType.General, HeaderClickEventHandler.b("", 0));
        }

        switch (calcOperation.ᜊ())
        {
            case 6:
                returnValue =
                    nameResolver.ResolveName(calcOperation.ᜁ(), Spire.Spreadsheet.Forms.Formula.Operations.NameType.Array, context);
                if (returnValue != null)
                {
                    calcOperation.ᜀ(returnValue);
                }
                break;
            case 37:
                returnValue =
                    nameResolver.ResolveName(calcOperation.ᜁ(), Spire.Spreadsheet.Forms.Formula.Operations.NameType.Function, context);
                if (returnValue != null)
                {
                    calcOperation.ᜀ(returnValue);
                }
                break;
            case 38:
                returnValue =
                    nameResolver.ResolveName(calcOperation.ᜁ(), Spire.Spreadsheet.Forms.Formula.Operations.NameType.Variable, context);
                if (returnValue != null)
                {
                    calcOperation.ᜀ(returnValue);
                }
                break;
        }

        childOperation = calcOperation.ᜉ();
        if (childOperation != null)
        {
            operand = ResolveNames(childOperation, nameResolver, context);
            if (operand != null)
            {
                return operand;
            }
        }

        childOperation = calcOperation.ᜆ();
        if (childOperation == null)
        {
            return null;
        }
        return ResolveNames(childOperation, nameResolver, context);

    }

    /// <summary>
    /// Serializes an operation tree to bytes. </summary>
    public static byte[] SerializeExpression(object operation)
    {
        FormulaNode calcOperation = operation as FormulaNode;
        return ExpressionEvaluator.ᜀ(calcOperation);
    }

    /// <summary>
    /// Builds an operation tree back from its serialized bytes so that it can be calculated.
    /// </summary>
    /// <param name="bytes"></param>
    /// <returns></returns>
    public static object DeserializeExpression(byte[] bytes)
    {
        return ExpressionEvaluator.ᜀ(bytes);
    }
    #endregion
}
