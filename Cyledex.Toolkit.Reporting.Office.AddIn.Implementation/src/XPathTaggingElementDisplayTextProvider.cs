/*
 * Turns an XPath binding script into short display text. The regex takes the segment after the
 * last slash, and the whole script is used when no plain segment is found. The result is cleaned,
 * and anything over 40 characters is shown as COMPLEX_SCRIPT.
 */
using System;
using System.Text.RegularExpressions;
using Cyledex.Toolkit.Reporting.Model;
using Binding = Cyledex.Toolkit.Reporting.Model.Binding;


namespace Cyledex.Toolkit.Reporting.Office.AddIn
{
	using DataSources;


	internal class XPathTaggingElementDisplayTextProvider : TaggingElementDisplayTextProvider
	{
		#region Private
		/// <summary>
		/// Greedy .* anchors on the final '/', and the segment may not contain '/', '[' or ']'. So
		/// "/Order/Customer/Name" yields "Name", while "/Order/Item[1]" has no match and falls back
		/// to the full script.
		/// </summary>
		private const string DISPLAY_TEXT_PATTERN = ".*[/](?<LAST_XPATH_SEGMENT>[^/\\[\\]]+)$";
		private static Regex _displayTextPattern = new Regex(DISPLAY_TEXT_PATTERN, RegexOptions.Multiline | RegexOptions.Compiled);
		#endregion

		#region Construction Deconstruction
		internal XPathTaggingElementDisplayTextProvider(OfficeTemplateController templateController)
			: base(templateController)
		{
		}
		#endregion

		#region TaggingElementDisplayTextProvider Members
		protected override string GetBindingScriptDisplayText(Binding binding)
		{
			// A null or empty script cannot be displayed, so either case throws.
			if (binding.Script == null || string.IsNullOrEmpty(binding.Script))
			{
				throw new Exception("Binding.Script is null.");
			}

			string displayText;

			var match = _displayTextPattern.Match(binding.Script);
			if (match.Success && match.Groups["LAST_XPATH_SEGMENT"].Success && !string.IsNullOrEmpty(match.Groups["LAST_XPATH_SEGMENT"].Value.Trim()))
			{
				displayText = match.Groups["LAST_XPATH_SEGMENT"].Value.Trim();
			}
			else
			{
				displayText = binding.Script;
			}

			displayText = CleanStringForRangeText(displayText);
			// The limit applies after the fallback, so a long script with a bracketed last step
			// also collapses to COMPLEX_SCRIPT.
			if (displayText.Length > 40)
			{
				displayText = COMPLEX_SCRIPT;
			}

			return displayText;
		}
		#endregion
	}
}
