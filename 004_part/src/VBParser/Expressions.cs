using System.Collections;

namespace Spire.VBParser
{
    /// <summary>Base of the expressions (an argument of a call is any expression).</summary>
    public abstract class ArgumentExpression : LayoutNode
    {
    }

    /// <summary>
    /// A type reference: its name, and its array shape either as rank specifiers (an int n for a
    /// rank of n+1 dimensions, or a collection of sizes) or as a list of dimensions; Dimensions()
    /// is the size text of a declared array, such as "10" in "Dim a(10) As Integer".
    /// </summary>
    public class ArraySpecifier : ArgumentExpression
    {
        private string typeName;
        private ArrayList rankSpecifiers;
        private ArrayList dimensions;
        private string size;

        public ArraySpecifier(string typeName, ArrayList rankSpecifiers = null, ArrayList dimensions = null, string size = null)
        {
            this.typeName = typeName;
            this.rankSpecifiers = rankSpecifiers;
            this.dimensions = dimensions;
            this.size = size;
        }

        public string e() { return typeName; }
        public string TypeName() { return typeName; }
        public string GetTypeName() { return typeName; }
        public string f() { return size; }
        public string Dimensions() { return size; }
        public ArrayList GetRankSpecifiers() { return rankSpecifiers; }
        public ArrayList GetDimensions() { return dimensions; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>Target.MemberName; a null target refers to the object of the enclosing With.</summary>
    public class MemberReference : ArgumentExpression
    {
        private MethodInvocation target;
        private string memberName;

        public MemberReference(MethodInvocation target, string memberName)
        {
            this.target = target;
            this.memberName = memberName;
        }

        public MethodInvocation GetTarget() { return target; }
        public string GetMemberName() { return memberName; }
        public void SetMemberName(string value) { memberName = value; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>An element list "{a, b}".</summary>
    public class ArrayInitializer : ArgumentExpression
    {
        private ArrayList elements = new ArrayList();

        public ArrayList Elements() { return elements; }
        public ArrayList GetElements() { return elements; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>GetType(Type).</summary>
    public class TypeOfExpression : ArgumentExpression
    {
        private ArraySpecifier type;

        public TypeOfExpression(ArraySpecifier type)
        {
            this.type = type;
        }

        public ArraySpecifier GetTypeReference() { return type; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    public class UnsupportedStatement2 : ArgumentExpression
    {
        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    public class UnsupportedExpression : ArgumentExpression
    {
        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>A named argument of an attribute, "Identifier:=Value".</summary>
    public class AssignmentExpression : ArgumentExpression
    {
        private string identifier;
        private ArgumentExpression value;

        public AssignmentExpression(string identifier, ArgumentExpression value)
        {
            this.identifier = identifier;
            this.value = value;
        }

        public string GetIdentifier() { return identifier; }
        public ArgumentExpression GetValue() { return value; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>An assignment statement's expression "Left = Right".</summary>
    public class AssignmentExpression2 : ArgumentExpression
    {
        private ArgumentExpression left;
        private ArgumentExpression right;

        public AssignmentExpression2(ArgumentExpression left, ArgumentExpression right)
        {
            this.left = left;
            this.right = right;
        }

        public ArgumentExpression GetLeft() { return left; }
        public ArgumentExpression GetRight() { return right; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>AddressOf MethodReference: a new delegate.</summary>
    public class ObjectCreation : ArgumentExpression
    {
        private ArgumentExpression methodReference;

        public ObjectCreation(ArgumentExpression methodReference)
        {
            this.methodReference = methodReference;
        }

        public ArgumentExpression GetMethodReference() { return methodReference; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>TypeOf Expression Is Type.</summary>
    public class IsExpression : ArgumentExpression
    {
        private ArgumentExpression expression;
        private ArraySpecifier type;

        public IsExpression(ArgumentExpression expression, ArraySpecifier type)
        {
            this.expression = expression;
            this.type = type;
        }

        public ArgumentExpression GetExpression() { return expression; }
        public ArraySpecifier GetTypeReference() { return type; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>New Type(Size) {Initializer}; the size is kept as a type reference named by its text.</summary>
    public class ArrayCreation : ArgumentExpression
    {
        private ArraySpecifier type;
        private ArraySpecifier size;
        private ArrayInitializer initializer;

        public ArrayCreation(ArraySpecifier type, ArraySpecifier size, ArrayInitializer initializer)
        {
            this.type = type;
            this.size = size;
            this.initializer = initializer;
        }

        public ArraySpecifier TypeRef() { return type; }
        public ArraySpecifier GetTypeReference() { return type; }
        public ArraySpecifier GetSize() { return size; }
        public string Dimensions() { return size == null ? null : size.GetTypeName(); }
        public ArrayInitializer Initializer() { return initializer; }
        public ArrayInitializer GetInitializer() { return initializer; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>A constant; Text is its source text (used for dates).</summary>
    public class LiteralExpression : ArgumentExpression
    {
        private object value;
        private string text;

        public LiteralExpression(object value, string text)
        {
            this.value = value;
            this.text = text;
        }

        public object GetValue() { return value; }
        public string GetText() { return text; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    public class BinaryExpression : ArgumentExpression
    {
        private ArgumentExpression left;
        private BinaryOperator op;
        private ArgumentExpression right;

        public BinaryExpression(ArgumentExpression left, BinaryOperator op, ArgumentExpression right)
        {
            this.left = left;
            this.op = op;
            this.right = right;
        }

        public ArgumentExpression GetLeft() { return left; }
        public BinaryOperator GetOperator() { return op; }
        public ArgumentExpression GetRight() { return right; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    public class ParenthesizedExpression : ArgumentExpression
    {
        private ArgumentExpression expression;

        public ParenthesizedExpression(ArgumentExpression expression)
        {
            this.expression = expression;
        }

        public ArgumentExpression GetExpression() { return expression; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>A plain name.</summary>
    public class IdentifierExpression : ArgumentExpression
    {
        private string name;

        public IdentifierExpression(string name)
        {
            this.name = name;
        }

        public string GetName() { return name; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>Target(Arguments): a call.</summary>
    public class InvocationExpression : ArgumentExpression
    {
        private ArgumentExpression target;
        private ArrayList arguments = new ArrayList();

        public InvocationExpression(ArgumentExpression target)
        {
            this.target = target;
        }

        public ArgumentExpression GetTarget() { return target; }
        public ArrayList GetArguments() { return arguments; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    public class UnaryExpression : ArgumentExpression
    {
        private UnaryOperator op;
        private ArgumentExpression expression;

        public UnaryExpression(UnaryOperator op, ArgumentExpression expression)
        {
            this.op = op;
            this.expression = expression;
        }

        public UnaryOperator GetOperator() { return op; }
        public ArgumentExpression GetExpression() { return expression; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>CType / DirectCast (Expression, Type).</summary>
    public class CastExpression : ArgumentExpression
    {
        private ArgumentExpression expression;
        private ArraySpecifier type;

        public CastExpression(ArgumentExpression expression, ArraySpecifier type)
        {
            this.expression = expression;
            this.type = type;
        }

        public ArgumentExpression GetExpression() { return expression; }
        public ArraySpecifier GetTypeReference() { return type; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>Me (and MyClass).</summary>
    public class ThisReferenceExpression : ArgumentExpression
    {
        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>MyBase.</summary>
    public class BaseReferenceExpression : ArgumentExpression
    {
        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>A named argument of a call, "Name:=Value".</summary>
    public class NamedArgumentExpression : ArgumentExpression
    {
        private string name;
        private ArgumentExpression value;

        public NamedArgumentExpression(string name, ArgumentExpression value)
        {
            this.name = name;
            this.value = value;
        }

        public string GetName() { return name; }
        public ArgumentExpression GetValue() { return value; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }
}
