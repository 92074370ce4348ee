using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FunctionCache
{
  /// <summary>
  /// Sentinel that Kind returns when the name has no entry in kindsByName; IsBuiltIn checks for it.
  /// </summary>
  private const ElementKind2 NoKind = (ElementKind2) byte.MaxValue;
  private const int BuiltInKindLimit = 380;
  /// <summary>
  /// Maps a function name to its kind, and the kind's integer value doubles as the slot in
  /// instances that GetByIndex fills.
  /// </summary>
  private static Hashtable kindsByName;
  /// <summary>
  /// Holds the functions added through Register, keyed by upper-cased name, with the FunctionCache
  /// objects themselves as values.
  /// </summary>
  private static Hashtable customByName;
  private static FunctionCache[] instances;
  private string name;
  private BaseConverter data;

  public string Name => this.name;

  public ElementKind2 Kind
  {
    get
    {
      // Kind is looked up by name on every call, so entries made by Create(string) or Register
      // report NoKind unless their name is also in kindsByName.
      object obj = FunctionCache.kindsByName[(object) this.name];
      return obj == null ? NoKind : (ElementKind2) obj;
    }
  }

  public BaseConverter Data => this.data;

  public bool IsBuiltIn
  {
    get
    {
      ElementKind2 kind = this.Kind;
      // A kind counts as built-in only if it is known and its value is below 380.
      return kind != NoKind && (int) kind < BuiltInKindLimit;
    }
  }

  public bool IsFunctionKind
  {
    get
    {
      switch (this.Kind)
      {
        case (ElementKind2) 221:
        case (ElementKind2) 148:
        case (ElementKind2) 125:
        case (ElementKind2) 78:
        case (ElementKind2) 74:
        case (ElementKind2) 63:
          return true;
        default:
          return false;
      }
    }
  }

  public string Resolve(CellContext2 context)
  {
    // Only this one kind gets a name that depends on the context's version; for any other kind or
    // version the stored name is returned.
    if (this.Kind == (ElementKind2) 215)
    {
      switch (context.GetVersion())
      {
        case (ConnectionMode) 6:
        case (ConnectionMode) 7:
        case (ConnectionMode) 8:
        case (ConnectionMode) 9:
        case (ConnectionMode) 16:
          return RecordTableEnumerator.b("", 13);
        case (ConnectionMode) 14:
          return RecordTableEnumerator.b("", 13);
      }
    }
    return this.name;
  }

  public static FunctionCache GetByIndex(int index)
  {
    // An index past the end of the array yields null instead of an entry.
    if (index < FunctionCache.instances.Length)
    {
      if (FunctionCache.instances[index] == null)
      {
        lock (FunctionCache.instances)
        {
          // The second check under the lock keeps two threads that both saw null from each
          // creating and storing a separate instance.
          if (FunctionCache.instances[index] == null)
            FunctionCache.instances[index] = FunctionCache.Create((ElementKind2) index);
        }
      }
      return FunctionCache.instances[index];
    }
    return (FunctionCache) null;
  }

  public static FunctionCache FindByName(string functionName)
  {
    // The exact name is tried first in the built-in table and then in the custom one, before any
    // retry with a normalized form.
    object obj = FunctionCache.kindsByName[(object) functionName];
    if (obj != null)
      return FunctionCache.GetByIndex((int) obj);
    obj = FunctionCache.customByName[(object) functionName];
    if (obj != null)
      return (FunctionCache) obj;
    string upper = functionName.ToUpper();
    if (upper.StartsWith(RecordTableEnumerator.b("", 8)))
      upper = upper.Substring(6);
    // If upper-casing and prefix removal changed nothing, both tables were already searched with
    // this exact key, so the retry is skipped.
    if (upper == functionName)
      return (FunctionCache) null;
    functionName = upper;
    obj = FunctionCache.kindsByName[(object) functionName];
    if (obj != null)
      return FunctionCache.GetByIndex((int) obj);
    obj = FunctionCache.customByName[(object) functionName];
    if (obj != null)
      return (FunctionCache) obj;
    return (FunctionCache) null;
  }

  public static FunctionCache Create(string functionName) => new FunctionCache(functionName, spr447.wmu(RecordTableEnumerator.b("", 11)));

  public static FunctionCache CreateWithSignature(
    string functionName,
    int minArguments,
    int maxArguments,
    ElementDescriptor returnType,
    ElementDescriptor[] argumentTypes)
  {
    // When both argument bounds are zero, a LevelConverter built from the return type alone
    // replaces the signature-based converter.
    return minArguments != 0 || maxArguments != 0 ? new FunctionCache(functionName, spr447.wmv(minArguments, maxArguments, returnType, argumentTypes, argumentTypes)) : new FunctionCache(functionName, (BaseConverter) new LevelConverter(returnType));
  }

  public static void Register(
    string functionName,
    int minArguments,
    int maxArguments,
    ElementDescriptor returnType,
    ElementDescriptor[] argumentTypes)
  {
    string upper = functionName.ToUpper();
    // The first registration of a name wins and later ones are ignored; names differing only in
    // case count as duplicates, while Name keeps the original casing.
    if (FunctionCache.customByName[(object) upper] != null)
      return;
    FunctionCache.customByName.Add((object) upper, (object) FunctionCache.CreateWithSignature(functionName, minArguments, maxArguments, returnType, argumentTypes));
  }

  private FunctionCache(string functionName, BaseConverter converter)
  {
    this.name = functionName;
    this.data = converter;
  }

  private FunctionCache(string functionName, string converterName)
  {
    this.name = functionName;
    this.data = spr447.wmu(converterName);
  }
}
