using System.Collections;

namespace Spire.VBParser
{
    /// <summary>A whole source file (compilation unit): its children are options, imports, namespaces and types.</summary>
    public class TypeNode : LayoutNode
    {
        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>An Imports statement; its children are the clauses (TextLiteral, UsingAliasDirective).</summary>
    public class StatementList : LayoutNode
    {
        public ArrayList a()
        {
            return p();
        }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>An Imports clause "Alias = Target".</summary>
    public class UsingAliasDirective : LayoutNode
    {
        private string alias;
        private string target;

        public UsingAliasDirective(string alias, string target)
        {
            this.alias = alias;
            this.target = target;
        }

        public string a() { return target; }
        public string b() { return alias; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>Option Strict.</summary>
    public class OptionStrictStatement : Statement
    {
        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>Option Compare.</summary>
    public class CompareStatement : Statement
    {
        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>A Class, Structure, Interface or Enum; its children are the members.</summary>
    public class TypeDeclaration : LayoutNode
    {
        private string name;
        private TypeKind kind;
        private MemberAttributes modifiers;
        private ArraySpecifier baseType;
        private ArrayList attributes = new ArrayList();
        private ArrayList bases = new ArrayList();

        public TypeDeclaration(string name, TypeKind kind, MemberAttributes modifiers, ArraySpecifier baseType)
        {
            this.name = name;
            this.kind = kind;
            this.modifiers = modifiers;
            this.baseType = baseType;
        }

        public string a() { return name; }
        /// <summary>The Inherits type, or null.</summary>
        public ArraySpecifier b() { return baseType; }
        public MemberAttributes c() { return modifiers; }
        /// <summary>Attribute sections (ArrayInitializer2).</summary>
        public ArrayList d() { return attributes; }
        /// <summary>Implemented interfaces (ArraySpecifier).</summary>
        public ArrayList e() { return bases; }
        public TypeKind g() { return kind; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    public class DelegateDeclaration : LayoutNode
    {
        private string name;
        private ArraySpecifier returnType;
        private MemberAttributes modifiers;
        private ArrayList parameters = new ArrayList();
        private ArrayList attributes = new ArrayList();

        public DelegateDeclaration(string name, MemberAttributes modifiers, ArraySpecifier returnType)
        {
            this.name = name;
            this.modifiers = modifiers;
            this.returnType = returnType;
        }

        public string a() { return name; }
        public ArrayList b() { return parameters; }
        public ArrayList c() { return attributes; }
        public MemberAttributes e() { return modifiers; }
        public ArraySpecifier f() { return returnType; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    public class EventDeclaration : LayoutNode
    {
        private string name;
        private ArraySpecifier type;
        private MemberAttributes modifiers;
        private ArrayList attributes = new ArrayList();

        public EventDeclaration(string name, MemberAttributes modifiers, ArraySpecifier type)
        {
            this.name = name;
            this.modifiers = modifiers;
            this.type = type;
        }

        /// <summary>The delegate type, or null when the event declares its own parameters.</summary>
        public ArraySpecifier a() { return type; }
        public string b() { return name; }
        public ArrayList d() { return attributes; }
        public MemberAttributes f() { return modifiers; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>One declared variable: its name, its type (or null) and its initial value (or null).</summary>
    public class ArrayAssignment : LayoutNode
    {
        private string name;
        private ArraySpecifier typeRef;
        private ArgumentExpression initializer;

        public ArrayAssignment(string name, ArraySpecifier typeRef, ArgumentExpression initializer)
        {
            this.name = name;
            this.typeRef = typeRef;
            this.initializer = initializer;
        }

        public string a() { return name; }
        public string Name() { return name; }
        public string GetName() { return name; }
        public ArraySpecifier c() { return typeRef; }
        public ArraySpecifier TypeRef() { return typeRef; }
        public ArgumentExpression d() { return initializer; }
        public ArgumentExpression Initializer() { return initializer; }

        /// <summary>The declared type's name, or null when no type is given.</summary>
        public string GetTypeName()
        {
            return typeRef == null ? null : typeRef.GetTypeName();
        }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>A field declaration of a type (or the members of an Enum): its ArrayAssignment items.</summary>
    public class MemberList : LayoutNode
    {
        private MemberAttributes modifiers;
        private ArrayList attributes = new ArrayList();
        private ArrayList items = new ArrayList();

        public MemberList(MemberAttributes modifiers)
        {
            this.modifiers = modifiers;
        }

        public MemberAttributes a() { return modifiers; }
        public ArrayList b() { return attributes; }
        public ArrayList e() { return items; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>A Sub or Function; a null return type is a Sub.</summary>
    public class MethodDeclaration : LayoutNode
    {
        private string name;
        private MemberAttributes modifiers;
        private ArraySpecifier returnType;
        private BlockStatement body;
        private ArrayList parameters = new ArrayList();
        private ArrayList attributes = new ArrayList();

        public MethodDeclaration(string name, MemberAttributes modifiers, ArraySpecifier returnType, BlockStatement body)
        {
            this.name = name;
            this.modifiers = modifiers;
            this.returnType = returnType;
            this.body = body;
        }

        public string b() { return name; }
        public ArrayList c() { return parameters; }
        public MemberAttributes d() { return modifiers; }
        public ArrayList f() { return attributes; }
        public ArraySpecifier g() { return returnType; }
        public BlockStatement h() { return body; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>Sub New.</summary>
    public class ConstructorDeclaration : LayoutNode
    {
        private MemberAttributes modifiers;
        private BlockStatement body;
        private ArrayList parameters = new ArrayList();
        private ArrayList attributes = new ArrayList();

        public ConstructorDeclaration(MemberAttributes modifiers, BlockStatement body)
        {
            this.modifiers = modifiers;
            this.body = body;
        }

        public ArrayList b() { return parameters; }
        public ArrayList c() { return attributes; }
        public MemberAttributes d() { return modifiers; }
        public BlockStatement e() { return body; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>A Declare statement; library and alias are kept as written, with their quotes.</summary>
    public class ExternMethodDeclaration : LayoutNode
    {
        private string name;
        private string library;
        private string alias;
        private CharSetKind charSet;
        private MemberAttributes modifiers;
        private ArraySpecifier returnType;
        private ArrayList parameters = new ArrayList();
        private ArrayList attributes = new ArrayList();

        public ExternMethodDeclaration(string name, string library, string alias, CharSetKind charSet, MemberAttributes modifiers, ArraySpecifier returnType)
        {
            this.name = name;
            this.library = library;
            this.alias = alias;
            this.charSet = charSet;
            this.modifiers = modifiers;
            this.returnType = returnType;
        }

        public string a() { return name; }
        public ArrayList b() { return parameters; }
        public string d() { return library; }
        public ArrayList e() { return attributes; }
        public string f() { return alias; }
        public MemberAttributes g() { return modifiers; }
        public ArraySpecifier h() { return returnType; }
        public CharSetKind oq() { return charSet; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>A Property declaration with its Get and Set blocks.</summary>
    public class ExitFunctionStatement : LayoutNode
    {
        private string name;
        private ArraySpecifier type;
        private MemberAttributes modifiers;
        private PropertyGetter getter;
        private PropertySetter setter;
        private ArrayList attributes = new ArrayList();

        public ExitFunctionStatement(string name, MemberAttributes modifiers, ArraySpecifier type, PropertyGetter getter, PropertySetter setter)
        {
            this.name = name;
            this.modifiers = modifiers;
            this.type = type;
            this.getter = getter;
            this.setter = setter;
        }

        public ArrayList d() { return attributes; }
        public PropertyGetter e() { return getter; }
        public MemberAttributes f() { return modifiers; }
        public PropertySetter k() { return setter; }
        public string m() { return name; }
        public ArraySpecifier n() { return type; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    public class PropertyGetter : LayoutNode
    {
        private BlockStatement body;
        private ArrayList attributes = new ArrayList();

        public PropertyGetter(BlockStatement body)
        {
            this.body = body;
        }

        public BlockStatement a() { return body; }
        public ArrayList b() { return attributes; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    public class PropertySetter : LayoutNode
    {
        private BlockStatement body;
        private ArrayList attributes = new ArrayList();

        public PropertySetter(BlockStatement body)
        {
            this.body = body;
        }

        public BlockStatement a() { return body; }
        public ArrayList c() { return attributes; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>A parameter of a method, delegate or Declare.</summary>
    public class ParameterNode : LayoutNode
    {
        private string name;
        private ArraySpecifier type;
        private ParameterFlags modifier;
        private ArrayList attributes = new ArrayList();

        public ParameterNode(string name, ArraySpecifier type, ParameterModifiers modifiers)
        {
            this.name = name;
            this.type = type;
            this.modifier = new ParameterFlags(modifiers);
        }

        public string GetName() { return name; }
        public ArraySpecifier GetTypeReference() { return type; }
        public ArrayList GetAttributes() { return attributes; }
        public ParameterFlags GetModifier() { return modifier; }
    }

    /// <summary>The ByRef / ParamArray flags of a parameter.</summary>
    public class ParameterFlags
    {
        private ParameterModifiers flags;

        public ParameterFlags(ParameterModifiers flags)
        {
            this.flags = flags;
        }

        public ParameterModifiers GetFlags() { return flags; }
    }

    /// <summary>An attribute section "&lt;label: A(...), B(...)&gt;"; its items are UnsupportedStatement attributes.</summary>
    public class ArrayInitializer2 : LayoutNode
    {
        private string label;
        private ArrayList items = new ArrayList();

        public ArrayInitializer2(string label)
        {
            this.label = label;
        }

        public string GetLabel() { return label; }
        public ArrayList GetItems() { return items; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>One attribute: its name, positional arguments and named arguments (AssignmentExpression).</summary>
    public class UnsupportedStatement : Statement
    {
        private string name;
        private ArrayList arguments = new ArrayList();
        private ArrayList namedArguments = new ArrayList();

        public UnsupportedStatement(string name)
        {
            this.name = name;
        }

        public string GetName() { return name; }
        public ArrayList GetArguments() { return arguments; }
        public ArrayList GetNamedArguments() { return namedArguments; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }
}
