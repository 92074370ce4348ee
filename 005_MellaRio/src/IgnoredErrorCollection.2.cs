using System;
using System.Drawing;
using System.Collections.Generic;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio;
/// <summary> 
/// IgnoreErrorsCollection.
/// </summary>
class IgnoredErrorCollection : CollectionExtended<IgnoredError>, ICloneParent
{
		/// <summary>
		/// A dictionary of cached ignore errors.
		/// </summary>
		private System.Collections.Generic.Dictionary<MellaRio.IgnoreErrorType, IgnoredError> cachedErrors = new System.Collections.Generic.Dictionary<IgnoreErrorType, IgnoredError>();

		/// <summary>
		/// Initializes a new instance of the IgnoredErrorCollection class.
		/// </summary>
		/// <param name="parentCollection">Collection, owning current collection.</param>
		/// <param name="parentRecord">Object, owning collection.</param>
		public IgnoredErrorCollection(CollectionOwner parentCollection, object parentRecord)
            : base(parentCollection, parentRecord) 
		{
		}

        public IgnoredError GetOrAddItem(IgnoredError item)
        {
            if (item == null)
            {
					throw new ArgumentNullException("item");
            }

				IgnoreErrorType type = item.__n6b86b273ff34fce19d6b804e();

				UpdateRanges(item.__nd4735e3a265e16eee03f5971().ToArray());

				IgnoredError exist;
				if (cachedErrors.TryGetValue(type, out exist) )
				{
                    exist.__n5feceb66ffc86f38d952786c(item);
						return exist;
				}

            base.Add(item);
				cachedErrors.Add(type, item);

				return item;
        }

		/// <summary>
		/// Gets IgnoredError from this collection containing given range.
		/// </summary>
		/// <param name="rectangles">Range of cells.</param>
		/// <returns>An IgnoredError or null.</returns>
		public IgnoredError FindByRectangles(System.Drawing.Rectangle[] rectangles)
		{
				if (rectangles == null)
						return null;

				int rectCount = rectangles.Length;
				if (rectCount == 0)
						return null;

				int iNthIgnoreError = 0;
				int iNthIgnoreErrorsCount = this.Count;

				while (iNthIgnoreError < iNthIgnoreErrorsCount)
				{
						IgnoredError ignoreErrorFromCollection = this[iNthIgnoreError];
						if (ignoreErrorFromCollection.__n5feceb66ffc86f38d952786c(rectangles, 0))
						{
								return ignoreErrorFromCollection;
						}

						++iNthIgnoreError;
				}

				return null;
		}

	///  <summary>
	///  Passes the given ranges to every cached ignored error.
	///  </summary>
	///  <param name="ranges">Ranges to pass on.</param>
	public void UpdateRanges(System.Drawing.Rectangle[] ranges)
	{
			foreach (KeyValuePair<IgnoreErrorType, IgnoredError> item in cachedErrors)
			{
					item.Value.__n5feceb66ffc86f38d952786c(ranges);
			}
	}

        /// <summary>
        /// Clones collection and all its items.
        /// </summary>
        /// <param name="parent">objet who will own cloned collection.</param>
        /// <returns>Cloned ignore errors collection.</returns>
        public override object Clone(object parent)
        {
            IgnoredErrorCollection ignoreErrors = (IgnoredErrorCollection)base.Clone(parent);

				// Clone dictionary
				System.Collections.Generic.Dictionary<IgnoreErrorType, IgnoredError> dict =
						new System.Collections.Generic.Dictionary<IgnoreErrorType, IgnoredError>();

				foreach (System.Collections.Generic.KeyValuePair<IgnoreErrorType, IgnoredError> dictItem in cachedErrors)
				{
						dict.Add(dictItem.Key, dictItem.Value);
				}

				ignoreErrors.cachedErrors = dict;

				return ignoreErrors;
        }
}
