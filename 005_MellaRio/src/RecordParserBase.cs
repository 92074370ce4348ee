/// <summary>
/// Holds the reader, the shared RecordParser2 and the workbook context used by derived parsers;
/// Dispose closes the reader and drops the context, so neither should be used afterwards.
/// </summary>
internal class RecordParserBase
{
	private PacketBuffer reader;
	private RecordParser2 parser;
	private Workbook2 context;

	internal PacketBuffer Reader
	{
		get
		{
			return this.reader;
		}
		set
		{
			this.reader = value;
		}
	}

	internal RecordParser2 Parser
	{
		get
		{
			return this.parser;
		}
		set
		{
			this.parser = value;
		}
	}

	internal Workbook2 Context
	{
		get
		{
			return this.context;
		}
		set
		{
			this.context = value;
		}
	}

	internal void Dispose()
	{
		if (this.Reader != null)
		{
			this.Reader.Close();
		}
		if (this.Context != null)
		{
			this.Context = null;
		}
	}
}
