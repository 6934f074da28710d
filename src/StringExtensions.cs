/// <summary>
/// Null-safe string helpers; formatting a null string yields an empty string instead of throwing.
/// </summary>
public static class StringExtensions
{
    public static string FormatWith(this string str, params object[] args)
    {
        if (str == null)
            return string.Empty;

        return string.Format(str, args);
    }

    public static bool IsNullOrEmpty(this string str)
    {
        return string.IsNullOrEmpty(str);
    }
}
