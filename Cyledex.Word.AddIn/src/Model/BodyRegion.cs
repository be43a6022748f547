/*
 * Represents the document's main text story as a region, and counts it as active when the current
 * range lies inside that story; the active state is first computed at construction.
 */
namespace Cyledex.Word.AddIn.Model
{
    internal class BodyRegion : RegionBase<BodyRegion>
    {
        public BodyRegion(AddInDocument ownerAddInDocument)
            : base(ownerAddInDocument)
        {
            RefreshIsActive();
        }

        public override string Name => "Body";

        public override RegionType Type => RegionType.Body;

        protected override bool GetIsActive()
        {
            var bodyRange = OwnerAddInDocument.WordDocument.StoryRanges[Microsoft.Office.Interop.Word.WdStoryType.wdMainTextStory];
            return OwnerAddInDocument.GetIsCurrentRangeInRange(bodyRange);
        }
    }
}
