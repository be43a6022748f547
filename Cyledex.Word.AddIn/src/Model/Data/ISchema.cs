/*
 * Contract for a schema whose SchemaObject can be refreshed, written to and read from an XElement,
 * and disposed.
 */
using System;
using System.ComponentModel;
using System.Xml.Linq;

namespace Cyledex.Word.AddIn.Model.Data
{
	internal interface ISchema : INotifyPropertyChanged, IDisposable
	{
		SchemaObject SchemaObject { get; }

		void RefreshSchema();

		void Serialize(XElement schemaXElement);

		void Deserialize(XElement schemaXElement);
	}
}
