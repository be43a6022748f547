using Cyledex.Dml;
using Cyledex.ReportingServices.Data;
using Cyledex.CyledexTypeSystem.Metadata;

namespace Cyledex.ReportingServices.Programming.Commands
{
    /// <summary>
    /// An abstract command that can provide multiple query results.
    /// </summary>
    public abstract class MultiResultCommand : ExecutionNode
    {
        /// <summary>
        /// Owned by this command and set once in the constructor; the collection object is never
        /// replaced.
        /// </summary>
        private ManagedCollection<Result> _results;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiResultCommand"/> class.
        /// </summary>
        public MultiResultCommand()
        {
            _results = new ManagedCollection<Result>(this);
        }

        /// <summary>
        /// Gets the collection of results.
        /// </summary>
        public ManagedCollection<Result> Results
        {
            get { return _results; }
        }
    }
}
