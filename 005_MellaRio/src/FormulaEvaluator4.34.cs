/*
 * Holds the state of a formula evaluator bound to one IFormulaEngine: token and marker characters,
 * text tables, lazily built lookup tables, numeric tables, flags and plain get/set pairs. The
 * instance constructor subscribes to the engine's value-changed event, calls RegisterHandlers,
 * then fills operatorTokens, the base date serial and entryList. The static constructor fills the
 * shared numeric tables and the thread-static defaults. Column and row index tables come from a
 * per-engine SheetContext or from fields on this instance, chosen on every call by
 * IsSheetContextEnabled. Fields marked [ThreadStatic] keep a separate copy per thread.
 */
using System.Collections;
using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;
using System;

internal partial class FormulaEvaluator4 : IDisposable {
    /// <summary>
    /// The values from \x84 to \x92 used by these token constants are C1 control characters in
    /// Unicode, not printable text.
    /// </summary>
    private const char Token92 = '\x0092';
    private const char PlusChar = '+';
    private const char Token8C = '\x008c';
    private const char SlashChar = '/';
    private const char Token90 = '\x0090';
    private const char EqualsChar = '=';
    private const char GreaterChar = '>';
    private const char TokenH = 'h';
    private const char Token8E = '\x008e';
    private const char LessChar = '<';
    private const char TokenF = 'f';
    private const char AsteriskChar = '*';
    private const char TokenP = 'p';
    private const char Token91 = '\x0091';
    private const char Token8B = '\x008b';
    private const char MinusChar = '-';
    private const char Token8F = '\x008f';
    private const char Token8D = '\x008d';
    private const char ExclamationChar = '!';

    private const string EmptyText = "";
    private const string DollarText = "$";
    private const string GreaterOrEqualText = ">=";
    private const string LessOrEqualText = "<=";
    private const string NotEqualText = "<>";

    private const char TokenA = 'a';
    private const char TokenC = 'c';
    private const char Token85 = '\x0085';
    private const char TokenD = 'd';
    private const char Token89 = '\x0089';
    private const char TokenV = 'v';
    private const char TokenT = 't';
    private const char TokenE = 'e';
    private const char TokenG = 'g';
    private const char TokenJ = 'j';
    private const char Token87 = '\x0087';
    private const char TokenL = 'l';
    private const char TokenK = 'k';
    private const char TokenM = 'm';
    private const char TokenO = 'o';
    private const char Token8A = '\x008a';
    private const char TokenTilde = '~';
    private const char Token84 = '\x0084';
    private const char TokenS = 's';
    private const char Token88 = '\x0088';
    private const char Token86 = '\x0086';

    /// <summary>
    /// This literal has more digits than a double holds, so it rounds to the same value as Math.PI.
    /// </summary>
    private const double Pi = 3.1415926535897931;
    private Hashtable valueCache;
    private double tinyValue = 1E-20;
    private bool isEnabled;
    internal int TextIndex28 = 28;
    private bool isVisible = true;

    internal int TextIndex21 = 21;
    internal int TextIndex14 = 14;
    internal int TextIndex2 = 2;
    /// <summary>
    /// Calling ToString on the right operand makes this string concatenation, giving a
    /// two-character string of Token92 twice; adding two chars would instead give an int.
    /// </summary>
    private string doubleMarkerText = '\x0092' + '\x0092'.ToString();
    private char[] argumentSeparators = new char[] {','};
    private string patternText1 = RecordTableEnumerator.b(string.Empty, 15);
    private string patternText2 = RecordTableEnumerator.b(string.Empty, 15);
    private int pendingCount;
    internal int TextIndex29 = 29;
    private bool isLocked;
    internal int TextIndex1 = 1;
    internal string DefaultText = string.Empty;
    internal int TextIndex20 = 20;
    private char markerI = 'i';
    private char markerR = 'r';
    private char markerX = 'x';
    private char markerW = 'w';
    /// <summary>
    /// Takes index 0 of the string at construction, so the character stays fixed for the life of
    /// the instance.
    /// </summary>
    private char firstPatternChar = RecordTableEnumerator.b(string.Empty, 15)[0];
    private bool isBusy;
    private ArrayList pendingItems = new ArrayList();
    internal int ArgumentErrorCode = 16;
    /// <summary>
    /// Starts at -1, a value no zero-based index can take, until SetCurrentIndex assigns one.
    /// </summary>
    private int currentIndex = -1;

    private int position1;
    private int position2;
    private DateTime baseDate = new DateTime(1900, 1, 1, 0, 0, 0);
    private double baseDateSerial;
    /// <summary>
    /// Like every [ThreadStatic] field here, the static constructor sets this only on the thread
    /// that runs it; other threads start with the default, null.
    /// </summary>
    [ThreadStatic]
    private static SheetContext currentContext;
    private int depth;
    private Hashtable columnIndexTable;

    private Hashtable rowIndexTable;

    internal int TextIndex22 = 22;
    private ArrayList nameList;

    internal int levelLimit = 5;
    private bool isCalculating;
    private static int[] factorials;
    private string separatorText = RecordTableEnumerator.b(string.Empty, 15);

    private bool isRecalculating;
    [ThreadStatic]
    private static char currentChar;

    /// <summary>
    /// Holds 31 entries, indexes 0 to 30, one of them string.Empty; the int index fields in this
    /// class, such as TextIndex1 to TextIndex30, ErrorMessageIndex and ResultIndex, all hold values
    /// in that same range.
    /// </summary>
    internal string[] TextEntries = new string[] {
       RecordTableEnumerator.b(string.Empty, 15),
       RecordTableEnumerator.b(string.Empty, 15),
       RecordTableEnumerator.b(string.Empty, 15),
       RecordTableEnumerator.b(string.Empty, 15),
       RecordTableEnumerator.b(string.Empty, 15),
       RecordTableEnumerator.b(string.Empty, 15),
       RecordTableEnumerator.b(string.Empty, 15),
       RecordTableEnumerator.b(string.Empty, 15),
       RecordTableEnumerator.b(string.Empty, 15),
       RecordTableEnumerator.b(string.Empty, 15),
       RecordTableEnumerator.b(string.Empty, 15),
       RecordTableEnumerator.b(string.Empty, 15),
       RecordTableEnumerator.b(string.Empty, 15),
       RecordTableEnumerator.b(string.Empty, 15),
       RecordTableEnumerator.b(string.Empty, 15),
       RecordTableEnumerator.b(string.Empty, 15),
       RecordTableEnumerator.b(string.Empty, 15),
       RecordTableEnumerator.b(string.Empty, 15),
       RecordTableEnumerator.b(string.Empty, 15),
       RecordTableEnumerator.b(string.Empty, 15),
       RecordTableEnumerator.b(string.Empty, 15),
       RecordTableEnumerator.b(string.Empty, 15),
       RecordTableEnumerator.b(string.Empty, 15),
       string.Empty,
       RecordTableEnumerator.b(string.Empty, 15),
       RecordTableEnumerator.b(string.Empty, 15),
       RecordTableEnumerator.b(string.Empty, 15),
       RecordTableEnumerator.b(string.Empty, 15),
       RecordTableEnumerator.b(string.Empty, 15),
       RecordTableEnumerator.b(string.Empty, 15),
       RecordTableEnumerator.b(string.Empty, 15)
    };
    /// <summary>
    /// A working copy of TextEntries, rebuilt by the constructor and by InitializeFunctionList;
    /// adding to or removing from it leaves the TextEntries array unchanged.
    /// </summary>
    private ArrayList entryList;
    /// <summary>
    /// Static and not [ThreadStatic], so these numeric tables are shared by every instance on every
    /// thread once the static constructor has run.
    /// </summary>
    private static double[] stirlingCoefficients;
    private static int quadraturePointCount;
    private static double[] quadratureWeights;
    private static double[] quadratureAbscissas;
    private bool stateFlag1;
    private IFormulaEngine engine;
    internal bool ExtendedMode;
    internal int TextIndex18 = 18;
    private bool stateFlag2;
    private bool stateFlag3;
    private bool stateFlag4;

    internal int TextIndex26 = 26;
    internal int TextIndex3 = 3;
    internal int TextIndex7 = 7;

    internal int TextIndex6 = 6;
    internal int TextIndex19 = 19;
    internal int TextIndex12 = 12;
    private bool stateFlag5;
    private int counter1;
    private double tolerance = 0.001;
    internal int TextIndex27 = 27;
    private Hashtable lookupTable1;
    private Exception lastError;
    private Hashtable lookupTable2;
    private bool stateFlag6;
    private char backtickChar = '`';
    private string patternText3 = RecordTableEnumerator.b(string.Empty, 15);
    private int maxIterations = 100;
    /// <summary>
    /// Set to 50 by the static constructor only on the thread that runs it; every other thread
    /// reads 0 until it assigns a value itself.
    /// </summary>
    [ThreadStatic]
    private static int maxDepth;
    internal int ErrorMessageIndex = 8;
    internal int TextIndex24 = 24;
    internal int TextIndex17 = 17;
    internal int TextIndex30 = 30;
    [ThreadStatic]
    internal static Hashtable SharedTable;
    private Hashtable lookupTable3;
    internal int TextIndex4 = 4;
    internal int opCodeB;
    [ThreadStatic]
    private static char listSeparator;

    [ThreadStatic]
    private static char decimalSeparator;
    private ArrayList pendingList = new ArrayList();

    private Random random;
    private Hashtable lookupTable4;
    internal int DefaultResultIndex = 13;
    internal int TextIndex11 = 11;
    internal int NameErrorIndex = 10;
    /// <summary>
    /// With LeadingOperatorIndex left at 0, these seven fields take the values 0 through 6 with no
    /// repeats.
    /// </summary>
    internal int TertiaryOperatorIndex = 1;
    internal int SecondaryOperatorIndex = 5;
    internal int InnerOperatorIndex = 3;
    internal int PrimaryOperatorIndex = 6;
    internal int LeadingOperatorIndex;
    internal int MiddleDelimiterIndex = 4;
    internal int QuaternaryOperatorIndex = 2;
    private string[] textParts;
    private bool stateFlag7 = true;
    private bool stateFlag8;
    private char markerChar83 = '\x0083';
    private char markerChar82 = '\x0082';
    /// <summary>
    /// Appends '\x0082', the same character held in markerChar82.
    /// </summary>
    private string markedPatternText = RecordTableEnumerator.b(string.Empty, 15) + '\x0082';
    private int lastPosition = -1;
    [ThreadStatic]
    private static Hashtable threadTable;
    [ThreadStatic]
    private static int threadCounter;
    private ArrayList itemList;
    private string patternText4 = RecordTableEnumerator.b(string.Empty, 15);

    private string patternText5 = RecordTableEnumerator.b(string.Empty, 15);
    private string patternText6 = RecordTableEnumerator.b(string.Empty, 15);
    private string patternText7 = RecordTableEnumerator.b(string.Empty, 15);
    private string patternText8 = RecordTableEnumerator.b(string.Empty, 15);
    private bool stateFlag9;
    private bool stateFlag10;
    private bool stateFlag11 = true;
    private char markerChar85 = '\x0085';
    private bool stateFlag12;
    private string patternText9 = RecordTableEnumerator.b(string.Empty, 15);

    [ThreadStatic]
    internal static int SharedCounter;
    private char[] operatorTokens;
    internal int TextIndex15 = 15;
    /// <summary>
    /// Not [ThreadStatic], so one value is seen by all threads; the initializer and the static
    /// constructor both set it to true.
    /// </summary>
    internal static bool LeapBug1900Enabled = true;
    private string patternText10 = RecordTableEnumerator.b(string.Empty, 15);
    private char deleteChar = '\x007f';
    internal int TextIndex9 = 9;
    private bool stateFlag13;
    private bool stateFlag14;
    private bool stateFlag15 = true;
    private string patternText11 = RecordTableEnumerator.b(string.Empty, 15);
    private string patternText12;
    private Hashtable lookupTable5;
    private Hashtable lookupTable6;
    internal int opCodeHa = 23;
    internal int ResultIndex = 25;
    private bool stateFlag16;

    private bool isDirty;
    internal event TextResolverHandler TextResolving;
    internal event ReferenceResolvedHandler ReferenceResolved;
    private Hashtable lookupTable7;
    private bool stateFlag17 = true;
    /// <summary>
    /// Reuses the list if it exists, so its contents are replaced, not appended; after the call
    /// entryList holds exactly the TextEntries values in their array order.
    /// </summary>
    public void InitializeFunctionList() {
        if (this.entryList == null) {
            this.entryList = new ArrayList();
        }
        this.entryList.Clear();
        this.entryList.AddRange(this.TextEntries);
    }

    public bool GetIsDirty() {
        return this.isDirty;
    }

    public void SetIsDirty(bool value) {
        if (this.isDirty != value) {
            this.isDirty = value;
        }
    }
    /// <summary>
    /// The constructor's order matters: the engine subscription and RegisterHandlers run before the
    /// lookup fields below are assigned.
    /// </summary>
    public FormulaEvaluator4(IFormulaEngine A_0) {
        engine = A_0;
        // A null A_0 throws NullReferenceException here; once subscribed, the engine keeps a
        // reference to this instance for as long as the handler stays attached.
        engine.CaculateValueChanged += new ValueChangedEventHandler(this.OnCalculateValueChanged);
        // RegisterHandlers runs while operatorTokens, baseDateSerial, lookupTable4 and entryList
        // still hold null or 0, because they are assigned only after it returns.
        RegisterHandlers();
        operatorTokens = new char[] {
           TokenA,
           TokenS,
           TokenM,
           TokenD,
           'l',
           TokenG,
           TokenE,
           TokenK,
           TokenJ,
           TokenO,
           TokenC,
           TokenTilde
        };
        // ToOADate counts days from the OLE Automation epoch, which lies two days before baseDate,
        // so this stores 2.0.
        this.baseDateSerial = this.baseDate.ToOADate();
        this.lookupTable4 = new Hashtable();
        // The capacity is set to TextEntries.Length so AddRange fills the list without growing it.
        this.entryList = new ArrayList(this.TextEntries.Length);
        this.entryList.AddRange(this.TextEntries);
    }
    /// <summary>
    /// The runtime runs this once, on whichever thread first touches the type, before any instance
    /// is built; the [ThreadStatic] assignments below reach only that thread.
    /// </summary>
    static FormulaEvaluator4() {
        currentContext = null;
        // Holds 0! through 12!, 13 entries; 12! = 479001600 is the largest that fits, since 13! =
        // 6227020800 exceeds int.MaxValue, 2147483647.
        factorials = new int[] {
           1,
           1,
           2,
           6,
           24,
           120,
           720,
           5040,
           40320,
           362880,
           3628800,
           39916800,
           479001600
        };
        currentChar = '=';
        stirlingCoefficients = new double[] {
           0.918938533204673,
           0.000595238095238,
           0.000793650793651,
           0.002777777777778,
           0.083333333333333
        };
        quadraturePointCount = 16;
        // Both arrays have 16 entries, equal to quadraturePointCount, and pair up by index; as the
        // abscissas rise toward 1 the weights fall, from 0.0965 down to 0.0070.
        quadratureWeights = new double[] {
           0.09654008851,
           0.09563872008,
           0.09384439908,
           0.0911738787,
           0.087652093,
           0.08331192423,
           0.07819389579,
           0.07234579411,
           0.06582222278,
           0.05868409348,
           0.05099805926,
           0.04283589802,
           0.03427386291,
           0.02539206531,
           0.01627439473,
           0.00701861001
        };
        quadratureAbscissas = new double[] {
           0.04830766569,
           0.14447196158,
           0.23928736225,
           0.33186860228,
           0.42135127613,
           0.50689990893,
           0.58771575724,
           0.66304426693,
           0.73218211874,
           0.79448379597,
           0.84936761373,
           0.89632115577,
           0.93490607594,
           0.96476225559,
           0.98561151155,
           0.99726386185
        };
        // These thread-static defaults, including the ',' list separator and '.' decimal
        // separator, hold only on the thread running this constructor; elsewhere they start as 0,
        // '\0' or null.
        maxDepth = 50;
        SharedTable = null;
        listSeparator = ',';
        decimalSeparator = '.';
        threadTable = null;
        threadCounter = 0;
        SharedCounter = 0;
        LeapBug1900Enabled = true;
        currentChar = '=';
    }
    public string GetDefaultText() {
        return this.DefaultText;
    }
    public bool GetIsEnabled() {
        return this.isEnabled;
    }
    public void SetIsEnabled(bool value) {
        this.isEnabled = value;
    }
    public bool GetIsVisible() {
        return this.isVisible;
    }
    public void SetIsVisible(bool value) {
        this.isVisible = value;
    }
    public bool GetIsLocked() {
        return this.isLocked;
    }
    public void SetIsLocked(bool value) {
        this.isLocked = value;
    }
    public bool GetIsBusy() {
        return this.isBusy;
    }
    public void SetIsBusy(bool value) {
        this.isBusy = value;
    }
    public int GetCurrentIndex() {
        return this.currentIndex;
    }
    public void SetCurrentIndex(int value) {
        this.currentIndex = value;
    }
    /// <summary>
    /// When IsSheetContextEnabled is true, the table lives on the SheetContext that GetContext
    /// returns for this engine; otherwise it lives on this instance. The two stores are separate,
    /// so switching modes returns a different table. Either table is created empty on first
    /// request.
    /// </summary>
    public Hashtable GetContextTableA() {
        if (IsSheetContextEnabled()) {
            SheetContext context = GetContext(this.engine);
            if (context.columnIndexes == null) {
                context.columnIndexes = new Hashtable();
            }
            return context.columnIndexes;
        }
        if (columnIndexTable == null) {
            columnIndexTable = new Hashtable();
        }
        return columnIndexTable;
    }
    /// <summary>
    /// Follows the same rule as GetContextTableA but uses the row index table,
    /// SheetContext.rowIndexes or rowIndexTable.
    /// </summary>
    public Hashtable GetContextTableB() {
        if (IsSheetContextEnabled()) {
            SheetContext context = GetContext(this.engine);
            if (context.rowIndexes == null) {
                context.rowIndexes = new Hashtable();
            }
            return context.rowIndexes;
        }
        if (rowIndexTable == null) {
            rowIndexTable = new Hashtable();
        }
        return rowIndexTable;
    }
    /// <summary>
    /// On first call, or after SetNameList(null), builds a fresh list with seven default entries;
    /// later calls return that same list object, so caller edits persist.
    /// </summary>
    public ArrayList GetNameList() {
        if (nameList == null) {
            nameList = new ArrayList();
            nameList.AddRange(new string[] {
                RecordTableEnumerator.b(string.Empty, 4),
                RecordTableEnumerator.b(string.Empty, 4),
                RecordTableEnumerator.b(string.Empty, 4),
                RecordTableEnumerator.b(string.Empty, 4),
                RecordTableEnumerator.b(string.Empty, 4),
                RecordTableEnumerator.b(string.Empty, 4),
                RecordTableEnumerator.b(string.Empty, 4)
            });
        }
        return nameList;
    }
    /// <summary>
    /// Replaces the list as given, without copying; passing null makes the next GetNameList rebuild
    /// the seven defaults.
    /// </summary>
    public void SetNameList(ArrayList value) {
        nameList = value;
    }
    public bool GetIsCalculating() {
        return this.isCalculating;
    }
    public void SetIsCalculating(bool value) {
        isCalculating = value;
    }
    public bool GetIsRecalculating() {
        return this.isRecalculating;
    }
    public void SetIsRecalculating(bool value) {
        isRecalculating = value;
    }

    /// <summary>
    /// A thread that never ran the static constructor or never called SetCurrentChar reads '\0'
    /// here, so the value is reset to '=' before it is returned.
    /// </summary>
    public static char GetCurrentChar() {
        if (currentChar == '\0') {
            currentChar = '=';
        }
        return FormulaEvaluator4.currentChar;
    }

    /// <summary>
    /// Affects only the calling thread; storing '\0' makes the next GetCurrentChar return '='
    /// again.
    /// </summary>
    public static void SetCurrentChar(char value) {
        currentChar = value;
    }
}
