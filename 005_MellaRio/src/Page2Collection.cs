/*
 * Keeps an ordered list of Page2 objects tied to an owning SheetContext3, with read-only indexed
 * access and new pages created by Add.
 */
using System;using System.Collections.Generic;using System.Collections;using System.IO;using System.Diagnostics;using System.Text;using System.Drawing;internal class Page2Collection : CollectionBase{internal SheetContext3 Owner;internal Page2Collection(SheetContext3 owner){Owner=owner;}public Page2 this[int index]{get{return(Page2)InnerList[index];}}
/// <summary>
/// Appends a fresh Page2 and returns its zero-based index, so the first call returns 0 and the
/// second returns 1.
/// </summary>
public int Add(){Page2 page=new Page2();InnerList.Add(page);return InnerList.Count-1;}}
