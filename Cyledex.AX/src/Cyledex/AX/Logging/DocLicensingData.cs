/*
 * Holds an event type and a string property bag, and copies both into a string dictionary the
 * caller supplies. The bag is created once in the constructor and has no public setter, so callers
 * fill it in place.
 */
using System.Collections.Generic;

namespace Cyledex.AX.Logging
{
    public class DocLicensingData
    {
        private string eventType;
        private DocEventTelemetryProperties customData;

        public DocLicensingData()
        {
            SetCustomData(new DocEventTelemetryProperties()); // this sets the private variable
        }

        public string EventType
        {
            get => eventType;
            set => eventType = value;
        }

        public DocEventTelemetryProperties CustomData
        {
            get => customData;
        }
        
        private void SetCustomData(DocEventTelemetryProperties value)
        {
            customData = value;
        }

        internal void AddToProperties(IDictionary<string, string> target)
        {
            // Add is used rather than the indexer. With a Dictionary target, a key that is already
            // present throws ArgumentException, and so does an EventType key inside the custom
            // data. Entries written before the throw stay in the target.
            target.Add("EventType", EventType);

            if (CustomData.GetProperties()?.Count > 0)
                foreach (KeyValuePair<string,string> item in CustomData.GetProperties())
                    target.Add(item.Key, item.Value);
        }

    }
}
