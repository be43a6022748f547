/*
 * Contract for preview data: an untyped Data object, saved to and loaded from an XElement, with
 * change notice and disposal.
 */
using System;
using System.ComponentModel;
using System.Xml.Linq;

namespace Cyledex.Word.AddIn.Model.Data
{
	public interface IPreviewData : INotifyPropertyChanged, IDisposable
	{
		object Data { get; }

		void Serialize(XElement previewDataXElement);

		void Deserialize(XElement previewDataXElement);
	}
}
