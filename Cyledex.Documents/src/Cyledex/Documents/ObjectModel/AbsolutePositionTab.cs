/*
 * Represents an absolute position tab element whose alignment, positioning base and leader are
 * stored through property keys on Element. Alignment and positioning base can be set only by the
 * constructor, while Leader stays publicly settable.
 */
using System.Drawing.Imaging;
using System.Xml.XPath;
using S=System.ComponentModel;

namespace Cyledex.Documents.ObjectModel
{
	/// <exclude />
	[System.Runtime.InteropServices.ComVisible(true)]
    public class AbsolutePositionTab:Element
	{
		/// <summary>
		/// Each key is built from a property selector lambda, and the matching property reads and
		/// writes its value through GetValue and SetValue.
		/// </summary>
		internal static readonly PropertyKey<AbsolutePositionTabStopAlignment> AlignmentSlot = CreateProperty<AbsolutePositionTab, AbsolutePositionTabStopAlignment>(p => p.Alignment);
		internal static readonly PropertyKey<AbsolutePositionTabPositioningBase> PositioningBaseSlot = CreateProperty<AbsolutePositionTab, AbsolutePositionTabPositioningBase>(p => p.PositioningBase);
		internal static readonly PropertyKey<AbsolutePositionTabLeader> LeaderSlot = CreateProperty<AbsolutePositionTab, AbsolutePositionTabLeader>(p => p.Leader);

		internal AbsolutePositionTab()
		{
		}

		public AbsolutePositionTab(AbsolutePositionTabStopAlignment alignment, AbsolutePositionTabPositioningBase positioningBase, AbsolutePositionTabLeader leader)
		{
			this.Alignment = alignment;
			this.PositioningBase = positioningBase;
			this.Leader = leader;
		}

		public AbsolutePositionTabStopAlignment Alignment
		{
			get { return GetValue(AlignmentSlot); }
			// The setter is private, so alignment is fixed once the public constructor has run.
			private set { SetValue(AlignmentSlot, value); }
		}

		public AbsolutePositionTabPositioningBase PositioningBase
		{
			get { return GetValue(PositioningBaseSlot); }
			private set { SetValue(PositioningBaseSlot, value); }
		}

		public AbsolutePositionTabLeader Leader
		{
			get { return GetValue(LeaderSlot); }
			// Unlike the other two properties, the leader can be changed after construction.
			set { SetValue(LeaderSlot, value); }
		}
	}
}
