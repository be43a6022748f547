namespace Cyledex.AX.Dynamics.Metadata.Model
{
    /// <summary>
    /// Class that defines options for searching in label file. 
    /// </summary>
    public class DocLabelSearchOptions
    {
        /// <summary>
        /// The defaults are set in the constructor through the property setters, so they pass
        /// through the same clamping as later assignments.
        /// </summary>
        private string _searchText;
        private DocLabelFindOptions _findOption;
        private System.Collections.Generic.List<string> _languages;
        private int _maximumNumberOfResults;
        private int _maxDegreeOfParallelism;
        private DocLabelFileType _labelFormatSource;

        /// <summary>
        /// This field is internal and starts at 120, so code in the same assembly can set it
        /// directly and skip the clamp in MaxSearchTimeoutInSeconds.
        /// </summary>
        internal int _maxSearchTimeoutInSeconds = 120;
        private const int MaxAllowedWaitingTime = 120;
        public DocLabelSearchOptions()
        {
            SearchText = string.Empty;
            FindOptions = DocLabelFindOptions.Contains;
            Languages = new System.Collections.Generic.List<string>();
            // The default of 10000 lies inside the clamped range of 1 to 100000.
            MaximumNumberOfResults = 10000;
            // The default uses every logical processor, which is also the upper bound the setter
            // enforces.
            MaxDegreeOfParallelism = System.Environment.ProcessorCount;
            PreferredLabelFormatSource = DocLabelFileType.Binary;
            MaxSearchTimeoutInSeconds = 120;
        }

        /// <summary>
        /// Gets or sets the SearchText property of the DocLabelSearchOptions. Example: "Invoice".
        /// </summary>
        public string SearchText
        {
            get { return _searchText; } set { _searchText = value; }
        }

        /// <summary>
        /// Gets or sets the DocLabelFindOptions property of the DocLabelSearchOptions.
        /// </summary>
        public DocLabelFindOptions FindOptions { get => _findOption; set => _findOption = value; }

        /// <summary>
        /// Gets or sets the result languages property of the DocLabelSearchOptions. Example: "en-us", "en-ie".
        /// </summary>
        public System.Collections.Generic.List<string> Languages
        {
            get { return _languages; } set { _languages = value; }
        }

        /// <summary>
        /// Gets or sets the maximum number of discovered labels.
        /// </summary>
        /// <remarks><x:value type="System.Int32" includeSamples="false">10000</x:value></remarks>
        public int MaximumNumberOfResults
        {
            get { return _maximumNumberOfResults; }
            set
            {
                // Values are clamped rather than rejected, so 0 becomes 1 and 250000 becomes
                // 100000.
                if (value < 1)
                {
                    _maximumNumberOfResults = 1;
                }
                else if (value > 100000)
                {
                    _maximumNumberOfResults = 100000;
                }
                else
                {
                    _maximumNumberOfResults = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of threads to be used during label searching.
        /// </summary>
        /// <remarks><x:value type="System.Int32" includeSamples="false">System.Environment.ProcessorCount</x:value></remarks>
        public int MaxDegreeOfParallelism
        {
            get { return _maxDegreeOfParallelism; }
            set
            {
                // Values below 1 become 1 and values above the processor count become that count;
                // on an eight-processor machine 16 is stored as 8.
                if (value < 1)
                {
                    _maxDegreeOfParallelism = 1;
                }
                else if (value > System.Environment.ProcessorCount)
                {
                    _maxDegreeOfParallelism = System.Environment.ProcessorCount;
                }
                else
                {
                    _maxDegreeOfParallelism = value;
                }
            }
        }

        /// <summary>
        ///  Specifies the maximum time, in seconds, to wait for the search to complete.
        /// </summary>
        public int MaxSearchTimeoutInSeconds
        {
            get { return _maxSearchTimeoutInSeconds; }
            set
            {
                // A zero or negative timeout falls back to the 120-second maximum rather than to
                // 1, so an unset or invalid value means the longest wait.
                if (value < 1)
                {
                    _maxSearchTimeoutInSeconds = MaxAllowedWaitingTime;
                }
                else if (value > MaxAllowedWaitingTime)
                {
                    // Any larger value is capped, so 300 is stored as 120.
                    _maxSearchTimeoutInSeconds = MaxAllowedWaitingTime;
                }
                else
                {
                    _maxSearchTimeoutInSeconds = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the preferred source format of the labels.
        /// </summary>
        /// <remarks><x:value type="Cyledex.AX.Dynamics.Metadata.Model.DocLabelFileType" includeSamples="false">Binary</x:value></remarks>
        public DocLabelFileType PreferredLabelFormatSource
        {
            get { return _labelFormatSource; }
            set { _labelFormatSource = value; }
        }
    }
}
