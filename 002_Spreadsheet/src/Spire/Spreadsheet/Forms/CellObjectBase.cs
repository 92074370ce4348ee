using System;
using System.Threading;
using System.Diagnostics;

using Spire.Spreadsheet;

namespace Spire.Spreadsheet.Forms
{
	#region CellObjectBase
	/// <summary>
	/// CellObject's base class.
	/// </summary>
	public class CellObjectBase : IDisposable
	{
		#region Fields
		private Spreadsheet handle = null;
		private object parent;
		private int referenceCount;
		private float[] sizes;
		protected bool m_bIsDisposed = false;
		private int[] colText;
		#endregion

		#region Properties
		internal Spreadsheet ReservedHandle{
			[ DebuggerStepThrough() ]
			get{return handle;}
		}

		/// <summary>
		/// Gets the cellobjectbase's lastes parent.
		/// </summary>
		/// <value>The parent.</value>
		public object Parent{
			[ DebuggerStepThrough() ]
			get{ return parent;}
		}
		#endregion

		protected IWorksheet _worksheet;
		protected int _row;

        /// <summary>
        /// Gets or sets the row.
        /// </summary>
        /// <value>The row.</value>
		internal int Row
		{
			get { return _row; }
			set { _row = value; }
		}

		protected int _col;

        /// <summary>
        /// Gets or sets the column.
        /// </summary>
        /// <value>The column.</value>
		internal int Column
		{
			get { return _col; }
			set { _col = value; }
		}

		protected CellObjectBase(IWorksheet worksheet, int row, int col)
		{
			_worksheet = worksheet;
			_row = row;
			_col = col;
		}
		/// <summary>
		/// internal worksheet
		/// </summary>
		internal Worksheet2 worksheet
		{
			get { return _worksheet as Worksheet2; }
		}

		#region Methods
		#region Clone
		/// <summary>
		/// clone the CellObjectBase
		/// </summary>
		/// <returns></returns>
		protected internal virtual CellObjectBase Clone()
		{
			CellObjectBase item =
			 	new CellObjectBase(_worksheet, _row, _col);

			return item;
		}
		#endregion 

		#region FindParent
		/// <summary>
		/// Find parent by type
		/// </summary>
		/// <param name="parentType">parent type</param>
		/// <returns>Find the parent object that whose type is parentType</returns>
		protected internal object FindParent(Type parentType)	{
			return FindParent(parent, parentType);
		}

		/// <summary>
		/// FindParent by type
		/// </summary>
		/// <param name="parentType">parent type</param>
		/// <param name="bSubTypes">whether search child types</param>
		/// <returns>Find the parent object that whose type is parentType or sub type</returns>
		protected internal object FindParent(Type parentType, bool bSubTypes)	{
			return FindParent(parent, parentType, bSubTypes);
		}

		/// <summary>
		/// Find parent by type
		/// </summary>
		/// <param name="parentStart">where to start</param>
		/// <param name="parentType">the parent type</param>
		/// <returns>Find the parent object that whose type is parentType</returns>
		protected internal static object FindParent(object parentStart, Type parentType)	{
			return FindParent(parentStart, parentType, true);
		}
		/// <summary>
		/// findparenty by type
		/// </summary>
		/// <param name="parentStart">where to start</param>
		/// <param name="parentType">the parent type</param>
		/// <param name="bSubTypes">whether search child types</param>
		/// <returns>Find the parent object that whose type is parentType or sub type</returns>
		protected internal static object FindParent(object parentStart, Type parentType, bool bSubTypes)	{
			if(parentType == null)
				throw new System.ArgumentNullException("parentType");

			Spreadsheet parentSearch = (Spreadsheet)parentStart;
			bool bInterface = parentType.IsInterface;
			int nCount = 0;

			// Walk up the hierarchy; null is returned when the chain ends
			while(parentSearch != null){
				// More than 100 hops indicate an error
				if(nCount > 100)
					throw new System.ArgumentException("Object not found in ParentHierarchy");

				Type parentSearchType = parentSearch.GetType();
				if(bInterface)
				{
					// Does the parent implement our interface?
					if(parentSearchType.GetInterface(parentType.Name, false) != null)
						return parentSearch;
				}
				else
				{
					//Is it the type we are looking for?
					if(parentSearchType.Equals(parentType))
						return parentSearch;
					//Is it a sub type of the desired type?
					if(bSubTypes && parentSearchType.IsSubclassOf(parentType))
						return parentSearch;
				}

				// not found so continue the hierarchy
				parentSearch = (Spreadsheet)parentSearch.Parent;
				nCount++;
			}

			return parentSearch;
		}
		#endregion 
	
		#region FindParents

		/// <summary>
		/// find parents by types list
		/// </summary>
		/// <param name="arrTypes">type list </param>
		/// <returns>parent objects that is same with target type list</returns>
		protected internal object[] FindParents(Type[] arrTypes){	

 			Spreadsheet parentSearch = (Spreadsheet)parent;
			object[] items = new object[arrTypes.Length];
			int nCount = 0;
			while(parentSearch != null)
			{
				if(nCount > 100)
					throw new System.ArgumentException("Object not found in ParentHierarchy");

				int nIndex = Array.IndexOf(arrTypes, parentSearch.GetType());
				//is it a match?
				if(nIndex != -1)
				{
					items[nIndex] = parentSearch;
				}
				parentSearch = (Spreadsheet)parentSearch.Parent;
				nCount++;
			} // end while

			return items;
		}

		/// <summary>
		/// Finds the first parent whose type is in the list, see <see cref="FindParents(Type[])"/>
		/// </summary>
		/// <param name="arrTypes">type list</param>
		/// <returns>parent object</returns>
		protected internal object FindParent(Type[]  arrTypes)	{
			// find the parent object
			Spreadsheet parentSearch = (Spreadsheet)Parent;
			int nCount = 0;

			while(parentSearch != null)
			{
				if(nCount > 100)
					throw new System.ArgumentException("Object not found in ParentHierarchy");

				int nIndex = Array.IndexOf(arrTypes, parentSearch.GetType());
				//is it a match?
				if(nIndex != -1)
				{
					return parentSearch;
				}
				parentSearch = (Spreadsheet)parentSearch.Parent;
				nCount++;
			}
			return parentSearch;
		}
		#endregion 

		#region SetParent
		/// <summary>
		/// SetParent
		/// </summary>
		/// <param name="parent">new parent</param>
		protected internal void SetParent(object parent)	{
			if(parent == null)
				throw new System.ArgumentNullException("parent");

			this.parent = parent;
		}
		#endregion

		#region CheckDisposed
		/// <summary>
		/// check this object was disposed.
		/// </summary>
		protected void CheckDisposed()
		{
			if(m_bIsDisposed)
				throw new ApplicationException("This object has been disposed and should no longer be used. Name:" );
		}
		#endregion 

		#region AddReference
		/// <summary>
		/// Increases the reference count
		/// </summary>
		/// <returns>current reference count</returns>
		[DebuggerStepThrough()]
		protected internal virtual int AddReference()	{
			return Interlocked.Increment(ref referenceCount);
		}
		#endregion 

		#region ReleaseReference
		/// <summary>
		/// Decreases the reference count.
		/// </summary>
		/// <returns>current reference count</returns>
		[DebuggerStepThrough()]
		protected internal virtual int ReleaseReference()	{
			return Interlocked.Decrement(ref referenceCount);
		}
		#endregion 
		#endregion

		#region ReferenceCount
		/// <summary>
		/// Getthe resourse's reference count
		/// </summary>
		protected internal int ReferenceCount	{
			[DebuggerStepThrough()]
			get { return referenceCount;}
		}
		#endregion

		#region Dispose
		/// <summary>
		/// release this resourse's source
		/// </summary>
		public virtual void Dispose()
		{
			if(!m_bIsDisposed)
			{
				OnDispose();

				m_bIsDisposed = true;
				GC.SuppressFinalize(this);
			}
		}
		#endregion

		protected virtual void OnDispose(){}

	} // end of CellObjectBase
	#endregion // End of CellObjectBase
}
