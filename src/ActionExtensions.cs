/*
 * Invokes a delegate with zero, one or two arguments only when it is non-null, so callers can fire
 * optional callbacks without checking for null first.
 */
using System;

public static class ActionExtensions
{
    public static void SafeInvoke(this Action action)
    {
        if(action == null)
        {
            return;
        }

        action();
    }

    public static void SafeInvoke<T>(this Action<T> action, T arg)
    {
        if (action == null)
        {
            return;
        }

        action(arg);
    }

    public static void SafeInvoke<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2)
    {
        if (action == null)
        {
            return;
        }

        action(arg1, arg2);
    }
}
