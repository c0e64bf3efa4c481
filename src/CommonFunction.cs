/// <summary>
/// Small static helpers that round a float to a given number of decimals, format a number through
/// StringUtils, and test whether a string array holds a string.
/// </summary>
public class CommonFunction
{
    public static float getFloat(float value, int digits)
    {
        return (float)System.Math.Round(value, digits);
    }

    public static string getNumberDot(double number)
    {
        return StringUtils.getNumberDot(number);
    }

    public static bool checkArrayContainString(string[] array, string s)
    {
        return System.Array.IndexOf(array, s) >= 0;
    }
}
