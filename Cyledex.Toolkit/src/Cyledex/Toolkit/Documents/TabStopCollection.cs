using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;


namespace Cyledex.Toolkit.Documents
{
	/// <summary>
	/// A collection of <see cref="TabStop"/> that is used to represent tab stops defined at current position within a paragraph.
	/// </summary>
	[ComVisible(true)]
	public class TabStopCollection : MergableCollection<TabStopCollection, TabStop>
	{
		public TabStopCollection()
		{
		}

		/// <summary>
		/// Called when the specified item is added to the collection.
		/// </summary>
		/// <param name="item">The item that is being added to the collection.</param>
		/// <param name="itemList">The list of the collection's items.</param>
		/// <returns><b>True</b> if specifeid item can be added to the collection (and subsequently to <paramref name="itemList"/> list); otherwise <b>false</b>.</returns>
		protected override bool OnAdd(TabStop item, List<TabStop> itemList)
		{
			return true;
		}

		/// <summary>
		/// Called when the specified item is about to be removed from the collection.
		/// </summary>
		/// <param name="item">The item that is being removed from the collection.</param>
		/// <param name="itemList">The list of the collection's items.</param>
		/// <returns><b>True</b> if the specifeid item should be removed from the collection (and subsequently from the<paramref name="itemList"/> list); otherwise <b>false</b>.</returns>
		protected override bool OnRemove(TabStop item, List<TabStop> itemList)
		{
			return true;
		}

		
		/// <summary>
		/// Walks the chain from its last collection to its first, so stops from collections earlier
		/// in the chain replace those from later ones.
		/// </summary>
		protected override List<TabStop> FlattenMergeCollections(List<TabStopCollection> collectionChain)
		{
			List<TabStop> tabStops = new List<TabStop>();
			{
				int i;

				for (int collectionIndex = collectionChain.Count - 1; collectionIndex >= 0; collectionIndex--)
				{
					if (collectionChain[collectionIndex] != null)
					{
						foreach (var tabStop in collectionChain[collectionIndex])
						{
							for (i = 0; i < tabStops.Count; i++)
							{
								// Two stops within 1.25 points of each other count as the same
								// position; a stop at 72.0 replaces one at 71.0. Only the first
								// match is removed.
								if (tabStops[i].Position.Points - 1.25 <= tabStop.Position.Points && tabStops[i].Position.Points + 1.25 >= tabStop.Position.Points)
								{
									tabStops.RemoveAt(i);
									break;
								}
							}

							// A clearing stop only removes the matching stop and is never kept
							// itself.
							if (tabStop.ClearsTabStop == false)
							{
								//add tabstop
								tabStops.Add(tabStop);
							}

						}
					}
				}


				// Output is sorted by position, whatever order the chain supplied.
				tabStops = tabStops.OrderBy(a => a.Position.Points).ToList();
				return tabStops;
			}
		}
	}
}
