/*
 * Models SharePoint sites and user fields, plus the result and option objects used around a site
 * search. DocSharePointSite instances come either from Deserialize, which reads a property
 * dictionary with keys such as "Path" and "SiteId", or from CreatePersonalSite for a bare absolute
 * URI. Equality and hashing for sites rest on Url alone. Search callers page through results with
 * DocSharePointSiteSearchOptions, whose setters clamp the paging values, and get back a
 * DocSharePointSiteResult that holds either a site collection or an error. DocSharePointUserField
 * copies its settings from a client FieldUser, mapping the selection mode through the extension at
 * the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.SharePoint.Client;

using Cyledex.AX.Framework.Collections;
using Cyledex.AX.Framework.Extensions;

namespace Cyledex.AX.Storage.SharePoint.Model
{
	public class DocSharePointSite : IEquatable<DocSharePointSite>
	{
		public const string SiteContentClass = "STS_Site";
		public const string WebContentClass = "STS_Web";

		public const string PersonalWebTemplate = "SPSPERS";
		public const string WebSiteWebTemplate = "BLANKINTERNET";

		/// <summary>
		/// The ids start at Guid.Empty, and Deserialize keeps that value when a key is missing or
		/// its value does not parse.
		/// </summary>
		internal DocSharePointSite()
		{
			WebId = Guid.Empty;
			ListId = Guid.Empty;
		}

		/// <summary>
		/// Builds a site that passes IsPersonalSite: content class STS_Site, the personal template,
		/// and a non-empty OriginalPath, since an absolute URI never gives an empty string. Each
		/// call makes a fresh random SiteId, while WebId and ListId stay Guid.Empty.
		/// </summary>
		public static DocSharePointSite CreatePersonalSite(Uri siteUri)
		{
			siteUri.ThrowIfNull("siteUri");

			if (!siteUri.IsAbsoluteUri)
			{
				throw new ArgumentException("Site URI must be absolute", "siteUri");
			}

			return new DocSharePointSite
					   {
						   ContentClass = SiteContentClass,
						   WebTemplate = PersonalWebTemplate,
						   OriginalPath = siteUri.ToString(),
						   Url = siteUri.ToString(),
						   SiteId = Guid.NewGuid()
					   };
		}

		/// <summary>
		/// Every key is optional, and a missing key leaves the property at its default. Values read
		/// with "as string" become null when they are not strings, so a Guid stored as a Guid
		/// object rather than text is skipped just like unparsable text. Note that the content
		/// class key is lower-case "contentclass" and that Url is read from "Path".
		/// </summary>
		internal static DocSharePointSite Deserialize(IDictionary<string, object> properties)
		{
			DocSharePointSite site = new DocSharePointSite();

			if (properties.ContainsKey("Title"))
			{
				site.Title = properties["Title"] as string;
			}

			if (properties.ContainsKey("Description"))
			{
				site.Description = properties["Description"] as string;
			}

			if (properties.ContainsKey("Path"))
			{
				site.Url = properties["Path"] as string;
			}

			Guid siteId;
			if (properties.ContainsKey("SiteId") &&
				Guid.TryParse(properties["SiteId"] as string, out siteId))
			{
				site.SiteId = siteId;
			}

			Guid webId;
			if (properties.ContainsKey("WebId") &&
				Guid.TryParse(properties["WebId"] as string, out webId))
			{
				site.WebId = webId;
			}

			Guid listId;
			if (properties.ContainsKey("ListId") &&
				Guid.TryParse(properties["ListId"] as string, out listId))
			{
				site.ListId = listId;
			}

			if (properties.ContainsKey("contentclass"))
			{
				site.ContentClass = properties["contentclass"] as string;
			}

			if (properties.ContainsKey("WebTemplate"))
			{
				site.WebTemplate = properties["WebTemplate"] as string;
			}

			if (properties.ContainsKey("OriginalPath"))
			{
				site.OriginalPath = properties["OriginalPath"] as string;
			}

			return site;
		}

		/// <summary>
		/// Two sites are equal when their Url values match ignoring case, for example "/Sites/A"
		/// and "/sites/a". No other field is compared.
		/// </summary>
		public bool Equals(DocSharePointSite other)
		{
			if (other == null)
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			// This check runs before the null check below, so it covers two null Urls and the same
			// string instance. As a result, two sites with null Url count as equal.
			if (ReferenceEquals(Url, other.Url))
			{
				return true;
			}

			if (Url == null || other.Url == null)
			{
				return false;
			}

			return Url.Equals(other.Url, StringComparison.OrdinalIgnoreCase);
		}

		public override bool Equals(object obj)
		{
			DocSharePointSite other = obj as DocSharePointSite;
			return other != null && Equals(other);
		}

		public override int GetHashCode()
		{
			// Null and empty Url share one hash. This stays consistent with Equals, because null
			// only equals null and empty only equals empty, and Urls that are equal under
			// OrdinalIgnoreCase hash alike with the comparer below.
			if (string.IsNullOrEmpty(Url))
			{
				return "".GetHashCode();
			}

			return StringComparer.OrdinalIgnoreCase.GetHashCode(Url);
		}

		public string Description { get; set; }

		public string Title { get; set; }

		public string Url { get; set; }

		public Guid SiteId { get; set; }

		public Guid WebId { get; set; }

		public Guid ListId { get; set; }

		public string ContentClass { get; set; }

		public string WebTemplate { get; set; }

		public string OriginalPath { get; set; }

		/// <summary>
		/// A null ContentClass gives false, and both the site and web content classes count,
		/// ignoring case.
		/// </summary>
		public bool IsSite
		{
			get { return String.Equals(ContentClass, SiteContentClass, StringComparison.OrdinalIgnoreCase) || String.Equals(ContentClass, WebContentClass, StringComparison.OrdinalIgnoreCase); }
		}

		public bool IsPersonalSite
		{
			// IsPersonalSite and IsWebsite differ only in the template they check, so a site can
			// be at most one of them.
			get { return IsSite && !string.IsNullOrEmpty(OriginalPath) && String.Equals(WebTemplate, PersonalWebTemplate, StringComparison.OrdinalIgnoreCase); }
		}

		public bool IsWebsite
		{
			get { return IsSite && !string.IsNullOrEmpty(OriginalPath) && String.Equals(WebTemplate, WebSiteWebTemplate, StringComparison.OrdinalIgnoreCase); }
		}
	}

	public class DocSharePointSiteCollection : DocList<DocSharePointSite>
	{
		/// <summary>
		/// Returns null when no site matches. Passing Guid.Empty matches any site whose SiteId was
		/// never set or did not parse.
		/// </summary>
		public DocSharePointSite GetById(Guid id)
		{
			return this.FirstOrDefault(x => x.SiteId.Equals(id));
		}

		public DocSharePointSite GetByTitle(string title)
		{
			// Compares ordinally and with case, unlike Url equality. A null title matches sites
			// whose Title is null.
			return this.FirstOrDefault(x => string.Equals(x.Title, title));
		}
	}

	public class DocSharePointSiteResult : DocSharePointSearchResult
	{
		// ReSharper disable once InconsistentNaming
		private bool _isSuccess;

		public bool IsSuccess { get { return _isSuccess; } }

		// ReSharper disable once InconsistentNaming
		private DocSharePointError _error;

		public DocSharePointError Error { get { return _error; } }

		// ReSharper disable once InconsistentNaming
		private DocSharePointSiteCollection _sites;

		public DocSharePointSiteCollection Sites { get { return _sites; } }

		/// <summary>
		/// Negative counts clamp to zero, so a totalCount of -5 gives TotalItemCount 0. The
		/// collection is stored as passed.
		/// </summary>
		public static DocSharePointSiteResult Create(DocSharePointSiteCollection sites, int totalCount, int pageStart)
		{
			sites.ThrowIfNull("sites");

			var result = new DocSharePointSiteResult
							 {
								 _isSuccess = true,
								 _sites = sites,
								 TotalItemCount = Math.Max(totalCount, 0),
								 PageStart = Math.Max(pageStart, 0)
							 };

			return result;
		}

		/// <summary>
		/// The failure result leaves Sites null, so callers check IsSuccess before reading Sites.
		/// </summary>
		public static DocSharePointSiteResult Create(DocSharePointError error)
		{
			error.ThrowIfNull("error");

			var result = new DocSharePointSiteResult
							 {
								 _isSuccess = false,
								 _error = error
							 };

			return result;
		}
	}

    public class DocSharePointSiteSearchOptions
	{
		// ReSharper disable once InconsistentNaming
		private string _additionalQueryRestriction;

		public string AdditionalQueryRestriction
		{
			get { return _additionalQueryRestriction; }
			set { _additionalQueryRestriction = value; }
		}

		// ReSharper disable once InconsistentNaming
		private string _query;

		public string Query { get { return _query; } set { _query = value; } }

		// ReSharper disable once InconsistentNaming
		private bool _includeWebs;

		public bool IncludeWebs { get { return _includeWebs; } set { _includeWebs = value; } }

		// ReSharper disable once InconsistentNaming
		private DocSharePointSiteRetrievalOptions _oneDriveRetrieval;

		public DocSharePointSiteRetrievalOptions OneDriveRetrieval { get { return _oneDriveRetrieval; } set { _oneDriveRetrieval = value; } }

		// ReSharper disable once InconsistentNaming
		private DocSharePointSiteSearchField _searchFields;

		public DocSharePointSiteSearchField SearchFields { get { return _searchFields; } set { _searchFields = value; } }

		// ReSharper disable once InconsistentNaming
		private int _pageStart;

		public int PageStart
		{
			get { return _pageStart; }
			// Negative values clamp to 0, so setting PageStart to -10 stores 0.
			set { _pageStart = Math.Max(Math.Min(value, int.MaxValue), 0); }
		}

		// ReSharper disable once InconsistentNaming
		private int _pageSize;

		public int PageSize
		{
			get { return _pageSize; }
			// Clamps the value to the range 1 to 500, so 0 stores 1 and 1000 stores 500.
			set { _pageSize = Math.Max(Math.Min(value, 500), 1); }
		}

		public int PageNumber
		{
			// Example with PageSize 100: PageStart 0 to 99 give page 1, and PageStart 100 gives
			// page 2. The constructor sets PageSize and its setter keeps it at 1 or more, so the
			// divisor is never zero.
			get { return PageStart / _pageSize + 1; }
		}

		public DocSharePointSiteSearchOptions()
		{
			// The defaults are no OneDrive sites, searching the Title field, and a first page of
			// 100 items.
			OneDriveRetrieval = DocSharePointSiteRetrievalOptions.NoOneDriveSites;
			SearchFields = DocSharePointSiteSearchField.Title;
			PageStart = 0;
			PageSize = 100;
		}

		public void ConfigureForNextPage()
		{
			// With PageSize 100, repeated calls move PageStart through 0, 100 and 200.
			PageStart += PageSize;
		}

		public void ConfigureForPreviousPage()
		{
			// Steps back one page without going below 0: a PageStart of 150 gives 50, while 100 or
			// 50 gives 0.
			if (PageStart > PageSize)
			{
				PageStart -= PageSize;
			}
			else
			{
				PageStart = 0;
			}
		}

		public void ResetPaging()
		{
			PageStart = 0;
		}
	}

	public class DocSharePointUserField
	{
		// ReSharper disable once InconsistentNaming
		private bool _allowMultiple;

		public bool AllowMultiple { get { return _allowMultiple; } }

		// ReSharper disable once InconsistentNaming
		private DocSharePointUserFieldSelectionMode _selectionMode;

		public DocSharePointUserFieldSelectionMode SelectionMode
		{
			get { return _selectionMode; }
		}

		internal DocSharePointUserField(FieldUser field)
		{
			// Both values are copied once here, so later changes to the FieldUser are not
			// reflected. A null field throws on this line.
			_allowMultiple = field.AllowMultipleValues;
			_selectionMode = field.SelectionMode.ToDocSharePointUserFieldSelectionMode();
		}
	}

	public static class DocSharePointUserFieldSelectionModeExtension
	{
		internal static DocSharePointUserFieldSelectionMode ToDocSharePointUserFieldSelectionMode(this FieldUserSelectionMode mode)
		{
			var m = DocSharePointUserFieldSelectionMode.PeopleOnly;
			switch (mode)
			{
				// The default label shares PeopleOnly's branch, so any mode value not listed maps
				// to PeopleOnly.
				default:
				case FieldUserSelectionMode.PeopleOnly:
					m = DocSharePointUserFieldSelectionMode.PeopleOnly;
					break;
				case FieldUserSelectionMode.PeopleAndGroups:
					m = DocSharePointUserFieldSelectionMode.PeopleAndGroups;
					break;
				case FieldUserSelectionMode.GroupsOnly:
					m = DocSharePointUserFieldSelectionMode.GroupsOnly;
					break;
			}

			return m;
		}
	}
}
