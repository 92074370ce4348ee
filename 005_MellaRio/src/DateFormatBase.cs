/*
 * Date formatting turns doubles, ints and DateTime values into date text, first rewriting the
 * pattern letters and recording in a bit mask which date and time parts it holds. FormatValue
 * routes each value type to a date path. Numeric serials are turned into a DateTime through
 * method_2 and then go to FormatDateTime, which subclasses override to build the text.
 * ConvertPattern normalizes letters such as month-versus-minute 'm' and some culture-specific
 * letters, setting flags on short_9 as it goes. ExpandPattern and the AppendEscaped/AppendLiteral
 * overrides handle the literal text between date letters.
 */
using System;
using System.Text;

/// <summary>
/// Base for date formatters; subclasses override FormatDateTime, IsTimeZoneAware and
/// IsNegativeDateAllowed to change how a value is turned into text.
/// </summary>
internal abstract class DateFormatBase : TextFormatBase, IRecordFormatter {
   internal DateFormatBase(Container container, string pattern): base(container, pattern) {
      
   }



   /// <summary>
   /// Double, Int32 and DateTime take the date paths; any other type goes to the base formatter
   /// and, only if that leaves the result Unset, on to method_0.
   /// </summary>
   public override FormatResult4 FormatValue(FormatArgs args, TypeCode typeCode, object value) {
      switch (typeCode) {
      case System.TypeCode.Double: {
            return this.FormatNumber(args, (double)value);
         }
      case System.TypeCode.Int32: {
            // The int widens to double, so integer serials follow the same path as fractional
            // ones.
            return this.FormatNumber(args, (int)value);
         }
      }
      if (typeCode == System.TypeCode.DateTime) {
         return this.FormatDate(args, (DateTime)value);
      }
      FormatResult4 result = base.FormatValue(args, typeCode, value);
      if (result.method_6() != FormatPartKind.Unset) {
         return result;
      }
      this.method_0(value, typeCode, result);
      return result;
   }

   /// <summary>
   /// The base step runs first; a result already carrying a kind is returned unchanged. Here no
   /// date text is produced, so overrides supply it. applyRounding is not read at this level.
   /// </summary>
   internal virtual FormatResult4 FormatDateTime(FormatArgs args, DateTime date, double serial, bool applyRounding) {
      FormatResult4 result = base.FormatValue(args, System.TypeCode.DateTime, date);
      if (result.method_6() != FormatPartKind.Unset) {
         return result;
      }
      // A negative serial only reaches method_4 when the formatter allows negative dates.
      if (serial < 0 && this.IsNegativeDateAllowed()) {
         result.method_4(args.method_2());
         return result;
      }
      return result;
   }

   /// <summary>
   /// Only formatters reporting IsTimeZoneAware compute a serial through method_3; all others pass
   /// serial 0, so the negative-serial branch never fires for DateTime input.
   /// </summary>
   private FormatResult4 FormatDate(FormatArgs args, DateTime date) {
      return this.FormatDateTime(args, date, (!this.IsTimeZoneAware()) ? 0 : this.method_3(date), true);
   }

   /// <summary>
   /// Serials above the fixed limit are not converted to a date: they are formatted as a plain
   /// double and then passed through method_4.
   /// </summary>
   private FormatResult4 FormatNumber(FormatArgs args, double serial) {
      if (serial > 2.958465999994E+06) {
         FormatResult4 result = base.FormatValue(args, System.TypeCode.Double, serial);
         result.method_4(args.method_2());
         return result;
      }
      // Negative serials, or any serial when negative dates are not allowed, become
      // DateTime.MinValue while the raw serial still travels alongside it.
      return this.FormatDateTime(args, (!this.IsNegativeDateAllowed() || serial < 0) ? DateTime.MinValue : this.method_2(serial), serial, true);
   }

   /// <summary>
   /// Two passes: ConvertPattern writes the normalized pattern onto the end of output, that tail is
   /// read back and cut off, then re-emitted so that spans found at 'A'/'a' go to smethod_17 and
   /// all else goes through AppendLiteral. Text already in output before the call is kept.
   /// </summary>
   protected void ExpandPattern(char[] pattern, int start, int end, StringBuilder output) {
      int offset = output.Length;
      this.ConvertPattern(pattern, start, end, output);
      pattern = output.ToString().Substring(offset).ToCharArray();
      output.Length = offset;
      start = 0;
      end = pattern.Length;
      while (start < end) {
         char current = pattern[start];
         if (current == 'A' || current == 'a') {
            int stop = DateFormatter.smethod_10(pattern, start, end);
            if (stop > start) {
               DateFormatter.smethod_17(output, pattern, start, stop);
               start = stop;
               continue;
            }
         }
         start = this.AppendLiteral(pattern, start, end, output);
      }
   }

   /// <summary>
   /// Normalizes pattern letters into output and sets flags on the way: 1 for year output, 2 for
   /// month, 4 for day, 8 for hour, 16 for minute, 32 for second, 64 for a 3+ letter month, 128 for
   /// an AM/PM marker. monthPos holds the output index of the latest 1–2 letter M run that could
   /// still be minutes, or -1 when none is pending.
   /// </summary>
   protected void ConvertPattern(char[] pattern, int start, int end, StringBuilder output) {
      int monthPos;
      char previous;
      bool minutesSeen;
      char current;
      int length;
      char next, monthChar;
      bool isMinute;
      int repeat;
      monthPos = -1;
      previous = ' ';
      minutesSeen = false;
      // previous keeps the last of 'd', 'h', 'y' or 's' seen; escaped text does not change it, so
      // in "h:mm" the minutes still follow 'h'.
      while (start < end) {
         current = pattern[start];
         switch (current) {
         case 'A':
         case 'a': {
                  output.Append(current);
                  break;
               }
         case 'B':
         case 'b': {
                  if (CultureFactory.smethod_2(30, this.class938_0.method_2().method_10())) {
                     output.Append('y');
                     this.SetFlag(1, true);
                  } else {
                     output.Append(current);
                  }
                  break;
               }
         // A day, hour or year letter settles any pending M run as a month.
         case 'D':
         case 'd': {
                  if (monthPos > -1) {
                     this.SetFlag(2, true);
                  }
                  monthPos = -1;
                  output.Append('d');
                  previous = 'd';
                  this.SetFlag(4, true);
                  break;
               }
         // A whole run of 'e' letters collapses to a single "yyyy".
         case 'E':
         case 'e': {
                  output.Append("yyyy");
                  this.SetFlag(1, true);
                  start++;
                  for (; start < end; start++) {
                     if (pattern[start] != 'e' && pattern[start] != 'E') {
                        break;
                     }
                  }
                  continue;
               }
         case 'G':
         case 'g': {
                  if (CultureFactory.smethod_2(16, this.class938_0.method_2().method_10())) {
                     output.Append('d');
                     this.SetFlag(4, true);
                  } else {
                     this.SetFlag(256, true);
                     output.Append(current);
                  }
                  break;
               }
         case 'H':
         case 'h': {
                  if (monthPos > -1) {
                     this.SetFlag(2, true);
                  }
                  monthPos = -1;
                  previous = current;
                  output.Append(current);
                  this.SetFlag(8, true);
                  break;
               }
         case 'J': {
                  if (CultureFactory.smethod_2(7, this.class938_0.method_2().method_10())) {
                     output.Append('y');
                     this.SetFlag(1, true);
                  } else {
                     output.Append(current);
                  }
                  break;
               }
         case 'T': {
                  if (CultureFactory.smethod_2(7, this.class938_0.method_2().method_10())) {
                     output.Append('d');
                     this.SetFlag(4, true);
                  } else {
                     output.Append(current);
                  }
                  break;
               }
         case 'M':
         case 'm': {
                  // Matches the "M/PM" tail of "AM/PM" after the 'A' case has emitted the 'A'; the
                  // four characters are copied as they are.
                  if (start > 0 && start + 3 < end && pattern[start + 1] == '/' && (pattern[start - 1] == 'a' || pattern[start - 1] == 'A') && (pattern[start + 2] == 'p' || pattern[start + 2] == 'P') && (pattern[start + 3] == 'm' || pattern[start + 3] == 'M')) {
                     output.Append(pattern, start, 4);
                     start += 4;
                     this.SetFlag(128, true);
                     continue;
                  }
                  // monthPos briefly holds the run start and then the run length, before it is
                  // reused for the pending output index.
                  monthPos = start;
                  start++;
                  for (; start < end; start++) {
                     next = pattern[start];
                     if (next != 'M' && next != 'm') {
                        break;
                     }
                  }
                  monthPos = start - monthPos;
                  switch (monthPos) {
                  case 1:
                  case 2: {
                           monthChar = 'M';
                           isMinute = false;
                           // After 'h' an M run always means minutes; after 's' only the first
                           // such run does, so "ss:mm" gives minutes but a later run is a month.
                           switch (previous) {
                           case 's': {
                                 if (!minutesSeen) {
                                    monthChar = 'm';
                                    minutesSeen = true;
                                    this.SetFlag(16, true);
                                 }
                                 isMinute = true;
                                 break;
                              }
                           case 'H':
                           case 'h': {
                                 monthChar = 'm';
                                 minutesSeen = true;
                                 isMinute = true;
                                 this.SetFlag(16, true);
                                 break;
                              }
                           }
                           for (repeat = 0; repeat < monthPos; repeat++) {
                              output.Append(monthChar);
                           }
                           if (isMinute) {
                              monthPos = -1;
                           } else {
                              // For a month run this points at its first letter in output, so a
                              // following 's' can rewrite it; e.g. "mm:ss" first emits "MM", then
                              // 's' rewrites it to "mm".
                              monthPos = output.Length - monthPos;
                           }
                           break;
                        }
                  // Runs of 3 and 5 map to fixed forms; the default case covers 4 and 6 or more,
                  // which all become "MMMM".
                  case 3: {
                           monthPos = -1;
                           output.Append("MMM");
                           this.SetFlag(2, true);
                           this.SetFlag(64, true);
                           break;
                        }
                  default: {
                           monthPos = -1;
                           output.Append("MMMM");
                           this.SetFlag(2, true);
                           this.SetFlag(64, true);
                           break;
                        }
                  case 5: {
                           monthPos = -1;
                           output.Append("MMMMM");
                           this.SetFlag(2, true);
                           this.SetFlag(64, true);
                           break;
                        }
                  }
                  continue;
               }
         case 'R':
         case 'r': {
                  // Under either culture check, a run of 'r' collapses to "yyyy"; otherwise the
                  // letter is copied.
                  if (!CultureFactory.smethod_2(17, this.class938_0.method_2().method_10()) && !CultureFactory.smethod_2(2052, this.class938_0.method_2().method_10())) {
                     output.Append(current);
                     break;
                  }
                  output.Append("yyyy");
                  this.SetFlag(1, true);
                  start++;
                  for (; start < end; start++) {
                     if (pattern[start] != 'r' && pattern[start] != 'R') {
                        break;
                     }
                  }
                  continue;
               }
         case 'S':
         case 's': {
                  // Rewrites the pending month run to minutes from its recorded index, stopping at
                  // the first non-'M' character.
                  if (monthPos > -1) {
                     for (length = output.Length; monthPos < length; monthPos++) {
                        if (output[monthPos] != 'M') {
                           break;
                        }
                        output[monthPos] = 'm';
                        this.SetFlag(16, true);
                     }
                     monthPos = -1;
                     minutesSeen = true;
                  }
                  previous = 's';
                  output.Append('s');
                  this.SetFlag(32, true);
                  break;
               }
         case 'Y':
         case 'y': {
                  if (monthPos > -1) {
                     this.SetFlag(2, true);
                  }
                  monthPos = -1;
                  output.Append('y');
                  previous = 'y';
                  this.SetFlag(1, true);
                  break;
               }
         // "[m" marks minutes as seen and "[h" counts as a preceding hour; the bracket text itself
         // is then escaped.
         case '[': {
                  if (start + 1 < end) {
                     next = pattern[start + 1];
                     switch (next) {
                     case 'M':
                     case 'm': {
                           minutesSeen = true;
                           this.SetFlag(16, true);
                           break;
                        }
                     case 'H':
                     case 'h': {
                           previous = next;
                           this.SetFlag(8, true);
                           break;
                        }
                     }
                  }
                  start = this.AppendEscaped(pattern, start, end, output);
                  continue;
               }
         case '\u0E14': {
                  if (CultureFactory.smethod_2(30, this.class938_0.method_2().method_10())) {
                     output.Append('M');
                     this.SetFlag(2, true);
                  } else {
                     output.Append(current);
                  }
                  break;
               }
         default: {
                  start = this.AppendEscaped(pattern, start, end, output);
                  continue;
               }
         }
         start++;
      }
      // An M run still pending at the end of the pattern is counted as a month.
      if (monthPos > -1) {
         this.SetFlag(2, true);
      }
   }

   /// <summary>
   /// Each character of a span found by smethod_10 is written with a backslash before it; an empty
   /// span falls back to the base rule.
   /// </summary>
   protected override int AppendEscaped(char[] pattern, int start, int end, StringBuilder output) {
      int stop = DateFormatter.smethod_10(pattern, start, end);
      if (stop > start) {
         for (; start < stop; start++) {
            output.Append('\\');
            output.Append(pattern[start]);
         }
         return start;
      }
      return base.AppendEscaped(pattern, start, end, output);
   }

   /// <summary>
   /// Spans from smethod_10 are copied verbatim; a '/' is replaced by the separator string obtained
   /// through class938_0, and anything else goes to the base rule.
   /// </summary>
   protected override int AppendLiteral(char[] pattern, int start, int end, StringBuilder output) {
      int stop = DateFormatter.smethod_10(pattern, start, end);
      if (stop > start) {
         output.Append(pattern, start, stop - start);
         return stop;
      }
      if (pattern[start] == '/') {
         output.Append(this.class938_0.method_2().method_11().method_6());
         start++;
      } else {
         start = base.AppendLiteral(pattern, start, end, output);
      }
      return start;
   }

   public virtual bool IsTimeZoneAware() {
      return false;
   }

   public virtual bool IsNegativeDateAllowed() {
      return true;
   }

   public override FormatPartKind GetElementKind() {
      return FormatPartKind.Text2;
   }

   /// <summary>
   /// Tests bits in the short_9 mask that SetFlag fills during pattern conversion; true if any bit
   /// of flag is set.
   /// </summary>
   internal bool HasFlag(short flag) {
      return (this.short_9 & flag) != 0;
   }

   /// <summary>
   /// Sets or clears the given bits; ConvertPattern only ever sets them.
   /// </summary>
   protected void SetFlag(short flag, bool value) {
      if (value) {
         this.short_9 |= flag;
      } else {
         this.short_9 &= (short)~flag;
      }
   }
}
