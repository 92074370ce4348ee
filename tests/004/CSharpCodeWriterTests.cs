using System.Collections;
using System.Drawing;
using Spire.VBParser;
using Xunit;

namespace Enterprise.Tests.Part4
{
    /// <summary>Small hand-built VB trees, written to C# by CSharpCodeWriter: one test per construct group.</summary>
    public class CSharpCodeWriterTests
    {
        static IdentifierExpression Id(string name) { return new IdentifierExpression(name); }
        static LiteralExpression Lit(object value) { return new LiteralExpression(value, value.ToString()); }
        static ArraySpecifier T(string name) { return new ArraySpecifier(name); }
        static BinaryExpression Bin(ArgumentExpression l, BinaryOperator op, ArgumentExpression r) { return new BinaryExpression(l, op, r); }

        static BlockStatement Block(params Statement[] statements)
        {
            BlockStatement block = new BlockStatement();
            foreach (Statement s in statements)
                block.AddChild(s);
            return block;
        }

        static CodeStatement Call(string name, params ArgumentExpression[] args)
        {
            InvocationExpression call = new InvocationExpression(Id(name));
            call.GetArguments().AddRange(args);
            return new CodeStatement(call);
        }

        static CodeStatement Assign(ArgumentExpression left, ArgumentExpression right)
        {
            return new CodeStatement(new AssignmentExpression2(left, right));
        }

        /// <summary>A module (written as a class) "Module1" holding Sub Main with the given body, under Imports System.</summary>
        static TypeNode Module(params Statement[] body)
        {
            TypeDeclaration type = new TypeDeclaration("Module1", TypeKind.Class, MemberAttributes.Public, null);
            type.AddChild(new MethodDeclaration("Main", MemberAttributes.Public | MemberAttributes.Shared, null, Block(body)));
            return Unit(type);
        }

        static TypeNode Unit(TypeDeclaration type)
        {
            TypeNode unit = new TypeNode();
            StatementList imports = new StatementList();
            imports.AddChild(new TextLiteral("System"));
            unit.AddChild(imports);
            unit.AddChild(type);
            return unit;
        }

        static string Convert(TypeNode unit)
        {
            return Convert(unit, new CSharpCodeWriter());
        }

        static string Convert(TypeNode unit, CSharpCodeWriter writer)
        {
            writer.SetNamespaceName("Converted");
            unit.Accept(writer, null);
            return writer.CurrentOutput().ToString().Replace("\r\n", "\n");
        }

        /// <summary>The body of Sub Main: the lines between its braces, without their indentation.</summary>
        static string Body(string output)
        {
            int start = output.IndexOf("Main()\n") + "Main()\n".Length;
            string[] lines = output.Substring(start).Split('\n');
            System.Text.StringBuilder b = new System.Text.StringBuilder();
            int depth = 0;
            foreach (string line in lines)
            {
                string text = line.Trim();
                if (text.StartsWith("}")) depth--;
                if (depth == 0 && text == "{") { depth++; continue; }
                if (depth == 0) break;
                b.Append(text).Append('\n');
                if (text.EndsWith("{")) depth++;
            }
            return b.ToString();
        }

        [Fact]
        public void ModuleBecomesUsingsNamespaceAndClassWithStaticMethod()
        {
            string output = Convert(Module(Call("Console.WriteLine", Lit("Hi"))));

            Assert.Equal(
                "using System;\n" +
                "\n" +
                "namespace Converted\n" +
                "{\n" +
                "\tpublic class Module1\n" +
                "\t{\n" +
                "\n" +
                "\t\tpublic static void Main()\n" +
                "\t\t{\n" +
                "\t\t\tConsole.WriteLine(\"Hi\");\n" +
                "\t\t}\n" +
                "\t}\n" +
                "}\n", output);
        }

        [Fact]
        public void IfElseIfElseBecomesOneChain()
        {
            IfElseChain chain = new IfElseChain(Bin(Id("x"), BinaryOperator.GreaterThan, Lit(0)), Block(Call("A")), Block(Call("C")));
            chain.ElseIfs().Add(new ElseIfClause(Bin(Bin(Id("x"), BinaryOperator.Equality, Lit(0)), BinaryOperator.LogicalOr, new UnaryExpression(UnaryOperator.Not, Id("ok"))), Block(Call("B"))));

            Assert.Equal(
                "if (x > 0) {\n" +
                "A();\n" +
                "} else if (x == 0 || !ok) {\n" +
                "B();\n" +
                "} else {\n" +
                "C();\n" +
                "}\n", Body(Convert(Module(chain))));
        }

        [Fact]
        public void ForLoopsFollowTheSignOfTheirStep()
        {
            ArrayAssignment i = new ArrayAssignment("i", T("Integer"), null);
            CaseClause up = new CaseClause(i, Lit(1), Lit(10), null, Block(Call("A", Id("i"))));
            CaseClause down = new CaseClause(i, Lit(10), Lit(0), new UnaryExpression(UnaryOperator.Minus, Lit(2)), Block());
            CaseClause byOne = new CaseClause(i, Lit(10), Lit(0), new UnaryExpression(UnaryOperator.Minus, Lit(1)), Block());
            // A negative step that is an expression keeps its whole value: i += -n + 1, not i -= n + 1.
            CaseClause byExpr = new CaseClause(i, Lit(10), Lit(0), Bin(new UnaryExpression(UnaryOperator.Minus, Id("n")), BinaryOperator.Add, Lit(1)), Block());
            ArrayAssignment item = new ArrayAssignment("item", T("String"), null);
            Declaration each = new Declaration(item, Id("names"), Block(Call("A", Id("item"))));

            Assert.Equal(
                "for (int i = 1; i <= 10; i++) {\n" +
                "A(i);\n" +
                "}\n" +
                "for (int i = 10; i >= 0; i -= 2) {\n" +
                "}\n" +
                "for (int i = 10; i >= 0; i--) {\n" +
                "}\n" +
                "for (int i = 10; i >= 0; i += -n + 1) {\n" +
                "}\n" +
                "foreach (string item in names) {\n" +
                "A(item);\n" +
                "}\n", Body(Convert(Module(up, down, byOne, byExpr, each))));
        }

        [Fact]
        public void SelectCaseBecomesIfChainWithExitSelectLabel()
        {
            SwitchBlock select = new SwitchBlock(Id("n"));
            CaseSection one = new CaseSection(Block(Call("A"), new ExitStatement(Exitchoices.Select)));
            one.Condition().Add(new CaseCondition(Lit(1), null, false));
            one.Condition().Add(new CaseCondition(Lit(3), null, false));
            CaseSection range = new CaseSection(Block(Call("B")));
            range.Condition().Add(new CaseCondition(Lit(5), Lit(9), false));
            CaseSection other = new CaseSection(Block(Call("C")));
            other.Condition().Add(new CaseCondition(null, null, true));
            select.Cases().AddRange(new object[] { one, range, other });

            string body = Body(Convert(Module(select)));

            Assert.Matches(
                "^if \\(n == 1 \\|\\| n == 3\\) \\{\n" +
                "A\\(\\);\n" +
                "goto (exitSwitchBlock\\d+);\n" +
                "\\} else if \\(5 <= n && n <= 9\\) \\{\n" +
                "B\\(\\);\n" +
                "\\} else \\{\n" +
                "C\\(\\);\n" +
                "\\}\n" +
                "\\1: ;\n$", body);
        }

        [Fact]
        public void WithBlockQualifiesMembersWithItsObject()
        {
            BlockStatement body = Block(
                Assign(new MemberReference(null, "Text"), Lit("OK")),
                new CodeStatement(new InvocationExpression(new MemberReference(null, "Show"))));
            ScopeStatement with = new ScopeStatement(new MemberReference(new ThisReferenceExpression(), "button1"), body);

            Assert.Equal(
                "this.button1.Text = \"OK\";\n" +
                "this.button1.Show();\n", Body(Convert(Module(with))));
        }

        [Fact]
        public void TryCatchFinallyKeepsWhenAsAnIfInsideTheCatch()
        {
            ContinueStatement tryStatement = new ContinueStatement(Block(Call("Work")), Block(Call("Done")));
            tryStatement.GetCatchClauses().Add(new CatchClause("IO.IOException", "ex", Bin(Id("retry"), BinaryOperator.Equality, Lit(true)), Block(Call("Retry"))));
            tryStatement.GetCatchClauses().Add(new CatchClause(null, null, null, Block(new ThrowStatement(null))));

            Assert.Equal(
                "try {\n" +
                "Work();\n" +
                "} catch (IO.IOException ex) {\n" +
                "//Require manual modifications : The conditional catch clause unspport in c#.\n" +
                "if (retry == true) {\n" +
                "Retry();\n" +
                "}\n" +
                "} catch {\n" +
                "throw;\n" +
                "} finally {\n" +
                "Done();\n" +
                "}\n", Body(Convert(Module(tryStatement))));
        }

        [Fact]
        public void DoLoopsAndLocalDeclarations()
        {
            StatementSequence dim = new StatementSequence(0);
            dim.Declarators().Add(new ArrayAssignment("a", null, null));
            dim.Declarators().Add(new ArrayAssignment("b", T("Long"), Lit(5)));
            StatementSequence arrays = new StatementSequence(0);
            arrays.Declarators().Add(new ArrayAssignment("buffer", null, new ArrayCreation(T("Byte"), T("16"), null)));
            LoopStatement untilTop = new LoopStatement(Bin(Id("a"), BinaryOperator.GreaterThanOrEqual, Id("b")), LoopConditionPosition.Top, LoopConditionKind.Until,
                Block(new AddAssignmentStatement(Id("a"), Lit(1))));
            LoopStatement forever = new LoopStatement(null, LoopConditionPosition.Bottom, LoopConditionKind.While,
                Block(new ExitStatement(Exitchoices.Do)));

            string body = Body(Convert(Module(dim, arrays, untilTop, forever)));

            Assert.Matches(
                "^long a;\n" +
                "long b = 5;\n" +
                "byte\\[\\] buffer = new byte\\[16\\];\n" +
                "while \\(!\\(a >= b\\)\\) \\{\n" +
                "a \\+= 1;\n" +
                "\\}\n" +
                "do \\{\n" +
                "goto (exitLoopStatement\\d+);\n" +
                "\\} while \\(true\\);\n" +
                "\\1: ;\n$", body);
        }

        [Fact]
        public void ClassWithPropertyEventConstructorAndHandlers()
        {
            TypeDeclaration type = new TypeDeclaration("Person", TypeKind.Class, MemberAttributes.Public, T("BaseObject"));
            MemberList fields = new MemberList(MemberAttributes.Private);
            fields.e().Add(new ArrayAssignment("m_name", T("String"), null));
            type.AddChild(fields);
            type.AddChild(new EventDeclaration("Changed", MemberAttributes.Public, T("EventHandler")));

            InvocationExpression baseNew = new InvocationExpression(new MemberReference(new BaseReferenceExpression(), "New"));
            baseNew.GetArguments().Add(Lit("person"));
            ConstructorDeclaration ctor = new ConstructorDeclaration(MemberAttributes.Public, Block(
                new CodeStatement(baseNew),
                new AddAssignmentStatement(new MemberReference(new ThisReferenceExpression(), "Changed"), new ObjectCreation(Id("OnChanged")))));
            type.AddChild(ctor);

            PropertyGetter getter = new PropertyGetter(Block(new ReturnStatement(Id("m_name"))));
            NullCheckStatement raise = new NullCheckStatement("Changed");
            raise.GetArguments().AddRange(new object[] { new ThisReferenceExpression(), new MemberReference(Id("EventArgs"), "Empty") });
            PropertySetter setter = new PropertySetter(Block(Assign(Id("m_name"), Id("Value")), raise));
            type.AddChild(new ExitFunctionStatement("Name", MemberAttributes.Public, T("String"), getter, setter));

            MethodDeclaration handler = new MethodDeclaration("OnChanged", MemberAttributes.Private, null, Block());
            handler.c().Add(new ParameterNode("sender", T("Object"), 0));
            handler.c().Add(new ParameterNode("e", T("EventArgs"), 0));
            type.AddChild(handler);

            Assert.Equal(
                "\tpublic class Person : BaseObject\n" +
                "\t{\n" +
                "\t\tprivate string m_name;\n" +
                "\t\tpublic event EventHandler Changed;\n" +
                "\n" +
                "\t\tpublic Person():base(\"person\")\n" +
                "\t\t{\n" +
                "\t\t\t\n" +
                "\t\t\tthis.Changed +=  new EventHandler(OnChanged);\n" +
                "\t\t}\n" +
                "\n" +
                "\t\tpublic string Name {\n" +
                "\t\t\tget {\n" +
                "\t\t\t\treturn m_name;\n" +
                "\t\t\t}\n" +
                "\t\t\tset {\n" +
                "\t\t\t\tm_name = value;\n" +
                "\t\t\t\tif (Changed != null) {\n" +
                "\t\t\t\t\tChanged(this, EventArgs.Empty);\n" +
                "\t\t\t\t}\n" +
                "\t\t\t}\n" +
                "\t\t}\n" +
                "\n" +
                "\t\tprivate void OnChanged(object sender, EventArgs e)\n" +
                "\t\t{\n" +
                "\t\t}\n" +
                "\t}\n", Convert(Unit(type)).Split(new[] { "namespace Converted\n{\n" }, System.StringSplitOptions.None)[1].Replace("}\n}\n", "}\n"));
        }

        [Fact]
        public void ExpressionsBecomeCSharpOperatorsAndLiterals()
        {
            InvocationExpression format = new InvocationExpression(new MemberReference(Id("String"), "Format"));
            format.GetArguments().Add(Lit("a\\b \"q\""));
            format.GetArguments().Add(new NamedArgumentExpression("provider", new LiteralExpression(null, "Nothing")));
            BlockStatement body = Block(
                Assign(Id("d"), Bin(new ParenthesizedExpression(Bin(Id("a"), BinaryOperator.Concat, Id("b"))), BinaryOperator.Power, Lit(2))),
                Assign(Id("f"), new CastExpression(new MemberReference(Id("o"), "ToString"), T("Single"))),
                Assign(Id("s"), format),
                Assign(Id("t"), Bin(new IsExpression(Id("o"), T("Form")), BinaryOperator.LogicalAnd, Bin(new TypeOfExpression(T("Integer")), BinaryOperator.InEquality, Lit(1.5m)))));

            Assert.Equal(
                "d = Math.Pow((a + b), 2);\n" +
                "f = ((float)o.ToString());\n" +
                "s = String.Format(\"a\\\\b \\\"q\\\"\", provider: null);\n" +
                "t = o is Form && typeof(int) != 1.5M;\n", Body(Convert(Module(body.Statements().ToArray(typeof(Statement)) as Statement[]))));
        }

        [Fact]
        public void CommentsAndWarningsAreWrittenWhereTheyBelong()
        {
            CSharpCodeWriter writer = new CSharpCodeWriter();
            ArrayList warnings = new ArrayList();
            writer.Bindings = delegate(int kind, string file, int line, string message) { warnings.Add(line + ":" + message); };
            writer.GetCommentLines().Add(new CommentLine(" says hello", new Point(0, 3)));
            CodeStatement hello = Call("Hello");
            hello.SetStart(new Point(0, 4));

            string body = Body(Convert(Module(new OnErrorStatement(), hello), writer));

            Assert.Equal(
                "// CONVERT WARNING: OnError statement  is not implemented.\n" +
                "// says hello\n" +
                "Hello();\n", body);
            Assert.Equal(new[] { "9:OnError statement  is not implemented." }, warnings.ToArray());
        }
        [Fact]
        public void CommentLeftAfterTheTypeEndsItsLine()
        {
            CSharpCodeWriter writer = new CSharpCodeWriter();
            writer.GetCommentLines().Add(new CommentLine(" the end", new Point(0, 100)));

            Assert.EndsWith("\t// the end\n}\n", Convert(Module(Call("A")), writer));
        }

        [Fact]
        public void HandlerTypeIsFoundUnderTurkishCulture()
        {
            System.Globalization.CultureInfo saved = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
            try
            {
                Assert.Equal("new QueryContinueDragEventHandler(Form1_QueryContinueDrag)", CSharpCodeWriter.GetHandlerExpression("QueryContinueDrag", "Form1_QueryContinueDrag"));
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = saved;
            }
        }

        [Fact]
        public void HostHooksNameDelegatesAndFillInitializeComponent()
        {
            CSharpCodeWriter writer = new CSharpCodeWriter();
            ArrayList asked = new ArrayList();
            writer.NameFormatter = delegate(EvaluationContext context, string expression)
            {
                asked.Add(context.ContextKind + "|" + expression);
                return "System.Windows.Forms.KeyEventHandler";
            };
            writer.Annotations = delegate(EvaluationContext context, out ArrayList lines)
            {
                lines = new ArrayList { "// wiring for " + context.ContextKind + "." + context.ContextFlags };
                return true;
            };
            TypeDeclaration form = new TypeDeclaration("Form1", TypeKind.Class, MemberAttributes.Public, null);
            form.AddChild(new MethodDeclaration("InitializeComponent", MemberAttributes.Private, null, Block(
                Assign(new MemberReference(new ThisReferenceExpression(), "Text"), Lit("Form1")),
                new AddAssignmentStatement(new MemberReference(new ThisReferenceExpression(), "KeyDown"), new ObjectCreation(Id("Form1_KeyDown"))),
                Call("ResumeLayout", Lit(false)))));

            string output = Convert(Unit(form), writer);

            Assert.Contains(
                "\t\t\tthis.Text = \"Form1\";\n" +
                "\t\t\tthis.KeyDown += new System.Windows.Forms.KeyEventHandler(Form1_KeyDown);\n" +
                "\t\t\t// wiring for Form1.InitializeComponent\n" +
                "\t\t\tResumeLayout(false);\n", output);
            Assert.Equal(new[] { "Form1|this.KeyDown" }, asked.ToArray());
        }
    }
}
