using System;
using System.Collections.Generic;
using System.Linq;

namespace Cyledex.Documents.Reporting
{
	/// <summary>Class that only contains this documentation for this "empty" namespace</summary>
	class _NamespaceDoc
	{
	}

    /// <summary>
    /// Represents result of document generation for result verification and logging purpose.
    /// </summary>
	public class DocumentGenerationResult
    {
        private bool _succeeded;
        private IEnumerable<Error> _errors;

        /// <summary>
        /// Only code in this assembly can create a result. The errors list is stored as given, so
        /// later changes the caller makes to that list show through Errors and HasErrors.
        /// </summary>
        internal DocumentGenerationResult(bool succeeded, IList<Error> errors)
        {
            SetSucceeded(succeeded);
            SetErrors(errors);
        }

        /// <summary>
        /// Gets whether document generation has succeeded.
        /// </summary>
		public bool Succeeded
        {
            get { return _succeeded; }
        }

        private void SetSucceeded(bool val)
        {
            _succeeded = val;
        }

        /// <summary>
        /// Gets whether the generated document has any errors.
        /// </summary>
        public bool HasErrors
        {
            // This re-counts Errors on every call and throws ArgumentNullException when the result
            // was built with a null list.
            get { return Errors.Count() > 0; }
        }

        /// <summary>
        /// Gets generation errors if any.
        /// </summary>
        public IEnumerable<Error> Errors
        {
            get { return _errors; }
        }

        private void SetErrors(IEnumerable<Error> val)
        {
            _errors = val;
        }
    }
}
