using System;
using MellaRio.Core.Interface;
using MellaRio.Core.Collections;

namespace MellaRio.Core
{
    /// <summary>
    /// Providing and wrapping custom properties of OSHARED stream in Excel file.
    /// </summary>
    public interface ICustomDocumentProperties
    {        
        /// <summary>
        /// Gets custom property by name.
        /// </summary>
        /// <param name="strName">Name of the custom property.</param>
        /// <returns>Value of the property.</returns>
        IDocumentProperty this[string strName] { get; }

        /// <summary>
        /// Gets custom property by index.
        /// </summary>
        /// <param name="iIndex">Property's index.</param>
        /// <returns>Property by index.</returns>
        IDocumentProperty this[int iIndex] { get; }

        /// <summary>
        /// Gets number of elements in the collection.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Removes a custom property.
        /// </summary>
        /// <param name="strName">Property name.</param>
        void Remove(string strName);

        /// <summary>
        /// Checks whether a property with specified name exists.
        /// </summary>
        /// <param name="strName">Property name.</param>
        /// <returns>True if exists, False otherwise.</returns>
        bool Contains(string strName);

        /// <summary>
        /// Clears the dictionary.
        /// </summary>
        void Clear();

        /// <summary>
        /// Adds new property.
        /// </summary>
        /// <param name="strName">Name of the property.</param>
        /// <param name="value">Value.</param>
        void Add(string strName, string value);
        /// <summary>
        /// Adds a new boolean property. Each Add overload keeps the value's .NET type, so the
        /// stored property type follows the overload that the compiler picks for the argument.
        /// </summary>
        void Add(string strName, bool value);
        /// <summary>
        /// Adds a new date and time property.
        /// </summary>
        void Add(string strName, DateTime value);
        /// <summary>
        /// Adds a new integer property. An int argument picks this overload rather than the double
        /// one, so use an explicit double value to store a floating-point number.
        /// </summary>
        void Add(string strName, int value);
        /// <summary>
        /// Adds a new floating-point property.
        /// </summary>
        void Add(string strName, double value);
    }
}
