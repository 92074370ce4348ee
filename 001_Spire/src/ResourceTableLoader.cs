/*
 * Fills a caller-supplied IDictionary with four DateFormatter2 values, each stored under its own
 * key string. Every key, name, calendar name, day, month, era and pattern string comes from
 * TextLineFormatCollection.b called with the same argument cmd; the only exceptions are the
 * literal empty strings that end the month arrays. For each entry, the method first builds one or
 * two CalendarData objects from those string arrays and places them in a CalendarData array. It
 * then passes that array, a name and a pattern array to the DateFormatter2 constructor and adds
 * the result. The class keeps no state, so the only shared data is the dictionary passed in, which
 * is filled in a fixed order.
 */
using Spire.Presentation.Collections;
using System.Collections;

/// <summary>
/// Holds a single static method that writes into the dictionary it is given and stores nothing
/// itself.
/// </summary>
internal class ResourceTableLoader
{
    /// <summary>
    /// Being private, the constructor stops code outside the class from creating an instance, so
    /// PopulateEntries is called through the type name.
    /// </summary>
    private ResourceTableLoader()
    {
    }

    /// <summary>
    /// The caller must pass a non-null, writable, non-fixed-size dictionary that holds none of the
    /// keys produced here. Under the IDictionary contract, Add throws ArgumentException on a
    /// duplicate key. Entries added before a failing Add stay in the dictionary, because nothing
    /// here removes them.
    /// </summary>
    public static void PopulateEntries(IDictionary entries)
    {
        // This value is the second argument to every b call in the method, so changing it changes
        // the input to all of them at once.
        int cmd = 12;

        string key1 = TextLineFormatCollection.b("中日丯丬丮乸乺", cmd);
        // The same input literal is passed for name2 below, so the first two entries get their
        // names from identical b calls.
        string name1 = TextLineFormatCollection.b("丵丌义业丢专丣丐платыйдполу", cmd);
        // Sized for a single calendar, and filled only after the arrays it needs have been built.
        CalendarData[] calendars1 = new CalendarData[1];
        string calendarName1 = TextLineFormatCollection.b("丮丩丨乶丫丣丬乮丫丹业不", cmd);
        // Each day-name array holds seven elements, and every later day-name array keeps that
        // count.
        string[] dayNames1 = new string[] {
            TextLineFormatCollection.b("一七短伹伻伫", cmd), TextLineFormatCollection.b("介今件会传伤", cmd), TextLineFormatCollection.b("传伶伱伳伇伯", cmd),
            TextLineFormatCollection.b("伛伙伉伃休众", cmd), TextLineFormatCollection.b("伟众伦伥休优", cmd), TextLineFormatCollection.b("余伨伥代估传", cmd),
            TextLineFormatCollection.b("伒伖伛但位伫", cmd) };
        // Twelve b results followed by a literal empty string give 13 slots. Every month,
        // abbreviated and genitive array in the method has this shape, and the pattern arrays also
        // hold 13 elements, although all of theirs come from b.
        string[] monthNames1 = new string[] {
            TextLineFormatCollection.b("伔伏佀体伮供估佅仾仹体佃佁", cmd), TextLineFormatCollection.b("佁伷伾何保佂仸作伄佇佈体佃佁", cmd), TextLineFormatCollection.b("佈何但低佇伾伹低作伄佇", cmd),
            TextLineFormatCollection.b("佊佈但估低伳伾伹低作伄佇", cmd), TextLineFormatCollection.b("位但佴佫体伮传伶伱伳伇伯伃休卑", cmd), TextLineFormatCollection.b("优低佱体伮供估佅仾仹体佃佁", cmd),
            TextLineFormatCollection.b("伬佊传伶伱伳伇伯体佃佁", cmd), TextLineFormatCollection.b("伃休伒伔伛伟作伟伣佭佦佉体佃佁", cmd), TextLineFormatCollection.b("伭佋似体仹体佃佁", cmd),
            TextLineFormatCollection.b("伢伨伥代估传", cmd), TextLineFormatCollection.b("伤伶伱伳伇伯", cmd), TextLineFormatCollection.b("仯代该", cmd), "" };
        string[] abbreviatedMonthNames1 = new string[] {
            TextLineFormatCollection.b("传伶伱伳伇伯体佃佁", cmd), TextLineFormatCollection.b("又何估信伂仫作伄佇", cmd), TextLineFormatCollection.b("仭份伈传伶伱伳伇伯体佃佁", cmd),
            TextLineFormatCollection.b("伟众伦伥休体佃佁", cmd), TextLineFormatCollection.b("伽伹位伮体兽伒伣佻佈体佃佁", cmd), TextLineFormatCollection.b("传伶伱伳伇伯体佃佁", cmd),
            TextLineFormatCollection.b("伓伂体佃佁", cmd), TextLineFormatCollection.b("优低附佗佯作伄佇", cmd), TextLineFormatCollection.b("之作作做佖佌低个", cmd),
            TextLineFormatCollection.b("伟众伦伥休体佃佁", cmd), TextLineFormatCollection.b("伀伂佂体伮传伶伱伳伇伯", cmd), TextLineFormatCollection.b("传伶伱伳伇伯低伱伷伾仧", cmd), "" };
        string[] genitiveMonthNames1 = new string[] {
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), "" };
        // Several parameters of this constructor take string[], so swapping two array arguments
        // would still compile but would put names into the wrong slot. Here the third, seventh and
        // eighth arguments are null.
        calendars1[0] = new CalendarData(calendarName1, dayNames1, null, monthNames1, abbreviatedMonthNames1, genitiveMonthNames1, null, null);
        string[] patterns1 = new string[] {
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd) };
        // Add is used rather than indexer assignment, so a key that is already present raises
        // ArgumentException instead of silently replacing an earlier DateFormatter2.
        entries.Add(key1, new DateFormatter2(name1, calendars1, null, patterns1));

        string key2 = TextLineFormatCollection.b("丳丷丵丣丠不丩丼", cmd);
        string name2 = TextLineFormatCollection.b("丵丌义业丢专丣丐платыйдполу", cmd);
        // This entry carries two calendars: the first has month and era names, and the second is
        // built from its own arrays.
        CalendarData[] calendars2 = new CalendarData[2];
        string calendarName2 = TextLineFormatCollection.b("中丩丬丮乵丯丫丣丬乮丫丹业不", cmd);
        string[] dayNames2 = new string[] {
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd) };
        // The inputs at indexes 1 to 7 are the same literals passed for dayNames4 in the third
        // entry, and the literal at index 7 is also used for the second era name. These are
        // separate calls, so editing one literal leaves the others unchanged.
        string[] monthNames2 = new string[] {
            TextLineFormatCollection.b("丳乥乣丰乢丩九不丣乶乼乴丁", cmd), TextLineFormatCollection.b("丳专丯丸乯乼乴丁", cmd), TextLineFormatCollection.b("丵丨业乬不乾乼乴丁", cmd),
            TextLineFormatCollection.b("丰丵丳丨九丣乶乼乴丁", cmd), TextLineFormatCollection.b("丫丸丯丣乳丱乵不乴丁", cmd), TextLineFormatCollection.b("乧乴乽乮丩九不丣乶乼乴丁", cmd),
            TextLineFormatCollection.b("丩丸丱乽乼乴丁", cmd), TextLineFormatCollection.b("乺丷丳丨丫丳丩芠丣不乽乼乴丁", cmd), TextLineFormatCollection.b("乼不乳丫丨丳丩丣乴丁", cmd),
            TextLineFormatCollection.b("丵丩丳丣丰九不丣乶乼乴丁", cmd), TextLineFormatCollection.b("丰丬丌丢丯乼乴丁", cmd), TextLineFormatCollection.b("丯专丣乼乴丁", cmd), "" };
        // This is the only CalendarData in the method that receives a non-null eighth argument.
        string[] eraNames2 = new string[] {
            TextLineFormatCollection.b("乻丫乧丳丣乼乴丁", cmd), TextLineFormatCollection.b("乺丷丳丨丫丳丩芠丣不乽乼乴丁", cmd) };
        calendars2[0] = new CalendarData(calendarName2, dayNames2, null, monthNames2, null, null, null, eraNames2);
        string calendarName3 = TextLineFormatCollection.b("", cmd);
        string[] dayNames3 = new string[] {
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd) };
        string[] monthNames3 = new string[] {
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), "" };
        // The array was sized to two, so with this second slot set it holds no null element when
        // it is passed to DateFormatter2.
        calendars2[1] = new CalendarData(calendarName3, dayNames3, null, monthNames3, null, null, null, null);
        string[] patterns2 = new string[] {
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd) };
        // Both calendars go into one DateFormatter2, which is added under key2.
        entries.Add(key2, new DateFormatter2(name2, calendars2, null, patterns2));

        string key3 = TextLineFormatCollection.b("乬专丣业乧乣丯专丣丐оватак", cmd);
        string name3 = TextLineFormatCollection.b("乷丫丯专丬业丣", cmd);
        CalendarData[] calendars3 = new CalendarData[1];
        string calendarName4 = TextLineFormatCollection.b("乷乵丬专丣业丩丯丣乬专丣业男丣不乼", cmd);
        string[] dayNames4 = new string[] {
            TextLineFormatCollection.b("丳专丯丸乯乼乴丁", cmd), TextLineFormatCollection.b("丵丨业乬不乾乼乴丁", cmd), TextLineFormatCollection.b("丰丵丳丨九丣乶乼乴丁", cmd),
            TextLineFormatCollection.b("丫丸丯丣乳丱乵不乴丁", cmd), TextLineFormatCollection.b("乧乴乽乮丩九不丣乶乼乴丁", cmd), TextLineFormatCollection.b("丩丸丱乽乼乴丁", cmd),
            TextLineFormatCollection.b("乺丷丳丨丫丳丩芠丣不乽乼乴丁", cmd) };
        string[] monthNames4 = new string[] {
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), "" };
        string[] abbreviatedMonthNames4 = new string[] {
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), "" };
        // Like the first entry, this one passes an abbreviated month array in the fifth position,
        // but its sixth position is null where the first entry had genitive names.
        calendars3[0] = new CalendarData(calendarName4, dayNames4, null, monthNames4, abbreviatedMonthNames4, null, null, null);
        string[] patterns3 = new string[] {
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd) };
        // The third value is added only if key3 differs from the two keys stored before it.
        entries.Add(key3, new DateFormatter2(name3, calendars3, null, patterns3));

        // The fourth key is built the same way as the others. If it equals any of the three
        // earlier keys, Add throws after those three have already been stored.
        string key4 = TextLineFormatCollection.b("", cmd);
        string name4 = TextLineFormatCollection.b("", cmd);
        CalendarData[] calendars4 = new CalendarData[1];
        string calendarName5 = TextLineFormatCollection.b("", cmd);
        string[] dayNames5 = new string[] {
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd) };
        string[] monthNames5 = new string[] {
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), "" };
        // As in the second calendar of the second entry, only the day and month arrays are
        // supplied here, and the abbreviated, genitive and era slots are null.
        calendars4[0] = new CalendarData(calendarName5, dayNames5, null, monthNames5, null, null, null, null);
        string[] patterns4 = new string[] {
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd), TextLineFormatCollection.b("", cmd),
            TextLineFormatCollection.b("", cmd) };
        // This is the last Add. Once it returns, the dictionary holds these four entries in
        // addition to whatever it held before the call.
        entries.Add(key4, new DateFormatter2(name4, calendars4, null, patterns4));
    }
}
