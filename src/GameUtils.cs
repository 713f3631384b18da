/*
 * Stateless static helpers, marked with SLua's CustomLuaClass attribute and taking LuaFunction and
 * LuaTable values, for scene-graph edits, UI event wiring, color, time, number and version
 * formatting, byte, string and file utilities, and DOTween and Spine animation. The class holds no
 * fields, so calls share no state and need no particular order. Many helpers are thin layers over
 * others: TrimEnd backs ToString, GetPkgVersion and TrimExtension; SubVersion backs VersionEqules;
 * BytesToString finishes Confusion; FormatNumberHelp backs three number formatters; and
 * DoLocalMoveX/Y/Z route through DoLocalMove. The Sequence helpers take a Sequence, such as one
 * from NEWSequence, and return it after adding to it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Text.RegularExpressions;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

using Spine.Unity;
using SLua;
using DG.Tweening.Plugins.Core.PathCore;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

using UnityEngine.Networking;

[CustomLuaClassAttribute]
public static class GameUtils {

    /// <summary>
    /// Searches depth-first through GetComponentsInChildren, which lists the parent itself first
    /// and skips inactive objects by default, so the parent can match its own name and a hidden
    /// child is never found; returns the first match or null.
    /// </summary>
    public static GameObject FindChild(GameObject parent, string name) {
        GameObject go = null;
        var trans = parent.GetComponentsInChildren<Transform>();
        for (int i = 0; i < trans.Length; i++)
            if (trans[i].gameObject.name == name) {
                go = trans[i].gameObject;
                break;
            }

        return go;
    }

    public static void SetFirstSibling(RectTransform rect) {
        rect.SetAsFirstSibling();
    }

    public static void SetLastSibling(RectTransform rect) {
        rect.SetAsLastSibling();
    }

    /// <summary>
    /// Returns the existing component of that type or adds one, so callers can attach listeners
    /// without checking first; the generic overload below only casts this result.
    /// </summary>
    public static Component GetComponentEnsured(GameObject go, Type type) {
        var com = go.GetComponent(type);
        if (com == null)
            com = go.AddComponent(type);

        return com;
    }

    public static T GetComponentEnsured<T>(GameObject go) where T : Component {
        return (T)GetComponentEnsured(go, typeof(T));
    }

    /// <summary>
    /// Only components deriving from Behaviour are toggled; anything else, or a missing component,
    /// makes the cast yield null and the call does nothing.
    /// </summary>
    public static void SetBehaviourEnabled(GameObject go, Type type, bool enabled) {
        var b = go.GetComponent(type) as Behaviour;
        if (b != null) {
            b.enabled = enabled;
        }
    }

    public static void SetBehaviourEnabled<T>(GameObject go, bool enabled) where T : Component {
        SetBehaviourEnabled(go, typeof(T), enabled);
    }

    /// <summary>
    /// Every SetParent overload ends in the four-argument version with isNormalState true, so by
    /// default the child is reset to zero position, unit scale and no rotation under its new
    /// parent.
    /// </summary>
    public static void SetParent(RectTransform recttrans, RectTransform parent) {
        SetParent(recttrans.transform, parent.transform);
    }

    public static void SetParent(Transform transform, RectTransform parent) {
        SetParent(transform, parent.transform);
    }

    public static void SetParent(Transform transform, Transform parent) {
        SetParent(transform, parent, true);
    }

    /// <summary>
    /// Transform.SetParent(parent) keeps the world position, so with isNormalState false the object
    /// stays where it was on screen; with true, RectTransforms are zeroed through
    /// anchoredPosition3D and other transforms through localPosition.
    /// </summary>
    public static void SetParent(Transform transform, Transform parent, bool isNormalState) {
        transform.SetParent(parent);
        if (transform is RectTransform) {
            var rect = transform as RectTransform;
            if (isNormalState)
                rect.anchoredPosition3D = Vector3.zero;
        }
        else if (isNormalState)
            transform.localPosition = Vector3.zero;

        if (isNormalState) {
            transform.localScale = Vector3.one;
            transform.localRotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// Like SetParent with a reset, but also zeroes offsetMin and offsetMax so the rect's edges sit
    /// exactly on its anchors; this always resets and has no flag to opt out.
    /// </summary>
    public static void SetParent2D(Transform transform, Transform parent) {
        transform.SetParent(parent);
        if (transform is RectTransform) {
            (transform as RectTransform).anchoredPosition3D = Vector3.zero;
            (transform as RectTransform).offsetMin = Vector3.zero;
            (transform as RectTransform).offsetMax = Vector3.zero;
        }
        else
            transform.localPosition = Vector3.zero;

        transform.localScale = Vector3.one;
        transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Appends a new click entry to the EventTrigger, so earlier entries of any type keep firing
    /// alongside it.
    /// </summary>
    public static void AddOnClickTrigger(GameObject go, Action action) {
        var e = new EventTrigger.Entry();
        e.eventID = EventTriggerType.PointerClick;
        e.callback.AddListener(data => action());
        GetComponentEnsured<EventTrigger>(go).triggers.Add(e);
    }

    /// <summary>
    /// Unlike AddOnClickTrigger, this goes through SetEventTrigger and so discards every existing
    /// trigger entry on the object, not just earlier click entries.
    /// </summary>
    public static void SetOnClickTrigger(GameObject go, Action action) {
        SetEventTrigger(go, EventTriggerType.PointerClick, data => action());
    }

    public static void SetPointerTrigger(GameObject go, Action action, EventTriggerType eventTriggerType) {
        SetEventTrigger(go, eventTriggerType, data => action());
    }

    /// <summary>
    /// Returns the created entry so a caller can keep it and later remove exactly this entry from
    /// the trigger list.
    /// </summary>
    public static EventTrigger.Entry AddEventTrigger(GameObject go, EventTriggerType triggerType, Action<BaseEventData> action) {
        var e = new EventTrigger.Entry();
        e.eventID = triggerType;
        e.callback.AddListener(data => action(data));
        GetComponentEnsured<EventTrigger>(go).triggers.Add(e);
        return e;
    }

    /// <summary>
    /// Assigns a fresh one-entry list, replacing all existing triggers of every event type on the
    /// object; call the Add variant to keep them.
    /// </summary>
    public static void SetEventTrigger(GameObject go, EventTriggerType triggerType, Action<BaseEventData> action) {
        var entrylist = new List<EventTrigger.Entry>();
        var e = new EventTrigger.Entry();
        e.eventID = triggerType;
        e.callback.AddListener(data => action(data));
        entrylist.Add(e);
        GetComponentEnsured<EventTrigger>(go).triggers = entrylist;
    }

    /// <summary>
    /// Adds to the Button's onClick without clearing it, so repeated calls stack listeners and each
    /// click runs all of them.
    /// </summary>
    public static void AddOnClickListener(GameObject go, Action action) {
        GetComponentEnsured<Button>(go).onClick.AddListener(() => action());
    }

    /// <summary>
    /// Returns quietly if either argument is null. RemoveAllListeners clears only listeners added
    /// from code, so handlers set up in the inspector still run alongside the Lua function.
    /// </summary>
    public static void SetClickListener(GameObject go, LuaFunction luafunc) {
        if (go == null || luafunc == null) {
            return;
        }
        
        Button bt = go.GetComponent<Button>();
        if (bt == null) {
            bt = go.AddComponent<Button>();
        }
        
        if (bt) {
            bt.onClick.RemoveAllListeners();
            bt.onClick.AddListener(() => luafunc.call());
        }
    }

    public static void AddOnPointClickListener(GameObject go, Action<PointerEventData> action) {
        AddEventTrigger(go, EventTriggerType.PointerClick, data => action(data as PointerEventData));
    }

    /// <summary>
    /// Assigns a brand-new ButtonClickedEvent, which drops every earlier listener, including
    /// inspector-configured ones, leaving only this action.
    /// </summary>
    public static void SetOnClickListener(GameObject go, Action action) {
        Button.ButtonClickedEvent e = new Button.ButtonClickedEvent();
        e.AddListener(() => {
            action();
        });
        GetComponentEnsured<Button>(go).onClick = e;
    }

    public static void AddOnValueChanged(GameObject go, Action<bool> action) {
        GetComponentEnsured<Toggle>(go).onValueChanged.AddListener(b => action(b));
    }

    /// <summary>
    /// Same replacement pattern as SetOnClickListener but for Toggle; the Add variant above keeps
    /// earlier listeners.
    /// </summary>
    public static void SetOnValueChanged(GameObject go, Action<bool> action) {
        var e = new Toggle.ToggleEvent();
        e.AddListener(b => action(b));
        GetComponentEnsured<Toggle>(go).onValueChanged = e;
    }

    public static void AddOnInPutValueChanged(GameObject go, Action<string> action) {
        GetComponentEnsured<InputField>(go).onValueChanged.AddListener(b => action(b));
    }

    public static void AddOnInPutEndChanged(GameObject go, Action<string> action) {
        GetComponentEnsured<InputField>(go).onEndEdit.AddListener(b => action(b));
    }

    public static void AddScrollOnValueChanged(GameObject go, Action<Vector2> action) {
        GetComponentEnsured<ScrollRect>(go).onValueChanged.AddListener(b => action(b));
    }

    /// <summary>
    /// Appends to the Dropdown's existing options; the Dropdown must already exist because
    /// GetComponent here does not add one.
    /// </summary>
    public static void AddOptions(GameObject target, string[] vals) {
        List<string> list = new List<string>();
        for (int i = 0; i < vals.Length; i++)
            list.Add(vals[i]);
        
        target.GetComponent<Dropdown>().AddOptions(list);
    }
    
    /// <summary>
    /// GetComponentsInChildren includes the transform itself and by default only active objects, so
    /// hidden children keep their color; SetChildrenLayer below follows the same rule.
    /// </summary>
    public static void SetChildrenColor(Transform transform, Color color) {
        var graphics = transform.GetComponentsInChildren<Graphic>();
        foreach (var g in graphics)
            g.color = color;
    }

    public static void SetChildrenLayer(Transform transform, int layer) {
        var children = transform.GetComponentsInChildren<Transform>();
        foreach (var child in children)
            child.gameObject.layer = layer;
    }

    /// <summary>
    /// Produces RRGGBB without alpha; each channel is scaled to 0-255, truncated and padded to two
    /// digits, e.g. r=1, g=0.5, b=0.02 gives 255, 127, 5 and "FF7F05".
    /// </summary>
    public static string ColorToHex(Color color) {
        return string.Format("{0:X000}", ((int)(color.r * 255))).PadLeft(2, '0')
            + string.Format("{0:X000}", ((int)(color.g * 255))).PadLeft(2, '0')
            + string.Format("{0:X000}", ((int)(color.b * 255))).PadLeft(2, '0');
    }

    /// <summary>
    /// Expects bare hex digits with no leading '#'; each pair of characters becomes one channel
    /// divided by 255.
    /// </summary>
    public static Color HexToColor(string hex) {
        // Short input is padded: RGB missing digits become '0' and a missing alpha becomes "FF",
        // so "FF0000" reads as "FF0000FF" (opaque red) and "F" as "F00000FF"; characters past the
        // eighth are ignored.
        hex = hex.PadRight(6, '0').PadRight(8, 'F');

        float[] arr = new float[4];
        for (int i = 0; i < arr.Length; i++) {
            arr[i] = Convert.ToInt32(hex.Substring(i * 2, 2), 16) / 255f;
        }

        return new Color(arr[0], arr[1], arr[2], arr[3]);
    }

    /// <summary>
    /// Wraps the text in a rich-text color tag built from ColorToHex, so the color's alpha is not
    /// carried over.
    /// </summary>
    public static string ToColorText(string text, Color color) {
        return "<color=#" + ColorToHex(color) + ">" + text + "</color>";
    }

    public static string FormatTime(long second, string format)
    {
        return GameTime.ToDateTime(second).ToString(format);
    }

    /// <summary>
    /// Formats a duration rather than a date: negative input is clamped to zero, and a format
    /// starting with "dd" has every "dd" replaced by the whole day count.
    /// </summary>
    public static string FormatTimeDay(long second, string format)
    {
        second = second < 0 ? 0 : second;
        if (format.StartsWith("dd")) {
            format = format.Replace("dd", (second / (3600 * 24)).ToString());
        }
        // Only the remainder within one day becomes ticks from year 1, so 90061 seconds with "dd
        // HH:mm:ss" gives "1" days and 3661 seconds, printed as "1 01:01:01"; without a leading
        // "dd", full days are dropped.
        var _time = new DateTime((second % (3600 * 24)) * TimeSpan.TicksPerSecond);
        return _time.ToString(format);
    }


    /// <summary>
    /// Clamps negative seconds to zero before handing off to the two-argument overload with a fixed
    /// month/day hour:minute pattern.
    /// </summary>
    public static string FormatTime(long second)
    {
        second = second < 0 ? 0 : second;
        return FormatTime(second, "MM / dd HH: mm");
    }

    /// <summary>
    /// Treats the argument as seconds since 1970-01-01 and formats the resulting date-time.
    /// </summary>
    public static string FormatDate(long second, string format) {
        DateTime dateStart = new DateTime(1970, 1, 1);
        // File time counts ticks from year 1601 while DateTime ticks count from year 1, so the
        // intermediate value is 1600 years early and AddYears(1600) moves it back; 0 seconds
        // yields 1970-01-01 00:00.
        DateTime dateTime = new DateTime(second * TimeSpan.TicksPerSecond + dateStart.ToFileTimeUtc()).AddYears(1600);
        return dateTime.ToString(format);
    }

    /// <summary>
    /// Divides the magnitude by range while it is still at least maxVal, stepping through "", K, M,
    /// G, T, then rounds down to the given number of digits and restores the sign.
    /// </summary>
    public static string FormatNumberHelp(long size, int range, int maxVal, int digits = 0)
    {
        //n位
        string[] measures = new string[] { "", "K", "M", "G", "T" };
        int z = size >= 0 ? 1 : -1;
        // Math.Abs on long.MinValue throws OverflowException, so that one input cannot be
        // formatted.
        double fsize = System.Math.Abs(size);
        int i = 0;
        // The loop stops at "T" even if the value is still at least maxVal, so very large numbers
        // show a large count of T.
        for (; fsize >= maxVal && i < measures.Length - 1; fsize /= range, i++);
        //Math.Round设置返回值的精确度
        double e = 0.4999999 * Math.Pow(10, -digits);
        // Subtracting just under half a unit before rounding makes Math.Round act like truncation:
        // FormatNumber(12999) gives 12.999, minus 0.4999999 is 12.499, which rounds to 12, so
        // "12K" rather than "13K".
        return (Math.Round(fsize - e, digits) * z) + measures[i];
    }

    /// <summary>
    /// Scaling begins once the value reaches 10^(exp-1)-1; with exp 4 the threshold is 999, so 5000
    /// becomes 5 and prints "5K".
    /// </summary>
    public static string FormatNumberForExp(long size, int exp, int digits = 0)
    {
        return FormatNumberHelp(size, 1000, (int)Math.Pow(10, exp - 1) - 1, digits);//exp:1k, 2w, 3kw...
    }

    public static string FormatNumber(long size, int digits = 0)
    {
        return FormatNumberHelp(size, 1000, 10000, digits);
    }

    /// <summary>
    /// Uses 1024 for both step and threshold and appends "B", so 500 gives "500B" and 2048 gives
    /// "2KB".
    /// </summary>
    public static string FormatSize(long size, int digits = 0)
    {
        return FormatNumberHelp(size, 1024, 1024, digits) + "B";
    }

    /// <summary>
    /// Removes one occurrence of trimStr only when the source begins with it; an empty trimStr
    /// leaves the source unchanged.
    /// </summary>
    public static string TrimStart(string source, string trimStr)
    {
        if (source.IndexOf(trimStr) == 0) {
            source = source.Substring(trimStr.Length);
        }
        return source;
    }

    /// <summary>
    /// Removes trimStr once only when it ends the source, e.g. "a.txt" and ".txt" give len 1,
    /// LastIndexOf finds 1, result "a".
    /// </summary>
    public static string TrimEnd(string source, string trimStr)
    {
        // The absolute value keeps len non-negative when trimStr is longer than source; in that
        // case LastIndexOf returns -1, which never equals len, so the source is returned as is.
        int len = Mathf.Abs(source.Length - trimStr.Length);
        if (source.LastIndexOf(trimStr) == len) {
            source = source.Substring(0, len);
        }

        return source;
    }

    /// <summary>
    /// Strips whatever GameFile.GetFileExtension returns, and only if that text is at the end of
    /// the name.
    /// </summary>
    public static string TrimExtension(string fileName)
    {
        return TrimEnd(fileName, GameFile.GetFileExtension(fileName));
    }

    /// <summary>
    /// Splits on a whole string separator and keeps empty pieces, so consecutive separators produce
    /// empty entries.
    /// </summary>
    public static string[] Split(string param, string separator) {
        return param.Split(new string[] { separator }, StringSplitOptions.None);
    }

    /// <summary>
    /// Each line is split at the first joint only and both sides are trimmed, so "a = 1\nb=2=3"
    /// with "=" gives a→"1" and b→"2=3"; lines without joint are skipped, a trailing "\r" is
    /// trimmed away, and a repeated key keeps its last value.
    /// </summary>
    public static Dictionary<string, string> ParseKeyAndValue(string content, string joint, string separator = "\n") {
        var map = new Dictionary<string, string>();
        foreach (var s in Split(content, separator)) {
            var kv = s.Split(new string[] { joint }, 2, StringSplitOptions.None);
            if (kv.Length == 2)
                map[kv[0].Trim()] = kv[1].Trim();
        }

        return map;
    }

    /// <summary>
    /// Returns the 32-character uppercase hex digest with dashes removed, or an empty string for
    /// null input.
    /// </summary>
    public static string ComputeMD5(byte[] bytes) {
        string md5 = "";
        if (bytes != null) {
            md5 = BitConverter.ToString(new MD5CryptoServiceProvider().ComputeHash(bytes));
            md5 = md5.Replace("-", "").ToUpper();
        }

        return md5;
    }

    /// <summary>
    /// 加密
    /// </summary>
    public static byte[] Coding(byte[] bytes, int offset = 0) {
        if (bytes == null) {
            return bytes;
        }
        var len = bytes.Length;
        // XORs every second byte from offset, in place, with j%100 plus a base derived from the
        // length; for 50 bytes the base is 113, so byte 0 is XORed with 113 and byte 2 with 115.
        // The same call on the same bytes and offset restores them, since the length is unchanged.
        var beginStart = len % 37 + 100;

        for (int j = offset; j < len; j += 2) {
            bytes[j] ^= (byte)(j % 100 + beginStart);//记录下解密数据值
        }

        return bytes;
    }

    /// <summary>
    /// Mirrors ASCII letters and digits byte by byte: uppercase A-Z maps to Z-A, lowercase a-z maps
    /// to uppercase Z-A, and 0-9 maps to 9-0; other bytes pass through.
    /// </summary>
    public static string Confusion(string s) {
        byte[] b = Encoding.UTF8.GetBytes(s);
        for (int i = 0; i < b.Length; i++) {
            byte b1 = b[i];
            if (b1 >= 65 && b1 <= 90)//aA
                b[i] = (byte)(155 - b1);
            else if (b1 >= 97 && b1 <= 122)//zA
                b[i] = (byte)(187 - b1);
            else if (b1 >= 48 && b1 <= 57)//0-9
                b[i] = (byte)(105 - b1);
        }
        // A check letter is appended from the original string's character count, so "Ab1" becomes
        // "ZY8" plus 'A'+3, giving "ZY8D"; non-ASCII input widens each UTF-8 byte to its own char.
        return BytesToString(b) + ((char)(65 + s.Length % 26)).ToString();
    }

    /// <summary>
    /// Writes the object graph with BinaryFormatter, so every type in it must be marked
    /// serializable or Serialize throws.
    /// </summary>
    public static byte[] Serialize(object obj) {
        using (MemoryStream stream = new MemoryStream()) {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Serialize(stream, obj);
            return stream.ToArray();
        }
    }

    /// <summary>
    /// Reverses Serialize; the caller casts the returned object to the expected type.
    /// </summary>
    public static object Deserialize(byte[] data) {
        using (MemoryStream stream = new MemoryStream(data)) {
            BinaryFormatter formatter = new BinaryFormatter();
            return formatter.Deserialize(stream);
        }
    }

    /// <summary>
    /// Widens each byte to a char of the same value, so StringToBytes on the result gives back the
    /// original bytes.
    /// </summary>
    public static string BytesToString(byte[] bytes) {
        var s = new char[bytes.Length];
        for (var i = 0; i < bytes.Length; i++)
            s[i] = (char)bytes[i];
        return new string(s);
    }

    /// <summary>
    /// Casts each char to a byte, keeping only the low eight bits of chars above 255.
    /// </summary>
    public static byte[] StringToBytes(string s) {
        var bytes = new byte[s.Length];
        for (var i = 0; i < s.Length; i++)
            bytes[i] = (byte)s[i];
        return bytes;
    }


    /// <summary>
    /// Joins elements as "[a, b, c]" by appending ", " after each and stripping the final one; null
    /// elements add nothing.
    /// </summary>
    public static string ToString<T>(T[] array) {
        string split = ", ";
        string str = "[";
        for (int i = 0; i < array.Length; i++)
            str += array[i] + split;
        // For an empty array str is "[", TrimEnd finds no ", " and leaves it, so the result is
        // "[]".
        str = TrimEnd(str, split) + "]";
        return str;
    }

    public static string ToString(object[] array) {
        return ToString<object>(array);
    }

    /// <summary>
    /// Parses text like "( 1 | 2.5 )" into (1, 2.5): whitespace is removed, the whole string must
    /// be wrapped in parentheses and parts are separated by '|'.
    /// </summary>
    public static Vector2 ParseVector2(string s) {
        // Without surrounding parentheses the match fails and its group is empty, so no parts are
        // read and the result is the zero vector; empty parts between bars are dropped.
        string[] p = Regex.Match(Regex.Replace(s, @"\s", ""), @"^\((.*)\)$").Groups[1].Value.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        var v = new float[3];

        for (int i = 0; i < Mathf.Min(p.Length, v.Length); i++)
            v[i] = float.Parse(p[i]);

        // Only the first two parsed values matter; the Vector3 is converted to Vector2 on return,
        // so a third part is read and discarded.
        return new Vector3(v[0], v[1]);
    }

    /// <summary>
    /// Same parsing as ParseVector2; missing parts stay 0 and parts past the third are ignored.
    /// </summary>
    public static Vector3 ParseVector3(string s) {
        string[] p = Regex.Match(Regex.Replace(s, @"\s", ""), @"^\((.*)\)$").Groups[1].Value.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
        var v = new float[3];

        for (int i = 0; i < Mathf.Min(p.Length, v.Length); i++)
            v[i] = float.Parse(p[i]);

        return new Vector3(v[0], v[1], v[2]);
    }

    public static AnimationState GetAnimationState(Animation _ani, string _name) {
        return _ani[_name];
    }
    #region Helper
    /// <summary>
    /// Returns a positive, zero or negative number. Segments are compared as strings and the first
    /// differing pair is compared as integers, so "1.2.10" vs "1.2.9" gives 1; if all shared
    /// segments match, more segments wins, so "1.2" vs "1.2.0" gives -1.
    /// </summary>
    public static int CompareVersion(string version1, string version2) {
        var arr1 = version1.Split('.');
        var arr2 = version2.Split('.');
        try {
            for (int i = 0; i < Mathf.Min(arr1.Length, arr2.Length); i++) {
                if (arr1[i] != arr2[i]) {
                    return int.Parse(arr1[i]) - int.Parse(arr2[i]);
                }
            }
            return arr1.Length - arr2.Length;
        }
        catch {
            // A non-numeric differing segment makes int.Parse throw, and the comparison then falls
            // back to segment counts.
            return arr1.Length - arr2.Length;
        }
    }

    /// <summary>
    /// Drops the last dot-separated segment, so "1.2.3" becomes "1.2"; a version with no dot
    /// becomes an empty string.
    /// </summary>
    public static string GetPkgVersion(string version) {
        var arr = version.Split('.');
        version = "";
        for (int i = 0; i < arr.Length - 1; i++) {
            version += arr[i] + ".";
        }
        return TrimEnd(version, ".");
    }

    //x.x.x
    public static int[] SplitVersion(string version) {
        // Parses at most three numeric segments into a fixed array; missing ones stay 0, so "2.5"
        // gives [2, 5, 0], and a non-numeric segment throws.
        var o = new int[3];
        var arr = version.Split('.');
        for (int i = 0; i < Math.Min(arr.Length, 3); i++) {
            o[i] = int.Parse(arr[i]);
        }
        return o;
    }

    /// <summary>
    /// Subtracts component by component over the shorter version, up to three parts, leaving the
    /// rest as 0; "1.3.0" minus "1.2.5" gives [0, 1, -5].
    /// </summary>
    public static int[] SubVersion(string version1, string version2) {
        var o = new int[3];
        var arr1 = version1.Split('.');
        var arr2 = version2.Split('.');
        for (int i = 0; i < Math.Min(Math.Min(arr1.Length, arr2.Length), 3); i++) {
            o[i] = int.Parse(arr1[i]) - int.Parse(arr2[i]);
        }

        return o;
    }

    /// <summary>
    /// Equal only when all three differences are zero, so "1.2" and "1.2.7" count as equal because
    /// the third part is never compared.
    /// </summary>
    public static bool VersionEqules(string version1, string version2) {
        var offset = SubVersion(version1, version2);
        return Math.Abs(offset[0]) + Math.Abs(offset[1]) + Math.Abs(offset[2]) == 0;
    }

    //是POT
    public static bool IsPOT(float f, float p)
    {
        // Checks whether log base p of f is a whole number, e.g. f=8, p=2 gives 3 and true, f=6
        // gives about 2.585 and false.
        float n = Mathf.Log(f, p);
        return n.Equals((float)Mathf.RoundToInt(n));
    }

    //向上（大）
    public static int ToLargerPOT(float f, float p)
    {
        // Raises p to the ceiling of the logarithm: f=6, p=2 gives exponent 3 and 8; results below
        // 1, as for f=0.3, truncate to 0 in the int cast.
        int n = Mathf.CeilToInt(Mathf.Log(f, p));
        return (int)Mathf.Pow(p, n);
    }

    //向下（小）
    public static int ToSmallerPot(float f, float p)
    {
        // Uses the floor of the logarithm: f=6, p=2 gives exponent 2 and 4.
        int n = Mathf.FloorToInt(Mathf.Log(f, p));
        return (int)Mathf.Pow(p, n);
    }

    //最近
    public static int ToNearestPOT(float f, float p)
    {
        // Rounds the logarithm to the nearest exponent: f=6, p=2 rounds 2.585 to 3 and gives 8,
        // while f=5 rounds 2.32 to 2 and gives 4.
        int n = Mathf.RoundToInt(Mathf.Log(f, p));
        return (int)Mathf.Pow(p, n);
    }
    #endregion

    public static int BitAnd(int _value, int _andvalue) {
        return _value & _andvalue;
    }

    /// <summary>
    /// Builds a 16-bit value with b as the high byte and a as the low byte through hex text:
    /// a=0x34, b=0x12 gives "1234", i.e. 4660. Base-16 parsing reads it as two's complement, so
    /// b=a=0xFF gives -1; inputs outside 0-255 break the two-digit layout.
    /// </summary>
    public static short MakeShort(int a, int b) {
        return Convert.ToInt16(b.ToString("X2") + a.ToString("X2"), 16);
    }

    /// <summary>
    /// Launches through the shell with a hidden window, then blocks the calling thread until the
    /// process exits before releasing it.
    /// </summary>
    public static void StartProcess(string name, string arguments = "") {
        var p = new System.Diagnostics.Process();
        p.StartInfo = new System.Diagnostics.ProcessStartInfo {
            FileName = name,
            Arguments = arguments,
            UseShellExecute = true,
            WindowStyle = ProcessWindowStyle.Hidden,
        };
        p.Start();
        p.WaitForExit();
        p.Dispose();
    }

    public static string NormPath(string path) {
        return path.Replace("\\", "/");
    }

    /// <summary>
    /// Recursively deletes a directory tree after clearing attributes on it. Any exception is only
    /// written to the console: a failing subdirectory is logged in its own call, and the parent's
    /// final Directory.Delete then fails because the folder is not empty, which is logged too.
    /// </summary>
    public static void DeleteDir(string file) {
        try {
            DirectoryInfo dir = new DirectoryInfo(file);
            // Attributes are cleared so read-only or hidden flags do not block deletion; a missing
            // path throws here and is only logged.
            dir.Attributes = 0;
            File.SetAttributes(file, FileAttributes.Normal);
            if (Directory.Exists(file)) {
                string[] fileList = Directory.GetFileSystemEntries(file);
                foreach (var f in fileList) {
                    if (File.Exists(f)) {
                        File.Delete(f);
                    }
                    else
                        DeleteDir(f);
                }
                Directory.Delete(file);
            }
        }
        catch (Exception ex) {
            Console.WriteLine(ex.Message);
        }
    }

    public static bool IsTexture(string path)
    {
        // Takes the text after the last dot; a path without a dot passes the whole path as the
        // suffix, which never matches.
        string suffix = path.Substring(path.LastIndexOf('.') + 1);
        return IsTextureSuffix(suffix);
    }

    /// <summary>
    /// Matching is case-sensitive against a fixed list of lowercase and uppercase spellings, so
    /// mixed case such as "Png" is not a texture.
    /// </summary>
    public static bool IsTextureSuffix(string suffix)
    {
        return suffix.Equals("png") || suffix.Equals("png") || suffix.Equals("PNG") || suffix.Equals("JPG") || suffix.Equals("jpg") || suffix.Equals("TGA") || suffix.Equals("tga");
    }

    /// <summary>
    /// Names starting with "UnityEngine" get the UnityEngine assembly appended so Type.GetType can
    /// resolve them outside the calling assembly; an unresolved name gives null.
    /// </summary>
    public static Type GetClass(string typeName) {
        if (typeName.StartsWith("UnityEngine")) {
            typeName += ",UnityEngine";
        }

        return Type.GetType(typeName);
    }

    public static LuaTable GetLuaBehaviour(GameObject go) {
        return GetLuaBehaviour(go, "");
    }

    /// <summary>
    /// An empty or null name picks the first LuaBehaviour; otherwise the first one whose
    /// behaviourName matches. Either way the behaviour is initialized on demand when its table is
    /// still null; no match, or no behaviours, gives null.
    /// </summary>
    public static LuaTable GetLuaBehaviour(GameObject go, string behaviourName) {
        var behaviours = go.GetComponents<LuaBehaviour>(); 

        //如果是空串，则默认取第一个LuaBehaviour
        if (string.IsNullOrEmpty(behaviourName) && behaviours.Length > 0) {
            if (behaviours[0].luaTable == null)
                behaviours[0].Init();
            
            return behaviours[0].luaTable;
        }

        for (int i = 0; i < behaviours.Length; i++) {
            if (behaviours[i].behaviourName.Equals(behaviourName)) {
                if (behaviours[i].luaTable == null)
                    behaviours[i].Init();

                return behaviours[i].luaTable;
            }
        }

        return null;
    }

    /// <summary>
    /// Unlike GetLuaBehaviour this does not call Init, so entries for behaviours not yet
    /// initialized are null.
    /// </summary>
    public static LuaTable[] GetLuaBehaviours(GameObject go) {
        var behaviours = go.GetComponents<LuaBehaviour>(); 
        var ret = new LuaTable[behaviours.Length];

        for (int i = 0; i < behaviours.Length; i++) {
            ret[i] = behaviours[i].luaTable;
        }

        return ret;
    }

    /// <summary>
    /// Does nothing without a RectTransform; zeroing both offsets puts the rect's edges on its
    /// anchors.
    /// </summary>
    public static void ResetRectTransform(GameObject obj) {
        var t = obj.GetComponent<RectTransform>();
        if (t == null)
            return;
        t.offsetMin = Vector2.zero;
        t.offsetMax = Vector2.zero;
    }

    public static void SetLocalScale(Transform trans,float x,float y,float z)
    {
        trans.localScale = new Vector3(x, y, z);
    }

    public static void SetLocalPosition(Transform trans, float x, float y, float z)
    {
        trans.localPosition = new Vector3(x, y, z);
    }
    /// <summary>
    /// localPosition is a struct, so a single axis is changed by rebuilding the whole vector from
    /// the other two current values; SetLocalY and SetLocalZ do the same.
    /// </summary>
    public static void SetLocalX(Transform trans, float x) {
        trans.localPosition = new Vector3(x, trans.localPosition.y, trans.localPosition.z);
    }
    public static void SetLocalY(Transform trans, float y) {
        trans.localPosition = new Vector3(trans.localPosition.x, y, trans.localPosition.z);
    }
    public static void SetLocalZ(Transform trans, float z) {
        trans.localPosition = new Vector3(trans.localPosition.x, trans.localPosition.y, z);
    }
    /// <summary>
    /// The angles are Euler degrees, applied relative to the parent.
    /// </summary>
    public static void SetLocalRotation(Transform trans, float x, float y, float z) {
        trans.localRotation = Quaternion.Euler(new Vector3(x, y, z));
    }


    //DOTWEEN工具

    /// <summary>
    /// Kills all tweens of this component, optionally calling ``Complete`` or ``Rewind`` before killing them.
    /// Has no effect if the component is null.
    /// </summary>
    /// <param name="trans">杀死组件上的动画</param>
    /// <param name="complete">是否让动画完成，如果false，则会停在当前位置</param>
    public static void DoKill(Transform trans,bool complete)
    {
        trans.DOKill(complete);
    }

    /// <summary>
    /// Forces the completion of an object's tween.
    /// </summary>
    /// <param name="trans">组件</param>
    /// <param name="withCallbacks">是否有回调</param>
    public static void DoComplete(Transform trans,bool withCallbacks)
    {
        trans.DOComplete(withCallbacks);
    }

    /// <summary>
    /// 让一个物体在一定范围随机位移，最后可以播放回调
    /// 具体字段参考Dotween官方文档
    /// </summary>
    /// <param name="trans">组件</param>
    /// <param name="strength"></param>
    /// <param name="duration">持续时间</param>
    /// <param name="vibrato"></param>
    /// <param name="randomness"></param>
    /// <param name="snapping"></param>
    /// <param name="fadeOut"></param>
    /// <param name="func">动画播放完成的回调</param>
    public static Tweener DoShakePositionEase(Transform trans,Vector3 strength,float duration,int vibrato,float randomness,bool snapping,bool fadeOut, LuaFunction func)
    {
        // func must be non-null, because the completion callback calls it without a check; the
        // same holds for every helper here that takes a LuaFunction except DoImageColor_Alpha.
        return trans.DOShakePosition(duration, strength,vibrato,randomness,snapping,fadeOut).OnComplete(() => {func.call();}) ;
    }

    public static void DoLocalMove(Transform trans, Vector3 v3, float duration)
    {
        trans.DOLocalMove(v3, duration, false);
    }

    public static void DoLocalMove(Transform trans, float x, float y, float z, float duration)
    {
        DoLocalMove(trans, new Vector3(x, y, z), duration);
    }

    /// <summary>
    /// x is an offset from the current local position, not a target: with localPosition.x at 10 and
    /// x 5 the tween runs to 15; the Y and Z versions behave the same.
    /// </summary>
    public static void DoLocalMoveX(Transform trans, float x, float duration)
    {
        DoLocalMove(trans, new Vector3(trans.localPosition.x + x, trans.localPosition.y, trans.localPosition.z), duration);
    }

    public static void DoLocalMoveY(Transform trans, float y, float duration)
    {
        DoLocalMove(trans, new Vector3(trans.localPosition.x, trans.localPosition.y + y, trans.localPosition.z), duration);
    }

    public static void DoLocalMoveZ(Transform trans, float z, float duration)
    {
        DoLocalMove(trans, new Vector3(trans.localPosition.x, trans.localPosition.y, trans.localPosition.z + z), duration);
    }

    /// <summary>
    /// 让一个物体在一定时间移动到制定位置，可控制速度类型
    /// 具体字段参考Dotween官方文档
    /// </summary>
    /// <param name="trans">组件</param>
    /// <param name="endCard">结束位置</param>
    /// <param name="duration">持续时间</param>
    /// <param name="type">速度类型</param>
    /// <param name="func">动画播放完成的回调</param>
    public static Tween DoMoveSetEase(Transform trans, Vector3 endCard, float duration, Ease type, LuaFunction func)
    {
        return trans.DOMove(endCard, duration, false).SetEase(type).OnComplete(()=> { func.call(); });
    }

    /// <summary>
    /// 根据组件的父节点位移，让一个物体在一定时间移动到制定位置，可控制速度类型
    /// 具体字段参考Dotween官方文档
    /// </summary>
    /// <param name="trans">组件</param>
    /// <param name="endCard">结束位置</param>
    /// <param name="duration">持续时间</param>
    /// <param name="type">速度类型</param>
    /// <param name="func">动画播放完成的回调</param>
    public static Tweener DoLocalMoveSetEase(Transform trans, Vector3 endCard, float duration, Ease type, LuaFunction func)
    {
        return trans.DOLocalMove(endCard, duration, false).SetEase(type).OnComplete(() => { func.call(); });
    }

    /// <summary>
    /// 设置UGUI组件的固定位置，可控制速度类型
    /// </summary>
    /// <param name="trans">组件</param>
    /// <param name="endCard">结束位置</param>
    /// <param name="duration">持续时间</param>
    /// <param name="type">速度类型</param>
    /// <param name="func">动画播放完成的回调</param>
    public static Tweener DoAnchorPosSetEase(Transform trans, Vector2 endCard, float duration, Ease type, LuaFunction func)
    {
        return trans.GetComponent<RectTransform>().DOAnchorPos(endCard, duration, false).SetEase(type).OnComplete(() => { func.call(); });
    }


    /// <summary>
    /// 根据组件的父节点位移，让一个物体在一定时间移动到制定位置
    /// 具体字段参考Dotween官方文档
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="x">x</param>
    /// <param name="y">y</param>
    /// <param name="z">z</param>
    /// <param name="duration">持续时间</param>
    public static void DoLocalMoveAdd(Transform trans, float x, float y, float z, float duration) {
        Vector3 v1 = trans.localPosition;
        Vector3 v2 = new Vector3(v1.x + x, v1.y + y, v1.z + z);
        trans.DOLocalMove(v2, duration);
    }

    /// <summary>
    /// 移动到制定的Transform上，并在持续时间内移动到制定位置
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="target">移动到制定的Transform</param>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="z"></param>
    /// <param name="duration"> The duration of the tween</param>
    public static void DoMoveToTarget(Transform trans,Transform target,float x, float y, float z, float duration)
    {
        // Reparenting keeps the world position, so the tween then moves from where the object
        // already was to (x, y, z) in the target's local space.
        trans.SetParent(target);
        Vector3 v2 = new Vector3(x,y,z);
        trans.DOLocalMove(v2, duration);
    }

    /// <summary>
    /// 根据组件的父节点位移，让一个物体在一定时间旋转角度
    /// 具体字段参考Dotween官方文档
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="x">x</param>
    /// <param name="y">y</param>
    /// <param name="z">z</param>
    /// <param name="duration">持续时间</param>
    public static void DoLocalRotate(Transform trans, float x, float y, float z, float duration)
    {
        // LocalAxisAdd rotates by the given angles around the object's own axes, added to its
        // current rotation rather than reaching a fixed angle.
        trans.DOLocalRotate(new Vector3(x, y, z), duration, RotateMode.LocalAxisAdd);
    }

    /// <summary>
    /// 根据组件的父节点位移，让一个物体在一定时间旋转角度
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="endCard">结束角度</param>
    /// <param name="duration">持续时间</param>
    /// <param name="type">速度曲线类型</param>
    public static Tween DoLocalRotate(Transform trans, Vector3 endCard,float duration,Ease type, LuaFunction func)
    {
        // This overload uses DOTween's default rotate mode, so endCard is the absolute local Euler
        // angle to reach.
        return trans.DOLocalRotate(endCard, duration).SetEase(type).OnComplete(() => { func.call(); });
    }


    //设置缩放
    public static void DoLocalScale(Transform trans, float x, float y, float z, float duration)
    {
        // DOScale tweens localScale toward the given vector, as does the eased overload below.
        trans.DOScale(new Vector3(x, y, z), duration);
    }

    //设置缩放
    public static Tween DoLocalScale(Transform trans, Vector3 endCard, float duration, Ease type, LuaFunction func)
    {
        return trans.DOScale(endCard, duration).SetEase(type).OnComplete(() => { func.call(); });
    }

    //设置UI大小
    public static Tween DoSizeDelta(Transform trans, Vector2 endCard, float duration)
    {
        return trans.GetComponent<RectTransform>().DOSizeDelta(endCard, duration);
    }


    //设置UI大小
    public static Tween DoSizeDelta(Transform trans, Vector2 endCard, float duration, Ease type, LuaFunction func)
    {
        return trans.GetComponent<RectTransform>().DOSizeDelta(endCard, duration).SetEase(type).OnComplete(() => { func.call(); });
    }

    /// <summary>
    /// Existing tweens on the graphic are killed first so a running color tween cannot overwrite
    /// the start color that is set next.
    /// </summary>
    public static void DoColor(Graphic graphic, Color start, Color end, float duration)
    {
        graphic.DOKill();
        graphic.color = start;
        graphic.DOColor(end, duration);
    }

    /// <summary>
    /// 让物体沿着三个点的路线移动
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="v1">路线的第一个三维向量</param>
    /// <param name="v2">路线的第二个三维向量</param>
    /// <param name="v3">路线的第三个三维向量</param>
    /// <param name="duration">持续时间</param>
    /// <param name="pathType">路线的样条类型</param>
    /// <param name="pathMode">路径模式</param>
    public static Tweener DoPath(Transform trans,Vector3 v1,Vector3 v2,Vector3 v3,float duration,PathType pathType,PathMode pathMode)
    {
        // 10 is the path resolution and Color.red only the gizmo color used to draw the path in
        // the editor; the three points form the whole path.
        return trans.DOPath(new Vector3[] { v1, v2, v3 }, duration, pathType, pathMode, 10, Color.red);
    }


    /// <summary>
    /// 让物体沿着三个点的路线移动(基于父节点的位移)
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="v1">路线的第一个三维向量</param>
    /// <param name="v2">路线的第二个三维向量</param>
    /// <param name="v3">路线的第三个三维向量</param>
    /// <param name="duration">持续时间</param>
    /// <param name="pathType">路线的样条类型</param>
    /// <param name="pathMode">路径模式</param>
    public static Tweener DoLocalPath(Transform trans, Vector3 v1, Vector3 v2, Vector3 v3, float duration, PathType pathType, PathMode pathMode)
    {
        return trans.DOLocalPath(new Vector3[] { v1, v2, v3 }, duration, pathType, pathMode, 10, Color.red);
    }



    /// <summary>
    /// 让物体沿着三个点的路线移动(基于父节点的位移)
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="v1">路线的第一个三维向量</param>
    /// <param name="v2">路线的第二个三维向量</param>
    /// <param name="v3">路线的第三个三维向量</param>
    /// <param name="duration">持续时间</param>
    /// <param name="pathType">路线的样条类型</param>
    /// <param name="pathMode">路径模式</param>
    /// <param name="func">动画播放完成的回调</param>
    public static Tweener DoLocalPath(Transform trans, Vector3 v1, Vector3 v2, Vector3 v3, float duration, PathType pathType, PathMode pathMode,LuaFunction func)
    {
        return trans.DOLocalPath(new Vector3[] { v1, v2, v3 }, duration, pathType, pathMode, 10, Color.red).OnComplete(() => { func.call(); });
    }



    /// <summary>
    /// 让物体沿着三个点的路线移动(基于父节点的位移)
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="v1">路线的第一个三维向量</param>
    /// <param name="v2">路线的第二个三维向量</param>
    /// <param name="v3">路线的第三个三维向量</param>
    /// <param name="duration">持续时间</param>
    /// <param name="pathType">路线的样条类型</param>
    /// <param name="pathMode">路径模式</param>
    /// <param name="type">速度类型</param>
    /// <param name="func">动画播放完成的回调</param>
    public static Tweener DoLocalPath(Transform trans, Vector3 v1, Vector3 v2, Vector3 v3, float duration, PathType pathType, PathMode pathMode,Ease type, LuaFunction func)
    {
        return trans.DOLocalPath(new Vector3[] { v1, v2, v3 }, duration, pathType, pathMode, 10, Color.red).SetEase(type).OnComplete(()=> { func.call(); });
    }

    /// <summary>
    /// 给Image设置颜色alpha
    /// </summary>
    /// <param name="graphic"></param>
    /// <param name="startAlpha"></param>
    /// <param name="endAlpha"></param>
    /// <param name="duration"></param>
    /// <param name="type"></param>
    /// <param name="func"></param>
    public static Tween DoColor_Alpha(Graphic graphic, float startAlpha,float endAlpha, float duration, Ease type, LuaFunction func)
    {
        // Only alpha changes: both start and end colors copy the current RGB, and the graphic is
        // snapped to startAlpha before fading to endAlpha.
        graphic.DOKill();
        Color startCol = graphic.color;
        startCol.a = startAlpha ;
        Color endCol = graphic.color;
        endCol.a = endAlpha;
        graphic.color = startCol;
        return graphic.DOColor(endCol, duration).SetEase(type).OnComplete(() => { func.call(); });
    }

    /// <summary>
    /// Same as the eased overload above but with default easing and no completion callback.
    /// </summary>
    public static void DoColor_Alpha(Graphic graphic, float startAlpha, float endAlpha, float duration)
    {
        graphic.DOKill();
        Color startCol = graphic.color;
        startCol.a = startAlpha;
        Color endCol = graphic.color;
        endCol.a = endAlpha;
        graphic.color = startCol;
        graphic.DOColor(endCol, duration);
    }

    public static void SetColor(Graphic graphic, Color col)
    {
        graphic.color = col;
    }


    /// <summary>
    /// 设置Graphic透明度
    /// </summary>
    /// <param name="graphic">UI</param>
    /// <param name="alpha">透明度</param>
    public static void SetColorAlpha_Float(Graphic graphic,float alpha)
    {
        Color col = graphic.color;
        col.a = alpha;
        graphic.color = col;
    }

    /// <summary>
    /// 给Image设置颜色alpha
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="endValue"></param>
    /// <param name="duration"></param>
    /// <param name="type"></param>
    /// <param name="func"></param>
    public static Tweener DoImageColor_Alpha(Transform trans, float endValue,float duration, Ease type, LuaFunction func)
    { 
        if (trans.GetComponent<Image>()) {
            // The only helper that tolerates a null func; Image is looked up twice, once to check
            // and once to fade.
            return trans.GetComponent<Image>().DOFade(endValue, duration).SetEase(type).OnComplete(() => { if (func != null) func.call(); });
        }
        // Without an Image nothing is tweened and callers receive null.
        return null;
    }

    /// <summary>
    /// 创建DOTweener序列,用于链式动画
    /// </summary>
    /// <returns></returns>
    public static Sequence NEWSequence()
    {
        return DOTween.Sequence();
    }

    /// <summary>
    /// Appends the tween after the sequence's current end. DOTween's OnComplete replaces any
    /// earlier completion callback, so across repeated calls on one sequence only the last func
    /// runs; the returned Tween is the sequence itself.
    /// </summary>
    public static Tween DoLocalMoveSequenceAdd(Sequence _SequenceA,Tween _Tween,LuaFunction func)
    {
        return _SequenceA.Append(_Tween).OnComplete(() => { func.call(); });
    }

    public static Tween SequenceJoin(Sequence _SequenceA, Tween _Tween,LuaFunction func)
    {
        // Join starts the tween together with the last appended item instead of after it; the
        // completion callback is replaced as in DoLocalMoveSequenceAdd.
        return _SequenceA.Join(_Tween).OnComplete(()=> { func.call(); });
    }

    public static Tween SequenceAppend(Sequence _SequenceA, Tween _Tween, LuaFunction func)
    {
        return _SequenceA.Append(_Tween).OnComplete(() => { func.call(); });
    }

    public static Tween SequenceAppend(Sequence _SequenceA, float _time, LuaFunction func)
    {
        // Appends an empty wait of _time seconds, again replacing the sequence's completion
        // callback.
        return _SequenceA.AppendInterval(_time).OnComplete(()=> { func.call(); });
    }



    /// <summary>
    /// Tweens a captured copy of RunNumber toward EndNumber and passes the current value to func on
    /// every update, then calls func2 at the end; 0 to 100 over 2 seconds with linear ease gives
    /// func about 50 at the one-second mark.
    /// </summary>
    public static Tween DoGetValue(float RunNumber,float EndNumber,float duration, Ease type, LuaFunction func, LuaFunction func2)
    {
        return DOTween.To(()=> { return RunNumber; }, x => RunNumber = x, EndNumber, duration).SetEase(type).OnUpdate(() => { func.call(RunNumber); }).OnComplete(()=> { func2.call(); });
    }

    public static Tween DoGetValue(float RunNumber, float EndNumber, float duration, Ease type,LuaFunction func)
    {
        return DOTween.To(() => { return RunNumber; }, x => RunNumber = x, EndNumber, duration).SetEase(type).OnUpdate(() => { func.call(RunNumber); });
    }

    public static Tween Constum(Tween targetTween,LuaFunction func)
    {
        return targetTween.OnComplete(()=> { func.call(); });
    }

    /// <summary>
    /// Loop count -1 means loop forever in DOTween.
    /// </summary>
    public static Tween ConstumSetingLoop(Tween targetTween,int LoopCount,LoopType loopType)
    {
        return targetTween.SetLoops(LoopCount,loopType);
    }

    public static Tween Constum(Tween targetTween, Ease type, LuaFunction func)
    {
        return targetTween.SetEase(type).OnComplete(() => { func.call(); });
    }


    /// <summary>
    /// vec is captured once when this is called, so func receives the same vector on every update,
    /// not the tween's current value.
    /// </summary>
    public static Tween Constum(Tween targetTween, Ease type, Vector3 vec, LuaFunction func, LuaFunction func2)
    {
        return targetTween.SetEase(type).OnUpdate(() => { func.call(vec); }).OnComplete(()=> { func2.call(); });
    }

    /// <summary>
    /// Converts a 0-255 alpha to 0-1, e.g. 128 becomes about 0.502; color channels stay unchanged.
    /// </summary>
    public static void SetColorAlpha_Int(Graphic graphic, int alpha)
    {
        Color col = graphic.color;
        col.a = alpha / 255.0f;
        graphic.color = col;
    }

    /// <summary>
    /// Takes 0-255 channel values and leaves alpha at 1, e.g. (255, 128, 0) gives (1, 0.502, 0).
    /// </summary>
    public static Color GetFloatColor(float r,float g,float b)
    {
        return new Color(r/255.0f, g / 255.0f, b / 255.0f);
    }

    /// <summary>
    /// Kills every tween on the transform first, then spins with FastBeyond360 so angles past 360
    /// are honored, looping forever with linear ease; (0, 0, 360) over 2 seconds makes one full
    /// turn every 2 seconds.
    /// </summary>
    public static void DoLoopRotate(Transform trans, float x, float y, float z, float duration)
    {
        trans.DOKill();
        trans.DOLocalRotate(new Vector3(x, y, z), duration, RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Linear);
    }

    public static void Kill_Tweener(Tweener tweeer)
    {
        tweeer.Kill();
    }

    /// <summary>
    /// Lists direct children only, in sibling order, including inactive ones, unlike FindChild
    /// which searches the whole subtree.
    /// </summary>
    public static Transform[] GetChildrenTrans(Transform trans)
    {
        int childCount = trans.childCount;
        Transform[] Alltransform = new Transform[childCount];
        for (int i = 0; i< childCount; i++)
        {
            Alltransform[i] = trans.GetChild(i);
        }
        return Alltransform;
    }

    public static SkeletonGraphic GetSkeletonGraphic(Transform t)
    {
        return t.GetComponent<SkeletonGraphic>();
    }
    /// <summary>
    /// Returns null when the object has no SkeletonGraphic or its AnimationState is not yet
    /// available; otherwise the animation replaces whatever is playing on that track.
    /// </summary>
    public static Spine.TrackEntry PlaySpain(Transform t,int trackIndex, string spainame, bool isLoop=false)
    {
        SkeletonGraphic ske = t.GetComponent<SkeletonGraphic>();
        if(ske != null && ske.AnimationState!=null)
        {
            return ske.AnimationState.SetAnimation(trackIndex, spainame, isLoop);
        }
        return null;
    }

    /// <summary>
    /// Performs no checks, so the skeleton and its AnimationState must already exist.
    /// </summary>
    public static Spine.TrackEntry PlaySpainBySke(SkeletonGraphic ske,int trackIndex, string spainame, bool isLoop = false)
    {
       
        return ske.AnimationState.SetAnimation(trackIndex, spainame, isLoop);
    }


    /// <summary>
    /// Finds the event by name through reflection on the entry's runtime type; eventName must name
    /// a public event there, since GetEvent returns null otherwise.
    /// </summary>
    public static void AddTrackEntryEvent(Spine.TrackEntry track,string eventName,Spine.AnimationState.TrackEntryDelegate action)
    {
        track.GetType().GetEvent(eventName).AddEventHandler(track, action);
    }


    /// <summary>
    /// Removal only succeeds with the same delegate instance that was passed to AddTrackEntryEvent.
    /// </summary>
    public static void SubTrackEntryEvent(Spine.TrackEntry track, string eventName, Spine.AnimationState.TrackEntryDelegate action)
    {
        track.GetType().GetEvent(eventName).RemoveEventHandler(track, action);
    }

    public static void SetImageRecast(Image ima,bool b)
    {
        ima.raycastTarget = b;
    }

    /// <summary>
    /// Rounds to a whole number with group separators, e.g. 1234567.8 gives "1,234,568" in a
    /// culture using commas; zero gives an empty string because the pattern has no required digit.
    /// </summary>
    public static string SetNumberFormatting(float num)
    {

        return num.ToString("###,###");
    }

    /// <summary>
    /// Uses the whole texture with a centered pivot; a null or destroyed texture returns null.
    /// </summary>
    public static Sprite ToSprite(Texture2D self) {
        if (self) {
            Rect rect = new Rect(0.0f, 0.0f, (float)self.width, (float)self.height);
            var center = Vector2.one * 0.5f;
            return Sprite.Create(self, rect, center);
        }

        return null;
    }

    /// <summary>
    /// The EncodeTo helpers here and below pass straight through to Texture2D, returning the
    /// encoded file bytes.
    /// </summary>
    public static byte[] EncodeToEXR(Texture2D tex, Texture2D.EXRFlags flags) {
        return tex.EncodeToEXR(flags);
    }

    public static byte[] EncodeToEXR(Texture2D tex) {
        return tex.EncodeToEXR();
    }

    public static byte[] EncodeToJPG(Texture2D tex, int quality) {
        return tex.EncodeToJPG(quality);
    }

    public static byte[] EncodeToJPG(Texture2D tex) {
        return tex.EncodeToJPG();
    }

    //编码图片
    public static byte[] EncodeToPNG(Texture2D tex) {
        return tex.EncodeToPNG();
    }

    public static byte[] EncodeToTGA(Texture2D tex) {
        return tex.EncodeToTGA();
    }

    /// <summary>
    /// Loading replaces the texture's size and format with the image's; markNonReadable frees the
    /// CPU-side copy after upload. Returns false when the data cannot be decoded.
    /// </summary>
    public static bool LoadImage(Texture2D tex, byte[] data, bool markNonReadable) {
        return tex.LoadImage(data, markNonReadable);
    }

    public static bool LoadImage(Texture2D tex, byte[] data) {
        return tex.LoadImage(data);
    }

    /// <summary>
    /// Identifies the image format from fixed leading signatures and returns an empty string for
    /// anything unrecognized.
    /// </summary>
    public static string GetImageType(byte[] bytes) {
        byte[] pngByte = new byte[8];
        // Copies exactly eight bytes, so input shorter than eight bytes makes Array.Copy throw.
        Array.Copy(bytes, pngByte, pngByte.Length);
        if (pngByte[0] == 0x89 && pngByte[1] == 0x50 && pngByte[2] == 0x4E && pngByte[3] == 0x47 && pngByte[4] == 0x0D
            && pngByte[5] == 0x0A && pngByte[6] == 0x1A && pngByte[7] == 0x0A) {
            return "png";
        }
        if (pngByte[0] == 0xFF && pngByte[1] == 0xD8) {
            return "jpg";
        }
        if (pngByte[0] == 0x47 && pngByte[1] == 0x49 && pngByte[2] == 0x46 && pngByte[3] == 0x38
            && (pngByte[4] == 0x39 || pngByte[4] == 0x37) && pngByte[5] == 0x61) {
            return "gif";
        }
        if (pngByte[0] == 0x42 && pngByte[1] == 0x4D) {
            return "bmp";
        }
        return "";
    }
}
