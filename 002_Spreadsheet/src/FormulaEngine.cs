/*
 * Turns formula text into a FormulaNode tree with FormulaTokenizer and FormulaParser, then
 * evaluates that tree, renders it back as text, rewrites its names through an INameResolver, or
 * converts it to and from bytes. Parsing and evaluation can run in one call or be split, since
 * ParseFormula hands back the tree that EvaluateParsed, EvaluateObject, EvaluateParsedWithResolver
 * and ToBytes accept as an object. Evaluation passes along whatever evaluator SetContext last
 * stored, or null if it never ran. Each method wrapped in try/catch returns a FormulaException
 * with FormulaErrorType.General instead of throwing, so callers must check the type of the
 * returned object.
 */
using System;
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Formula.Operations;

internal class FormulaEngine
{
    /// <summary>
    /// Given to each FormulaEvaluator this class creates as its resolver, and shared by every call
    /// until SetContext replaces it.
    /// </summary>
    private IFunctionEvaluator context;

    public FormulaEngine()
    {
    }

    public void SetContext(IFunctionEvaluator evaluator)
    {
        this.context = evaluator;
    }

    /// <summary>
    /// Parses and evaluates in one pass; state goes to the evaluator as resolver context, and any
    /// exception from parsing or evaluating comes back as a FormulaException value.
    /// </summary>
    public object EvaluateFormula(string formula, object state)
    {
        try
        {
            FormulaTokenizer lStringReader = new FormulaTokenizer(formula);
            FormulaParser lXlsGrammar = new FormulaParser(lStringReader);
            lXlsGrammar.Parse();
            FormulaNode lRootToken = lXlsGrammar.GetSession();
            FormulaEvaluator lNameResolvingFormulaCalculator = new FormulaEvaluator();
            lNameResolvingFormulaCalculator.SetResolver(this.context);
            lNameResolvingFormulaCalculator.SetResolverContext(state);
            object lResult = lNameResolvingFormulaCalculator.Evaluate(lRootToken, 0);
            object result = lResult;
            return result;
        }
        catch (Exception ex)
        {
            // The caught exception's message and the exception itself are carried in the returned
            // error.
            object result = new FormulaException(FormulaErrorType.General, ex.Message, ex);
            return result;
        }
    }

    /// <summary>
    /// Parses without evaluating, so the returned tree can be evaluated again with different state,
    /// formatted, resolved or serialized without reparsing.
    /// </summary>
    public object ParseFormula(string formula)
    {
        try
        {
            FormulaTokenizer lStringReader = new FormulaTokenizer(formula);
            FormulaParser lXlsGrammar = new FormulaParser(lStringReader);
            lXlsGrammar.Parse();
            FormulaNode lRootToken = lXlsGrammar.GetSession();
            object resultFormulaTokens = lRootToken;
            return resultFormulaTokens;
        }
        catch (Exception ex)
        {
            object result = new FormulaException(FormulaErrorType.General, ex.Message, ex);
            return result;
        }
    }

    public object EvaluateParsed(object parsedFormula, object state)
    {
        FormulaNode lRootToken = parsedFormula as FormulaNode;
        // Anything that is not a FormulaNode, including null or a FormulaException returned by
        // ParseFormula, is rejected with a General error instead of being evaluated.
        if (lRootToken == null)
            return new FormulaException(FormulaErrorType.General, HeaderClickEventHandler.b("弭怯栯栱桳梵枷校梯械梫棭棳栱梹梳", 1));
        object result;
        try
        {
            FormulaEvaluator lNameResolvingFormulaCalculator = new FormulaEvaluator();
            lNameResolvingFormulaCalculator.SetResolver(this.context);
            lNameResolvingFormulaCalculator.SetResolverContext(state);
            object lResult = lNameResolvingFormulaCalculator.Evaluate(lRootToken, 0);
            result = lResult;
        }
        catch (Exception ex)
        {
            result = new FormulaException(FormulaErrorType.General, ex.Message, ex);
        }
        return result;
    }

    /// <summary>
    /// Returns the parsed tree rendered by ToIndentedString instead of a computed value.
    /// </summary>
    public object ParseFormulaText(string formula)
    {
        try
        {
            FormulaTokenizer lStringReader = new FormulaTokenizer(formula);
            FormulaParser lXlsGrammar = new FormulaParser(lStringReader);
            lXlsGrammar.Parse();
            FormulaNode lRootToken = lXlsGrammar.GetSession();
            object resultPostfixList = lRootToken.ToIndentedString();
            object result = resultPostfixList;
            return result;
        }
        catch (Exception ex)
        {
            object result = new FormulaException(FormulaErrorType.General, ex.Message, ex);
            return result;
        }
    }

    /// <summary>
    /// Evaluates nothing: parses, then returns the text that FormulaEvaluator.FormatFormula
    /// rebuilds from the tree.
    /// </summary>
    public object EvaluateFormulaText(string formula)
    {
        try
        {
            FormulaTokenizer lStringReader = new FormulaTokenizer(formula);
            FormulaParser lXlsGrammar = new FormulaParser(lStringReader);
            lXlsGrammar.Parse();
            FormulaNode lRootToken = lXlsGrammar.GetSession();
            object resultExpression = FormulaEvaluator.FormatFormula(lRootToken);
            object result = resultExpression;
            return result;
        }
        catch (Exception ex)
        {
            object result = new FormulaException(FormulaErrorType.General, ex.Message, ex);
            return result;
        }
    }

    /// <summary>
    /// Does the same formatting as EvaluateFormulaText, but for a tree that is already parsed.
    /// </summary>
    public object EvaluateObject(object parsedFormula)
    {
        FormulaNode lPostFixList = parsedFormula as FormulaNode;
        if (lPostFixList == null)
            return new FormulaException(FormulaErrorType.General, HeaderClickEventHandler.b("弭怯栯栱桳梵枷校梯械梫棭棳栱梹梳", 0));
        object result;
        try
        {
            object resultExpression = FormulaEvaluator.FormatFormula(lPostFixList);
            result = resultExpression;
        }
        catch (Exception ex)
        {
            result = new FormulaException(FormulaErrorType.General, ex.Message, ex);
        }
        return result;
    }

    /// <summary>
    /// Parses, lets the resolver rewrite names in the tree, then formats the rewritten tree as
    /// text; a non-null value from the walk is returned in place of that text.
    /// </summary>
    public object EvaluateWithResolver(string formula, INameResolver resolver, object state)
    {
        object result;
        try
        {
            FormulaTokenizer lStringReader = new FormulaTokenizer(formula);
            FormulaParser lXlsGrammar = new FormulaParser(lStringReader);
            lXlsGrammar.Parse();
            FormulaNode lRootToken = lXlsGrammar.GetSession();
            object lResult = this.EvaluateParsedWithResolver(lRootToken, resolver, state);
            // Null means the walk covered the whole tree without stopping, so the tree, now
            // renamed in place, is formatted.
            if (lResult == null)
                result = FormulaEvaluator.FormatFormula(lRootToken);
            else
                result = lResult;
        }
        catch (Exception ex)
        {
            result = new FormulaException(FormulaErrorType.General, ex.Message, ex);
        }
        return result;
    }

    /// <summary>
    /// Walks depth-first: each node is handled, then its first-child subtree, then its next
    /// sibling, so one call on the root covers the whole tree. Names are changed in place, so a
    /// tree reused after this call keeps the resolved names.
    /// </summary>
    public object EvaluateParsedWithResolver(object parsedFormula, INameResolver resolver, object state)
    {
        FormulaNode formulaToken = parsedFormula as FormulaNode;
        if (formulaToken == null)
            return new FormulaException(FormulaErrorType.General, HeaderClickEventHandler.b("弭怯栯栱桳梵枷校梯械梫棭棳栱梹梳", 3));

        string name;
        // Ordinals 6, 37 and 38 select NameType.Array, Function and Variable; nodes with any other
        // ordinal keep their name.
        int instruction = formulaToken.GetOrdinal();
        if (instruction == 6)
        {
            name = resolver.Resolve(formulaToken.GetName(), NameType.Array, state);
            // A null from the resolver leaves the existing name in place.
            if (name != null)
                formulaToken.SetName(name);
        }
        else if (instruction == 37)
        {
            name = resolver.Resolve(formulaToken.GetName(), NameType.Function, state);
            if (name != null)
                formulaToken.SetName(name);
        }
        else if (instruction == 38)
        {
            name = resolver.Resolve(formulaToken.GetName(), NameType.Variable, state);
            if (name != null)
                formulaToken.SetName(name);
        }

        object filteredChildFormula;
        FormulaNode child = formulaToken.GetFirstChild();
        if (child != null)
        {
            filteredChildFormula = this.EvaluateParsedWithResolver(child, resolver, state);
            // A non-null result from a subtree ends the walk early and skips the remaining
            // siblings.
            if (filteredChildFormula != null)
                return filteredChildFormula;
        }

        // Siblings are reached through recursion, so a long sibling chain adds one stack frame per
        // node.
        child = formulaToken.GetNextSibling();
        if (child == null)
            return null;
        filteredChildFormula = this.EvaluateParsedWithResolver(child, resolver, state);
        if (filteredChildFormula == null)
            return null;
        return filteredChildFormula;
    }

    public static byte[] ToBytes(object parsedFormula)
    {
        // A non-FormulaNode argument reaches SerializeTree as null, because the as cast yields
        // null when the cast fails.
        FormulaNode lFormulaToken = parsedFormula as FormulaNode;
        return FormulaEvaluator.SerializeTree(lFormulaToken);
    }

    public static object FromBytes(byte[] data)
    {
        // Reverses ToBytes and returns the tree typed as object, the same way ParseFormula returns
        // it.
        return FormulaEvaluator.DeserializeTree(data);
    }
}
