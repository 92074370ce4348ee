/*
 * Builds a four-byte locale record whose first two bytes hold the default country code and whose
 * last two hold the Windows country code. A nonzero argument is written as given. A zero argument
 * is derived from the current culture, and the Windows code also checks the current region first.
 * Culture lookups go through a language table that is built on first use and kept in LookupTables,
 * so it is shared across instances.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal class LocaleRecord : PacketBase
{
    public LocaleRecord(NumberFormatId defaultCountry, NumberFormatId windowsCountry)
    {
        SetCode(140);
        SetLength(4);
        this.data = new byte[4];
        ushort num;
        CultureInfo cultureInfo = null;
        // Zero means the code must be derived. The culture read here is kept so the Windows branch
        // can reuse it instead of reading it again.
        if (defaultCountry == 0)
        {
            cultureInfo = CultureInfo.CurrentCulture;
            num = this.GetCountryCode(cultureInfo);
        }
        else
        {
            num = (ushort)defaultCountry;
        }
        // Bytes 0-1 take the default code in the machine byte order produced by BitConverter, and
        // bytes 2-3 are filled the same way below.
        Array.Copy(BitConverter.GetBytes(num), this.data, 2);
        if (windowsCountry == 0)
        {
            if (cultureInfo == null)
            {
                cultureInfo = CultureInfo.CurrentCulture;
            }
            num = this.GetCountryCode(RegionInfo.CurrentRegion, cultureInfo);
        }
        else
        {
            num = (ushort)windowsCountry;
        }
        Array.Copy(BitConverter.GetBytes(num), 0, this.data, 2, 2);
    }

    /// <summary>
    /// Returns 32 when the region's three-letter name matches the table string. Otherwise, or if
    /// reading the region throws, it falls back to the culture's language mapping.
    /// </summary>
    ushort GetCountryCode(RegionInfo region, CultureInfo culture)
    {
        ushort result;
        try
        {
            if (region.ThreeLetterISORegionName == RecordTableEnumerator.b("", 4))
            {
                result = 32;
            }
            else
            {
                result = this.GetCountryCode(culture);
            }
        }
        catch
        {
            result = this.GetCountryCode(culture);
        }
        return result;
    }

    /// <summary>
    /// Maps the culture's three-letter language name to an index through the shared table, then
    /// maps the index to a code: 0 gives 34, 1 gives 49, and 2 through 5 give 33.
    /// </summary>
    ushort GetCountryCode(CultureInfo culture)
    {
        string text;
        if ((text = culture.ThreeLetterISOLanguageName) != null)
        {
            int num;
            // The table is built only while the static field is null, so later calls just look
            // names up in the stored dictionary.
            if (LookupTables.LanguageCountryMap == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
                dictionary.Add(RecordTableEnumerator.b("", 9), 0);
                dictionary.Add(RecordTableEnumerator.b("", 9), 1);
                dictionary.Add(RecordTableEnumerator.b("", 9), 2);
                dictionary.Add(RecordTableEnumerator.b("", 9), 3);
                dictionary.Add(RecordTableEnumerator.b("", 9), 4);
                dictionary.Add(RecordTableEnumerator.b("", 9), 5);
                LookupTables.LanguageCountryMap = dictionary;
            }
            if (LookupTables.LanguageCountryMap.TryGetValue(text, out num))
            {
                switch (num)
                {
                    case 0:
                        return 34;
                    case 1:
                        return 49;
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                        return 33;
                }
            }
        }
        // A null language name, or one not found in the table, yields 1.
        return 1;
    }
}
