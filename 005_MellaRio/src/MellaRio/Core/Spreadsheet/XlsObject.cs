using System;
using System.Reflection;

namespace MellaRio.Core.Spreadsheet
{
	/// <summary>
	/// Written from its subclasses (ranges, fonts, number formats, sheets, readers): an object of the
	/// workbook model that knows the application and the parent object it belongs to, as
	/// <see cref="MellaRio.Core.Spreadsheet.Collections.CollectionExtended{T}"/> does for the model's
	/// collections.
	/// </summary>
	internal class XlsObject
	{
		private object application;
		private object parent;

		internal XlsObject()
		{
		}

		internal XlsObject(object parent)
		{
			this.parent = parent;
		}

		internal XlsObject(object application, object parent)
		{
			this.application = application;
			this.parent = parent;
		}

		public object Parent
		{
			get { return parent; }
		}

		public object Application
		{
			get { return application; }
		}

		public object AppImplementation
		{
			get { return application; }
		}

		/// <summary>The nearest object of the given type among the parent, its parent and so on (each
		/// object's Parent property leads to the next), or null.</summary>
		public object FindParent(Type type)
		{
			object current = parent;
			while (current != null)
			{
				if (type.IsInstanceOfType(current))
				{
					return current;
				}
				PropertyInfo property = current.GetType().GetProperty("Parent", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				current = property != null ? property.GetValue(current, null) : null;
			}
			return null;
		}
	}
}
