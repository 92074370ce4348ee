using System;
using System.Collections.Generic;
using Spire.Presentation.Collections;
using System.Collections;

namespace Spire.Presentation
{
    public sealed class ShapeCollection: ShapeList, ICollection
    {
        /// <summary>
        /// Internal, so instances come only from within the library.
        /// </summary>
        internal ShapeCollection()
        {
        }

        #region Method of ICollection

        /// <summary>
        ///  Copies all the elements of the current one-dimensional System.Array to the specified 
        ///  one-dimensional System.Array
        /// </summary>
        /// <param name="array">
        ///  The one-dimensional System.Array that is the destination of the elements 
        ///  copied from the current System.Array.
        /// </param>
        /// <param name="index">The zero-based index in array at which copying begins</param>
        public void CopyTo(Array array, int index)
        {
            Items.CopyTo(array,index);
        }

        /// <summary>
        /// Gets a value indicating whether access to the System.Array is synchronized 
        /// (thread safe).
        /// </summary>
        public bool IsSynchronized
        {
            // Reports false because this class adds no locking of its own, so callers sharing the
            // collection across threads must lock on SyncRoot themselves.
            get { return false; }
        }

        /// <summary>
        /// Gets an object that can be used to synchronize access to the System.Array.
        /// </summary>
        public Object SyncRoot
        {
            // Returning the collection itself means callers that lock on SyncRoot and callers that
            // lock on the collection directly share one monitor.
            get { return this; }
        }
        #endregion
    }
}
