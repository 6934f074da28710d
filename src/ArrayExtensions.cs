/*
 * Array helpers that treat a null array as having length zero, so both the membership test and the
 * random pick see it as empty instead of throwing.
 */
using UnityEngine;

public static class ArrayExtensions
{
    public static int SafeLength<T>(this T[] array)
    {
        return array == null ? 0 : array.Length;
    }

    public static bool Contains<T>(this T[] array, T item)
    {
        for (int i = 0; i < array.SafeLength(); i++)
        {
            var curItem = array[i];

            if (curItem.Equals(item) == true)
            {
                return true;
            }
        }

        return false;
    }

    public static T GetRandomItem<T>(this T[] array)
    {
        if (array.SafeLength() == 0)
            return default(T);

        // Unity's integer Random.Range excludes the upper bound, so an array of length 4 yields an
        // index from 0 to 3.
        var randomIndex = Random.Range(0, array.Length);
        return array[randomIndex];
    }
}
