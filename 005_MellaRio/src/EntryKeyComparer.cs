/// <summary>
/// 按ID末尾的编号比较条目。
/// </summary>
internal class EntryKeyComparer : System.Collections.IComparer
{
    /// <summary>
    /// 实现比较
    /// </summary>
    /// <param name="first">第一个对象</param>
    /// <param name="second">第二个对象</param>
    /// <returns>first大于second返回1，相等返回0，否则返回-1</returns>
    int System.Collections.IComparer.Compare(object first, object second)
    {
            //获取条目1
            PartInfo entry1 = (PartInfo)first;
            //获取条目2
            PartInfo entry2 = (PartInfo)second;
            //计算条目1的ID编号
            int number1 = CodeTranslator.ParseTrailingNumber(entry1.Id);
            //计算条目2的ID编号
            int number2 = CodeTranslator.ParseTrailingNumber(entry2.Id);
            //若条目1大于条目2
            if (number1 > number2)
            {
                //返回1
                return 1;
            }
            //若二者相等
            if (number2 <= number1)
            {
                //返回零
                return 0;
            }
            //其余情况返回-1
            return -1;
    }
  /// <summary>
  /// 构造一个新的比较器。
  /// </summary>
  public EntryKeyComparer()
    {
    }

}
