using System.Collections.Generic;

namespace Utils
{
    public static class String
    {
        /// <summary>
        /// The letters of required that available lacks, counted with repeats. Example: "TAB" and
        /// "BOOT" give "OO".
        /// </summary>
        public static string GetLettersToAdd(string available, string required)
        {
            var remaining = new List<char>(available);
            var missing = "";
            foreach (var c in required)
            {
                if (!remaining.Remove(c))
                {
                    missing += c;
                }
            }
            return missing;
        }
    }
}
