/*
 * Exposes bitwise AND, OR, XOR and NOT to Lua for bytes, byte arrays, strings, ints, longs and
 * chars. Each overload is registered in Lua under a type-suffixed name through LuaOverride. The
 * array and string forms work element by element: AND keeps only the shared length, OR and XOR
 * copy the longer operand's tail unchanged, and NOT maps every element. The single-byte overloads
 * carry no LuaOverride name.
 */
using SLua;
using UnityEngine;
[CustomLuaClass]
public class LuaBit
{
    [LuaOverride("bAndBytes")]
    public static byte[] bAnd(byte[] a, byte[] b)
    {
        // The result is as long as the shorter input. For example, bAnd({0xFF,0x0F,0x01},{0x3C})
        // gives {0x3C}.
        byte[] result = new byte[Mathf.Min(a.Length, b.Length)];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = (byte)(a[i] & b[i]);
        }
        return result;
    }
    [LuaOverride("bAndString")]
    public static string bAnd(string a, string b)
    {
        char[] result = new char[Mathf.Min(a.Length, b.Length)];
        for (int i = 0; i < result.Length; i++)
        {
            // Works on UTF-16 code units. For example, bAnd("ab","c") gives "a", because 0x61 &
            // 0x63 is 0x61.
            result[i] = (char)(a[i] & b[i]);
        }
        return new string(result);
    }
    public static byte bAnd(byte a, byte b)
    {
        return (byte)(a & b);
    }
    [LuaOverride("bAndInt")]
    public static int bAnd(int a, int b)
    {
        return a & b;
    }
    [LuaOverride("bAndLong")]
    public static long bAnd(long a, long b)
    {
        return a & b;
    }
    [LuaOverride("bAndChar")]
    public static char bAnd(char a, char b)
    {
        return (char)(a & b);
    }
    [LuaOverride("bOrBytes")]
    public static byte[] bOr(byte[] a, byte[] b)
    {
        // When the lengths are equal, longer is b, and the tail loop then runs zero times.
        byte[] longer = (a.Length > b.Length) ? a : b;
        byte[] result = new byte[longer.Length];
        int len = Mathf.Min(a.Length, b.Length);
        for (int i = 0; i < len; i++)
        {
            result[i] = (byte)(a[i] | b[i]);
        }
        for (int i = len; i < longer.Length; i++)
        {
            // Copying the tail equals OR against zeros. For example, bOr({0x01,0x02,0x04},{0x10})
            // gives {0x11,0x02,0x04}.
            result[i] = longer[i];
        }
        return result;
    }
    [LuaOverride("bOrString")]
    public static string bOr(string a, string b)
    {
        string longer = (a.Length > b.Length) ? a : b;
        char[] result = new char[longer.Length];
        int len = Mathf.Min(a.Length, b.Length);
        for (int i = 0; i < len; i++)
        {
            // Each result char is the OR of the two code units. Any chars beyond the shorter
            // string are kept as they are.
            result[i] = (char)(a[i] | b[i]);
        }
        for (int i = len; i < longer.Length; i++)
        {
            result[i] = longer[i];
        }
        return new string(result);
    }
    public static byte bOr(byte a, byte b)
    {
        return (byte)(a | b);
    }
    [LuaOverride("bOrInt")]
    public static int bOr(int a, int b)
    {
        return a | b;
    }
    [LuaOverride("bOrLong")]
    public static long bOr(long a, long b)
    {
        return a | b;
    }
    [LuaOverride("bOrChar")]
    public static char bOr(char a, char b)
    {
        return (char)(a | b);
    }
    [LuaOverride("bXorBytes")]
    public static byte[] bXor(byte[] a, byte[] b)
    {
        byte[] longer = (a.Length > b.Length) ? a : b;
        byte[] result = new byte[longer.Length];
        int len = Mathf.Min(a.Length, b.Length);
        for (int i = 0; i < len; i++)
        {
            result[i] = (byte)(a[i] ^ b[i]);
        }
        // The tail copy matches XOR against zero padding. For example, bXor({0xAA,0x55},{0xFF})
        // gives {0x55,0x55}.
        for (int i = len; i < longer.Length; i++)
        {
            result[i] = longer[i];
        }
        return result;
    }
    [LuaOverride("bXorString")]
    public static string bXor(string a, string b)
    {
        string longer = (a.Length > b.Length) ? a : b;
        char[] result = new char[longer.Length];
        int len = Mathf.Min(a.Length, b.Length);
        for (int i = 0; i < len; i++)
        {
            // Each result char is a raw UTF-16 code unit, so XOR can produce control or surrogate
            // values that are not printable text.
            result[i] = (char)(a[i] ^ b[i]);
        }
        for (int i = len; i < longer.Length; i++)
        {
            result[i] = longer[i];
        }
        return new string(result);
    }
    public static byte bXor(byte a, byte b)
    {
        return (byte)(a ^ b);
    }
    [LuaOverride("bXorInt")]
    public static int bXor(int a, int b)
    {
        return a ^ b;
    }
    [LuaOverride("bXorLong")]
    public static long bXor(long a, long b)
    {
        return a ^ b;
    }
    [LuaOverride("bXorChar")]
    public static char bXor(char a, char b)
    {
        return (char)(a ^ b);
    }
    [LuaOverride("bNotBytes")]
    public static byte[] bNot(byte[] a)
    {
        byte[] result = new byte[a.Length];
        for (int i = 0; i < result.Length; i++)
        {
            // The ~ operator promotes to int, so the cast back to byte keeps only the low 8 bits:
            // 0x0F becomes 0xF0.
            result[i] = (byte)(~a[i]);
        }
        return result;
    }
    [LuaOverride("bNotString")]
    public static string bNot(string a)
    {
        char[] result = new char[a.Length];
        for (int i = 0; i < a.Length; i++)
        {
            // Here the low 16 bits are kept, so 'A' (0x0041) becomes 0xFFBE.
            result[i] = (char)(~a[i]);
        }
        return new string(result);
    }
    public static byte bNot(byte a)
    {
        return (byte)(~a);
    }
    [LuaOverride("bNotInt")]
    public static int bNot(int a)
    {
        // For two's-complement ints, ~a equals -a - 1. For example, 5 becomes -6.
        return ~a;
    }
    [LuaOverride("bNotLong")]
    public static long bNot(long a)
    {
        return ~a;
    }
    [LuaOverride("bNotChar")]
    public static char bNot(char a)
    {
        return (char)(~a);
    }
}
