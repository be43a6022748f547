using System;
using System.IO;

#nullable enable
namespace Cyledex.AX.Storage.File
{
    public class ZipFileEntry
    {
        private string? relativeName;

        public ZipFileEntry()
        {
            // Entries default to the local creation time unless the caller sets another one.
            CreatedDate = DateTime.Now;
        }
        
        public string? RelativeName
        {
            get => relativeName;
            set
            {
                relativeName = value;
                //set the name to '\' separator and remove slash from the beginning and the end of the string
                if (!string.IsNullOrEmpty(relativeName))
                {
                    // After this, "/docs/a.txt/" is stored as "docs\a.txt".
                    relativeName = relativeName.Replace('/', '\\');
                    relativeName = relativeName.Trim().TrimEnd('\\').TrimStart('\\');
                }
            }
        }
        public DateTime CreatedDate { get; set; }
        public Stream? Content { get; set; }
    }
}
