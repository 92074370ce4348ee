/// <summary>
/// Keeps the state tied to one owning context: a table of name-like entries, a list of info records
/// and a list of nodes. The other lists and tables are plain storage for other code. ShiftEntries
/// and ScaleEntries rewrite each entry's stored range text in place, after row or column moves.
/// RebuildEntries empties the entry table and drops some info records. EnumerateSources removes a
/// node that matches a workbook's parsed indexes.
/// </summary>
internal class ComponentRegistry
	{
		#region Var
        /// <summary>
        /// Set only by the constructor; RebuildEntries reaches further state through it after
        /// pruning.
        /// </summary>
        internal WorkbookContext Owner;

        internal string Name;
		
        internal string Description;
		internal string Location;
		internal string Reference;
		
        internal string Key;
		internal bool Enabled;

        internal string Tag;

		internal AuxStorage Extras = new AuxStorage();
		internal System.Collections.ArrayList Items = new System.Collections.ArrayList();
		internal System.Collections.ArrayList Sources = new System.Collections.ArrayList();
		internal System.Collections.ArrayList Nodes = new System.Collections.ArrayList();
		internal System.Collections.ArrayList Rows = new System.Collections.ArrayList();
		internal System.Collections.ArrayList Infos = new System.Collections.ArrayList();
		/// <summary>
		/// Created with capacity 1; like the other collections here, it starts empty and is never
		/// null unless reassigned.
		/// </summary>
		internal System.Collections.ArrayList Reserved = new System.Collections.ArrayList( 1 );
		internal System.Collections.ArrayList Columns = new System.Collections.ArrayList();
		internal System.Collections.ArrayList Queue = new System.Collections.ArrayList();
		internal System.Collections.ArrayList Pending = new System.Collections.ArrayList();
		internal System.Collections.ArrayList Removed = new System.Collections.ArrayList();
		internal System.Collections.ArrayList Added = new System.Collections.ArrayList();
		internal System.Collections.Hashtable Entries = new System.Collections.Hashtable();
		internal System.Collections.Hashtable Lookup = new System.Collections.Hashtable();

		#endregion
		#region Construction
		internal ComponentRegistry( WorkbookContext container )
		{
   			Owner = container;
		}

		#endregion
		#region Methods      : internal
        /// <summary>
        /// True when Queue holds at least one item.
        /// </summary>
        internal bool HasQueued
        {
            get
            {
                if ( Queue.Count > 0 )
                    return true;
                else
                    return false;
            }
        }




		/// <summary>
		/// For each entry, the range text in pff is parsed, its row bounds are moved by
		/// AdjustRowBounds with the given start and shift, and the result is formatted back into
		/// pff. Entries whose value is null are skipped. Only the values change, so the table is
		/// not modified during the foreach.
		/// </summary>
		internal void ShiftEntries( int intShiftStart, int intShift )
		{
            ChartPicture xlsDefinedName;
			foreach ( System.Collections.DictionaryEntry de in Entries )
			{
                xlsDefinedName = (ChartPicture)de.Value;
                
				if ( null != xlsDefinedName )
				{
                    CellRange4 xlsRange = ValueFormatter.angi( xlsDefinedName.pff );
					bool bShift = false; // dummy
                    
					xlsRange = SheetRangeHelper.AdjustRowBounds( xlsRange, intShiftStart, intShift, ref bShift );
					xlsDefinedName.pff = ValueFormatter.angc( xlsRange );
				}
			}
		}


		/// <summary>
		/// Same steps as ShiftEntries, but uses AdjustColumnBounds, so it moves column bounds, not
		/// rows.
		/// </summary>
		internal void ScaleEntries( int intShiftStart, int intShift )
		{
			foreach ( System.Collections.DictionaryEntry de in Entries )
			{
                ChartPicture xlsDefinedName = (ChartPicture)de.Value;
                
				if ( null != xlsDefinedName )
				{
                    CellRange4 xlsRange = ValueFormatter.angi( xlsDefinedName.pff );
					bool bShift = false; // dummy
                    
					xlsRange = SheetRangeHelper.AdjustColumnBounds( xlsRange, intShiftStart, intShift, ref bShift );
					xlsDefinedName.pff = ValueFormatter.angc( xlsRange );
				}
			}
		}
        



		internal void RebuildEntries()
		{
			foreach ( System.Collections.DictionaryEntry de in Entries )
			{
                ChartPicture odefnam = (ChartPicture)de.Value; // Make this call before Hashtable.Clear();

                if ( null == odefnam )
                    continue;
                CellRange4 xlsRange = ValueFormatter.angi( odefnam.pff );
				int intRemove = xlsRange.aedv;

				if ( null != odefnam.pfg )
				{
                    intRemove -= ( ValueFormatter.anhs( odefnam.pfg ) + 1 );
				}
			}

            // Every entry is dropped, whatever the loop above found.
            Entries.Clear();

			// Matching records are gathered first and removed in a second pass. Removing them
			// inside the index loop would shift later items down, and the loop would skip some of
			// them.
			System.Collections.ArrayList    alNames = new System.Collections.ArrayList();
			int intCountDns = Infos.Count;
            
			for ( int iName = 0; iName < intCountDns; ++iName )
			{
                CellInfo3 xlsDefinedName = (CellInfo3)Infos[ iName ];
                
                if ( xlsDefinedName.abrz == spr4103.xmr.ekh )
                    alNames.Add( xlsDefinedName );                
			}
		 
			int intCountNames = alNames.Count;
            
			for ( int namesIndx = 0; namesIndx < intCountNames; ++namesIndx )
			{
				object orph = alNames[ namesIndx ];
				Infos.Remove( orph );
			}

			// Runs last, after Entries and Infos have both been pruned.
			Owner.lnk().afna.hvk();
		}
        
        

		#endregion
		#region Methods      : internal
		/// <summary>
		/// Does nothing if there is no owning workbook, or if neither ankj nor ankk is present.
		/// When a node matches, it is removed after the loop, because removing it from Nodes during
		/// the foreach would throw.
		/// </summary>
		internal void EnumerateSources( ChartShape lRefLoc )
		{
            int intWorkSheet = -1, intName = -1;

            if ( null == lRefLoc.OwningWorkbook )
                return;

			if ( null != lRefLoc.OwningWorkbook.ankj )
			{
				intWorkSheet = ValueFormatter.anit( lRefLoc.OwningWorkbook.ankj );
			}

			if ( null != lRefLoc.OwningWorkbook.ankk )
			{
				intName = ValueFormatter.anit( lRefLoc.OwningWorkbook.ankk );
			}

			if ( -1 == intWorkSheet && -1 == intName )
				return;

            NodeEntry2 iSheetDefDns = null;

			// The loop does not stop at a match, so only the last matching node is removed.
			foreach ( NodeEntry2 temp in Nodes )
			{
				if ( temp.aypa == ValueFormatter.anhq( intWorkSheet ) || temp.aypa == ValueFormatter.anhq( intName ) )
					iSheetDefDns = temp;
			}

			if ( null != iSheetDefDns )
			{
				Nodes.Remove( iSheetDefDns );
			}
		}
		#endregion
	}
