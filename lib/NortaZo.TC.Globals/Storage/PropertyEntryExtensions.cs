using System;
using System.Collections.Generic;

namespace NortaZo.TC.Globals.Utilities
{
    public static class PropertyEntryExtensions
    {
        /// <summary>
        /// Finds the entry of a property; false when the list has none.
        /// </summary>
        public static bool GetPropertyEntry(this Dictionary<ValueType, TORDAVEXPropertyEntry> properties, ValueType propertyID, out TORDAVEXPropertyEntry entry)
        {
            entry = null;
            return propertyID != null && properties.TryGetValue(propertyID, out entry);
        }
    }
}
