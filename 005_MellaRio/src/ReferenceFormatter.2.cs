 internal partial class ReferenceFormatter
	{
		/// <summary>
		/// Writes a fixed prefix, then the first sheet index, and adds the last sheet index only
		/// when it differs. For a range 3..3 only 3 is written after the prefix, while 3..5 writes
		/// both numbers with fixed text between them.
		/// </summary>
		public static void AppendIndexRange(AddressInfo info, System.Text.StringBuilder builder)
		{
			builder.Append("");
			builder.Append(info.FirstSheet);
			if (info.LastSheet != info.FirstSheet)
			{
				builder.Append("");
				builder.Append(info.LastSheet);
			}
		}
		
		/// <summary>
		/// Looks up the address stored at index in the workbook's reference table, then formats it
		/// exactly as AppendCellReference does.
		/// </summary>
		public static void AppendSheetReference(ParseContext2 context, int index, System.Text.StringBuilder builder)
		{
			AppendCellReference(context, context.GetWorkbook().GetReferences().GetAddress(index), builder);
		}
		
		/// <summary>
		/// An address whose book is not the workbook's own is handed to AppendAreaReference.
		/// Otherwise the sheet name comes from the current sheet (65534) or from the workbook's
		/// sheet list, and it is passed through context.FormatName before being appended.
		/// </summary>
		public static void AppendCellReference(ParseContext2 context, AddressInfo info, System.Text.StringBuilder builder)
		{
			Workbook2 workbook = context.GetWorkbook();
			int bookIndex = info.BookIndex;
			if (bookIndex != workbook.GetSelfBookIndex())
			{
				AppendAreaReference(context, bookIndex, info.FirstSheet, info.LastSheet, builder);
				return;
			}
			
			int firstSheet = info.FirstSheet;
			// The value 65535 writes a fixed text with no sheet name and ends the method.
			if (firstSheet == 65535)
			{
				builder.Append("");
				return;
			}
			
			string name;
			if (firstSheet == 65534)
			{
				name = context.GetCurrentSheet().GetName();
				if (name == null)
				{
					name = "";
				}
			}
			else
			{
				// An index at or past the sheet count cannot be named, so a fixed text is written
				// and the method returns.
				if (firstSheet >= workbook.Count)
				{
					builder.Append("");
					return;
				}
				
				name = workbook.GetSheet(firstSheet).GetName();
				// The last sheet's name is joined only when it is a different sheet inside the
				// count, so a last index past the end leaves just the first name.
				if (firstSheet != info.LastSheet && info.LastSheet < workbook.Count)
				{
					name = name + "" + workbook.GetSheet(info.LastSheet).GetName();
				}
			}
			
			// The '$' prefix is added only when both conditions hold: a sheet-reference argument
			// and absolute style.
			if (context.GetArgumentKind() == ArgumentKind2.SheetReference && context.Style == ReferenceStyle.Absolute)
			{
				builder.Append('$');
			}
			
			builder.Append(context.FormatName(name));
		}
		
		/// <summary>
		/// Builds a single-quoted reference into another book. Inside the quotes come the book,
		/// written as a bracketed index or as its file path, then the sheet name or sheet range
		/// taken from the path's segments.
		/// </summary>
		public static void AppendAreaReference(ParseContext2 context, int bookIndex, int firstSheet, int lastSheet, System.Text.StringBuilder builder)
		{
			Workbook2 workbook = context.GetWorkbook();
			FilePath path = workbook.GetExternalBooks().GetPath(bookIndex);
			if (firstSheet == 65535)
			{
				builder.Append("");
				return;
			}
			
			string sheetName = null;
			// With 65534, sheetName stays null, so only the book part is written between the
			// quotes.
			if (firstSheet != 65534)
			{
				if (path.Segments == null || firstSheet >= path.Segments.Length)
				{
					builder.Append("");
					return;
				}
				
				sheetName = path.Segments[firstSheet];
			}
			
			builder.Append('\'');
			if (context.UseBookIndexes())
			{
				builder.Append('[');
				builder.Append(context.FormatName(bookIndex));
				builder.Append(']');
			}
			else
			{
				string fileName = path.FormatPath(workbook.GetBasePath());
				// Turning every '/' into '\' lets one LastIndexOf call find the directory split
				// for either separator style.
				fileName = fileName.Replace('/', '\\');
				int separator = fileName.LastIndexOf('\\');
				if (separator < 0 && fileName.Length > 2 && fileName[1] == ':')
				{
					separator = 2;
				}
				
				// For "dir\Book.xlsx" the separator is 3 and becomes 4. "dir\" is written first,
				// and "Book.xlsx" follows, bracketed only when a sheet name will come after it.
				if (separator >= 0)
				{
					separator++;
					builder.Append(fileName.Substring(0, separator));
					if (sheetName == null)
					{
						builder.Append(fileName.Substring(separator));
					}
					else
					{
						builder.Append('[');
						builder.Append(fileName.Substring(separator));
						builder.Append(']');
					}
				}
				else if (sheetName == null)
				{
					builder.Append(fileName);
				}
				else
				{
					builder.Append('[');
					builder.Append(fileName);
					builder.Append(']');
				}
			}
			
			if (sheetName != null)
			{
				if (sheetName.IndexOf('\'') != -1)
				{
					sheetName = sheetName.Replace("", "");
				}
				
				builder.Append(sheetName);
				// The colon and second name are added only for a distinct last sheet inside the
				// segment array. A lastSheet of -1 or one past the end leaves just the first name.
				if (firstSheet != lastSheet && lastSheet > -1 && lastSheet < path.Segments.Length)
				{
					builder.Append(':');
					sheetName = path.Segments[lastSheet];
					if (sheetName.IndexOf('\'') != -1)
					{
						sheetName = sheetName.Replace("", "");
					}
					
					builder.Append(sheetName);
				}
			}
			
			builder.Append('\'');
		}
		
		/// <summary>
		/// Null or empty text needs no quoting. Text that starts with a digit or contains any
		/// listed punctuation does. Anything else is quoted only when it parses as an A1 or R1C1
		/// reference.
		/// </summary>
		public static bool NeedsQuoting(string text, ParseContext2 context)
		{
			if (text == null || text.Equals(""))
			{
				return false;
			}
			
			char[] chars = text.ToCharArray();
			if (chars[0] >= '0' && chars[0] <= '9')
			{
				return true;
			}
			
			for (int i = 0; i < chars.Length; i++)
			{
				switch (chars[i])
				{
					case ' ':
					case '!':
					case '#':
					case '$':
					case '%':
					case '&':
					case '\'':
					case '(':
					case ')':
					case '+':
					case ',':
					case '-':
					case '/':
					case '<':
					case '=':
					case '>':
					case '\\':
					case '{':
					case '|':
					case '}':
					case '~':
					return true;
				}
			}
			
			return IsValidReference(context, chars, 0, chars.Length);
		}
		
		/// <summary>
		/// Returns true when either parser yields bounds with a non-negative row and column. The A1
		/// form is tried first, and R1C1 is parsed only if A1 fails.
		/// </summary>
		public static bool IsValidReference(ParseContext2 context, char[] chars, int start, int length)
		{
			BoundsInfo bounds = ReferenceParser2.ParseA1Reference(context, chars, 0, chars.Length);
			if (bounds != null && bounds.GetRow() > -1 && bounds.GetColumn() > -1)
			{
				return true;
			}
			
			bounds = ReferenceParser2.ParseR1C1Reference(context, chars, 0, chars.Length);
			return bounds != null && bounds.GetRow() > -1 && bounds.GetColumn() > -1;
		}
		
		public static bool ContainsSpace(string text)
		{
			return text.IndexOf(' ') > -1;
		}
		
		/// <summary>
		/// A '[' or ']' anywhere marks the text as external before any parsing. Otherwise the
		/// result is the reference test.
		/// </summary>
		public static bool IsExternalReference(string text, ParseContext2 context)
		{
			if (text.IndexOf('[') > -1 || text.IndexOf(']') > -1)
			{
				return true;
			}
			
			char[] chars = text.ToCharArray();
			return IsValidReference(context, chars, 0, chars.Length);
		}
		
		/// <summary>
		/// Returns true at the first listed punctuation character. Otherwise it is true only when
		/// every character is a digit: "123" gives true, "12a" gives false, and empty text gives
		/// true because 0 digits equals length 0.
		/// </summary>
		public static bool IsNumericText(string text)
		{
			int digits = 0;
			for (int i = 0; i < text.Length; i++)
			{
				switch (text[i])
				{
					case ' ':
					case '!':
					case '#':
					case '$':
					case '%':
					case '&':
					case '\'':
					case '(':
					case ')':
					case '+':
					case ',':
					case '-':
					case '<':
					case '=':
					case '>':
					case '@':
					case '\\':
					case '{':
					case '|':
					case '}':
					case '~':
					return true;
					case '0':
					case '1':
					case '2':
					case '3':
					case '4':
					case '5':
					case '6':
					case '7':
					case '8':
					case '9':
					digits++;
					break;
				}
			}
			
			return digits == text.Length;
		}
		
		public static string NormalizeText(string text)
		{
			return text.Replace("", "");
		}
	}
