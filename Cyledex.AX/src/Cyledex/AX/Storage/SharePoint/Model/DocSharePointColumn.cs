using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.SharePoint.Client;
using Microsoft.SharePoint.Client.Utilities;
using Cyledex.AX.Storage.SharePoint.Exceptions;
using Cyledex.AX.Framework.Extensions;
using Cyledex.AX.Framework.Cache;
using Cyledex.AX.ResourceFiles.Localization;

namespace Cyledex.AX.Storage.SharePoint.Model
{
	/// <summary>
	/// A class representing SharePoint column (list/document library field). Columns are added to 
	/// a <see cref="DocSharePointListItem"/> object via its 
	/// <see cref="DocSharePointListItem.Columns"/> property.
	/// </summary>
	public class DocSharePointColumn : DocSharePointField
	{
		/// <summary>
		/// The culture info to use when converting the string value of the column to the required type.
		/// </summary>
		public CultureInfo CultureInfo { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the value set to this column is valid.
		/// </summary>
		public bool IsValid { get; private set; }
		/// <summary>
		/// Gets a message informing the user about the error in case <see cref="IsValid"/> is false.
		/// </summary>
		public string ValidationError { get; private set; }
		/// <summary>
		/// Gets the exception occurred while validating the value in case <see cref="IsValid"/> is false.
		/// </summary>
		public Exception ValidationException { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the column has a value set.
		/// </summary>
		public bool HasValue { get; private set; }
		/// <summary>
		/// Gets the string value of the column.
		/// </summary>
		public string TextValue { get; private set; }
		/// <summary>
		/// Gets the integer value of the column if it is of type <see cref="DocSharePointFieldType.Integer"/>.
		/// </summary>
		public int? IntegerValue { get; private set; }
		/// <summary>
		/// Gets the numeric value of the column if it is of type <see cref="DocSharePointFieldType.Number"/> or 
		/// <see cref="DocSharePointFieldType.Currency"/>.
		/// </summary>
		public double? NumberValue { get; private set; }
		/// <summary>
		/// Gets the boolean value of the column if it is of type <see cref="DocSharePointFieldType.Boolean"/>.
		/// </summary>
		public bool? BooleanValue { get; private set; }
		/// <summary>
		/// Gets the datetime value of the column if it is of type <see cref="DocSharePointFieldType.DateTime"/>.
		/// </summary>
		public DateTime? DateTimeValue { get; private set; }
		/// <summary>
		/// Gets an enumerable collection of strings with the choices values of the column if it is of type
		/// <see cref="DocSharePointFieldType.Choice"/> or <see cref="DocSharePointFieldType.MultiChoice"/>.
		/// </summary>
		public IEnumerable<string> ChoiceValue { get; private set; }

		/// <summary>
		/// Gets the url value of the column if it is of type <see cref="DocSharePointFieldType.URL"/>.
		/// </summary>
		internal FieldUrlValue UrlValue { get; private set; }

		/// <summary>
		/// Gets a list of field user values of the column if it is of type <see cref="DocSharePointFieldType.User"/>.
		/// </summary>
		internal List<FieldUserValue> UserValues { get; private set; }

		/// <summary>
		/// Gets an array with the formats used for parsing <see cref="DocSharePointColumn"/> value from string representation to
		/// <see cref="DateTime"/>.
		/// </summary>
		public string[] DateTimeFormats { get; private set; }

        private readonly DocSharePointField _field;

        /// <summary>
		/// Initializes a new instance of the <see cref="DocSharePointColumn"/> class.
		/// </summary>
		/// <param name="field">DocSharePointField instance that represents the SharePoint column (list/document library field).</param>
		public DocSharePointColumn(DocSharePointField field)
        {
            field.ThrowIfNull(nameof(field), ".ctor");
            _field = field;
            CultureInfo = CultureInfo.CurrentCulture;

            Id = field.Id;
            InternalName = field.InternalName;
            Title = field.Title;
            Description = field.Description;
            Required = field.Required;
            ReadOnly = field.ReadOnly;
            Hidden = field.Hidden;
            BaseType = field.BaseType;
            FieldType = field.FieldType;
            MaxLength = field.MaxLength;
            MaxLines = field.MaxLines;
            MinimumValue = field.MinimumValue;
            MaximumValue = field.MaximumValue;
            ChoiceFillInAllowed = field.ChoiceFillInAllowed;
            AllowedChoices = field.AllowedChoices;
            UserOptions = field.UserOptions;

            // Construction fails at once for field types that cannot be updated, so every instance
            // has a type that is supported for update.
            if (!FieldType.IsSupportedForUpdate())
				throw new DocSharePointException(string.Format(Messages.SharePointRequestedFieldNotSupportedForUpdate, Title, FieldType));

            // Clear leaves a fresh column valid, with an empty text value and HasValue false.
            Clear();
		}

		/// <summary>
		/// Clears the value set to the column and resets the column's state.
		/// </summary>
		public void Clear()
		{
			Reset();

			SetTextValue(string.Empty);

			// This is set after SetTextValue, which makes it true, so a cleared column reads as
			// having no value.
			HasValue = false;
			IsValid = true;
		}

		/// <summary>
		/// Sets a column value.
		/// </summary>
		/// <param name="value">String that represents the column value.</param>
		public void SetTextValue(string value)
		{
            SetTextValue(value, CultureInfo);
		}

        /// <summary>
        /// User, URL and choice text treat line breaks, '|' and ';' all as separators. CRLF is
        /// listed before LF so it is not split twice.
        /// </summary>
        private readonly string[] _semicolonSeparators = new[] { "\r\n", "\n", "|", ";" };
        private readonly string[] _multiLineSeparators = new[] { "\r\n", "\n" };

        /// <summary>
		/// Sets a column value using a specific culture info.
		/// </summary>
		/// <param name="value">String that represents the column value.</param>
		/// <param name="cultureInfo">The CulturInfo to use when converting the value. By default <see cref="CultureInfo.CurrentCulture"/>.</param>
        /// <param name="dateTimeFormats">Optional formats to be used for parsing the column value to datetime.</param>
		public void SetTextValue(string value, CultureInfo cultureInfo, string[] dateTimeFormats = null)
		{
			// Reset clears every typed value, so a failed parse never keeps a value from an
			// earlier call.
			Reset();

			CultureInfo = cultureInfo ?? CultureInfo.CurrentCulture;
            DateTimeFormats = dateTimeFormats;
            HasValue = true;
			// The value stays invalid until a branch finishes without throwing. Any exception is
			// captured below and never leaves this method.
			IsValid = false;
			ValidationError = string.Empty;
			ValidationException = null;

            TextValue = value;
			if (!string.IsNullOrEmpty(TextValue))
				TextValue = TextValue.Trim();

			// This can only fail if FieldType changed after construction. The value then stays
			// invalid with an empty error.
			if (!this.FieldType.IsSupportedForUpdate())
				return;

			try
			{
				// Required is checked on the trimmed text, so input that is only whitespace counts
				// as empty.
				if (this.Required && string.IsNullOrEmpty(TextValue))
					throw new DocSharePointColumnValidationException(Messages.SharePointFieldIsMandatory, this);

				// An empty value on an optional column is valid with no typed value set. GetValue
				// then returns null or an empty string, depending on the type.
				if (string.IsNullOrEmpty(TextValue))
				{
					IsValid = true;
					return;
				}

				DateTime dateTime;
				int count, maxCountLimit;
                string v;
				string[] stringParts;
				switch (this.FieldType)
				{
					case DocSharePointFieldType.Integer:
						int integerValue;
						if (int.TryParse(TextValue, out integerValue))
							IntegerValue = integerValue;
						else
							throw new DocSharePointColumnValidationException(string.Format(Messages.SharePointUnableToConvertStringValueToInteger, TextValue), this);
						break;
					case DocSharePointFieldType.Text:
						count = TextValue?.Length ?? 0;
						maxCountLimit = this.MaxLength;
						if (count > maxCountLimit)
							throw new DocSharePointColumnValidationException(string.Format(Messages.SharePointTextValueLimitReached, TextValue?.Length, this.MaxLength), this);

						if (!string.IsNullOrEmpty(TextValue))
						{
							// A single-line text column rejects any CRLF or LF inside the trimmed
							// value. Breaks at the ends were already removed by Trim.
							if (!TextValue.Replace("\r\n", "").Equals(TextValue) || !TextValue.Replace("\n", "").Equals(TextValue))
								throw new DocSharePointColumnValidationException(Messages.SharePointSingleLineTextContainsMultiLineText, this);
						}
						break;
					case DocSharePointFieldType.Note:
						if (!string.IsNullOrEmpty(TextValue))
						{
							// Splitting on line breaks means "a\n\nb" counts as 3 lines. Each line
							// is checked against MaxLength on its own, not the whole text.
							stringParts = TextValue.Split(_multiLineSeparators, StringSplitOptions.None);
							if (stringParts.Length > this.MaxLines)
								throw new DocSharePointColumnValidationException(string.Format(Messages.SharePointMultiLineTextValueLimitReached, stringParts.Length, this.MaxLines), this);

							for (count = 0; count < stringParts.Length; ++count)
							{
								v = stringParts[count];
								if (v.Length > this.MaxLength)
									throw new DocSharePointColumnValidationException(string.Format(Messages.SharePointMultiLineTextSingleLineTextLimitReached, count + 1, v.Length, this.MaxLength), this);
							}
						}
						break;
					case DocSharePointFieldType.DateTime:
						var dateTimeStyles = DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite | DateTimeStyles.AllowInnerWhite | DateTimeStyles.AssumeLocal;
                        // Explicit formats take priority. The culture-aware parse below runs only
                        // when none of them match, or when none are given.
                        if (dateTimeFormats != null && dateTimeFormats.Length > 0 && DateTime.TryParseExact(TextValue, dateTimeFormats, null, dateTimeStyles, out dateTime))
						{
							DateTimeValue = dateTime;
						}

						if (!DateTimeValue.HasValue && DateTime.TryParse(TextValue, CultureInfo, dateTimeStyles, out dateTime))
                            DateTimeValue = dateTime;

						if (!DateTimeValue.HasValue)
						{
                            if (dateTimeFormats != null && dateTimeFormats.Length > 0)
                            {
                                throw new DocSharePointColumnValidationException(
                                    string.Format(Messages.SharePointUnableToConvertStringValueToDateTimeWithDateFormats,
                                                  TextValue, CultureInfo.EnglishName, CultureInfo,
                                                  string.Join(" ; ", dateTimeFormats)), this);
                            }

                            throw new DocSharePointColumnValidationException(
                                string.Format(Messages.SharePointUnableToConvertStringValueToDateTime, TextValue,
                                    CultureInfo.EnglishName, CultureInfo), this);
                        }
						break;
					case DocSharePointFieldType.Choice:
					case DocSharePointFieldType.MultiChoice:
                        SetTextToChoiceValues();
						break;
					case DocSharePointFieldType.Lookup:
						count = TextValue?.Length ?? 0;
						maxCountLimit = MaxLength;
						if (count > maxCountLimit)
							throw new DocSharePointColumnValidationException(string.Format(Messages.SharePointLookupTextValueLimitReached, TextValue?.Length, this.MaxLength), this);

						break;
					case DocSharePointFieldType.Boolean:
						int integerBoolean;
                        // An integer is tried first, so "0" means false and any other integer,
                        // such as "2" or "-1", means true. Only then does "true" or "false"
                        // parsing apply.
                        if (int.TryParse(TextValue, out integerBoolean))
                        {
                            BooleanValue = integerBoolean != 0;
                        }
                        else
                        {
                            bool booleanValue;
                            if (bool.TryParse(TextValue, out booleanValue))
                                BooleanValue = booleanValue;
                            else
                                throw new DocSharePointColumnValidationException(string.Format(Messages.SharePointUnableToConvertStringValueToBoolean, TextValue), this);
                        }
						break;
					case DocSharePointFieldType.Number:
					case DocSharePointFieldType.Currency:
						// The Currency style accepts thousands separators, decimals and the
						// culture's currency symbol. For example, in en-US "$1,234.50" parses as
						// 1234.5.
						var numberStyles = NumberStyles.Currency;
						double doubleValue;
						if (double.TryParse(TextValue, numberStyles, CultureInfo, out doubleValue))
							NumberValue = doubleValue;
						else
							throw new DocSharePointColumnValidationException(string.Format(Messages.SharePointUnableToConvertStringValueToNumber, TextValue, CultureInfo.EnglishName, CultureInfo.ToString()), this);
						break;
					case DocSharePointFieldType.URL:
						var values = TextValue.Split(_semicolonSeparators, StringSplitOptions.RemoveEmptyEntries);
						string url = null;
                        string description = null;
						if (values.Length > 0)
							url = values[0];
						if (values.Length > 1)
                            description = values[1];

						try
						{
							// If the url is null or relative, the Uri constructor throws. That
							// error is wrapped below as a conversion error.
							UrlValue = new FieldUrlValue {Url = new Uri(url).ToString(), Description = description};
						}
						catch (Exception e)
						{
							throw new DocSharePointColumnValidationException(string.Format(Messages.SharePointUnableToConvertStringValueToUrl, url), this, e);
						}
						break;
					case DocSharePointFieldType.User:
						{
							if (string.IsNullOrEmpty(TextValue))
								break;
                            values = TextValue.Split(_semicolonSeparators, StringSplitOptions.RemoveEmptyEntries);
							for (count = 0; count < values.Length; ++count)
							{
								var sv = values[count];

								try
								{
									// Ids are cached per column id and token, so the same user
									// text resolves against the site only once. The lambda runs
									// only on a cache miss, and a miss can cost several round
									// trips.
									var userValue = new FieldUserValue { LookupId = DocCacheManager.GetInstance().GetOrAddSharePointUserAndGroupsFromCache(Id, sv, () => GetUserIdFromSiteCollection(sv)) };
									UserValues.Add(userValue);
								}
								catch (Exception e)
								{
									// Any failure, cached or remote, becomes a validation error
									// naming the token and the selection mode. Tokens already
									// added to UserValues stay there, but IsValid stays false.
									throw new DocSharePointColumnValidationException(string.Format(Messages.SharePointUnableToConvertStringValueToUserOrGroup, sv, UserOptions.SelectionMode), this, e);
								}

								// A single-value user column keeps only the first resolved token
								// and ignores the rest.
								if (UserOptions.AllowMultiple == false)
									break;
							}
							break;
						}

					case DocSharePointFieldType.OutcomeChoice:
						count = TextValue?.Length ?? 0;
						maxCountLimit = MaxLength;
						if (count > maxCountLimit)
							throw new DocSharePointColumnValidationException(string.Format(Messages.SharePointTextValueLimitReached, TextValue?.Length, this.MaxLength), this);

						break;

                    default:
                        throw new DocSharePointColumnValidationException(Messages.SharePointUpdateColumnUnsupportedType, this);
				}
				IsValid = true;
			}
			catch (Exception ex)
			{
				ValidationError = string.Format(Messages.SharePointUpdateColumnValidationError, Title, FieldType, TextValue, ex.Message);
				ValidationException = new DocSharePointColumnValidationException(ValidationError, this);
			}
		}

		/// <summary>
		/// Sets the integer value of the column.
		/// </summary>
		/// <param name="value">Integer value of the column.</param>
		public void SetIntegerValue(int? value)
		{
			try
			{
				// The typed setters skip Reset and text parsing. They replace only their own value
				// and do not check the column type or its limits.
				HasValue = true;
				IsValid = false;

				if (Required && !value.HasValue)
					throw new DocSharePointColumnValidationException(Messages.SharePointFieldIsMandatory, this);

				IntegerValue = value;
				IsValid = true;
			}
			catch (Exception ex)
			{
				// The message includes TextValue, which may come from an earlier text assignment,
				// not from the typed value given here.
				ValidationError = string.Format(Messages.SharePointUpdateColumnValidationError, Title, FieldType, TextValue, ex.Message);
				ValidationException = new DocSharePointColumnValidationException(ValidationError, this);
			}
		}

		/// <summary>
		/// Sets the numeric value of the column.
		/// </summary>
		/// <param name="value">Numeric value of the column.</param>
		public void SetNumberValue(double? value)
		{
			try
			{
				HasValue = true;
				IsValid = false;

				if (Required && !value.HasValue)
					throw new DocSharePointColumnValidationException(Messages.SharePointFieldIsMandatory, this);

				NumberValue = value;
				IsValid = true;
			}
			catch (Exception ex)
			{
				ValidationError = string.Format(Messages.SharePointUpdateColumnValidationError, Title, FieldType, TextValue, ex.Message);
				ValidationException = new DocSharePointColumnValidationException(ValidationError, this);
			}
		}

        /// <summary>
		/// Sets the DateTime value of the column.
		/// </summary>
		/// <param name="value">DateTime value of the column.</param>
		public void SetDateTimeValue(DateTime? value)
        {
            try
            {
                HasValue = true;
                IsValid = false;

                if (Required && !value.HasValue)
                    throw new DocSharePointColumnValidationException(Messages.SharePointFieldIsMandatory, this);

				DateTimeValue = value;
				IsValid = true;
            }
            catch (Exception ex)
            {
                ValidationError = string.Format(Messages.SharePointUpdateColumnValidationError, Title, FieldType, TextValue, ex.Message);
				ValidationException = new DocSharePointColumnValidationException(ValidationError, this);
			}
        }

        /// <summary>
		/// Sets the URL value of the column.
		/// </summary>
		/// <param name="value">URL value of the column.</param>
		public void SetUrlValue(DocSharePointFieldUrlValue value)
        {
            // URL values go through the text path, so they are parsed and validated just like
            // entered text.
            if (value == null)
                SetTextValue("");
            else
                SetTextValue(value.ToString());
        }

        /// <summary>
		/// Sets the boolean value of the column.
		/// </summary>
		/// <param name="value">Boolean value of the column.</param>
		public void SetBooleanValue(bool? value)
        {
            try
            {
                HasValue = true;
                IsValid = false;

                if (Required && !value.HasValue)
                    throw new DocSharePointColumnValidationException(Messages.SharePointFieldIsMandatory, this);

				BooleanValue = value;
				IsValid = true;
            }
            catch (Exception ex)
            {
                ValidationError = string.Format(Messages.SharePointUpdateColumnValidationError, Title, FieldType, TextValue, ex.Message);
				ValidationException = new DocSharePointColumnValidationException(ValidationError, this);
			}
        }

        internal void SetUserValue(List<FieldUserValue> value)
        {
            try
            {
                HasValue = true;
                IsValid = false;

                // A required user column needs at least one user. Null or an empty list is
                // rejected.
                if (Required && (value == null || value.Count <= 0))
                    throw new DocSharePointColumnValidationException(Messages.SharePointFieldIsMandatory, this);
                
				UserValues = value;
                IsValid = true;
            }
            catch (Exception ex)
            {
                ValidationError = string.Format(Messages.SharePointUpdateColumnValidationError, Title, FieldType, TextValue, ex.Message);
				ValidationException = new DocSharePointColumnValidationException(ValidationError, this);
			}
        }

		/// <summary>
		/// Gets the value of the column as an Object type.
		/// </summary>
		/// <returns>Object that represents the column value.</returns>
		public object GetValue()
		{
			// The stored validation error is thrown here, so an invalid value can never be read.
			if (!IsValid)
				throw new DocSharePointColumnValidationException(ValidationError, this, ValidationException);

			object value = null;
			switch (FieldType)
			{
				case DocSharePointFieldType.Integer:
					if (IntegerValue != null)
						value = IntegerValue.Value;
					break;
				case DocSharePointFieldType.Text:
				case DocSharePointFieldType.Note:
				case DocSharePointFieldType.Lookup:
					value = TextValue;
					break;
				case DocSharePointFieldType.DateTime:
					if (DateTimeValue != null)
						value = DateTimeValue.Value;
					break;
				case DocSharePointFieldType.Choice:
					// Count() enumerates the sequence. ChoiceValue is a List when set by text
					// parsing.
					if (ChoiceValue != null && ChoiceValue.Count() > 0)
						value = ChoiceValue.FirstOrDefault();
					else
						value = null;
					break;
				case DocSharePointFieldType.MultiChoice:
					// Two or more choices return a list. A single choice returns a plain string,
					// and none returns null.
					if (ChoiceValue != null && ChoiceValue.Count() > 1)
						value = ChoiceValue.ToList();
					else if (ChoiceValue != null && ChoiceValue.Count() > 0)
						value = ChoiceValue.FirstOrDefault();
					else
						value = null;
					break;
				case DocSharePointFieldType.Boolean:
					if (BooleanValue != null)
						value = BooleanValue.Value;
					break;
				case DocSharePointFieldType.Number:
				case DocSharePointFieldType.Currency:
					if (NumberValue != null)
						value = NumberValue.Value;
					break;
				case DocSharePointFieldType.URL:
					value = UrlValue;
					break;
				case DocSharePointFieldType.User:
					// Returns an array, or null when no users are set.
					if (UserValues?.Count > 0)
						value = UserValues.ToArray();
					break;
				case DocSharePointFieldType.OutcomeChoice:
					value = TextValue;
					break;
				default:
					throw new DocSharePointException(string.Format(Messages.SharePointRequestedFieldNotSupportedForUpdate, Title, FieldType));
			}

            return value;
        }

        private void Reset()
        {
            TextValue = null;
            IntegerValue = null;
            NumberValue = null;
            BooleanValue = null;
            DateTimeValue = null;
            ChoiceValue = null;

            UrlValue = null;

            // UserValues starts as an empty list rather than null, because the User parsing branch
            // adds to it directly.
            UserValues = new List<FieldUserValue>();
        }

        private void SetTextToChoiceValues()
        {
            var choices = TextValue.Split(_semicolonSeparators, StringSplitOptions.RemoveEmptyEntries);
            var values = new List<string>();
            foreach (var ch in choices)
            {
                var choice = ch;
                int maxCountLimit = MaxLength;
                // MaxLength applies to each choice on its own, not to the joined text.
                if (choice.Length > maxCountLimit)
                    throw new DocSharePointColumnValidationException(string.Format(Messages.SharePointChoiceTextValueLimitReached, choice.Length, MaxLength), this);

                if (ChoiceFillInAllowed)
                    values.Add(choice);
                else
                {
                    // The match is an exact, case-sensitive comparison against the allowed
                    // choices.
                    if (AllowedChoices.Any(c => c.Equals(choice)))
                        values.Add(choice);
                    else
                    {
                        throw new DocSharePointColumnValidationException(string.Format(Messages.SharePointNotAllowedChoiceTextValue, choice,
                            string.Join("; ", AllowedChoices)), this);
                    }

                }
            }

            ChoiceValue = values;
        }

        /// <summary>
        /// Resolves a user or group token to a site-collection principal id, limited by the
        /// column's selection mode. Throws when the lookup gives no result. Any failure is
        /// rethrown wrapped, with the token in the message.
        /// </summary>
        private int GetUserIdFromSiteCollection(string userLoginNameOrEmailOrDisplayName)
        {
            try
            {
                // The web is loaded and the query executed before resolving, so the resolve call
                // gets a loaded web object.
                var context = _field.GetClientContext();
                var web = context.Web;
                context.Load(web);
                context.ExecuteQuery();

                PrincipalType principalType;
                switch (UserOptions.SelectionMode)
                {
                    case DocSharePointUserFieldSelectionMode.PeopleOnly:
                        principalType = PrincipalType.User;
                        break;
                    case DocSharePointUserFieldSelectionMode.PeopleAndGroups:
                        principalType = PrincipalType.SharePointGroup | PrincipalType.User;
                        break;
                    case DocSharePointUserFieldSelectionMode.GroupsOnly:
                        principalType = PrincipalType.SharePointGroup;
                        break;
                    default:
                        // Selection modes not listed here widen the search to this combined
                        // principal type mask instead of failing.
                        principalType = (PrincipalType)31;
                        break;
                }

                ClientResult<PrincipalInfo> info = Utility.ResolvePrincipal(context, web, userLoginNameOrEmailOrDisplayName, 
                                                                            principalType, PrincipalSource.UserInfoList, null,true);
                context.ExecuteQuery();

                if (info?.Value != null)
                {
                    if (info.Value.PrincipalType == PrincipalType.User || info.Value.PrincipalType == PrincipalType.SecurityGroup)
                    {
                        // A user or security group can resolve without a site id (id zero or
                        // less). EnsureUser then adds it to the site so a real id can be returned.
                        if (info.Value.PrincipalId <= 0)
                        {
                            var user = web.EnsureUser(info.Value.LoginName);
                            context.Load(user);
                            context.ExecuteQuery();
                            return user.Id;
                        }
                    }

                    return info.Value.PrincipalId;
                }
            }
            catch (Exception e)
            {
                throw new Exception(string.Format(Messages.SharePointUserOrGroupTokenNotFound, userLoginNameOrEmailOrDisplayName), e);
            }

            throw new Exception(string.Format(Messages.SharePointUserOrGroupTokenNotFound, userLoginNameOrEmailOrDisplayName));
        }
    }
}
