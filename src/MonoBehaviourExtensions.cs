/*
 * Returns the first component of type T on this object or its children whose GameObject name
 * matches exactly. It returns null for a null component or when nothing matches.
 */
using UnityEngine;

public static class MonoBehaviourExtensions
{
    public static T GetComponentInChildren<T>(this Component component, string name, bool includeInactive = false)
        where T : Component
    {
        if (component == null)
            return null;

        foreach (var comp in component.GetComponentsInChildren<T>(includeInactive))
        {
            if (comp.name == name)
            {
                return comp;
            }
        }

        return null;
    }
}
