using System.Text;
using System.Text.RegularExpressions;
using LitJson;
using SLua;
using UnityEngine;
[CustomLuaClass]
public class LuaProxy
{
    /// <summary>
    /// 请求空间 字节
    /// </summary>
    /// <param name="length"></param>
    /// <returns></returns>
    public static byte[] CreateBytes(int length)
    {
        return new byte[length];
    }

    /// <summary>
    /// int 值
    /// </summary>
    /// <param name="o"></param>
    /// <returns></returns>
    public static int ToInt(object o)
    {
        return System.Convert.ToInt32(o);

    }

    /// <summary>
    /// json int
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static JsonData ToIntJson(double value)
    {
        // Cast truncates toward zero: 2.9 gives 2, -2.9 gives -2.
        return new JsonData((int)value);
    }

    /// <summary>
    /// 字符长度
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public static int Length(string s)
    {
        return s.Length;
    }




    /// <summary>
    /// 文字数组
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public static string[] GetStrChar(string s)
    {
        var chars = s.ToCharArray();

        string[] strings = new string[chars.Length];

        for (int i = 0; i < chars.Length; i++)
        {
            strings[i] = chars[i].ToString();
        }
        return strings;
    }
    /// <summary>
    /// 获取字符串长度，汉字为2个长度
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static int GetStrLength(string str)
    {
        int length = 0;
        // Only the CJK range U+4E00 to U+9FA5 counts as two; any other char, CJK punctuation
        // included, counts as one.
        Regex reg = new Regex(@"^[\u4E00-\u9FA5]{0,}$");
        for (int i = 0; i < str.Length; i++)
        {
            if (reg.IsMatch(str[i].ToString()))
                length += 2;
            else
                length += 1;
        }
        return length;
    }

    /// <summary>
    /// 截取字符串(汉字)
    /// </summary>
    /// <param name="str"></param>
    /// <param name="startIndex"></param>
    /// <param name="length"></param>
    /// <returns></returns>
    public static string Substring(string str, int startIndex, int length)
    {
        StringBuilder sbStr = new StringBuilder();
        // Copying begins at startIndex and keeps at most length in width. With (s, 0, 5),
        // "ab中文" keeps "ab中", whose width is 4.
        int ilen = 0;
        Regex reg = new Regex(@"^[\u4E00-\u9FA5]{0,}$");
        for (int i = startIndex; i < str.Length; i++)
        {
            if (reg.IsMatch(str[i].ToString()))
                ilen += 2;
            else
                ilen += 1;
            // A two-wide char that would go past the budget is dropped, not cut in half.
            if (ilen > length)
                break;
            sbStr.Append(str[i]);
        }
        return sbStr.ToString();
    }

    /// <summary>
    /// 分割字符串
    /// </summary>
    /// <param name="str"></param>
    /// <param name="startIndex"></param>
    /// <param name="length"></param>
    /// <returns></returns>
    public static string Substring1(string str, int startIndex, int length)
    {
        // Plain char-based substring. It throws when the range runs past the end.
        return str.Substring(startIndex, length);
    }

    /// <summary>
    /// 是否符合正则
    /// </summary>
    /// <param name="str"></param>
    /// <param name="regexStr"></param>
    /// <returns></returns>
    public static bool IsMatchString(string str, string regexStr)
    {
        Regex reg = new Regex(regexStr);
        return reg.IsMatch(str);
    }
}
