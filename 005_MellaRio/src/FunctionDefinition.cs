/*
 * Describes named functions and resolves names to their definitions. Built-in names map through
 * functionIds to a FunctionId, and GetById builds the matching definition lazily into the shared
 * definitions array under a lock. Names added by Register live in customFunctions, keyed by their
 * upper-case form. FindByName first tries the name exactly as given, then an upper-cased and
 * possibly prefix-stripped form. The two tables and the array are static, so every caller shares
 * them.
 */
using System;
using System.Collections;
using System.Text;

internal partial class FunctionDefinition
{
 private static Hashtable functionIds;         
 private static Hashtable customFunctions;        
 private static FunctionDefinition[] definitions;            

 private string name;                
 private EncoderBase body;    

 [System.Runtime.CompilerServices.SpecialName]
 public string GetName() { return name; } 

 [System.Runtime.CompilerServices.SpecialName]
 public FunctionId GetId() {
  // A name missing from functionIds is reported as UserDefined, so registered custom names and
  // unknown names get the same id.
  object b = functionIds[name];
  if (b == null) {
   return FunctionId.UserDefined;
  }
  return (FunctionId)b;
 } 

 [System.Runtime.CompilerServices.SpecialName]
 public EncoderBase GetBody() { return body; } 

 [System.Runtime.CompilerServices.SpecialName]
 public bool IsKnown() {
  FunctionId id = GetId();
  if (id == FunctionId.UserDefined) {
   return false;
  }
  // UserDefined is ruled out before the numeric test, and only ids below 380 count as known.
  return (int)id < 380;
 } 
  [System.Runtime.CompilerServices.SpecialName]
 public bool IsValueFunction() 	{
  // Returns true for the six ids listed here, and false for any other id, including UserDefined.
  switch (GetId()) {
  case FunctionId.Rand: 
  case FunctionId.Now: 
  case FunctionId.Offset: 
  case FunctionId.Cell: 
  case FunctionId.Indirect: 
  case FunctionId.Today: 
   return true;
  default: 
   return false;
  }
 } 
 public string GetLocalName(ParseContext2 context) {
  switch (GetId()) {
  case FunctionId.Dbcs: 
   // The other name is returned only for these six context kinds; every other kind keeps the
   // stored name.
   switch (context.gzc()) {
   case ArgumentKind2.Japanese: 
   case ArgumentKind2.SimplifiedChinese: 
   case ArgumentKind2.TraditionalChinese: 
   case ArgumentKind2.Korean: 
   case ArgumentKind2.HongKongChinese: 
   case ArgumentKind2.SingaporeChinese: 
    break;
   default: 
    return name;
   }
   return (new StringBuilder()).Append("").Append(10).ToString();
  default: 
   return name;
  }
 } 

 public static FunctionDefinition GetById(int id) {
  if (id >= definitions.Length) {
   return null;
  }
  if (definitions[id] == null) {
   // The second null test inside the lock stops two threads from both creating the same entry, so
   // each slot is filled at most once.
   lock (definitions) {
    if (definitions[id] == null) {
     definitions[id] = CreateById((FunctionId)id);
    }
   }
  }
  return definitions[id];
 } 

 public static FunctionDefinition FindByName(string A_0) {
  string a;
  object b;
  // These first lookups use the name as given, so the keys must match its case exactly.
  if ((b = functionIds[A_0]) != null) {
   return GetById((int)b);
  }
  if ((b = customFunctions[A_0]) != null) {
   return (FunctionDefinition)b;
  }
  // If the name starts with the built prefix, it is upper-cased and its first six characters are
  // dropped. If that leaves the name unchanged, the second round of lookups would only repeat the
  // first, so null is returned.
  a = A_0.ToUpper();
  if (a.StartsWith((new StringBuilder()).Append("").Append(11).ToString())) {
   a = a.Substring(6);
  }
  if (a == A_0) {
   return null;
  }
  A_0 = a;
  if ((b = functionIds[A_0]) != null) {
   return GetById((int)b);
  }
  if ((b = customFunctions[A_0]) != null) {
   return (FunctionDefinition)b;
  }
  return null;
 } 

 public static FunctionDefinition FromName(string functionName) {
  return (new FunctionDefinition(functionName, FunctionFactory.wnp((new StringBuilder()).Append("").Append(9).ToString())));
 } 

 public static FunctionDefinition Create(string functionName, int minArgs, int maxArgs, TextAlignment2 returnKind, TextAlignment2[] argumentKinds) {
  // Only when both minArgs and maxArgs are zero is the body an ArgumentFunctionBody for the return
  // kind. Every other range goes through FunctionFactory.wnq, which receives argumentKinds twice.
  if (minArgs == 0) {
   if (maxArgs == 0) {
    return (new FunctionDefinition(functionName, new ArgumentFunctionBody(returnKind)));
   }
   return (new FunctionDefinition(functionName, FunctionFactory.wnq(minArgs, maxArgs, returnKind, argumentKinds, argumentKinds)));
  }
  return (new FunctionDefinition(functionName, FunctionFactory.wnq(minArgs, maxArgs, returnKind, argumentKinds, argumentKinds)));
 } 

 public static void Register(string functionName, int minArgs, int maxArgs, TextAlignment2 returnKind, TextAlignment2[] argumentKinds) {
  // The upper-cased key means the first registration of a name wins and later ones with any casing
  // are ignored, while the stored definition keeps the original spelling.
  string key = functionName.ToUpper();
  if (customFunctions[key] == null) {
   customFunctions.Add(key, Create(functionName, minArgs, maxArgs, returnKind, argumentKinds));
  }
 } 
 private FunctionDefinition(string functionName, EncoderBase functionBody) {
  name = functionName;
  body = functionBody;
 } 
 private FunctionDefinition(string functionName, string bodyKey) {
  name = functionName;
  body = FunctionFactory.wnp(bodyKey);
 } 
}
