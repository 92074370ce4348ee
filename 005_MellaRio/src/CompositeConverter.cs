/*
 * Formats a value by picking one of several converters held in parallel with matching rules, and
 * falls back to a default converter when no rule accepts the value. Numbers are matched by their
 * value and dates by their serial number. Other types are either sent straight to the default or
 * matched through rule tests with options. The chosen converter builds the result, while empty
 * cases fill and return the gcz field rather than a new result.
 */
using System;
using System.Runtime.CompilerServices;

internal partial class CompositeConverter : CharComparer {
  internal CompositeConverter(FormatContext context, Converter2[] converters, ConversionRule[] rules, Converter2
  defaultConverter) : base(context, "") {
    // Rules are indexed by converter position, so the rules array needs at least as many entries
    // as the converters array.
    ajgj = converters;
    ajgk = rules;
    ajgl = defaultConverter;
  }

  protected override void Tokenize(char[] chars, int start, int length) {
  }

  [SpecialName]
  internal ConversionRule[] Rules() {
    return ajgk;
  }

  [SpecialName]
  internal Converter2[] Converters() {
    return ajgj;
  }

  [SpecialName]
  internal Converter2 DefaultConverter() {
    return ajgl;
  }

  internal double AdjustValue(double value) {
    if (value == 0d) {
      return 0d;
    }
    if (ajgj.Length < 2) {
      return value;
    }
    // With two or more converters, a positive value uses the first and a negative one the second
    // (for example, -3 goes to ajgj[1]). Only Number, Percent or Scientific kinds then change the
    // value.
    Converter2 converter = value > 0d ? ajgj[0] : ajgj[1];
    switch (converter.__nf5ca38f748a1d6eaf726b8a4()) {
    case ValueKind3.Number:
    case ValueKind3.Percent:
    case ValueKind3.Scientific:
      return ((FormatSection)converter).jpt(value);
    default:
      return value;
    }
  }

  public override ConversionResult FormatValue(CellWriter writer,
  TypeCode typeCode, object value) {
    // Int32, Double and DateTime always return from this switch, so only other types reach the
    // converter search below.
    switch (typeCode) {
    case TypeCode.Int32:
      return FormatNumber(writer, (double)(int)value);
    case TypeCode.Double:
      return FormatNumber(writer, (double)value);
    case TypeCode.DateTime:
      return FormatDate(writer, (DateTime)value);
    case TypeCode.String:
      if (StringHelper.agbg((string)value)) {
        gcz.aeug();
        gcz.aeuh(ValueKind3.General, value.ToString());
        return gcz;
      }
      break;
    }
    Converter2 converter = FindConverter(writer, typeCode, value);
    if (converter == null) {
      return GetEmptyResult();
    }
    // With exactly three converters plus a default, a General converter goes through
    // FormatValueCore with the flag set, as in FormatWith.
    if (ajgj.Length == 3 && ajgl != null && converter.__nf5ca38f748a1d6eaf726b8a4() == ValueKind3.General) {
      return ((NumberFormatter)converter).FormatValueCore(writer, typeCode, value, true);
    }
    return converter.FormatValue(writer, typeCode, value);
  }

  internal Converter2 FindConverter(CellWriter writer, double value) {
    for (int index = 0; index < ajgj.Length; index++) {
      // The first converter whose rule accepts the value wins, so rule order decides overlapping
      // ranges.
      if (ajgk[index].gcu(value)) {
        return ajgj[index];
      }
    }
    return ajgl;
  }

  internal Converter2 FindConverter(CellWriter writer, DateTime value) {
    double serial = base.__n5feceb66ffc86f38d952786c(value);
    for (int index = 0; index < ajgj.Length; index++) {
      if (ajgk[index].gcu(serial)) {
        return ajgj[index];
      }
    }
    return ajgl;
  }

  internal Converter2 FindConverter(CellWriter writer, TypeCode typeCode, object value) {
    switch (typeCode) {
    case TypeCode.Boolean:
    case TypeCode.String:
      // Booleans and strings skip the rule tests when a default exists; without one they fall
      // through to the loop.
      if (ajgl != null) {
        return ajgl;
      }
      break;
    case TypeCode.Int32:
      return FindConverter(writer, (double)(int)value);
    case TypeCode.Double:
      return FindConverter(writer, (double)value);
    case TypeCode.DateTime:
      return FindConverter(writer, (DateTime)value);
    }
    for (int index = 0; index < ajgj.Length; index++) {
      if (ajgk[index].gcu(typeCode, value, ConverterOptions.aeuy().nxv())) {
        return ajgj[index];
      }
    }
    return ajgl;
  }

  private ConversionResult FormatWith(Converter2 converter, CellWriter writer,
  TypeCode typeCode, object value) {
    if (converter.__nf5ca38f748a1d6eaf726b8a4() == ValueKind3.General) {
      return ((NumberFormatter)converter).FormatValueCore(writer, typeCode, value, true);
    }
    return converter.FormatValue(writer, typeCode, value);
  }

  private ConversionResult FormatDate(CellWriter writer, DateTime value) {
    double serial = base.__n5feceb66ffc86f38d952786c(value);
    Converter2 converter = FindConverter(writer, serial);
    if (converter == null) {
      return GetEmptyResult();
    }
    // A non-date converter formats the serial as a plain double, while a date converter gets both
    // the DateTime and its serial.
    if (converter.__nf5ca38f748a1d6eaf726b8a4() != ValueKind3.Date) {
      return FormatWith(converter, writer, TypeCode.Double, (object)serial);
    }
    return ((DateConverter)converter).__n5feceb66ffc86f38d952786c(writer, value, serial, true);
  }

  private ConversionResult FormatNumber(CellWriter writer, double value) {
    for (int index = 0; index < ajgj.Length; index++) {
      if (ajgk[index].gcu(value)) {
        // A matched rule formats the absolute value, so -5 is written from 5, whereas the default
        // converter below receives the signed value.
        double magnitude = value < 0d ? -value : value;
        return FormatWith(ajgj[index], writer, TypeCode.Double, (object)magnitude);
      }
    }
    if (ajgl == null) {
      return GetEmptyResult();
    }
    return FormatWith(ajgl, writer, TypeCode.Double, (object)value);
  }

  private ConversionResult GetEmptyResult() {
    gcz.aeug();
    gcz.aeuh(ValueKind3.General, "");
    return gcz;
  }

  [SpecialName]
  public override ValueKind3 Kind() {
    return ValueKind3.Composite;
  }

  public override void Accept(FormatVisitor visitor) {
    Converter2[] converters = ajgj;
    for (int index = 0; index < converters.Length; index++) {
      Converter2 converter = converters[index];
      converter.Accept(visitor);
    }
    // The default converter is visited after all others, and only when one is set.
    if (ajgl == null) {
      return;
    }
    ajgl.Accept(visitor);
  }
}
