/*
 * Holds an editable list of tool names with counts, and has no methods of its own.
 */
using UnityEngine;

namespace LHToolkit.Misc
{
	public class LHInventory : MonoBehaviour
	{
		[System.Serializable]
		public class Inventory
		{
			public string tool = "lockpicks";
			public int count = 1;
		}

		public Inventory[] inventory;
	}
}
