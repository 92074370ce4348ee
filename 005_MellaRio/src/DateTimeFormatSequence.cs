/*
 * Parses a full date/time pattern into an ordered list of parts and formats a value by joining
 * their outputs. ParsePattern first normalizes the pattern through ConvertPattern, then splits it:
 * runs of plain date letters become LocaleDateFormat parts, special elements become token parts
 * (AM/PM, day name, fractional seconds, month initial, elapsed time), and '*'/'_' sections become
 * ConditionalPartBase parts whose positions are collected. Literal text next to a token is
 * unquoted and stored as that token's prefix or suffix. FormatDateTime rounds the date once
 * according to the finest fractional-seconds token, then asks each part for its text with rounding
 * turned off.
 */
using System;
using System.Collections;
using System.Text;

/// <summary>
/// ParsePattern must have run before formatting, since it fills parts, positions and the rounding
/// state.
/// </summary>
internal class DateTimeFormatSequence : DateFormatBase {
   /// <summary>
   /// Ordered parts built by ParsePattern; Literal-mode parts are conditional sections, all others
   /// are used as DateFormatBase.
   /// </summary>
   private IRecordFormatter[] parts;
   private int[] positions;
   /// <summary>
   /// Milliseconds added before formatting: 500 by default, 50 for one fractional digit, 5 for two,
   /// 0 for three or more.
   /// </summary>
   private int roundingMilliseconds;
   /// <summary>
   /// Latest date that can take the rounding addition without going past DateTime.MaxValue.
   /// </summary>
   private DateTime roundingLimit;
   private bool timeZoneAware;
   private bool negativeDateAllowed;

   internal DateTimeFormatSequence(Container container, string pattern): base(container, pattern) {
      
   }

   internal override int[] GetPositions() {
      return this.positions;
   }

   /// <summary>
   /// Rounding happens once here and parts get applyRounding false, so the date is never rounded
   /// twice; e.g. with ".00" a time of 12:00:00.996 becomes 12:00:01.001 and shows as 01.00.
   /// </summary>
   internal override FormatResult4 FormatDateTime(FormatArgs args, DateTime date, double serial, bool applyRounding) {
      FormatResult4 result;
      StringBuilder text;
      int offset;
      if (applyRounding && this.roundingMilliseconds != 0 && this.IsNegativeDateAllowed()) {
         // Dates past roundingLimit skip rounding, since AddMilliseconds would go beyond
         // DateTime.MaxValue, and are handed to method_4 when the base step leaves them Unset.
         if (date.CompareTo(this.roundingLimit) > 0) {
            FormatResult4 overflow = base.FormatDateTime(args, date, serial, applyRounding);
            if (overflow.method_6() == FormatPartKind.Unset) {
               overflow.method_4(args.method_2());
            }
            return overflow;
         }
         date = date.AddMilliseconds(this.roundingMilliseconds);
      }
      result = base.FormatDateTime(args, date, serial, false);
      if (result.method_6() != FormatPartKind.Unset) {
         return result;
      }
      if (this.positions != null) {
         result.method_12(this.positions);
      }
      text = new StringBuilder();
      offset = 0;
      // Parts are joined in pattern order; conditional parts are formatted as the double 0 and
      // merged by method_4, which returns the running offset for the next one.
      for (int i = 0; i < this.parts.Length; i++) {
         if (this.parts[i].GetMode() == FormatPartKind.Literal) {
            offset = this.method_4(result, ((ConditionalPartBase)this.parts[i]).FormatValue(args, System.TypeCode.Double, 0d), text, offset);
         } else {
            FormatResult4 partResult = ((DateFormatBase)this.parts[i]).FormatDateTime(args, date, serial, false);
            text.Append(partResult.method_7());
         }
      }
      // The joined text becomes the result, marked as Text2.
      result.method_1(FormatPartKind.Text2, text.ToString());
      return result;
   }

   /// <summary>
   /// Resets the parse state, normalizes the pattern through ConvertPattern, then tokenizes the
   /// normalized characters. inTime means buffer holds plain date letters; inNumber means it holds
   /// a conditional section.
   /// </summary>
   protected override void ParsePattern(char[] pattern, int start, int end) {
      this.timeZoneAware = false;
      this.negativeDateAllowed = false;
      // Starts at the coarsest rounding; each fractional-seconds token can only lower it, because
      // Math.Min keeps the smaller value.
      this.roundingMilliseconds = 500;
      bool inTime = false;
      bool inNumber = false;
      ArrayList items = new ArrayList(3);
      ArrayList positionList = new ArrayList(3);
      StringBuilder buffer = new StringBuilder(end - start);
      this.ConvertPattern(pattern, start, end, buffer);
      pattern = buffer.ToString().ToCharArray();
      buffer.Length = 0;
      start = 0;
      end = pattern.Length;
      while (start < end) {
         char current = pattern[start];
         switch (current) {
         // * and _ consume the following character as well, when there is one.
         case '*':
         case '_': {
                  if (inTime) {
                     items.Add(buffer.ToString());
                     buffer.Length = 0;
                     inTime = false;
                  }
                  inNumber = true;
                  buffer.Append(pattern[start]);
                  start++;
                  if (start < end) {
                     buffer.Append(pattern[start]);
                     start++;
                  }
                  break;
               }
         // Recognizes "A/P", "AM/PM" and runs of three or more 'a' (a day name, long form at four
         // or more); any other 'a' is escaped.
         case 'A':
         case 'a': {
                  if (start + 2 < pattern.Length) {
                     char next = pattern[start + 1];
                     if (next == '/') {
                        if (pattern[start + 2] == 'p' || pattern[start + 2] == 'P') {
                           this.AddToken(items, positionList, buffer, inTime, inNumber, new AmPmToken(this.class938_0, null, null, new string(pattern, start, 1), new string(pattern, start + 2, 1)));
                           inTime = false;
                           inNumber = false;
                           start += 3;
                           this.SetFlag(128, true);
                           continue;
                        }
                     } else if (next == 'M' || next == 'm') {
                        if (pattern[start + 2] == '/' && start + 4 < pattern.Length && (pattern[start + 3] == 'p' || pattern[start + 3] == 'P') && (pattern[start + 4] == 'm' || pattern[start + 4] == 'M')) {
                           this.AddToken(items, positionList, buffer, inTime, inNumber, new AmPmToken(this.class938_0, null, null, new string(pattern, start, 2), new string(pattern, start + 3, 2)));
                           inTime = false;
                           inNumber = false;
                           this.SetFlag(128, true);
                           start += 5;
                           continue;
                        }
                     } else if (next == 'A' || next == 'a') {
                        int stop = start + 2;
                        for (; stop < pattern.Length; stop++) {
                           char letter = pattern[stop];
                           if (letter != 'A' && letter != 'a') {
                              break;
                           }
                        }
                        if (stop - start > 2) {
                           this.AddToken(items, positionList, buffer, inTime, inNumber, new DayNameToken(this.class938_0, null, null, stop - start > 3));
                           inTime = false;
                           inNumber = false;
                           start = stop;
                           continue;
                        }
                     }
                  }
                  start = this.AppendEscaped(pattern, start, pattern.Length, buffer);
                  break;
               }
         // A dot only starts fractional seconds right after 's'; if no zeros follow, the dot stays
         // literal.
         case '.': {
                  if (start > 0 && pattern[start - 1] == 's') {
                     start++;
                     int zeroStart = start;
                     for (; start < end; start++) {
                        if (pattern[start] != '0') {
                           break;
                        }
                     }
                     if (start > zeroStart) {
                        this.AddToken(items, positionList, buffer, inTime, inNumber, new FractionalSecondsToken(this.class938_0, null, null, start - zeroStart));
                        inTime = false;
                        inNumber = false;
                        // One or two zeros lower the rounding step; three or more turn rounding
                        // off.
                        switch (start - zeroStart) {
                        case 2:
                           this.roundingMilliseconds = Math.Min(5, this.roundingMilliseconds);
                           break;
                        case 1: {
                                 this.roundingMilliseconds = Math.Min(50, this.roundingMilliseconds);
                                 break;
                              }
                        default: {
                                 this.roundingMilliseconds = 0;
                                 break;
                              }
                        }
                     } else {
                        buffer.Append('.');
                     }
                  } else {
                     buffer.Append('.');
                     start++;
                  }
                  break;
               }
         // These letters gather in buffer as one plain date run; an open conditional section is
         // closed first.
         case 'G':
         case 'H':
         case 'd':
         case 'g':
         case 'h':
         case 'm':
         case 's':
         case 'y': {
                  if (inNumber) {
                     this.AddConditionalPart(items, positionList, buffer);
                     inNumber = false;
                  }
                  inTime = true;
                  buffer.Append(pattern[start]);
                  start++;
                  break;
               }
         case 'M': {
                  int monthStart = start;
                  for (start++; start < end; start++) {
                     if (pattern[start] != 'M') {
                        break;
                     }
                  }
                  // Exactly five M's give a month-initial token; other runs stay in the plain date
                  // text.
                  if (start - monthStart == 5) {
                     this.AddToken(items, positionList, buffer, inTime, inNumber, new MonthInitialToken(this.class938_0, null, null));
                     inTime = false;
                     inNumber = false;
                  } else {
                     if (inNumber) {
                        this.AddConditionalPart(items, positionList, buffer);
                        inNumber = false;
                     }
                     inTime = true;
                     for (; monthStart < start; monthStart++) {
                        buffer.Append('M');
                     }
                  }
                  break;
               }
         // "[h", "[m" or "[s" start an elapsed-time token and make IsTimeZoneAware true; other
         // brackets are copied through class938_0.method_8.
         case '[': {
                  if (start + 1 < end) {
                     int unit = -1;
                     char next = pattern[start + 1];
                     switch (next) {
                     case 'H':
                     case 'h': {
                              unit = 0;
                              break;
                           }
                     case 'M':
                     case 'm': {
                              unit = 1;
                              break;
                           }
                     case 'S':
                     case 's': {
                              unit = 2;
                              break;
                           }
                     }
                     if (unit > -1) {
                        this.timeZoneAware = true;
                        start += 2;
                        int unitStart = start;
                        for (; start < end; start++) {
                           if (pattern[start] == ']') {
                              break;
                           }
                        }
                        start++;
                        // The count is the number of unit letters: "[hh]" gives 2 and "[h]" gives
                        // 1.
                        this.AddToken(items, positionList, buffer, inTime, inNumber, new ElapsedTimeToken(this.class938_0, null, null, unit, start - unitStart));
                        inTime = false;
                        inNumber = false;
                        break;
                     }
                  }
                  start = this.class938_0.method_8(pattern, start, end, buffer, false);
                  break;
               }
         // Recognizes a two-character, slash-separated AM/PM pair made from this character and the
         // UnitConversion characters; otherwise the character is kept as text.
         case '上': {
                  if (start + 4 < pattern.Length && pattern[start + 1] == UnitConversion.char_10[1] && pattern[start + 2] == '/' && pattern[start + 3] == UnitConversion.char_11[0] && pattern[start + 4] == UnitConversion.char_11[1]) {
                     this.AddToken(items, positionList, buffer, inTime, inNumber, new AmPmToken(this.class938_0, null, null, new string(pattern, start, 2), new string(pattern, start + 3, 2)));
                     inTime = false;
                     inNumber = false;
                     this.SetFlag(128, true);
                     start += 5;
                  } else {
                     buffer.Append(pattern[start]);
                     start++;
                  }
                  break;
               }
         default: {
                  start = this.AppendEscaped(pattern, start, end, buffer);
                  break;
               }
         }
      }
      // Flushes what remains: a date run or conditional section becomes its own part, and other
      // trailing text becomes the suffix of the last item, or the only item when there is none.
      if (inTime) {
         items.Add(buffer.ToString());
      } else if (inNumber) {
         this.AddConditionalPart(items, positionList, buffer);
         inNumber = false;
      } else if (buffer.Length > 0) {
         if (items.Count > 0) {
            ((AffixNode)items[items.Count - 1]).Suffix = this.Unquote(buffer);
         } else {
            items.Add(buffer.ToString());
         }
      }
      if (items.Count > 0) {
         this.parts = new IRecordFormatter[items.Count];
         for (int n = 0; n < this.parts.Length; n++) {
            if (items[n] is string) {
               string text = (string)items[n];
               char[] chars = text.ToCharArray();
               // The letter pair handed to smethod_2 depends on whether an AM/PM marker was seen
               // (flag 128); the text is rebuilt only when it returns true.
               if (this.HasFlag(128)) {
                  if (TextFormatBase.smethod_2(chars, 0, chars.Length, 'H', 'h')) {
                     text = new string(chars);
                  }
               } else if (TextFormatBase.smethod_2(chars, 0, chars.Length, 'h', 'H')) {
                  text = new string(chars);
               }
               this.parts[n] = new LocaleDateFormat(this.class938_0, text, false);
               // Any plain date run allows negative dates; otherwise a token part of kind Text2
               // can allow them through its own setting.
               this.negativeDateAllowed = true;
            } else {
               this.parts[n] = (IRecordFormatter)items[n];
               if (!this.negativeDateAllowed && this.parts[n].GetMode() == FormatPartKind.Text2) {
                  this.negativeDateAllowed = ((DateFormatBase)this.parts[n]).IsNegativeDateAllowed();
               }
            }
         }
      }
      if (positionList.Count > 0) {
         this.positions = new int[positionList.Count];
         for (int s = 0; s < this.positions.Length; s++) {
            this.positions[s] = (int)positionList[s];
         }
      }
      // The limit is only needed when rounding is active.
      if (this.roundingMilliseconds > 0) {
         this.roundingLimit = DateTime.MaxValue.AddMilliseconds(-this.roundingMilliseconds);
      }
   }

   /// <summary>
   /// Closes what buffer holds before appending the token: a date run becomes a string item, a
   /// conditional section becomes a part, and other text becomes the token's prefix.
   /// </summary>
   private void AddToken(ArrayList items, ArrayList positionList, StringBuilder buffer, bool inTime, bool inNumber, AffixNode token) {
      if (inTime) {
         items.Add(buffer.ToString());
         buffer.Length = 0;
      } else if (inNumber) {
         this.AddConditionalPart(items, positionList, buffer);
      } else if (buffer.Length > 0) {
         token.Prefix = this.Unquote(buffer);
      }
      items.Add(token);
   }

   /// <summary>
   /// Turns buffer into a conditional part, clears buffer, and adds the part's positions to the
   /// shared list.
   /// </summary>
   private void AddConditionalPart(ArrayList items, ArrayList positionList, StringBuilder buffer) {
      ConditionalPartBase part = new ConditionalPartBase(this.class938_0, buffer.ToString());
      buffer.Length = 0;
      items.Add(part);
      foreach (int position in part.GetPositions()) {
         positionList.Add(position);
      }
   }

   /// <summary>
   /// Removes double quotes around quoted spans and backslashes before escaped characters, then
   /// empties buffer and returns the text; an unclosed quote keeps the rest as is.
   /// </summary>
   private string Unquote(StringBuilder buffer) {
      for (int c = 0; c < buffer.Length; c++) {
         char current = buffer[c];
         if (current != '"') {
            if (current == '\\') {
               buffer.Remove(c, 1);
            }
         } else {
            buffer.Remove(c, 1);
            for (; c < buffer.Length; c++) {
               if (buffer[c] == '"') {
                  break;
               }
            }
            if (c == buffer.Length) {
               continue;
            }
            buffer.Remove(c, 1);
            // Steps back so the loop's increment lands on the character after the closing quote.
            c--;
         }
      }
      string text = buffer.ToString();
      buffer.Length = 0;
      return text;
   }

   public override bool IsTimeZoneAware() {
      return this.timeZoneAware;
   }

   public override bool IsNegativeDateAllowed() {
      return this.negativeDateAllowed;
   }

   public override FormatPartKind GetElementKind() {
      return FormatPartKind.Text2;
   }

   /// <summary>
   /// Passes settings on to each part in order.
   /// </summary>
   public override void WriteTo(FormatSettings2 settings) {
      IRecordFormatter[] formatters = this.parts;
      for (int i = 0; i < formatters.Length; i++) {
         formatters[i].Configure(settings);
      }
   }
}
