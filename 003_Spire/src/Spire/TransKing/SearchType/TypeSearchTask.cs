// Written for this build: the base of the type search tasks, which no file held.
using System;
using System.Collections;
using System.Reflection;

namespace Spire.TransKing.SearchType
{
	/// <summary>
	/// A search over the types of the loaded assemblies. A subclass does the search in
	/// <see cref="PerformSearch"/> and hands each hit to <see cref="AddResult"/>;
	/// <see cref="PerformTask"/> runs it and leaves the hits in <see cref="ResultList"/>.
	/// </summary>
	internal abstract class TypeSearchTask
	{
		protected string _searchValue = string.Empty;
		private readonly Type _projectData;
		private ArrayList _resultList = new ArrayList();

		protected TypeSearchTask(Type projectData)
		{
			_projectData = projectData;
		}

		/// <summary>The text searched for.</summary>
		public virtual string SearchType
		{
			get { return _searchValue; }
			set { _searchValue = value; }
		}

		/// <summary>Namespaces tried in front of a short type name.</summary>
		public IEnumerable ImportList { get; set; }

		public bool ShowNonPublicMembers { get; set; }

		public bool IsCanceled { get; set; }

		public int SearchItemsProcessed { get; set; }

		/// <summary>True once the search has posted its last results.</summary>
		public bool IsComplete { get; private set; }

		public ArrayList ResultList
		{
			get { return _resultList; }
		}

		/// <summary>The assemblies searched: those loaded in this domain, the one of the project's type, and those a caller adds.</summary>
		public ArrayList assemblyList
		{
			get
			{
				if (_assemblyList == null)
				{
					_assemblyList = new ArrayList(AppDomain.CurrentDomain.GetAssemblies());
					if (_projectData != null && !_assemblyList.Contains(_projectData.Assembly))
						_assemblyList.Add(_projectData.Assembly);
				}
				return _assemblyList;
			}
		}
		private ArrayList _assemblyList;

		public void PerformTask()
		{
			_resultList = new ArrayList();
			SearchItemsProcessed = 0;
			IsComplete = false;
			IsCanceled = false;
			PerformSearch();
		}

		protected abstract void PerformSearch();

		protected void AddResult(object result)
		{
			_resultList.Add(result);
		}

		protected void PostResults(bool complete)
		{
			if (complete)
				IsComplete = true;
		}
	}
}
