internal partial class CodeTranslator
{
    /// <summary>
    /// Maps each of the 28 shown TokenKind5 members to a string, with the members in four groups of
    /// seven: Primary1 to Primary7, Secondary1 to Secondary7, Tertiary1 to Tertiary7 and
    /// Quaternary1 to Quaternary7. All members of one group share a single return statement, so
    /// they always get the same text. Any other value, including a number cast to TokenKind5 that
    /// matches no listed member, gets null, so callers must handle a null result.
    /// </summary>
    internal static string FormatTokenKind(TokenKind5 kind)
    {
      // Every branch below passes this key, 15, to RecordTableEnumerator.b, so the text returned
      // depends on both the literal and this key; changing the number changes the output of every
      // case at once.
      int key = 15;
      switch (kind)
      {
        // Cases 9 to 15 fall through to one return, so a new member added to this group gets the
        // group's text just by adding its case label here.
        case TokenKind5.Primary1:
        case TokenKind5.Primary2:
        case TokenKind5.Primary3:
        case TokenKind5.Primary4:
        case TokenKind5.Primary5:
        case TokenKind5.Primary6:
        case TokenKind5.Primary7:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        // Second group of seven; it has its own return statement, separate from the first group's.
        case TokenKind5.Secondary1:
        case TokenKind5.Secondary2:
        case TokenKind5.Secondary3:
        case TokenKind5.Secondary4:
        case TokenKind5.Secondary5:
        case TokenKind5.Secondary6:
        case TokenKind5.Secondary7:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        // Third group of seven, with its own return.
        case TokenKind5.Tertiary1:
        case TokenKind5.Tertiary2:
        case TokenKind5.Tertiary3:
        case TokenKind5.Tertiary4:
        case TokenKind5.Tertiary5:
        case TokenKind5.Tertiary6:
        case TokenKind5.Tertiary7:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        // Fourth group of seven, with its own return.
        case TokenKind5.Quaternary1:
        case TokenKind5.Quaternary2:
        case TokenKind5.Quaternary3:
        case TokenKind5.Quaternary4:
        case TokenKind5.Quaternary5:
        case TokenKind5.Quaternary6:
        case TokenKind5.Quaternary7:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        // Reached for any TokenKind5 value not named above; no exception is thrown.
        default:
          return (string) null;
      }
    }

    /// <summary>
    /// Maps each of the six AttributeKind2 members, None through Fifth, to a string through its own
    /// case, and returns null for any other value. It differs from FormatTokenKind in that no two
    /// members share a branch.
    /// </summary>
    internal static string FormatValueKind(AttributeKind2 kind)
    {
      // Key 10 is passed to RecordTableEnumerator.b in every case here. ParseValueKind5 builds its
      // table with key 7, so the two methods do not use the same key.
      int key = 10;
      switch (kind)
      {
        // None gets its own text here, so formatting None does not return null; only values
        // outside the six members do.
        case AttributeKind2.None:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case AttributeKind2.First:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case AttributeKind2.Second:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case AttributeKind2.Third:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case AttributeKind2.Fourth:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case AttributeKind2.Fifth:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        // Any integer cast to AttributeKind2 that is not one of the six members falls here and
        // yields null.
        default:
          return (string) null;
      }
    }

    /// <summary>
    /// Turns a string back into an AttributeKind2 by looking it up in a dictionary cached in
    /// LookupTables.bcsg. A null string, a string not in the table, and the table entry with index
    /// 0 all give None, so a caller cannot tell a miss from a real match on the index 0 entry.
    /// </summary>
    internal static AttributeKind2 ParseValueKind5(string text)
    {
      // Key 7 is used for all six table keys built below.
      int key = 7;
      // Checked before the dictionary lookup because Dictionary.TryGetValue throws
      // ArgumentNullException on a null key.
      if (text == null)
        return AttributeKind2.None;
      // The table is built only while LookupTables.bcsg is null, so it is built on the first call
      // and every later call reuses the cached instance.
      if (LookupTables.bcsg == null)
      {
        // Capacity 6 matches the six Add calls below. The dictionary uses the default string
        // comparer, so matching is ordinal and case-sensitive.
        System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(6);
        // Dictionary.Add throws ArgumentException on a duplicate key, so the six keys must be
        // distinct. If one repeats, the first call throws before the table is stored, and the next
        // call tries to build it again.
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 0);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 1);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 2);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 3);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 4);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 5);
        // Stored only after all six entries are added, so the field never holds a partly filled
        // table.
        LookupTables.bcsg = table;
      }
      int index;
      // A string not among the six keys returns None at once and never reaches the switch.
      if (!LookupTables.bcsg.TryGetValue(text, out index))
        return AttributeKind2.None;
      // The index stored with each key is turned into the enum value here. The order is reversed:
      // index 1 gives Fifth, 2 gives Fourth, and so on up to 5, which gives First.
      switch (index)
      {
        // Index 0 gives None, the same result as a null or unknown string.
        case 0:
          return AttributeKind2.None;
        // For example, text whose table entry has value 1 comes back as Fifth, not First.
        case 1:
          return AttributeKind2.Fifth;
        case 2:
          return AttributeKind2.Fourth;
        case 3:
          return AttributeKind2.Third;
        case 4:
          return AttributeKind2.Second;
        case 5:
          return AttributeKind2.First;
        // Covers indexes outside 0 to 5, which the table built above never stores; it returns the
        // same None as the other fallbacks.
        default:
          return AttributeKind2.None;
      }
    }

    /// <summary>
    /// Maps FillPattern4 members Pattern2 through Pattern49, 48 in all, each through its own case,
    /// to a string. Any value outside that range, including one that matches no member, returns
    /// null.
    /// </summary>
    internal static string FormatFieldKind(FillPattern4 pattern)
    {
      // Key 13 is passed to RecordTableEnumerator.b in all 48 cases; ParseFieldKind uses key 7 for
      // its table instead.
      int key = 13;
      switch (pattern)
      {
        // The cases run in member order from Pattern2 upward. ParseFieldKind's index order is
        // different, so a case's position here says nothing about its index there.
        case FillPattern4.Pattern2:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern3:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern4:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern5:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern6:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern7:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern8:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern9:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern10:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern11:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern12:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern13:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern14:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern15:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern16:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern17:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern18:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern19:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern20:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern21:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern22:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern23:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern24:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern25:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern26:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern27:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern28:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern29:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern30:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern31:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern32:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern33:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern34:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern35:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern36:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern37:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern38:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern39:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern40:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern41:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern42:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern43:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern44:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern45:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern46:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern47:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern48:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        case FillPattern4.Pattern49:
          return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        // Reached for any FillPattern4 value outside Pattern2 to Pattern49; returns null instead
        // of throwing.
        default:
          return (string) null;
      }
    }

    /// <summary>
    /// Turns a string into a FillPattern4 through a 48-entry dictionary cached in
    /// LookupTables.bcsh. The switch below sends the 48 indexes to 48 distinct members, which are
    /// exactly Pattern2 through Pattern49, the same set FormatFieldKind handles. Null or unknown
    /// text falls back to Pattern3.
    /// </summary>
    internal static FillPattern4 ParseFieldKind(string text)
    {
      // Key 7 is used for all 48 table keys.
      int key = 7;
      // Pattern3 is the fallback for null. It is also the fallback for an unknown string and the
      // value for index 22, so all three results look the same to the caller.
      if (text == null)
        return FillPattern4.Pattern3;
      // Built on the first call only, while the field is still null. Later calls reuse the cached
      // dictionary, and the entries are never rebuilt or changed.
      if (LookupTables.bcsh == null)
      {
        // Capacity 48 matches the 48 Add calls, indexes 0 to 47. As in ParseValueKind5, the
        // default comparer makes lookups ordinal and case-sensitive, and a duplicate key makes Add
        // throw before the table is stored.
        System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(48);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 0);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 1);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 2);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 3);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 4);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 5);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 6);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 7);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 8);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 9);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 10);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 11);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 12);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 13);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 14);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 15);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 16);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 17);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 18);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 19);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 20);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 21);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 22);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 23);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 24);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 25);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 26);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 27);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 28);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 29);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 30);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 31);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 32);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 33);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 34);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 35);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 36);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 37);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 38);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 39);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 40);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 41);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 42);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 43);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 44);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 45);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 46);
        table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 47);
        // Assigned only after all 48 entries are in, so a failure inside the block leaves the
        // field null.
        LookupTables.bcsh = table;
      }
      int index;
      // A string missing from the table returns Pattern3 without entering the switch.
      if (!LookupTables.bcsh.TryGetValue(text, out index))
        return FillPattern4.Pattern3;
      // The index order is not the enum order. For example, index 0 gives Pattern26, index 6 gives
      // Pattern16 and index 27 gives Pattern2, so any new entry must get both a new index in the
      // table and a matching case here.
      switch (index)
      {
        case 0:
          return FillPattern4.Pattern26;
        case 1:
          return FillPattern4.Pattern29;
        case 2:
          return FillPattern4.Pattern27;
        case 3:
          return FillPattern4.Pattern28;
        case 4:
          return FillPattern4.Pattern34;
        case 5:
          return FillPattern4.Pattern38;
        case 6:
          return FillPattern4.Pattern16;
        case 7:
          return FillPattern4.Pattern25;
        case 8:
          return FillPattern4.Pattern17;
        case 9:
          return FillPattern4.Pattern24;
        case 10:
          return FillPattern4.Pattern40;
        case 11:
          return FillPattern4.Pattern39;
        case 12:
          return FillPattern4.Pattern35;
        case 13:
          return FillPattern4.Pattern47;
        case 14:
          return FillPattern4.Pattern31;
        case 15:
          return FillPattern4.Pattern45;
        case 16:
          return FillPattern4.Pattern14;
        case 17:
          return FillPattern4.Pattern21;
        case 18:
          return FillPattern4.Pattern15;
        case 19:
          return FillPattern4.Pattern20;
        case 20:
          return FillPattern4.Pattern23;
        case 21:
          return FillPattern4.Pattern22;
        // Index 22 maps to Pattern3, the same member used for null and unknown text, so a match on
        // this entry cannot be told apart from a failed lookup.
        case 22:
          return FillPattern4.Pattern3;
        case 23:
          return FillPattern4.Pattern4;
        case 24:
          return FillPattern4.Pattern13;
        case 25:
          return FillPattern4.Pattern5;
        case 26:
          return FillPattern4.Pattern6;
        // Index 27 gives Pattern2, the lowest member FormatFieldKind handles.
        case 27:
          return FillPattern4.Pattern2;
        case 28:
          return FillPattern4.Pattern7;
        case 29:
          return FillPattern4.Pattern8;
        case 30:
          return FillPattern4.Pattern9;
        case 31:
          return FillPattern4.Pattern10;
        case 32:
          return FillPattern4.Pattern11;
        case 33:
          return FillPattern4.Pattern12;
        case 34:
          return FillPattern4.Pattern37;
        case 35:
          return FillPattern4.Pattern41;
        case 36:
          return FillPattern4.Pattern46;
        case 37:
          return FillPattern4.Pattern30;
        case 38:
          return FillPattern4.Pattern44;
        // Index 39 gives Pattern49, the highest member FormatFieldKind handles.
        case 39:
          return FillPattern4.Pattern49;
        case 40:
          return FillPattern4.Pattern43;
        case 41:
          return FillPattern4.Pattern42;
        case 42:
          return FillPattern4.Pattern33;
        case 43:
          return FillPattern4.Pattern18;
        case 44:
          return FillPattern4.Pattern19;
        case 45:
          return FillPattern4.Pattern36;
        case 46:
          return FillPattern4.Pattern32;
        // Index 47 is the last entry added to the table; it gives Pattern48.
        case 47:
          return FillPattern4.Pattern48;
        // Covers indexes outside 0 to 47, which the table as built never stores; it returns the
        // same Pattern3 fallback.
        default:
          return FillPattern4.Pattern3;
      }
    }
}
