using System;
using System.Collections.Generic;
using System.Globalization;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Storage.SharePoint.Exceptions;

namespace Cyledex.AX.Storage.SharePoint
{
    /// <summary>
    /// The proxy's helpers its other parts call: the pending-request guard and the readers of a
    /// search result row.
    /// </summary>
    public partial class DocSharePointProxy
    {
        private void GuardForPendingRequest()
        {
            if (_clientContext.HasPendingRequest)
                throw new DocSharePointException(Messages.SharePointPendingRequestError);
        }

        private static string GetStringValue(string key, IDictionary<string, object> row) =>
            row.TryGetValue(key, out object value) ? Convert.ToString(value, CultureInfo.InvariantCulture) ?? "" : "";

        private static bool GetBoolValue(string key, IDictionary<string, object> row) =>
            bool.TryParse(GetStringValue(key, row), out bool value) && value;

        private static int GetIntValue(string key, IDictionary<string, object> row) =>
            int.TryParse(GetStringValue(key, row), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : 0;

        private static DateTime? GetDateTimeValue(string key, IDictionary<string, object> row) =>
            row.TryGetValue(key, out object value) && value is DateTime date ? date
            : DateTime.TryParse(GetStringValue(key, row), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out DateTime parsed) ? parsed : (DateTime?)null;
    }
}
