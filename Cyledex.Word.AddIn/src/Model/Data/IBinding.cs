/*
 * Contract for a binding: a source plus a path, its data kind, validity and SchemaObject result,
 * XElement serialization, copy, clone and repair into a new IBinding, and PropertyChanged notice.
 */
using System.ComponentModel;
using System.Xml.Linq;

namespace Cyledex.Word.AddIn.Model.Data
{
	internal interface IBinding : INotifyPropertyChanged
	{
		DataKind DataKind { get; }

		IBindingSource Source { get; set; }

		string Path { get; set; }

		bool IsBindingValid { get; }

		SchemaObject GetResult();

		IBinding CopyForElement(IElement element);

		void Serialize(XElement bindingXElement);

		void Deserialize(XElement bindingXElement);

		void SetSourceAndPath(IBindingSource source, string path);

		IBinding Repair();

		IBinding Clone();
	}
}
