/*
 * Turns formula text into a FormulaExpression tree with ParsingString and FormulaEmitter, then
 * evaluates that tree, renames its nodes, converts it to R1C1 text or serializes it. Evaluation
 * takes one of two paths: an ExpressionEvaluator instance given the stored function evaluator and
 * a caller context, or the static ExpressionEvaluator.Evaluate, which gets neither. SetContext
 * stores the function evaluator for the instance path; until it is called, null is passed to
 * SetParser. Most methods catch exceptions and return them as FormulaError values, so callers must
 * check the type of the returned object.
 */
using System;
using Spire.Spreadsheet.Forms.Formula.Operations;

internal class FormulaEvaluator
{
    /// <summary>
    /// Node type codes from GetNodeType that select the NameType handed to the resolver; nodes of
    /// any other type keep their names but their children are still visited.
    /// </summary>
    private const int ArrayNodeType = 6;
    private const int FunctionNodeType = 37;
    private const int VariableNodeType = 38;

    /// <summary>
    /// Handed to every ExpressionEvaluator built by EvaluateFormula and EvaluateNode.
    /// </summary>
    private IFunctionEvaluator m_parse;
    public  FormulaEvaluator()
    {
    }
    
    public void SetContext(IFunctionEvaluator parser)
    {
        m_parse = parser;        
    }

    /// <summary>
    /// Parses and evaluates in one call; the context goes only to the evaluator, not to the parser.
    /// </summary>
    public object EvaluateFormula(string expression, object context)
    {
        try
        {
            var stream = new ParsingString(expression);
            var tokenizer = new FormulaEmitter(stream);
            // The tree exists only after EmitFormula runs, so GetContext must come after it.
            tokenizer.EmitFormula();

            var postfix = tokenizer.GetContext();
            
            var calculation = new ExpressionEvaluator();
            calculation.SetParser(m_parse);
            calculation.SetContext(context);
            return calculation.Process(postfix, 0);

        }
        catch (Exception ex)
        {
            return new FormulaError( FormulaErrorType.General, ex.Message, ex);
        }
    }
    /// <summary>
    /// Returns the parsed tree for later use with EvaluateNode, EvaluateParsedNode,
    /// ResolveNodeNames or SerializeNode, or a FormulaError if parsing threw.
    /// </summary>
    public object ParseFormula(string expression)
    {                        
        try
        {
            var stream = new ParsingString(expression);
            var tokenizer = new FormulaEmitter(stream);
            tokenizer.EmitFormula();

            return tokenizer.GetContext();
        }
        catch (Exception ex)
        {
            return new FormulaError(FormulaErrorType.General, ex.Message, ex);
        }
    }

    /// <summary>
    /// Anything that is not a FormulaExpression, including a FormulaError returned by ParseFormula,
    /// yields a FormulaParsingError result.
    /// </summary>
    public object EvaluateNode(object expression, object context)
    {
        var postfix = expression as FormulaExpression;
        if (postfix != null)
        {
            try
            {
                var calculation = new ExpressionEvaluator();
                calculation.SetParser(m_parse);
                calculation.SetContext(context);
                return calculation.Process(postfix, 0);
            }
            catch(Exception ex)
            {
                return new FormulaError(FormulaErrorType.General, ex.Message, ex);
            }    
        }
        return new FormulaError(FormulaErrorType.General, "FormulaParsingError");
    }
    public object ParseToText(string expression)
    {
        try
        {
            var stream = new ParsingString(expression);
            var tokenizer = new FormulaEmitter(stream);
            tokenizer.EmitFormula();
            var postfix = tokenizer.GetContext();
            return postfix.ToR1C1();

        }
        catch (Exception ex)
        {
            return new FormulaError(FormulaErrorType.General, ex.Message, ex);
        }

    }
    /// <summary>
    /// Uses the static evaluator, so neither m_parse nor any context takes part.
    /// </summary>
    public object EvaluateText(string expression)
    {
        try
        {
            var stream = new ParsingString(expression);
            var tokenizer = new FormulaEmitter(stream);
            tokenizer.EmitFormula();
            var postfix = tokenizer.GetContext();
            return ExpressionEvaluator.Evaluate(postfix);
        }
        catch (Exception ex)
        {
            return new FormulaError(FormulaErrorType.General, ex.Message, ex);
        }
    }
    public object EvaluateParsedNode(object postfix)
    {
        var postfixData = postfix as FormulaExpression;
        if (postfixData == null)
        {
            return new FormulaError(FormulaErrorType.General, "InvalidFormula");
        }
        try
        {                
            return ExpressionEvaluator.Evaluate(postfixData);
        }
        catch (Exception ex)
        {
            return new FormulaError(FormulaErrorType.General, ex.Message, ex);
        }
    }
    public object EvaluateWithResolver(string expression, INameResolver nameResolver, object context)
    {
        try
        {
            var stream = new ParsingString(expression);
            var tokenizer = new FormulaEmitter(stream);
            tokenizer.EmitFormula();
            var postfix = tokenizer.GetContext();

            // Names are rewritten in place before evaluation; a non-null result from the walk is
            // returned instead of a value.
            var result = this.ResolveNodeNames((object)postfix, nameResolver, context);
            if (result != null)
            {
                return result;
            }
            return ExpressionEvaluator.Evaluate(postfix);
        }
        catch (Exception ex)
        {
            return new FormulaError(FormulaErrorType.General, ex.Message, ex);
        }
    }
    /// <summary>
    /// Walks the tree depth-first: it renames this node, then the left subtree, then the right. It
    /// returns null when every node was visited. For example, with a left child whose walk returns
    /// an error, that error is returned at once and the right subtree is never renamed.
    /// </summary>
    public object ResolveNodeNames(object expression, INameResolver nameResolver, object nameContext)
    {
        var postfix = expression as FormulaExpression;
        if (postfix == null)
        {
            return new FormulaError(FormulaErrorType.General, "InvalidFormula");
        }

        string resolvedName = null;
        var nodeType = postfix.GetNodeType();
        if (nodeType == ArrayNodeType)
        {
            resolvedName = nameResolver.Resolve(postfix.GetName(), NameType.Array, nameContext);
        }
        else if (nodeType == FunctionNodeType)
        {
            resolvedName = nameResolver.Resolve(postfix.GetName(), NameType.Function, nameContext);
        }
        else if (nodeType == VariableNodeType)
        {
            resolvedName = nameResolver.Resolve(postfix.GetName(), NameType.Variable, nameContext);
        }
        // A null from the resolver leaves the existing name unchanged.
        if (resolvedName != null)
        {
            postfix.SetName(resolvedName);
        }

        object result;
        var child = postfix.GetLeft();
        if (child != null)
        {
            result = this.ResolveNodeNames((object)child, nameResolver, nameContext);
            if (result != null)
            {
                return result;
            }
        }

        child = postfix.GetRight();
        // A missing right child ends this branch with null, so the walk goes on in the caller.
        if (child == null)
        {
            return null;
        }
        result = this.ResolveNodeNames((object)child, nameResolver, nameContext);
        if (result == null)
        {
            return null;
        }
        return result;
    }

    /// <summary>
    /// The as cast passes null to Serialize when the argument is not a FormulaExpression, and
    /// exceptions are not caught here.
    /// </summary>
    public static byte[] SerializeNode(object expression)
    {
        var postfix = expression as FormulaExpression;           
        return ExpressionEvaluator.Serialize(postfix);
    }
    /// <summary>
    /// Unlike the parse and evaluate methods, this does not wrap exceptions in a FormulaError.
    /// </summary>
    public static object DeserializeNode(byte[] data)
    {
        return ExpressionEvaluator.Deserialize(data);            
    }
}
