/*
 * Filters an InputField's text on every change and caps its weighted length. Awake reads the field
 * and its characterLimit and hooks OnValueChanged. That handler runs either one exclusive filter
 * (LettersOnly, else OnlyCN) or any of the three removers in turn, and writes text and caret back
 * after each step. Each static filter walks the string and shifts a caret index passed by ref, so
 * the cursor stays beside the kept text. GetStrLength then weighs the result against the captured
 * limit.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(InputField))]
public class InputLimit : MonoBehaviour
{
    private InputField mInput;

    /// <summary>
    /// Compared against GetStrLength's weighted count, not against the plain char count.
    /// </summary>
    private int maxChars;

    /// <summary>
    /// When false, OnValueChanged skips the length cap even if the limit is positive.
    /// </summary>
    [SerializeField]
    private bool m_customLimit = true;

    [SerializeField]
    private bool m_blLettersOnly;

    [SerializeField]
    private bool m_blRemoveNumber;

    [SerializeField]
    private bool m_blRemoveChinese;

    [SerializeField]
    private bool m_blRemoveSign;

    [SerializeField]
    private bool m_blOnlyCN;

    private void Awake()
    {
        mInput = GetComponent<InputField>();
        // Captured once, so later changes to characterLimit are not seen. A limit below 1 turns
        // off the length check only.
        maxChars = mInput.characterLimit;
        mInput.onValueChanged.AddListener(delegate (string str) { OnValueChanged(); });
    }

    private void OnValueChanged()
    {
        string result = mInput.text;
        // LettersOnly wins over OnlyCN, and either one skips the three removers below. The
        // removers can combine, and they run in the order number, Chinese, sign.
        if (m_blLettersOnly)
        {
            int caretPosition = mInput.caretPosition;
            result = LettersOnly(result, ref caretPosition);
            mInput.text = result;
            mInput.caretPosition = caretPosition;
        }
        else if (m_blOnlyCN)
        {
            int caretPosition = mInput.caretPosition;
            result = OnlyCN(result, ref caretPosition);
            mInput.text = result;
            mInput.caretPosition = caretPosition;
        }
        else
        {
            if (m_blRemoveNumber)
            {
                // Each remover re-reads the caret from the field, since the step before may have
                // moved it.
                int caretPosition = mInput.caretPosition;
                result = RemoveNumber(result, ref caretPosition);
                mInput.text = result;
                mInput.caretPosition = caretPosition;
            }

            if (m_blRemoveChinese)
            {
                int caretPosition = mInput.caretPosition;
                result = RemoveChinese(result, ref caretPosition);
                mInput.text = result;
                mInput.caretPosition = caretPosition;
            }

            if (m_blRemoveSign)
            {
                int caretPosition = mInput.caretPosition;
                result = RemoveSign(result, ref caretPosition);
                mInput.text = result;
                mInput.caretPosition = caretPosition;
            }
        }

        if (!m_customLimit || maxChars < 1)
        {
            return;
        }

        // With limit 6 this allows three ideographs or six Latin letters. The char just typed sits
        // before the caret; with the caret at 0 (text set by code) the last char goes.
        if (GetStrLength(result) > maxChars)
        {
            int caretPosition = mInput.caretPosition > 0 ? mInput.caretPosition : result.Length;
            result = result.Remove(caretPosition - 1, 1);
            mInput.text = result;
            mInput.caretPosition = caretPosition - 1;
        }
    }

    /// <summary>
    /// Counts each ideograph in U+4E00–U+9FA5 as 2 and any other char as 1. For example, "ab中"
    /// gives 1 + 1 + 2 = 4, and an empty string gives 0.
    /// </summary>
    public static int GetStrLength(string str)
    {
        int length = 0;
        Regex regex = new Regex("^[\\u4E00-\\u9FA5]{0,}$");
        for (int i = 0; i < str.Length; i++)
        {
            if (regex.IsMatch(str[i].ToString()))
            {
                length += 2;
            }
            else
            {
                length++;
            }
        }

        return length;
    }

    public static string LettersOnly(string str, ref int caretPosition)
    {
        // Keeps ASCII letters only and drops digits, spaces, ideographs and everything else.
        Regex regex = new Regex("^[a-zA-Z]+$");
        // Walks backward so that Remove at i leaves the indexes below i unchanged for the rest of
        // the loop.
        for (int i = str.Length - 1; i >= 0; i--)
        {
            if (!regex.IsMatch(str[i].ToString()))
            {
                str = str.Remove(i, 1);
                // Each removed char at or before the caret index pulls the caret one place left.
                if (i <= caretPosition)
                {
                    caretPosition--;
                }
            }
        }

        return str;
    }

    public static string OnlyCN(string str, ref int caretPosition)
    {
        // Keeps ideographs in U+4E00–U+9FA5, ASCII letters, digits and underscore, and removes
        // every other char.
        Regex regex = new Regex("^[\\u4e00-\\u9fa5_a-zA-Z0-9]+$");
        for (int i = str.Length - 1; i >= 0; i--)
        {
            if (!regex.IsMatch(str[i].ToString()))
            {
                str = str.Remove(i, 1);
                if (i <= caretPosition)
                {
                    caretPosition--;
                }
            }
        }

        return str;
    }

    public static string RemoveNumber(string str, ref int caretPosition)
    {
        Regex regex = new Regex("\\d+");
        // Counts \d chars at indexes up to the caret before stripping them all in one Replace. For
        // example, "a1b2" with caret 4 moves the caret to 3 at the '1' and to 2 at the '2', giving
        // "ab" with caret 2.
        for (int i = 0; i < str.Length; i++)
        {
            if (regex.IsMatch(str[i].ToString()) && i <= caretPosition)
            {
                caretPosition--;
            }
        }

        return Regex.Replace(str, "\\d+", "");
    }

    public static string RemoveChinese(string str, ref int caretPosition)
    {
        // Removes each char in the same ideograph range that GetStrLength weighs as 2.
        Regex regex = new Regex("^[\\u4E00-\\u9FA5]{0,}$");
        for (int i = str.Length - 1; i >= 0; i--)
        {
            if (regex.IsMatch(str[i].ToString()))
            {
                str = str.Remove(i, 1);
                if (i <= caretPosition)
                {
                    caretPosition--;
                }
            }
        }

        return str;
    }

    public static string RemoveSign(string str, ref int caretPosition)
    {
        // Tested one char at a time against a class of ASCII and full-width punctuation and
        // symbols. Any matching char is removed.
        Regex regex = new Regex(
            "[。 　·《》（），——？……【】、“”’：！￥~!@#\\$%\\^&\\*\\(\\)\\-_.+=\\|\\\\\\}\\]\\{\\[:;<,>\\?\\/\"\\'`]+",
            RegexOptions.IgnorePatternWhitespace);
        for (int i = str.Length - 1; i >= 0; i--)
        {
            if (regex.IsMatch(str[i].ToString()))
            {
                str = str.Remove(i, 1);
                if (i <= caretPosition)
                {
                    caretPosition--;
                }
            }
        }

        return str;
    }
}
