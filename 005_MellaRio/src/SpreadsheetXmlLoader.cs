/*
 * Reads an XML document and lays its attribute and text values out as columns of worksheet cells.
 * LoadSheetDocument loads the document and passes the root element to ParseElementTree. That
 * method walks the tree recursively, groups values into NodeEntry lists keyed by element path in
 * the static NodeEntriesByPath table, and records the order in which each path was first
 * registered in KeyOrderByPath. CountEntries then derives a default row count and AdjustEntrySpans
 * stretches single values to match repeated siblings. After that, each entry becomes one column
 * with its own blob source. No code here clears the static tables and counters, so their contents
 * carry over from one load to the next.
 */
using System;
using System.Collections;

using System.Xml;

internal partial class SpreadsheetXmlLoader
{
 /// <summary>
 /// Deepest element level seen so far; FillNodeEntry and both Add methods only ever raise it, and
 /// CountEntries branches on it.
 /// </summary>
 internal static int MaxNodeLevel = 0;
 internal static int PendingCount = 0;
 /// <summary>
 /// Source of the values stored in KeyOrderByPath; it is increased once per path registration, so
 /// each registered path gets a distinct order.
 /// </summary>
 internal static int NextKeyOrder = 0;
 /// <summary>
 /// Read and updated only by CountEntries, and kept between its calls.
 /// </summary>
 internal static string LastParentPath = "";
 /// <summary>
 /// Maps an element path to an ArrayList of NodeEntry objects, one per distinct attribute or text
 /// name found at that path.
 /// </summary>
 internal static Hashtable NodeEntriesByPath = new Hashtable();
 internal static Hashtable KeyOrderByPath = new Hashtable();
 internal static ArrayList RootNodeList = new ArrayList();
 internal static ArrayList ChildNodeList = new ArrayList();
 /// <summary>
 /// Builds a BlobSource for a path and passes it to the iterator's BlobSources().Entry. With an
 /// empty name, the file name is the text after the last backslash of the path and the target is
 /// the path itself. Otherwise the target is the path, a "G" separator and the name, and no file
 /// name is set.
 /// </summary>
 internal static void AddSheetPartEntry(XmlPartBinding A_0, CellIterator A_1, string A_2, int A_3, string A_4)
 {
  BlobSource _loc1_;
  if(A_4.Length<=0)
  {
   _loc1_ = new BlobSource(A_1.BlobSources(), A_4, A_3);
   _loc1_.SetName(A_4);
   _loc1_.Relation = new PartRelation();
   _loc1_.Relation.PartId = A_0.PartId;
   _loc1_.Relation.Kind = "G";
   _loc1_.FileName(A_2.Substring(A_2.LastIndexOf("\\")+1));
   _loc1_.Relation.Target = A_2;
  }
  else
  {
   _loc1_ = new BlobSource(A_1.BlobSources(), A_4, A_3);
   _loc1_.SetName(A_4);
   _loc1_.Relation = new PartRelation();
   _loc1_.Relation.PartId = A_0.PartId;
   _loc1_.Relation.Kind = "G";
   _loc1_.Relation.Target = A_2 + "G" + A_4;
  } 
  A_1.BlobSources().Entry(_loc1_);
 }
 /// <summary>
 /// Appends the value to Values instead of replacing it, so calling this twice on one entry keeps
 /// both values. The path must contain a '/', because LastIndexOf returns -1 otherwise and
 /// Substring then throws.
 /// </summary>
 internal static void FillNodeEntry(string A_0, object A_1, int A_2, string A_3, NodeEntry A_4)
 {
  A_4.Name = A_0;
  A_4.Values.Add(A_1);
  A_4.Level = A_2;
  A_4.Path = A_3;
  int _loc1_ = A_3.LastIndexOf('/');
  A_4.ParentPath = A_3.Substring(0,_loc1_);
  if(A_2>MaxNodeLevel)
  {
   MaxNodeLevel = A_2;
  } 
 }
 /// <summary>
 /// Registers a blob source for the path and then appends a fresh entry to RootNodeList; unlike
 /// FillNodeEntry it leaves ParentPath unset.
 /// </summary>
 internal static void AddRootNodeEntry(XmlPartBinding A_0, CellIterator A_1, int A_2, string A_3, int A_4, string A_5, object A_6)
 {
  AddSheetPartEntry(A_0, A_1, A_3, A_2, A_5);
  NodeEntry _loc1_ = new NodeEntry();
  _loc1_.Name = A_5;
  _loc1_.Values.Add(A_6);
  _loc1_.Level = A_4;
  _loc1_.Path = A_3;
  if(A_4>MaxNodeLevel)
  {
   MaxNodeLevel = A_4;
  } 
  RootNodeList.Add(_loc1_);
 }
 /// <summary>
 /// Same steps as AddRootNodeEntry, but the entry goes to ChildNodeList.
 /// </summary>
 internal static void AddChildNodeEntry(XmlPartBinding A_0, CellIterator A_1, int A_2, string A_3, int A_4, string A_5, object A_6)
 {
  AddSheetPartEntry(A_0, A_1, A_3, A_2, A_5);
  NodeEntry _loc1_ = new NodeEntry();
  _loc1_.Name = A_5;
  _loc1_.Values.Add(A_6);
  _loc1_.Level = A_4;
  _loc1_.Path = A_3;
  if(A_4>MaxNodeLevel)
  {
   MaxNodeLevel = A_4;
  } 
  ChildNodeList.Add(_loc1_);
 }
 /// <summary>
 /// Linear scan that returns the first index whose entry matches both name and level, or -1 when
 /// none does, including on an empty list.
 /// </summary>
 internal static int FindNodeEntryIndex(ArrayList A_0, string A_1, int A_2)
 {
  int _loc1_;
  for(_loc1_ = 0;_loc1_<A_0.Count;_loc1_++)
  {
   NodeEntry _loc2_ = (NodeEntry) A_0[_loc1_];
   if(_loc2_.Name == A_1 && _loc2_.Level == A_2)
   {
    return _loc1_;
   }
  }
  return -1;
 }
 /// <summary>
 /// True only for exactly one attribute that is a prefixed "xmlns:" declaration; a plain "xmlns"
 /// attribute or any second attribute makes it false.
 /// </summary>
 internal static bool HasSingleNamespaceAttribute(XmlAttributeCollection A_0)
 {
  if(A_0.Count == 1)
  {
   XmlAttribute _loc1_ = A_0[0];
   if(_loc1_.Name.StartsWith("xmlns:"))
   {
    return true;
   }
  }
  return false;
 }
 /// <summary>
 /// Recursive walk that extends the path with "G" plus the local name and passes the longer path
 /// and level + 1 to each child element. Repeated elements at one path share one entry list, so a
 /// second sibling with the same name appends its value to the existing entry's Values instead of
 /// creating a new entry.
 /// </summary>
 internal static void ParseElementTree(XmlPartBinding A_0, CellIterator A_1, XmlElement A_2, int A_3, string A_4, WorkbookContext A_5, int A_6, int A_7, int A_8)
 {
  object _loc4_;
  int _loc5_;
  int _loc17_;
  ArrayList _loc21_ = new ArrayList();
  bool _loc22_ = false;
  A_4 = A_4 + "G" + A_2.LocalName;
  XmlAttributeCollection _loc23_ = A_2.Attributes;
  XmlNodeList _loc24_ = A_2.ChildNodes;
  // An element whose only attribute is a prefixed namespace declaration is treated as having no
  // attributes and falls through to the text-only check.
  if(_loc23_.Count>0&&!HasSingleNamespaceAttribute(_loc23_))
  {
   // Resets the value handed to child elements whenever real attributes are present.
   A_6 = 0;
   for(_loc17_ = 0;_loc17_<_loc23_.Count;_loc17_++)
   {
    XmlAttribute _loc29_ = _loc23_[_loc17_];
    if(NodeEntriesByPath.Contains(A_4))
    {
     ArrayList _loc32_ = (ArrayList) NodeEntriesByPath[A_4];
     int _loc33_ = 0;
     for(_loc33_ = 0;_loc33_<_loc32_.Count;_loc33_++)
     {
      NodeEntry _loc31_ = (NodeEntry) _loc32_[_loc33_];
      if(_loc31_.Name == _loc29_.Name)
      {
       _loc31_.Values.Add(_loc29_.Value);
       _loc22_ = true;
       break;
      } 
     } 
     if(!_loc22_)
     {
      string _loc11_ = _loc29_.Value;
      // A new entry is only created for a non-empty value with no double quote in it; other values
      // for unknown names are dropped.
      if(_loc11_.Length > 0 && _loc11_.IndexOf("\"")==-1)
      {
       NodeEntry _loc14_ = new NodeEntry();
       FillNodeEntry(_loc29_.Name, _loc11_, A_8, A_4, _loc14_);
       _loc32_.Add(_loc14_);
      }
     }
    }
    else
    { 
     NodeEntry _loc34_ = new NodeEntry();
     FillNodeEntry(_loc29_.Name, _loc29_.Value, A_8, A_4, _loc34_);
     _loc21_.Add(_loc34_);
    }
   } 
   // New attribute entries are registered only when the path was not yet known, and each such
   // registration takes the next order number.
   if(_loc21_.Count>0)
   {
    NodeEntriesByPath.Add(A_4, _loc21_);
    KeyOrderByPath.Add(A_4, NextKeyOrder);
    NextKeyOrder++;
   }
  }
  else if(_loc24_!=null && _loc24_.Count == 1 && _loc24_[0] is XmlText)
  {
   NodeEntry _loc28_ = new NodeEntry();
   FillNodeEntry(A_2.Name, A_2.InnerText, A_8, A_4, _loc28_);
   _loc21_.Add(_loc28_);
  }
  if(_loc24_.Count>0)
  {
   for(_loc5_ = 0;_loc5_<_loc24_.Count;_loc5_++)
   {
    _loc4_ = _loc24_[_loc5_];
    if(_loc4_ is XmlElement)
    {
     XmlElement _loc16_ = (XmlElement) _loc4_;
     ParseElementTree(A_0, A_1, _loc16_, A_3, A_4, A_5, A_6, A_7, A_8 + 1);
    } 
    else if(!(_loc4_ is XmlComment))
    {
     // Non-element, non-comment children such as text either add to an already registered path or
     // trigger registration of the entry prepared above.
     if(NodeEntriesByPath.Contains(A_4))
     {
      if(_loc4_ is XmlText)
      {
       // The match uses the text's parent element name, which is the name the text-only entry was
       // given.
       string _loc7_ = ((XmlText) _loc4_).ParentNode.Name;
       ArrayList _loc8_ = (ArrayList) NodeEntriesByPath[A_4];
       for(int _loc9_ = 0;_loc9_<_loc8_.Count;_loc9_++)
       {
        NodeEntry _loc10_ = (NodeEntry) _loc8_[_loc9_];
        if(_loc10_.Name == _loc7_)
        {
         _loc10_.Values.Add(((XmlText) _loc4_).Value);
         _loc22_ = true;
         break;
        } 
       } 
       if(!_loc22_)
       {
        string _loc11_ = ((XmlText) _loc4_).Value;
        if(_loc11_.Length > 0 && _loc11_.IndexOf("\"")==-1)
        {
         NodeEntry _loc14_ = new NodeEntry();
         FillNodeEntry(_loc7_, _loc11_, A_8, A_4, _loc14_);
         _loc8_.Add(_loc14_);
        }
       }
      }
     }
     else if(_loc21_.Count>0)
     {
      NodeEntriesByPath.Add(A_4, _loc21_);
      KeyOrderByPath.Add(A_4, NextKeyOrder);
      NextKeyOrder++;
     }
    }
   } 
  }
 }
 /// <summary>
 /// For each path whose first entry holds more than one value n, adds n to the Span of every
 /// single-valued entry under a related path. A path is related when its key appears inside that
 /// entry's ParentPath or when it has the same parent. For example, two repeated siblings with 2
 /// and 3 values give a related single value a Span of 5.
 /// </summary>
 private static void AdjustEntrySpans(Hashtable A_0)
 {
  ArrayList _loc1_ = new ArrayList(NodeEntriesByPath.Keys);
  _loc1_.Sort();
  int _loc2_;
  NodeEntry _loc3_;
  string _loc4_;
  int _loc5_;
  string _loc6_;
  string _loc7_;
  ArrayList _loc8_;
  int _loc9_;
  NodeEntry _loc10_;
  int _loc11_;
  for(_loc2_ = 0;_loc2_ < _loc1_.Count;_loc2_++ )
  { 
   _loc8_ = (ArrayList) NodeEntriesByPath[(string) _loc1_[_loc2_]];
   _loc3_ = (NodeEntry) _loc8_[0];
   _loc9_ = _loc3_.Values.Count;
   if(_loc9_>1)
   {
    _loc4_ = _loc3_.ParentPath;
    for(_loc5_ = 0;_loc5_<_loc1_.Count;_loc5_++ )
    {
     _loc6_ =(string) _loc1_[_loc5_];
     _loc7_ = _loc6_.Substring(0,_loc6_.LastIndexOf('/'));
     if(_loc4_.IndexOf(_loc6_)!=-1 || _loc7_ == _loc4_)
     { 
      ArrayList _loc12_ = (ArrayList) NodeEntriesByPath[_loc6_];
      for(_loc11_ = 0;_loc11_<_loc12_.Count;_loc11_++ )
      { 
       _loc10_ = (NodeEntry) _loc12_[_loc11_];
       if(_loc10_.Values.Count == 1)
       {
        _loc10_.Span = _loc10_.Span + _loc9_;
       }
      } 
     } 
    } 
   }
  } 
 }
 /// <summary>
 /// Returns the default number of rows for single values that have no Span.
 /// </summary>
 private static int CountEntries(Hashtable A_0)
 {
  int _loc1_ = 0;
  int _loc2_ = 0;
  int _loc4_;
  NodeEntry _loc6_;
  int _loc7_;
  int _loc8_;
  string _loc9_;
  ArrayList _loc10_;
  ArrayList _loc11_ = new ArrayList(NodeEntriesByPath.Keys);
  _loc11_.Sort();
  for(_loc7_ = 0;_loc7_ < _loc11_.Count;_loc7_++ )
  { 
   _loc9_ =(string) _loc11_[_loc7_];
   _loc10_ = (ArrayList) NodeEntriesByPath[_loc9_];
   for(_loc8_ = 0;_loc8_ < _loc10_.Count;_loc8_++ )
   {
    _loc6_ = (NodeEntry) _loc10_[_loc8_];
    _loc4_ = _loc6_.Values.Count;
    // When MaxNodeLevel is 2, the result is simply the sum of value counts at level 2; for
    // example, entries with 3 and 2 values give 5.
    if(MaxNodeLevel!=2)
    { 
     // Deepest-level entries add only their largest value count, taken across all of them.
     if(_loc6_.Level>=MaxNodeLevel)
     {
      if(_loc2_<_loc4_)
      {
       _loc2_=_loc4_;
      }
     } 
     else if(_loc6_.ParentPath == LastParentPath || _loc6_.ParentPath.IndexOf(LastParentPath)!=-1)
     {
      if(_loc1_<_loc4_ && _loc4_>1)
      {
       _loc1_=_loc4_;
       LastParentPath = _loc6_.ParentPath;
      }
     }
     else
     {
      _loc1_+=_loc4_;
      LastParentPath = _loc6_.ParentPath;
     }
    } 
    else
    {
     if(_loc6_.Level == MaxNodeLevel)
     {
      _loc2_+=_loc4_;
     } 
    }
   } 
  } 
  return _loc2_+_loc1_;
 }
 /// <summary>
 /// Describes the iterator's range, and a one-row range is widened by one row; for example, rows 4
 /// to 4 become 4 to 5.
 /// </summary>
 private static string GetRangeAddress(CellIterator A_0)
 {
  CellRange4 _loc1_ = default(CellRange4);
  _loc1_.FirstRow = A_0.RowStart();
  _loc1_.FirstColumn = A_0.ColumnStart();
  _loc1_.LastRow = A_0.RowEnd();
  if((A_0.RowEnd()-A_0.RowStart())==0)
  { 
   _loc1_.LastRow=_loc1_.LastRow+1;
  } 
  _loc1_.LastColumn = A_0.ColumnEnd();
  return ValueFormatter.ToAddress(_loc1_);
 }
 internal static void LoadSheetDocument(XmlPartBinding A_0, string A_1, WorkbookContext A_2, CellIterator A_3, int A_4, int A_5)
 {
  // Any exception is caught and discarded, so the method returns without reporting failure and the
  // steps after the failing one do not run.
  try
  {
    int _loc1_ = 0;
    int _loc2_ = 0;
    int _loc3_ = 0;
    string _loc4_ = "";
    string _loc5_ = "";
    int _loc6_ = 0;
    int _loc8_ = 0;
    int _loc9_ = A_4+1;
    XmlDocument _loc10_ = XmlNodeHelper.LoadDocument(A_1);
    XmlElement _loc11_ = _loc10_.DocumentElement;
    if(_loc11_!=null)
    {
    A_0.RootName = _loc11_.LocalName;
    A_0.RootPrefix = _loc11_.LocalName+"G";
    _loc1_ = 0;
    // Data rows start one row below the given row, leaving the row above for the header names
    // written at the end.
    _loc2_ = A_4+1;
    _loc3_ = A_5;
    ParseElementTree(A_0, A_3, _loc11_, _loc1_, "", A_2, _loc2_, _loc3_, _loc8_);
    // The row count is taken from the value counts, which AdjustEntrySpans does not change.
    int _loc7_ = CountEntries(NodeEntriesByPath);
    AdjustEntrySpans(NodeEntriesByPath);
    ArrayList _loc14_ = new ArrayList(KeyOrderByPath.Values);
     ArrayList _loc17_ = new ArrayList();
    _loc14_.Sort();
    // Rebuilds the paths in registration order by matching each sorted order number back to its
    // key, so columns follow document order.
    foreach(int _loc15_ in _loc14_)
    { 
     foreach(DictionaryEntry _loc16_ in KeyOrderByPath)
     {
      int _loc13_ = (int) _loc16_.Value;
      if(_loc13_ == _loc15_)
      {
       _loc17_.Add(_loc16_.Key);
      } 
     }
    }
     int _loc19_;
     int _loc28_;
    for(_loc19_ = 0;_loc19_<_loc17_.Count;_loc19_++)
    { 
     string _loc12_ = (string) _loc17_[_loc19_];
     if(_loc19_>0)
     {
      _loc4_ = (string) _loc17_[_loc19_-1];
      _loc5_ = _loc4_.Substring(0,_loc4_.LastIndexOf('/'));
     }
     ArrayList _loc20_ = (ArrayList) NodeEntriesByPath[_loc12_];
     NodeEntry _loc21_ = (NodeEntry) _loc20_[0];
     // A path under the previous path's parent, or one with at most one value, starts again at the
     // first data row. Otherwise its block begins below the previous block, moved down by the last
     // remembered span or value count.
     if(_loc5_ == _loc21_.ParentPath || _loc21_.ParentPath.IndexOf(_loc5_)!=-1 || _loc21_.Values.Count<=1)
     {
      _loc9_ = A_4+1;
     }
     else
     {
      _loc9_ += _loc6_;
     }
     _loc2_ = _loc9_;
     for(_loc28_ = 0;_loc28_<_loc20_.Count;_loc28_++ )
     {
      NodeEntry _loc18_ = (NodeEntry) _loc20_[_loc28_];
      BlobSource _loc23_ = A_3.BlobSources().Find(_loc18_.Name);
      if(_loc23_!=null)
      {
       _loc23_.Occurrence++;
       // A repeated name gets a numbered blob source; for example, if Occurrence was 1 it becomes
       // 2 and the name receives the suffix 3.
       AddSheetPartEntry(A_0, A_3, _loc12_, _loc1_, string.Concat(_loc18_.Name, _loc23_.Occurrence + 1));
      }
      else
      {
       AddSheetPartEntry(A_0, A_3, _loc12_, _loc1_, _loc18_.Name);
      }
      ArrayList _loc24_ = _loc18_.Values;
      int _loc25_;
      // Multiple values fill one row each, while a single value is repeated Span times, or the
      // default row count when Span is 0.
      if(_loc24_.Count>1)
      {
       for(_loc25_ = 0;_loc25_<_loc24_.Count;_loc25_++ )
       {
        A_2.Cells().CellAt(_loc2_,_loc3_).SetValue(_loc24_[_loc25_]);
        _loc2_++;
       }
      }
      else if(_loc18_.Span>0)
      {
       for(_loc25_ = 0;_loc25_<_loc18_.Span;_loc25_++ )
       {
        A_2.Cells().CellAt(_loc2_,_loc3_).SetValue(_loc24_[0]);
        _loc2_++;
       }
      }
      else
      {
       for(_loc25_ = 0;_loc25_<_loc7_;_loc25_++ )
       {
        A_2.Cells().CellAt(_loc2_,_loc3_).SetValue(_loc24_[0]);
        _loc2_++;
       }
      }
      // Each entry takes the next column, and its Span, or failing that its value count, becomes
      // the offset for a following block.
      _loc1_++;
      _loc3_++;
      _loc2_ = _loc9_;
      if(_loc18_.Span!=0)
      {
       _loc6_ = _loc18_.Span;
      }
      else if(_loc18_.Values.Count>0)
      {
       _loc6_ = _loc18_.Values.Count;
      }
     } 
    }
    // Writes each registered blob source's file name into row 0, one column per source index.
    for(_loc28_ = 0;_loc28_<A_3.BlobSources().Count;_loc28_++ )
    {
     A_2.Cells().CellAt(0,_loc28_).SetText(A_3.BlobSources().Entry(_loc28_).FileName());
    }
    A_2.Commit();
    // After committing the cells, the iterator is given the start row, start column, row count,
    // last blob index and the computed range address.
    A_3.RowEnd(A_4);
    A_3.StartColumn(A_5);
    A_3.Apply(_loc7_);
    A_3.LastBlobIndex(A_3.BlobSources().Count-1);
    A_2.Statistics().SheetCount++;
    A_3.State(1);
    A_3.Range().SetAddress(GetRangeAddress(A_3));
    A_3.Apply(RecordTypeCode.XmlMap);
    A_3.SheetIndex(A_2.Sheets().Count);
    A_3.Apply(StreamPartType.Xml);
    }
  }
   catch(Exception)
   {
   }
 }
}
