namespace Cyledex.Word.Model.Definitions
{
	///<summary/>
	internal class _NamespaceDoc
	{
	}
}
