/*
 * Converts DateTime to and from a JSON string in one exact format. When universal time is on,
 * values are written as UTC and read back converted to local time.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Cyledex.AX.Framework.JsonConverters
{
    public class CustomDateTimeConverter : JsonConverter<DateTime>
    {
        private readonly string _format;
        private readonly bool _useUniversalTime;

        public CustomDateTimeConverter(string format = "yyyy-MM-ddTHH:mm:ss.fffffffZ", bool useUniversalTime = true)
        {
            _format = format;
            _useUniversalTime = useUniversalTime;
        }

        public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // With a null provider the current culture is used, and a string that does not match
            // _format exactly throws instead of parsing.
            var datetimeOffset = DateTime.ParseExact(reader.GetString(), _format, null);
            if (_useUniversalTime)
            {
                datetimeOffset = datetimeOffset.ToLocalTime();
            }


            return datetimeOffset;
        }

        public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options)
        {
            // Values are shifted to UTC before formatting, so the literal Z at the end of the
            // default format matches the written time.
            var _value = _useUniversalTime ? value.ToUniversalTime() : value;
            writer.WriteStringValue(_value.ToString(_format));
        }
    }
}
