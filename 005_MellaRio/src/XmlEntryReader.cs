/*
 * Reads an XML part whose root element has to match a fixed name and namespace, and returns its
 * entry child elements as PartInfo records, either in an ArrayList in document order or in a
 * Hashtable keyed by Id. ReadRootElement must run first in both readers: it adds the namespace
 * string to the reader's NameTable and stores the returned instance in the static namespaceUri
 * field. Namespace tests can then use ReferenceEquals. That field is shared by every caller, and
 * each read overwrites it. An empty root element makes either reader return null instead of an
 * empty collection. The lookup helpers scan the collection values one by one, and
 * CollectSortedEntries orders its matches with the static EntryKeyComparer, which sorts by the
 * number at the end of each Id.
 */
using System;
using System.Xml;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// 读取并查找XML中的关系条目记录。
/// </summary>
internal class XmlEntryReader
{

  
    /// <summary>
    /// 根元素所在的命名空间
    /// </summary>
    static private string  namespaceUri;
    /// <summary>
    /// 按编号排序条目所用的比较器
    /// </summary>
    static private System.Collections.IComparer  entryComparer;
   
    /// <summary>
    /// 从给定内容中读取所有的条目记录
    /// </summary>
    /// <param name="reader">XML的文件内容读取器</param>
    /// <returns>返回一个装有数据的数组，根元素为空时返回NULL</returns>
    static internal  System.Collections.ArrayList ReadEntryList(System.Xml.XmlTextReader reader) {
          //条目列表
          System.Collections.ArrayList list = null;
          //读取并校验根元素
          ReadRootElement(reader);
          //如果当前元素为空
          if (reader.IsEmptyElement)
          {
            //返回NULL
            return null;
          }
          //重新创建一个新的数组
          list = new System.Collections.ArrayList();
          //读取
          reader.Read();
          //直到遇到结束元素
          while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
          {
            //设置指针指向当前元素
            reader.MoveToContent();
            //当节点类型不是元素
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
              //跳过该节点
              reader.Skip();
            }
            //如果当前节点为条目元素且命名空间相同
            else if (reader.LocalName == RecordTableEnumerator.b("拃䡀ᱳ", 1)
                && object.ReferenceEquals(reader.NamespaceURI, XmlEntryReader.namespaceUri))
            {
              //读取条目记录
              PartInfo entry = ReadEntry(reader);
              //添加到列表
              list.Add(entry);
            }
            else
            {
              //跳过元素
              reader.Skip();
            }
          }
          //返回数组
          return list;
    }

    /// <summary>
    /// 从给定内容中读取条目记录
    /// </summary>
    /// <param name="reader">XML的文件内容读取器</param>
    /// <returns>返回一个以条目ID为键的哈希表，根元素为空时返回NULL</returns>
    static internal  System.Collections.Hashtable ReadEntryTable(System.Xml.XmlTextReader reader) {
          //声明结果容器
          System.Collections.Hashtable table = null;
          //读取并校验根元素
          ReadRootElement(reader);
          //如果当前元素为空
          if (reader.IsEmptyElement)
          {
              //返回NULL
              return null;
          }

          //重新创建一个空的表格
          table = new System.Collections.Hashtable();
          //读取
          reader.Read();
          //直到遇到结束元素
          while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
          {
              //设置指针指向当前元素
              reader.MoveToContent();
              //当节点类型不是元素
              if (reader.NodeType != System.Xml.XmlNodeType.Element)
              {
                  //跳过该节点
                  reader.Skip();
              }
              //如果当前节点为条目元素且命名空间相同
              else if (reader.LocalName == RecordTableEnumerator.b("拃䙀ᱳ", 15)
                  && object.ReferenceEquals(reader.NamespaceURI, XmlEntryReader.namespaceUri))
              {
                  //读取条目记录
                  PartInfo entry = ReadEntry(reader);
                  //以条目ID为键添加到表格
                  table.Add(entry.Id, entry);
              }
              else
              {
                  //跳过元素
                  reader.Skip();
              }
          }
          //返回表格
          return table;
    }

    /// <summary>
    /// 从XML阅读器的当前元素属性中读取条目记录
    /// </summary>
    /// <param name="reader">XML阅读器</param>
    /// <returns>返回一个读取好的对象</returns>
    static private  PartInfo ReadEntry(System.Xml.XmlTextReader reader) {
          //定义一个空的条目记录
          PartInfo entry = null;
          //如果元素没有属性
          if (!reader.HasAttributes)
          {
              //抛出格式错误
              throw new FormulaException(ErrorCode3.InvalidXml, RecordTableEnumerator.b("拃䙀ᱳ", 9));
          }

          //重新创建一个空的条目记录
          entry = new PartInfo();
          //依次读取每个属性
          while (reader.MoveToNextAttribute())
          {
              //只处理没有命名空间的属性
              if (reader.NamespaceURI != "")
              {
                  // Attributes that carry any namespace are ignored, so a prefixed attribute that
                  // shares a local name with a known one cannot overwrite a field. This test
                  // compares the namespace with the empty string by value. It does not use the
                  // NameTable reference check that ReadRootElement sets up for elements.
                  continue;
              }
              //如果当前属性为条目ID
              if (reader.LocalName == RecordTableEnumerator.b("拃䙀ᱳ", 9))
              {
                  // Id becomes the key when ReadEntryTable calls Hashtable.Add. Because Add throws
                  // ArgumentException on a key that is already present, two entries with the same
                  // Id stop the whole read. CollectSortedEntries also depends on Id: its comparer
                  // parses the number at the end of the Id. For example, Ids ending in 2 and 10
                  // sort as 2 then 10, because the numbers are compared rather than the text.
                  entry.Id = reader.Value;
              }
              //否则如果当前属性为条目类型
              else if (reader.LocalName == RecordTableEnumerator.b("拃䙀ᱳ", 9))
              {
                  // Type is the value that LookupValue, FindEntry, CollectSortedEntries and
                  // AddMatchingEntries compare with the type they are given, using string Equals.
                  // That comparison is ordinal and case-sensitive. CollectSortedEntries tests Type
                  // for null before comparing, so an entry with a null Type is left out of its
                  // result.
                  entry.Type = reader.Value;
              }
              //否则如果当前属性为目标
              else if (reader.LocalName == RecordTableEnumerator.b("拃䙀ᱳ", 9))
              {
                  // Target is what LookupValue returns for the first entry whose Type matches.
                  // Hashtable does not define the order in which it enumerates its values. So when
                  // several entries share a type, which entry's Target comes back is not
                  // specified, and the same holds for the entry that FindEntry returns.
                  entry.Target = reader.Value;
              }
              //否则如果当前属性为目标模式
              else if (reader.LocalName == RecordTableEnumerator.b("拃䙀ᱳ", 9))
              {
                  // TargetMode is stored as the raw attribute text and is not checked. After the
                  // loop, MoveToElement brings the reader back from the attributes to the element
                  // itself. Skip then moves past the whole entry, including any children. This
                  // leaves the reader on the next sibling, which is where the caller's loop in
                  // ReadEntryList or ReadEntryTable expects it.
                  entry.TargetMode = reader.Value;
              }
          }
          //移动到当前的元素
          reader.MoveToElement();
          //跳过当前元素
          reader.Skip();

          //返回当前条目记录
          return entry;
    }

    /// <summary>
    /// 定位并校验根元素
    /// </summary>
    /// <param name="reader">xml文本阅读器</param>
    static private  void ReadRootElement(System.Xml.XmlTextReader reader) {
          //命名空间的名称列表
          System.Xml.XmlNameTable names;
          //只保留有意义的空格
          reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
          //获取到列表
          names = reader.NameTable;
          //将命名空间添加到名称列表
          XmlEntryReader.namespaceUri = names.Add(RecordTableEnumerator.b("拃䙀ᱳ", 12));
          //移动指针到当前元素
          reader.MoveToContent();
          //当前节点不是元素
          if (reader.NodeType != System.Xml.XmlNodeType.Element)
          {
            //抛出错误
            throw new FormulaException(ErrorCode3.InvalidXml, RecordTableEnumerator.b("拃䙀ᱳ", 12));
          }
          //当命名空间错误
          if (!object.ReferenceEquals(reader.NamespaceURI, XmlEntryReader.namespaceUri))
          {
            //抛出错误
            throw new FormulaException(ErrorCode3.InvalidXml, RecordTableEnumerator.b("拃䙀ᱳ", 12));
          }
          //当元素名称不符
          if (reader.LocalName != RecordTableEnumerator.b("拃䙀ᱳ", 12))
          {
            //抛出错误
            throw new FormulaException(ErrorCode3.InvalidXml, RecordTableEnumerator.b("拃䙀ᱳ", 12));
          }
    }
    /// <summary>
    /// 查找具有给定类型的 <see cref="PartInfo"/> 的目标。 
    /// </summary>
    /// <param name="entries">存储 <see cref="PartInfo"/> 的哈希表</param>
    /// <param name="type">指定的类型</param>
    /// <returns>如果找到，则为该条目的目标，否则为NULL</returns>
    static internal  string LookupValue(System.Collections.Hashtable entries, string type) {
          //如果哈希表不为空
          if (entries != null)
          {
              //条目枚举器
              System.Collections.IEnumerator enumerator;
              //初始化条目枚举器
              enumerator = entries.Values.GetEnumerator();
              //若未达到末尾
              while (enumerator.MoveNext())
              {
                  //条目记录
                  PartInfo entry = (PartInfo) enumerator.Current;
                  //若类型相同
                  if (entry.Type.Equals(type))
                  {
                      //返回目标
                      return entry.Target;
                  }
              }
          }
          //返回空值表示未找到
          return null;
    }

    /// <summary>
    /// 查找具有给定类型的 <see cref="PartInfo"/>。 
    /// </summary>
    /// <param name="entries">存储 <see cref="PartInfo"/> 的哈希表</param>
    /// <param name="type">指定的类型</param>
    /// <returns>如果找到，则为该条目，否则为NULL</returns>
    static internal  PartInfo FindEntry(System.Collections.Hashtable entries, string type) {
          //如果哈希表不为空
          if (entries != null)
          {
              //条目枚举器
              System.Collections.IEnumerator enumerator;
              //初始化条目枚举器
              enumerator = entries.Values.GetEnumerator();
              //若未达到末尾
              while (enumerator.MoveNext())
              {
                  //条目记录
                  PartInfo entry = (PartInfo) enumerator.Current;
                  //若类型相同
                  if (entry.Type.Equals(type))
                  {
                      //返回该条目
                      return entry;
                  }
              }
          }
          //返回空值表示未找到
          return null;
    }

    /// <summary>
    /// 查找具有给定ID的 <see cref="PartInfo"/>。 
    /// </summary>
    /// <param name="entries">存储 <see cref="PartInfo"/> 的哈希表</param>
    /// <param name="id">指定的ID</param>
    /// <returns>如果找到，则为该条目，否则为NULL</returns>
    static internal  PartInfo FindEntryByKey(System.Collections.Hashtable entries, string id) {
          //如果哈希表不为空
          if (entries != null)
          {
              //条目枚举器
              System.Collections.IEnumerator enumerator;
              //初始化条目枚举器
              enumerator = entries.Values.GetEnumerator();
              //若未达到末尾
              while (enumerator.MoveNext())
              {
                  //条目记录
                  PartInfo entry = (PartInfo) enumerator.Current;
                  //若ID相同
                  if (entry.Id == id)
                  {
                      //返回该值
                      return entry;
                  }
              }
          }
          //返回空值表示未找到
          return null;
    }

    /// <summary>
    /// 查找具有给定ID的 <see cref="PartInfo"/>。 
    /// </summary>
    /// <param name="entries">存储 <see cref="PartInfo"/> 的列表</param>
    /// <param name="id">指定的ID</param>
    /// <returns>如果找到，则为该条目，否则为NULL</returns>
    static internal  PartInfo FindEntryInList(System.Collections.ArrayList entries, string id) {
          //如果列表不为空
          if (entries != null)
          {
              //条目枚举器
              System.Collections.IEnumerator enumerator;
              //初始化条目枚举器
              enumerator = entries.GetEnumerator();
              //若未达到末尾
              while (enumerator.MoveNext())
              {
                  //条目记录
                  PartInfo entry = (PartInfo) enumerator.Current;
                  //若ID相同
                  if (entry.Id == id)
                  {
                      //返回该值
                      return entry;
                  }
              }
          }
          //返回空值表示未找到
          return null;
    }

    /// <summary>
    /// 在哈希表中查找具有指定类型 <paramref name="type"/> 的所有 <see cref="PartInfo"/>
    /// </summary>
    /// <param name="entries">存储 <see cref="PartInfo"/> 的哈希表</param>
    /// <param name="type"> <see cref="PartInfo"/> 的类型</param>
    /// <returns>按ID编号排序的符合条件的所有数据</returns>
    static internal  System.Collections.ArrayList CollectSortedEntries(System.Collections.Hashtable entries, string type) {
          //声明到数组
          System.Collections.ArrayList result;
          //初始化数组
          result = new System.Collections.ArrayList();
          //如果哈希表不为空
          if (entries != null)
          {
              //条目枚举器
              System.Collections.IEnumerator enumerator;
              //初始化条目枚举器
              enumerator = entries.Values.GetEnumerator();
              //若未达到末尾
              while (enumerator.MoveNext())
              {
                  //条目记录
                  PartInfo entry = (PartInfo) enumerator.Current;
                  //若类型不为空且二者相同
                  if (entry.Type != null && entry.Type.Equals(type))
                  {
                      //添加该条目
                      result.Add(entry);
                  }
              }
          }
          //按ID编号排序
          result.Sort(XmlEntryReader.entryComparer);
          //返回所有的数据
          return result;
    }
    
    /// <summary>
    /// 将所有具有指定类型的 <see cref="PartInfo" /> 添加到列表中
    /// </summary>
    /// <param name="entries">哈希表</param>
    /// <param name="target">一个存储 <see cref="PartInfo" /> 数据的列表</param>
    /// <param name="type">指定的类型</param>
    static internal  void AddMatchingEntries(System.Collections.Hashtable entries, System.Collections.ArrayList target, string type) {
          //如果哈希表和列表均不为空
          if (entries != null && target != null)
          {
                //条目枚举器
                System.Collections.IEnumerator enumerator;
                //初始化条目枚举器
                enumerator = entries.Values.GetEnumerator();
                //若未达到末尾
                while (enumerator.MoveNext())
                {
                    //条目记录
                    PartInfo entry = (PartInfo) enumerator.Current;
                    //若类型相同
                    if (entry.Type.Equals(type))
                    {
                        //添加该条目
                        target.Add(entry);
                    }
                }
          }
    }

  /// <summary>
  /// 构造一个新的条目读取器
  /// </summary>
  public  XmlEntryReader()
    {
    }

  /// <summary>
  /// 初始化静态成员
  /// </summary>
  static XmlEntryReader()
    {
          //命名空间置空
          namespaceUri = null;
          //实例化按ID编号比较的比较器
          entryComparer = new EntryKeyComparer();
    }
}
