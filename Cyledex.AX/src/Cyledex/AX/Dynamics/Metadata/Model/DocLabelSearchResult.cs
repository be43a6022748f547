using System;
using System.Diagnostics.CodeAnalysis;
using Cyledex.AX.Framework.Extensions;

namespace Cyledex.AX.Dynamics.Metadata.Model
{
   /// <summary>
   /// Represents the result from a label file search operation.
   /// </summary>
   public class DocLabelSearchResult
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="DocLabelSearchResult" /> class.
      /// </summary>
      [SuppressMessage("Ensures compatibility SonarQube's PowerShell plugin", "S1699:Constructors should only call non-overridable methods", Justification = "Internal method call does not call virtual method")]
      public DocLabelSearchResult()
      {
         // The counters start at zero so a search that processes nothing still reports valid
         // totals of zero.
         TotalModelsProcessed = 0;
         TotalLabelFilesProcessed = 0;
         TotalLabelsProcessed = 0;
         LabelFileLoadFailureCount = 0;
         // The collection is created up front, so FoundLabels is never null even when no label
         // matched.
         FoundLabels = new DocLabelCollection();
         HasMoreResults = false;
         // The elapsed time stays null until a search finishes; a null value means no time was
         // recorded.
         SearchElapsedTime = null;
         // A result counts as successful until a failure is recorded, so a search with no errors
         // needs no extra step to mark success.
         SearchSucceeded = true;
         // The message is an empty string rather than null, so callers can read it without a null
         // check even on success.
         ErrorMessage = string.Empty;
      }

      /// <summary>
      /// Gets total number of models with label files been processed.
      /// </summary>
      /// <value>Total number of models.</value>
      public int TotalModelsProcessed { get; internal set; }

      /// <summary>
      /// Gets total number of label files been processed.
      /// </summary>
      /// <value>Total number of label files.</value>
      public int TotalLabelFilesProcessed { get; internal set; }

      /// <summary>
      /// Gets total number of labels found in the already processed label files.
      /// </summary>
      /// <value>Total number labels.</value>
      public int TotalLabelsProcessed { get; internal set; }

      /// <summary>
      /// Gets number label files enumerated or attempted to load, but failed.
      /// </summary>
      /// <value>Number of label files.</value>
      public int LabelFileLoadFailureCount { get; internal set; }

      /// <summary>
      /// Gets the elapsed time for search operation execution.
      /// </summary>
      /// <value>Time interval.</value>
      /// <remarks>Valid only if <see cref="HasMoreResults" /> is <b>false</b>.</remarks>
      public TimeSpan? SearchElapsedTime { get; internal set; }

      /// <summary>
      /// Gets a value indicating whether the search yielded matching labels that were not included
      /// in the <see cref="FoundLabels" /> collection.
      /// </summary>
      /// <value><b>true</b> is there are more matching labels, or <b>false</b> otherwise.</value>
      public bool HasMoreResults { get; internal set; }

      /// <summary>
      /// Gets a collection of matching labels found.
      /// </summary>
      /// <value>The collection of found labels.</value>
      public DocLabelCollection FoundLabels { get; internal set; }

      /// <summary>
      /// Gets a value indicating whether the search operation succeeded or not.
      /// </summary>
      /// <value><b>true</b> is the search completed successfully, or <b>false</b> otherwise.</value>
      public bool SearchSucceeded { get; internal set; }

      /// <summary>
      /// Gets the error message in case of failure.
      /// </summary>
      /// <value>The error message.</value>
      /// <remarks>Valid only if <see cref="SearchSucceeded" /> is <b>false</b>.</remarks>
      public string ErrorMessage { get; internal set; }
   }
}
