/*
 * Holds telephone country codes, each with an English name and the name in the country's own
 * language, and one fixed static list of them for the phone-number fields.
 */
using System.Collections.Generic;

namespace ICareFone.ViewModel.ViewModels.Apps
{
    /// <summary>
    /// A country's telephone code ("+44") for the phone-number fields of the key views.
    /// </summary>
    public class CountryCode
    {
        public CountryCode(string code, string name, string localName)
        {
            // Name and EnglishName are both set from the same argument, so the two never differ;
            // only LocalName can hold a different spelling.
            Code = code;
            Name = name;
            EnglishName = name;
            LocalName = localName;
        }

        /// <summary>
        /// Code is not unique: "+1" belongs to both United States and Canada, so a lookup by code
        /// alone cannot tell those two entries apart.
        /// </summary>
        public string Code { get; }

        public string Name { get; }

        public string EnglishName { get; }

        public string LocalName { get; }

        /// <summary>
        /// Entries are ordered by ascending numeric code (+1, +7, +20 … +971), not by name. The
        /// getter hands every caller the same mutable List, so an entry added or removed anywhere
        /// is seen everywhere.
        /// </summary>
        public static List<CountryCode> AllCountryCodes { get; } = new List<CountryCode>
        {
            new CountryCode("+1", "United States", "United States"),
            new CountryCode("+1", "Canada", "Canada"),
            new CountryCode("+7", "Russia", "Россия"),
            new CountryCode("+20", "Egypt", "مصر"),
            new CountryCode("+27", "South Africa", "South Africa"),
            new CountryCode("+31", "Netherlands", "Nederland"),
            new CountryCode("+33", "France", "France"),
            new CountryCode("+34", "Spain", "España"),
            new CountryCode("+39", "Italy", "Italia"),
            new CountryCode("+44", "United Kingdom", "United Kingdom"),
            new CountryCode("+49", "Germany", "Deutschland"),
            new CountryCode("+52", "Mexico", "México"),
            new CountryCode("+55", "Brazil", "Brasil"),
            new CountryCode("+60", "Malaysia", "Malaysia"),
            new CountryCode("+61", "Australia", "Australia"),
            new CountryCode("+62", "Indonesia", "Indonesia"),
            new CountryCode("+63", "Philippines", "Pilipinas"),
            new CountryCode("+81", "Japan", "日本"),
            new CountryCode("+82", "South Korea", "대한민국"),
            new CountryCode("+84", "Vietnam", "Việt Nam"),
            new CountryCode("+86", "China", "中国"),
            new CountryCode("+90", "Turkey", "Türkiye"),
            new CountryCode("+91", "India", "भारत"),
            new CountryCode("+92", "Pakistan", "پاکستان"),
            new CountryCode("+234", "Nigeria", "Nigeria"),
            new CountryCode("+966", "Saudi Arabia", "السعودية"),
            new CountryCode("+971", "United Arab Emirates", "الإمارات")
        };
    }
}
