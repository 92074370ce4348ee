/*
 * Builds a four-byte record, code 140, holding two 16-bit values. The first comes from
 * defaultCountry or, when that is zero, from the current culture's language. The second comes from
 * windowsCountry or, when zero, from the current region, falling back to the language. Values are
 * written with BitConverter, so byte order follows the machine.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

internal class LanguageCountryRecord : RecordBase
{
    public LanguageCountryRecord(Application defaultCountry, Application windowsCountry)
    {
        SetRecordCode((short)140);
        SetRecordLength(4);
        base.m_arrtable = new byte[4];

        ushort cultureCode = 0;
        // The culture is kept so that the second value can reuse it rather than reading
        // CurrentCulture again.
        CultureInfo userInterface = null;

        if (defaultCountry != 0)
            cultureCode = (ushort)defaultCountry;
        else
        {
            userInterface = CultureInfo.CurrentCulture;
            cultureCode = GetCultureCode(userInterface);
        }

        Array.Copy(BitConverter.GetBytes(cultureCode), m_arrtable, 2);

        if (windowsCountry != 0)
            cultureCode = (ushort)windowsCountry;
        else
        {
            if (userInterface == null)
                userInterface = CultureInfo.CurrentCulture;
            cultureCode = GetCultureCode(RegionInfo.CurrentRegion, userInterface);
        }

        // The second value fills bytes 2 and 3, after the first value.
        Array.Copy(BitConverter.GetBytes(cultureCode), 0, m_arrtable, 2, 2);
    }

    #region private members
    private ushort GetCultureCode(RegionInfo region, CultureInfo userInterface)
    {
        ushort result;
        // Any exception from reading the region falls back to the language-based code.
        try
        {
            string regionName = region.ThreeLetterISORegionName;
            if (regionName != null && regionName == "usa")
            {
                result = 32;
            }
            else
                result = GetCultureCode(userInterface);
        }
        catch
        {
            result = GetCultureCode(userInterface);
        }

        return result;
    }

    private ushort GetCultureCode(CultureInfo culture)
    {
        string lang = culture.ThreeLetterISOLanguageName;
        int languageCode = 0;

        // A null language name gives 1, the same result as an unmatched name.
        if (lang == null)
            return 1;

        // The table is built on first use and shared through LookupTables.
        if (LookupTables.CultureCodeToLanguageIndex == null)
            LookupTables.CultureCodeToLanguageIndex = new Dictionary<string, int>(6)
                {
                    {"eng",0},
                    {"cht",1},
                    {"cze",2},
                    {"deu",3},
                    {"frc",4},
                    {"jap",5}
                };
        int n;

        if (LookupTables.CultureCodeToLanguageIndex.TryGetValue(lang, out languageCode))
        {
            // For example, "eng" maps to index 0 and gives 34, while "deu" maps to index 3 and
            // gives 33.
            switch (languageCode)
            {
                case 0:
                    n = 34;
                    break;
                case 1:
                    n = 49;
                    break;
                case 2:
                case 3:
                case 4:
                case 5:
                    n = 33;
                    break;
                default:
                    n = 1;
                    break;
            }
        }
        else
            n = 1;

        return (ushort)n;
    }
    #endregion
}
