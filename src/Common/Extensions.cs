/*
 * Helpers that turn sentinel values (0 and DateTime.MinValue) into null and back, take the first
 * element of a sequence, and strip non-word characters from text.
 */
namespace Telravex.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Text.RegularExpressions;

    public static class Extensions
    {
        /// <summary>
        /// Returns the first element, or the type's default when the sequence is empty. It does not
        /// check that only one element exists.
        /// </summary>
        public static T SingleRecord<T>(this IEnumerable<T> source)
        {
            return source.FirstOrDefault();
        }

        public static T SingleRecord<T>(this IQueryable<T> source, Expression<Func<T, bool>> predicate)
        {
            return source.FirstOrDefault(predicate);
        }

        public static long? MakeNullIfZero(this long value)
        {
            return value == 0 ? null : value;
        }

        public static DateTime? MakeNullIfMinValue(this DateTime value)
        {
            return value == DateTime.MinValue ? null : value;
        }

        public static DateTime AsDateTime(this DateTime? value)
        {
            return value ?? DateTime.MinValue;
        }

        public static string RemoveNonWordCharacters(this string value)
        {
            // A null input is treated as empty, so the result is never null. The \W pattern
            // removes everything except letters, digits and underscores.
            return Regex.Replace(value ?? string.Empty, @"\W", string.Empty);
        }
    }
}
