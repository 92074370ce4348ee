/*
 * Walks a collection of objects row by row and reads their properties through reflection. The
 * constructor records each property's name and builds a name-to-property table. Read advances the
 * enumerator, Reset restarts it, and both indexers read a property of the current item, so Read
 * must return true first.
 */
using System.Collections.Generic;

/// <summary>
/// Data reader for collection of objects.
/// </summary>
/// <exclude/>
internal partial class PropertyReader : SourceReader {
	internal string[] Names;
	internal System.Collections.ICollection Source;
	System.Collections.Hashtable _propertiesByName;
	System.Collections.IEnumerator _enumerator;
	System.Reflection.PropertyInfo[] _properties;
	internal PropertyReader(System.Collections.ICollection _table, System.Reflection.PropertyInfo[] _srProperties) {
		Source = _table;
		_properties = _srProperties;
		Names = new string [_properties.Length];
		_propertiesByName = new System.Collections.Hashtable(_properties.Length);
		for (int i = 0; i < _srProperties.Length; i++) {
			Names[i] = _srProperties[i].Name;
			// Hashtable.Add throws on a duplicate property name, so each name must be unique.
			_propertiesByName.Add(_srProperties[i].Name, _srProperties[i]);
		}
		_enumerator = Source.GetEnumerator();
	}
	public string[] FieldNames {
		get { return Names; }
	}
	public int Count {
		get { return Source.Count; }
	}
	public void Reset() {
		_enumerator = Source.GetEnumerator();
	}
	public object this[int index] {
		// Index order matches the property array and Names.
		get { return _properties[index].GetValue(_enumerator.Current, null); }
	}
	public object this[string propertyName] {
		// An unknown name yields null from the table, so GetValue then throws
		// NullReferenceException.
		get { return ((System.Reflection.PropertyInfo)_propertiesByName[propertyName]).GetValue(_enumerator.Current, null); }
	}
	public bool Read() {
		return _enumerator == null ? false : _enumerator.MoveNext();
	}
}
