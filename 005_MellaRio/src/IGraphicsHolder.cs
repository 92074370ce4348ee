/*
 * Holds an IGraphicsCanvas behind get_ and set_ accessor methods and adds Release; IPageView
 * inherits it.
 */
using System.Runtime.CompilerServices;

internal interface IGraphicsHolder
{
    [SpecialName]
    IGraphicsCanvas get_Graphics();

    [SpecialName]
    void set_Graphics(IGraphicsCanvas canvas);

    void Release();
}
