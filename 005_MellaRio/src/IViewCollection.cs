/*
 * A counted, indexed collection of IPageView objects with Add; IPageView's get_Views returns one.
 */
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal interface IViewCollection
{
	int Count { get; }

	[SpecialName]
	IPageView get_Item(int index);

	void Add(IPageView view);
}
