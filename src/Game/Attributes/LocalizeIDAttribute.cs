/*
 * Marker attribute for fields that hold a localization ID; it declares no members.
 */
using UnityEngine;

namespace Game.Attributes
{
	public class LocalizeIDAttribute : PropertyAttribute
	{
	}
}
