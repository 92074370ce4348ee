/*
 * Exposes a column's FilterConditionCollection record as a list of CustomFilter objects plus an
 * And/Or relationship. The constructor reuses the column's record when it has that type, otherwise
 * starts a new list, and registers itself as the column's filter. Reads go through listCore, not
 * the CollectionBase storage. Each index access builds a fresh CustomFilter around the stored
 * condition, so wrapper-only settings such as DataType are not kept between reads. Matching is
 * delegated to listCore.
 */
using System.Collections.Generic;
using System.Collections;


namespace MellaRio.Core.Spreadsheet.AutoFilter
{
    public class CustomFilterCollection : System.Collections.CollectionBase
    {
        internal FilterColumn parentColumn;

        internal FilterConditionCollection listCore = new FilterConditionCollection();

        public CustomFilterCollection(FilterColumn parentcolumn)
        {
            parentColumn= parentcolumn;
            this.listCore = parentcolumn.column.GetFilterRecord() as FilterConditionCollection;
            if (listCore == null)
            {
                this.listCore = new FilterConditionCollection();
            }
            parentcolumn.Filter = this;

        }

        /// <summary>
        /// Yields through the indexer, so each item is a new wrapper.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < this.listCore.Count; i++)
            {
                yield return this[i];
            }
        }

        public void Clear()
        {
            listCore.Clear();
        }

        public int Capacity
        {
            get { return this.listCore.Capacity; }
            set { listCore.Capacity = value; }
        }

        public int Count
        {
            get { return listCore.Count; }
        }

        internal void CopyFrom(CustomFilterCollection customFilterCollection)
        {
            this.listCore.CopyFrom(customFilterCollection.listCore);
        }

        internal bool And
        {
            get
            {
                return this.listCore.MatchAll();
            }
            set
            {
                this.listCore.MatchAll(value);
            }
        }

        /// <summary>
        /// MatchAll true maps to And; setting Or clears the flag and any other value sets it.
        /// </summary>
        public RelationShip RelationShip
        {
            get 
            {
                if (this.listCore.MatchAll() == true)
                    return RelationShip.And;
                else
                    return RelationShip.Or;
            }
            set 
            {
                if(value == RelationShip.Or)
                    this.listCore.MatchAll(false);
                else
                    this.listCore.MatchAll(true);
            }
        }

        /// <summary>
        /// Only the filter's condition is added; its wrapper fields are not stored.
        /// </summary>
        public void Add(CustomFilter customFilter)
        {
            this.listCore.Add(customFilter.criteriaCore);

        }

        public CustomFilter this[int index]
        {
            get { return GetByIndex(index); }
        }
            
        public CustomFilter GetByIndex(int index)
        {
            return new CustomFilter(this.parentColumn, this.listCore.GetConditionAt(index));
        }

        internal bool MatchesValue(object obj,bool isbottom)
        {
            return this.listCore.Matches(obj, isbottom);
        }

        /// <summary>
        /// Only the first cell of the range is tested.
        /// </summary>
        internal bool MatchesCell(CellRange cell, bool isCustom)
        {
            return this.listCore.MatchesRecord(cell.FirstCell, isCustom);
        }
    }
}
