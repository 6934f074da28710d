/*
 * Object pool keyed by string ID that hands out items and takes them back. A factory delegate
 * builds each new item. Get moves an item from the unused list to the used list. An item moves
 * itself back through the ReturnToCache callback set on it when it is created.
 */
using System.Collections.Generic;

namespace Game
{
	public class Cache 
	{
		/// <summary>
		/// Holds items given out by Get and not yet returned. Count reports only the other list,
		/// m_Unused.
		/// </summary>
		private List<ICacheableObject> m_Used = new List<ICacheableObject>();
		
		private List<ICacheableObject> m_Unused = new List<ICacheableObject>();

		private CreateItemDelegate m_CreateItem;
		
		private string m_Name;
		
		private int m_Increment;
		
		public Cache(CreateItemDelegate createItem, int increment = 3)
		{
			m_Increment = increment;
			
			m_CreateItem = createItem;
		}

		public int Count
		{
			get
			{
				return m_Unused.Count;
			}
		}
		
		/// <summary>
		/// On a miss it creates the item to return plus m_Increment spares with the same ID.
		/// Example: with increment 3, a first Get("a") builds 4 items, returns 1 and leaves Count
		/// at 3.
		/// </summary>
		public ICacheableObject Get(string id)
		{
			ICacheableObject obj = m_Unused.Find((ICacheableObject item) => item.ID == id);
			
			if (obj == null)
			{
				obj = CreateItem(id);
				
				if (m_Increment > 0)
				{
					CreateItems(id, m_Increment);
				}
			}
			
			m_Unused.Remove(obj);
			
			m_Used.Add(obj);

			return obj;
		}

		public void Clear()
		{
			m_Used.Clear();
			
			m_Unused.Clear();
		}
		
		public void CreateItems(string id, int count)
		{
			for (int i = 0; i < count; i++)
			{
				CreateItem(id);
			}
		}

		private ICacheableObject CreateItem(string id)
		{
			ICacheableObject obj = m_CreateItem.Invoke(id);
			
			// The item calls this delegate to move itself from m_Used back to m_Unused.
			obj.ReturnToCache = ReturnToCache;
			
			m_Unused.Add(obj);
			
			return obj;
		}
		
		private void ReturnToCache(ICacheableObject item)
		{
			m_Used.Remove(item);
			
			m_Unused.Add(item);
		}
	}
}
