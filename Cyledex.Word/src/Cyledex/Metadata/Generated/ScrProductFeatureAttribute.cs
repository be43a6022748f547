using System;

namespace Cyledex.Metadata.Generated.Cyledex.Word.Data.BaseClasses
{
	/// <summary>
	/// Marks a member as a product feature with the given number and support level.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	internal sealed class ScrProductFeatureAttribute : Attribute
	{
		public ScrProductFeatureAttribute(int featureId, SupportLevel supportLevel)
		{
		}
	}

	/// <summary>
	/// Support level of a product feature.
	/// </summary>
	internal enum SupportLevel
	{
		Available,
	}
}
