/*
 * Bundles two strings into one pair whose fields stay writable after construction.
 */
using System.Security;


internal class NameValuePair
{
  internal string First;
  internal string Second;

  /// <summary>
  /// No checks are made, so null strings are stored as given.
  /// </summary>
  internal NameValuePair(string first, string second)
  {
    this.First = first;
    this.Second = second;
  }
}
