namespace NortaZo.TC.Utility
{
    public static partial class Utils
    {
        /// <summary>
        /// A bit string "1,0,0,1" as the names of its set bits ("IN_ALARM,OUT_OF_SERVICE"); the bit string as it is
        /// when the names don't fit it or no bit is set.
        /// </summary>
        public static string getBitStringValue(string[] bitNames, string bits)
        {
            string[] values = bits.Split(',');
            if (bitNames == null || values.Length != bitNames.Length)
            {
                return bits;
            }
            string names = string.Empty;
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i].Trim() == "1")
                {
                    names += (names.Length > 0 ? "," : string.Empty) + bitNames[i];
                }
            }
            return names.Length > 0 ? names : bits;
        }
    }
}
