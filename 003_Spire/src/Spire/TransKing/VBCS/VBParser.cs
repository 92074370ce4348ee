// Written for this build: the VB front end that no file held. VBSourceReader reads a source file, VBLexer
// splits it into tokens, VBParser builds 004's Spire.VBParser tree from them, CompileUnitBuilder turns the
// tree into a CodeDom outline for the converter's look-ups, and VBScanner / SharpCFileReader / SharpCParser
// are the names VBSourceFileCompiler drives them by: SharpCParser writes the tree through 004's CSharpCodeWriter.
// The parser covers the common statements: Imports, Namespace, Module / Class / Structure / Interface,
// fields, Sub / Function / Property (Get / Set), Dim / Const, New, assignment (= += -=), calls, If / ElseIf / Else,
// For / For Each, Do / While loops, Select Case, Try / Catch / Finally, With (.x inside it), Return, Exit, Throw;
// Not takes the whole comparison after it (VB precedence). What it does not know (Enum, Event, Declare,
// On Error, line labels, .x outside a With...) becomes an UnsupportedStatement that the writer marks in the output.
using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using Spire.VBParser;
using MemberAttributes = Spire.VBParser.MemberAttributes;

namespace Spire.TransKing.VBCS
{
	/// <summary>A VB source file's text and the encoding it was read with.</summary>
	public class VBSourceReader
	{
		public VBSourceReader(string fileName, Encoding encoding)
		{
			// Byte-order-mark detection is on (the true argument), so a BOM in the file takes
			// precedence over the encoding passed in.
			using (StreamReader reader = new StreamReader(fileName, encoding, true))
			{
				Text = reader.ReadToEnd();
				// Read after ReadToEnd because StreamReader settles on the detected encoding only
				// once it has read the start of the stream.
				CurrentEncoding = reader.CurrentEncoding;
			}
			FileName = fileName;
		}

		public string FileName { get; private set; }
		public string Text { get; private set; }
		public Encoding CurrentEncoding { get; private set; }
	}

	/// <summary>
	/// EndOfLine ends one statement, whether from a line break or a ':'. EndOfFile is always the
	/// last token, and Peek keeps returning it once reached.
	/// </summary>
	public enum VBTokenKind { Identifier, Keyword, Number, String, Date, Operator, EndOfLine, EndOfFile }

	public class VBToken
	{
		public VBTokenKind Kind;
		/// <summary>
		/// For keywords and identifiers this is the spelling as written. For literals it is the C#
		/// spelling the writer can emit directly.
		/// </summary>
		public string Text;
		/// <summary>
		/// The parsed value for numbers (int or double) and strings (string, or char for a "x"c
		/// literal). Null for other kinds.
		/// </summary>
		public object Value;
		/// <summary>
		/// 1-based source line, counted by the lexer. Continuations and line breaks all advance it.
		/// </summary>
		public int Line;

		/// <summary>
		/// Matches only keyword and operator tokens, ignoring case. An identifier such as the
		/// escaped name [End] never satisfies Is("End"), so it cannot close a block.
		/// </summary>
		public bool Is(string text)
		{
			return (Kind == VBTokenKind.Keyword || Kind == VBTokenKind.Operator) && string.Equals(Text, text, StringComparison.OrdinalIgnoreCase);
		}

		public override string ToString() { return Kind + " " + Text; }
	}

	/// <summary>Splits VB source into tokens: line continuations are joined, comments dropped, ':' ends a statement.</summary>
	public class VBLexer
	{
		/// <summary>
		/// Filled once by the static constructor. StringCollection.Contains compares exact strings,
		/// so a word is a Keyword only when spelled with the casing listed here.
		/// </summary>
		private static readonly StringCollection Keywords = new StringCollection();
		/// <summary>
		/// Built completely by the constructor. position is the index of the next token to read and
		/// never moves past the last one.
		/// </summary>
		private readonly ArrayList tokens = new ArrayList();
		private int position;

		static VBLexer()
		{
			Keywords.AddRange(("AddressOf And AndAlso As ByRef ByVal Call Case Catch Class Const Dim Do Each Else ElseIf End Error Exit " +
				"False Finally For Friend Function Get Handles If Implements Imports In Inherits Interface Is IsNot Loop Me Mod Module " +
				"MustInherit MustOverride MyBase New Next Not Nothing NotInheritable Of Optional Or OrElse Overridable Overrides ParamArray " +
				"Private Property Protected Public ReadOnly Rem Return Select Set Shadows Shared Static Step Structure Sub Then Throw To " +
				"True Try TypeOf Until While With WriteOnly Xor Namespace Option Enum Event Declare Lib Alias On Resume GoTo Stop").Split(' '));
		}

		public VBLexer(VBSourceReader reader) : this(reader.Text)
		{
		}

		public VBLexer(string text)
		{
			Tokenize(text);
		}

		/// <summary>
		/// The index is clamped to the last token, so looking ahead past the end yields EndOfFile
		/// instead of throwing. This lets every parser loop test AtEnd without bounds checks.
		/// </summary>
		public VBToken Peek(int ahead = 0)
		{
			return (VBToken)tokens[Math.Min(position + ahead, tokens.Count - 1)];
		}

		/// <summary>
		/// Advances except when already on the last token, so calling Next at the end keeps
		/// returning EndOfFile.
		/// </summary>
		public VBToken Next()
		{
			VBToken token = Peek();
			if (position < tokens.Count - 1)
				position++;
			return token;
		}

		private void Add(VBTokenKind kind, string text, object value, int line)
		{
			tokens.Add(new VBToken { Kind = kind, Text = text, Value = value, Line = line });
		}

		/// <summary>
		/// Single pass over the text that appends tokens in order. Each branch below consumes one
		/// lexical item and leaves i on the first character after it.
		/// </summary>
		private void Tokenize(string text)
		{
			int line = 1, i = 0, n = text.Length;
			while (i < n)
			{
				char c = text[i];
				// ':' is treated like a line break, so "a = 1: b = 2" yields two statements.
				if (c == '\r' || c == '\n' || c == ':')
				{
					if (c == '\n') line++;
					// A "\r\n" pair is stepped over as one break: the '\n' is skipped here and the
					// line is counted once, by the '\r' check.
					if (c == '\r' && i + 1 < n && text[i + 1] == '\n') i++;
					if (c == '\r') line++;
					// Runs of breaks collapse into a single EndOfLine, and none is emitted before
					// the first real token. Blank lines therefore never produce empty statements.
					if (tokens.Count > 0 && ((VBToken)tokens[tokens.Count - 1]).Kind != VBTokenKind.EndOfLine)
						Add(VBTokenKind.EndOfLine, "", null, line);
					i++;
				}
				else if (c == ' ' || c == '\t')
				{
					i++;
				}
				else if (c == '_' && (i + 1 >= n || text[i + 1] == '\r' || text[i + 1] == '\n' || text[i + 1] == ' '))
				{
					// line continuation: skip to the next line
					while (i < n && text[i] != '\n') i++;
					// Steps past the '\n' that ends the continued line. No EndOfLine is added, so
					// the statement carries on with the next line's tokens.
					i++;
					// Keeps line numbers in step even though the break itself produced no token.
					line++;
				}
				else if (c == '\'' || c == '\u2018' || c == '\u2019')
				{
					while (i < n && text[i] != '\r' && text[i] != '\n') i++;
				}
				else if (c == '"')
				{
					// Two quote marks in a row stand for one quote: "a""b" reads as a"b. A string
					// with no closing quote runs to the end of the text.
					StringBuilder s = new StringBuilder();
					i++;
					while (i < n)
					{
						if (text[i] == '"')
						{
							if (i + 1 < n && text[i + 1] == '"') { s.Append('"'); i += 2; continue; }
							i++;
							break;
						}
						s.Append(text[i++]);
					}
					// A one-character string followed by c is a char literal. For example "x"c
					// gives Text 'x' and a char Value.
					if (i < n && (text[i] == 'c' || text[i] == 'C') && s.Length == 1)
					{
						i++;
						// Text is wrapped in single quotes; Value is the character itself.
						Add(VBTokenKind.String, "'" + s + "'", s[0], line);
					}
					else
						Add(VBTokenKind.String, "\"" + s.ToString().Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"", s.ToString(), line);
				}
				else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(text[i + 1])))
				{
					// Letters, digits and dots are all taken, so type suffixes and exponents stay
					// in the token: 10L, 1.5D and 1E5 each form one token, and ParseNumber strips
					// the suffix.
					int start = i;
					while (i < n && (char.IsLetterOrDigit(text[i]) || text[i] == '.')) i++;
					string number = text.Substring(start, i - start);
					Add(VBTokenKind.Number, number, ParseNumber(number), line);
				}
				else if (c == '&' && i + 1 < n && (text[i + 1] == 'H' || text[i + 1] == 'h'))
				{
					// Reads the digits after &H; an optional trailing & or L suffix is dropped.
					int start = i + 2;
					i = start;
					while (i < n && Uri.IsHexDigit(text[i])) i++;
					string hex = text.Substring(start, i - start);
					if (i < n && (text[i] == '&' || text[i] == 'L')) i++;
					// Parsed as unsigned, then cast, so &HFFFFFFFF becomes -1. No digits gives 0,
					// and more than eight digits makes Convert.ToUInt32 throw OverflowException.
					int value = hex.Length == 0 ? 0 : (int)Convert.ToUInt32(hex, 16);
					// Text is the C# hexadecimal spelling of the same digits.
					Add(VBTokenKind.Number, "0x" + hex, value, line);
				}
				else if (c == '#' && i + 1 < n && char.IsDigit(text[i + 1]))
				{
					// The text between the '#' marks is kept unparsed. Without a closing '#', the
					// last character of the text is taken as the end.
					int end = text.IndexOf('#', i + 1);
					if (end < 0) end = n - 1;
					Add(VBTokenKind.Date, text.Substring(i + 1, end - i - 1), null, line);
					i = end + 1;
				}
				else if (char.IsLetter(c) || c == '_' || c == '[')
				{
					// A bracketed name is always an Identifier, even if it spells a keyword, and
					// the brackets are not part of Text.
					bool escaped = c == '[';
					if (escaped) i++;
					int start = i;
					while (i < n && (char.IsLetterOrDigit(text[i]) || text[i] == '_')) i++;
					string word = text.Substring(start, i - start);
					// Type characters after a name are dropped only when no letter or digit
					// follows. Name$ becomes Name, but in a&b the & stays an operator.
					if (escaped && i < n && text[i] == ']') i++;
					while (i < n && "%&$!@#".IndexOf(text[i]) >= 0 && (i + 1 >= n || !char.IsLetterOrDigit(text[i + 1]))) i++;
					// Rem starts a comment unless written as [Rem]. The rest of the line is
					// skipped, leaving its break to emit EndOfLine.
					if (!escaped && string.Equals(word, "Rem", StringComparison.OrdinalIgnoreCase))
					{
						while (i < n && text[i] != '\r' && text[i] != '\n') i++;
						continue;
					}
					// Escaped names and words not in the list become identifiers.
					Add(!escaped && Keywords.Contains(word) ? VBTokenKind.Keyword : VBTokenKind.Identifier, word, null, line);
				}
				else
				{
					// Two-character operators are tried first, so "<=" is one token rather than
					// '<' then '='. Any other character becomes a one-character operator.
					string two = i + 1 < n ? text.Substring(i, 2) : string.Empty;
					if (two == "<>" || two == "<=" || two == ">=" || two == "+=" || two == "-=" || two == "&=" || two == "<<" || two == ">>")
					{
						Add(VBTokenKind.Operator, two, null, line);
						i += 2;
					}
					else
					{
						Add(VBTokenKind.Operator, c.ToString(), null, line);
						i++;
					}
				}
			}
			// Ensures the last statement is terminated even when the text has no final break. If
			// the text already ended in one, a second EndOfLine appears, which parser loops skip
			// as a blank line.
			Add(VBTokenKind.EndOfLine, "", null, line);
			// Always the final token, which is what Peek's clamping returns forever.
			Add(VBTokenKind.EndOfFile, "", null, line);
		}

		private static object ParseNumber(string number)
		{
			// Strips type-suffix characters, then tries int before double. "10L" gives 10 as int,
			// "1.5D" gives 1.5, and "3000000000" is too big for int so it gives 3E9 as double.
			// Text that parses as neither gives 0.0, because TryParse sets its out value to zero
			// on failure.
			string digits = number.TrimEnd('D', 'd', 'R', 'r', 'F', 'f', '!', '#', '@', 'L', 'l', 'S', 's', 'I', 'i', '%', '&');
			int whole;
			if (int.TryParse(digits, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out whole))
				return whole;
			double real;
			double.TryParse(digits, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out real);
			return real;
		}
	}

	/// <summary>Builds the Spire.VBParser tree of a VB source file from VBLexer's tokens.</summary>
	public class VBParser
	{
		/// <summary>
		/// Replaced on each Parse call; all helper methods read tokens through it.
		/// </summary>
		private VBLexer lexer;
		/// <summary>
		/// Count of open With blocks. A leading '.' becomes a member of the With target only while
		/// this is above zero.
		/// </summary>
		private int withDepth;

		/// <summary>The tree of the last file parsed: options, imports, namespaces and types.</summary>
		public TypeNode CompilationUnit { get; private set; }

		/// <summary>
		/// Starts a fresh tree on every call. File-level members are read with no end keyword, so
		/// the loop runs to EndOfFile.
		/// </summary>
		public void Parse(VBLexer lexer)
		{
			this.lexer = lexer;
			CompilationUnit = new TypeNode();
			ParseMembers(CompilationUnit, null);
		}

		private VBToken Peek(int ahead = 0) { return lexer.Peek(ahead); }
		private VBToken Next() { return lexer.Next(); }
		private bool At(string text) { return Peek().Is(text); }
		private bool AtEnd() { return Peek().Kind == VBTokenKind.EndOfFile; }

		/// <summary>
		/// Consumes the token only when it matches, so callers can probe optional keywords without
		/// backtracking.
		/// </summary>
		private bool Accept(string text)
		{
			if (!At(text)) return false;
			Next();
			return true;
		}

		/// <summary>
		/// Discards what is left of the current statement together with its EndOfLine. Constructs
		/// call it after reading what they understand, so unrecognised trailing tokens are dropped
		/// instead of derailing the next statement.
		/// </summary>
		private void SkipLine()
		{
			while (Peek().Kind != VBTokenKind.EndOfLine && !AtEnd()) Next();
			if (Peek().Kind == VBTokenKind.EndOfLine) Next();
		}

		/// <summary>
		/// The first token is taken whatever its kind. Each following ".part" is joined while the
		/// part is an identifier or keyword, so "System.IO.File" returns one string.
		/// </summary>
		private string Name()
		{
			VBToken token = Next();
			StringBuilder name = new StringBuilder(token.Text);
			while (At(".") && (Peek(1).Kind == VBTokenKind.Identifier || Peek(1).Kind == VBTokenKind.Keyword))
			{
				Next();
				name.Append('.').Append(Next().Text);
			}
			return name.ToString();
		}

		/// <summary>
		/// Records the source line as the node's start point (X is always 0) and returns the same
		/// node so the call can wrap a constructor.
		/// </summary>
		private static T At<T>(T node, int line) where T : LayoutNode
		{
			node.SetStart(new System.Drawing.Point(0, line));
			return node;
		}

		/// <summary>Members of a file, a namespace or a type, up to "End &lt;endKeyword&gt;".</summary>
		private void ParseMembers(LayoutNode parent, string endKeyword)
		{
			// Members directly inside a Module get the Shared flag added below. Fields declared
			// Const are the exception.
			MemberAttributes shared = "Module".Equals(endKeyword, StringComparison.OrdinalIgnoreCase) ? MemberAttributes.Shared : 0; // a Module's members are Shared
			while (!AtEnd())
			{
				if (Peek().Kind == VBTokenKind.EndOfLine) { Next(); continue; }
				// Only "End" followed by this level's own keyword closes it; an End with another
				// word falls through and is read as an unsupported line. The SkipLine consumes the
				// whole End line.
				if (endKeyword != null && At("End") && Peek(1).Is(endKeyword)) { SkipLine(); return; }
				int line = Peek().Line;
				// Option lines are dropped entirely.
				if (Accept("Option")) { SkipLine(); continue; }
				if (Accept("Imports"))
				{
					StatementList imports = At(new StatementList(), line);
					// Each comma-separated clause becomes its own child. "Imports IO = System.IO"
					// becomes an alias directive; a plain name becomes a text node.
					do
					{
						string target = Name();
						if (Accept("=")) imports.AddChild(new UsingAliasDirective(target, Name()));
						else imports.AddChild(new TextLiteral(target));
					} while (Accept(","));
					parent.AddChild(imports);
					SkipLine();
					continue;
				}
				if (Accept("Namespace"))
				{
					LabelLiteral space = At(new LabelLiteral(Name()), line);
					SkipLine();
					// The namespace's contents are parsed before the node is attached to its
					// parent, so the parent gains it fully built.
					ParseMembers(space, "Namespace");
					parent.AddChild(space);
					continue;
				}
				// Skips an attribute block <...>, stopping at '>' or the end of the statement. The
				// loop then continues on the same line, so the member after the attribute is still
				// read.
				if (Peek().Is("<")) { while (!At(">") && Peek().Kind != VBTokenKind.EndOfLine) Next(); Accept(">"); continue; }
				MemberAttributes modifiers = Modifiers();
				if (At("Module") || At("Class") || At("Structure") || At("Interface"))
				{
					string kindWord = Next().Text;
					// A Module is written as a class; what sets it apart is the Shared flag added
					// further down.
					TypeKind kind = kindWord.Equals("Module", StringComparison.OrdinalIgnoreCase) ? TypeKind.Class
						: kindWord.Equals("Structure", StringComparison.OrdinalIgnoreCase) ? TypeKind.Structure
						: kindWord.Equals("Interface", StringComparison.OrdinalIgnoreCase) ? TypeKind.Interface : TypeKind.Class;
					string name = Next().Text;
					SkipLine();
					ArraySpecifier baseType = null;
					ArrayList interfaces = new ArrayList();
					// Reads the Inherits and Implements lines that follow the header, skipping
					// blank lines between them. The first Inherits name becomes the base type;
					// later Inherits names and every Implements name are kept in interfaces.
					while (At("Inherits") || At("Implements") || Peek().Kind == VBTokenKind.EndOfLine)
					{
						if (Peek().Kind == VBTokenKind.EndOfLine) { Next(); continue; }
						bool inherits = Next().Is("Inherits");
						do { if (inherits && baseType == null) baseType = new ArraySpecifier(Name()); else interfaces.Add(new ArraySpecifier(Name())); } while (Accept(","));
						SkipLine();
					}
					if (kindWord.Equals("Module", StringComparison.OrdinalIgnoreCase)) modifiers |= MemberAttributes.Shared;
					TypeDeclaration type = At(new TypeDeclaration(name, kind, modifiers, baseType), line);
					type.e().AddRange(interfaces);
					ParseMembers(type, kindWord);
					parent.AddChild(type);
					continue;
				}
				if (At("Sub") || At("Function"))
				{
					parent.AddChild(ParseMethod(modifiers | shared, line));
					continue;
				}
				if (At("Property"))
				{
					parent.AddChild(ParseProperty(modifiers | shared, line));
					continue;
				}
				// Reached for a member line that starts with Dim or Const, or that had modifiers
				// but no Sub, Function, Property or type keyword. The line is read as a
				// comma-separated field list.
				if (Accept("Dim") || Accept("Const") || modifiers != 0)
				{
					// With no modifier bits the fields default to Private. Inside a Module, Shared
					// is added unless the fields are Const: "Public Const X = 1" gives
					// Public|Const only.
					MemberList fields = At(new MemberList((modifiers == 0 ? MemberAttributes.Private : modifiers) | ((modifiers & MemberAttributes.Const) == 0 ? shared : 0)), line);
					fields.e().AddRange(Declarators());
					parent.AddChild(fields);
					SkipLine();
					continue;
				}
				// Anything else becomes one UnsupportedStatement carrying its first token's text,
				// and the rest of the line is skipped.
				parent.AddChild(At(new UnsupportedStatement(Peek().Text), line));
				SkipLine();
			}
		}

		/// <summary>
		/// Consumes modifier keywords in any order and ORs their flags; returns 0 when the next
		/// token is not a modifier. Static maps to Shared, while WriteOnly and Dim are consumed
		/// without adding a flag.
		/// </summary>
		private MemberAttributes Modifiers()
		{
			MemberAttributes modifiers = 0;
			while (true)
			{
				if (Accept("Public")) modifiers |= MemberAttributes.Public;
				else if (Accept("Private")) modifiers |= MemberAttributes.Private;
				else if (Accept("Friend")) modifiers |= MemberAttributes.Friend;
				else if (Accept("Protected")) modifiers |= MemberAttributes.Protected;
				else if (Accept("Shared") || Accept("Static")) modifiers |= MemberAttributes.Shared;
				else if (Accept("Overridable")) modifiers |= MemberAttributes.Overridable;
				else if (Accept("Overrides")) modifiers |= MemberAttributes.Overrides;
				else if (Accept("MustOverride")) modifiers |= MemberAttributes.MustOverride;
				else if (Accept("MustInherit")) modifiers |= MemberAttributes.MustInherit;
				else if (Accept("NotInheritable")) modifiers |= MemberAttributes.NotInheritable;
				else if (Accept("Shadows")) modifiers |= MemberAttributes.Shadows;
				else if (Accept("ReadOnly")) modifiers |= MemberAttributes.ReadOnly;
				else if (Accept("Const")) modifiers |= MemberAttributes.Const;
				else if (Accept("WriteOnly") || Accept("Dim")) { }
				else return modifiers;
			}
		}

		/// <summary>
		/// Reads comma-separated declarators, each as a name, optional array bounds, optional "As
		/// [New] Type", and optional "= value".
		/// </summary>
		private ArrayList Declarators()
		{
			ArrayList list = new ArrayList();
			do
			{
				string name = Next().Text;
				bool isArray = false;
				ArgumentExpression size = null;
				if (Accept("("))
				{
					isArray = true;
					// Only the first bound is kept. In a(2, 3) the rest up to ')' is skipped, so
					// the array is treated as one-dimensional with upper bound 2.
					if (!At(")")) size = Expression();
					while (!Accept(")") && Peek().Kind != VBTokenKind.EndOfLine) Next();
				}
				ArraySpecifier type = null;
				ArgumentExpression initializer = null;
				if (Accept("As"))
				{
					if (Accept("New"))
					{
						type = new ArraySpecifier(Name());
						// "As New T(args)" gives type T, and the initializer is a call on the
						// identifier "new T". The tree has no object-creation node.
						InvocationExpression creation = new InvocationExpression(new IdentifierExpression("new " + type.e()));
						if (Accept("(")) Arguments(creation.GetArguments());
						initializer = creation;
					}
					else
						type = new ArraySpecifier(Name());
				}
				// An explicit "= value" replaces any initializer set by As New.
				if (Accept("=")) initializer = Expression();
				if (isArray && size != null)
					initializer = new ArrayCreation(type ?? new ArraySpecifier("Object"), new ArraySpecifier(SizeText(size)), null);
				list.Add(new ArrayAssignment(name, type, initializer));
			} while (Accept(","));
			return list;
		}

		/// <summary>
		/// A VB bound is an upper index, so a literal int n gives length n + 1: Dim a(10) makes 11
		/// elements. Any other bound expression yields "1".
		/// </summary>
		private static string SizeText(ArgumentExpression upperBound)
		{
			LiteralExpression literal = upperBound as LiteralExpression;
			return literal != null && literal.GetValue() is int ? ((int)literal.GetValue() + 1).ToString() : "1";
		}

		/// <summary>
		/// Does nothing when no '(' follows. Otherwise it reads parameters until ')' or the end of
		/// the statement.
		/// </summary>
		private void Parameters(ArrayList parameters)
		{
			if (!Accept("(")) return;
			while (!Accept(")") && Peek().Kind != VBTokenKind.EndOfLine)
			{
				ParameterModifiers modifiers = 0;
				while (At("ByVal") || At("ByRef") || At("Optional") || At("ParamArray"))
				{
					string word = Next().Text.ToLowerInvariant();
					// ByVal and Optional are consumed but add no flag.
					if (word == "byref") modifiers |= ParameterModifiers.Ref;
										else if (word == "paramarray") modifiers |= ParameterModifiers.Params;
				}
				string name = Next().Text;
				// A trailing "()" array marker after the name is consumed and not recorded.
				if (Accept("(")) Accept(")");
				// A parameter with no As clause is typed Object.
				ArraySpecifier type = Accept("As") ? new ArraySpecifier(Name()) : new ArraySpecifier("Object");
				// An Optional default value is parsed so its tokens are consumed, then discarded.
				if (Accept("=")) Expression();
				parameters.Add(new ParameterNode(name, type, modifiers));
				Accept(",");
			}
		}

		/// <summary>
		/// The first token read decides Function versus Sub. A Function without As returns Object;
		/// a Sub gets a null return type.
		/// </summary>
		private LayoutNode ParseMethod(MemberAttributes modifiers, int line)
		{
			bool isFunction = Next().Is("Function");
			string name = Next().Text;
			ArrayList parameters = new ArrayList();
			Parameters(parameters);
			ArraySpecifier returnType = Accept("As") ? new ArraySpecifier(Name()) : (isFunction ? new ArraySpecifier("Object") : null);
			SkipLine();
			// MustOverride members have no body and no End line, so no block is read. Otherwise
			// the body runs to the first End left unconsumed at this level, since inner blocks
			// consume their own End lines. The SkipLine then consumes "End Sub" or "End Function".
			BlockStatement body = (modifiers & MemberAttributes.MustOverride) != 0 ? new BlockStatement() : Block("End");
			if ((modifiers & MemberAttributes.MustOverride) == 0) SkipLine();
			// "Sub New" becomes a constructor; its name is not kept.
			if (name.Equals("New", StringComparison.OrdinalIgnoreCase))
			{
				ConstructorDeclaration constructor = At(new ConstructorDeclaration(modifiers, body), line);
				constructor.c().AddRange(parameters);
				return constructor;
			}
			MethodDeclaration method = At(new MethodDeclaration(name, modifiers, returnType, body), line);
			method.c().AddRange(parameters);
			return method;
		}

		private LayoutNode ParseProperty(MemberAttributes modifiers, int line)
		{
			// Consumes the Property keyword.
			Next();
			string name = Next().Text;
			ArrayList parameters = new ArrayList();
			Parameters(parameters);
			ArraySpecifier type = Accept("As") ? new ArraySpecifier(Name()) : new ArraySpecifier("Object");
			SkipLine();
			PropertyGetter getter = null;
			PropertySetter setter = null;
			while (!AtEnd() && !(At("End") && Peek(1).Is("Property")))
			{
				if (Peek().Kind == VBTokenKind.EndOfLine) { Next(); continue; }
				// Accessor modifiers such as "Private Set" are read and discarded.
				Modifiers();
				// Each accessor body runs to its End line, which the second SkipLine consumes. A
				// property with no Get or Set block keeps null for that accessor.
				if (Accept("Get")) { SkipLine(); getter = new PropertyGetter(Block("End")); SkipLine(); }
				else if (Accept("Set")) { SkipLine(); setter = new PropertySetter(Block("End")); SkipLine(); }
				else SkipLine();
			}
			// Consumes "End Property".
			SkipLine();
			return At(new ExitFunctionStatement(name, modifiers, type, getter, setter), line);
		}

		/// <summary>Statements up to one of the stop words (not consumed).</summary>
		private BlockStatement Block(params string[] stopWords)
		{
			// Stop words are checked at the start of each statement after blank lines are skipped.
			// The stop token is left for the caller, which usually consumes its line with
			// SkipLine.
			BlockStatement block = new BlockStatement();
			while (!AtEnd())
			{
				if (Peek().Kind == VBTokenKind.EndOfLine) { Next(); continue; }
				foreach (string stop in stopWords)
					if (At(stop)) return block;
				Statement statement = Statement();
				if (statement != null) block.AddChild(statement);
			}
			return block;
		}

		private Statement Statement()
		{
			// The line is captured before parsing, so a statement spanning continuation lines is
			// dated by its first line.
			int line = Peek().Line;
			Statement result = StatementCore();
			if (result != null) result.SetStart(new System.Drawing.Point(0, line));
			return result;
		}

		private Statement StatementCore()
		{
			// Local Dim, Const and Static declarations. For Static, the Next call inside the
			// condition consumes the keyword; since it never returns null, that part is true
			// whenever Static is present.
			if (Accept("Dim") || Accept("Const") || At("Static") && Next() != null)
			{
				StatementSequence dim = new StatementSequence(0);
				dim.Declarators().AddRange(Declarators());
				SkipLine();
				return dim;
			}
			if (Accept("If")) return IfStatement();
			if (Accept("For")) return ForStatement();
			// "While ... End While": the block stops at End, and the SkipLine consumes the whole
			// "End While" line.
			if (Accept("While"))
			{
				ArgumentExpression condition = Expression();
				SkipLine();
				BlockStatement body = Block("End");
				SkipLine();
				return new LoopStatement(condition, LoopConditionPosition.Top, LoopConditionKind.While, body);
			}
			// The condition may sit after Do or after Loop. "Do ... Loop Until done" gives Until
			// at the bottom. With no condition at either end, the loop is bottom-tested with a
			// null condition.
			if (Accept("Do"))
			{
				LoopConditionPosition position = LoopConditionPosition.Top;
				LoopConditionKind kind = LoopConditionKind.While;
				ArgumentExpression condition = null;
				if (At("While") || At("Until")) { kind = Next().Is("Until") ? LoopConditionKind.Until : LoopConditionKind.While; condition = Expression(); }
				SkipLine();
				BlockStatement body = Block("Loop");
				// Consumes the Loop keyword so the bottom condition can be checked.
				Next();
				if (At("While") || At("Until")) { kind = Next().Is("Until") ? LoopConditionKind.Until : LoopConditionKind.While; condition = Expression(); position = LoopConditionPosition.Bottom; }
				SkipLine();
				return new LoopStatement(condition, condition == null ? LoopConditionPosition.Bottom : position, kind, body);
			}
			if (Accept("Select"))
			{
				// Handles "Select Case x". Each section is "Case" plus one or more conditions, and
				// the loop ends at "End Select".
				Accept("Case");
				SwitchBlock select = new SwitchBlock(Expression());
				SkipLine();
				while (!AtEnd() && !At("End"))
				{
					if (Peek().Kind == VBTokenKind.EndOfLine) { Next(); continue; }
					Accept("Case");
					ArrayList conditions = new ArrayList();
					do
					{
						if (Accept("Else")) conditions.Add(new CaseCondition(null, null, true));
						else
						{
							Accept("Is");
							// In "Case Is >= 5" both Is and the comparison operator are consumed
							// and dropped, so the condition keeps only the value 5.
							if (At("=") || At("<") || At(">") || At("<>") || At("<=") || At(">=")) Next();
							ArgumentExpression left = Expression();
							// "Case 1 To 3" becomes a range condition; a single value has no upper
							// expression.
							conditions.Add(new CaseCondition(left, Accept("To") ? Expression() : null, false));
						}
					} while (Accept(","));
					SkipLine();
					// A section's body runs until the next Case or the End of the Select. Because
					// the stop words are left in place, the loop can read the next Case.
					CaseSection section = new CaseSection(Block("Case", "End"));
					section.Condition().AddRange(conditions);
					select.Cases().Add(section);
				}
				// Consumes "End Select".
				SkipLine();
				return select;
			}
			if (Accept("Try"))
			{
				SkipLine();
				// The try body stops at the first Catch, Finally or End.
				BlockStatement tryBlock = Block("Catch", "Finally", "End");
				ContinueStatement statement = null;
				ArrayList catches = new ArrayList();
				while (Accept("Catch"))
				{
					string variable = null, typeName = null;
					// "Catch ex As T" keeps both the variable and the type; a bare "Catch" leaves
					// both null.
					if (Peek().Kind == VBTokenKind.Identifier) { variable = Next().Text; if (Accept("As")) typeName = Name(); }
					ArgumentExpression when = Accept("When") ? Expression() : null;
					SkipLine();
					catches.Add(new CatchClause(typeName, variable, when, Block("Catch", "Finally", "End")));
				}
				BlockStatement finallyBlock = null;
				if (Accept("Finally")) { SkipLine(); finallyBlock = Block("End"); }
				// Consumes "End Try".
				SkipLine();
				statement = new ContinueStatement(tryBlock, finallyBlock);
				statement.GetCatchClauses().AddRange(catches);
				return statement;
			}
			if (Accept("With"))
			{
				ArgumentExpression name = Expression();
				SkipLine();
				// Raised only while the With body is parsed, so ".x" inside it becomes a member of
				// the With target. Nested With blocks each add one.
				withDepth++;
				BlockStatement body = Block("End");
				withDepth--;
				SkipLine();
				return new ScopeStatement(name, body);
			}
			if (Accept("Return"))
			{
				// A bare Return at the end of the statement carries no value. Throw below uses the
				// same rule.
				ArgumentExpression value = Peek().Kind == VBTokenKind.EndOfLine ? null : Expression();
				SkipLine();
				return new ReturnStatement(value);
			}
			if (Accept("Throw"))
			{
				ArgumentExpression value = Peek().Kind == VBTokenKind.EndOfLine ? null : Expression();
				SkipLine();
				return new ThrowStatement(value);
			}
			if (Accept("Exit"))
			{
				// The word after Exit is compared in lowercase. Any word not listed maps to Try.
				string what = Next().Text.ToLowerInvariant();
				SkipLine();
				switch (what)
				{
					case "sub": return new ExitStatement(Exitchoices.Sub);
					case "function": return new ExitStatement(Exitchoices.Function);
					case "property": return new ExitStatement(Exitchoices.Property);
					case "for": return new ExitStatement(Exitchoices.For);
					case "do": return new ExitStatement(Exitchoices.Do);
					case "while": return new ExitStatement(Exitchoices.While);
					case "select": return new ExitStatement(Exitchoices.Select);
					default: return new ExitStatement(Exitchoices.Try);
				}
			}
			// Block-closing keywords that reach this point belong to no open construct here, and
			// On Error, Resume and GoTo are not handled. Each becomes an UnsupportedStatement with
			// its line skipped. && binds tighter than ||, so only the '.' check depends on
			// withDepth.
			if (At("End") || At("Next") || At("Loop") || At("Else") || At("ElseIf") || At("Case") || At("Catch") || At("Finally") || At("On") || At("Resume") || At("GoTo") || At(".") && withDepth == 0)
			{
				UnsupportedStatement unknown = new UnsupportedStatement(Peek().Text);
				SkipLine();
				return unknown;
			}
			// An optional Call keyword is dropped.
			Accept("Call");
			// The target is read with Unary, not Expression. This keeps a following '=' free to
			// mean assignment instead of being parsed as equality.
			ArgumentExpression target = Unary();
			Statement statementResult;
			if (Accept("=")) statementResult = new Spire.VBParser.CodeStatement(new AssignmentExpression2(target, Expression()));
			else if (Accept("+=")) statementResult = new AddAssignmentStatement(target, Expression());
			else if (Accept("-=")) statementResult = new SubtractAssignmentStatement(target, Expression());
			else if (Accept("&=")) statementResult = new Spire.VBParser.CodeStatement(new AssignmentExpression2(target, new BinaryExpression(target, BinaryOperator.Concat, Expression())));
			else if (target is InvocationExpression) statementResult = new Spire.VBParser.CodeStatement(target);
			else
			{
				// a call without parentheses: "Foo a, b"
				InvocationExpression call = new InvocationExpression(target);
				// A statement such as "Foo a, b" becomes Foo(a, b). A bare name with nothing after
				// it becomes a call with no arguments.
				while (Peek().Kind != VBTokenKind.EndOfLine && !AtEnd()) { call.GetArguments().Add(Expression()); Accept(","); }
				statementResult = new Spire.VBParser.CodeStatement(call);
			}
			SkipLine();
			return statementResult;
		}

		private Statement IfStatement()
		{
			// Then is optional. When tokens follow it on the same line, the If is the single-line
			// form.
			ArgumentExpression condition = Expression();
			Accept("Then");
			if (Peek().Kind != VBTokenKind.EndOfLine)
			{
				// single-line If
				BlockStatement thenBlock = new BlockStatement();
				// Only one statement is taken. Its own SkipLine consumes the rest of the line,
				// including any Else written on it.
				thenBlock.AddChild(Statement());
				return new IfElseChain(condition, thenBlock, null);
			}
			SkipLine();
			// The then-block stops at ElseIf, Else or End, whichever comes first.
			BlockStatement statements = Block("ElseIf", "Else", "End");
			BlockStatement elseBlock = null;
			if (Accept("ElseIf"))
			{
				elseBlock = new BlockStatement();
				// ElseIf is parsed recursively as an If inside the else block. The innermost call
				// consumes "End If", so this level returns without another SkipLine.
				elseBlock.AddChild(IfStatement());
				return new IfElseChain(condition, statements, elseBlock);
			}
			if (Accept("Else"))
			{
				// "Else If" on one line is nested the same way as ElseIf.
				if (At("If")) { Next(); elseBlock = new BlockStatement(); elseBlock.AddChild(IfStatement()); return new IfElseChain(condition, statements, elseBlock); }
				SkipLine();
				elseBlock = Block("End");
			}
			// Consumes "End If".
			SkipLine();
			return new IfElseChain(condition, statements, elseBlock);
		}

		private Statement ForStatement()
		{
			if (Accept("Each"))
			{
				// "For Each x [As T] In items" becomes a Declaration node holding the loop
				// variable, the collection and the body.
				string name = Next().Text;
				ArraySpecifier type = Accept("As") ? new ArraySpecifier(Name()) : null;
				Accept("In");
				ArgumentExpression collection = Expression();
				SkipLine();
				BlockStatement body = Block("Next");
				// Consumes "Next" along with any variable named after it.
				SkipLine();
				return new Declaration(new ArrayAssignment(name, type, null), collection, body);
			}
			string variable = Next().Text;
			ArraySpecifier variableType = Accept("As") ? new ArraySpecifier(Name()) : null;
			Accept("=");
			ArgumentExpression start = Expression();
			Accept("To");
			ArgumentExpression end = Expression();
			// Step is optional and stays null when absent.
			ArgumentExpression step = Accept("Step") ? Expression() : null;
			SkipLine();
			BlockStatement loopBody = Block("Next");
			SkipLine();
			// "For i = a To b" is stored in a CaseClause node, with the variable as a declarator
			// with no initializer.
			return new CaseClause(new ArrayAssignment(variable, variableType, null), start, end, step, loopBody);
		}

		// ---- expressions, lowest precedence first ----

		private static readonly string[][] Levels =
		{
			new[] { "OrElse", "Or", "Xor" }, new[] { "AndAlso", "And" },
			new[] { "=", "<>", "<", ">", "<=", ">=", "Is", "IsNot" }, new[] { "&" }, new[] { "<<", ">>" },
			new[] { "+", "-" }, new[] { "Mod" }, new[] { "\\" }, new[] { "*", "/" }, new[] { "^" },
		};

		/// <summary>
		/// Levels lists operator groups from lowest to highest precedence. In "a + b * c", the '+'
		/// level reads a, then reads b * c from the deeper levels as its right operand.
		/// </summary>
		public ArgumentExpression Expression()
		{
			return Binary(0);
		}

		/// <summary>
		/// Each level reads operands from the level above it and folds repeated operators left to
		/// right: "a - b - c" becomes (a - b) - c. Past the last level, Unary reads the operand.
		/// </summary>
		private ArgumentExpression Binary(int level)
		{
			if (level == Levels.Length) return Unary();
			// Not binds looser than a comparison (Not a Is b is Not (a Is b)), tighter than And
			if (level == 2 && Accept("Not"))
			{
				ArgumentExpression operand = Binary(level);
				// A binary operand is wrapped in parentheses so the written C# keeps the grouping.
				return new UnaryExpression(UnaryOperator.Not, operand is BinaryExpression ? new ParenthesizedExpression(operand) : operand);
			}
			ArgumentExpression left = Binary(level + 1);
			while (true)
			{
				string op = null;
				foreach (string candidate in Levels[level])
					if (At(candidate)) { op = candidate; break; }
				if (op == null) return left;
				Next();
				if (op.Equals("Is", StringComparison.OrdinalIgnoreCase) && At("Nothing") == false && Peek().Kind == VBTokenKind.Identifier && false) { }
				left = new BinaryExpression(left, Operator(op), Binary(level + 1));
			}
		}

		/// <summary>
		/// Matches the spelling regardless of case. IsNot maps to the same operator as "&lt;&gt;".
		/// Only "^" reaches the default branch.
		/// </summary>
		private static BinaryOperator Operator(string op)
		{
			switch (op.ToLowerInvariant())
			{
				case "orelse": return BinaryOperator.LogicalOr;
				case "or": return BinaryOperator.BitwiseOr;
				case "xor": return BinaryOperator.ExclusiveOr;
				case "andalso": return BinaryOperator.LogicalAnd;
				case "and": return BinaryOperator.BitwiseAnd;
				case "=": return BinaryOperator.Equality;
				case "<>": case "isnot": return BinaryOperator.InEquality;
				case "is": return BinaryOperator.ReferenceEquality;
				case "<": return BinaryOperator.LessThan;
				case ">": return BinaryOperator.GreaterThan;
				case "<=": return BinaryOperator.LessThanOrEqual;
				case ">=": return BinaryOperator.GreaterThanOrEqual;
				case "&": return BinaryOperator.Concat;
				case "<<": return BinaryOperator.ShiftLeft;
				case ">>": return BinaryOperator.ShiftRight;
				case "+": return BinaryOperator.Add;
				case "-": return BinaryOperator.Subtract;
				case "mod": return BinaryOperator.Modulus;
				case "\\": return BinaryOperator.DivideInteger;
				case "*": return BinaryOperator.Multiply;
				case "/": return BinaryOperator.Divide;
				default: return BinaryOperator.Power;
			}
		}

		/// <summary>
		/// Prefix operators here bind to a single operand; a unary '+' is dropped. Not is reached
		/// here only below the comparison level, as in "a + Not b".
		/// </summary>
		private ArgumentExpression Unary()
		{
			if (Accept("Not")) return new UnaryExpression(UnaryOperator.Not, Unary());
			if (Accept("-")) return new UnaryExpression(UnaryOperator.Minus, Unary());
			if (Accept("+")) return Unary();
			return Postfix(Primary());
		}

		private ArgumentExpression Primary()
		{
			VBToken token = Next();
			switch (token.Kind)
			{
				case VBTokenKind.Number:
				case VBTokenKind.String:
					// The literal keeps both its value and the C# spelling built by the lexer.
					return new LiteralExpression(token.Value, token.Text);
				case VBTokenKind.Date:
					// The date text is written into a DateTime.Parse call.
					return new LiteralExpression(token.Text, "System.DateTime.Parse(\"" + token.Text + "\")");
				case VBTokenKind.Identifier:
					return new IdentifierExpression(token.Text);
			}
			// The closing ')' is consumed if present.
			if (token.Is("(")) { ArgumentExpression inner = Expression(); Accept(")"); return new ParenthesizedExpression(inner); }
			if (token.Is("True")) return new LiteralExpression(true, "true");
			if (token.Is("False")) return new LiteralExpression(false, "false");
			if (token.Is("Nothing")) return new LiteralExpression(null, "Nothing");
			if (token.Is("Me")) return new ThisReferenceExpression();
			if (token.Is("MyBase")) return new BaseReferenceExpression();
			// AddressOf wraps the following expression in an ObjectCreation node.
			if (token.Is("AddressOf")) return new ObjectCreation(Expression());
			// "TypeOf x Is T": the value is read without binary operators, so Is is left for this
			// branch to consume before the type name.
			if (token.Is("TypeOf")) { ArgumentExpression value = Postfix(Primary()); Accept("Is"); return new IsExpression(value, new ArraySpecifier(Name())); }
			if (token.Is("New"))
			{
				// the tree has no object-creation node (ObjectCreation is AddressOf): New T(a) is the call "new T"(a)
				InvocationExpression creation = new InvocationExpression(new IdentifierExpression("new " + Name()));
				// The arguments are optional, so "New T" with no parentheses is a call with no
				// arguments.
				if (Accept("(")) Arguments(creation.GetArguments());
				return creation;
			}
			// Inside a With block, ".x" becomes a member with a null target. Outside one it
			// becomes an UnsupportedExpression, and the name token is left unread.
			if (token.Is(".")) return withDepth > 0 ? new MemberReference(null, Next().Text) : (ArgumentExpression)new UnsupportedExpression();
			// Any other keyword or operator token falls through to an identifier with its own
			// text.
			return new IdentifierExpression(token.Text);
		}

		/// <summary>
		/// Chains member access and argument lists left to right: "a.b(1).c" becomes member c of
		/// the call b(1) on a. Array indexing has the same syntax, so it also becomes an
		/// invocation. A '.' at the end of a statement is not taken.
		/// </summary>
		private ArgumentExpression Postfix(ArgumentExpression expression)
		{
			while (true)
			{
				if (At(".") && Peek(1).Kind != VBTokenKind.EndOfLine) { Next(); expression = new MemberReference(expression, Next().Text); }
				else if (At("("))
				{
					Next();
					InvocationExpression call = new InvocationExpression(expression);
					Arguments(call.GetArguments());
					expression = call;
				}
				else return expression;
			}
		}

		/// <summary>
		/// Called after '(' has been consumed. It reads until ')' is consumed or the statement
		/// ends, and commas between arguments are optional.
		/// </summary>
		private void Arguments(ArrayList arguments)
		{
			while (!Accept(")") && Peek().Kind != VBTokenKind.EndOfLine && !AtEnd())
			{
				// An identifier followed by ':' and '=' tokens becomes a named argument.
				if (Peek().Kind == VBTokenKind.Identifier && Peek(1).Is(":") && Peek(2).Is("="))
				{
					string name = Next().Text;
					Next(); Next();
					arguments.Add(new NamedArgumentExpression(name, Expression()));
				}
				else arguments.Add(Expression());
				Accept(",");
			}
		}
	}

	/// <summary>The CodeDom outline (namespaces, types, fields, methods, properties) of a parsed file, for the converter's look-ups.</summary>
	public class CompileUnitBuilder
	{
		/// <summary>
		/// Every Visit call adds its namespaces to this unit.
		/// </summary>
		public CodeCompileUnit CompileUnit { get; } = new CodeCompileUnit();

		public object Visit(TypeNode unit, object data)
		{
			// The global namespace (empty name) is added first, so it always comes before the
			// named ones. It holds file-level Imports and top-level types.
			CodeNamespace global = new CodeNamespace(string.Empty);
			CompileUnit.Namespaces.Add(global);
			foreach (LayoutNode node in unit.p())
			{
				if (node is LabelLiteral space)
				{
					// Each top-level Namespace becomes its own CodeNamespace holding the types
					// declared directly inside it.
					CodeNamespace named = new CodeNamespace(space.Label);
					CompileUnit.Namespaces.Add(named);
					AddTypes(named, space);
				}
				else if (node is StatementList imports)
				{
					foreach (LayoutNode clause in imports.a())
						if (clause is TextLiteral text) global.Imports.Add(new CodeNamespaceImport(text.Text));
				}
			}
			AddTypes(global, unit);
			// The data argument is not read and the return value is always null; the result is
			// CompileUnit.
			return null;
		}

		/// <summary>
		/// Only types that are direct children of parent are added. Within each type, methods,
		/// properties and fields are listed; constructors and other members are left out.
		/// </summary>
		private static void AddTypes(CodeNamespace space, LayoutNode parent)
		{
			foreach (LayoutNode node in parent.p())
			{
				TypeDeclaration type = node as TypeDeclaration;
				if (type == null) continue;
				CodeTypeDeclaration declaration = new CodeTypeDeclaration(type.a());
				declaration.IsInterface = type.g() == TypeKind.Interface;
				declaration.IsStruct = type.g() == TypeKind.Structure;
				if (type.b() != null) declaration.BaseTypes.Add(type.b().e());
				foreach (LayoutNode member in type.p())
				{
					if (member is MethodDeclaration method)
					{
						CodeMemberMethod codeMethod = new CodeMemberMethod { Name = method.b() };
						// A Sub's null return type leaves the CodeDom default in place.
						if (method.g() != null) codeMethod.ReturnType = new CodeTypeReference(method.g().e());
						declaration.Members.Add(codeMethod);
					}
					else if (member is ExitFunctionStatement property)
						declaration.Members.Add(new CodeMemberProperty { Name = property.m(), Type = new CodeTypeReference(property.n().e()) });
					else if (member is MemberList fields)
						foreach (ArrayAssignment field in fields.e())
							declaration.Members.Add(new CodeMemberField(field.c() == null ? "System.Object" : field.c().e(), field.a()));
				}
				space.Types.Add(declaration);
			}
		}
	}

	/// <summary>A VB6 module header: its VB_Name and its Attribute lines.</summary>
	public class VBModuleHeader
	{
		/// <summary>
		/// Stays empty unless set by the file reader.
		/// </summary>
		public string Name = string.Empty;
		public StringCollection Attributes = new StringCollection();
	}

	/// <summary>Reads a source file's module header and hands its code (without the header) to the scanner.</summary>
	public class SharpCFileReader
	{
		public SharpCFileReader(VBSourceReader reader)
		{
			// The name defaults to the file name without its extension. A VB_Name attribute
			// replaces it.
			ModuleHeader = new VBModuleHeader { Name = Path.GetFileNameWithoutExtension(reader.FileName) };
			StringBuilder code = new StringBuilder();
			// Line endings are normalised to '\n' before splitting.
			foreach (string line in reader.Text.Replace("\r\n", "\n").Split('\n'))
			{
				string trimmed = line.Trim();
				if (trimmed.StartsWith("Attribute ", StringComparison.OrdinalIgnoreCase))
				{
					// Stored without the 10-character "Attribute " prefix.
					ModuleHeader.Attributes.Add(trimmed.Substring(10));
					if (trimmed.IndexOf("VB_Name", StringComparison.OrdinalIgnoreCase) > 0 && trimmed.IndexOf('"') > 0)
						ModuleHeader.Name = trimmed.Substring(trimmed.IndexOf('"')).Trim('"');
					// Each Attribute line is replaced by an empty line, so the remaining code
					// keeps its line numbers in the lexer's token lines.
					code.Append('\n');
				}
				else
					code.Append(line).Append('\n');
			}
			Code = code.ToString();
		}

		public VBModuleHeader ModuleHeader { get; private set; }
		public string Code { get; private set; }
	}

	/// <summary>Scans and parses the code pad it is handed into the whole module's tree.</summary>
	public class VBScanner
	{
		public TypeNode WholeModuleSymbol { get; private set; }

		/// <summary>
		/// A new parser is used on each call, and its tree replaces the previous one.
		/// </summary>
		public void SetVBCodePad(SharpCFileReader reader)
		{
			VBParser parser = new VBParser();
			parser.Parse(new VBLexer(reader.Code));
			WholeModuleSymbol = parser.CompilationUnit;
		}
	}

	/// <summary>Writes a module's tree as C# through 004's CSharpCodeWriter, with the converter's look-ups.</summary>
	public class SharpCParser
	{
		public delegate bool CheckIdenfierIsMethodHandler(ref EvaluationContext context, out string resolved);
		public delegate string GetEventDelegateFuncNameHandler(EvaluationContext context, string expression);
		public delegate bool GetArrayObjectMethodMapHandler(EvaluationContext context, out ArrayList lines);

		public event Project.Converter.LanguageConverter.VBCSMessageHandler OnVBCSMessage;
		public event CheckIdenfierIsMethodHandler myCheckIdenfierIsMethod;
		public event GetEventDelegateFuncNameHandler GetEventDelegateFuncName;
		public event GetArrayObjectMethodMapHandler GetArrayObjectMethodMap;

		/// <summary>
		/// Passed to the writer, skipping empty entries and ".".
		/// </summary>
		public StringCollection m_Using = new StringCollection();
		public string ModuleName;
		public StringCollection ModuleAttributes;
		public string DefaultNamespace;
		public bool IsAssembly;
		public bool IsStartUpForm;
		public string StartupFormName;
		public string CurrentFileName;
		public string CurrentVBFileName;
		public StringBuilder CSharpOutputString = new StringBuilder();

		/// <summary>Writes the module's tree; the outer scope is null for a whole file.</summary>
		public void OpenScope(TypeNode module, LayoutNode outerScope)
		{
			CSharpCodeWriter writer = new CSharpCodeWriter();
			// DefaultNamespace takes precedence; the module name is used when it is null or empty.
			writer.SetNamespaceName(string.IsNullOrEmpty(DefaultNamespace) ? ModuleName : DefaultNamespace);
			writer.SetVbFileName(CurrentVBFileName);
			writer.SetSourcePath(CurrentFileName);
			writer.SetMainFormName(StartupFormName ?? string.Empty);
			writer.SetGenerateEntryPoint(IsStartUpForm);
			foreach (string name in m_Using)
				if (name != "." && !string.IsNullOrEmpty(name)) writer.PendingBases.Add(name);
			// Each hook is bound only when the event has a subscriber at the time OpenScope runs.
			// The lambda reads the event field when called, so handlers added afterwards are still
			// reached through it.
			if (OnVBCSMessage != null) writer.Bindings = (kind, file, line, message) => OnVBCSMessage(kind, file, line, message);
			if (myCheckIdenfierIsMethod != null) writer.Designers = (ref EvaluationContext context, out string resolved) => myCheckIdenfierIsMethod(ref context, out resolved);
			if (GetEventDelegateFuncName != null) writer.NameFormatter = (context, expression) => GetEventDelegateFuncName(context, expression);
			if (GetArrayObjectMethodMap != null) writer.Annotations = (EvaluationContext context, out ArrayList lines) => GetArrayObjectMethodMap(context, out lines);
			// The tree walks the writer; the writer's text is then appended. Repeated calls
			// accumulate output in CSharpOutputString.
			module.Accept(writer, null);
			CSharpOutputString.Append(writer.CurrentOutput());
		}
	}
}
