/*
 * Holds embedded sub-document content as raw bytes, with the format taken from the element
 * definition. At initialization the bound final value is accepted either as a byte array or as a
 * Base64 string that is decoded first. Any other type, or a string that fails to decode, reports
 * an error and leaves Value unchanged.
 */
using System;
using Cyledex.Documents.Reporting.Model.Data;
using Cyledex.Documents.Reporting.Model.Definitions;

namespace Cyledex.Documents.Reporting.Model
{
	public class SubDocumentElement : BindableElement
	{
		private SubDocumentFormat _format;
		
		internal SubDocumentElement(DocumentGenerator documentGenerator, ElementDefinitionBase definition, ElementBase parent,
			DataContext parentDataContext)
			: base(documentGenerator, definition, parent, parentDataContext)
		{
		}
		
		/// <summary>
		/// Gets or sets the format of the sub-document.
		/// </summary>
		public SubDocumentFormat DocumentFormat
		{
			get { return _format; }
			set { _format = value; }
		}

		public new byte[] Value
		{
			get { return (byte[])base.Value; }
			set { base.Value = value; }
		}

		protected override void OnLoadDefinitionData()
		{
			base.OnLoadDefinitionData();
			var sddef = (SubDocumentElementDefinition)Definition;
			DocumentFormat = sddef.DocumentFormat;
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			// A missing binding context yields null, which is stored as Value without an error.
			var value = BindingContext != null ? BindingContext.FinalValue : null;

			if (value != null && value is string)
			{
				try
				{
					// For example "AQID" decodes to the bytes 1, 2, 3.
					var b64 = Convert.FromBase64String((string)value);
					value = b64;
				}
				catch
				{
					DocumentGenerator.ReportErrorAndNotify(Severity.Error, string.Format(Strings.Generator_Error_UnsupportedBoundDataType,
						ValueBinding, BindingContext.GetPath()));
					return;
				}
			}

			if (value != null && !(value is byte[]))
			{
				DocumentGenerator.ReportErrorAndNotify(Severity.Error,
					string.Format(Strings.Generator_Error_SubDocumentBoundObjectNotByteArray,
						ValueBinding, value.GetType()));
				return;
			}

			Value = (byte[])value;
		}
	}
}
