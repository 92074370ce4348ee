/*
 * Turns a number format with a slash into separate nodes for an optional whole-number part, a
 * numerator and a denominator, then formats and rounds doubles as a whole part plus a fraction.
 * Parsing makes two passes over a copy of the pattern: the first finds where the whole part ends
 * and where the slash is, and whether '?' alignment is used; the second builds one node per part.
 * The denominator field igp holds a fixed denominator when positive, or minus the count of
 * denominator placeholders otherwise. The formatting methods read only the fields that parsing
 * set, so parsing must run first.
 */
using System;
using System.Collections;
using System.Text;

internal class NumberFormatParser : FormatNode
{
    internal NumberFormatParser(FormatContext context, string format)
      : base(context, format)
    {
    }

    internal override int[] Indexes()
    {
      return this.ign;
    }

    /// <summary>
    /// Runs the pattern through igh into a new buffer and then parses that copy, so chars, index
    /// and end are reassigned to the copy before any scanning starts.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(char[] chars, int index, int end)
    {
      StringBuilder builder = new StringBuilder(end - index);
      igh(chars, index, end, builder);
      chars = builder.ToString().ToCharArray();
      index = 0;
      end = chars.Length;
      builder.Length = 0;
      // integerEnd stays -1 unless a digit placeholder follows other characters that come after an
      // earlier placeholder; that earlier placeholder's end becomes the end of the whole-number
      // part.
      int integerEnd = -1;
      int slashIndex = -1;
      int marker = -1;
      bool alignNumerator = false;
      bool aligned = false;
      bool leadingPadded = false;
      while (index < end)
      {
        switch (chars[index])
        {
          case '#':
          case '0':
            if (marker > 0 && marker < index)
            {
              integerEnd = marker;
              alignNumerator = false;
            }
            ++index;
            marker = index;
            break;
          // Once a slash is seen, this pass always ends. If '?' was pending and a whole part
          // exists, alignment is on; otherwise the denominator is scanned to see whether '?'
          // placeholders come before any '#' or '0'.
          case '/':
            slashIndex = index;
            if (integerEnd < 0)
            {
              alignNumerator = false;
              index = end;
            }
            else if (alignNumerator)
            {
              aligned = true;
              index = end;
            }
            else
            {
              ++index;
              marker = -1;
              leadingPadded = true;
              while (index < end)
              {
                char next = chars[index];
                if (next == '#' || next == '0')
                {
                  ++index;
                  marker = index;
                  if (!aligned)
                    leadingPadded = false;
                }
                else if (next == '?')
                {
                  aligned = true;
                  ++index;
                  marker = index;
                }
                else if (marker <= -1)
                  index = FormatConverter.evz(chars, index, end);
                else if (chars[index] > '0' && chars[index] <= '9')
                {
                  ++index;
                  marker = index;
                }
                else
                  index = end;
              }
              // alignNumerator is left true only when the denominator used '?' and no '#' or '0'
              // came before the first '?'.
              if (aligned && leadingPadded)
                alignNumerator = true;
            }
            break;
          case '?':
            if (marker > 0 && marker < index)
              integerEnd = marker;
            alignNumerator = true;
            ++index;
            marker = index;
            break;
          default:
            index = FormatConverter.evz(chars, index, end);
            break;
        }
      }
      bool plain = true;
      bool hasZero = false;
      StringBuilder alignedBuilder = null;
      bool alignedPlain = true;
      ArrayList indexes = new ArrayList();
      marker = -1;
      index = 0;
      // The whole-number part is built only if the first pass found its end; otherwise igj stays
      // null and values are shown as a plain fraction.
      if (integerEnd > -1)
      {
        builder.Length = 0;
        while (index < integerEnd)
        {
          switch (chars[index])
          {
            case '#':
              // A placeholder that is split from the one before it by other characters makes the
              // part non-plain. So does any '*', '_' or '?'. Non-plain parts become FormatLiteral
              // nodes and add their indexes.
              if (marker > -1 && marker < index)
                plain = false;
              // After a '0' has been seen, a later '#' is written as '0', so "0#" becomes "00".
              builder.Append(hasZero ? '0' : '#');
              marker = index + 1;
              ++index;
              break;
            case '*':
            case '_':
              plain = false;
              builder.Append(chars[index]);
              ++index;
              // '*' and '_' take the next character with them as a two-character unit, as long as
              // one remains.
              if (index < end)
              {
                builder.Append(chars[index]);
                ++index;
              }
              break;
            case '0':
              if (marker > -1 && marker < index)
                plain = false;
              hasZero = true;
              builder.Append('0');
              marker = index + 1;
              ++index;
              break;
            case '?':
              builder.Append('?');
              plain = false;
              marker = index + 1;
              ++index;
              break;
            case '[':
              index = this.evw.adjl(chars, index, end, builder, false);
              break;
            default:
              index = evy(chars, index, end, builder);
              break;
          }
        }
        // The aligned copy is the whole part with a trailing space. Below, the numerator and
        // denominator add width-only text to it, so a whole-number result can be padded to the
        // width a fraction would have.
        if (aligned)
        {
          alignedBuilder = new StringBuilder(chars.Length);
          alignedBuilder.Append(builder.ToString());
          // With no '0' placeholder, the character at integerEnd - 1 becomes '0', so a whole part
          // of zero still prints a digit.
          if (!hasZero)
            alignedBuilder[integerEnd - 1] = '0';
          alignedBuilder.Append(' ');
          alignedPlain = plain;
        }
        else if (!hasZero)
          builder[integerEnd - 1] = '0';
        if (plain)
        {
          this.igj = new ExponentFormatter(this.evw, builder.ToString());
        }
        else
        {
          FormatLiteral integerNode = new FormatLiteral(this.evw, builder.ToString());
          this.AddIndexes(integerNode.Indexes(), indexes);
          this.igj = integerNode;
          this.igo = integerNode.Indexes();
        }
      }
      plain = true;
      hasZero = false;
      builder.Length = 0;
      marker = -1;
      // The numerator runs from the end of the whole part (or from 0) up to the slash. Here '#' is
      // not copied at first; its position is stored as a negative marker so that a '0' can be
      // inserted there later if needed.
      while (index < slashIndex)
      {
        switch (chars[index])
        {
          case '#':
            if (hasZero)
              builder.Append('0');
            else
              marker = -builder.Length - 2;
            ++index;
            break;
          case '*':
          case '_':
            plain = false;
            builder.Append(chars[index]);
            if (alignNumerator)
            {
              alignedPlain = false;
              alignedBuilder.Append(chars[index]);
            }
            ++index;
            if (index < end)
            {
              builder.Append(chars[index]);
              if (alignNumerator)
                alignedBuilder.Append(chars[index]);
              ++index;
            }
            break;
          case '0':
            hasZero = true;
            builder.Append('0');
            if (alignNumerator)
            {
              alignedPlain = false;
              alignedBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
            }
            ++index;
            break;
          case '?':
            builder.Append('?');
            plain = false;
            if (alignNumerator)
              alignedBuilder.Append(' ');
            marker = builder.Length;
            ++index;
            break;
          case '[':
            index = this.evw.adjl(chars, index, end, builder, false);
            break;
          default:
            if (alignNumerator)
            {
              alignedPlain = false;
              this.AppendAligned(chars, index, end, alignedBuilder);
            }
            index = evy(chars, index, end, builder);
            break;
        }
      }
      // With no '0' in the numerator, one digit is forced. Pattern "??" gives marker 2, so the
      // result is "?0". Pattern "#" gives marker -2, so "0" is inserted at 0.
      if (!hasZero)
      {
        if (marker > 0)
          builder[marker - 1] = '0';
        else if (marker < -1)
          builder.Insert(-marker - 2, '0');
      }
      if (plain)
      {
        this.igl = new ExponentFormatter(this.evw, builder.ToString());
      }
      else
      {
        FormatLiteral numeratorNode = new FormatLiteral(this.evw, builder.ToString());
        this.AddIndexes(numeratorNode.Indexes(), indexes);
        this.igl = numeratorNode;
      }
      if (alignNumerator)
        alignedBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
      plain = true;
      hasZero = false;
      builder.Length = 0;
      marker = -1;
      this.igp = 0;
      int placeholders = 0;
      // Steps past the slash itself before reading the denominator.
      ++index;
      while (index < end)
      {
        switch (chars[index])
        {
          case '#':
            // A placeholder that is split from the previous one by other characters is not
            // counted. The string from RecordTableEnumerator.b is appended in its place.
            if (marker > -1 && marker < index)
            {
              builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
            }
            else
            {
              builder.Append(hasZero ? '0' : '#');
              ++placeholders;
              marker = index + 1;
            }
            ++index;
            break;
          case '*':
          case '_':
            plain = false;
            builder.Append(chars[index]);
            if (aligned)
            {
              alignedPlain = false;
              alignedBuilder.Append(chars[index]);
            }
            ++index;
            if (index < end)
            {
              builder.Append(chars[index]);
              if (aligned)
                alignedBuilder.Append(chars[index]);
              ++index;
            }
            break;
          case '0':
            if (marker > -1 && marker < index)
            {
              builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
            }
            else
            {
              hasZero = true;
              builder.Append('0');
              ++placeholders;
              // A '0' that directly follows fixed digits multiplies the fixed denominator. For
              // "/100", '1' sets igp to 1, and each '0' multiplies it by 10, giving 100.
              if (this.igp > 0)
                this.igp *= 10;
              marker = index + 1;
            }
            if (aligned)
            {
              alignedPlain = false;
              alignedBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
            }
            ++index;
            break;
          case '?':
            if (marker > -1 && marker < index)
            {
              builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
            }
            else
            {
              builder.Append('?');
              ++placeholders;
              plain = false;
              if (aligned)
                alignedBuilder.Append(' ');
              marker = index + 1;
            }
            ++index;
            break;
          case '[':
            index = this.evw.adjl(chars, index, end, builder, false);
            break;
          default:
            // Digits 1 to 9 build a fixed denominator only at the start or right after another
            // digit. For "16", '1' gives 1 and '6' gives 1*10+6 = 16.
            if ((marker < 0 || marker == index) && chars[index] > '0' && chars[index] <= '9')
            {
              if (this.igp > 0)
                this.igp = this.igp * 10 + (chars[index] - '0');
              else
                this.igp = chars[index] - '0';
              builder.Append(chars[index]);
              marker = index + 1;
              ++index;
            }
            else
            {
              if (aligned && marker > -1)
              {
                alignedPlain = false;
                this.AppendAligned(chars, index, end, alignedBuilder);
              }
              index = evy(chars, index, end, builder);
            }
            break;
        }
      }
      // A fixed denominator uses a TemplateTokenizer. Otherwise the node is built from the
      // placeholder pattern, and igp becomes minus the placeholder count, so two placeholders give
      // -2.
      if (this.igp != 0)
        this.igm = new TemplateTokenizer(this.evw, builder.ToString());
      else
        this.igm = this.CreateDenominatorNode(plain, builder, indexes);
      if (this.igp == 0)
        this.igp = -placeholders;
      // ign stays null when no part gave any indexes; Indexes() then returns null.
      if (indexes.Count > 0)
      {
        this.ign = new int[indexes.Count];
        for (int i = 0; i < this.ign.Length; ++i)
          this.ign[i] = (int) indexes[i];
      }
      // igk is what whole-number results are formatted with: the aligned copy when '?' alignment
      // is on, otherwise the same node as the whole part.
      if (aligned)
      {
        if (alignedPlain)
        {
          this.igk = new ExponentFormatter(this.evw, alignedBuilder.ToString());
        }
        else
        {
          FormatLiteral alignedNode = new FormatLiteral(this.evw, alignedBuilder.ToString());
          this.igo = alignedNode.Indexes();
          this.igk = alignedNode;
        }
      }
      else if (this.igj != null)
      {
        this.igk = this.igj;
      }
    }

    /// <summary>
    /// Adds only width-reserving text to the aligned builder and never moves the caller's index;
    /// the caller still calls evy to advance. Each literal character, whether quoted, escaped with
    /// a backslash or bare, is written as '_' followed by that character.
    /// </summary>
    private void AppendAligned(char[] chars, int index, int end, StringBuilder builder)
    {
      char ch = chars[index];
      if ('"' == ch)
      {
        ++index;
        while (index < end)
        {
          if ('"' == chars[index])
            return;
          builder.Append('_');
          builder.Append(chars[index]);
          ++index;
        }
      }
      else if ('\\' == ch)
      {
        builder.Append('_');
        ++index;
        if (index < end)
          builder.Append(chars[index]);
      }
      else
      {
        builder.Append('_');
        builder.Append(chars[index]);
      }
    }

    /// <summary>
    /// Returns ExponentFormatter for a plain pattern, otherwise a FormatGroup whose indexes are
    /// added to the shared list. The builder is cleared in both cases.
    /// </summary>
    private FormatNode CreateDenominatorNode(bool plain, StringBuilder builder, ArrayList indexes)
    {
      FormatNode node;
      if (plain)
      {
        node = new ExponentFormatter(this.evw, builder.ToString());
      }
      else
      {
        FormatGroup group = new FormatGroup(this.evw, builder.ToString());
        this.AddIndexes(group.Indexes(), indexes);
        node = group;
      }
      builder.Length = 0;
      return node;
    }

    private void AddIndexes(int[] source, ArrayList target)
    {
      if (source == null)
        return;
      for (int index = 0; index < source.Length; ++index)
        target.Add(source[index]);
    }

    /// <summary>
    /// Rounds a value to the nearest multiple of 1/denominator and keeps the sign; zero returns
    /// zero. With igp = 4, 2.3 gives floor(9.2 + 0.5) / 4 = 2.25. Without a fixed denominator, the
    /// denominator is chosen from the fractional part only.
    /// </summary>
    protected override double __n5feceb66ffc86f38d952786c(double value)
    {
      if (0.0 == value)
        return 0.0;
      bool negative = value < 0.0;
      if (negative)
        value = -value;
      int denominator;
      if (this.igp > 0)
        denominator = this.igp;
      else
        denominator = this.FindDenominator(value - Math.Floor(value));
      value = Math.Floor(value * denominator + 0.5) / denominator;
      return !negative ? value : -value;
    }

    internal override void __n5feceb66ffc86f38d952786c(FormatContext2 context, double value, FormatResult3 result)
    {
      StringBuilder builder = new StringBuilder();
      bool negative = value < 0.0;
      if (negative)
        value = -value;
      double whole = Math.Floor(value);
      double numerator = 0.0;
      int denominator;
      // With a whole-number part, only the fraction is kept for the numerator, and an exact whole
      // number is printed with no fraction.
      if (this.igj != null)
      {
        value -= whole;
        if (value == 0.0)
        {
          this.FormatWhole(context, negative ? -whole : whole, result, builder);
          return;
        }
      }
      if (this.igp > 0)
      {
        numerator = value * this.igp;
        // A scaled numerator of 32767.5 or more ends formatting with the result of context.alzc()
        // and writes no digits.
        if (numerator >= 32767.5)
        {
          result.adiv(context.alzc());
          return;
        }
        if (this.igj != null)
        {
          int rounded = (int) (numerator + 0.5);
          if (rounded == 0)
          {
            this.FormatWhole(context, negative ? -whole : whole, result, builder);
            return;
          }
          // A fraction that rounds up to the full denominator carries into the whole part. With
          // /8, 2.97 gives 0.97*8 = 7.76, which rounds to 8, so 3 is printed. Without a whole part
          // the numerator includes the whole value, so 2.5 with /4 has numerator 10.
          if (rounded == this.igp)
          {
            this.FormatWhole(context, negative ? -whole - 1.0 : whole + 1.0, result, builder);
            return;
          }
        }
        denominator = this.igp;
      }
      else
      {
        if (value != 0.0)
        {
          // Value is already the fraction when a whole part exists; otherwise the fractional part
          // is taken here. The numerator is still value times denominator.
          denominator = this.FindDenominator(this.igj != null ? value : value - whole);
          numerator = value * denominator;
        }
        else
        {
          numerator = 0.0;
          denominator = 1;
        }
        int rounded = (int) (numerator + 0.5);
        if (rounded == 0)
        {
          if (this.igj != null)
          {
            this.FormatWhole(context, negative ? -whole : whole, result, builder);
            return;
          }
          // Without a whole part, a numerator that rounds to 0 keeps its unrounded value over
          // denominator 1, and one that rounds to the denominator becomes 1/1.
          denominator = 1;
        }
        else if (rounded == denominator)
        {
          if (this.igj != null)
          {
            this.FormatWhole(context, negative ? -whole - 1.0 : whole + 1.0, result, builder);
            return;
          }
          numerator = 1.0;
          denominator = 1;
        }
      }
      int position = 0;
      if (this.ign != null)
        result.adiv(this.ign);
      // The sign goes before the whole part, and negative is then cleared so the numerator is not
      // negated too. Positions returned by each call are passed on so that later parts append
      // after earlier ones.
      if (this.igj != null)
      {
        if (negative)
          builder.Append('-');
        position = __n5feceb66ffc86f38d952786c(result, ((FormatConverter) this.igj).__n5feceb66ffc86f38d952786c(context, TypeCode.Double, whole), builder, 0);
        negative = false;
      }
      position = __n5feceb66ffc86f38d952786c(result, ((FormatConverter) this.igl).__n5feceb66ffc86f38d952786c(context, TypeCode.Double, negative ? -numerator : numerator), builder, position);
      builder.Append('/');
      if (this.igm != null)
        position = __n5feceb66ffc86f38d952786c(result, this.igm.__n5feceb66ffc86f38d952786c(context, TypeCode.Int32, denominator), builder, position);
      result.adiv(ErrorCode.Number, builder.ToString().ToCharArray());
    }

    /// <summary>
    /// Called only when igj is set. igk is then never null, because alignment can only be turned on
    /// when a whole part exists.
    /// </summary>
    private void FormatWhole(FormatContext2 context, double value, FormatResult3 result, StringBuilder builder)
    {
      result.adiv(this.igo);
      __n5feceb66ffc86f38d952786c(result, ((FormatConverter) this.igk).__n5feceb66ffc86f38d952786c(context, TypeCode.Double, value), builder, 0);
      result.adiv(ErrorCode.Number, builder.ToString().ToCharArray());
    }

    /// <summary>
    /// Tries each denominator from 2 to 10^(-igp) - 1 and keeps the one whose multiple of the
    /// fraction is closest to an integer. The strict &lt; keeps the smallest one on ties. For 0.75
    /// with two placeholders, 2 gives error 0.5, 3 gives 0.25 and 4 gives 0, so 4 is returned. With
    /// no placeholders the limit is 1, the loop never runs, and 2 is returned.
    /// </summary>
    private int FindDenominator(double fraction)
    {
      int limit = (int) Math.Pow(10.0, (double) -this.igp);
      int best = 2;
      double bestError = 1.0;
      for (int denominator = 2; denominator < limit; ++denominator)
      {
        double error = fraction * denominator;
        error -= Math.Floor(error);
        if (!(error < 0.5))
          error = 1.0 - error;
        if (error < bestError)
        {
          bestError = error;
          best = denominator;
        }
      }
      return best;
    }

    /// <summary>
    /// Passes the info to the numerator and denominator nodes only; the whole-number node is not
    /// passed the info.
    /// </summary>
    public override void __n5feceb66ffc86f38d952786c(FormatInfo info)
    {
      this.igl.__n4523540f1504cd17100c4835(info);
      this.igm.__n4523540f1504cd17100c4835(info);
    }
}
