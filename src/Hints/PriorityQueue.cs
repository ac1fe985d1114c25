using System.Collections.Generic;

namespace Hints
{
	/// <summary>
	/// The hint search's open list: values kept in order of priority, lowest first; values of
	/// equal priority leave in the order they came.
	/// </summary>
	public class PriorityQueue<TPriority, TValue>
	{
		protected List<KeyValuePair<TPriority, TValue>> items = new List<KeyValuePair<TPriority, TValue>>();
		protected IComparer<TPriority> comparer = Comparer<TPriority>.Default;

		public bool IsEmpty
		{
			get { return items.Count == 0; }
		}

		public void Enqueue(TValue value, TPriority priority)
		{
			int index = items.Count;
			while (index > 0 && comparer.Compare(items[index - 1].Key, priority) > 0)
			{
				index--;
			}
			items.Insert(index, new KeyValuePair<TPriority, TValue>(priority, value));
		}

		/// <summary>
		/// Removes and returns the value of the lowest priority.
		/// </summary>
		public TValue Dequeue()
		{
			TValue value = items[0].Value;
			items.RemoveAt(0);
			return value;
		}

		/// <summary>
		/// Moves a queued value from its old priority to a new one; nothing happens when it is not
		/// queued with the old priority.
		/// </summary>
		public void Replace(TValue value, TPriority oldPriority, TPriority newPriority)
		{
			for (int i = 0; i < items.Count; i++)
			{
				if (EqualityComparer<TValue>.Default.Equals(items[i].Value, value) && comparer.Compare(items[i].Key, oldPriority) == 0)
				{
					items.RemoveAt(i);
					Enqueue(value, newPriority);
					return;
				}
			}
		}
	}
}
