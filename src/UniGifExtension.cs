/*
 * Reads bit fields from a BitArray as integers; GetNumeral copies bitLength bits from startIndex
 * and treats bits past the end as zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public static class UniGifExtension
{
    public static int GetNumeral(this System.Collections.BitArray array, int startIndex, int bitLength)
    {
        var result = new System.Collections.BitArray(bitLength);
        for (var i = 0; i < bitLength; i++)
        {
            if (array.Length <= (startIndex + i))
            {
                result[i] = false;
            }
            else
            {
                var value = array.Get(startIndex + i);
                result[i] = value;
            }
        }
        return result.ToNumeral();
    }

    public static int ToNumeral(this System.Collections.BitArray array)
    {
        if (array == null) return 0;
        if (array.Length > 32) return 0;

        // BitArray.CopyTo puts bit 0 in the lowest bit, so bits [1, 0, 1] give 5; a null array or
        // one over 32 bits gives 0.
        var array2 = new int[1];
        array.CopyTo(array2, 0);
        return array2[0];
    }
}
