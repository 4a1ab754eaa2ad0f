/*
 * Converts strings to bool by matching them against a true value and a false value, either as
 * integers or as exact strings, and throws InvalidCastException for anything that matches neither.
 */
namespace GalmeRen.API.Utils;

public static class StringExtension
{
    public static bool ToBool(this String thiz, int trueValue = 1, int falseValue = 0)
    {
        int value = -1;
        int.TryParse(thiz, out value);
        if (value == -1)
        {
            throw new InvalidCastException("変換元に数値以外が指定されているが、StringToBoolが指定されている");
        }

        // The true value is checked first. With the defaults, "1" gives true, "0" gives false and
        // "2" throws; the input "-1" is rejected above before any comparison.
        if (value == trueValue)
        {
            return true;
        }
        else if (value == falseValue)
        {
            return false;
        }
        else
        {
            throw new InvalidCastException($"変換元に {trueValue} , {falseValue} 以外が入っている");
        }
    }

    /// <summary>
    /// 文字列に渡された文字列と比較して、boolを返却する
    /// </summary>
    /// <param name="thiz"></param>
    /// <param name="trueValue">これと一致すると、true</param>
    /// <param name="falseValue">これと一致すると、false</param>
    /// <returns></returns>
    /// <exception cref="InvalidCastException"></exception>
    public static bool ToBool(this string thiz, string trueValue, string falseValue)
    {
        // Null, empty or whitespace input throws before comparison; otherwise the match is exact
        // and case-sensitive, checking trueValue first.
        if (string.IsNullOrWhiteSpace(thiz))
        {
            throw new InvalidCastException("変換元が空文字列だが、StringToBoolが指定されている");
        }

        if (thiz == trueValue)
        {
            return true;
        }
        else if (thiz == falseValue)
        {
            return false;
        }
        else
        {
            throw new InvalidCastException($"変換元に {trueValue} , {falseValue} 以外が入っている");
        }
    }
}
