/*
 * Turns an enum value into the text of its DescriptionAttribute, for use as a reporting value. It
 * throws instead of falling back to the member name. Each failure has its own exception type: null
 * input, a value with no matching field, or a missing or blank description.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace iCareFone4SocialApp.Helpers
{
    internal static class GAEnumExtensions
    {
        internal static string ToReportValue(this Enum value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            Type enumType = value.GetType();
            // For an undefined value such as 99, ToString gives "99", and a combined flags value
            // gives "A, B". Neither names a field, so field is null.
            FieldInfo field = enumType.GetField(value.ToString());
            if (field == null)
            {
                throw new ArgumentOutOfRangeException(nameof(value), value, "Undefined report value for " + enumType.Name + ".");
            }

            DescriptionAttribute description = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            if (description == null || string.IsNullOrWhiteSpace(description.Description))
            {
                // Whitespace-only text counts as missing, so every reported member needs an
                // explicit description.
                throw new InvalidOperationException("Missing report description for " + enumType.Name + "." + field.Name + ".");
            }

            return description.Description;
        }
    }
}
