/*
 * Keeps one ignored-error builder per error type, held both in the inherited list and in a
 * dictionary keyed by type. AddOrGet first passes the incoming rectangles to every stored builder.
 * It then merges the item into the builder already held for its type, or stores the item as new.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;



internal class IgnoreErrorCollection : CollectionExtended<IgnoredErrorBuilder>, ICloneParent
{

    /// <summary>
    /// Maps each error type to the builder kept for it; only AddOrGet adds entries.
    /// </summary>
    private Dictionary<IgnoreErrorType, IgnoredErrorBuilder> nph = new Dictionary<IgnoreErrorType, IgnoredErrorBuilder>();




    public IgnoreErrorCollection(CollectionOwner record, object parent)
    : base(record, parent)
    {

    }



    public IgnoredErrorBuilder AddOrGet(IgnoredErrorBuilder item)
    {
        IgnoredErrorBuilder IIgnoredError;
        if (item == null)
            throw new ArgumentNullException("");

        IgnoreErrorType ignore_error_type = item.GetErrorType();

        // Runs before the lookup, so an existing builder of this type receives the rectangles
        // before merging.
        ApplyRectangles(item.GetRectangles().ToArray());

        // On a match the item itself is not stored, and the caller gets the existing builder back.
        if (nph.TryGetValue(ignore_error_type, out IIgnoredError) && IIgnoredError != null)
        {
            IIgnoredError.Merge(item);
            return IIgnoredError;
        }

        base.Add(item);
        nph.Add(ignore_error_type, item);

        return item;

    }


    public IgnoredErrorBuilder FindByRectangles(Rectangle[] list)
    {
        if (list == null)
            return null;

        int count = list.Length;

        if (count == 0)
            return null;

        int index = 0;

		int i0 = Count;

		while (index < i0)
        {
            IgnoredErrorBuilder IIgnoredError = this[index];

            // Returns the first builder in list order whose IsMatch accepts the rectangles from
            // offset 0.
            if (IIgnoredError.IsMatch(list, 0))
                return IIgnoredError;

            index++;
        }

        return null;
	}

    public void ApplyRectangles(Rectangle[] data)
    {
		foreach (var pair in nph)
			pair.Value.ApplyRectangles(data);
	}

	public override object Clone(object parent)
	{
		IgnoreErrorCollection clone = (IgnoreErrorCollection)base.Clone(parent);

		Dictionary<IgnoreErrorType, IgnoredErrorBuilder> dict = new Dictionary<IgnoreErrorType, IgnoredErrorBuilder>();

		foreach (var kvp in nph)
			dict.Add(kvp.Key, kvp.Value);

		// The new dictionary refers to the same builder objects as this one's.
		clone.nph = dict;

		return clone;
	}
}
