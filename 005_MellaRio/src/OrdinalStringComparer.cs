/*
 * Orders strings by ordinal character code through one shared instance; the constructor is
 * private.
 */
using System.Collections;
using System.Security.Cryptography;
using System.Collections.Generic;

/// <summary>
/// 按序号比较字符串
/// </summary>
internal class OrdinalStringComparer : IComparer
{
  public static readonly IComparer Instance = new OrdinalStringComparer();

public int Compare(object x, object y) {
    // Non-string arguments make the casts throw.
    return string.CompareOrdinal((string) x, (string) y);
   }
  private OrdinalStringComparer() 
  {
  }
}
