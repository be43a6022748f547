/*
 * Carries the outcome of one file operation, where internal code stores a file and/or an
 * exception. IsSuccess is true only when a file is present and no exception was recorded.
 */
using System;

namespace Cyledex.AX.Storage.SharePoint.Model
{
    public class DocSharePointFileResult
    {
        private DocSharePointFile _file;
        private Exception _exception;

        public bool IsSuccess => File != null && Exception == null;

        public DocSharePointFile File => _file;
        
        internal void SetFile(DocSharePointFile file)
        {
            _file = file;
        }

        public Exception Exception => _exception;

        internal void SetException(Exception exception)
        {
            _exception = exception;
        }
    }
}
