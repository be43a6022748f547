namespace Cyledex.Word.Model.Data.Xml
{
	///<summary/>
	internal class _NamespaceDoc
	{
	}
}
