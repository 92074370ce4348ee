/// <summary>
/// Holds the column set, statistics tracker and options shared by one board, plus a BoardEngine and
/// a MoveAnalyzer that each receive this context. The engine is built and given the binding through
/// advo before the analyzer is created and its aqsb runs, so the analyzer starts with an engine
/// already in place.
/// </summary>
internal sealed class BoardContext
{
	private MoveAnalyzer _analyzer;

	private BoardEngine _engine;

	private ColumnSet _columns;

	private StatsTracker _stats;

	private GameOptions _options;

	public ColumnSet Columns
	{
		get
		{
			return _columns;
		}
	}

	public GameOptions Options
	{
		get
		{
			return _options;
		}
		set
		{
			_options = value;
		}
	}

	public StatsTracker Stats
	{
		get
		{
			return _stats;
		}
	}

	public BoardEngine Engine
	{
		get
		{
			return _engine;
		}
	}

	public MoveAnalyzer Analyzer
	{
		get
		{
			return _analyzer;
		}
	}

	private BoardContext()
	{
		_columns = new ColumnSet();
		_stats = new StatsTracker();
	}

	public BoardContext(Binding binding)
		: this()
	{
		_engine = new BoardEngine(this);
		_engine.advo(binding);
		_analyzer = new MoveAnalyzer(this);
		_analyzer.aqsb();
	}
}
