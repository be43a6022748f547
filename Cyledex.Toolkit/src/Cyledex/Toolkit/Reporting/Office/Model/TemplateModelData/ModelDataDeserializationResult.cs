/*
 * Collects what deserializing template model data yields: the format, the template, a revision id,
 * and diagnostics, which start as an empty list.
 */
using System.Collections.Generic;

namespace Cyledex.Toolkit.Reporting.Office.Model.TemplateModelData
{
	internal class ModelDataDeserializationResult
	{
		public List<Diagnostic> Diagnostics { get; } = new List<Diagnostic>();
		public ModelDataDeserializationResult(ModelDataFormat format)
		{
			Format = format;
		}

		public ModelDataFormat Format { get; }

		[System.Diagnostics.CodeAnalysis.MaybeNull]
		private ReportTemplate _template;
		public ReportTemplate Template
		{
			get
			{
				// Reading Template before it has been set throws instead of returning null.
				if (_template == null)
					throw new System.Exception($"{typeof(ReportTemplate)} is null");

				return _template;
			}
			set
			{
				_template = value;
			}
		}
		public string RevisionId { get; set; }
	}
}
