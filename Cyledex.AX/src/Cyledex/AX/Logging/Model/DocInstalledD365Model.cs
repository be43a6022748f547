/*
 * Describes an installed model by name, display name, publisher and version, and defines a list
 * type for such models. Each type renders itself as compact JSON through System.Text.Json. Both
 * keep the first serialized string in a field and return it on later calls.
 */
using System;
using System.Text.Json;

namespace Cyledex.AX.Logging.Model
{
    public class DocInstalledD365Model
    {
        private string name;
        private string displayName;
        private string publisher;
        private string version;

        /// <summary>
        /// An empty string means not yet serialized. The cache is never cleared, so property
        /// changes made after the first SerializeToJson call do not show in its result.
        /// </summary>
        private string serializedJson = string.Empty;

        public DocInstalledD365Model()
        { }
        public string Name
        {
            get => name;
            set => name = value;
        }
        public string DisplayName
        {
            get => displayName;
            set => displayName = value;
        }

        public string Publisher
        {
            get => publisher;
            set => publisher = value;
        }

        public string Version
        {
            get => version;
            set => version = value;
        }

        public string SerializeToJson() 
        {
            if (serializedJson == string.Empty) 
            { 
                // JsonIgnoreCondition.Never writes every public property even when it is null, on
                // a single line, e.g. {"Name":"X","DisplayName":null,...}.
                serializedJson = JsonSerializer.Serialize(this, typeof(DocInstalledD365Model), new JsonSerializerOptions()
                {
                    DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.Never,
                    WriteIndented = false,
                });
            }

            return serializedJson;
        }
    }

    public class DocInstalledD365ModelCollection : Cyledex.AX.Framework.Collections.DocList<DocInstalledD365Model>
    {
        /// <summary>
        /// Follows the same cache rule as the model: the first result is returned on every later
        /// call, whatever the list holds by then.
        /// </summary>
        private string serializedJson = string.Empty;
        public DocInstalledD365ModelCollection()
        { }
        public string SerializeToJson()
        {
            if (serializedJson == string.Empty)
            {
                serializedJson = JsonSerializer.Serialize(this, typeof(DocInstalledD365ModelCollection), new JsonSerializerOptions()
                {
                    DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.Never,
                    WriteIndented = false,
                });
            }

            return serializedJson;
        }
    }
}
