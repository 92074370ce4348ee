/*
 * Keeps a fixed catalogue of FunctionInfo entries. Each entry pairs a numeric code and a name with
 * a minimum and maximum argument count, an ArgTypes array of hr values and a ReturnType. The
 * static constructor first builds the shared hr arrays. Initialize then builds two lookups from
 * them: a byCode array kept in ascending code order for the binary search in FindByCode, and a
 * byName Hashtable that FindByName reads and Register extends with entries that have no code.
 * FindByCode, FindByName and Register each call Initialize when byCode is still null, so callers
 * need no separate setup step. Separate helpers test a string against name sets that are built on
 * first use and cached in fields of spr៝.
 */
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Each instance is a plain holder whose fields are set once by the constructor but stay internal
/// and writable. The lookups hand the same shared instance to every caller, apart from the two
/// entries FindByName creates anew on each call. A change made to the fields of a returned entry is
/// therefore seen by every later lookup of it.
/// </summary>
internal class FunctionInfo
{
    /// <summary>
    /// Every entry that can be reached only by name gets this code, both in Register and in the
    /// additions after the byCode loop. No entry in byCode has code 255, because the listed codes
    /// jump from 252 to 261. FindByCode(255) therefore returns null rather than one of these
    /// name-only entries.
    /// </summary>
    private const int NoCode = 255;
    /// <summary>
    /// FindByCode searches on this value. Within byCode it rises strictly from one entry to the
    /// next, and the binary search depends on that order.
    /// </summary>
    internal ushort Code;
    /// <summary>
    /// Initialize stores the entry in byName under this string exactly as given. Register instead
    /// uses an upper-cased copy as the key, while this field keeps the caller's original spelling.
    /// </summary>
    internal string Name;
    /// <summary>
    /// Fewest arguments the entry accepts. The constructor casts an int to byte to fill it, so only
    /// 0 through 255 are stored faithfully.
    /// </summary>
    internal byte MinArgs;
    /// <summary>
    /// Most arguments the entry accepts. Many entries use 255, the largest value a byte can hold.
    /// Entries whose MinArgs equals MaxArgs, such as 1, 1 or 3, 3, take a fixed count.
    /// </summary>
    internal byte MaxArgs;
    /// <summary>
    /// Holds one hr value per leading argument position. The array can be shorter than MaxArgs:
    /// code 56, for example, allows 3 to 5 arguments but carries the one-element TypesB, so
    /// anything reading it by argument position needs a length check first. The arrays are shared
    /// between entries, so writing to an element affects every entry that uses the same array.
    /// </summary>
    internal hr[] ArgTypes;
    /// <summary>
    /// Result value for the entry. Most entries use hr.ᜁ, a smaller group uses hr.ᜀ, and a few,
    /// such as codes 49 to 52, use hr.ᜂ.
    /// </summary>
    internal hr ReturnType;
    /// <summary>
    /// The shared argument arrays, all filled in the static constructor. The letters after "Types"
    /// give the elements in order, with A meaning hr.ᜀ, B meaning hr.ᜁ and C meaning hr.ᜂ.
    /// TypesBAB, for example, is { hr.ᜁ, hr.ᜀ, hr.ᜁ }. TypesDefault is the one exception and holds
    /// a single default hr value.
    /// </summary>
    internal static hr[] TypesB;
    internal static hr[] TypesDefault;
    internal static hr[] TypesC;
    internal static hr[] TypesCCB;
    internal static hr[] TypesAB;
    internal static hr[] TypesABA;
    internal static hr[] TypesBA;
    internal static hr[] TypesBBBA;
    internal static hr[] TypesBAB;
    internal static hr[] TypesBAAB;
    internal static hr[] TypesBC;
    internal static hr[] TypesAAB;
    internal static hr[] TypesAAAB;
    /// <summary>
    /// Catalogue in ascending Code order, created by Initialize. It also serves as the sign that
    /// setup has run, because each lookup entry point checks it for null and calls Initialize if it
    /// is missing.
    /// </summary>
    private static FunctionInfo[] byCode;
    /// <summary>
    /// Lookup by name. The static constructor gives it an empty Hashtable so that Initialize has a
    /// non-null object to lock on. Initialize then replaces it with a filled table.
    /// </summary>
    private static Hashtable byName;

    /// <summary>
    /// Copies the arguments into the fields without validating them. A_2 and A_3 are cast to byte,
    /// which in an unchecked context keeps only the low eight bits, so 256 would be stored as 0.
    /// A_4 is stored by reference, so the entry shares the caller's array.
    /// </summary>
    internal FunctionInfo(ushort A_0, string A_1, int A_2, int A_3, hr[] A_4, hr A_5)
    {
        Code = A_0;
        Name = A_1;
        MinArgs = (byte)A_2;
        MaxArgs = (byte)A_3;
        ArgTypes = A_4;
        ReturnType = A_5;
    }

    /// <summary>
    /// Has an empty body, so a call has no effect.
    /// </summary>
    internal static void NoOp()
    {
    }

    /// <summary>
    /// Has an empty body like NoOp, so a call has no effect.
    /// </summary>
    internal static void NoOpSecond()
    {
    }

    /// <summary>
    /// Returns true only when A_0 is one of the 14 names held in spr៝.ᣏ. The first call builds that
    /// dictionary and later calls reuse it. Lookup uses the default string comparer, so the match
    /// is ordinal and case-sensitive, and "abc" and "ABC" are different names.
    /// </summary>
    internal static bool IsFirstListName(string A_0)
    {
        // Passed as the second argument to every RecordTableEnumerator.b call in this method. The
        // other methods here pass 3, 4 or 13 instead.
        int key = 2;
        string text = A_0;
        // This guard is needed because Dictionary.TryGetValue throws ArgumentNullException for a
        // null key, so a null input returns false before the dictionary is touched.
        if (text == null)
        {
            return false;
        }
        // Lazy build: only a call that finds spr៝.ᣏ null fills it, and every later call goes
        // straight to the lookup below.
        if (spr៝.ᣏ == null)
        {
            // The capacity of 14 matches the number of pairs. The collection initializer calls Add
            // for each pair, so two equal names would throw ArgumentException here. In that case
            // spr៝.ᣏ would stay null, and the next call would try to build the dictionary again.
            Dictionary<string, int> dictionary = new Dictionary<string, int>(14)
            {
                { RecordTableEnumerator.b(string.Empty, key), 0 },
                { RecordTableEnumerator.b(string.Empty, key), 1 },
                { RecordTableEnumerator.b(string.Empty, key), 2 },
                { RecordTableEnumerator.b(string.Empty, key), 3 },
                { RecordTableEnumerator.b(string.Empty, key), 4 },
                { RecordTableEnumerator.b(string.Empty, key), 5 },
                { RecordTableEnumerator.b(string.Empty, key), 6 },
                { RecordTableEnumerator.b(string.Empty, key), 7 },
                { RecordTableEnumerator.b(string.Empty, key), 8 },
                { RecordTableEnumerator.b(string.Empty, key), 9 },
                { RecordTableEnumerator.b(string.Empty, key), 10 },
                { RecordTableEnumerator.b(string.Empty, key), 11 },
                { RecordTableEnumerator.b(string.Empty, key), 12 },
                { RecordTableEnumerator.b(string.Empty, key), 13 }
            };
            // The dictionary is assigned only after all 14 pairs have been added.
            spr៝.ᣏ = dictionary;
        }
        int index;
        // A name missing from the dictionary returns false.
        if (!spr៝.ᣏ.TryGetValue(text, out index))
        {
            return false;
        }
        // Every stored value lies between 0 and 13, so this range test holds for any name that was
        // found, and the result is true. For example, the pair stored with value 5 passes because
        // 0 ≤ 5 ≤ 13.
        return index >= 0 && index <= 13;
    }

    /// <summary>
    /// Returns true when the string obtained through A_0.ᜅ().ᜀ() equals one of five names. It
    /// returns false when ᜅ() yields null or when the string it leads to is null. The comparison
    /// uses string ==, which is ordinal and case-sensitive.
    /// </summary>
    internal static bool HasListedName(wn A_0)
    {
        // Passed as the second argument to each RecordTableEnumerator.b call below.
        int key = 3;
        // ᜅ() is called once for this test and again on the next step. The guard only protects the
        // second call if both calls return the same object.
        if (A_0.ᜅ() == null)
        {
            return false;
        }
        string text = A_0.ᜅ().ᜀ();
        if (text == null)
        {
            return false;
        }
        // Each operand builds its comparison string anew through RecordTableEnumerator.b, and ||
        // stops at the first match. A name equal to the first string therefore costs one call,
        // while a name that matches none costs all five.
        return text == RecordTableEnumerator.b(string.Empty, key)
            || text == RecordTableEnumerator.b(string.Empty, key)
            || text == RecordTableEnumerator.b(string.Empty, key)
            || text == RecordTableEnumerator.b(string.Empty, key)
            || text == RecordTableEnumerator.b(string.Empty, key);
    }

    /// <summary>
    /// Adds an entry with no code under A_0.ToUpper(), unless that key already exists. In that case
    /// the call does nothing and keeps the existing entry, including one placed there by
    /// Initialize. ToUpper follows the current culture, so for some letters the key can differ
    /// between cultures. FindByName does not upper-case its argument, so such an entry is found
    /// only when the caller passes the upper-cased spelling.
    /// </summary>
    internal static void Register(string A_0, int A_1, int A_2, hr[] A_3, hr A_4)
    {
        // Initialize must run first because it replaces byName with a new Hashtable. An entry
        // added before it ran would be thrown away.
        if (byCode == null)
        {
            Initialize();
        }
        // Hashtable's indexer returns null for a missing key instead of throwing, while Add throws
        // ArgumentException for a key that already exists. This test stops a repeated registration
        // of a name from throwing.
        if (byName[A_0.ToUpper()] != null)
        {
            return;
        }
        // ToUpper is computed a second time here and gives the same key as the test above for the
        // same input and culture. The stored Name keeps A_0's original case, with MinArgs from A_1
        // and MaxArgs from A_2.
        byName.Add(A_0.ToUpper(), new FunctionInfo(NoCode, A_0, A_1, A_2, A_3, A_4));
    }

    /// <summary>
    /// Rebuilds byCode and a fresh byName from scratch every time it runs, so a second call
    /// discards any entries Register has added since. The lookups call it automatically while
    /// byCode is null, and it can also be called directly.
    /// </summary>
    internal static void Initialize()
    {
        // Passed as the second argument to each RecordTableEnumerator.b call that supplies an
        // entry name below.
        int key = 3;
        // The lock is taken on the Hashtable that byName refers to on entry. The assignment inside
        // switches byName to a new object, so a later call to Initialize locks a different
        // instance.
        lock (byName)
        {
            // Entries must stay in strictly ascending Code order because FindByCode's binary
            // search relies on it, so a new entry has to go in its sorted place. The declared size
            // of 266 must match the number of initializers, or the code does not compile. Codes
            // are not contiguous: 53 to 55 are absent, for example, so FindByCode(53) returns
            // null.
            byCode = new FunctionInfo[266]
            {
                new FunctionInfo(0, RecordTableEnumerator.b(string.Empty, key), 0, 255, TypesDefault, hr.ᜁ),
                new FunctionInfo(1, RecordTableEnumerator.b(string.Empty, key), 2, 3, TypesBA, hr.ᜀ),
                new FunctionInfo(2, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(3, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(4, RecordTableEnumerator.b(string.Empty, key), 0, 255, TypesDefault, hr.ᜁ),
                new FunctionInfo(5, RecordTableEnumerator.b(string.Empty, key), 1, 255, TypesDefault, hr.ᜁ),
                new FunctionInfo(6, RecordTableEnumerator.b(string.Empty, key), 1, 255, TypesDefault, hr.ᜁ),
                new FunctionInfo(7, RecordTableEnumerator.b(string.Empty, key), 1, 255, TypesDefault, hr.ᜁ),
                new FunctionInfo(8, RecordTableEnumerator.b(string.Empty, key), 0, 1, TypesB, hr.ᜁ),
                new FunctionInfo(9, RecordTableEnumerator.b(string.Empty, key), 0, 1, TypesB, hr.ᜁ),
                new FunctionInfo(10, RecordTableEnumerator.b(string.Empty, key), 0, 0, TypesB, hr.ᜁ),
                new FunctionInfo(11, RecordTableEnumerator.b(string.Empty, key), 2, 255, TypesBA, hr.ᜁ),
                new FunctionInfo(12, RecordTableEnumerator.b(string.Empty, key), 1, 255, TypesDefault, hr.ᜁ),
                new FunctionInfo(13, RecordTableEnumerator.b(string.Empty, key), 1, 2, TypesB, hr.ᜁ),
                new FunctionInfo(14, RecordTableEnumerator.b(string.Empty, key), 2, 3, TypesB, hr.ᜁ),
                new FunctionInfo(15, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(16, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(17, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(18, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(19, RecordTableEnumerator.b(string.Empty, key), 0, 0, TypesB, hr.ᜁ),
                new FunctionInfo(20, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(21, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(22, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(23, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(24, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(25, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(26, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(27, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ),
                new FunctionInfo(28, RecordTableEnumerator.b(string.Empty, key), 2, 3, TypesBA, hr.ᜁ),
                new FunctionInfo(29, RecordTableEnumerator.b(string.Empty, key), 2, 4, TypesAB, hr.ᜀ),
                new FunctionInfo(30, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ),
                new FunctionInfo(31, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesB, hr.ᜁ),
                new FunctionInfo(32, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(33, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(34, RecordTableEnumerator.b(string.Empty, key), 0, 0, TypesB, hr.ᜁ),
                new FunctionInfo(35, RecordTableEnumerator.b(string.Empty, key), 0, 0, TypesB, hr.ᜁ),
                new FunctionInfo(36, RecordTableEnumerator.b(string.Empty, key), 1, 255, TypesDefault, hr.ᜁ),
                new FunctionInfo(37, RecordTableEnumerator.b(string.Empty, key), 1, 255, TypesDefault, hr.ᜁ),
                new FunctionInfo(38, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(39, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ),
                new FunctionInfo(40, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesDefault, hr.ᜁ),
                new FunctionInfo(41, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesDefault, hr.ᜁ),
                new FunctionInfo(42, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesDefault, hr.ᜁ),
                new FunctionInfo(43, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesDefault, hr.ᜁ),
                new FunctionInfo(44, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesDefault, hr.ᜁ),
                new FunctionInfo(45, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesDefault, hr.ᜁ),
                new FunctionInfo(46, RecordTableEnumerator.b(string.Empty, key), 1, 255, TypesDefault, hr.ᜁ),
                new FunctionInfo(47, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesDefault, hr.ᜁ),
                new FunctionInfo(48, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ),
                new FunctionInfo(49, RecordTableEnumerator.b(string.Empty, key), 1, 4, TypesAAB, hr.ᜂ),
                new FunctionInfo(50, RecordTableEnumerator.b(string.Empty, key), 1, 3, TypesAAAB, hr.ᜂ),
                new FunctionInfo(51, RecordTableEnumerator.b(string.Empty, key), 1, 4, TypesAAB, hr.ᜂ),
                new FunctionInfo(52, RecordTableEnumerator.b(string.Empty, key), 1, 4, TypesAAAB, hr.ᜂ),
                new FunctionInfo(56, RecordTableEnumerator.b(string.Empty, key), 3, 5, TypesB, hr.ᜁ),
                new FunctionInfo(57, RecordTableEnumerator.b(string.Empty, key), 3, 5, TypesB, hr.ᜁ),
                new FunctionInfo(58, RecordTableEnumerator.b(string.Empty, key), 3, 5, TypesB, hr.ᜁ),
                new FunctionInfo(59, RecordTableEnumerator.b(string.Empty, key), 3, 5, TypesB, hr.ᜁ),
                new FunctionInfo(60, RecordTableEnumerator.b(string.Empty, key), 3, 6, TypesB, hr.ᜁ),
                new FunctionInfo(61, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesAB, hr.ᜁ),
                new FunctionInfo(62, RecordTableEnumerator.b(string.Empty, key), 1, 2, TypesAB, hr.ᜁ),
                new FunctionInfo(63, RecordTableEnumerator.b(string.Empty, key), 0, 0, TypesB, hr.ᜁ),
                new FunctionInfo(64, RecordTableEnumerator.b(string.Empty, key), 2, 3, TypesBA, hr.ᜁ),
                new FunctionInfo(65, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesB, hr.ᜁ),
                new FunctionInfo(66, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesB, hr.ᜁ),
                new FunctionInfo(67, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(68, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(69, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(70, RecordTableEnumerator.b(string.Empty, key), 1, 2, TypesB, hr.ᜁ),
                new FunctionInfo(71, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(72, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(73, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(74, RecordTableEnumerator.b(string.Empty, key), 0, 0, TypesB, hr.ᜁ),
                new FunctionInfo(75, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesDefault, hr.ᜁ),
                new FunctionInfo(76, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesDefault, hr.ᜁ),
                new FunctionInfo(77, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesDefault, hr.ᜁ),
                new FunctionInfo(78, RecordTableEnumerator.b(string.Empty, key), 3, 5, TypesAB, hr.ᜀ),
                new FunctionInfo(82, RecordTableEnumerator.b(string.Empty, key), 2, 3, TypesB, hr.ᜀ),
                new FunctionInfo(83, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesC, hr.ᜂ),
                new FunctionInfo(86, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(97, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ),
                new FunctionInfo(98, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(99, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(100, RecordTableEnumerator.b(string.Empty, key), 2, 255, TypesBA, hr.ᜀ),
                new FunctionInfo(101, RecordTableEnumerator.b(string.Empty, key), 3, 4, TypesBAAB, hr.ᜁ),
                new FunctionInfo(102, RecordTableEnumerator.b(string.Empty, key), 3, 4, TypesBAAB, hr.ᜁ),
                new FunctionInfo(105, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesDefault, hr.ᜁ),
                new FunctionInfo(109, RecordTableEnumerator.b(string.Empty, key), 1, 2, TypesB, hr.ᜁ),
                new FunctionInfo(111, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(112, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(113, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(114, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(115, RecordTableEnumerator.b(string.Empty, key), 1, 2, TypesB, hr.ᜁ),
                new FunctionInfo(116, RecordTableEnumerator.b(string.Empty, key), 1, 2, TypesB, hr.ᜁ),
                new FunctionInfo(117, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ),
                new FunctionInfo(118, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(119, RecordTableEnumerator.b(string.Empty, key), 4, 4, TypesB, hr.ᜁ),
                new FunctionInfo(120, RecordTableEnumerator.b(string.Empty, key), 3, 4, TypesB, hr.ᜁ),
                new FunctionInfo(121, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(124, RecordTableEnumerator.b(string.Empty, key), 2, 3, TypesB, hr.ᜁ),
                new FunctionInfo(125, RecordTableEnumerator.b(string.Empty, key), 1, 2, TypesBA, hr.ᜁ),
                new FunctionInfo(126, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(127, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(128, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(129, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(130, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesDefault, hr.ᜁ),
                new FunctionInfo(131, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesDefault, hr.ᜁ),
                new FunctionInfo(140, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(141, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(142, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesB, hr.ᜁ),
                new FunctionInfo(143, RecordTableEnumerator.b(string.Empty, key), 4, 4, TypesB, hr.ᜁ),
                new FunctionInfo(144, RecordTableEnumerator.b(string.Empty, key), 4, 5, TypesB, hr.ᜁ),
                new FunctionInfo(148, RecordTableEnumerator.b(string.Empty, key), 1, 2, TypesB, hr.ᜀ),
                new FunctionInfo(162, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(163, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesC, hr.ᜁ),
                new FunctionInfo(164, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesC, hr.ᜂ),
                new FunctionInfo(165, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesC, hr.ᜂ),
                new FunctionInfo(167, RecordTableEnumerator.b(string.Empty, key), 4, 6, TypesB, hr.ᜁ),
                new FunctionInfo(168, RecordTableEnumerator.b(string.Empty, key), 4, 6, TypesB, hr.ᜁ),
                new FunctionInfo(169, RecordTableEnumerator.b(string.Empty, key), 0, 255, TypesDefault, hr.ᜁ),
                new FunctionInfo(170, RecordTableEnumerator.b(string.Empty, key), 1, 2, TypesBA, hr.ᜁ),
                new FunctionInfo(171, RecordTableEnumerator.b(string.Empty, key), 3, 4, TypesB, hr.ᜁ),
                new FunctionInfo(172, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(173, RecordTableEnumerator.b(string.Empty, key), 0, 0, TypesB, hr.ᜁ),
                new FunctionInfo(174, RecordTableEnumerator.b(string.Empty, key), 0, 0, TypesB, hr.ᜁ),
                new FunctionInfo(175, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ),
                new FunctionInfo(176, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ),
                new FunctionInfo(177, RecordTableEnumerator.b(string.Empty, key), 1, 2, TypesB, hr.ᜁ),
                new FunctionInfo(178, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ),
                new FunctionInfo(179, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(180, RecordTableEnumerator.b(string.Empty, key), 0, 1, TypesB, hr.ᜁ),
                new FunctionInfo(181, RecordTableEnumerator.b(string.Empty, key), 0, 1, TypesB, hr.ᜁ),
                new FunctionInfo(182, RecordTableEnumerator.b(string.Empty, key), 4, 4, TypesB, hr.ᜁ),
                new FunctionInfo(183, RecordTableEnumerator.b(string.Empty, key), 0, 255, TypesDefault, hr.ᜁ),
                new FunctionInfo(184, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(185, RecordTableEnumerator.b(string.Empty, key), 1, 2, TypesBA, hr.ᜁ),
                new FunctionInfo(186, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(187, RecordTableEnumerator.b(string.Empty, key), 1, 2, TypesB, hr.ᜁ),
                new FunctionInfo(188, RecordTableEnumerator.b(string.Empty, key), 1, 2, TypesB, hr.ᜁ),
                new FunctionInfo(189, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesDefault, hr.ᜁ),
                new FunctionInfo(190, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(193, RecordTableEnumerator.b(string.Empty, key), 1, 255, TypesDefault, hr.ᜁ),
                new FunctionInfo(194, RecordTableEnumerator.b(string.Empty, key), 1, 255, TypesDefault, hr.ᜁ),
                new FunctionInfo(195, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesDefault, hr.ᜁ),
                new FunctionInfo(196, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesDefault, hr.ᜁ),
                new FunctionInfo(197, RecordTableEnumerator.b(string.Empty, key), 1, 2, TypesB, hr.ᜁ),
                new FunctionInfo(198, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(199, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesDefault, hr.ᜁ),
                new FunctionInfo(204, RecordTableEnumerator.b(string.Empty, key), 1, 2, TypesB, hr.ᜁ),
                new FunctionInfo(205, RecordTableEnumerator.b(string.Empty, key), 2, 3, TypesB, hr.ᜁ),
                new FunctionInfo(206, RecordTableEnumerator.b(string.Empty, key), 2, 3, TypesB, hr.ᜁ),
                new FunctionInfo(207, RecordTableEnumerator.b(string.Empty, key), 4, 4, TypesB, hr.ᜁ),
                new FunctionInfo(208, RecordTableEnumerator.b(string.Empty, key), 1, 2, TypesB, hr.ᜁ),
                new FunctionInfo(209, RecordTableEnumerator.b(string.Empty, key), 1, 2, TypesB, hr.ᜁ),
                new FunctionInfo(210, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesB, hr.ᜁ),
                new FunctionInfo(211, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(212, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ),
                new FunctionInfo(213, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ),
                new FunctionInfo(214, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(215, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(216, RecordTableEnumerator.b(string.Empty, key), 2, 3, TypesBAB, hr.ᜁ),
                new FunctionInfo(219, RecordTableEnumerator.b(string.Empty, key), 2, 5, TypesB, hr.ᜁ),
                new FunctionInfo(220, RecordTableEnumerator.b(string.Empty, key), 2, 3, TypesB, hr.ᜁ),
                new FunctionInfo(221, RecordTableEnumerator.b(string.Empty, key), 0, 0, TypesB, hr.ᜁ),
                new FunctionInfo(222, RecordTableEnumerator.b(string.Empty, key), 5, 7, TypesB, hr.ᜁ),
                new FunctionInfo(227, RecordTableEnumerator.b(string.Empty, key), 1, 255, TypesDefault, hr.ᜁ),
                new FunctionInfo(228, RecordTableEnumerator.b(string.Empty, key), 1, 255, TypesC, hr.ᜁ),
                new FunctionInfo(229, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(230, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(231, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(232, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(233, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(234, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(235, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesDefault, hr.ᜁ),
                new FunctionInfo(244, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(247, RecordTableEnumerator.b(string.Empty, key), 4, 5, TypesB, hr.ᜁ),
                new FunctionInfo(252, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesDefault, hr.ᜂ),
                new FunctionInfo(261, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(268, RecordTableEnumerator.b(string.Empty, key), 1, 2, TypesB, hr.ᜁ),
                new FunctionInfo(269, RecordTableEnumerator.b(string.Empty, key), 1, 255, TypesDefault, hr.ᜁ),
                new FunctionInfo(270, RecordTableEnumerator.b(string.Empty, key), 3, 5, TypesB, hr.ᜁ),
                new FunctionInfo(271, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(272, RecordTableEnumerator.b(string.Empty, key), 3, 5, TypesB, hr.ᜁ),
                new FunctionInfo(273, RecordTableEnumerator.b(string.Empty, key), 4, 4, TypesB, hr.ᜁ),
                new FunctionInfo(274, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ),
                new FunctionInfo(275, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ),
                new FunctionInfo(276, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ),
                new FunctionInfo(277, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesB, hr.ᜁ),
                new FunctionInfo(278, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesB, hr.ᜁ),
                new FunctionInfo(279, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(280, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesB, hr.ᜁ),
                new FunctionInfo(281, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesB, hr.ᜁ),
                new FunctionInfo(282, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesB, hr.ᜁ),
                new FunctionInfo(283, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(284, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(285, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ),
                new FunctionInfo(286, RecordTableEnumerator.b(string.Empty, key), 4, 4, TypesB, hr.ᜁ),
                new FunctionInfo(287, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesB, hr.ᜁ),
                new FunctionInfo(288, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ),
                new FunctionInfo(289, RecordTableEnumerator.b(string.Empty, key), 4, 4, TypesB, hr.ᜁ),
                new FunctionInfo(290, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesB, hr.ᜁ),
                new FunctionInfo(291, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesB, hr.ᜁ),
                new FunctionInfo(292, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesB, hr.ᜁ),
                new FunctionInfo(293, RecordTableEnumerator.b(string.Empty, key), 4, 4, TypesB, hr.ᜁ),
                new FunctionInfo(294, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(295, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesB, hr.ᜁ),
                new FunctionInfo(296, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(297, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesB, hr.ᜁ),
                new FunctionInfo(298, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(299, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ),
                new FunctionInfo(300, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesB, hr.ᜁ),
                new FunctionInfo(301, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesB, hr.ᜁ),
                new FunctionInfo(302, RecordTableEnumerator.b(string.Empty, key), 4, 4, TypesB, hr.ᜁ),
                new FunctionInfo(303, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesC, hr.ᜁ),
                new FunctionInfo(304, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesC, hr.ᜁ),
                new FunctionInfo(305, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesC, hr.ᜁ),
                new FunctionInfo(306, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesC, hr.ᜁ),
                new FunctionInfo(307, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesC, hr.ᜁ),
                new FunctionInfo(308, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesC, hr.ᜁ),
                new FunctionInfo(309, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesBC, hr.ᜁ),
                new FunctionInfo(310, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesC, hr.ᜁ),
                new FunctionInfo(311, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesC, hr.ᜁ),
                new FunctionInfo(312, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesC, hr.ᜁ),
                new FunctionInfo(313, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesC, hr.ᜁ),
                new FunctionInfo(314, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesC, hr.ᜁ),
                new FunctionInfo(315, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesC, hr.ᜁ),
                new FunctionInfo(316, RecordTableEnumerator.b(string.Empty, key), 4, 4, TypesCCB, hr.ᜁ),
                new FunctionInfo(317, RecordTableEnumerator.b(string.Empty, key), 3, 4, TypesCCB, hr.ᜁ),
                new FunctionInfo(318, RecordTableEnumerator.b(string.Empty, key), 1, 255, TypesDefault, hr.ᜁ),
                new FunctionInfo(319, RecordTableEnumerator.b(string.Empty, key), 1, 255, TypesDefault, hr.ᜁ),
                new FunctionInfo(320, RecordTableEnumerator.b(string.Empty, key), 1, 255, TypesDefault, hr.ᜁ),
                new FunctionInfo(321, RecordTableEnumerator.b(string.Empty, key), 0, 255, TypesDefault, hr.ᜁ),
                new FunctionInfo(322, RecordTableEnumerator.b(string.Empty, key), 1, 255, TypesDefault, hr.ᜁ),
                new FunctionInfo(323, RecordTableEnumerator.b(string.Empty, key), 1, 255, TypesDefault, hr.ᜁ),
                new FunctionInfo(324, RecordTableEnumerator.b(string.Empty, key), 2, 3, TypesAB, hr.ᜁ),
                new FunctionInfo(325, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesAB, hr.ᜁ),
                new FunctionInfo(326, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesAB, hr.ᜁ),
                new FunctionInfo(327, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesAB, hr.ᜁ),
                new FunctionInfo(328, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesAB, hr.ᜁ),
                new FunctionInfo(329, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesAB, hr.ᜁ),
                new FunctionInfo(330, RecordTableEnumerator.b(string.Empty, key), 1, 255, TypesC, hr.ᜁ),
                new FunctionInfo(331, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesAB, hr.ᜁ),
                new FunctionInfo(332, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ),
                new FunctionInfo(336, RecordTableEnumerator.b(string.Empty, key), 0, 255, TypesB, hr.ᜁ),
                new FunctionInfo(337, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ),
                new FunctionInfo(342, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(343, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(344, RecordTableEnumerator.b(string.Empty, key), 2, 255, TypesBA, hr.ᜁ),
                new FunctionInfo(345, RecordTableEnumerator.b(string.Empty, key), 2, 3, TypesABA, hr.ᜁ),
                new FunctionInfo(346, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesABA, hr.ᜁ),
                new FunctionInfo(347, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesDefault, hr.ᜁ),
                new FunctionInfo(350, RecordTableEnumerator.b(string.Empty, key), 4, 4, TypesB, hr.ᜁ),
                new FunctionInfo(351, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesB, hr.ᜁ),
                new FunctionInfo(352, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ),
                new FunctionInfo(353, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ),
                new FunctionInfo(354, RecordTableEnumerator.b(string.Empty, key), 1, 2, TypesB, hr.ᜁ),
                new FunctionInfo(358, RecordTableEnumerator.b(string.Empty, key), 2, 255, TypesB, hr.ᜁ),
                new FunctionInfo(359, RecordTableEnumerator.b(string.Empty, key), 1, 2, TypesB, hr.ᜁ),
                new FunctionInfo(360, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesDefault, hr.ᜁ),
                new FunctionInfo(361, RecordTableEnumerator.b(string.Empty, key), 1, 255, TypesDefault, hr.ᜁ),
                new FunctionInfo(362, RecordTableEnumerator.b(string.Empty, key), 1, 255, TypesDefault, hr.ᜁ),
                new FunctionInfo(363, RecordTableEnumerator.b(string.Empty, key), 1, 255, TypesDefault, hr.ᜁ),
                new FunctionInfo(364, RecordTableEnumerator.b(string.Empty, key), 1, 255, TypesDefault, hr.ᜁ),
                new FunctionInfo(365, RecordTableEnumerator.b(string.Empty, key), 1, 255, TypesDefault, hr.ᜁ),
                new FunctionInfo(366, RecordTableEnumerator.b(string.Empty, key), 1, 255, TypesDefault, hr.ᜁ),
                new FunctionInfo(367, RecordTableEnumerator.b(string.Empty, key), 1, 255, TypesDefault, hr.ᜁ),
                new FunctionInfo(480, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ)
            };
            // A new Hashtable collects the names and replaces the one used as the lock. Hashtable
            // compares keys with their own Equals and hash code, so string lookups here are
            // ordinal and case-sensitive.
            byName = new Hashtable();
            // Adds every byCode entry under its Name, so names must be distinct. Hashtable.Add
            // throws ArgumentException on a duplicate, which would stop Initialize with byName
            // only partly filled. Because byCode is already assigned by then, later lookups would
            // not call Initialize again.
            for (int i = 0; i < byCode.Length; i++)
            {
                if (byCode[i] != null)
                {
                    byName.Add(byCode[i].Name, byCode[i]);
                }
            }
            // Every entry from here on exists only in byName with NoCode, so FindByName finds it
            // but FindByCode never does. Each line calls RecordTableEnumerator.b twice, once for
            // the key and once for the Name field, and the same distinct-key rule applies to these
            // names.
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 2, 3, TypesDefault, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 2, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 2, 3, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 2, 3, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 3, 5, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 255, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 255, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 255, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ));
            // This is the only entry that uses TypesBBBA, and it takes exactly four arguments.
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 4, 4, TypesBBBA, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 5, 7, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 5, 7, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 6, 7, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 6, 7, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 3, 4, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 3, 4, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 3, 4, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 3, 4, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 3, 4, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 6, 6, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 6, 6, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 4, 5, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 4, 5, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 4, 5, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 5, 6, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ));
            // This entry and the next take 8 to 9 arguments, the highest bounds below 255 anywhere
            // in the catalogue.
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 8, 9, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 8, 9, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 7, 8, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 7, 8, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 6, 7, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 4, 5, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 5, 6, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 4, 5, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesB, hr.ᜁ));
            // Among the name-only entries, this is the only one using TypesAAB, which codes 49 and
            // 51 also use in byCode.
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 2, 3, TypesAAB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesBA, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 6, 7, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 4, 5, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 5, 6, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 2, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 2, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 2, 3, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 3, 3, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 2, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 2, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 2, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 2, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 2, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 2, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 2, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ));
            // One of three name-only entries that take 1 to 255 arguments, so they can take as
            // many arguments as the byte MaxArgs can record.
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 255, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 2, 2, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 255, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 2, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 1, TypesB, hr.ᜁ));
            byName.Add(RecordTableEnumerator.b(string.Empty, key), new FunctionInfo(NoCode, RecordTableEnumerator.b(string.Empty, key), 1, 2, TypesB, hr.ᜁ));
        }
    }

    /// <summary>
    /// Returns false only when A_0 is one of the 94 names held in spr៝.ᣐ, so it is the negation of
    /// a membership test. A null input and an unknown name both give true. Like IsFirstListName, it
    /// builds its dictionary on the first call and caches it, here in spr៝.ᣐ, using its own key of
    /// 4.
    /// </summary>
    internal static bool IsOutsideSecondList(string A_0)
    {
        // Passed as the second argument to each RecordTableEnumerator.b call in this method.
        int key = 4;
        string text = A_0;
        // Null returns true before TryGetValue is reached, since that method throws
        // ArgumentNullException for a null key.
        if (text == null)
        {
            return true;
        }
        // Lazy build: only a call that finds spr៝.ᣐ null fills it, and every later call reuses the
        // cached dictionary.
        if (spr៝.ᣐ == null)
        {
            // The capacity of 94 matches the pairs, whose values run from 0 to 93. A repeated name
            // would make the initializer's Add throw ArgumentException and leave spr៝.ᣐ null.
            Dictionary<string, int> dictionary = new Dictionary<string, int>(94)
            {
                { RecordTableEnumerator.b(string.Empty, key), 0 },
                { RecordTableEnumerator.b(string.Empty, key), 1 },
                { RecordTableEnumerator.b(string.Empty, key), 2 },
                { RecordTableEnumerator.b(string.Empty, key), 3 },
                { RecordTableEnumerator.b(string.Empty, key), 4 },
                { RecordTableEnumerator.b(string.Empty, key), 5 },
                { RecordTableEnumerator.b(string.Empty, key), 6 },
                { RecordTableEnumerator.b(string.Empty, key), 7 },
                { RecordTableEnumerator.b(string.Empty, key), 8 },
                { RecordTableEnumerator.b(string.Empty, key), 9 },
                { RecordTableEnumerator.b(string.Empty, key), 10 },
                { RecordTableEnumerator.b(string.Empty, key), 11 },
                { RecordTableEnumerator.b(string.Empty, key), 12 },
                { RecordTableEnumerator.b(string.Empty, key), 13 },
                { RecordTableEnumerator.b(string.Empty, key), 14 },
                { RecordTableEnumerator.b(string.Empty, key), 15 },
                { RecordTableEnumerator.b(string.Empty, key), 16 },
                { RecordTableEnumerator.b(string.Empty, key), 17 },
                { RecordTableEnumerator.b(string.Empty, key), 18 },
                { RecordTableEnumerator.b(string.Empty, key), 19 },
                { RecordTableEnumerator.b(string.Empty, key), 20 },
                { RecordTableEnumerator.b(string.Empty, key), 21 },
                { RecordTableEnumerator.b(string.Empty, key), 22 },
                { RecordTableEnumerator.b(string.Empty, key), 23 },
                { RecordTableEnumerator.b(string.Empty, key), 24 },
                { RecordTableEnumerator.b(string.Empty, key), 25 },
                { RecordTableEnumerator.b(string.Empty, key), 26 },
                { RecordTableEnumerator.b(string.Empty, key), 27 },
                { RecordTableEnumerator.b(string.Empty, key), 28 },
                { RecordTableEnumerator.b(string.Empty, key), 29 },
                { RecordTableEnumerator.b(string.Empty, key), 30 },
                { RecordTableEnumerator.b(string.Empty, key), 31 },
                { RecordTableEnumerator.b(string.Empty, key), 32 },
                { RecordTableEnumerator.b(string.Empty, key), 33 },
                { RecordTableEnumerator.b(string.Empty, key), 34 },
                { RecordTableEnumerator.b(string.Empty, key), 35 },
                { RecordTableEnumerator.b(string.Empty, key), 36 },
                { RecordTableEnumerator.b(string.Empty, key), 37 },
                { RecordTableEnumerator.b(string.Empty, key), 38 },
                { RecordTableEnumerator.b(string.Empty, key), 39 },
                { RecordTableEnumerator.b(string.Empty, key), 40 },
                { RecordTableEnumerator.b(string.Empty, key), 41 },
                { RecordTableEnumerator.b(string.Empty, key), 42 },
                { RecordTableEnumerator.b(string.Empty, key), 43 },
                { RecordTableEnumerator.b(string.Empty, key), 44 },
                { RecordTableEnumerator.b(string.Empty, key), 45 },
                { RecordTableEnumerator.b(string.Empty, key), 46 },
                { RecordTableEnumerator.b(string.Empty, key), 47 },
                { RecordTableEnumerator.b(string.Empty, key), 48 },
                { RecordTableEnumerator.b(string.Empty, key), 49 },
                { RecordTableEnumerator.b(string.Empty, key), 50 },
                { RecordTableEnumerator.b(string.Empty, key), 51 },
                { RecordTableEnumerator.b(string.Empty, key), 52 },
                { RecordTableEnumerator.b(string.Empty, key), 53 },
                { RecordTableEnumerator.b(string.Empty, key), 54 },
                { RecordTableEnumerator.b(string.Empty, key), 55 },
                { RecordTableEnumerator.b(string.Empty, key), 56 },
                { RecordTableEnumerator.b(string.Empty, key), 57 },
                { RecordTableEnumerator.b(string.Empty, key), 58 },
                { RecordTableEnumerator.b(string.Empty, key), 59 },
                { RecordTableEnumerator.b(string.Empty, key), 60 },
                { RecordTableEnumerator.b(string.Empty, key), 61 },
                { RecordTableEnumerator.b(string.Empty, key), 62 },
                { RecordTableEnumerator.b(string.Empty, key), 63 },
                { RecordTableEnumerator.b(string.Empty, key), 64 },
                { RecordTableEnumerator.b(string.Empty, key), 65 },
                { RecordTableEnumerator.b(string.Empty, key), 66 },
                { RecordTableEnumerator.b(string.Empty, key), 67 },
                { RecordTableEnumerator.b(string.Empty, key), 68 },
                { RecordTableEnumerator.b(string.Empty, key), 69 },
                { RecordTableEnumerator.b(string.Empty, key), 70 },
                { RecordTableEnumerator.b(string.Empty, key), 71 },
                { RecordTableEnumerator.b(string.Empty, key), 72 },
                { RecordTableEnumerator.b(string.Empty, key), 73 },
                { RecordTableEnumerator.b(string.Empty, key), 74 },
                { RecordTableEnumerator.b(string.Empty, key), 75 },
                { RecordTableEnumerator.b(string.Empty, key), 76 },
                { RecordTableEnumerator.b(string.Empty, key), 77 },
                { RecordTableEnumerator.b(string.Empty, key), 78 },
                { RecordTableEnumerator.b(string.Empty, key), 79 },
                { RecordTableEnumerator.b(string.Empty, key), 80 },
                { RecordTableEnumerator.b(string.Empty, key), 81 },
                { RecordTableEnumerator.b(string.Empty, key), 82 },
                { RecordTableEnumerator.b(string.Empty, key), 83 },
                { RecordTableEnumerator.b(string.Empty, key), 84 },
                { RecordTableEnumerator.b(string.Empty, key), 85 },
                { RecordTableEnumerator.b(string.Empty, key), 86 },
                { RecordTableEnumerator.b(string.Empty, key), 87 },
                { RecordTableEnumerator.b(string.Empty, key), 88 },
                { RecordTableEnumerator.b(string.Empty, key), 89 },
                { RecordTableEnumerator.b(string.Empty, key), 90 },
                { RecordTableEnumerator.b(string.Empty, key), 91 },
                { RecordTableEnumerator.b(string.Empty, key), 92 },
                { RecordTableEnumerator.b(string.Empty, key), 93 }
            };
            // The dictionary is assigned only after all 94 pairs have been added.
            spr៝.ᣐ = dictionary;
        }
        int index;
        // A name that is not in the set counts as outside it and returns true.
        if (!spr៝.ᣐ.TryGetValue(text, out index))
        {
            return true;
        }
        // Every stored value lies between 0 and 93, so a name that was found always gives false.
        // For example, value 40 makes the inner range test true and its negation false.
        return !(index >= 0 && index <= 93);
    }

    /// <summary>
    /// Binary search of byCode by Code. It returns the shared entry, or null when no entry has that
    /// code. Because every code lies between 0 and 480, a negative value or one above 480 also ends
    /// with null.
    /// </summary>
    internal static FunctionInfo FindByCode(int A_0)
    {
        // Builds the catalogue on first use, since the search below reads byCode.Length.
        if (byCode == null)
        {
            Initialize();
        }
        // The bounds are inclusive, and with 266 entries high starts at 265.
        int low = 0;
        int high = byCode.Length - 1;
        while (low <= high)
        {
            // `+` binds tighter than `>>`, so this is (low + high) >> 1. Starting from low 0 and
            // high 265, the first probe is index 132. The sum cannot overflow an int because high
            // is at most 265.
            int middle = low + high >> 1;
            // Every slot of byCode is set by a non-null initializer, so this read never meets a
            // null element.
            int code = byCode[middle].Code;
            // The target is smaller than the probed code, so only the lower part can still hold
            // it.
            if (code > A_0)
            {
                high = middle - 1;
            }
            else if (code < A_0)
            {
                // The target is larger than the probed code, so the search continues in the upper
                // part.
                low = middle + 1;
            }
            else
            {
                // Returns the shared catalogue instance itself, not a copy.
                return byCode[middle];
            }
        }
        // Reached once low passes high. For 53 the range narrows to the gap between codes 52 and
        // 56 and then becomes empty.
        return null;
    }

    /// <summary>
    /// Looks up an entry by exact name in byName. When A_1 equals apl.ᜁ, two names are checked
    /// first and answered with a new FunctionInfo on each call. These use codes 1 and 28 but carry
    /// TypesBC instead of the TypesBA those codes have in byCode, and the catalogue is left
    /// unchanged. A_0 must not be null: the null check below only skips the overrides, and
    /// Hashtable's indexer throws ArgumentNullException for a null key.
    /// </summary>
    internal static FunctionInfo FindByName(string A_0, apl A_1)
    {
        // Passed as the second argument to each RecordTableEnumerator.b call in this method.
        int key = 13;
        // Builds the catalogue on first use, so byName is filled before the lookup below.
        if (byCode == null)
        {
            Initialize();
        }
        // The overrides apply only for this single apl value. For any other value the name goes
        // straight to byName.
        if (A_1 == apl.ᜁ)
        {
            string text = A_0;
            if (text != null)
            {
                // The test uses string ==, so only an exact, case-sensitive match picks the
                // override.
                if (text == RecordTableEnumerator.b(string.Empty, key))
                {
                    // Same code 1, argument range 2 to 3 and result hr.ᜀ as the byCode entry for
                    // 1, but the arguments follow TypesBC, { hr.ᜁ, hr.ᜂ }.
                    return new FunctionInfo(1, RecordTableEnumerator.b(string.Empty, key), 2, 3, TypesBC, hr.ᜀ);
                }
                if (text == RecordTableEnumerator.b(string.Empty, key))
                {
                    // Matches byCode's entry 28 in code, in its 2 to 3 argument range and in its
                    // hr.ᜁ result, differing only in using TypesBC.
                    return new FunctionInfo(28, RecordTableEnumerator.b(string.Empty, key), 2, 3, TypesBC, hr.ᜁ);
                }
            }
        }
        // Hashtable returns null for an unknown name, and casting null to FunctionInfo gives null.
        // No case folding happens here, so names stored by Register are found only in upper case.
        return (FunctionInfo)byName[A_0];
    }

    /// <summary>
    /// True only for 480, which is also the largest code in byCode.
    /// </summary>
    internal static bool IsSpecialCode(int A_0)
    {
        return A_0 == 480;
    }

    /// <summary>
    /// Runs once, before any static member of FunctionInfo is used, so the Types arrays exist
    /// before Initialize builds entries that reference them. Each entry stores a reference to one
    /// of these arrays, not a copy. Changing an element here would change ArgTypes for every entry
    /// sharing that array.
    /// </summary>
    static FunctionInfo()
    {
        TypesB = new hr[1] { hr.ᜁ };
        // Unlike the others, this one-element array has no initializer list, so its only element
        // is default(hr).
        TypesDefault = new hr[1];
        TypesC = new hr[1] { hr.ᜂ };
        // Used by codes 316 and 317.
        TypesCCB = new hr[3] { hr.ᜂ, hr.ᜂ, hr.ᜁ };
        TypesAB = new hr[2] { hr.ᜀ, hr.ᜁ };
        TypesABA = new hr[3] { hr.ᜀ, hr.ᜁ, hr.ᜀ };
        TypesBA = new hr[2] { hr.ᜁ, hr.ᜀ };
        TypesBBBA = new hr[4] { hr.ᜁ, hr.ᜁ, hr.ᜁ, hr.ᜀ };
        TypesBAB = new hr[3] { hr.ᜁ, hr.ᜀ, hr.ᜁ };
        TypesBAAB = new hr[4] { hr.ᜁ, hr.ᜀ, hr.ᜀ, hr.ᜁ };
        // Used by code 309 and by both entries that FindByName creates for apl.ᜁ.
        TypesBC = new hr[2] { hr.ᜁ, hr.ᜂ };
        TypesAAB = new hr[3] { hr.ᜀ, hr.ᜀ, hr.ᜁ };
        TypesAAAB = new hr[4] { hr.ᜀ, hr.ᜀ, hr.ᜀ, hr.ᜁ };
        // Starts empty and gives Initialize a non-null object to lock on, since locking on null
        // throws ArgumentNullException. Register stores only upper-cased keys, while Initialize
        // stores names as given.
        byName = new Hashtable();
    }
}
