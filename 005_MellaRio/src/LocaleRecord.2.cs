/*
 * Builds a four-byte record body that holds two 16-bit country codes: the default country in bytes
 * 0–1 and the system country in bytes 2–3. Each code is taken from its constructor argument when
 * that argument is nonzero. Otherwise it is derived from the current culture, and the system
 * country also uses the current region. The culture path looks up the culture's three-letter ISO
 * language name in a shared table and maps the result to 34, 49 or 33, or falls back to 1.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

internal class LocaleRecord : BiffRecord3 {
  public LocaleRecord(ArgumentKind defaultCountry, ArgumentKind systemCountry) {
    fwg((short) 140);
    fwc(4);
    buffer = new byte[4];
    ushort code;
    CultureInfo culture = null;
    // A zero argument means no country was given, so the code is derived from the current culture
    // instead.
    if (defaultCountry != 0) {
      code = (ushort) defaultCountry;
    } else {
      culture = CultureInfo.CurrentCulture;
      code = GetCountryCode(culture);
    }
    // BitConverter writes the two bytes in machine byte order.
    Array.Copy(BitConverter.GetBytes(code), buffer, 2);
    if (systemCountry != 0) {
      code = (ushort) systemCountry;
    } else {
      // Reuses the culture already fetched for the default country when that branch ran.
      if (culture == null)
        culture = CultureInfo.CurrentCulture;
      code = GetCountryCode(RegionInfo.CurrentRegion, culture);
    }
    Array.Copy(BitConverter.GetBytes(code), 0, buffer, 2, 2);
  }

  private ushort GetCountryCode(RegionInfo region, CultureInfo culture) {
    ushort code;
    // Any exception while reading the region falls back to the culture-based code.
    try {
      string regionName = region.ThreeLetterISORegionName;
      if (regionName != null && regionName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
        code = 32;
      else
        code = GetCountryCode(culture);
    } catch {
      code = GetCountryCode(culture);
    }
    return code;
  }

  private ushort GetCountryCode(CultureInfo culture) {
    string languageName = culture.ThreeLetterISOLanguageName;
    if (languageName == null)
      return 1;
    // The table is built on the first call and kept in LookupTables.bard for later calls.
    if (LookupTables.bard == null) {
      LookupTables.bard = new Dictionary<string, int>(6) {
        {
          Class557.ImmutantCollection.Ryzom(-2016003133),
          0
        },
        {
          Class557.ImmutantCollection.Ryzom(-2016003214),
          1
        },
        {
          Class557.ImmutantCollection.Ryzom(-2016003123),
          2
        },
        {
          Class557.ImmutantCollection.Ryzom(-2016003042),
          3
        },
        {
          Class557.ImmutantCollection.Ryzom(-2016003171),
          4
        },
        {
          Class557.ImmutantCollection.Ryzom(-2016003175),
          5
        }
      };
    }
    int index;
    if (!LookupTables.bard.TryGetValue(languageName, out index))
      return 1;
    // For example, a name stored at index 1 yields 49, while indexes 2 through 5 all yield 33.
    switch (index) {
      case 0:
        return 34;
      case 1:
        return 49;
      case 2:
      case 3:
      case 4:
      case 5:
        return 33;
      default:
        return 1;
    }
  }
}
