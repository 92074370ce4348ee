/*
 * Keeps NamedTreeNode items in an ArrayList and looks them up by name. Duplicates are allowed, and
 * Add, AddRange, Remove and RemoveByName return true whatever happens.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

internal class ElementContainer : NamedTreeNode {
	private System.Collections.ArrayList items;
    public ElementContainer()
    {
        items = new System.Collections.ArrayList();
        // Both constructors set PriorityValue to 1, because the named one chains to this one.
        PriorityValue = 1;
    }
    public ElementContainer(string name) : this()
    {
        Name = name;
    }
    public bool Add(NamedTreeNode item)
    {
        items.Add(item);
        return true;
    }
    public bool AddRange(System.Collections.ArrayList list)
    {
		for (int index = 0; index < list.Count; index++) {
			Add((NamedTreeNode)list[index]);
		}
		return true;
	}
    public bool Contains(string name)
    {
		if (name == null) {
			return false;
		}
		// Linear scan in insertion order, so with duplicate names the first match decides; Find
		// scans the same way.
		for (int index = 0; index < items.Count; index++) {
			NamedTreeNode item = (NamedTreeNode)items[index];
			if (item.Name.Equals(name)) {
				return true;
			}
		}
		return false;
    }
    public bool Remove(NamedTreeNode item)
    {
        items.Remove(item);
        return true;
    }
    public bool RemoveByName(string name)
    {
        // Removes only the first item with that name; when none exists, Find returns null and that
        // null is what gets passed to Remove.
        items.Remove(Find(name));
        return true;
    }
    public NamedTreeNode Find(string name)
    {
		if (name == null) {
			return null;
		}
		for (int index = 0; index < items.Count; index++) {
			NamedTreeNode item = (NamedTreeNode)items[index];
			if (item.Name.Equals(name)) {
				return item;
			}
		}
		return null;
	}
    public System.Collections.ArrayList GetItems()
    {
        // Returns the live list, not a copy, so changes made through it change the container.
        return items;
    }
}
