// Moved out of NativeGdi.cs (then named Reporting.cs, a documents-side file): nothing calls this parser, and it needs
// System.Text.Json and the License, LicensePart and LicenseType (CommercialStandard, ...) types,
// none of which are in the sources. The file is kept out of the build (see the project file).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

#nullable enable
internal static class JsonLicenseParser
{
    public static Dictionary<string, License> ParseLicenses(JsonDocument document)
    {
        // The root must be a JSON object; an array or scalar root is rejected before any lookup,
        // so the error names the root kind rather than a missing property.
        if (document.RootElement.ValueKind != JsonValueKind.Object)
        {
            throw new JsonException("Wrong type of the root element: " + JsonValueKind.Object +
                                    " (Object) expected, got "
                                    + document.RootElement.ValueKind);
        }

        // "Licenses" must hold an array, since GetObject accepts only JsonValueKind.Array. An
        // empty array, or one where no entry has a ProductCode, leaves the dictionary empty and
        // fails below.
        Dictionary<string, License> dictionary = DeserializeLicenses(GetObject("Licenses", document.RootElement));
        if (!dictionary.Any())
        {
            throw new Exception("Empty \"Licenses\" abject.");
        }

        return dictionary;
    }

    private static Dictionary<string, License> DeserializeLicenses(JsonElement licenses)
    {
        Dictionary<string, License> result = new Dictionary<string, License>();
        // Entries without a ProductCode property are skipped silently, not reported. Every kept
        // entry must carry all required fields, or deserializing it throws.
        foreach (JsonElement element in Enumerable.Where(licenses.EnumerateArray(),
                     item => item.TryGetProperty("ProductCode", out _)))
        {
            License license = DeserializeLicense(element);
            // Dictionary.Add throws ArgumentException when two licences produce the same Key(), so
            // duplicates fail the whole parse instead of overwriting.
            result.Add(license.Key(), license);
        }

        return result;
    }

    private static License DeserializeLicense(JsonElement license)
    {
        string productCode = GetString("ProductCode", license);
        string name = GetString("Name", license);
        string company = GetString("Company", license);
        string email = GetString("Email", license);
        string guidForProductVersion = GetString("GuidForProductVersion", license);
        // A missing "Optional" reads as false. A present value that is not a JSON true or false
        // makes GetBoolean throw InvalidOperationException.
        bool flag = GetBool("Optional", license);
        // "Types" must be an array as well; it may be empty, giving a licence with no parts.
        IReadOnlyCollection<LicensePart> parts = DeserializeParts(GetObject("Types", license));
        return new License(productCode, name, company, email, guidForProductVersion, flag, parts);
    }

    private static IReadOnlyCollection<LicensePart> DeserializeParts(JsonElement licenseParts)
    {
        List<LicensePart> list = new List<LicensePart>();
        foreach (JsonElement item in licenseParts.EnumerateArray())
        {
            bool isDefault = GetBool("Default", item);
            LicenseType licenseType = ParseLicenseType("Type", item);
            bool isFreeEvalution = GetBool("IsFreeEvalution", item);
            // The count is required. It accepts a JSON number or a numeric string, so "5" and 5
            // both give 5. A fractional or out-of-range number makes GetInt32 throw.
            int evalutionUsages = GetInt("EvalutionUsages", item);
            bool isExpirationDate = GetBool("IsExpirationDate", item);
            // The property name comes from the resource table. Like the other flags, a missing
            // property reads as false.
            bool additionalFlag = GetBool(ResourceStrings2.DecodeString(1197406155), item);
            // HashKey may be absent and then becomes null. An explicit JSON null is not a String
            // kind, so it throws instead of becoming null.
            string? hashKey = GetStringOptional("HashKey", item);
            list.Add(new LicensePart(isDefault, licenseType, isFreeEvalution, evalutionUsages, isExpirationDate,
                additionalFlag, hashKey));
        }

        return list;
    }

    private static LicenseType ParseLicenseType(string key, JsonElement element)
    {
        string @string = GetString(key, element);
        // Matching is exact and case-sensitive. The two "Commercial" names contain a space and
        // "SelfCommercialProfessional" does not. Any other text, including a different case,
        // throws.
        switch (@string)
        {
            case "Commercial Standard":
                return LicenseType.CommercialStandard;
            case "Commercial Professional":
                return LicenseType.CommercialProfessional;
            case "SelfCommercialProfessional":
                return LicenseType.SelfCommercialProfessional;
            case "Trial":
                return LicenseType.Trial;
            default:
                throw new Exception("Unknown license type: " + @string);
        }
    }

    private static JsonElement GetObject(string key, JsonElement element)
    {
        JsonElement value = GetObjectRequired(key, element);
        // Only arrays pass this check; an object value is rejected with the same message format as
        // the other type checks.
        if (value.ValueKind != JsonValueKind.Array)
        {
            throw new JsonException(string.Format("Invalid type of \"{0}\": expected a {1}, got a {2}.", key,
                JsonValueKind.Array, value.ValueKind));
        }

        return value;
    }

    private static JsonElement GetObjectRequired(string key, JsonElement element)
    {
        // Presence is checked separately from type, so a missing key and a wrongly typed key give
        // different messages.
        JsonElement? objectOptional = TryGetObjectOptional(key, element);
        if (!objectOptional.HasValue)
        {
            throw new JsonException(key + " property not found.");
        }

        return objectOptional.GetValueOrDefault();
    }

    private static JsonElement? TryGetObjectOptional(string key, JsonElement element)
    {
        if (element.TryGetProperty(key, out var value))
        {
            return value;
        }

        return null;
    }

    private static string GetString(string key, JsonElement element)
    {
        JsonElement value = GetObjectRequired(key, element);
        if (value.ValueKind != JsonValueKind.String)
        {
            throw new JsonException(string.Format("Invalid type of \"{0}\": expected a {1}, got a {2}.", key,
                JsonValueKind.String, value.ValueKind));
        }

        // A String-kind element never yields null here; the fallback only keeps the non-nullable
        // return type honest.
        return value.GetString() ?? throw new JsonException(key + " property not found.");
    }

    private static string? GetStringOptional(string key, JsonElement element)
    {
        JsonElement? jsonElement = TryGetObjectOptional(key, element);
        if (jsonElement.HasValue && jsonElement.Value.ValueKind != JsonValueKind.String)
        {
            throw new JsonException(string.Format("Invalid type of \"{0}\": expected a {1}, got a {2}.", key,
                JsonValueKind.String, jsonElement.Value.ValueKind));
        }

        // Returns null only when the property is absent.
        return jsonElement?.GetString();
    }

    private static int GetInt(string key, JsonElement element)
    {
        int? intOptional = TryGetIntOptional(key, element);
        if (!intOptional.HasValue)
        {
            throw new JsonException(key + " property not found.");
        }

        return intOptional!.Value;
    }

    private static int? TryGetIntOptional(string key, JsonElement element)
    {
        JsonElement? jsonElement = TryGetObjectOptional(key, element);
        if (!jsonElement.HasValue)
        {
            return null;
        }

        if (jsonElement.Value.ValueKind == JsonValueKind.Number)
        {
            return jsonElement.Value.GetInt32();
        }

        if (jsonElement.Value.ValueKind == JsonValueKind.String)
        {
            string? @string = jsonElement.Value.GetString();
            int result;

            // Parsing uses int.TryParse with the current culture; text that does not parse throws
            // with the raw value in the message.
            if (@string != null && int.TryParse(@string, out result))
            {
                return result;
            }

            throw new JsonException("Cannot convert \"" + @string + "\" to " + typeof(int).FullName + ".");
        }

        throw new JsonException(string.Format("Invalid type of \"{0}\": expected a {1}, got a {2}.", key,
            JsonValueKind.Number, jsonElement.Value.ValueKind));
    }

    private static bool GetBool(string key, JsonElement element)
    {
        JsonElement? jsonElement = TryGetObjectOptional(key, element);
        if (!jsonElement.HasValue)
        {
            return false;
        }

        return jsonElement!.Value.GetBoolean();
    }
}
