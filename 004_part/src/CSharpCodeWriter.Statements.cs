/*
 * Turns parsed statement nodes into C# source text through the visitor interface: each explicit
 * ICodeVisitor.Visit overload forwards to a public Write method, which emits indented lines with
 * WriteIndent, Write and EndLine, raises indentLevel around nested bodies and calls Accept on
 * child nodes to get their text. Loop and select nodes push an entry keyed by node type onto
 * contextStack. An Exit statement inside them asks ResolveExitLabel for a goto label stored on
 * that entry. FlushPendingLabels pops the entry after the construct and writes the label there, so
 * an exit must be visited while its construct's entry is still on the stack. Statements with no C#
 * counterpart become a warning comment plus a warning report carrying the current output line
 * count.
 */
using System;
using Spire.VBParser;
using System.Collections;
using System.Text.RegularExpressions;

public partial class CSharpCodeWriter : ICodeVisitor
{
    /// <summary>
    /// Writes one C# declaration statement per declarator. Before writing, it may drop the first
    /// declarator from the list when the statement right after this one in the enclosing block
    /// declares the same name.
    /// </summary>
    public object WriteStatementSequence(StatementSequence stmnt, object data)
    {
        // A variable that the directly following statement declares itself
        // is left out of this declaration.
        BlockStatement block = stmnt.Parent() as BlockStatement;
        if (block != null)
        {
            StatementSequence current = null;
            Declaration nextDeclaration = null;
            CaseClause nextClause = null;
            string firstName = string.Empty;

            if (stmnt.Declarators().Count > 0)
            {
                // With no declarators the name stays empty and only the matching loop below runs.
                firstName = (stmnt.Declarators()[0] as ArrayAssignment).Name();
            }

            for (int index = 0; index < block.Statements().Count; index++)
            {
                current = block.Statements()[index] as StatementSequence;
                // Only the position of this very node matters. When it is the last statement in
                // the block there is no following statement to compare, so it is skipped.
                if (current == null || !current.Equals(stmnt) || index >= block.Statements().Count - 1)
                {
                    continue;
                }

                nextDeclaration = block.Statements()[index + 1] as Declaration;
                if (nextDeclaration != null && nextDeclaration.Variable().Name().Equals(firstName))
                {
                    // This removes the entry from the list Declarators() returns, so the write
                    // loop below no longer sees it. Only the first declarator is ever checked or
                    // removed.
                    stmnt.Declarators().RemoveAt(0);
                    break;
                }

                nextClause = block.Statements()[index + 1] as CaseClause;
                if (nextClause != null && nextClause.Variable().Name().Equals(firstName))
                {
                    stmnt.Declarators().RemoveAt(0);
                    break;
                }
            }
        }

        this.EmitNodeLines(stmnt);
        for (int i = 0; i < stmnt.Declarators().Count; i++)
        {
            ArrayAssignment decl = (ArrayAssignment)stmnt.Declarators()[i];

            this.WriteIndent();
            // Modifiers are repeated on every emitted line, because each declarator becomes its
            // own statement.
            this.Write(this.FormatModifiers(stmnt.Modifiers()));

            ArrayCreation creation = decl.Initializer() as ArrayCreation;
            // When the array creation has no element list, the output is a typed declaration such
            // as "int[] a = new int[n]", using the creation's dimensions.
            if (creation != null && (creation.Initializer() == null || creation.Initializer().Elements() == null))
            {
                this.Write(this.ToKeywordType(creation.TypeRef().TypeName()));
                this.Write("[] ");
                this.Write(decl.Name());
                this.Write(" = new " + this.ToKeywordType(creation.TypeRef().TypeName()) + "[");
                this.Write(this.ToKeywordType(creation.Dimensions()));
                this.Write("]");
            }
            else
            {
                // The type is chosen in this order: the declarator's own type, then the first
                // later declarator that has one, then "object". For declarators a, b As Long, c: a
                // takes b's type, b keeps its own, and c gets "object".
                if (decl.TypeRef() != null)
                {
                    this.Write(this.FormatArraySpecifier(decl.TypeRef()));
                }
                else
                {
                    // Take the type of a following declarator that has one.
                    bool found = false;
                    for (int j = i + 1; j < stmnt.Declarators().Count; j++)
                    {
                        ArrayAssignment next = (ArrayAssignment)stmnt.Declarators()[j];
                        if (next.TypeRef() != null)
                        {
                            this.Write(this.FormatArraySpecifier(next.TypeRef()));
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        this.Write("object");
                    }
                }

                this.Write(" ");
                this.Write(decl.Name());

                // An explicit initializer wins and its text comes from visiting it. Otherwise a
                // type with dimensions yields "new T[dims]". With neither, the declaration ends
                // without an initializer.
                if (decl.Initializer() != null)
                {
                    this.Write(" = ");
                    this.Write(decl.Initializer().Accept(this, data).ToString());
                }
                else if (decl.TypeRef() != null && decl.TypeRef().Dimensions() != null)
                {
                    this.Write(" = new ");
                    this.Write(this.ToKeywordType(decl.TypeRef().TypeName()));
                    this.Write("[");
                    this.Write(this.ToKeywordType(decl.TypeRef().Dimensions()));
                    this.Write("]");
                }
            }

            this.Write(";");
            this.EndLine();
        }

        return null;
    }

    object ICodeVisitor.Visit(StatementSequence stmnt, object data)
    {
        return this.WriteStatementSequence(stmnt, data);
    }

    /// <summary>
    /// Visits each statement of the then-branch separately. The else part is written only when the
    /// list is non-null and non-empty. The closing brace and " else {" share one line because
    /// EndLine is held back until after the else check.
    /// </summary>
    public object WriteIfElse(IfStatement stmnt, object data)
    {
        this.WriteIndent();
        this.Write("if (");
        this.Write(stmnt.Condition().Accept(this, data).ToString());
        this.Write(") {");
        this.EndLine();

        indentLevel += 1;
        foreach (Statement elem in stmnt.Statements())
        {
            elem.Accept(this, data);
        }
        indentLevel -= 1;

        this.WriteIndent();
        this.Write("}");

        if (stmnt.Else() != null && stmnt.Else().Count > 0)
        {
            this.Write(" else {");
            this.EndLine();
            indentLevel += 1;
            foreach (Statement elem in stmnt.Else())
            {
                elem.Accept(this, data);
            }
            indentLevel -= 1;

            // Print indent space
            this.WriteIndent();
            this.Write("}");
        }

        // Ends the line of the last closing brace, whichever branch wrote it.
        this.EndLine();
        return null;
    }

    object ICodeVisitor.Visit(IfStatement stmnt, object data)
    {
        return this.WriteIfElse(stmnt, data);
    }

    /// <summary>
    /// Produces "if (...) {...} else if (...) {...} else {...}", with each " else" clause
    /// continuing on the line of the previous closing brace. The body and each branch are visited
    /// as a single node, not item by item.
    /// </summary>
    public object WriteIfElseChain(IfElseChain stmnt, object data)
    {
        this.EmitNodeLines(stmnt);
        this.WriteIndent();
        this.Write("if (");
        this.Write(stmnt.Condition().Accept(this, data).ToString());
        this.Write(") {");
        this.EndLine();

        indentLevel += 1;
        stmnt.Statements().Accept(this, data);
        indentLevel -= 1;

        this.WriteIndent();
        this.Write("}");

        if (stmnt.ElseIfs() != null)
        {
            foreach (ElseIfClause clause in stmnt.ElseIfs())
            {
                this.Write(" else if (");
                this.Write(clause.Condition().Accept(this, data).ToString());
                this.Write(") {");
                this.EndLine();

                indentLevel += 1;
                clause.Statements().Accept(this, data);
                indentLevel -= 1;

                this.WriteIndent();
                this.Write("}");
            }
        }

        // Unlike WriteIfElse, the else block is written whenever it exists, even if it holds
        // nothing.
        if (stmnt.Else() != null)
        {
            this.Write(" else {");
            this.EndLine();

            indentLevel += 1;
            stmnt.Else().Accept(this, data);
            indentLevel -= 1;

            this.WriteIndent();
            this.Write("}");
        }

        this.EndLine();
        return null;
    }

    object ICodeVisitor.Visit(IfElseChain stmnt, object data)
    {
        return this.WriteIfElseChain(stmnt, data);
    }

    /// <summary>
    /// Writes the label on its own line and then any statement attached to it, at the same indent.
    /// </summary>
    public object WriteLabel(LabelStatement stmnt, object data)
    {
        this.EmitNodeLines(stmnt);
        this.WriteIndent();
        this.Write(stmnt.LabelBase());
        this.Write(":");
        this.EndLine();

        if (stmnt.Body() != null)
        {
            stmnt.Body().Accept(this, data);
        }

        return null;
    }

    object ICodeVisitor.Visit(LabelStatement stmnt, object data)
    {
        return this.WriteLabel(stmnt, data);
    }

    public object WriteGoto(GotoStatement stmnt, object data)
    {
        this.EmitNodeLines(stmnt);
        this.WriteIndent();
        this.Write("goto ");
        this.Write(stmnt.Label());
        this.Write(";");
        this.EndLine();
        return null;
    }

    object ICodeVisitor.Visit(GotoStatement stmnt, object data)
    {
        return this.WriteGoto(stmnt, data);
    }

    /// <summary>
    /// Rewrites a select block as an if/else-if chain. The pushed entry starts with no label, so an
    /// Exit Select inside can attach one for FlushPendingLabels to write after the chain.
    /// </summary>
    public object WriteSwitchBlock(SwitchBlock stmnt, object data)
    {
        this.EmitNodeLines(stmnt);
        this.contextStack.Push(new DictionaryEntry(typeof(SwitchBlock), null));

        // The select statement is converted to a chain of if statements.
        if (stmnt.Expression() != null)
        {
            // The selector's text is copied verbatim into every comparison of every section.
            string basename = stmnt.Expression().Accept(this, data).ToString();
            // Indent is written once. Every later section follows the " else " written after the
            // previous closing brace, on the same line.
            this.WriteIndent();

            for (int count = 0; count < stmnt.Cases().Count; count++)
            {
                CaseSection cs = (CaseSection)stmnt.Cases()[count];

                // Case Else
                if (cs.Condition().Count == 1 && ((CaseCondition)cs.Condition()[0]).IsElse())
                {
                    this.Write("{");
                }
                else
                {
                    this.Write("if (");
                    // Conditions are joined with "||" and no extra parentheses. Because "&&" binds
                    // tighter in C#, "Case 1 To 5, 9" on selector x gives "1 <= x && x <= 5 || x
                    // == 9", which groups each range correctly.
                    for (int i = 0; i < cs.Condition().Count; i++)
                    {
                        CaseCondition cond = (CaseCondition)cs.Condition()[i];
                        if (cond.Right() != null)
                        {
                            // Case A To B
                            this.Write(cond.Left().Accept(this, data));
                            this.Write(" <= ");
                            this.Write(basename);
                            this.Write(" && ");
                            this.Write(basename);
                            this.Write(" <= ");
                            this.Write(cond.Right().Accept(this, data));
                        }
                        else if (cond.Left() != null)
                        {
                            // Case expr
                            this.Write(basename);
                            this.Write(" == ");
                            this.Write(cond.Left().Accept(this, data));
                        }
                        else
                        {
                            // A condition with neither bound contributes a literal true, so that
                            // section always matches.
                            this.Write(" true ");
                        }

                        if (i + 1 < cs.Condition().Count)
                        {
                            this.Write(" || ");
                        }
                    }
                    this.Write(") {");
                }

                this.EndLine();

                indentLevel += 1;
                cs.Statements().Accept(this, data);
                indentLevel -= 1;

                this.WriteIndent();
                this.Write("}");

                // " else " goes only between sections, never after the last one.
                if (count + 1 < stmnt.Cases().Count)
                {
                    this.Write(" else ");
                }
            }
        }

        // With no selector expression, only this line break is written, but the context entry is
        // still popped below.
        this.EndLine();
        // Pops the entry pushed at the start and, if an Exit Select claimed a label, writes it
        // right after the chain.
        this.FlushPendingLabels();
        return null;
    }

    object ICodeVisitor.Visit(SwitchBlock stmnt, object data)
    {
        return this.WriteSwitchBlock(stmnt, data);
    }

    public object WriteBreak(BreakStatement stmnt, object data)
    {
        this.EmitNodeLines(stmnt);
        this.WriteIndent();

        // .NET does not support stop statement so we use debug.break instead
        this.Write("Debugger.Break();");
        this.EndLine();

        return null;
    }

    object ICodeVisitor.Visit(BreakStatement stmnt, object data)
    {
        return this.WriteBreak(stmnt, data);
    }

    public object WriteResumeUnsupported(ResumeStatement stmnt, object data)
    {
        this.EmitNodeLines(stmnt);
        this.WriteIndent();
        // Every unsupported-statement writer follows the same pattern. The comment is written
        // first and the newlines already in the active builder are counted before EndLine. If the
        // builder holds 12 newline characters, the warning is reported at 12, the number of lines
        // completed before this one.
        this.Write("// CONVERT WARNING: Resume statement  is not implemented.  ");

        this.ReportWarning(Regex.Matches(
                    this.ActiveBuilder().ToString(), "\\n").Count,
                    "Resume statement  is not implemented.");

        this.EndLine();

        return null;
    }

    object ICodeVisitor.Visit(ResumeStatement stmnt, object data)
    {
        return this.WriteResumeUnsupported(stmnt, data);
    }

    public object WriteEraseUnsupported(EraseStatement stmnt, object data)
    {
        this.EmitNodeLines(stmnt);
        this.WriteIndent();
        this.Write("// CONVERT WARNING: Erase statement is not implemented.");

        // The same newline count used for Resume gives the reported line.
        this.ReportWarning(Regex.Matches(
                    this.ActiveBuilder().ToString(), "\\n").Count,
                    "Erase statement is not implemented.");

        this.EndLine();

        return null;
    }

    object ICodeVisitor.Visit(EraseStatement stmnt, object data)
    {
        return this.WriteEraseUnsupported(stmnt, data);
    }

    public object WriteErrorUnsupported(ErrorStatement stmnt, object data)
    {
        this.EmitNodeLines(stmnt);
        this.WriteIndent();
        this.Write("// CONVERT WARNING: Error statement  is not implemented.");

        // Reported with the same newline count as the other unsupported statements.
        this.ReportWarning(Regex.Matches(
                    this.ActiveBuilder().ToString(), "\\n").Count,
                    "Error statement  is not implemented.");

        this.EndLine();

        return null;
    }

    object ICodeVisitor.Visit(ErrorStatement stmnt, object data)
    {
        return this.WriteErrorUnsupported(stmnt, data);
    }

    public object WriteOnErrorUnsupported(OnErrorStatement stmnt, object data)
    {
        this.EmitNodeLines(stmnt);
        this.WriteIndent();
        this.Write("// CONVERT WARNING: OnError statement  is not implemented. ");

        // Same line-count rule as the other unsupported statements.
        this.ReportWarning(Regex.Matches(
                    this.ActiveBuilder().ToString(), "\\n").Count,
                    "OnError statement  is not implemented.");

        this.EndLine();

        return null;
    }

    object ICodeVisitor.Visit(OnErrorStatement stmnt, object data)
    {
        return this.WriteOnErrorUnsupported(stmnt, data);
    }

    public object WriteRedimUnsupported(RedimStatement stmnt, object data)
    {
        this.EmitNodeLines(stmnt);
        this.WriteIndent();
        // The emitted comment and the reported warning carry the same text.
        this.Write("// CONVERT WARNING: \"ReDim \" was removed; this functionality must be manually implemented.");

        this.ReportWarning(Regex.Matches(
                    this.ActiveBuilder().ToString(), "\\n").Count,
                    "\"ReDim \" was removed; this functionality must be manually implemented.");

        this.EndLine();

        return null;
    }

    object ICodeVisitor.Visit(RedimStatement stmnt, object data)
    {
        return this.WriteRedimUnsupported(stmnt, data);
    }

    /// <summary>
    /// Stores the target's text in the wiredEvent field before writing it. The field is overwritten
    /// by every add or remove handler statement, so it holds only the most recent one.
    /// </summary>
    public object WriteAddAssignment(AddAssignmentStatement stmnt, object data)
    {
        this.EmitNodeLines(stmnt);
        this.WriteIndent();

        // The event text is what NameFormatter is asked to name a delegate type for.
        this.wiredEvent = stmnt.Target().Accept(this, data).ToString();
        this.Write(this.wiredEvent);
        this.Write(" += ");
        this.Write(stmnt.NumberExpr().Accept(this, data));
        this.Write(";");
        this.EndLine();

        return null;
    }

    object ICodeVisitor.Visit(AddAssignmentStatement stmnt, object data)
    {
        return this.WriteAddAssignment(stmnt, data);
    }

    /// <summary>
    /// Mirrors WriteAddAssignment with "-=", and it also replaces wiredEvent.
    /// </summary>
    public object WriteSubtractAssignment(SubtractAssignmentStatement stmnt, object data)
    {
        this.EmitNodeLines(stmnt);
        this.WriteIndent();

        // The event text is what NameFormatter is asked to name a delegate type for.
        this.wiredEvent = stmnt.Target().Accept(this, data).ToString();
        this.Write(this.wiredEvent);
        this.Write(" -= ");
        this.Write(stmnt.NumberExpr().Accept(this, data));
        this.Write(";");
        this.EndLine();

        return null;
    }

    object ICodeVisitor.Visit(SubtractAssignmentStatement stmnt, object data)
    {
        return this.WriteSubtractAssignment(stmnt, data);
    }

    /// <summary>
    /// The pushed entry lets an Exit Do inside the body find a label that is written after the loop
    /// ends.
    /// </summary>
    public object WriteLoop(LoopStatement stmnt, object data)
    {
        this.EmitNodeLines(stmnt);
        this.contextStack.Push(new DictionaryEntry(typeof(LoopStatement), null));

        // while (XX) {}
        // or
        // do {} while (XX);
        if (stmnt.Position() == LoopConditionPosition.Top)
        {
            this.WriteIndent();
            this.Write("while (");
            // An Until condition is negated as a whole, so "Until x > 5" becomes "while (!(x >
            // 5))". The parentheses keep the negation over the full expression.
            if (stmnt.Kind() == LoopConditionKind.Until)
            {
                this.Write("!(");
            }
            this.Write(stmnt.Condition().Accept(this, data).ToString());
            if (stmnt.Kind() == LoopConditionKind.Until)
            {
                this.Write(")");
            }
            this.Write(") {");
            this.EndLine();

            indentLevel += 1;
            stmnt.Statements().Accept(this, data);
            indentLevel -= 1;

            // Print indent space
            this.WriteIndent();
            this.Write("}");
            this.EndLine();
        }
        else
        {
            this.WriteIndent();
            this.Write("do {");
            this.EndLine();

            indentLevel += 1;
            stmnt.Statements().Accept(this, data);
            indentLevel -= 1;

            this.WriteIndent();
            this.Write("} while (");
            // A bottom-position loop with no condition runs as "do {...} while (true);".
            if (stmnt.Condition() == null)
            {
                this.Write("true");
            }
            else
            {
                if (stmnt.Kind() == LoopConditionKind.Until)
                {
                    this.Write("!(");
                }
                this.Write(stmnt.Condition().Accept(this, data).ToString());
                if (stmnt.Kind() == LoopConditionKind.Until)
                {
                    this.Write(")");
                }
            }
            this.Write(");");
            this.EndLine();
        }

        // Pops the loop's entry and writes its exit label, if one was claimed, after the loop so a
        // goto to it leaves the loop.
        this.FlushPendingLabels();
        return null;
    }

    object ICodeVisitor.Visit(LoopStatement stmnt, object data)
    {
        return this.WriteLoop(stmnt, data);
    }

    /// <summary>
    /// End becomes a process exit with exit code 0.
    /// </summary>
    public object WriteProcessExit(EndStatement stmnt, object data)
    {
        this.EmitNodeLines(stmnt);
        this.WriteIndent();
        this.Write("System.Environment.Exit(0);");
        this.EndLine();

        return null;
    }

    object ICodeVisitor.Visit(EndStatement stmnt, object data)
    {
        return this.WriteProcessExit(stmnt, data);
    }

    /// <summary>
    /// Builds labels as "exit" + type name + counter, for example "exitLoopStatement3" when the
    /// counter is 3. The counter increases on every call, even when an existing label is reused.
    /// </summary>
    public string ResolveExitLabel(Type type)
    {
        string label_pre = "exit" + type.Name;
        string label = label_pre + this.exitLabelCount;
        this.exitLabelCount += 1;

        if (this.contextStack.Count > 0)
        {
            // The innermost entry comes first.
            object[] pairs = this.contextStack.ToArray();
            for (int i = 0; i < pairs.Length; i++)
            {
                DictionaryEntry pair = (DictionaryEntry)pairs[i];
                if ((Type)pair.Key != type)
                {
                    continue;
                }

                // A construct that already has a label returns it, so several exits from the same
                // loop all jump to one label.
                if (pair.Value != null)
                {
                    return pair.Value.ToString();
                }

                pairs[i] = new DictionaryEntry(pair.Key, label);
                break;
            }

            // Stack(ICollection) pushes elements in order, leaving the last one on top. Reversing
            // first restores the original order: top-first [Loop, Switch] becomes [Switch, Loop],
            // which leaves Loop on top again. With no matching type the stack is rebuilt unchanged
            // and the fresh label is returned.
            Array.Reverse(pairs);
            this.contextStack = new Stack(pairs);
        }

        return label;
    }

    /// <summary>
    /// Pops exactly one entry, the innermost construct, so each call must match the push made by
    /// the construct that is now closing.
    /// </summary>
    public void FlushPendingLabels()
    {
        if (this.contextStack.Count > 0)
        {
            DictionaryEntry pair = (DictionaryEntry)this.contextStack.Pop();
            if (pair.Value != null)
            {
                this.WriteIndent();
                this.Write(pair.Value.ToString());
                // A C# label must precede a statement, so an empty statement follows it. This
                // keeps the output valid even when the label ends a block.
                this.Write(": ;");
                this.EndLine();
            }
        }
    }

    /// <summary>
    /// Exit Sub and Exit Function return at once without a label. Exit Function always writes
    /// "return null;", whatever the function's return type. The other kinds map to a context type
    /// and jump to that construct's label.
    /// </summary>
    public object WriteExitStatement(ExitStatement stmnt, object data)
    {
        this.EmitNodeLines(stmnt);

        Type type = null;
        switch (stmnt.Type())
        {
            case Exitchoices.Sub:
                this.WriteIndent();
                this.Write("return;");
                this.EndLine();
                return null;
            case Exitchoices.Function:
                this.WriteIndent();
                this.Write("return null;");
                this.EndLine();
                return null;
            case Exitchoices.Property:
                type = typeof(ExitFunctionStatement);
                break;
            // LoopStatement matches the entry WriteLoop pushes, and SwitchBlock below matches
            // WriteSwitchBlock's entry.
            case Exitchoices.Do:
                type = typeof(LoopStatement);
                break;
            case Exitchoices.For:
                type = typeof(CaseClause);
                break;
            case Exitchoices.While:
                type = typeof(ExitLoopStatement);
                break;
            case Exitchoices.Select:
                type = typeof(SwitchBlock);
                break;
            case Exitchoices.Try:
                type = typeof(ContinueStatement);
                break;
        }

        // Any exit kind not listed in the switch leaves the type null and yields a warning comment
        // naming that kind.
        if (type == null)
        {
            this.WriteIndent();
            this.Write("//Convert Waring: Error in generation : EXIT TO");
            this.Write(stmnt.Type());
            this.EndLine();

            return null;
        }

        this.WriteIndent();
        this.Write("goto ");
        this.Write(this.ResolveExitLabel(type));
        this.Write(";");
        this.EndLine();

        return null;
    }

    object ICodeVisitor.Visit(ExitStatement stmnt, object data)
    {
        return this.WriteExitStatement(stmnt, data);
    }
}
