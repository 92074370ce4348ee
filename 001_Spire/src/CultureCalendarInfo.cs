/*
 * Pairs a named Calendar with the name arrays used when formatting dates. A static table, built
 * once, maps names to shared Calendar instances. The constructor looks its name up in that table
 * and fills absent name arrays from ones it was given.
 */
using Spire.Presentation;
using Spire.Presentation.Collections;
using System;
using System.Collections;
using System.Globalization;

internal class CultureCalendarInfo
{
    // Fields
    private static string[] DefaultEraNames;
    private static readonly IDictionary Calendars;
    internal string Name;
    internal Calendar Calendar;
    internal string[] MonthNames;
    internal string[] AbbreviatedMonthNames;
    internal string[] DayNames;
    internal string[] AbbreviatedDayNames;
    internal string[] ShortestDayNames;
    internal string[] MonthGenitiveNames;
    internal string[] EraNames;

    // Methods
    static CultureCalendarInfo()
    {
        int num = 1;
        DefaultEraNames = new string[] { "", "" };
        // InvariantCultureIgnoreCase makes lookups match a name in any casing. Hashtable.Add
        // throws ArgumentException if a key is already present.
        Calendars = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
        Calendars.Add(AnimationEffectCollection.b("", num), new GregorianCalendar());
        Calendars.Add(AnimationEffectCollection.b("", num), new HijriCalendar());
        Calendars.Add(AnimationEffectCollection.b("", num), new ThaiBuddhistCalendar());
        Calendars.Add(AnimationEffectCollection.b("", num), new HebrewCalendar());
        Calendars.Add(AnimationEffectCollection.b("", num), new JapaneseCalendar());
        Calendars.Add(AnimationEffectCollection.b("", num), new KoreanCalendar());
    }

    internal CultureCalendarInfo(string name, string[] monthNames, string[] abbreviatedMonthNames, string[] dayNames, string[] abbreviatedDayNames, string[] shortestDayNames, string[] monthGenitiveNames, string[] eraNames)
    {
        int num = 2;
        this.Name = name;
        // The Hashtable indexer returns null for an unknown name, and the next check turns that
        // into an AppException carrying the name. A null name throws ArgumentNullException here.
        // All instances with the same name share one Calendar object.
        this.Calendar = (Calendar)Calendars[name];
        if (this.Calendar == null)
        {
            throw new AppException(AnimationEffectCollection.b("", num) + name);
        }
        this.MonthNames = monthNames;
        // Fallbacks store the same array reference, not a copy, so a null abbreviatedMonthNames
        // leaves both fields pointing at one array.
        this.AbbreviatedMonthNames = (abbreviatedMonthNames != null) ? abbreviatedMonthNames : this.MonthNames;
        this.DayNames = dayNames;
        this.AbbreviatedDayNames = (abbreviatedDayNames != null) ? abbreviatedDayNames : this.DayNames;
        this.ShortestDayNames = (shortestDayNames != null) ? shortestDayNames : this.DayNames;
        this.MonthGenitiveNames = (monthGenitiveNames != null) ? monthGenitiveNames : this.ShortestDayNames;
        // Without eraNames, every such instance shares the static two-element DefaultEraNames
        // array.
        this.EraNames = (eraNames != null) ? eraNames : DefaultEraNames;
    }
}
