using System.Runtime.InteropServices;

namespace Cyledex.Toolkit.Documents
{
	/// <summary>
	/// A tab that moves to a position given relative to the margin or the indent, whatever tab
	/// stops the paragraph has.
	/// </summary>
	[ComVisible(true)]
	public class AbsolutePositionTab : Element
	{
		internal static readonly PropertyKey<AbsolutePositionTabStopAlignment> AlignmentProperty = new PropertyKey<AbsolutePositionTabStopAlignment>();
		internal static readonly PropertyKey<AbsolutePositionTabPositioningBase> PositioningBaseProperty = new PropertyKey<AbsolutePositionTabPositioningBase>();
		internal static readonly PropertyKey<AbsolutePositionTabLeader> LeaderProperty = new PropertyKey<AbsolutePositionTabLeader>();

		internal AbsolutePositionTab()
		{
		}

		public AbsolutePositionTab(AbsolutePositionTabStopAlignment alignment, AbsolutePositionTabPositioningBase positioningBase, AbsolutePositionTabLeader leader)
		{
			Alignment = alignment;
			PositioningBase = positioningBase;
			Leader = leader;
		}

		public AbsolutePositionTabStopAlignment Alignment
		{
			get { return GetValue(AlignmentProperty); }
			private set { SetValue(AlignmentProperty, value); }
		}

		public AbsolutePositionTabPositioningBase PositioningBase
		{
			get { return GetValue(PositioningBaseProperty); }
			private set { SetValue(PositioningBaseProperty, value); }
		}

		public AbsolutePositionTabLeader Leader
		{
			get { return GetValue(LeaderProperty); }
			set { SetValue(LeaderProperty, value); }
		}
	}
}
