/*
 * Writes C# source text as an ICodeVisitor over a parsed VB syntax tree, sending text into
 * whichever StringBuilder ActiveBuilder selects. Queued source comments and preprocessor
 * directives are interleaved with the output: each visited node first flushes every queued item
 * whose Y position is at or above its own, and type visits flush whatever remains after their
 * children. A namespace comes from a declaration in the source, or is closed by the writer after
 * the type when the source has none and output is neither detached nor suppressed. Using
 * directives are written as nodes are visited, and any names still left in PendingBases are
 * written as extra usings after each statement list.
 */
using System;
using Spire.VBParser;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

public partial class CSharpCodeWriter : ICodeVisitor
{
    /// <summary>
    /// Queue of source comments still waiting to be written; entries are removed once emitted, so
    /// each comment appears in the output once.
    /// </summary>
    private ArrayList commentLines;
    /// <summary>
    /// Queue of preprocessor directives still waiting to be written, consumed the same way as
    /// commentLines.
    /// </summary>
    private ArrayList directives;
    public CSharpCodeWriter.AnnotationRegistry Annotations;
    public CSharpCodeWriter.BindingRegistry Bindings;
    public CSharpCodeWriter.DesignerRegistry Designers;
    public CSharpCodeWriter.NameFormatter2 NameFormatter;

    /// <summary>
    /// While a property setter is being written, all output, including flushed comments and
    /// directives, goes to altBuilder instead of bodyBuffer.
    /// </summary>
    private StringBuilder ActiveBuilder()
    {
        if (this.inPropertySetter)
        {
            return this.altBuilder;
        }
        return this.bodyBuffer;
    }

    public void SetCommentLines(ArrayList value)
    {
        this.commentLines = value;
    }

    public ArrayList GetCommentLines()
    {
        return this.commentLines;
    }

    public void SetDirectives(ArrayList value)
    {
        this.directives = value;
    }

    public ArrayList GetDirectives()
    {
        return this.directives;
    }

    public StringBuilder CurrentOutput()
    {
        return this.ActiveBuilder();
    }

    public string GetNamespaceName()
    {
        return this.namespaceName;
    }

    public void SetNamespaceName(string value)
    {
        this.namespaceName = value;
    }

    public bool GetSuppressed()
    {
        return this.suppressNamespace;
    }

    public void SetSuppressed(bool value)
    {
        this.suppressNamespace = value;
    }

    public string GetMainFormName()
    {
        return this.mainFormName;
    }

    public void SetMainFormName(string value)
    {
        this.mainFormName = value;
    }

    public bool GetGenerateEntryPoint()
    {
        return this.generateEntryPoint;
    }

    public void SetGenerateEntryPoint(bool value)
    {
        this.generateEntryPoint = value;
    }

    public bool GetEmitComments()
    {
        return this.emitComments;
    }

    public void SetEmitComments(bool value)
    {
        this.emitComments = value;
    }

    /// <summary>
    /// Empty or null names are ignored, keeping the previous vbFileName; otherwise only the
    /// extension is replaced, so "Form1.frm" becomes "Form1.vb".
    /// </summary>
    public void SetVbFileName(string value)
    {
        if ((((value != null) && (value.Length > 0)))) {
            this.vbFileName = Path.ChangeExtension(value, "vb");
        }
    }

    public string GetSourcePath()
    {
        return this.sourcePath;
    }

    public void SetSourcePath(string value)
    {
        // The path is stored even when null or empty, but vbFileName is derived from it only when
        // it is non-empty.
        this.sourcePath = value;
        if ((((this.sourcePath != null) && (this.sourcePath.Length > 0)))) {
            this.vbFileName = Path.ChangeExtension(this.sourcePath, "vb");
        }
    }

    public void WriteIndent()
    {
        int level = 0;
        while ((level < this.indentLevel))
        {
            this.Write("\t");
            level = checked((level + 1));
        }
    }

    public void AppendIndent(StringBuilder builder, int count)
    {
        int level = 0;
        while ((level < count))
        {
            builder.Append("\t");
            level = checked((level + 1));
        }
    }

    /// <summary>
    /// Clearing header here means any header text lasts only until the end of the current line.
    /// </summary>
    public void EndLine()
    {
        this.Write(this.lineBreak);
        this.header = string.Empty;
    }

    public void EndStatement()
    {
        this.Write(";");
        this.EndLine();
    }

    /// <summary>
    /// The body line is written one level deeper, and the level is restored before its line break
    /// so the closing brace aligns with the opening one.
    /// </summary>
    public void WriteEntryPoint()
    {
        if (this.generateEntryPoint)
        {
            this.EndLine();
            this.WriteIndent();
            this.Write("[STAThread]");
            this.EndLine();
            this.WriteIndent();
            this.Write("static void Main()");
            this.EndLine();
            this.WriteIndent();
            this.Write("{");
            this.EndLine();
            this.indentLevel = checked((this.indentLevel + 1));
            this.WriteIndent();
            this.Write("Application.Run(new " + this.GetMainFormName() + "());");
            this.indentLevel = checked((this.indentLevel - 1));
            this.EndLine();
            this.WriteIndent();
            this.Write("}");
            this.EndLine();
        }
    }

    public void WriteUsing(string name)
    {
        this.WriteIndent();
        this.Write("using ");
        this.Write(name);
        this.Write(";");
        this.EndLine();
        // Recording the name in emittedUsings tracks which namespaces the output already imports.
        this.emittedUsings.Add(name);
    }

    /// <summary>
    /// Writes every queued comment and directive whose Y value is less than or equal to the node's,
    /// so text from above a node is placed just before that node's code.
    /// </summary>
    private void EmitNodeLines(object node)
    {
        // Emitted items are collected and removed after the loop because removing from an
        // ArrayList while enumerating it with foreach throws InvalidOperationException.
        ArrayList emittedLines = new ArrayList();
        foreach (CommentLine line in this.GetCommentLines())
        {
            if (line.b().Y <= (node as LayoutNode).o().Y)
            {
                this.AppendIndent(this.ActiveBuilder(), this.indentLevel);
                // Carriage returns are stripped so a comment from CRLF source does not carry a
                // stray "\r" before the line break.
                this.Write(("//" + line.d().Replace("\r", "")));
                this.EndLine();
                emittedLines.Add(line);
            }
        }
        foreach (CommentLine line in emittedLines)
        {
            this.GetCommentLines().Remove(line);
        }
        ArrayList emittedDirectives = new ArrayList();
        foreach (PreprocessorDirective directive in this.GetDirectives())
        {
            if (directive.d().Y <= (node as LayoutNode).o().Y)
            {
                this.AppendIndent(this.ActiveBuilder(), this.indentLevel);
                this.Write(this.TranslateDirective(directive.a(), directive.c()));
                this.EndLine();
                emittedDirectives.Add(directive);
            }
        }
        foreach (PreprocessorDirective directive in emittedDirectives)
        {
            this.GetDirectives().Remove(directive);
        }
    }

    /// <summary>
    /// Maps a VB directive keyword and argument to C#: "#If" with "DEBUG Then" gives "#if DEBUG "
    /// and "#ElseIf" gives "#elif"; anything unmatched is lowercased and passed through with its
    /// argument.
    /// </summary>
    private string TranslateDirective(string keyword, string argument)
    {
        if (keyword.ToUpper().Equals("#REGION"))
        {
            // regionDepth counts open regions so EmitAllPendingLines knows when the outermost
            // region has been closed.
            this.regionDepth = checked((this.regionDepth + 1));
            return (((keyword.ToLower() + " ") + argument));
        }
        // Keyword and argument are joined without a separator before testing, so "#End" with
        // "Region" matches as "#ENDREGION".
        if ((keyword + argument).ToUpper().StartsWith("#ENDREG"))
        {
            this.regionDepth = checked((this.regionDepth - 1));
            return "#endregion";
        }
        if (keyword.ToUpper().Equals("#IF"))
        {
            return (((keyword.ToLower() + " ") + argument.Replace("Then", string.Empty)));
        }
        if (keyword.ToUpper().Equals("#ELSEIF"))
        {
            return (("#elif" + " ") + argument.Replace("Then", string.Empty));
        }
        if ((keyword + argument).ToUpper().StartsWith("#ENDI"))
        {
            return "#endif";
        }
        return (((keyword.ToLower() + " ") + argument));
    }

    private void EmitPendingLines()
    {
        ArrayList emittedLines = new ArrayList();
        // This flushes every remaining comment and directive regardless of position. Each comment
        // here ends with its own line break.
        foreach (CommentLine line in this.GetCommentLines())
        {
            this.AppendIndent(this.ActiveBuilder(), this.indentLevel);
            this.Write(("//" + line.d()));
            this.EndLine();
            emittedLines.Add(line);
        }
        foreach (CommentLine line in emittedLines)
        {
            this.GetCommentLines().Remove(line);
        }
        ArrayList emittedDirectives = new ArrayList();
        foreach (PreprocessorDirective directive in this.GetDirectives())
        {
            this.AppendIndent(this.ActiveBuilder(), this.indentLevel);
            this.Write(this.TranslateDirective(directive.a(), directive.c()));
            this.EndLine();
            emittedDirectives.Add(directive);
        }
        foreach (PreprocessorDirective directive in emittedDirectives)
        {
            this.GetDirectives().Remove(directive);
        }
    }

    /// <summary>
    /// Flushes all comments, but stops writing directives after the first one that leaves
    /// regionDepth at zero or below. Example: with regionDepth 1 and queued "#End Region" then "#If
    /// X", the first becomes "#endregion", depth drops to 0 and the loop breaks, leaving "#If X"
    /// queued.
    /// </summary>
    private void EmitAllPendingLines()
    {
        ArrayList emittedLines = new ArrayList();
        foreach (CommentLine line in this.GetCommentLines())
        {
            this.AppendIndent(this.ActiveBuilder(), this.indentLevel);
            this.Write(("//" + line.d()));
            this.EndLine();
            emittedLines.Add(line);
        }
        foreach (CommentLine line in emittedLines)
        {
            this.GetCommentLines().Remove(line);
        }
        ArrayList emittedDirectives = new ArrayList();
        foreach (PreprocessorDirective directive in this.GetDirectives())
        {
            this.AppendIndent(this.ActiveBuilder(), this.indentLevel);
            this.Write(this.TranslateDirective(directive.a(), directive.c()));
            this.EndLine();
            emittedDirectives.Add(directive);
            if ((this.regionDepth <= 0))
            {
                break;
            }
        }
        foreach (PreprocessorDirective directive in emittedDirectives)
        {
            this.GetDirectives().Remove(directive);
        }
    }

    public object VisitUnknown(MethodInvocation node, object data)
    {
        this.WriteIndent();
        this.Write("//Convert warning : unknown statement.");
        // The line number reported is the count of "\n" characters already in the active builder,
        // which is the zero-based line the warning lands on.
        this.ReportWarning(Regex.Matches(this.ActiveBuilder().ToString(), "\\n").Count, "Unknown statement.");
        this.Write(node);
        this.EndLine();
        return string.Empty;
    }

    /// <summary>
    /// Order matters: leading comments first, then children, then a flush of everything still
    /// queued so trailing comments appear before the namespace is closed.
    /// </summary>
    public object VisitType(TypeNode node, object data)
    {
        this.EmitNodeLines(node);
        node.AcceptChildren(this, data);
        this.EmitPendingLines();
        // The closing brace is written only when no explicit namespace block was opened
        // (sourceDeclaresNamespace) and output is neither detached nor namespace-suppressed. This matches a namespace
        // opened by OpenNamespace.
        if ((!this.detached && !this.suppressNamespace && !this.sourceDeclaresNamespace))
        {
            this.CloseNamespace();
        }
        return null;
    }

    object ICodeVisitor.Visit(TypeNode node, object data)
    {
        return this.VisitType(node, data);
    }

    /// <summary>
    /// Raises indentLevel for the namespace body; CloseNamespace lowers it again before writing the
    /// closing brace.
    /// </summary>
    public void OpenNamespace()
    {
        this.WriteIndent();
        this.Write("namespace ");
        this.Write(this.namespaceName);
        this.EndLine();
        this.Write("{");
        this.EndLine();
        this.indentLevel = checked((this.indentLevel + 1));
    }

    public void CloseNamespace()
    {
        this.indentLevel = checked((this.indentLevel - 1));
        this.WriteIndent();
        this.Write("}");
        this.EndLine();
    }

    /// <summary>
    /// Setting sourceDeclaresNamespace stops VisitType from writing a second closing brace, since
    /// this method closes its own block after visiting the children.
    /// </summary>
    public object VisitNamespace(LabelLiteral node, object data)
    {
        this.EmitNodeLines(node);
        this.sourceDeclaresNamespace = true;
        this.declaredNamespace = node.Label;
        this.WriteIndent();
        this.Write("namespace ");
        this.Write(node.Label);
        this.EndLine();
        this.Write("{");
        this.EndLine();
        this.indentLevel = checked((this.indentLevel + 1));
        node.AcceptChildren(this, data);
        this.indentLevel = checked((this.indentLevel - 1));
        this.WriteIndent();
        this.Write("}");
        this.EndLine();
        return null;
    }

    object ICodeVisitor.Visit(LabelLiteral node, object data)
    {
        return this.VisitNamespace(node, data);
    }

    /// <summary>
    /// After every statement is visited, each name left in PendingBases is written as a using
    /// directive in list order; removing by value drops the first matching entry, so duplicates are
    /// each written once.
    /// </summary>
    public object VisitStatementList(StatementList node, object data)
    {
        foreach (MethodInvocation statement in node.a())
        {
            statement.Accept(this, data);
        }
        while ((this.PendingBases.Count > 0))
        {
            this.WriteUsing(this.PendingBases[0]);
            this.PendingBases.Remove(this.PendingBases[0]);
        }
        return null;
    }

    object ICodeVisitor.Visit(StatementList node, object data)
    {
        return this.VisitStatementList(node, data);
    }

    /// <summary>
    /// Removing the name from PendingBases keeps the later drain in VisitStatementList from writing
    /// the same using a second time.
    /// </summary>
    public object VisitUsing(TextLiteral node, object data)
    {
        this.EmitNodeLines(node);
        this.WriteIndent();
        this.Write("using ");
        this.Write(node.Text);
        this.Write(";");
        this.EndLine();
        if ((this.PendingBases.IndexOf(node.Text) >= 0))
        {
            this.PendingBases.Remove(node.Text);
        }
        this.emittedUsings.Add(node.Text);
        return null;
    }

    object ICodeVisitor.Visit(TextLiteral node, object data)
    {
        return this.VisitUsing(node, data);
    }

    /// <summary>
    /// Writes "using b = a;", and removes the aliased target a() from PendingBases; unlike plain
    /// usings, the alias is not recorded in emittedUsings.
    /// </summary>
    public object VisitUsingAlias(UsingAliasDirective node, object data)
    {
        this.EmitNodeLines(node);
        this.WriteIndent();
        this.Write("using ");
        this.Write(node.b());
        this.Write(" = ");
        this.Write(node.a());
        this.Write(";");
        this.EndLine();
        if ((this.PendingBases.IndexOf(node.a()) >= 0))
        {
            this.PendingBases.Remove(node.a());
        }
        return null;
    }

    object ICodeVisitor.Visit(UsingAliasDirective node, object data)
    {
        return this.VisitUsingAlias(node, data);
    }
}
