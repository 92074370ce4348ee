/*
 * Builds a set of record parsers that share one writer buffer, one workbook context and one
 * RecordParser2, and hands them out by type. The constructor stores the buffer and workbook first
 * because the Create methods read them through Writer() and Context() at the moment they build a
 * parser. When registerAll is true, each parser is created once and stored in a dictionary keyed
 * by its type name, which GetReader<T> then looks up.
 */
using System;
using System.Collections.Generic;

internal sealed class ReaderRegistry
{
	/// <summary>
	/// Keyed by Type.ToString(), the namespace-qualified type name. It is built only by
	/// RegisterReaders and stays null when the registry is made with registerAll false.
	/// </summary>
	private Dictionary<string, RecordParserBase> readers;

	private PropertyRecordParser propertyParser;

	private AttributeRecordParser attributeParser;

	private SheetRecordParser sheetParser;

	private FlatTextReader flatTextReader;

	private RecordParser2 recordParser;

	private TextRecordParser textParser;

	private ImageRecordParser imageParser;

	private Shape3DReader shape3DReader;

	private ThemePartReader themeReader;

	private LayoutReader layoutReader;

	private PacketBuffer writer;

	private Workbook2 context;

	/// <summary>
	/// Looks up the parser registered for T under the same type-name key; an unregistered type,
	/// RecordParser2 included, throws. Needs a registry built with registerAll true, since readers
	/// is otherwise unset.
	/// </summary>
	internal T GetReader<T>() where T : RecordParserBase
	{
		Type readerType = typeof(T);
		string key = readerType.ToString();
		if (!readers.ContainsKey(key))
		{
			throw new Exception("Do't has this reader what's type is " + readerType.ToString());
		}
		return (T)readers[key];
	}

	internal void SetWriter(PacketBuffer value)
	{
		writer = value;
	}

	internal PacketBuffer Writer()
	{
		return writer;
	}

	internal void SetContext(Workbook2 value)
	{
		context = value;
	}

	internal Workbook2 Context()
	{
		return context;
	}

	internal ReaderRegistry()
	{
	}

	/// <summary>
	/// registerAll chooses between building the full set of parsers now and creating them one by
	/// one later through the Create methods.
	/// </summary>
	internal ReaderRegistry(PacketBuffer buffer, Workbook2 workbook, bool registerAll)
		: this()
	{
		SetWriter(buffer);
		SetContext(workbook);
		if (registerAll)
		{
			RegisterReaders(ref buffer, workbook);
		}
	}

	internal RecordParser2 CreateStylesheetReader()
	{
		// Replaces the shared RecordParser2. Parsers made earlier keep the instance they were
		// given, so calling this again splits them between two instances.
		recordParser = new RecordParser2();
		recordParser.set_Reader(Writer());
		return recordParser;
	}

	internal PropertyRecordParser CreateBodyPropsReader()
	{
		// Creates the shared RecordParser2 on first use, so each parser built afterwards is handed
		// the same one.
		if (recordParser == null)
		{
			CreateStylesheetReader();
		}
		// Each call builds a new parser and overwrites the stored field; the registered dictionary
		// entry, if any, still points to the earlier one.
		propertyParser = new PropertyRecordParser();
		propertyParser.set_Context(Context());
		propertyParser.set_Parser(recordParser);
		propertyParser.set_Reader(Writer());
		return propertyParser;
	}

	internal AttributeRecordParser CreateAutoFitReader()
	{
		if (recordParser == null)
		{
			CreateStylesheetReader();
		}
		attributeParser = new AttributeRecordParser();
		attributeParser.set_Context(Context());
		attributeParser.set_Parser(recordParser);
		attributeParser.set_Reader(Writer());
		return attributeParser;
	}

	internal SheetRecordParser CreateTextWarpReader()
	{
		if (recordParser == null)
		{
			CreateStylesheetReader();
		}
		sheetParser = new SheetRecordParser();
		sheetParser.set_Context(Context());
		sheetParser.set_Parser(recordParser);
		sheetParser.set_Reader(Writer());
		return sheetParser;
	}

	internal FlatTextReader CreateFlatTextReader()
	{
		if (recordParser == null)
		{
			CreateStylesheetReader();
		}
		flatTextReader = new FlatTextReader();
		flatTextReader.set_Context(Context());
		flatTextReader.set_Parser(recordParser);
		flatTextReader.set_Reader(Writer());
		return flatTextReader;
	}

	internal TextRecordParser CreateNoAutoFitReader()
	{
		if (recordParser == null)
		{
			CreateStylesheetReader();
		}
		textParser = new TextRecordParser();
		textParser.set_Context(Context());
		textParser.set_Parser(recordParser);
		textParser.set_Reader(Writer());
		return textParser;
	}

	internal ImageRecordParser CreateScene3DReader()
	{
		if (recordParser == null)
		{
			CreateStylesheetReader();
		}
		imageParser = new ImageRecordParser();
		imageParser.set_Context(Context());
		imageParser.set_Parser(recordParser);
		imageParser.set_Reader(Writer());
		return imageParser;
	}

	internal Shape3DReader CreateShape3DReader()
	{
		if (recordParser == null)
		{
			CreateStylesheetReader();
		}
		shape3DReader = new Shape3DReader();
		shape3DReader.set_Context(Context());
		shape3DReader.set_Parser(recordParser);
		shape3DReader.set_Reader(Writer());
		return shape3DReader;
	}

	internal ThemePartReader CreateListStyleReader()
	{
		if (recordParser == null)
		{
			CreateStylesheetReader();
		}
		themeReader = new ThemePartReader();
		themeReader.set_Context(Context());
		themeReader.set_Parser(recordParser);
		themeReader.set_Reader(Writer());
		// Besides the shared wiring, this parser also gets a RecordWalker over the same writer
		// buffer.
		themeReader.SetDrawing(new RecordWalker(Writer()));
		return themeReader;
	}

	internal LayoutReader CreateTextStyleReader()
	{
		if (recordParser == null)
		{
			CreateStylesheetReader();
		}
		layoutReader = new LayoutReader();
		layoutReader.set_Context(Context());
		layoutReader.set_Parser(recordParser);
		layoutReader.set_Reader(Writer());
		return layoutReader;
	}

	private void RegisterReaders(ref PacketBuffer buffer, Workbook2 workbook)
	{
		// The shared RecordParser2 is created first so the nine parsers below all receive the same
		// instance.
		CreateStylesheetReader();
		CreateBodyPropsReader();
		CreateAutoFitReader();
		CreateNoAutoFitReader();
		CreateScene3DReader();
		CreateTextWarpReader();
		CreateFlatTextReader();
		CreateShape3DReader();
		CreateListStyleReader();
		CreateTextStyleReader();
		// Holds nine entries; RecordParser2 is reached only through the other parsers, not through
		// GetReader.
		readers = new Dictionary<string, RecordParserBase>();
		readers[typeof(PropertyRecordParser).ToString()] = propertyParser;
		readers[typeof(AttributeRecordParser).ToString()] = attributeParser;
		readers[typeof(SheetRecordParser).ToString()] = sheetParser;
		readers[typeof(FlatTextReader).ToString()] = flatTextReader;
		readers[typeof(TextRecordParser).ToString()] = textParser;
		readers[typeof(ImageRecordParser).ToString()] = imageParser;
		readers[typeof(Shape3DReader).ToString()] = shape3DReader;
		readers[typeof(ThemePartReader).ToString()] = themeReader;
		readers[typeof(LayoutReader).ToString()] = layoutReader;
	}
}
