/*
 * Translates parsed VB syntax nodes into C# source text. Each ICodeVisitor.Visit implementation
 * forwards to a public Write method that returns the C# fragment as a string, while parameter and
 * attribute lists are written straight to the output through Write. Member access is the most
 * involved path: it counts nesting depth so only the outermost reference resets the header and
 * consults the Designers callback, and it keeps writer state stable across the visit of its
 * target. Type names pass through ToKeywordType and FormatArraySpecifier, and FormatParameters
 * reads currentMethod's reflection parameters to prefix arguments with in, out or ref.
 */
using System;
using Spire.VBParser;
using System.Collections;
using System.Text;
using System.Reflection;

public partial class CSharpCodeWriter : ICodeVisitor 
{
	/// <summary>
	/// Builds "target.member" text by visiting the target first. depth counts nested member
	/// accesses: only the outermost call clears header and sets isWriting, and the finally block
	/// clears isWriting only once depth is back to zero.
	/// </summary>
	public object WriteMemberAccess(MemberReference node,object data) 
	{
		string retVal = string.Empty;
		bool wasWritingCallTarget = writingCallTarget;
		if(depth == 0)
		{
			isWriting = true;
			header = string.Empty;
		}
		try
		{
			depth++;
			EmitNodeLines(node);
			MethodInvocation target = node.GetTarget();
			// A member reference with no target of its own falls back to the invocation on top of
			// withTargets; if that is empty or not a MethodInvocation, target stays null.
			if(target == null && withTargets.Count > 0)
				target = withTargets.Peek() as MethodInvocation;

			// The three stacks save the call-target flag, qualification flag and current method
			// around the visit of the target, which can change them. Each pop is guarded by a
			// count check, so an unbalanced stack leaves the current value as it is.
			savedCallTargetFlags.Push(wasWritingCallTarget);
			savedQualifiedFlags.Push(isNameQualified);
			savedMethods.Push(currentMethod);
			retVal = (string)target.Accept(this,data);

			if(savedCallTargetFlags.Count > 0)
				wasWritingCallTarget = (bool)savedCallTargetFlags.Pop();
			if(savedQualifiedFlags.Count > 0)
				isNameQualified = (bool)savedQualifiedFlags.Pop();
			if(savedMethods.Count > 0)
				currentMethod = (MethodBase)savedMethods.Pop();
			depth--;

			// The node is renamed in place, so "x.ToString" becomes "x.ToString()"; a second visit
			// of the same node does not append again, because "tostring()" no longer matches the
			// name check.
			if(!wasWritingCallTarget && IsObjectMethodName(node.GetMemberName()))
				node.SetMemberName(node.GetMemberName() + "()");

			// Only at the outermost level with Designers set is the accumulated header prefixed
			// and the full expression offered for resolution. A true return replaces the whole
			// result with resolved. Otherwise isNameQualified changes only when the context
			// reports Resolved, but currentMethod is taken from context.Method either way.
			if(depth == 0 && Designers != null)
			{
				retVal = header + retVal;
				string resolved = string.Empty;
				EvaluationContext context = default(EvaluationContext);
				context.Namespace = vbFileName;
				context.IsQualified = wasWritingCallTarget;
				context.Expression = retVal + '.' + node.GetMemberName();
				context.ContextName = declaredNamespace;
				context.ContextKind = currentTypeName;
				context.ContextFlags = currentMemberName;
				context.Imports = emittedUsings;
				if(Designers.Invoke(ref context,out resolved))
					return resolved;
				if(context.Resolved)
					isNameQualified = context.IsQualified;
				currentMethod = context.Method;
			}

			// A member named vbCrLf in any letter case yields a string holding a newline character
			// and drops the target text, so "Constants.VbCrLf" becomes that newline alone. This
			// check comes after the Designers step, so a resolved name from Designers takes
			// priority.
			if(node.GetMemberName().ToLower().Equals("vbcrlf"))
				return "\n";
			return retVal + '.' + node.GetMemberName();
		}
		finally
		{
			if(depth == 0)
				isWriting = false;
		}
	}

	object ICodeVisitor.Visit(MemberReference node,object data)
	{
		return WriteMemberAccess(node,data);
	}

	/// <summary>
	/// The comparison ignores case and covers only these four Object members, so a name such as
	/// Equals gets no parentheses added.
	/// </summary>
	private bool IsObjectMethodName(string name)
	{
		return name.ToLower().Equals("gethashcode") || name.ToLower().Equals("gettype") || name.ToLower().Equals("tostring") || name.ToLower().Equals("memberwiseclone");
	}

	/// <summary>
	/// An empty element list yields an empty string, so an array creation that appends this result
	/// adds nothing after its size brackets.
	/// </summary>
	public object WriteArrayInitializer(ArrayInitializer node, object data)
	{
			EmitNodeLines(node);
			if(node.GetElements().Count > 0)
				return "{" +CommaArrayList(node.GetElements()) +"}";
			else
				return string.Empty;
	}

	object ICodeVisitor.Visit(ArrayInitializer node, object data)
	{
		return WriteArrayInitializer(node,data);
	}
	public object WriteTypeOf(TypeOfExpression node, object data)
	{
		EmitNodeLines(node);
		return "typeof("+FormatArraySpecifier(node.GetTypeReference()) +")";
	}

	object ICodeVisitor.Visit(TypeOfExpression node, object data)
	{
		return WriteTypeOf(node,data);
	}
	public object WriteUnsupportedStatement(UnsupportedStatement2 node, object data)
	{
		EmitNodeLines(node);
		// The node's ToString text follows a // marker, so the emitted line stays a comment in the
		// generated C#.
		return "//Require manual modifications  : "+ node;
	}

	object ICodeVisitor.Visit(UnsupportedStatement2 node, object data)
	{
		return WriteUnsupportedStatement(node,data);
	}
	public object WriteUnsupportedExpression(UnsupportedExpression node, object data)
	{
		EmitNodeLines(node);
		return "//Require manual modifications  : "+ node;
	}

	object ICodeVisitor.Visit(UnsupportedExpression node, object data)
	{
		return WriteUnsupportedExpression(node,data);
	}
	public object WriteAssignment(AssignmentExpression node, object data)
	{
		// Produces identifier=value with no spaces; the value is rendered by visiting it with the
		// same data argument.
		return node.GetIdentifier() + "=" + node.GetValue().Accept(this,data);
	}

	object ICodeVisitor.Visit(AssignmentExpression node, object data)
	{
		return WriteAssignment(node,data);
	}
	/// <summary>
	/// Wraps a handler reference in a delegate construction. Without NameFormatter the result is "
	/// new EventHandler(handler)" with a leading space. With it, a null name returns the bare
	/// reference, a non-empty name such as "MouseEventHandler" gives "new
	/// MouseEventHandler(Form_Click)", and an empty name falls through to the EventHandler default.
	/// </summary>
	public object WriteObjectCreation(ObjectCreation node, object data)
	{
		EmitNodeLines(node);
		string retVal = node.GetMethodReference().Accept(this,data).ToString();
		
		string delegateName = "EventHandler";			
		if(NameFormatter != null)
		{
			EvaluationContext context = default(EvaluationContext);
			string formatted = null;
			context.Namespace = vbFileName;
			context.IsQualified = true;
			context.Expression = string.Empty;
			context.ContextName = declaredNamespace;
			context.ContextKind = currentTypeName;
			context.ContextFlags = currentMemberName;
			context.Imports = emittedUsings;
			formatted = NameFormatter.Invoke(context,wiredEvent);
			if(formatted == null)
				return retVal;
			if(formatted.Length > 0)
				return string.Concat("new ",formatted,"(",retVal,")");
		}
		
		return string.Concat(" new ", delegateName, "(", retVal, ")");
	}

	object ICodeVisitor.Visit(ObjectCreation node, object data)
	{
		return WriteObjectCreation(node,data);
	}
	public object WriteIsExpression(IsExpression node, object data)
	{
		EmitNodeLines(node);
		return node.GetExpression().Accept(this,data) + " is " + FormatArraySpecifier(node.GetTypeReference());
	}

	object ICodeVisitor.Visit(IsExpression node, object data)
	{
		return WriteIsExpression(node,data);
	}
	public object WriteArrayCreation(ArrayCreation node, object data)
	{
		EmitNodeLines(node);
		string typeName = FormatArraySpecifier(node.GetTypeReference());
		// A type name already ending in "]" carries its own size, so it is returned without
		// reading GetSize or visiting the initializer; otherwise the result looks like "new
		// int[10]{1, 2}".
		if(typeName.EndsWith("]"))
			return "new "+typeName ;

		return "new " + typeName + "[" + FormatArraySpecifier(node.GetSize()) + "]" + node.GetInitializer().Accept(this,data);
	}

	object ICodeVisitor.Visit(ArrayCreation node, object data)
	{
		return WriteArrayCreation(node,data);
	}
	/// <summary>
	/// Each section is cast to ArrayInitializer2 by the foreach, so an element of another type
	/// throws InvalidCastException.
	/// </summary>
	public void WriteStatements(ArrayList attributeSections)
	{
		if(attributeSections ==null)
			return ;
		foreach(ArrayInitializer2 section in attributeSections)
		{
			section.Accept(this,null);
		}
	}

	public void WriteParameters(ArrayList parameters)
	{
		ParameterNode parameter = null;
		if(parameters == null)
			return ;
		for (int i =0;i <parameters.Count;i++)
		{
			parameter = (ParameterNode)parameters[i];
			WriteStatements(parameter.GetAttributes());
			// Ref takes precedence when both Ref and Params flags are set. A ", " separator is
			// written between parameters but not after the last one.
			if((parameter.GetModifier().GetFlags() & ParameterModifiers.Ref) == ParameterModifiers.Ref)
			{
				Write("ref ");
			}
			else if((parameter.GetModifier().GetFlags() & ParameterModifiers.Params) == ParameterModifiers.Params)
			{
				Write("params ");
			}
			Write(FormatArraySpecifier(parameter.GetTypeReference()));
			Write(" ");
			Write(parameter.GetName());
			if(i +1 <parameters.Count)
				Write(", ");
		}
	}
	
	/// <summary>
	/// Matches on the lowercased name and maps VB and System type names to C# keywords; unmatched
	/// names come back with their original casing. For example "Integer" gives "int", "Date" gives
	/// "System.DateTime", and "System.Int32" is returned unchanged.
	/// </summary>
	private string ToKeywordType(string sType)
	{
		switch(sType.ToLower())
		{
			case "boolean" :
			{
				return "bool";
			}
			case "string" :
			{
				return "string";
			}
			case "char" :
			{
				return "char";
			}
			case "double":
			{
				return "double";
			}
			case "single":
			{
				return "float";
			}
			case "decimal":
			{
				return "decimal";
			}
			case "date":  
			{
				return "System.DateTime";
			}
			case "long" : 
			{
				return "long";
			}
			case "integer":  
			{
				return "int";
			}
			case "short" :
			{
				return "short";
			}
			case "byte" :
			{
				return "byte";
			}
			case "void" :
			{
				return "void";
			}
			case "system.object" :
			case "object" :
			{
				return "object";
			}
			case "system.uint64" :
			{
				return "ulong";
			}
			case "system.uint32" :
			{
				return "uint";
			}
			case "system.uint16" :
			{
				return "ushort";
			}
			default:
			{
				return sType;
			}
		}
	}
	/// <summary>
	/// A null reference formats as "void". Rank specifiers win over dimensions: an int entry n
	/// becomes brackets holding n commas, so 1 gives "[,]" and 0 gives "[]"; a collection gives one
	/// bracket pair per element, so {5, 10} gives "[5][10]", with MethodInvocation elements visited
	/// using an empty-string data argument. Three dimensions give "[,,]", and zero dimensions give
	/// "[]".
	/// </summary>
	private String FormatArraySpecifier(ArraySpecifier typeRef)
	{
		if(typeRef == null)
			return "void";
		string typeName = ToKeywordType(typeRef.GetTypeName());
		StringBuilder b = new StringBuilder();
		if(typeRef.GetRankSpecifiers() != null)
		{
			for(int i = 0; i < typeRef.GetRankSpecifiers().Count; i++)
			{
				object o = typeRef.GetRankSpecifiers()[i];
				if (o is int)
				{
					b.Append("[");
					b.Append(new string(',', (int)o));
					b.Append("]");
				}
				else if (o is ICollection)
				{
					foreach (Object o2 in (IEnumerable)o)
					{
						b.Append("[");
						if (o2 is MethodInvocation)
						{
							b.Append(((MethodInvocation)o2).Accept(this, "").ToString());
						}
						else
						{
							b.Append(o2.ToString());
						}
						b.Append("]");
					}
				}
				else
				{
					b.Append("[");
					b.Append(o.ToString());
					b.Append("]");
				}
			}
		}
		else if(typeRef.GetDimensions() != null)
		{
			b.Append("[");
			if(typeRef.GetDimensions().Count > 0)
				b.Append(new string(',', typeRef.GetDimensions().Count - 1));
			b.Append("]");
		}
		return string.Concat(typeName,b.ToString());
	}

	/// <summary>
	/// At most one access keyword is chosen, in the order Public, Private, Friend plus Protected,
	/// Friend, then Protected; every other flag appends its keyword independently. For example
	/// Protected|Friend|Shared gives "protected internal static ", always with a trailing space
	/// when non-empty.
	/// </summary>
	private string FormatModifiers(MemberAttributes s)
	{
        StringBuilder interimOut = new StringBuilder();
		if((s & MemberAttributes.Public) == MemberAttributes.Public)
		{
			interimOut.Append("public ");
		}
		else if((s & MemberAttributes.Private) == MemberAttributes.Private)
		{
			interimOut.Append("private ");
		}
		else if((s & (MemberAttributes.Friend | MemberAttributes.Protected)) == (MemberAttributes.Friend | MemberAttributes.Protected))
		{
			interimOut.Append("protected internal ");
		}
		else if((s & MemberAttributes.Friend) == MemberAttributes.Friend)
		{
			interimOut.Append("internal ");
		}
		else if((s & MemberAttributes.Protected) == MemberAttributes.Protected)
		{
			interimOut.Append("protected ");
		}
		if((s & MemberAttributes.MustInherit) == MemberAttributes.MustInherit)
		{
			interimOut.Append("abstract ");
		}
		if((s & MemberAttributes.Shared) == MemberAttributes.Shared)
		{
			interimOut.Append("static ");
		}
		if((s & MemberAttributes.Overridable) == MemberAttributes.Overridable)
		{
			interimOut.Append("virtual ");
		}
		if((s & MemberAttributes.MustOverride) == MemberAttributes.MustOverride)
		{
			interimOut.Append("abstract ");
		}
		if((s & MemberAttributes.Overrides) == MemberAttributes.Overrides)
		{
			interimOut.Append("override ");
		}
		if((s & MemberAttributes.Shadows) == MemberAttributes.Shadows)
		{
			interimOut.Append("new ");
		}
		if((s & MemberAttributes.NotInheritable) == MemberAttributes.NotInheritable)
		{
			interimOut.Append("sealed ");
		}
		if((s & MemberAttributes.Const) == MemberAttributes.Const)
		{
			interimOut.Append("const ");
		}
		if((s & MemberAttributes.ReadOnly) == MemberAttributes.ReadOnly)
		{
			interimOut.Append("readonly ");
		}
		return interimOut.ToString();
	}
	private string FormatArgumentsInParens(ArrayList arguments)
	{
		return "(" + CommaArrayList(arguments) + ")";
	}
	private string FormatParametersInParens(ArrayList arguments)
	{
		return "(" + FormatParameters(arguments) + ")";
	}
	/// <summary>
	/// Direction prefixes are added only when currentMethod is set and its parameter count equals
	/// the argument count. "out" requires IsOut without IsIn; any other by-reference parameter,
	/// including one marked both in and out, gets "ref ". Null arguments are skipped.
	/// </summary>
	private string FormatParameters(ArrayList arguments)
	{
		ParameterInfo[] parameterInfos =null;
		if(currentMethod != null)
		{
			parameterInfos = currentMethod.GetParameters();
		}
		StringBuilder sb = new StringBuilder();
		ArgumentExpression argument = null;
		if(arguments != null)
		{
			for(int i = 0 ;i < arguments.Count;i++)
			{
				argument = (ArgumentExpression)arguments[i];
				if(argument == null)
					continue;
				if(parameterInfos != null && parameterInfos.Length.Equals(arguments.Count))
				{
					if(parameterInfos[i].IsIn && !parameterInfos[i].IsOut)
					{
						sb.Append("in ");
					}
					if(parameterInfos[i].IsOut && !parameterInfos[i].IsIn)
					{
						sb.Append("out ");
					}
					else if(parameterInfos[i].ParameterType.IsByRef)
					{
						sb.Append("ref ");
					}
				}
				sb.Append(argument.Accept(this,null));
				
				if(i +1 < arguments.Count)
					sb.Append(", ");
			}
		}
		
		return sb.ToString();
	}
	/// <summary>
	/// A null or empty joined list yields an empty string rather than "[]".
	/// </summary>
	private string FormatBracketedList(ArrayList items)
	{
		string temp = CommaArrayList(items);
		if(temp!= null && temp.Length > 0)
			return "[" + temp + "]";
		else 
			return string.Empty;
	}
}
