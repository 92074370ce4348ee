/*
 * Matches a chain of key patterns against a list of lookup entries by walking from the newest
 * entry backwards, and supplies a composite sort key. KeyPattern tests one entry's key and
 * attributes. MatchStep applies a group of patterns to an entry and its history. MatchChain aligns
 * the steps of the chain with the entries, where a failed step that is not required lets an entry
 * be skipped, and a failed required step ends the search. RangeKey orders values by a flag and
 * then by four integer ranks.
 */
using System;
using System.Linq;
using System.Collections;

internal partial class SectionParser
{
    private class ParserHelpers
    {
        /// <summary>
        /// Orders first by the flag (false before true), then by rank1, rank2, rank3 and rank4. The
        /// constructor takes the ranks in a different order than they are compared, so arguments
        /// bind by name, not by precedence.
        /// </summary>
        public class RangeKey : IComparable
        {
            private readonly bool priority;
            private readonly int rank4;
            private readonly int rank3;
            private readonly int rank1;
            private readonly int rank2;
            public RangeKey(bool priority, int rank4, int rank3, int rank1, int rank2)
            {
                this.priority = priority;
                this.rank4 = rank4;
                this.rank3 = rank3;
                this.rank2 = rank2;
                this.rank1 = rank1;
            }

            public int CompareTo(object obj)
            {
                if (obj != null && obj is RangeKey)
                {
                    return CompareTo((RangeKey)obj);
                }
                // A null or non-RangeKey argument returns 1, so this instance sorts after any such
                // object.
                return 1;
            }

            public int CompareTo(RangeKey other)
            {
                if (priority != other.priority)
                {
                    // Example: (true,0,0,0,0) against (false,9,9,9,9) returns 1, since the flag
                    // outranks every rank.
                    return priority ? 1 : -1;
                }
                if (rank1 != other.rank1)
                {
                    return rank1 > other.rank1 ? 1 : -1;
                }
                if (rank2 != other.rank2)
                {
                    return rank2 > other.rank2 ? 1 : -1;
                }
                if (rank3 != other.rank3)
                {
                    return rank3 > other.rank3 ? 1 : -1;
                }
                if (rank4 != other.rank4)
                {
                    return rank4 > other.rank4 ? 1 : -1;
                }
                return 0;
            }
        }

        public class KeyPattern
        {
            public readonly string Name;
            public readonly string Section;
            public readonly string Group;
            public readonly string[] Names;
            public KeyPattern(string name, string section, string group, string[] names)
            {
                Name = name;
                Section = section;
                Group = group;
                Names = names;
            }

            /// <summary>
            /// Every non-null criterion must hold; a null Name, Group or Section acts as a
            /// wildcard.
            /// </summary>
            public bool Matches(SectionParser.LookupEntry entry)
            {
                int keyId = 5;
                if (Name != null && !(Name == entry.Key))
                {
                    return false;
                }
                // Group and Section are each compared with a string read from the entry's own
                // table.
                if (Group != null && !(Group == (string)entry.Table[(object)Spire.Presentation.Collections.TextLineFormatCollection.b("", keyId)]))
                {
                    return false;
                }
                if (Section != null && !(Section == (string)entry.Table[(object)Spire.Presentation.Collections.TextLineFormatCollection.b("", keyId)]))
                {
                    return false;
                }
                // Names holds name/value pairs, so its length must be even or Names[i + 1]
                // overruns. A pair whose value is null only requires the attribute to be present
                // in the table.
                for (int i = 0; i < Names.Length; i += 2)
                {
                    if (Names[i + 1] != null)
                    {
                        if (entry.Key == (string)entry.Table[(object)Names[i]])
                        {
                            return false;
                        }
                    }
                    else if (!entry.Table.Contains((object)Names[i]))
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public class PatternMatcher
        {
            private KeyPattern[][] chain;
            private bool[] required;
            public PatternMatcher(KeyPattern[][] chain, bool[] required)
            {
                this.chain = chain;
                this.required = required;
            }

            /// <summary>
            /// Needs at least one entry per step, and histories indexed in parallel with entries.
            /// The final step must match the final entry before anything else is tried.
            /// </summary>
            public bool MatchChain(ArrayList entries, ArrayList histories)
            {
                if (entries.Count < chain.Length)
                {
                    return false;
                }
                KeyPattern[] last = chain[chain.Length - 1];
                if (!MatchStep(last, (LookupEntry)entries[entries.Count - 1], (ArrayList)histories[histories.Count - 1]))
                {
                    return false;
                }
                // Example: steps [P0, P1] and entries [E0, E1, E2]. P1 matched E2 above. If P0
                // fails on E1 and required[0] is false, E1 is skipped and P0 is retried on E0; a
                // match there drops patternIndex to -1 and the result is true. With required[0]
                // true, the failure on E1 returns false at once.
                int entryIndex = entries.Count - 2;
                int patternIndex = chain.Length - 2;
                while (patternIndex >= 0)
                {
                    // Fewer entries remain than steps, so the chain cannot finish; leaving the
                    // loop here yields false.
                    if (patternIndex > entryIndex)
                    {
                        break;
                    }
                    if (MatchStep(chain[patternIndex], (LookupEntry)entries[entryIndex], (ArrayList)histories[entryIndex]))
                    {
                        patternIndex = patternIndex - 1;
                        entryIndex = entryIndex - 1;
                    }
                    else if (required[patternIndex])
                    {
                        return false;
                    }
                    else
                    {
                        entryIndex = entryIndex - 1;
                    }
                }
                // True only when every step in the chain was consumed.
                return patternIndex < 0;
            }

            /// <summary>
            /// The last pattern in the group tests the entry itself, so a one-pattern group needs
            /// no history.
            /// </summary>
            private static bool MatchStep(KeyPattern[] patterns, LookupEntry entry, ArrayList history)
            {
                if (!patterns[patterns.Length - 1].Matches(entry))
                {
                    return false;
                }
                if (patterns.Length == 1)
                {
                    return true;
                }
                // A longer group fails on a null history, or on one with no more items than the
                // group has patterns; for example, 3 patterns need at least 4 history items.
                if (history == null || history.Count - 1 < patterns.Length)
                {
                    return false;
                }
                for (int i = 0; i < patterns.Length - 1; i++)
                {
                    if (!patterns[patterns.Length - 1 - i].Matches((LookupEntry)history[history.Count - 1]))
                    {
                        return false;
                    }
                }
                return true;
            }
        }
    }
}
