/*
 * Parses inline declarations of the form key: value; into case-insensitive tables and provides the
 * types for matching patterns against a stack of parse frames. ResolveChain reads the innermost
 * frame's inline attribute text, parses it with ParseAttributes and wraps the result in a
 * LookupChain, which answers key lookups across dictionaries in array order. PatternRule tests one
 * frame's name, language, direction and attributes. PatternChain groups rules into steps matched
 * from the innermost frame outward, using a parallel history list of each frame's siblings.
 * SortKey orders entries by importance, origin, level, specificity and then order.
 */
using System;
using System.Collections;
internal class AttributeParser
{
    /// <summary>
    /// Pairs an element name with its attribute dictionary, one frame per level of the stacks
    /// passed to ResolveChain and MatchAll.
    /// </summary>
    internal class ParseFrame
    {
        public string Name;
        public IDictionary Attributes;
        public ParseFrame(string name, IDictionary attributes)
        {
            Name = name;
            Attributes = attributes;
        }
    }
    /// <summary>
    /// Searches its dictionaries in array order, so an earlier dictionary shadows a later one for
    /// the same key.
    /// </summary>
    internal class LookupChain
    {
        private readonly IDictionary[] dictionaries;
        public LookupChain(IDictionary[] dictionaries)
        {
            this.dictionaries = dictionaries;
        }
        public string this[string key]
        {
            get
            {
                object obj;
                int i;
                // Returns the first non-null value, so a key stored with a null value early falls
                // through to later dictionaries; a non-string value throws on the cast.
                for (i = 0; i < dictionaries.Length; i++)
                {
                    if ((obj = dictionaries[i][key]) != null)
                    {
                        return (string)obj;
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Unlike the indexer, a key counts as present even when its stored value is null.
        /// </summary>
        internal bool ContainsKey(string key)
        {
            int i;
            for (i = 0; i < dictionaries.Length; i++)
            {
                if (dictionaries[i].Contains(key))
                {
                    return true;
                }
            }
            return false;
        }
    }
    private class RuleSet
    {
        public class SortKey : IComparable
        {
            private readonly bool important;
            private readonly int order;
            private readonly int specificity;
            private readonly int origin;
            private readonly int level;
            public SortKey(bool important, int order, int specificity, int origin, int level)
            {
                this.important = important;
                this.order = order;
                this.specificity = specificity;
                this.level = level;
                this.origin = origin;
            }
            public int CompareTo(object obj)
            {
                // A null or non-SortKey argument always ranks below this key.
                if (obj == null)
                {
                    return 1;
                }
                if (obj is SortKey)
                {
                    return Compare((SortKey)obj);
                }
                return 1;
            }
            /// <summary>
            /// Fields are compared one after another: importance first, then origin, level,
            /// specificity and finally order, with the higher value ranking greater at each step.
            /// For example, two non-important keys with equal origin and level but specificities 10
            /// and 1 compare as 1, whatever their order.
            /// </summary>
            public int Compare(SortKey other)
            {
                if (important != other.important)
                {
                    return important ? 1 : -1;
                }
                if (origin > other.origin)
                {
                    return 1;
                }
                if (origin < other.origin)
                {
                    return -1;
                }
                if (level > other.level)
                {
                    return 1;
                }
                if (level < other.level)
                {
                    return -1;
                }
                if (specificity > other.specificity)
                {
                    return 1;
                }
                if (specificity < other.specificity)
                {
                    return -1;
                }
                if (order > other.order)
                {
                    return 1;
                }
                if (order < other.order)
                {
                    return -1;
                }
                return 0;
            }
        }
        /// <summary>
        /// Any of Name, Category or Label left null matches every frame.
        /// </summary>
        public class PatternRule
        {
            public readonly string Name;
            public readonly string Category;
            public readonly string Label;
            /// <summary>
            /// Flat key/value pairs. A null value means the attribute only has to exist. The length
            /// must be even, since Matches reads Keys[i + 1].
            /// </summary>
            public readonly string[] Keys;
            public PatternRule(string name, string category, string label, string[] keys)
            {
                Name = name;
                Category = category;
                Label = label;
                Keys = keys;
            }
            public bool Matches(ParseFrame frame)
            {
                if (Name != null && Name != frame.Name)
                {
                    return false;
                }
                // Category is compared with the frame's Language attribute and Label with its
                // Direction attribute, both by ordinal string equality.
                if (Category != null && Category != (string)frame.Attributes["Language"])
                {
                    return false;
                }
                if (Label != null && Label != (string)frame.Attributes["Direction"])
                {
                    return false;
                }
                int i;
                // Example: Keys {"type", "text", "readonly", null} requires type to equal text and
                // a readonly attribute with any value.
                for (i = 0; i < Keys.Length; i += 2)
                {
                    if (Keys[i + 1] != null)
                    {
                        if (Keys[i + 1] != (string)frame.Attributes[Keys[i]])
                        {
                            return false;
                        }
                    }
                    else if (!frame.Attributes.Contains(Keys[i]))
                    {
                        return false;
                    }
                }
                return true;
            }
        }
        public class PatternChain
        {
            /// <summary>
            /// Steps are ordered outermost first, and the last step must match the innermost frame.
            /// Each step is an array of rules.
            /// </summary>
            private PatternRule[][] steps;
            /// <summary>
            /// direct[k] true means step k must match the frame directly outside the one matched by
            /// step k+1; false lets frames be skipped between them.
            /// </summary>
            private bool[] direct;
            public PatternChain(PatternRule[][] steps, bool[] direct)
            {
                this.steps = steps;
                this.direct = direct;
            }
            /// <summary>
            /// frames and history are indexed alike with the innermost last; history[i] holds the
            /// siblings seen for frames[i] and may be null.
            /// </summary>
            public bool MatchAll(ArrayList frames, ArrayList history)
            {
                // Each step consumes a distinct frame, so fewer frames than steps can never match.
                if (frames.Count < steps.Length)
                {
                    return false;
                }
                PatternRule[] last = steps[steps.Length - 1];
                if (!MatchStep(last, (ParseFrame)frames[frames.Count - 1], (ArrayList)history[history.Count - 1]))
                {
                    return false;
                }
                // Walks outward from the parent frame and stops once all steps are consumed or
                // fewer frames than remaining steps are left.
                int frameIndex = frames.Count - 2;
                int stepIndex = steps.Length - 2;
                while (stepIndex >= 0 && stepIndex <= frameIndex)
                {
                    if (MatchStep(steps[stepIndex], (ParseFrame)frames[frameIndex], (ArrayList)history[frameIndex]))
                    {
                        stepIndex--;
                        frameIndex--;
                    }
                    else if (!direct[stepIndex])
                    {
                        // A non-direct step that fails here tries the next frame outward.
                        frameIndex--;
                    }
                    else
                    {
                        // A direct step must match this exact frame, so failure ends the match.
                        return false;
                    }
                }
                // Trace: with steps A B, direct[0] false and frames X A Y B, B matches, Y fails A
                // and is skipped, A matches, stepIndex becomes -1, and the result is true.
                return stepIndex < 0;
            }
            /// <summary>
            /// The last rule in a step is tested against the frame itself.
            /// </summary>
            private static bool MatchStep(PatternRule[] rules, ParseFrame frame, ArrayList siblings)
            {
                if (!rules[rules.Length - 1].Matches(frame))
                {
                    return false;
                }
                // A multi-rule step needs a non-null sibling list with more entries than rules;
                // for example, a two-rule step needs at least three siblings.
                if (rules.Length != 1)
                {
                    if (siblings == null)
                    {
                        return false;
                    }
                    if (siblings.Count - 1 < rules.Length)
                    {
                        return false;
                    }
                    int num;
                    for (num = 0; num < rules.Length - 1; num++)
                    {
                        if (!rules[rules.Length - 1 - num].Matches((ParseFrame)siblings[siblings.Count - 1]))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }
    }
    /// <summary>
    /// Shared zero-length array, so frames without inline text get an empty chain without
    /// allocating a new array.
    /// </summary>
    private static IDictionary[] EmptyDictionaries = new IDictionary[0];
    /// <summary>
    /// frames must be non-empty, because only its last entry is read.
    /// </summary>
    public LookupChain ResolveChain(ArrayList frames, ArrayList context)
    {
        ParseFrame obj = (ParseFrame)frames[frames.Count - 1];
        string text = (string)obj.Attributes[""];
        if (text != null)
        {
            return new LookupChain(new IDictionary[1]
            {
            ParseAttributes(text, 0, text.Length)
            });
        }
        // Without inline text, every lookup returns null and ContainsKey returns false.
        return new LookupChain(EmptyDictionaries);
    }
    internal static Hashtable ParseAttributes(string text, int start, int end)
    {
        // Keys compare case-insensitively under the invariant culture, so "Color" and "color" are
        // one entry and a later declaration replaces an earlier one.
        Hashtable hashtable = new Hashtable(CaseInsensitiveHashCodeProvider.DefaultInvariant, CaseInsensitiveComparer.DefaultInvariant);
        int i = start;
        while (i < end)
        {
            // Any character at or below space, control characters included, counts as whitespace.
            while (i < end && text[i] <= ' ')
            {
                i++;
            }
            int keyStart = i;
            char quote = '\0';
            // Scans the key up to an unquoted colon or semicolon. Quote characters toggle quoting,
            // so a quoted colon stays in the key with its quotes. SkipCharacter steps over
            // backslash escapes.
            while (i < end)
            {
                char c = text[i];
                if (quote == '\0' && (c == ':' || c == ';'))
                {
                    break;
                }
                if (c == '\'' || c == '"')
                {
                    if (quote == '\0')
                    {
                        quote = c;
                    }
                    else if (quote == c)
                    {
                        quote = '\0';
                    }
                }
                i = SkipCharacter(text, i, end);
            }
            // A declaration ended by a semicolon before any colon is dropped; for example, "bold;
            // a: b" yields only a = b.
            if (i < end && text[i] == ';')
            {
                i++;
                continue;
            }
            int keyEnd = i;
            while (keyStart < keyEnd && text[keyEnd - 1] <= ' ')
            {
                keyEnd--;
            }
            // Steps past the colon. When the key ran to the end of the text, this pushes i beyond
            // end, so the value is empty and nothing is stored.
            i++;
            while (i < end && text[i] <= ' ')
            {
                i++;
            }
            int valueStart = i;
            // The value runs to the next semicolon, ignoring quotes and escapes.
            while (i < end && text[i] != ';')
            {
                i++;
            }
            int valueEnd = i;
            while (valueStart < valueEnd && text[valueEnd - 1] <= ' ')
            {
                valueEnd--;
            }
            // Empty keys or values are not stored, so "a: ; b:c" keeps only b. Trace: "color: red
            // ; Font:bold" gives color = "red" and Font = "bold".
            if (keyStart < keyEnd && valueStart < valueEnd)
            {
                hashtable[text.Substring(keyStart, keyEnd - keyStart)] = text.Substring(valueStart, valueEnd - valueStart);
            }
            // Skips the semicolon that ends the value.
            i++;
        }
        return hashtable;
    }
    /// <summary>
    /// Returns the index after one character, or after a whole backslash escape: the backslash, any
    /// run of digits and uppercase A to F, and one optional space. For example, at "\41 x" it
    /// returns the index of x.
    /// </summary>
    private static int SkipCharacter(string text, int index, int end)
    {
        if (text[index] != '\\')
        {
            index++;
            return index;
        }
        index++;
        while (index < end && ((text[index] >= '0' && text[index] <= '9') || (text[index] >= 'A' && text[index] <= 'F')))
        {
            index++;
        }
        if (index < end && text[index] == ' ')
        {
            index++;
        }
        return index;
    }
}
