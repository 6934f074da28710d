/*
 * List helpers whose read operations treat a null list as empty. Counts, index lookups and random
 * or first/last picks return zero, -1 or default(T) instead of throwing. The add methods and
 * Shuffle change the list in place, and AddNotNull and AddUnique report through their result
 * whether the item went in.
 */
using System.Collections.Generic;
using UnityEngine;

public static class CollectionExtensions
{
    public static bool AddNotNull<T>(this List<T> list, T item)
    {
        if (item == null)
            return false;

        list.Add(item);
        
        return true;
    }

    public static int SafeCount<T>(this List<T> list)
    {
        return list != null ? list.Count : 0;
    }

    public static T GetRandomItem<T>(this List<T> list)
    {
        if (list.SafeCount() == 0)
            return default(T);

        var randomIndex = Random.Range(0, list.Count);
        return list[randomIndex];
    }

    public static int GetRandomItemIndex<T>(this List<T> list)
    {
        if (list.SafeCount() == 0)
            return -1;

        return Random.Range(0, list.Count);
    }

    public static int GetLastItemIndex<T>(this List<T> list)
    {
        int count = list.SafeCount();

        if (count == 0)
            return -1;

        // With three items the last index is 2.
        return count - 1;
    }

    /// <summary>
    /// With remove set, the item is taken off the end, so repeated calls pop the list like a stack.
    /// </summary>
    public static T GetLastItem<T>(this List<T> list, bool remove = false)
    {
        int index = list.GetLastItemIndex();

        if (index < 0)
            return default(T);

        T item = list[index];
        if (remove == true)
            list.RemoveAt(index);

        return item;
    }

    /// <summary>
    /// Removing at index 0 shifts every remaining element down one place.
    /// </summary>
    public static T GetFirstItem<T>(this List<T> list, bool remove = false)
    {
        if (list.SafeCount() == 0)
            return default(T);

        T item = list[0];

        if (remove == true)
            list.RemoveAt(0);

        return item;
    }

    public static bool AddUnique<T>(this List<T> list, T item)
    {
        // Membership uses the element type's default equality and scans the whole list on each
        // add.
        if (list.Contains(item) == true)
        {
            return false;
        }

        list.Add(item);
        return true;
    }

    /// <summary>
    /// Fisher-Yates shuffle: walking n down from the end, each slot swaps with a random slot at or
    /// before it, giving n+1 choices. With three items, slot 2 picks from 0..2, then slot 1 picks
    /// from 0..1.
    /// </summary>
    public static void Shuffle<T>(this List<T> list)
    {
        int n = list.SafeCount();
        while (n > 1)
        {
            n--;
            int k = Random.Range(0, n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}
