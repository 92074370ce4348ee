/*
 * Pairs a string key with a dictionary of attributes, so patterns and the parser can examine both
 * together.
 */
using System.Collections.Generic;
using System.Collections;

internal partial class SectionParser
{
    internal class LookupEntry
    {
        public string Key;
        public IDictionary Table;
        public LookupEntry(string key, IDictionary table)
        {
            Key = key;
            Table = table;
        }
    }
}
