using System;
using System.Collections;
using System.Reflection;

/// <summary>
/// Коллекция именованных элементов
/// </summary>	
[DefaultMemberAttribute("Item")]
internal class PageCollection : Page
{
	#region Поля
	/// <summary>
	/// Коллекция элементов
	/// </summary>
	protected ArrayList items;
	#endregion
	#region Конструкторы
	/// <summary>
	/// Конструктор по умолчанию
	/// </summary>
	public PageCollection()
		: base("", "")
	{
		items = new ArrayList();
	}
	#endregion
	#region Свойства
	/// <summary>
	/// Возвращает количество элементов
	/// </summary>
	public int GetCount()
	{
		return items.Count;
	}
	/// <summary>
	/// Коллекция элементов
	/// </summary>
	public ArrayList GetItems()
	{
		// Returns the live list, so changes made by callers change this collection.
		return items;
	}
	/// <summary>
	/// Возвращает элемент по индексу
	/// </summary>
	/// <param name="index">Индекс элемента</param>
	public Page GetAt(int index)
	{
		// Only the upper bound is checked. An index past the end gives null, and a negative index
		// throws.
		if (index < items.Count)
		{
			return (Page)items[index];
		}
		return (Page)null;
	}
	#endregion
	#region Методы
	/// <summary>
	/// Возвращает элемент по имени
	/// </summary>
	/// <param name="name">Имя элемента</param>
	public Page FindByName(string name)
	{
		int index = 0;
		// Null entries are skipped. The name comparison ignores letter case, and name must not be
		// null.
		while (index < items.Count && (GetAt(index) == null || !GetAt(index).GetName().ToUpper().Equals(name.ToUpper())))
		{
			index++;
		}
		// When no entry matches, the index stops at the count, so this returns null.
		return GetAt(index);
	}
	/// <summary>
	/// Добавление элемента
	/// </summary>
	/// <param name="page">Элемент</param>
	public void Add(Page page)
	{
		items.Add(page);
	}
	/// <summary>
	/// Очистить коллекцию
	/// </summary>
	public void Clear()
	{
		items.Clear();
	}
	/// <summary>
	/// Устанавливает новое значение элемента с заданным именем
	/// </summary>
	/// <param name="name">Имя</param>
	/// <param name="value">Новое значение</param>
	public void AddOrUpdate(string name, string value)
	{
		// A null name is ignored and adds nothing.
		if (name != null)
		{
			// A null value is stored as an empty string.
			if (value == null)
			{
				value = "";
			}
			Page page = FindByName(name);
			if (page == null)
			{
				page = new Page(name, value);
				Add(page);
			}
			else
			{
				page.SetValue(value);
			}
		}
	}

	#endregion
}
