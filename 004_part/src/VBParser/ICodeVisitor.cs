namespace Spire.VBParser
{
    /// <summary>
    /// A visitor over the VB syntax tree: one overload per node; each node's Accept calls the
    /// overload of its own type.
    /// </summary>
    public interface ICodeVisitor
    {
        object Visit(MethodInvocation node, object data);
        object Visit(TypeNode node, object data);
        object Visit(LabelLiteral node, object data);
        object Visit(StatementList node, object data);
        object Visit(TextLiteral node, object data);
        object Visit(UsingAliasDirective node, object data);
        object Visit(FlagLiteral node, object data);
        object Visit(OptionStrictStatement node, object data);
        object Visit(CompareStatement node, object data);
        object Visit(TypeDeclaration node, object data);
        object Visit(DelegateDeclaration node, object data);
        object Visit(EventDeclaration node, object data);
        object Visit(ArrayAssignment node, object data);
        object Visit(MemberList node, object data);
        object Visit(MethodDeclaration node, object data);
        object Visit(ConstructorDeclaration node, object data);
        object Visit(ExternMethodDeclaration node, object data);
        object Visit(ExitFunctionStatement node, object data);
        object Visit(PropertyGetter node, object data);
        object Visit(PropertySetter node, object data);
        object Visit(ArrayInitializer2 node, object data);
        object Visit(UnsupportedStatement node, object data);
        object Visit(Statement node, object data);
        object Visit(BlockStatement node, object data);
        object Visit(CodeStatement node, object data);
        object Visit(StatementSequence node, object data);
        object Visit(IfStatement node, object data);
        object Visit(IfElseChain node, object data);
        object Visit(LabelStatement node, object data);
        object Visit(GotoStatement node, object data);
        object Visit(SwitchBlock node, object data);
        object Visit(BreakStatement node, object data);
        object Visit(ResumeStatement node, object data);
        object Visit(EraseStatement node, object data);
        object Visit(ErrorStatement node, object data);
        object Visit(OnErrorStatement node, object data);
        object Visit(RedimStatement node, object data);
        object Visit(AddAssignmentStatement node, object data);
        object Visit(SubtractAssignmentStatement node, object data);
        object Visit(LoopStatement node, object data);
        object Visit(EndStatement node, object data);
        object Visit(ExitStatement node, object data);
        object Visit(Declaration node, object data);
        object Visit(CaseClause node, object data);
        object Visit(LockStatement node, object data);
        object Visit(NullCheckStatement node, object data);
        object Visit(ReturnStatement node, object data);
        object Visit(ThrowStatement node, object data);
        object Visit(ContinueStatement node, object data);
        object Visit(ExitLoopStatement node, object data);
        object Visit(ScopeStatement node, object data);
        object Visit(ArraySpecifier node, object data);
        object Visit(MemberReference node, object data);
        object Visit(ArrayInitializer node, object data);
        object Visit(TypeOfExpression node, object data);
        object Visit(UnsupportedStatement2 node, object data);
        object Visit(UnsupportedExpression node, object data);
        object Visit(AssignmentExpression node, object data);
        object Visit(AssignmentExpression2 node, object data);
        object Visit(ObjectCreation node, object data);
        object Visit(IsExpression node, object data);
        object Visit(ArrayCreation node, object data);
        object Visit(LiteralExpression node, object data);
        object Visit(BinaryExpression node, object data);
        object Visit(ParenthesizedExpression node, object data);
        object Visit(IdentifierExpression node, object data);
        object Visit(InvocationExpression node, object data);
        object Visit(UnaryExpression node, object data);
        object Visit(CastExpression node, object data);
        object Visit(ThisReferenceExpression node, object data);
        object Visit(BaseReferenceExpression node, object data);
        object Visit(NamedArgumentExpression node, object data);
    }
}
