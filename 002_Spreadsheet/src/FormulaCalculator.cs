/*
 * Parses formula text into a CellContext tree and evaluates or converts that tree, returning any
 * exception as a General FormulaError instead of throwing it. Each parsing path wraps the text in
 * FormulaText, runs FormulaParser.Parse and takes the tree from GetContext. Evaluate and
 * EvaluateParsed create a new FormulaEvaluator that uses the argument evaluator stored by SetBook
 * and the given context. The other paths use static evaluation or ToValue. EvaluateWithResolver
 * first rewrites names in the tree through an INameResolver and then evaluates statically.
 */
using System;
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Formula;
using Spire.Spreadsheet.Forms.Formula.Operations;

internal class FormulaCalculator
{
	/// <summary>
	/// Given to every FormulaEvaluator that Evaluate and EvaluateParsed create; it stays null until
	/// SetBook is called.
	/// </summary>
	private IArgumentEvaluator act;

	public FormulaCalculator()
	{
		
	}

	public void SetBook(IArgumentEvaluator evaluator)
	{
		act = evaluator;
	}

	public object Evaluate(string formula, object context)
	{
		try
		{
			FormulaText text = new FormulaText(formula);
			FormulaParser parser = new FormulaParser(text);
			parser.Parse();
			CellContext node = parser.GetContext();
			FormulaEvaluator evaluator = new FormulaEvaluator();
			evaluator.SetArgumentEvaluator(act);
			evaluator.SetContext(context);
			object result;
			result = evaluator.Evaluate(node, 0);
			return result;
		}
		catch (Exception ex)
		{
			// Failures come back as the result, so callers must check whether the returned object
			// is a FormulaError.
			return new FormulaError(FormulaErrorType.General, ex.Message, ex);
		}
	}

	/// <summary>
	/// Returns the parsed tree so it can be evaluated again later without reparsing.
	/// </summary>
	public object ParseFormula(string formula)
	{
		try
		{
			FormulaText text = new FormulaText(formula);
			FormulaParser parser = new FormulaParser(text);
			parser.Parse();
			CellContext node = parser.GetContext();
			return node;
		}
		catch (Exception ex)
		{
			return new FormulaError(FormulaErrorType.General, ex.Message, ex);
		}
	}

	public object EvaluateParsed(object parsed, object context)
	{
		CellContext node = parsed as CellContext;
		// Any input that is not a CellContext, including null or a FormulaError from ParseFormula,
		// gives an error result rather than an exception.
		if (node == null)
		{
			return new FormulaError(FormulaErrorType.General, HeaderClickEventHandler.Decode("", 17));
		}
		try
		{
			FormulaEvaluator evaluator = new FormulaEvaluator();
			evaluator.SetArgumentEvaluator(act);
			evaluator.SetContext(context);
			object result;
			result = evaluator.Evaluate(node, 0);
			return result;
		}
		catch (Exception ex)
		{
			return new FormulaError(FormulaErrorType.General, ex.Message, ex);
		}
	}

	public object EvaluateValue(string formula)
	{
		try
		{
			FormulaText text = new FormulaText(formula);
			FormulaParser parser = new FormulaParser(text);
			parser.Parse();
			CellContext node = parser.GetContext();
			// Converts the tree with ToValue, using no context and no argument evaluator.
			return node.ToValue();
		}
		catch (Exception ex)
		{
			return new FormulaError(FormulaErrorType.General, ex.Message, ex);
		}
	}

	public object EvaluateNode(string formula)
	{
		try
		{
			FormulaText text = new FormulaText(formula);
			FormulaParser parser = new FormulaParser(text);
			parser.Parse();
			CellContext node = parser.GetContext();
			// Static evaluation uses neither the stored argument evaluator nor a context.
			return FormulaEvaluator.EvaluateStatic(node);
		}
		catch (Exception ex)
		{
			return new FormulaError(FormulaErrorType.General, ex.Message, ex);
		}
	}

	public object EvaluateNodeSafe(object parsed)
	{
		CellContext node = parsed as CellContext;
		if (node == null)
		{
			return new FormulaError(FormulaErrorType.General, HeaderClickEventHandler.Decode("", 5));
		}
		try
		{
			return FormulaEvaluator.EvaluateStatic(node);
		}
		catch (Exception ex)
		{
			return new FormulaError(FormulaErrorType.General, ex.Message, ex);
		}
	}

	public object EvaluateWithResolver(string formula, INameResolver resolver, object context)
	{
		try
		{
			FormulaText text = new FormulaText(formula);
			FormulaParser parser = new FormulaParser(text);
			parser.Parse();
			CellContext node = parser.GetContext();
			// Name rewriting changes the tree in place, and a non-null return stops evaluation.
			// The context is passed only to the resolver, not to the evaluation that follows.
			object error = this.EvaluateNodeWithResolver(node, resolver, context);
			if (error != null)
			{
				return error;
			}
			return FormulaEvaluator.EvaluateStatic(node);
		}
		catch (Exception ex)
		{
			return new FormulaError(FormulaErrorType.General, ex.Message, ex);
		}
	}

	public object EvaluateNodeWithResolver(object parsed, INameResolver resolver, object context)
	{
		CellContext node = parsed as CellContext;
		if (node == null)
		{
			return new FormulaError(FormulaErrorType.General, HeaderClickEventHandler.Decode("", 11));
		}
		// Node type 6 resolves as an Array name, 37 as a Function name and 38 as a Variable name.
		// Nodes of any other type keep their names.
		int nodeType = node.GetNodeType();
		if (nodeType == 6)
		{
			// When the resolver returns null, the node keeps its original name.
			string name = resolver.ResolveName(node.GetName(), NameType.Array, context);
			if (name != null)
			{
				node.SetName(name);
			}
		}
		else if (nodeType == 37)
		{
			string name = resolver.ResolveName(node.GetName(), NameType.Function, context);
			if (name != null)
			{
				node.SetName(name);
			}
		}
		else if (nodeType == 38)
		{
			string name = resolver.ResolveName(node.GetName(), NameType.Variable, context);
			if (name != null)
			{
				node.SetName(name);
			}
		}
		// Visits the sibling chain before the child, depth-first, and stops at the first non-null
		// result.
		CellContext sibling = node.GetSibling();
		if (sibling != null)
		{
			object result = this.EvaluateNodeWithResolver(sibling, resolver, context);
			if (result != null)
			{
				return result;
			}
		}
		CellContext child = node.GetChild();
		if (child != null)
		{
			object result = this.EvaluateNodeWithResolver(child, resolver, context);
			if (result != null)
			{
				return result;
			}
		}
		// A null result means the walk finished without an error.
		return null;
	}

	public static byte[] Serialize(object parsed)
	{
		CellContext node = parsed as CellContext;
		// An argument that is not a CellContext reaches FormulaEvaluator.Serialize as null.
		return FormulaEvaluator.Serialize(node);
	}

	public static object Deserialize(byte[] data)
	{
		return FormulaEvaluator.Deserialize(data);
	}
}
