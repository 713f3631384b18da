/*
 * Makes an InputField accept digits only, with no leading zeros. Every text change runs KeepNumber
 * on the current text and caret, then writes both back to the field.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(InputField))]
public class InputNumberLimit : MonoBehaviour
{
    private InputField mInput;

    private void Awake()
    {
        mInput = GetComponent<InputField>();
        mInput.onValueChanged.AddListener(delegate (string str) { OnValueChanged(); });
    }

    private void OnValueChanged()
    {
        string result = mInput.text;
        int caretPosition = mInput.caretPosition;
        result = KeepNumber(result, ref caretPosition);
        mInput.text = result;
        mInput.caretPosition = caretPosition;
    }

    /// <summary>
    /// Drops every non-digit, and every '0' before the first char that is not '0'. For example,
    /// "007a08" gives "708". Removed chars at or before the caret shift it left.
    /// </summary>
    public static string KeepNumber(string str, ref int caretPosition)
    {
        Regex regex = new Regex("\\d+");
        string digits = "";
        bool nonZeroSeen = false;
        for (int i = 0; i < str.Length; i++)
        {
            if (!nonZeroSeen && str[i] != '0')
            {
                nonZeroSeen = true;
            }

            if (nonZeroSeen && regex.IsMatch(str[i].ToString()))
            {
                digits += str[i].ToString();
            }
            else if (i <= caretPosition)
            {
                caretPosition--;
            }
        }

        return digits;
    }
}
