/*
 * Answers lookups across an ordered array of dictionaries, where earlier dictionaries take
 * precedence over later ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

internal partial class SectionParser
{
    internal class LookupResult
    {
        private readonly IDictionary[] tables;
        public LookupResult(IDictionary[] tables)
        {
            this.tables = tables;
        }

        /// <summary>
        /// Returns the first non-null value found by scanning the tables in order, cast to string;
        /// a Hashtable gives null for a missing key, so an empty array always yields null.
        /// </summary>
        public string this[string key]
        {
            get
            {
                for (int i = 0; i < tables.Length; i++)
                {
                    object value = tables[i][(object)key];
                    if (value != null)
                    {
                        return (string)value;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Unlike the indexer, this reports true for a key stored with a null value.
        /// </summary>
        internal bool ContainsKey(string key)
        {
            for (int i = 0; i < tables.Length; i++)
            {
                if (tables[i].Contains((object)key))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
