/*
 * Keeps extended formats in list order, each carrying its list position as its index, plus a
 * lookup of formats by equality.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
    internal class ExtendedFormatCollection : CollectionExtended<ExtendedFormat>
    {
        internal Dictionary<ExtendedFormat, ExtendedFormat> formatLookup = new Dictionary<ExtendedFormat, ExtendedFormat>();

        internal ExtendedFormatCollection(object parent)
            : base(parent)
		{
		}

		public new ExtendedFormat this[int index]
		{
			get
			{
			    if (index < 0 || index >= this.Count)
				{
			        throw new ArgumentOutOfRangeException("index");
				}
			    return base.InnerList[index];
			}
		}

		/// <summary>
		/// Rejects null and records the format in formatLookup only when no equal key exists there.
		/// It then appends the format in every case, setting its index to the current count first,
		/// so with three formats stored the new one gets index 3.
		/// </summary>
		public ExtendedFormat AddFormat(ExtendedFormat format)
		{
			if (format == null)
			{
				throw new ArgumentNullException("format");
			}
			if (!this.formatLookup.ContainsKey(format))
			{
				this.formatLookup.Add(format, format);
			}
			format.SetExtendedFormatIndex((ushort)base.List.Count);
			base.Add(format);
			return format;
		}
    }
