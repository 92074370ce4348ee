using System.Collections;

namespace Spire.VBParser
{
    /// <summary>Base of the statements; a statement of no known kind reaches Visit(Statement).</summary>
    public class Statement : LayoutNode
    {
        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>A block of statements: its children.</summary>
    public class BlockStatement : Statement
    {
        public ArrayList Statements()
        {
            return p();
        }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>An expression used as a statement (a call, an assignment).</summary>
    public class CodeStatement : Statement
    {
        private ArgumentExpression expression;

        public CodeStatement(ArgumentExpression expression)
        {
            this.expression = expression;
        }

        public ArgumentExpression a() { return expression; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>A local Dim (or Const, Static) statement: its declarators (ArrayAssignment).</summary>
    public class StatementSequence : Statement
    {
        private MemberAttributes modifiers;
        private ArrayList declarators = new ArrayList();

        public StatementSequence(MemberAttributes modifiers)
        {
            this.modifiers = modifiers;
        }

        public ArrayList Declarators() { return declarators; }
        public MemberAttributes Modifiers() { return modifiers; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>A single-line If: statement lists for Then and Else.</summary>
    public class IfStatement : Statement
    {
        private ArgumentExpression condition;
        private ArrayList statements = new ArrayList();
        private ArrayList elseStatements = new ArrayList();

        public IfStatement(ArgumentExpression condition)
        {
            this.condition = condition;
        }

        public ArgumentExpression Condition() { return condition; }
        public ArrayList Statements() { return statements; }
        public ArrayList Else() { return elseStatements; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>A block If with its ElseIf clauses and Else block (or null).</summary>
    public class IfElseChain : Statement
    {
        private ArgumentExpression condition;
        private BlockStatement statements;
        private BlockStatement elseBlock;
        private ArrayList elseIfs = new ArrayList();

        public IfElseChain(ArgumentExpression condition, BlockStatement statements, BlockStatement elseBlock)
        {
            this.condition = condition;
            this.statements = statements;
            this.elseBlock = elseBlock;
        }

        public ArgumentExpression Condition() { return condition; }
        public BlockStatement Statements() { return statements; }
        public ArrayList ElseIfs() { return elseIfs; }
        public BlockStatement Else() { return elseBlock; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    public class ElseIfClause : LayoutNode
    {
        private ArgumentExpression condition;
        private BlockStatement statements;

        public ElseIfClause(ArgumentExpression condition, BlockStatement statements)
        {
            this.condition = condition;
            this.statements = statements;
        }

        public ArgumentExpression Condition() { return condition; }
        public BlockStatement Statements() { return statements; }
    }

    public class LabelStatement : Statement
    {
        private string label;
        private Statement body;

        public LabelStatement(string label, Statement body)
        {
            this.label = label;
            this.body = body;
        }

        public string LabelBase() { return label; }
        public Statement Body() { return body; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    public class GotoStatement : Statement
    {
        private string label;

        public GotoStatement(string label)
        {
            this.label = label;
        }

        public string Label() { return label; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>Select Case: the tested expression and its Case sections (CaseSection).</summary>
    public class SwitchBlock : Statement
    {
        private ArgumentExpression expression;
        private ArrayList cases = new ArrayList();

        public SwitchBlock(ArgumentExpression expression)
        {
            this.expression = expression;
        }

        public ArgumentExpression Expression() { return expression; }
        public ArrayList Cases() { return cases; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>One Case: its conditions (CaseCondition) and its block.</summary>
    public class CaseSection : LayoutNode
    {
        private BlockStatement statements;
        private ArrayList conditions = new ArrayList();

        public CaseSection(BlockStatement statements)
        {
            this.statements = statements;
        }

        public ArrayList Condition() { return conditions; }
        public BlockStatement Statements() { return statements; }
    }

    /// <summary>A Case condition: a value, a range "Left To Right", or Case Else.</summary>
    public class CaseCondition : LayoutNode
    {
        private ArgumentExpression left;
        private ArgumentExpression right;
        private bool isElse;

        public CaseCondition(ArgumentExpression left, ArgumentExpression right, bool isElse)
        {
            this.left = left;
            this.right = right;
            this.isElse = isElse;
        }

        public ArgumentExpression Left() { return left; }
        public ArgumentExpression Right() { return right; }
        public bool IsElse() { return isElse; }
    }

    /// <summary>Stop.</summary>
    public class BreakStatement : Statement
    {
        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    public class ResumeStatement : Statement
    {
        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    public class EraseStatement : Statement
    {
        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    public class ErrorStatement : Statement
    {
        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    public class OnErrorStatement : Statement
    {
        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    public class RedimStatement : Statement
    {
        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    public class EndStatement : Statement
    {
        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>AddHandler: Target += NumberExpr.</summary>
    public class AddAssignmentStatement : Statement
    {
        private ArgumentExpression target;
        private ArgumentExpression value;

        public AddAssignmentStatement(ArgumentExpression target, ArgumentExpression value)
        {
            this.target = target;
            this.value = value;
        }

        public ArgumentExpression Target() { return target; }
        public ArgumentExpression NumberExpr() { return value; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>RemoveHandler: Target -= NumberExpr.</summary>
    public class SubtractAssignmentStatement : Statement
    {
        private ArgumentExpression target;
        private ArgumentExpression value;

        public SubtractAssignmentStatement(ArgumentExpression target, ArgumentExpression value)
        {
            this.target = target;
            this.value = value;
        }

        public ArgumentExpression Target() { return target; }
        public ArgumentExpression NumberExpr() { return value; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>Do ... Loop, with its condition (or null) at the top or the bottom.</summary>
    public class LoopStatement : Statement
    {
        private ArgumentExpression condition;
        private LoopConditionPosition position;
        private LoopConditionKind kind;
        private BlockStatement statements;

        public LoopStatement(ArgumentExpression condition, LoopConditionPosition position, LoopConditionKind kind, BlockStatement statements)
        {
            this.condition = condition;
            this.position = position;
            this.kind = kind;
            this.statements = statements;
        }

        public ArgumentExpression Condition() { return condition; }
        public LoopConditionPosition Position() { return position; }
        public LoopConditionKind Kind() { return kind; }
        public BlockStatement Statements() { return statements; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    public class ExitStatement : Statement
    {
        private Exitchoices type;

        public ExitStatement(Exitchoices type)
        {
            this.type = type;
        }

        public Exitchoices Type() { return type; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>For Each Variable In Collection.</summary>
    public class Declaration : Statement
    {
        private ArrayAssignment variable;
        private ArgumentExpression collection;
        private BlockStatement body;

        public Declaration(ArrayAssignment variable, ArgumentExpression collection, BlockStatement body)
        {
            this.variable = variable;
            this.collection = collection;
            this.body = body;
        }

        public ArrayAssignment Variable() { return variable; }
        public ArrayAssignment GetVariable() { return variable; }
        public ArgumentExpression GetCollection() { return collection; }
        public BlockStatement GetBody() { return body; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>For Variable = Start To End Step Step (a null step is 1).</summary>
    public class CaseClause : Statement
    {
        private ArrayAssignment variable;
        private ArgumentExpression start;
        private ArgumentExpression end;
        private ArgumentExpression step;
        private BlockStatement body;

        public CaseClause(ArrayAssignment variable, ArgumentExpression start, ArgumentExpression end, ArgumentExpression step, BlockStatement body)
        {
            this.variable = variable;
            this.start = start;
            this.end = end;
            this.step = step;
            this.body = body;
        }

        public ArrayAssignment Variable() { return variable; }
        public ArrayAssignment GetVariable() { return variable; }
        public ArgumentExpression GetStart() { return start; }
        public ArgumentExpression GetEnd() { return end; }
        public ArgumentExpression GetStep() { return step; }
        public BlockStatement GetBody() { return body; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>SyncLock.</summary>
    public class LockStatement : Statement
    {
        private ArgumentExpression expression;
        private BlockStatement body;

        public LockStatement(ArgumentExpression expression, BlockStatement body)
        {
            this.expression = expression;
            this.body = body;
        }

        public ArgumentExpression GetExpression() { return expression; }
        public BlockStatement GetBody() { return body; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>RaiseEvent Target(Arguments).</summary>
    public class NullCheckStatement : Statement
    {
        private string target;
        private ArrayList arguments = new ArrayList();

        public NullCheckStatement(string target)
        {
            this.target = target;
        }

        public string GetTarget() { return target; }
        public ArrayList GetArguments() { return arguments; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    public class ReturnStatement : Statement
    {
        private ArgumentExpression expression;

        public ReturnStatement(ArgumentExpression expression)
        {
            this.expression = expression;
        }

        public ArgumentExpression GetExpression() { return expression; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    public class ThrowStatement : Statement
    {
        private ArgumentExpression expression;

        public ThrowStatement(ArgumentExpression expression)
        {
            this.expression = expression;
        }

        public ArgumentExpression GetExpression() { return expression; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>Try ... Catch ... Finally; the finally block may be null.</summary>
    public class ContinueStatement : Statement
    {
        private BlockStatement tryBlock;
        private BlockStatement finallyBlock;
        private ArrayList catchClauses = new ArrayList();

        public ContinueStatement(BlockStatement tryBlock, BlockStatement finallyBlock)
        {
            this.tryBlock = tryBlock;
            this.finallyBlock = finallyBlock;
        }

        public BlockStatement GetTryBlock() { return tryBlock; }
        public ArrayList GetCatchClauses() { return catchClauses; }
        public BlockStatement GetFinallyBlock() { return finallyBlock; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>Catch Variable As Type When Condition.</summary>
    public class CatchClause : LayoutNode
    {
        private string typeName;
        private string variableName;
        private ArgumentExpression condition;
        private BlockStatement body;

        public CatchClause(string typeName, string variableName, ArgumentExpression condition, BlockStatement body)
        {
            this.typeName = typeName;
            this.variableName = variableName;
            this.condition = condition;
            this.body = body;
        }

        public string GetTypeName() { return typeName; }
        public string GetVariableName() { return variableName; }
        public ArgumentExpression GetCondition() { return condition; }
        public BlockStatement GetBody() { return body; }
    }

    /// <summary>While ... End While.</summary>
    public class ExitLoopStatement : Statement
    {
        private ArgumentExpression condition;
        private BlockStatement body;

        public ExitLoopStatement(ArgumentExpression condition, BlockStatement body)
        {
            this.condition = condition;
            this.body = body;
        }

        public ArgumentExpression GetCondition() { return condition; }
        public BlockStatement GetBody() { return body; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }

    /// <summary>With Name ... End With: member references without a target inside the body refer to Name.</summary>
    public class ScopeStatement : Statement
    {
        private ArgumentExpression name;
        private BlockStatement body;

        public ScopeStatement(ArgumentExpression name, BlockStatement body)
        {
            this.name = name;
            this.body = body;
        }

        public ArgumentExpression GetName() { return name; }
        public BlockStatement GetBody() { return body; }

        public override object Accept(ICodeVisitor visitor, object data)
        {
            return visitor.Visit(this, data);
        }
    }
}
