using System.Collections.Generic;

/// <summary>
/// The string-to-number tables that their users read from LookupTables2. Each is a static field
/// with no initializer: the code that uses it fills it on first use.
/// </summary>
internal partial class LookupTables2
{
	internal static Dictionary<string, int> AggregateFunctions;
	internal static Dictionary<string, int> ArrayFunctionIndex;
	internal static Dictionary<string, int> AttributeIndexMap;
	internal static Dictionary<string, int> BuiltInStyleIndexes;
	internal static Dictionary<string, int> CellInfoTypes;
	internal static Dictionary<string, int> CellInfoValueTypes;
	internal static Dictionary<string, int> CellTypeIndices;
	internal static Dictionary<string, int> ChartSheetElements;
	internal static Dictionary<string, int> ClientDataKeys;
	internal static Dictionary<string, int> CountFunctions;
	internal static Dictionary<string, int> DatePrefixes;
	internal static Dictionary<string, int> EmbeddingExtensions;
	internal static Dictionary<string, int> ErrorKindNames;
	internal static Dictionary<string, int> FontTagIndexes;
	internal static Dictionary<string, int> FormatAliases;
	internal static Dictionary<string, int> FunctionIds;
	internal static Dictionary<string, int> FunctionIndexes;
	internal static Dictionary<string, int> KnownNames;
	internal static Dictionary<string, int> KnownRecordNames;
	internal static Dictionary<string, int> MissingFieldFunctions;
	internal static Dictionary<string, int> RecordFlagNames;
	internal static Dictionary<string, int> RecordIdNames;
	internal static Dictionary<string, int> RecordKindNames;
	internal static Dictionary<string, int> SheetElementKinds;
	internal static Dictionary<string, int> StyleAttributeKinds;
	internal static Dictionary<string, int> StylesElementMap;
	internal static Dictionary<string, int> SupportedExtensions;
	internal static Dictionary<string, int> TableAttributeIndices;
	internal static Dictionary<string, int> TokenIndex;
	internal static Dictionary<string, int> WorkbookElementIndexes;
	internal static Dictionary<string, int> bbxc;
	internal static Dictionary<string, int> bcbp;
	internal static Dictionary<string, int> bcbq;
	internal static Dictionary<string, int> bcbr;
	internal static Dictionary<string, int> bcbs;
	internal static Dictionary<string, int> bcbt;
	internal static Dictionary<string, int> bcbu;
	internal static Dictionary<string, int> bcbv;
	internal static Dictionary<string, int> bccd;
	internal static Dictionary<string, int> bcfa;
	internal static Dictionary<string, int> bcfp;
	internal static Dictionary<string, int> bcfy;
	internal static Dictionary<string, int> bcho;
	internal static Dictionary<string, int> bchp;
	internal static Dictionary<string, int> bchv;
	internal static Dictionary<string, int> bcie;
	internal static Dictionary<string, int> bcif;
	internal static Dictionary<string, int> bciq;
	internal static Dictionary<string, int> bciu;
	internal static Dictionary<string, int> bciv;
	internal static Dictionary<string, int> bcma;
	internal static Dictionary<string, int> bcme;
	internal static Dictionary<string, int> bcmg;
	internal static Dictionary<string, int> bcpo;
	internal static Dictionary<string, int> bcpp;
	internal static Dictionary<string, int> bcpq;
	internal static Dictionary<string, int> bcpr;
	internal static Dictionary<string, int> bcpy;
	internal static Dictionary<string, int> bcxg;
	internal static Dictionary<string, int> bcxh;
	internal static Dictionary<string, int> bcxi;
	internal static Dictionary<string, int> bcxj;
	internal static Dictionary<string, int> bcxk;
	internal static Dictionary<string, int> bcxo;
	internal static Dictionary<string, int> bcxq;
	internal static Dictionary<string, int> bcxr;
	internal static Dictionary<string, int> bcxs;
	internal static Dictionary<string, int> bcxx;
	internal static Dictionary<string, int> bcxy;
	internal static Dictionary<string, int> bcxz;
	internal static Dictionary<string, int> bcya;
	internal static Dictionary<string, int> bcyb;
	internal static Dictionary<string, int> bcyc;
	internal static Dictionary<string, int> bcyd;
	internal static Dictionary<string, int> bcye;
	internal static Dictionary<string, int> bcyf;
	internal static Dictionary<string, int> bcyg;
	internal static Dictionary<string, int> bdbg;
	internal static Dictionary<string, int> bdbh;
}
