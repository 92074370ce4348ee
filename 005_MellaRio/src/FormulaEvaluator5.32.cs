internal partial class FormulaEvaluator5 : System.IDisposable
{
    /// <summary>
    /// The constructor builds doubledQuoteMarker from two copies of this same character value,
    /// written there as a literal rather than through this constant.
    /// </summary>
    private const char QuoteMarker = '\x0092';

    private const char PlusSign = '+';

    private const char Marker8C = '\x008C';

    private const char SlashSign = '/';

    private const char Marker90 = '\x0090';

    private const char EqualSign = '=';

    private const char GreaterSign = '>';

    private const char CodeH = 'h';

    private const char Marker8E = '\x008E';

    private const char LessSign = '<';

    private const char CodeF = 'f';

    private const char AsteriskSign = '*';

    private const char CodeP = 'p';

    private const char Marker91 = '\x0091';

    private const char Marker8B = '\x008B';

    private const char MinusSign = '-';

    private const char Marker8F = '\x008F';

    private const char Marker8D = '\x008D';

    private const char SheetSeparator = '!';

    private const string ConstantText = "";

    private const string DollarSign = "$";

    private const string GreaterOrEqual = ">=";

    private const string LessOrEqual = "<=";

    private const string NotEqual = "<>";

    private const char CodeA = 'a';

    private const char CodeC = 'c';

    private const char Marker85 = '\x0085';

    private const char CodeD = 'd';

    private const char Marker89 = '\x0089';

    private const char CodeV = 'v';

    private const char CodeT = 't';

    private const char CodeE = 'e';

    private const char CodeG = 'g';

    private const char CodeJ = 'j';

    private const char Marker87 = '\x0087';

    private const char CodeL = 'l';

    private const char CodeK = 'k';

    private const char CodeM = 'm';

    private const char CodeO = 'o';

    private const char Marker8A = '\x008A';

    /// <summary>
    /// CodeA through CodeTilde hold the same twelve characters that the constructor puts into
    /// operatorCodes, one constant for each array entry.
    /// </summary>
    private const char CodeTilde = '~';

    private const char Marker84 = '\x0084';

    private const char CodeS = 's';

    private const char Marker88 = '\x0088';

    private const char Marker86 = '\x0086';

    /// <summary>
    /// This is the double nearest to pi, the same value as System.Math.PI.
    /// </summary>
    private const double PiValue = 3.1415926535897931;

    private System.Collections.Hashtable valueCache;

    private double tolerance;

    private bool isDirty2;

    internal int ColumnLimit;

    private bool isEnabled2;

    internal int ErrorIndex;

    internal int MessageIndex;

    internal int DecimalPlaces;

    private string doubledQuoteMarker;

    private char[] separatorChars;

    private string tokenText1;

    private string tokenText2;

    private int nestingLevel;

    internal int ErrorSlot29;

    private bool isSuspended3;

    internal int MinArgCount;

    internal string PrefixText;

    internal int MaxNestingDepth;

    private char codeI;

    private char codeR;

    private char codeX;

    private char codeW;

    private char leadChar;

    private bool isBusy2;

    private System.Collections.ArrayList pendingItems;

    internal int ErrorSlot16;

    private int currentIndex;

    private int savedRow;

    private int savedColumn;

    private System.DateTime baseDate;

    private double baseDateSerial;

    /// <summary>
    /// ThreadStatic gives each thread its own copy. The static constructor's assignment reaches
    /// only the thread that runs it, and every other thread starts this field at null as well.
    /// </summary>
    [System.ThreadStatic]
    private static EngineRegistry threadRegistry;

    private int callCount;

    private System.Collections.Hashtable nameTable;

    private System.Collections.Hashtable referenceTable;

    internal int ArgumentIndex;

    private System.Collections.ArrayList functionNames;

    internal int SmallLimit;

    private bool isStrict;

    /// <summary>
    /// These are the factorials 0! through 12!, indexed by n. 12! = 479001600 is the last one that
    /// fits in an int, because 13! = 6227020800 exceeds int.MaxValue (2147483647).
    /// </summary>
    private static int[] factorials;

    private string tokenText3;

    private bool isLocked2;

    /// <summary>
    /// This field is per-thread, so only the thread that ran the static constructor starts with
    /// '='. On other threads it starts as '\0', which the OperatorChar getter replaces.
    /// </summary>
    [System.ThreadStatic]
    private static char operatorChar;

    internal string[] ErrorMessages;

    private System.Collections.ArrayList supportedList;

    /// <summary>
    /// This table holds five fixed coefficients, filled once by the static constructor and shared
    /// by all instances.
    /// </summary>
    private static double[] logGammaCoefficients;

    /// <summary>
    /// The count matches the length of gaussWeights and gaussAbscissas, so an index below this
    /// count is valid in both arrays.
    /// </summary>
    private static int gaussPointCount;

    /// <summary>
    /// Weights and abscissas are paired by index, so entry i of this array belongs with entry i of
    /// gaussAbscissas. Reordering one array without the other breaks the pairing.
    /// </summary>
    private static double[] gaussWeights;

    private static double[] gaussAbscissas;

    private bool stateFlag1;

    private MellaRio.Calculation.IFormulaEngine engine;

    internal bool IsCalculating;

    internal int MaxRowCount;

    private bool stateFlag2;

    private bool stateFlag3;

    private bool stateFlag4;

    internal int DefaultIndex;

    internal int ParseMode;

    internal int OperandCount;

    internal int OperatorPrecedence;

    internal int FunctionIndex;

    internal int NotFoundIndex;

    private bool stateFlag5;

    private int stepCount;

    private double stepTolerance;

    internal int OverflowIndex;

    private System.Collections.Hashtable lookupTable1;

    private System.Exception lastError;

    private System.Collections.Hashtable lookupTable2;

    private bool stateFlag6;

    private char backtickChar;

    private string tokenText4;

    private int maxIterations;

    /// <summary>
    /// The static constructor sets this to 50 only on its own thread. Other threads read 0 because
    /// of ThreadStatic.
    /// </summary>
    [System.ThreadStatic]
    private static int recursionLimit;

    internal int MessageIndex2;

    internal int ParseErrorIndex;

    internal int ParameterLimit;

    internal int NameErrorIndex;

    /// <summary>
    /// CellRegistry is per-thread and starts as null on every thread.
    /// </summary>
    [System.ThreadStatic]
    internal static System.Collections.Hashtable CellRegistry;

    private System.Collections.Hashtable lookupTable3;

    internal int OperandLimit;

    internal int ResultLimit;

    /// <summary>
    /// This separator is per-thread. It is ',' on the thread that ran the static constructor and
    /// '\0' on any other thread until something assigns it.
    /// </summary>
    [System.ThreadStatic]
    private static char listSeparator;

    /// <summary>
    /// Like listSeparator, this is '.' only on the static constructor's thread and '\0' elsewhere.
    /// </summary>
    [System.ThreadStatic]
    private static char decimalSeparator;

    private System.Collections.ArrayList itemList;

    private System.Random random;

    private System.Collections.Hashtable lookupTable4;

    internal int DefaultIndex2;

    internal int ArgCountErrorIndex;

    internal int NameErrorIndex2;

    internal int PercentIndex;

    internal int ThirdTokenIndex;

    internal int ErrorSlot3;

    internal int RangeOperatorIndex;

    internal int UnaryOperatorIndex;

    internal int SecondTokenIndex;

    internal int ConcatIndex;

    private string[] tokenArray;

    private bool stateFlag7;

    private bool stateFlag8;

    private char marker83;

    private char marker82;

    private string tokenText5;

    private int lastPosition;

    [System.ThreadStatic]
    private static System.Collections.Hashtable threadLookupTable;

    [System.ThreadStatic]
    private static int threadCounter;

    private System.Collections.ArrayList itemList2;

    private string tokenText6;

    private string tokenText7;

    private string tokenText8;

    private string tokenText9;

    private string tokenText10;

    private bool stateFlag9;

    private bool stateFlag10;

    private bool stateFlag11;

    private char marker85;

    private bool stateFlag12;

    private string tokenText11;

    [System.ThreadStatic]
    internal static int CallDepth;

    private char[] operatorCodes;

    internal int ErrorSlot15;

    /// <summary>
    /// This flag has no ThreadStatic attribute, so a single value is shared by all threads and all
    /// instances.
    /// </summary>
    internal static bool DateParsingEnabled;

    private string tokenText12;

    private char marker7F;

    internal int UnmatchedQuoteIndex;

    private bool stateFlag13;

    private bool stateFlag14;

    private bool stateFlag15;

    private string tokenText13;

    private string tokenText14;

    private System.Collections.Hashtable lookupTable5;

    private System.Collections.Hashtable lookupTable6;

    internal int ErrorSlot23;

    internal int ErrorSlot25;

    private bool stateFlag16;

    private bool shouldRecalculate;

    /// <summary>
    /// The handler list is changed only through AddValueChanged and RemoveValueChanged, which swap
    /// it with a compare-and-exchange.
    /// </summary>
    private NotifyHandler valueChanged;

    /// <summary>
    /// The handler list is changed only through AddRecalcRequested and RemoveRecalcRequested, which
    /// use the same compare-and-exchange loop.
    /// </summary>
    private ReferenceResolvedHandler recalcRequested;

    private System.Collections.Hashtable lookupTable7;

    private bool stateFlag17;

    /// <summary>
    /// This resets supportedList to hold exactly the current ErrorMessages entries. It creates the
    /// list first if it is null, so it also works after supportedList has been cleared to null.
    /// </summary>
    public void InitializeSupportedList()
    {
        if (this.supportedList == null)
        {
            this.supportedList = new System.Collections.ArrayList();
        }

        // The list is cleared before AddRange so that repeated calls do not stack duplicate copies
        // of the messages. AddRange throws if ErrorMessages is null.
        this.supportedList.Clear();
        this.supportedList.AddRange(this.ErrorMessages);
    }

    /// <summary>
    /// The setter compares before assigning, which has the same effect as a plain assignment. No
    /// other state changes when the value flips.
    /// </summary>
    public bool ShouldRecalculate
    {
        get
        {
            return this.shouldRecalculate;
        }
        set
        {
            if (this.shouldRecalculate != value)
            {
                this.shouldRecalculate = value;
            }
        }
    }

    /// <summary>
    /// The constructor first fills the fields with fixed values, then stores the engine, subscribes
    /// to its CaculateValueChanged event and calls RegisterHandlers. Last, it derives
    /// operatorCodes, baseDateSerial and supportedList. A null engine throws NullReferenceException
    /// at the subscription, so an engine is required.
    /// </summary>
    public FormulaEvaluator5(MellaRio.Calculation.IFormulaEngine A_0)
    {
        // The same num value, 4, is passed to every RecordTableEnumerator.b call in this
        // constructor.
        int num = 4;
        char c;
        this.tolerance = 1E-20;
        this.ColumnLimit = 28;
        this.isEnabled2 = true;
        this.ErrorIndex = 21;
        this.MessageIndex = 14;
        this.DecimalPlaces = 2;
        // These lines produce a two-character string made of two '\x0092' characters, the same
        // value as QuoteMarker.
        c = '\x0092';
        string text = c.ToString();
        c = '\x0092';
        this.doubledQuoteMarker = text + c.ToString();
        this.separatorChars = new char[1] { ',' };
        this.tokenText1 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
        this.tokenText2 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
        this.ErrorSlot29 = 29;
        this.MinArgCount = 1;
        this.PrefixText = "";
        this.MaxNestingDepth = 20;
        this.codeI = 'i';
        this.codeR = 'r';
        this.codeX = 'x';
        this.codeW = 'w';
        // Indexing [0] requires the string returned by b to have at least one character. Otherwise
        // the constructor throws IndexOutOfRangeException at this line.
        this.leadChar = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)[0];
        this.pendingItems = new System.Collections.ArrayList();
        this.ErrorSlot16 = 16;
        // currentIndex and lastPosition start at -1 rather than at the int default of 0.
        this.currentIndex = -1;
        // baseDate is midnight on 1 January 1900. Its OLE Automation serial is computed later by
        // ToOADate.
        this.baseDate = new System.DateTime(1900, 1, 1, 0, 0, 0);
        this.ArgumentIndex = 22;
        this.SmallLimit = 5;
        this.tokenText3 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
        // ErrorMessages gets its entries in this fixed order, and both supportedList and
        // InitializeSupportedList copy them in the same order.
        this.ErrorMessages = new string[] { MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), "", MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num) };
        this.MaxRowCount = 18;
        this.DefaultIndex = 26;
        this.ParseMode = 3;
        this.OperandCount = 7;
        this.OperatorPrecedence = 6;
        this.FunctionIndex = 19;
        this.NotFoundIndex = 12;
        this.stepTolerance = 0.001;
        this.OverflowIndex = 27;
        this.backtickChar = '`';
        this.tokenText4 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
        this.maxIterations = 100;
        this.MessageIndex2 = 8;
        this.ParseErrorIndex = 24;
        this.ParameterLimit = 17;
        this.NameErrorIndex = 30;
        this.OperandLimit = 4;
        this.itemList = new System.Collections.ArrayList();
        this.DefaultIndex2 = 13;
        this.ArgCountErrorIndex = 11;
        this.NameErrorIndex2 = 10;
        this.PercentIndex = 1;
        this.ThirdTokenIndex = 5;
        this.ErrorSlot3 = 3;
        this.RangeOperatorIndex = 6;
        this.SecondTokenIndex = 4;
        this.ConcatIndex = 2;
        this.stateFlag7 = true;
        this.marker83 = '\x0083';
        this.marker82 = '\x0082';
        c = '\x0082';
        this.tokenText5 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num) + c.ToString();
        this.lastPosition = -1;
        this.tokenText6 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
        this.tokenText7 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
        this.tokenText8 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
        this.tokenText9 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
        this.tokenText10 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
        this.stateFlag11 = true;
        this.marker85 = '\x0085';
        this.tokenText11 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
        this.ErrorSlot15 = 15;
        this.tokenText12 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
        this.marker7F = '\x007f';
        this.UnmatchedQuoteIndex = 9;
        this.stateFlag15 = true;
        this.tokenText13 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num);
        this.ErrorSlot23 = 23;
        this.ErrorSlot25 = 25;
        this.stateFlag17 = true;
        // The engine must be stored before RegisterHandlers runs, so that any use of this.engine
        // inside it already sees the supplied instance.
        this.engine = A_0;
        // OnValueChanged is attached to the engine's event here. Because it is a subscription on
        // the engine, the engine holds a reference to this instance for as long as the
        // subscription lasts.
        this.engine.CaculateValueChanged += this.OnValueChanged;
        this.RegisterHandlers();
        // The twelve codes appear in the same order as the names CodeA, CodeS, CodeM, CodeD,
        // CodeL, CodeG, CodeE, CodeK, CodeJ, CodeO, CodeC and CodeTilde.
        this.operatorCodes = new char[12] { 'a', 's', 'm', 'd', 'l', 'g', 'e', 'k', 'j', 'o', 'c', '~' };
        // ToOADate counts days from 30 December 1899. For 1 January 1900 that gives 2.0, so
        // baseDateSerial is 2.
        this.baseDateSerial = this.baseDate.ToOADate();
        this.lookupTable4 = new System.Collections.Hashtable();
        // The capacity is set to the message count so the following AddRange needs no regrowth.
        // The list holds the same string references as ErrorMessages at this moment.
        this.supportedList = new System.Collections.ArrayList(this.ErrorMessages.Length);
        this.supportedList.AddRange(this.ErrorMessages);
    }

    /// <summary>
    /// The static constructor runs once per application domain on whichever thread first touches
    /// the type. For that reason its writes to ThreadStatic fields hold only for that thread.
    /// </summary>
    static FormulaEvaluator5()
    {
        FormulaEvaluator5.threadRegistry = null;
        // There are thirteen entries, so factorials[n] is valid for n from 0 through 12. For
        // example, factorials[5] is 120.
        FormulaEvaluator5.factorials = new int[13]
        {
            1, 1, 2, 6, 24, 120, 720, 5040, 40320, 362880,
            3628800, 39916800, 479001600
        };
        FormulaEvaluator5.operatorChar = '=';
        // These five coefficients are fixed values stored in this order.
        FormulaEvaluator5.logGammaCoefficients = new double[5] { 0.918938533204673, 0.000595238095238, 0.000793650793651, 0.002777777777778, 0.083333333333333 };
        FormulaEvaluator5.gaussPointCount = 16;
        FormulaEvaluator5.gaussWeights = new double[16]
        {
            0.09654008851, 0.09563872008, 0.09384439908, 0.0911738787, 0.087652093, 0.08331192423, 0.07819389579, 0.07234579411, 0.06582222278, 0.05868409348,
            0.05099805926, 0.04283589802, 0.03427386291, 0.02539206531, 0.01627439473, 0.00701861001
        };
        FormulaEvaluator5.gaussAbscissas = new double[16]
        {
            0.04830766569, 0.14447196158, 0.23928736225, 0.33186860228, 0.42135127613, 0.50689990893, 0.58771575724, 0.66304426693, 0.73218211874, 0.79448379597,
            0.84936761373, 0.89632115577, 0.93490607594, 0.96476225559, 0.98561151155, 0.99726386185
        };
        // Every other thread sees recursionLimit as 0 until it is set there.
        FormulaEvaluator5.recursionLimit = 50;
        FormulaEvaluator5.CellRegistry = null;
        FormulaEvaluator5.listSeparator = ',';
        FormulaEvaluator5.decimalSeparator = '.';
        FormulaEvaluator5.threadLookupTable = null;
        FormulaEvaluator5.threadCounter = 0;
        FormulaEvaluator5.CallDepth = 0;
        FormulaEvaluator5.DateParsingEnabled = true;
        // operatorChar was already set to '=' above. This second assignment stores the same value
        // again.
        FormulaEvaluator5.operatorChar = '=';
    }

    /// <summary>
    /// The handler is added without a lock by a compare-and-exchange loop. Each pass combines the
    /// handler with the last seen list and writes the result only if the field still holds that
    /// list. If another thread changed the field in between, the loop retries with the newer list,
    /// so no concurrent addition is lost.
    /// </summary>
    internal void AddValueChanged(NotifyHandler A_0)
    {
        NotifyHandler current = this.valueChanged;
        NotifyHandler previous;
        do
        {
            previous = current;
            NotifyHandler combined = (NotifyHandler)System.Delegate.Combine(previous, A_0);
            // CompareExchange returns the value the field held before the call. When that differs
            // from previous, the write did not happen and the loop runs again.
            current = System.Threading.Interlocked.CompareExchange(ref this.valueChanged, combined, previous);
        }
        while ((object)current != (object)previous);
    }

    /// <summary>
    /// This mirrors AddValueChanged. Delegate.Remove takes out the last occurrence of the handler,
    /// yields null once no handlers remain, and leaves the list unchanged if the handler was never
    /// added.
    /// </summary>
    internal void RemoveValueChanged(NotifyHandler A_0)
    {
        NotifyHandler current = this.valueChanged;
        NotifyHandler previous;
        do
        {
            previous = current;
            NotifyHandler remaining = (NotifyHandler)System.Delegate.Remove(previous, A_0);
            current = System.Threading.Interlocked.CompareExchange(ref this.valueChanged, remaining, previous);
        }
        while ((object)current != (object)previous);
    }

    /// <summary>
    /// This uses the same lock-free combine-and-swap loop as AddValueChanged, applied to
    /// recalcRequested.
    /// </summary>
    internal void AddRecalcRequested(ReferenceResolvedHandler A_0)
    {
        ReferenceResolvedHandler current = this.recalcRequested;
        ReferenceResolvedHandler previous;
        do
        {
            previous = current;
            ReferenceResolvedHandler combined = (ReferenceResolvedHandler)System.Delegate.Combine(previous, A_0);
            current = System.Threading.Interlocked.CompareExchange(ref this.recalcRequested, combined, previous);
        }
        while ((object)current != (object)previous);
    }

    /// <summary>
    /// This uses the same lock-free remove-and-swap loop as RemoveValueChanged, applied to
    /// recalcRequested.
    /// </summary>
    internal void RemoveRecalcRequested(ReferenceResolvedHandler A_0)
    {
        ReferenceResolvedHandler current = this.recalcRequested;
        ReferenceResolvedHandler previous;
        do
        {
            previous = current;
            ReferenceResolvedHandler remaining = (ReferenceResolvedHandler)System.Delegate.Remove(previous, A_0);
            current = System.Threading.Interlocked.CompareExchange(ref this.recalcRequested, remaining, previous);
        }
        while ((object)current != (object)previous);
    }

    public string Prefix
    {
        get
        {
            return this.PrefixText;
        }
    }

    public bool IsDirty2
    {
        get
        {
            return this.isDirty2;
        }
        set
        {
            this.isDirty2 = value;
        }
    }

    public bool IsEnabled2
    {
        get
        {
            return this.isEnabled2;
        }
        set
        {
            this.isEnabled2 = value;
        }
    }

    public bool IsSuspended3
    {
        get
        {
            return this.isSuspended3;
        }
        set
        {
            this.isSuspended3 = value;
        }
    }

    public bool IsBusy2
    {
        get
        {
            return this.isBusy2;
        }
        set
        {
            this.isBusy2 = value;
        }
    }

    public int CurrentIndex
    {
        get
        {
            return this.currentIndex;
        }
        set
        {
            this.currentIndex = value;
        }
    }

    /// <summary>
    /// When HasSheetReference returns true, the table comes from the per-thread registry for the
    /// engine. Otherwise it is this instance's own field. Each table is created on first access, so
    /// the getter never returns null. The two tables are separate, so names added while one branch
    /// applies cannot be seen through the other.
    /// </summary>
    public System.Collections.Hashtable NameTable
    {
        get
        {
            if (this.HasSheetReference())
            {
                EngineRegistry registry = this.GetThreadContext(this.engine);
                // The table is created lazily inside the registry, so later calls on the same
                // thread and engine get the same instance.
                if (registry.NameTable == null)
                {
                    registry.NameTable = new System.Collections.Hashtable();
                }

                return registry.NameTable;
            }

            if (this.nameTable == null)
            {
                this.nameTable = new System.Collections.Hashtable();
            }

            return this.nameTable;
        }
    }

    /// <summary>
    /// This follows the same rule as NameTable. A per-thread registry table is used when
    /// HasSheetReference is true, and the instance field otherwise. Each is created on first use,
    /// and the two never share entries.
    /// </summary>
    public System.Collections.Hashtable ReferenceTable
    {
        get
        {
            if (this.HasSheetReference())
            {
                EngineRegistry registry = this.GetThreadContext(this.engine);
                if (registry.ReferenceTable == null)
                {
                    registry.ReferenceTable = new System.Collections.Hashtable();
                }

                return registry.ReferenceTable;
            }

            if (this.referenceTable == null)
            {
                this.referenceTable = new System.Collections.Hashtable();
            }

            return this.referenceTable;
        }
    }

    /// <summary>
    /// On the first read the list is filled with seven default entries. Later reads return the same
    /// list object, so changes a caller makes to it persist.
    /// </summary>
    public System.Collections.ArrayList FunctionNames
    {
        get
        {
            if (this.functionNames == null)
            {
                int num = 10;
                this.functionNames = new System.Collections.ArrayList();
                System.Collections.ArrayList arrayList = this.functionNames;
                string[] source = new string[7]
                {
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num),
                    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", num)
                };
                arrayList.AddRange(source);
            }

            return this.functionNames;
        }
        // Any list may be assigned. Assigning null makes the next read rebuild the seven default
        // entries.
        set
        {
            this.functionNames = value;
        }
    }

    public bool IsStrict
    {
        get
        {
            return this.isStrict;
        }
        set
        {
            this.isStrict = value;
        }
    }

    public bool IsLocked2
    {
        get
        {
            return this.isLocked2;
        }
        set
        {
            this.isLocked2 = value;
        }
    }

    /// <summary>
    /// This static property is backed by a per-thread field.
    /// </summary>
    public static char OperatorChar
    {
        get
        {
            // On threads other than the one that ran the static constructor, the field starts as
            // '\0'. This check turns that default into '=' on first read, so the getter never
            // returns '\0'. An explicit set to '\0' is likewise read back as '='.
            if (FormulaEvaluator5.operatorChar == '\0')
            {
                FormulaEvaluator5.operatorChar = '=';
            }

            return FormulaEvaluator5.operatorChar;
        }
        set
        {
            FormulaEvaluator5.operatorChar = value;
        }
    }
}
