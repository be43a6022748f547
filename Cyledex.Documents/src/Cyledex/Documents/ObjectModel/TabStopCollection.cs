/*
 * Merges tab stops from a chain of collections into one list sorted by position.
 * FlattenMergeCollections walks the chain from its last entry to its first, so stops from earlier
 * entries are applied later and replace nearby stops from later entries. Null entries in the chain
 * are skipped, and OnAdd and OnRemove accept every item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Cyledex.Documents.ObjectModel
{
	[ComVisible(true)]
	public class TabStopCollection : MergableCollection<TabStopCollection, TabStop>
	{
		public TabStopCollection()
		{
		}

		protected override bool OnAdd(TabStop item, List<TabStop> itemList)
		{
			return true;
		}

		protected override bool OnRemove(TabStop item, List<TabStop> itemList)
		{
			return true;
		}

		protected override List<TabStop> FlattenMergeCollections(List<TabStopCollection> collectionChain)
		{
			List<TabStop> list = new List<TabStop>();
			for (int chainIndex = collectionChain.Count - 1; chainIndex >= 0; chainIndex--)
			{
				if (collectionChain[chainIndex] == null)
				{
					continue;
				}
				foreach (TabStop item in collectionChain[chainIndex])
				{
					int index = 0;
					while (index < list.Count)
					{
						// An existing stop counts as the same position when the new stop lies
						// within 1.25 points of it on either side; the first such stop is removed
						// and the scan ends. For example, an existing stop at 72 with a new one at
						// 73 passes 70.75 <= 73 and fails 73.25 < 73, so the stop at 72 is
						// removed.
						if (!(list[index].Position.Points - 1.25 <= item.Position.Points))
						{
							index++;
							continue;
						}
						if (!(list[index].Position.Points + 1.25 < item.Position.Points))
						{
							list.RemoveAt(index);
							break;
						}
						index++;
					}
					// A clearing stop only removes its neighbour and is never added itself.
					if (!item.ClearsTabStop)
					{
						list.Add(item);
					}
				}
			}
			list = list.OrderBy((TabStop tabStop) => tabStop.Position.Points).ToList();
			return list;
		}
	}
}
