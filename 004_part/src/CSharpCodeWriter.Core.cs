using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Spire.VBParser;

/// <summary>
/// The writer's state, its append helpers, its hooks into the host and the visitors of the
/// expressions that the other parts of the class do not hold. Visit a TypeNode, then read
/// CurrentOutput().
/// </summary>
public partial class CSharpCodeWriter : ICodeVisitor
{
    /// <summary>Fills in the initialisation lines (event wiring) of InitializeComponent.</summary>
    public delegate bool AnnotationRegistry(EvaluationContext context, out ArrayList lines);

    /// <summary>Receives each warning: kind, source file, output line, message.</summary>
    public delegate void BindingRegistry(int kind, string fileName, int line, string message);

    /// <summary>Resolves a dotted expression; a true return gives its whole replacement text.</summary>
    public delegate bool DesignerRegistry(ref EvaluationContext context, out string resolved);

    /// <summary>Names the delegate type of the event an AddressOf is handed to (the second argument).</summary>
    public delegate string NameFormatter2(EvaluationContext context, string expression);

    private StringBuilder bodyBuffer = new StringBuilder();
    private StringBuilder altBuilder;
    private bool inPropertySetter;
    private string lineBreak = "\r\n";
    private int indentLevel;
    private string header = string.Empty;

    private string namespaceName;
    private bool suppressNamespace;
    private string mainFormName = string.Empty;
    private bool generateEntryPoint;
    private bool emitComments;
    // The VB file being converted.
    private string vbFileName;
    // The source path (GetSourcePath / SetSourcePath).
    private string sourcePath;

    /// <summary>Namespaces written as usings after the Imports (or above the first type) unless written already.</summary>
    public List<string> PendingBases = new List<string>();
    private ArrayList emittedUsings = new ArrayList();
    private int regionDepth;
    private bool detached = true;
    private bool sourceDeclaresNamespace;

    private string declaredNamespace = string.Empty;
    private string currentTypeName;
    private string currentMemberName = string.Empty;
    private TypeDeclaration currentType;
    private Stack contextStack = new Stack();
    private int exitLabelCount;
    private bool inInitializeComponent;
    private bool annotationsTried;
    private bool inConstructor;
    private string baseCallText = string.Empty;

    private int depth;
    private bool isWriting;
    private Stack withTargets = new Stack();
    private Stack savedCallTargetFlags = new Stack();
    private Stack savedQualifiedFlags = new Stack();
    private Stack savedMethods = new Stack();
    // True while the target of a call is written, so "x.ToString" gets no second "()".
    private bool writingCallTarget;
    private bool isNameQualified;
    private MethodBase currentMethod;
    // The event an AddHandler / RemoveHandler wires, handed to NameFormatter.
    private string wiredEvent = string.Empty;

    public CSharpCodeWriter()
    {
        this.commentLines = new ArrayList();
        this.directives = new ArrayList();
    }

    public void Write(object text)
    {
        this.ActiveBuilder().Append(text);
    }

    private void Append(object text)
    {
        this.Write(text);
    }

    private string CommaArrayList(ArrayList items)
    {
        StringBuilder b = new StringBuilder();
        if (items != null)
        {
            for (int i = 0; i < items.Count; i++)
            {
                b.Append(((MethodInvocation)items[i]).Accept(this, null));
                if (i + 1 < items.Count)
                    b.Append(", ");
            }
        }
        return b.ToString();
    }

    object ICodeVisitor.Visit(MethodInvocation node, object data)
    {
        return this.VisitUnknown(node, data);
    }

    public object WriteAssignmentStatement(AssignmentExpression2 node, object data)
    {
        EmitNodeLines(node);
        string left = node.GetLeft().Accept(this, data).ToString();
        return left + " = " + node.GetRight().Accept(this, data);
    }

    object ICodeVisitor.Visit(AssignmentExpression2 node, object data)
    {
        return WriteAssignmentStatement(node, data);
    }

    public object WriteIdentifier(IdentifierExpression node, object data)
    {
        EmitNodeLines(node);
        return node.GetName();
    }

    object ICodeVisitor.Visit(IdentifierExpression node, object data)
    {
        return WriteIdentifier(node, data);
    }

    /// <summary>
    /// Writes "target(arguments)". A MyBase.New or Me.New call inside a constructor writes
    /// nothing: its text becomes the constructor's ": base(...)" / ": this(...)" initializer.
    /// </summary>
    public object WriteInvocation(InvocationExpression node, object data)
    {
        EmitNodeLines(node);
        MemberReference member = node.GetTarget() as MemberReference;
        if (inConstructor && member != null && member.GetMemberName().ToLower().Equals("new"))
        {
            string keyword = member.GetTarget() is ThisReferenceExpression ? "this" : "base";
            baseCallText = keyword + FormatArgumentsInParens(node.GetArguments());
            return string.Empty;
        }
        bool wasWritingCallTarget = writingCallTarget;
        writingCallTarget = true;
        currentMethod = null;
        string target = node.GetTarget().Accept(this, data).ToString();
        writingCallTarget = wasWritingCallTarget;
        return target + FormatParametersInParens(node.GetArguments());
    }

    object ICodeVisitor.Visit(InvocationExpression node, object data)
    {
        return WriteInvocation(node, data);
    }

    public object WriteUnary(UnaryExpression node, object data)
    {
        EmitNodeLines(node);
        string operand = node.GetExpression().Accept(this, data).ToString();
        switch (node.GetOperator())
        {
            case UnaryOperator.Not:
                return "!" + operand;
            case UnaryOperator.Minus:
                return "-" + operand;
            default:
                return "+" + operand;
        }
    }

    object ICodeVisitor.Visit(UnaryExpression node, object data)
    {
        return WriteUnary(node, data);
    }

    public object WriteCast(CastExpression node, object data)
    {
        EmitNodeLines(node);
        return "((" + FormatArraySpecifier(node.GetTypeReference()) + ")" + node.GetExpression().Accept(this, data) + ")";
    }

    object ICodeVisitor.Visit(CastExpression node, object data)
    {
        return WriteCast(node, data);
    }

    object ICodeVisitor.Visit(ThisReferenceExpression node, object data)
    {
        return "this";
    }

    object ICodeVisitor.Visit(BaseReferenceExpression node, object data)
    {
        return "base";
    }

    public object WriteNamedArgument(NamedArgumentExpression node, object data)
    {
        EmitNodeLines(node);
        return node.GetName() + ": " + node.GetValue().Accept(this, data);
    }

    object ICodeVisitor.Visit(NamedArgumentExpression node, object data)
    {
        return WriteNamedArgument(node, data);
    }
}
