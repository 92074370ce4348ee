/*
 * Turns declaration nodes from a parsed source tree into C# source text by appending to a shared
 * builder through WriteIndent, Append and EndLine, with indentLevel tracking the nesting depth.
 * Each explicit ICodeVisitor.Visit overload forwards to a public method of the same shape, and
 * child nodes are reached again through Accept or AcceptChildren. VisitTypeDeclaration sets
 * currentType before its members are visited, so the member writers can branch on the kind of the
 * enclosing type, and it restores the previous value afterwards. Flags such as
 * inInitializeComponent, inPropertySetter and inConstructor, together with baseCallText, pass
 * state from a declaration down to the statements written inside it.
 */
using System;
using Spire.VBParser;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;

public partial class CSharpCodeWriter : ICodeVisitor
{
    public object VisitTypeDeclaration(TypeDeclaration node, object data)
    {
        // While detached is set, the pending base names are consumed from the front and each is
        // written as a using line until the list is empty. The namespace may then be opened.
        // Clearing detached makes this preamble run once, before the first type that follows.
        if (detached)
        {
            while (PendingBases.Count > 0)
            {
                WriteUsing(PendingBases[0]);
                PendingBases.Remove(PendingBases[0]);
            }
            EndLine();
            // The namespace is opened only when neither sourceDeclaresNamespace nor suppressNamespace is set.
            if (!sourceDeclaresNamespace && !suppressNamespace)
                OpenNamespace();
            detached = false;
        }

        // currentTypeName is set before anything is written, so the Annotations context built in
        // VisitCodeStatement reports the type being emitted.
        currentTypeName = node.a();
        EmitNodeLines(node);
        WriteStatements(node.d());
        string modifiers = FormatModifiers(node.c());
        string keyword = string.Empty;
        // Structure and UserDefinedType both become struct. Any kind not listed leaves the keyword
        // empty, so the modifiers run straight into the type name.
        switch (node.g())
        {
            case TypeKind.Class:
                keyword = "class ";
                break;
            case TypeKind.Interface:
                keyword = "interface ";
                break;
            case TypeKind.Structure:
            case TypeKind.UserDefinedType:
                keyword = "struct ";
                break;
            case TypeKind.Enum:
                keyword = "enum ";
                break;
        }

        WriteIndent();
        Append(modifiers);
        Append(keyword);
        Append(node.a());
        // The base type comes first and the extra entries follow. Without a base, the first extra
        // entry opens with " : ". For example, base B with entries I1 and I2 gives "class X : B,
        // I1, I2".
        bool hasBase = node.b() != null;
        if (hasBase)
        {
            Append(" : ");
            Append(FormatArraySpecifier(node.b()));
        }

        if (node.e() != null && node.e().Count > 0)
        {
            if (hasBase)
                Append(", ");
            else
                Append(" : ");
            for (int i = 0; i < node.e().Count; i++)
            {
                // ArraySpecifier entries are printed from their e() text; any other entry falls
                // back to ToString.
                if (node.e()[i] is ArraySpecifier)
                    Append((node.e()[i] as ArraySpecifier).e());
                else
                    Append(node.e()[i].ToString());
                if (i + 1 < node.e().Count)
                    Append(", ");
            }
        }

        // regionDepth is reset for this type's body. If it is still positive after the children
        // are visited, all pending lines are emitted before the closing brace.
        regionDepth = 0;
        EndLine();
        WriteIndent();
        Append("{");
        EndLine();
        indentLevel++;
        // The outer currentType is saved and restored around the body, so a nested type does not
        // leave member writers looking at the wrong kind once it ends.
        TypeDeclaration previousType = currentType;
        currentType = node;
        node.AcceptChildren(this, data);
        // The entry point is added by a suffix match: a mainFormName of "App.Form1" selects the
        // type named "Form1".
        if (mainFormName.EndsWith(node.a()))
            WriteEntryPoint();
        if (regionDepth > 0)
            EmitAllPendingLines();
        currentType = previousType;
        indentLevel--;
        WriteIndent();
        Append("}");
        EndLine();
        return null;
    }

    object ICodeVisitor.Visit(TypeDeclaration node, object data)
    {
        return VisitTypeDeclaration(node, data);
    }

    /// <summary>
    /// Writes the delegate as one line: modifiers, "delegate", the return type, the name and the
    /// parameter list, ending in ";".
    /// </summary>
    public object VisitDelegateDeclaration(DelegateDeclaration node, object data)
    {
        EmitNodeLines(node);
        WriteStatements(node.c());
        WriteIndent();
        Append(FormatModifiers(node.e()));
        Append("delegate ");
        Append(FormatArraySpecifier(node.f()));
        Append(" ");
        Append(node.a());
        Append("(");
        WriteParameters(node.b());
        Append(");");
        EndLine();
        return null;
    }

    object ICodeVisitor.Visit(DelegateDeclaration node, object data)
    {
        return VisitDelegateDeclaration(node, data);
    }

    public object VisitEventDeclaration(EventDeclaration node, object data)
    {
        EmitNodeLines(node);
        WriteStatements(node.d());
        WriteIndent();
        Append(FormatModifiers(node.f()));
        Append("event ");
        // Without an explicit handler type, the type name is built from the event name, so an
        // event Click is written as "event ClickEventHandler Click;".
        if (node.a() != null)
        {
            Append(FormatArraySpecifier(node.a()));
        }
        else
        {
            Append(node.b());
            Append("EventHandler");
        }
        Append(" ");
        Append(node.b());
        Append(";");
        EndLine();
        return null;
    }

    object ICodeVisitor.Visit(EventDeclaration node, object data)
    {
        return VisitEventDeclaration(node, data);
    }

    /// <summary>
    /// Writes the name and an optional initializer from the visited d() expression on a line of
    /// their own, with no semicolon. VisitMemberList writes its items itself rather than through
    /// this method.
    /// </summary>
    public object VisitFieldDeclaration(ArrayAssignment node, object data)
    {
        WriteIndent();
        Append(node.a());
        if (node.d() != null)
        {
            Append(" = ");
            Append(node.d().Accept(this, data));
        }
        EndLine();
        return null;
    }

    object ICodeVisitor.Visit(ArrayAssignment node, object data)
    {
        return VisitFieldDeclaration(node, data);
    }

    public object VisitMemberList(MemberList node, object data)
    {
        EmitNodeLines(node);
        // Inside a non-enum type every item becomes a complete field statement. Inside an enum,
        // items are written as comma-separated names with optional values on the current line.
        foreach (ArrayAssignment item in node.e())
        {
            // The shared leading statements of the list are written again before each item.
            WriteStatements(node.b());
            WriteIndent();
            if (currentType.g() != TypeKind.Enum)
            {
                // A modifier value of zero becomes " private ".
                if (node.a() != 0)
                    Append(FormatModifiers(node.a()));
                else
                    Append(" private ");

                // An item with no type specifier is declared as object.
                if (item.c() != null)
                    Append(FormatArraySpecifier(item.c()));
                else
                    Append("object");
                Append(" ");
                Append(item.a());

                if (item.d() != null)
                {
                    Append(" = ");
                    Append(item.d().Accept(this, data).ToString());
                }
                else if (item.c() != null && item.c().f() != null)
                {
                    Append(" = new ");
                    Append(ToKeywordType(item.c().e()));
                    Append("[");
                    Append(ToKeywordType(item.c().f()));
                    Append("]");
                }
                Append(";");
                EndLine();
            }
            else
            {
                // IndexOf finds the item's position, so every item except the first is preceded by
                // ", ".
                if (node.e().IndexOf(item) > 0)
                    Append(", ");
                Append(item.a());
                if (item.d() != null)
                {
                    Append(" = ");
                    Append(item.d().Accept(this, data).ToString());
                }
            }
        }

        // A trailing comma is added only when a later MemberList exists among the enum's children.
        // The last group therefore ends without one, and each group ends with a line break.
        if (currentType.g() == TypeKind.Enum)
        {
            int index = currentType.p().IndexOf(node);
            if (index >= 0)
            {
                for (int next = index + 1; next < currentType.p().Count; next++)
                {
                    if (currentType.p()[next] is MemberList)
                    {
                        Append(",");
                        break;
                    }
                }
            }
            EndLine();
        }
        return null;
    }

    object ICodeVisitor.Visit(MemberList node, object data)
    {
        return VisitMemberList(node, data);
    }

    /// <summary>
    /// Returns the text after the last dot, so "A.B.C" gives "C". With no dot, LastIndexOf returns
    /// -1 and the whole string is returned.
    /// </summary>
    private string GetShortTypeName(string name)
    {
        return name.Substring(name.LastIndexOf(".") + 1, name.Length - name.LastIndexOf(".") - 1);
    }

    public object VisitMethodDeclaration(MethodDeclaration node, object data)
    {
        currentMemberName = node.b();
        EmitNodeLines(node);
        // A context entry keyed by the MethodDeclaration type, with a null value, is pushed for
        // the statements visited inside this body.
        contextStack.Push(new DictionaryEntry(typeof(MethodDeclaration), null));
        EndLine();
        WriteStatements(node.f());
        WriteIndent();
        Append(FormatModifiers(node.d()));
        Append(FormatArraySpecifier(node.g()));
        Append(" ");
        Append(node.b());
        Append("(");
        WriteParameters(node.c());
        Append(")");

        // Interface members and abstract methods end with ";" after the signature and get no body.
        if (currentType.g() == TypeKind.Interface || (node.d() & MemberAttributes.Abstract) == MemberAttributes.Abstract)
        {
            Append(";");
        }
        else
        {
            EndLine();
            WriteIndent();
            Append("{");
            EndLine();
            // A method without a body still gets an empty pair of braces.
            if (node.h() != null)
            {
                indentLevel++;
                try
                {
                    // inInitializeComponent is true only while the body of a method named exactly
                    // InitializeComponent is being visited. The finally block clears it even if
                    // visiting throws, and VisitCodeStatement reads it to decide whether to run
                    // Annotations.
                    inInitializeComponent = node.b().Equals("InitializeComponent");
                    node.h().Accept(this, data);
                }
                finally
                {
                    inInitializeComponent = false;
                }
                // Pending labels are flushed while the body's indentation still applies.
                FlushPendingLabels();
                indentLevel--;
            }
            WriteIndent();
            Append("}");
        }
        EndLine();
        return null;
    }

    object ICodeVisitor.Visit(MethodDeclaration node, object data)
    {
        return VisitMethodDeclaration(node, data);
    }

    public object VisitConstructorDeclaration(ConstructorDeclaration node, object data)
    {
        EmitNodeLines(node);
        contextStack.Push(new DictionaryEntry(typeof(MethodDeclaration), null));
        EndLine();
        WriteStatements(node.c());
        WriteIndent();
        Append(FormatModifiers(node.d()));
        Append(currentType.a());
        Append("(");
        WriteParameters(node.b());
        Append(")");
        // insertAt marks the position just after ")" in the active builder. If visiting the body
        // filled baseCallText, for example with "base(a)", that text is inserted there as
        // ":base(a)", giving "Name(int a):base(a)". baseCallText is then cleared so the next
        // constructor starts empty.
        int insertAt = ActiveBuilder().Length;
        EndLine();
        WriteIndent();
        Append("{");
        EndLine();
        if (node.e() != null)
        {
            indentLevel++;
            inConstructor = true;
            node.e().Accept(this, data);
            inConstructor = false;
            FlushPendingLabels();
            indentLevel--;
        }
        if (baseCallText.Length > 0)
            ActiveBuilder().Insert(insertAt, string.Concat(":", baseCallText));
        WriteIndent();
        Append("}");
        EndLine();
        baseCallText = "";
        return null;
    }

    object ICodeVisitor.Visit(ConstructorDeclaration node, object data)
    {
        return VisitConstructorDeclaration(node, data);
    }

    public object VisitExternMethodDeclaration(ExternMethodDeclaration node, object data)
    {
        EmitNodeLines(node);
        WriteStatements(node.e());
        WriteIndent();
        // The DLL name and the entry point are inserted verbatim, without added quotes, so they go
        // into the attribute exactly as held by the node.
        Append(string.Format("[System.Runtime.InteropServices.DllImport({0}", node.d()));
        if (node.f() != null)
            Append(string.Format(", EntryPoint={0}", node.f()));
        // Charset kinds other than the three listed add no CharSet argument.
        switch (node.oq())
        {
            case CharSetKind.Auto:
                Append(", CharSet=System.Runtime.InteropServices.CharSet.Auto");
                break;
            case CharSetKind.Unicode:
                Append(", CharSet=System.Runtime.InteropServices.CharSet.Unicode");
                break;
            case CharSetKind.Ansi:
                Append(", CharSet=System.Runtime.InteropServices.CharSet.Ansi");
                break;
        }
        Append(")]");
        EndLine();
        WriteIndent();
        Append(FormatModifiers(node.g()));
        Append("static extern ");
        Append(FormatArraySpecifier(node.h()));
        Append(" ");
        Append(node.a());
        Append("(");
        WriteParameters(node.b());
        Append(");");
        EndLine();
        return null;
    }

    object ICodeVisitor.Visit(ExternMethodDeclaration node, object data)
    {
        return VisitExternMethodDeclaration(node, data);
    }

    public object VisitPropertyDeclaration(ExitFunctionStatement node, object data)
    {
        EmitNodeLines(node);
        EndLine();
        WriteStatements(node.d());
        WriteIndent();
        // The ReadOnly flag is removed before the modifiers are formatted; a read-only property is
        // expressed by having only a getter.
        Append(FormatModifiers(node.f() & ~MemberAttributes.ReadOnly));
        Append(FormatArraySpecifier(node.n()));
        Append(" ");
        Append(node.m());
        Append(" {");
        EndLine();

        // Interface properties get no accessor bodies here; only the braces, plus the abstract
        // case below, are written.
        if (currentType.g() != TypeKind.Interface)
        {
            // Each accessor present is visited, the getter first.
            if (node.e() != null)
            {
                currentMemberName = string.Concat("get_", node.m());
                indentLevel++;
                node.e().Accept(this, data);
                indentLevel--;
            }
            if (node.k() != null)
            {
                currentMemberName = string.Concat("set_", node.m());
                indentLevel++;
                try
                {
                    inPropertySetter = true;
                    // Setter output is visited while inPropertySetter is set and a fresh
                    // altBuilder is in place. The collected text is appended to bodyBuffer with
                    // every occurrence of the substring "Value" replaced by "value".
                    altBuilder = new StringBuilder();
                    node.k().Accept(this, data);
                    bodyBuffer.Append(altBuilder.ToString().Replace("Value", "value"));
                }
                finally
                {
                    inPropertySetter = false;
                }
                indentLevel--;
            }
        }

        // An abstract property with neither accessor gets "get;" and "set;" lines, each on its own
        // line.
        if ((node.f() & MemberAttributes.Abstract) == MemberAttributes.Abstract && node.e() == null && node.k() == null)
        {
            WriteIndent();
            Append("get;");
            EndLine();
            WriteIndent();
            Append("set;");
            EndLine();
        }

        WriteIndent();
        Append("}");
        EndLine();
        return null;
    }

    object ICodeVisitor.Visit(ExitFunctionStatement node, object data)
    {
        return VisitPropertyDeclaration(node, data);
    }

    public object VisitPropertyGetter(PropertyGetter node, object data)
    {
        EmitNodeLines(node);
        // The getter pushes a context entry keyed by the ExitFunctionStatement type, the node type
        // that VisitPropertyDeclaration handles.
        contextStack.Push(new DictionaryEntry(typeof(ExitFunctionStatement), null));
        WriteStatements(node.b());
        WriteIndent();
        Append("get {");
        EndLine();
        if (node.a() != null)
        {
            indentLevel++;
            node.a().Accept(this, data);
            indentLevel--;
        }
        WriteIndent();
        Append("}");
        EndLine();
        // Here pending labels are flushed after the closing brace has been written.
        FlushPendingLabels();
        return null;
    }

    object ICodeVisitor.Visit(PropertyGetter node, object data)
    {
        return VisitPropertyGetter(node, data);
    }

    public object VisitPropertySetter(PropertySetter node, object data)
    {
        EmitNodeLines(node);
        // The setter follows the same steps as the getter: it pushes the same context entry and
        // flushes labels after its closing brace.
        contextStack.Push(new DictionaryEntry(typeof(ExitFunctionStatement), null));
        WriteStatements(node.c());
        WriteIndent();
        Append("set {");
        EndLine();
        if (node.a() != null)
        {
            indentLevel++;
            node.a().Accept(this, data);
            indentLevel--;
        }
        WriteIndent();
        Append("}");
        EndLine();
        FlushPendingLabels();
        return null;
    }

    object ICodeVisitor.Visit(PropertySetter node, object data)
    {
        return VisitPropertySetter(node, data);
    }

    /// <summary>
    /// When an ArraySpecifier is visited as an expression, it yields only its e() type name, passed
    /// through ToKeywordType.
    /// </summary>
    public object VisitValueExpression(ArraySpecifier node, object data)
    {
        return ToKeywordType(node.e());
    }

    object ICodeVisitor.Visit(ArraySpecifier node, object data)
    {
        return VisitValueExpression(node, data);
    }

    /// <summary>
    /// Any statement without a dedicated visitor becomes a warning comment that includes the node's
    /// text. Returning an empty string lets callers append the result without adding code.
    /// </summary>
    public object VisitUnknownStatement(Statement node, object data)
    {
        WriteIndent();
        Append("// warning visited unknown statment :");
        Append(node);
        EndLine();
        return string.Empty;
    }

    object ICodeVisitor.Visit(Statement node, object data)
    {
        return VisitUnknownStatement(node, data);
    }

    public object VisitCodeElement(BlockStatement node, object data)
    {
        EmitNodeLines(node);
        node.AcceptChildren(this, data);
        return null;
    }

    object ICodeVisitor.Visit(BlockStatement node, object data)
    {
        return VisitCodeElement(node, data);
    }

    public object VisitCodeStatement(CodeStatement node, object data)
    {
        string text = "";
        // Inside InitializeComponent, the Annotations hook runs at most once per annotationsTried
        // reset, on the first statement that is not an AssignmentExpression2.
        if (inInitializeComponent && !annotationsTried)
        {
            // The hook fires on the first statement whose expression is not an
            // AssignmentExpression2. annotationsTried is set even when Annotations is null or
            // Invoke returns false, so it is not retried for later statements.
            if (node != null && !(node.a() is AssignmentExpression2))
            {
                if (Annotations != null)
                {
                    ArrayList lines = null;
                    // The context is filled from the writer's current state: the file name,
                    // whether a call target is being written, the declared namespace, the type and
                    // member names, and the usings emitted so far.
                    EvaluationContext context = default(EvaluationContext);
                    context.Namespace = vbFileName;
                    context.IsQualified = writingCallTarget;
                    context.Expression = string.Empty;
                    context.ContextName = declaredNamespace;
                    context.ContextKind = currentTypeName;
                    context.ContextFlags = currentMemberName;
                    context.Imports = emittedUsings;
                    if (Annotations.Invoke(context, out lines))
                    {
                        // Each line returned by the hook is written on its own, indented line,
                        // ahead of the current statement.
                        foreach (string line in lines)
                        {
                            WriteIndent();
                            Append(line.ToString());
                            EndLine();
                        }
                    }
                }
                annotationsTried = true;
            }
        }

        EmitNodeLines(node);
        WriteIndent();
        // When the expression produces empty text, only the indentation and a line break are
        // written, without a semicolon.
        if (node.a() != null)
        {
            text = node.a().Accept(this, data).ToString();
            if (text.Length > 0)
            {
                Append(text);
                Append(";");
            }
        }
        else
        {
            // The warning is reported at the count of newline characters already in the active
            // builder, then the node's own text follows the comment.
            Append("//Convert warning : can not convert a empty statement express.");
            ReportWarning(Regex.Matches(ActiveBuilder().ToString(), "\\n").Count, "Can not convert a empty statement express.");
            Append(node);
        }
        EndLine();
        return null;
    }

    object ICodeVisitor.Visit(CodeStatement node, object data)
    {
        return VisitCodeStatement(node, data);
    }
}
