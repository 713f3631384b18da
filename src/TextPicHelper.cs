/*
 * Static string helpers exposed to Lua. They strip rich-text and picture markup down to plain
 * text, measure rendered width, format strings and attach a click handler to a TextPic. The markup
 * rules live in a lazily built map from regex to replacement.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using SLua;

/// <summary>
/// 字符处理工具
/// </summary>
[CustomLuaClass]
public class TextPicHelper
{
    #region 表情样式

    /// <summary>
    /// Matches two digit groups with optional half- or full-width parentheses, separated by a
    /// comma, a full-width comma or a space. For example, "(12,34)" captures 12 and 34.
    /// </summary>
    public static readonly Regex s_Coord = new Regex(@"[\(（]?(\d+)[,，\u0020](\d+)[\)）]?", RegexOptions.Compiled);
    public const int SIZE = 1600;
    private static Dictionary<Regex, MatchEvaluator> _regexs;

    private const string COORD = "";

    public static Dictionary<Regex, MatchEvaluator> regexs
    {
        get
        {
            // Built on first access and then reused for every later call.
            if (_regexs == null)
            {
                _regexs = new Dictionary<Regex, MatchEvaluator>();
                // Each picture match is replaced by the three-character placeholder "SSS".
                regexs.Add(TextPic.s_Regex_Image, match => "SSS");
                regexs.Add(TextPic.s_Regex_Btn, match => match.Groups[2].Value);
                regexs.Add(TextPic.s_Regex_Line, match => match.Groups[1].Value);
                // The lazy quantifiers let each tag pair keep only its inner text. For example,
                // "<color=red>hi</color>" becomes "hi".
                regexs.Add(new Regex(@"<color=.*?>(.+?)</color>", RegexOptions.Compiled), match => match.Groups[1].Value);
                regexs.Add(new Regex(@"<i>(.+?)</i>", RegexOptions.Compiled), match => match.Groups[1].Value);
                regexs.Add(new Regex(@"<b>(.+?)</b>", RegexOptions.Compiled), match => match.Groups[1].Value);
            }
            return _regexs;
        }
    }

    public static System.Action<string> click;

    public static void SetTextPicClick(TextPic txt, System.Action<string> onClick)
    {
        txt.onClick = onClick;
    }

    public static string FormatString(string txt, params object[] args)
    {
        // Throws FormatException when the placeholders do not match the arguments.
        return string.Format(txt, args);
    }

    public static string ConvertCoord(string txt)
    {
        return s_Coord.Replace(txt,
            match =>
            {
                // int.Parse throws OverflowException for a digit run beyond the int range.
                int x = int.Parse(match.Groups[1].Value);
                int y = int.Parse(match.Groups[2].Value);
                return match.Value;
            }
        );
    }

    /// <summary>
    /// 返回文本的宽度
    /// </summary>
    public static float GetTextWidth(Text _text, string str)
    {
        Font _font = _text.font;
        // Glyphs are requested first so that GetCharacterInfo can find them at this size and
        // style.
        _font.RequestCharactersInTexture(str, _text.fontSize, _text.fontStyle);
        CharacterInfo _characterInfo;
        float length = 0;
        for (int i = 0; i < str.Length; i++)
        {
            _font.GetCharacterInfo(str[i], out _characterInfo, _text.fontSize);
            // The width is the sum of each character's advance. For example, three glyphs
            // advancing 10 each give 30.
            length += _characterInfo.advance;
        }
        return length;
    }

    /// <summary>
    /// 获取通过表情处理后的字段
    /// </summary>
    public static string GetClipString(string str)
    {
        string r = str;
        foreach (var item in regexs)
        {
            // Each regex rewrites the output of the previous one.
            if (item.Key.IsMatch(r))
            {
                r = item.Key.Replace(r, item.Value);
            }
        }
        return r;
    }
    #endregion
}
