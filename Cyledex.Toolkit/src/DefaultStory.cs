/*
 * A Story whose base constructor receives ElementQueries.ContainerTypes.
 */
using Cyledex.Toolkit.Documents;

internal sealed class DefaultStory : Story
{
	public DefaultStory()
		: base(ElementQueries.ContainerTypes)
	{
	}
}
