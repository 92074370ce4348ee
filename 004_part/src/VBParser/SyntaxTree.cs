using System;
using System.Collections;
using System.Drawing;
using System.Reflection;

namespace Spire.VBParser
{
    /// <summary>
    /// Any node of the VB syntax tree: what a visitor can be handed. A node that no visitor
    /// overload knows reaches ICodeVisitor.Visit(MethodInvocation).
    /// </summary>
    public interface MethodInvocation
    {
        object Accept(ICodeVisitor visitor, object data);
    }

    /// <summary>
    /// Base of every node: its parent, its child nodes in source order and its start position
    /// (X is the column, Y the line).
    /// </summary>
    public abstract class LayoutNode : MethodInvocation
    {
        private LayoutNode parent;
        private ArrayList children = new ArrayList();
        private Point start;

        public Point o()
        {
            return start;
        }

        public void SetStart(Point value)
        {
            start = value;
        }

        public LayoutNode Parent()
        {
            return parent;
        }

        public ArrayList p()
        {
            return children;
        }

        public void AddChild(LayoutNode child)
        {
            child.parent = this;
            children.Add(child);
        }

        public virtual object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit((MethodInvocation)this, data);
        }

        public object AcceptChildren(ICodeVisitor visitor, object data)
        {
            foreach (LayoutNode child in children)
            {
                child.Accept(visitor, data);
            }
            return null;
        }
    }

    /// <summary>A comment of the source, written above the first node on or below its line.</summary>
    public class CommentLine
    {
        private string text;
        private Point position;

        public CommentLine(string text, Point position)
        {
            this.text = text;
            this.position = position;
        }

        public Point b() { return position; }
        public string d() { return text; }
    }

    /// <summary>A preprocessor line of the source, such as "#Region" with argument "\"Name\"".</summary>
    public class PreprocessorDirective
    {
        private string keyword;
        private string argument;
        private Point position;

        public PreprocessorDirective(string keyword, string argument, Point position)
        {
            this.keyword = keyword;
            this.argument = argument;
            this.position = position;
        }

        public string a() { return keyword; }
        public string c() { return argument; }
        public Point d() { return position; }
    }

    /// <summary>
    /// What the writer hands its host's look-up hooks: the source file, the namespace, type and
    /// member being written, the expression to resolve and the usings written so far. A hook that
    /// resolves the expression sets Resolved, IsQualified and Method.
    /// </summary>
    public struct EvaluationContext
    {
        /// <summary>The VB file being converted (the writer's vbFileName).</summary>
        public string Namespace;
        public bool IsQualified;
        public string Expression;
        /// <summary>The namespace being written.</summary>
        public string ContextName;
        /// <summary>The type being written.</summary>
        public string ContextKind;
        /// <summary>The member being written, such as "InitializeComponent" or "get_Name".</summary>
        public string ContextFlags;
        public ArrayList Imports;
        public bool Resolved;
        public MethodBase Method;
    }

    [Flags]
    public enum MemberAttributes
    {
        Public = 1,
        Private = 2,
        Friend = 4,
        Protected = 8,
        MustInherit = 16,
        Shared = 32,
        Overridable = 64,
        MustOverride = 128,
        Abstract = MustOverride,
        Overrides = 256,
        Shadows = 512,
        NotInheritable = 1024,
        Const = 2048,
        ReadOnly = 4096,
    }

    [Flags]
    public enum ParameterModifiers
    {
        Ref = 1,
        Params = 2,
    }

    public enum TypeKind
    {
        Class,
        Interface,
        Structure,
        UserDefinedType,
        Enum,
    }

    public enum CharSetKind
    {
        None,
        Auto,
        Unicode,
        Ansi,
    }

    public enum LoopConditionPosition
    {
        Top,
        Bottom,
    }

    public enum LoopConditionKind
    {
        While,
        Until,
    }

    public enum Exitchoices
    {
        Sub,
        Function,
        Property,
        Do,
        For,
        While,
        Select,
        Try,
    }

    public enum BinaryOperator
    {
        Add,
        Concat,
        BitwiseAnd,
        LogicalAnd,
        Divide,
        GreaterThan,
        GreaterThanOrEqual,
        Equality,
        LessThan,
        LessThanOrEqual,
        Modulus,
        Multiply,
        Subtract,
        DivideInteger,
        Power,
        ShiftLeft,
        ShiftRight,
        ReferenceEquality,
        ExclusiveOr,
        BitwiseOr,
        LogicalOr,
        InEquality,
    }

    public enum UnaryOperator
    {
        Not,
        Minus,
        Plus,
    }
}
