/*
 * Formats a date part by running its Literal pattern and appending the resulting characters,
 * either all of them or, when the constructor's culture check set pbg, only the last one. A
 * culture of zero from file.adhq() falls back to file.adhr().mmj().
 */
using System;
using System.Text;

internal class DateFormatter : FormatPartBase
{
    internal DateFormatter(FormatContext file, string tableName, string returnType, bool useAlternatePattern)
        : base(file, tableName, returnType)
    {
        this.pbf = new Literal(file, useAlternatePattern ? FormatPatterns.rrd() : FormatPatterns.rrc(), false);
        if (!useAlternatePattern)
        {
            var culture = (file.adhq() == 0) ? file.adhr().mmj() : file.adhq();
            if (CultureChecker.aumj(2052, culture))
            {
                this.pbg = true;
                return;
            }
        }
        
        this.pbg = false;
    }
    protected override void __n5feceb66ffc86f38d952786c(DateArguments argument, DateTime date, double value, StringBuilder format)
    {
        char[] components = this.pbf.__n5feceb66ffc86f38d952786c(argument, date, value, false).adhd();
        // A null or empty result appends nothing.
        if (components == null || components.Length < 1)
            return;

        // For example, components 'x','y','z' append only 'z' when pbg is set, otherwise all
        // three.
        if (pbg)
            format.Append(components[components.Length - 1]);
        else
            format.Append(components);
    }
}
