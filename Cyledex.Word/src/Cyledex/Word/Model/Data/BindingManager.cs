using System;

namespace Cyledex.Word.Model.Data
{
	/// <summary>
	/// Creates the data binding that matches a kind of data.
	/// </summary>
	public static class BindingManager
	{
		/// <summary>
		/// Each call returns a new binding instance.
		/// </summary>
		internal static BindingBase CreateBinding(DataKind dataKind)
		{
			switch (dataKind)
			{
				case DataKind.DotNetObject:
					return new DotNetObject.Binding();
				case DataKind.Xml:
					return new Xml.Binding();
				default:
					// Any kind other than DotNetObject or Xml throws, with the kind's name in the
					// message.
					throw new Exception(String.Format(Res.DataProviderNotFound_0, dataKind.ToString()));
			}
		}
	}
}
