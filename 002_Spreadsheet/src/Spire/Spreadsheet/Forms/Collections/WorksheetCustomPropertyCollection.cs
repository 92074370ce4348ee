using System.Collections;

namespace Spire.Spreadsheet.Forms.Collections
{
    /// <summary>
    /// Represents a collection of <see cref="T:MellaRio.Forms.IWorksheetCustomProperty"/> object.
    /// </summary>
    public class WorksheetCustomPropertyCollection : CollectionBase
    {
        internal WorksheetCustomPropertyCollection(){}

        /// <summary>
        /// Adds the specified name and value pair into the collection.
        /// </summary>
        /// <param name="name">The property name.</param>
        /// <param name="value">The property value.</param>
        /// <returns>The index of the added object in collection.</returns>
        public int Add(string name, string value)
        {
            int i;
            CustomPropertyEntry instance;
            for (i = 0; i < this.Count; i++)
            {
                if(this [i].Name == name)
                {
                    this [i].Value = value;
                    return i;
                }
            }

            instance = new CustomPropertyEntry();
            instance.SetName(name);
            instance.SetValue(value);
            InnerList.Add(instance);
            return InnerList.Count - 1;
        }

        /// <summary>
        /// Gets the <see cref="T:MellaRio.Forms.IWorksheetCustomProperty"/> object with
        /// the specified index in collection.
        /// </summary>
        /// <param name="index">Zero based index.</param>
        /// <returns><see cref="T:MellaRio.Forms.IWorksheetCustomProperty"/></returns>
        public IWorksheetCustomProperty this[int index]
        {
            get { return ((CustomPropertyEntry)InnerList[index]); }
        }

        /// <summary>
        /// Gets the <see cref="T:MellaRio.Forms.IWorksheetCustomProperty"/> object with
        /// the specified name in collection.
        /// </summary>
        /// <param name="name">The string name of <see cref="T:MellaRio.Forms.IWorksheetCustomProperty"/>.</param>
        /// <returns><see cref="T:MellaRio.Forms.IWorksheetCustomProperty"/></returns>
        public IWorksheetCustomProperty this[string name]
        {
            get
            {
                int i;
                for(i = 0; i < Count; i ++)
                {
                    if(this[i].Name == name)
                        return this[i];
                }
                return null;
            }
        }
    }
}
