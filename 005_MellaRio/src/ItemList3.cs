/*
 * Collects Item2 objects in a plain ordered list that accepts duplicates.
 */
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

class ItemList3 : List<Item2>
{
    #region Constructors (1) 
  public ItemList3()
  {
  }
    #endregion Constructors 

    #region Methods (1) 
  public void AddItem(Item2 item)
  {
    // Appends at the end, so items keep the order they were added.
    Add(item);
  }
    #endregion Methods 
}
