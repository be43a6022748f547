using System.Drawing.Imaging;
using System.Xml.XPath;
using Cyledex.Xml;
using S=System.ComponentModel;

namespace Cyledex.Documents.ObjectModel
{
	/// <exclude />
	[System.Runtime.InteropServices.ComVisible(true)]
    public class AbsolutePositionTab:Element
	{
		internal static readonly PropertySlot<AbsolutePositionTabStopAlignment> AlignmentSlot;
		internal static readonly PropertySlot<AbsolutePositionTabPositioningBase> PositioningBaseSlot;
		internal static readonly PropertySlot<AbsolutePositionTabLeader> LeaderSlot;

		internal AbsolutePositionTab()
		{
		}

		/// <summary>
		/// Alignment and positioning base can only be set here; Leader stays settable afterwards.
		/// </summary>
		public AbsolutePositionTab(AbsolutePositionTabStopAlignment alignment, AbsolutePositionTabPositioningBase positioningBase, AbsolutePositionTabLeader leader)
		{
			this.Alignment = alignment;
			this.PositioningBase = positioningBase;
			this.Leader = leader;
		}

		public AbsolutePositionTabStopAlignment Alignment
		{
			get { return G<AbsolutePositionTabStopAlignment>(AlignmentSlot); }
			private set { S(AlignmentSlot, value); }
		}

		public AbsolutePositionTabPositioningBase PositioningBase
		{
			get { return G<AbsolutePositionTabPositioningBase>(PositioningBaseSlot); }
			private set { S(PositioningBaseSlot, value); }
		}

		public AbsolutePositionTabLeader Leader
		{
			get { return G<AbsolutePositionTabLeader>(LeaderSlot); }
			set { S(LeaderSlot, value); }
		}
	}
}
