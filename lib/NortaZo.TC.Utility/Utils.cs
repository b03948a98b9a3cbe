using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace NortaZo.TC.Utility
{
    public static partial class Utils
    {
        /// <summary>
        /// The integers of a query "name=1-2-23,1-3-34&amp;...": one list per comma-separated item of every value
        /// (1-2-23 gives 1, 2, 23); false with the error message when an item is not dash-separated integers.
        /// </summary>
        public static bool ExtractIntegersFromNameValuePairs(string query, out List<List<int>> integers, out string errorMessage)
        {
            integers = new List<List<int>>();
            errorMessage = string.Empty;
            foreach (string pair in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                foreach (string item in pair.Substring(pair.IndexOf('=') + 1).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    List<int> numbers = new List<int>();
                    foreach (string part in item.Split('-'))
                    {
                        int number;
                        if (!int.TryParse(part, out number))
                        {
                            errorMessage = "'" + item + "' in '" + pair + "' is not a list of integers.";
                            return false;
                        }
                        numbers.Add(number);
                    }
                    integers.Add(numbers);
                }
            }
            return true;
        }

        /// <summary>The [Description] of the enum value, else its name.</summary>
        public static string GetDescription(Enum value)
        {
            DescriptionAttribute description = (DescriptionAttribute)Attribute.GetCustomAttribute(value.GetType().GetField(value.ToString()), typeof(DescriptionAttribute));
            return description != null ? description.Description : value.ToString();
        }
    }
}
