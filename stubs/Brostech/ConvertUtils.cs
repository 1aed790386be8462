// Stand-in for the maker's framework (Brostech): conversions of the bus's text fields.
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace Brostech;

public static class ConvertUtils
{
    /// <summary>The number in the text, or null when it cannot be read.</summary>
    public static double? GetDouble(this string? value)
        => double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var result)
            ? result : null;

    public static double GetDouble(this string? value, double defaultValue) => value.GetDouble() ?? defaultValue;

    /// <summary>The date in the text, read in exactly the given format, or null.</summary>
    public static DateOnly? GetDateOnlyExact(this string? value, string format)
        => DateTime.TryParseExact(value, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out var result)
            ? DateOnly.FromDateTime(result) : null;

    public static DateOnly? GetDateOnlyExact(this JToken? value, string format)
        => value?.Type == JTokenType.String ? ((string?)value).GetDateOnlyExact(format) : null;

    public static DateTime GetDateTimeExact(this string value, string format)
        => DateTime.ParseExact(value, format, CultureInfo.InvariantCulture);
}
