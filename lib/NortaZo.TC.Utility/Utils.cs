using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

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
                    int number = 0;
                    List<int> numbers = item.Split('-').TakeWhile(part => int.TryParse(part, out number)).Select(part => number).ToList();
                    if (numbers.Count != item.Split('-').Length)
                    {
                        errorMessage = "'" + item + "' in '" + pair + "' is not a list of integers.";
                        return false;
                    }
                    integers.Add(numbers);
                }
            }
            return true;
        }

        /// <summary>The [Description] of the enum value, else its name.</summary>
        public static string GetDescription(Enum value)
        {
            DescriptionAttribute description = value.GetType().GetField(value.ToString())?
                .GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault() as DescriptionAttribute;
            return description != null ? description.Description : value.ToString();
        }
    }
}
