/*
 * Searches the label files of every model in the packages folder for labels that match a text,
 * within limits on time, result count and parallelism. FindLabels admits at most two searches at
 * once through a semaphore shared by all instances. The internal method then resolves and checks
 * the metadata directory, orders the models by name, and for each model loads its label files and
 * filters them by language before reading them in parallel. Worker threads merge matches, counters
 * and status into one result object under a static lock, and stop the loop once the result cap or
 * the time limit is reached. The collected labels are finally sorted by model, label ID and
 * language.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Cyledex.AX.Dynamics.Metadata.Model;
using Cyledex.AX.Framework.Collections;
using Cyledex.AX.ResourceFiles.Localization;
using Cyledex.AX.Runtime.Infrastructure.Dynamics.Metadata;

namespace Cyledex.AX.Dynamics.Metadata
{
    public class DocLabelService
    {
        private readonly IDocMetadataService _metadataService;

        /// <summary>
        /// Rejects a null service here, so the search methods can use _metadataService without
        /// checking it.
        /// </summary>
        public DocLabelService(IDocMetadataService metadataService)
        {
            _metadataService = metadataService ?? throw new ArgumentNullException(nameof(metadataService));
        }

        // Lock object to prevent concurrent search operations to use the same executionResult accumulator
        static readonly object SearchOperationLockObject = new object();

        // Load control - 2 concurrency depth at any moment of time
        private static readonly SemaphoreSlim _rateLimiter = new SemaphoreSlim(2, 2);

        /// <summary>
        /// Blocks the calling thread until one of the two slots is free; the semaphore is static,
        /// so the limit covers every instance, not just this one. Passing null runs the search with
        /// default options.
        /// </summary>
        public DocLabelSearchResult FindLabels(DocLabelSearchOptions searchOptions = null)
        {
            _rateLimiter.Wait();

            try
            {
                return FindLabelsInternal(searchOptions);
            }
            finally
            {
                // Runs even when the search throws, for example from GetLabelFiles or from a label
                // reader inside the parallel loop, whose exceptions are not caught, so a failed
                // call never keeps a slot.
                _rateLimiter.Release();
            }
        }

        /// <summary>
        /// Returns early with SearchSucceeded false on directory or model problems; otherwise it
        /// returns a result whose flags and counters show how far the search got.
        /// </summary>
        private DocLabelSearchResult FindLabelsInternal(DocLabelSearchOptions searchOptions)
        {
            // Starts as a success; every failure below clears the flag, and nothing sets it back
            // to true.
            DocLabelSearchResult executionResult = new DocLabelSearchResult { SearchSucceeded = true };

            // One stopwatch times the whole search; its elapsed time is checked against
            // MaxSearchTimeoutInSeconds before each model and after each file, and is reported at
            // the end.
            Stopwatch sw = Stopwatch.StartNew();

            searchOptions = searchOptions ?? new DocLabelSearchOptions();

            // Determine the directory where the metadata is stored
            string metadataDirectory;
            try
            {
                // Any failure to get the packages folder, or a folder that is empty or absent,
                // ends the search with SearchSucceeded false and a logged message instead of an
                // exception.
                metadataDirectory = _metadataService.GetEnvironmentPackagesLocalFolder();
            }
            catch (Exception ex)
            {
                executionResult.ErrorMessage = string.Format(Messages.LabelServiceMetadataDirectoryRetrievalFailed, ex.Message);
                executionResult.SearchSucceeded = false;
                return executionResult;
            }

            if (string.IsNullOrEmpty(metadataDirectory))
            {
                executionResult.ErrorMessage = Messages.LabelServiceMetadataDirectoryIsNullOrEmpty;
                executionResult.SearchSucceeded = false;
                return executionResult;
            }

            if (!Directory.Exists(metadataDirectory))
            {
                executionResult.ErrorMessage = string.Format(Messages.LabelServiceMetadataDirectoryDoesNotExist, metadataDirectory);
                executionResult.SearchSucceeded = false;
                return executionResult;
            }

            DocModelCollection models;

            try
            {
                // Failing to list the models also ends the search with SearchSucceeded false, and a
                // null result is reported the same way.
                models = _metadataService.GetModels();
                if (models == null)
                {
                    executionResult.ErrorMessage = string.Format(Messages.LabelServiceModelRetrievalFailed, "Models are null");
                    executionResult.SearchSucceeded = false;
                    return executionResult;
                }

                var modelsList = new List<DocModel>();
                // Sorting by name makes the model order repeatable between calls, and so also
                // which models are reached before a time or result limit.
                modelsList.AddRange(models.OrderBy(d => d.Name));
                models = new DocModelCollection(modelsList);
            }
            catch (Exception ex)
            {
                executionResult.ErrorMessage = string.Format(Messages.LabelServiceModelRetrievalFailed, ex.Message);
                executionResult.SearchSucceeded = false;
                return executionResult;
            }

            foreach (DocModel model in models)
            {
                // The limit is checked only between models and between files, so one slow file
                // read can run past it. For example, with a limit of 30 and 31.2 seconds elapsed,
                // the next model is not started and HasMoreResults tells the caller the search was
                // cut short.
                TimeSpan searchOperationTime = sw.Elapsed;
                if (searchOperationTime.TotalSeconds > searchOptions.MaxSearchTimeoutInSeconds)
                {
                    executionResult.ErrorMessage = string.Format(Messages.LabelServiceSearchOperationExceededMaxAllowedTime, searchOptions.MaxSearchTimeoutInSeconds);
                    executionResult.SearchSucceeded = false;
                    executionResult.HasMoreResults = true;
                    break;
                }

                // The model is counted before its files are read, so a model cut short by a limit
                // still counts as processed.
                executionResult.TotalModelsProcessed++;

                // A null list is treated as a model with no label files; sorting the paths fixes
                // the load order of files within a model.
                var labelFilePaths = _metadataService.GetLabelFiles(model.Name) ?? new DocStringCollection();
                labelFilePaths.Sort();

                var allLabelFiles = new List<DocLabelFile>();

                // 1. Retrieve and filter ALL label files first
                foreach (var labelFilePath in labelFilePaths)
                {
                    DocLabelFile labelFile;
                    try
                    {
                        labelFile = _metadataService.GetLabelFile(labelFilePath);
                    }
                    catch
                    {
                        // A file that cannot be loaded counts as processed and as a failure, and
                        // clears SearchSucceeded. The search goes on with the next file, so partial
                        // results are still returned.
                        executionResult.LabelFileLoadFailureCount++;
                        executionResult.TotalLabelFilesProcessed++;
                        executionResult.SearchSucceeded = false;
                        continue;
                    }

                    // An empty Languages list keeps every file; otherwise the file's language must
                    // be in the list, ignoring case, so "en-US" matches "en-us". Files skipped
                    // here are not counted as processed.
                    if (searchOptions.Languages.Count > 0 && !searchOptions.Languages.Contains(labelFile.Language, StringComparer.OrdinalIgnoreCase))
                        continue;
                    
                    allLabelFiles.Add(labelFile);
                }

                // 2. Process ALL label files in parallel with control over parallelism level
                var tokenSource = new CancellationTokenSource();

                try
                {
                    CancellationToken token = tokenSource.Token;

                    // Each model gets its own parallel loop, so files of different models are
                    // never read at the same time, and the next model starts only after every file
                    // of this one has finished.
                    var parallelOptions = new ParallelOptions { MaxDegreeOfParallelism = searchOptions.MaxDegreeOfParallelism, CancellationToken = token };
                    Parallel.ForEach(allLabelFiles, parallelOptions, (labelFile, state) => 
                    { 
                        // Step 1: Retrieve matching labels from label file
                        List<DocLabel> theLabelsFound;
                        bool canProcess;
                        // The preferred source is read first and the other format is the fallback,
                        // so a file fails only when neither reader succeeds.
                        if (searchOptions.PreferredLabelFormatSource == DocLabelFileType.Text)
                        {
                            canProcess = LabelReader.TryReadFromLabelFile(metadataDirectory, model, labelFile, out theLabelsFound) || LabelReader.TryReadFromResources(metadataDirectory, model, labelFile, out theLabelsFound);
                        }
                        else
                        {
                            canProcess = LabelReader.TryReadFromResources(metadataDirectory, model, labelFile, out theLabelsFound) || LabelReader.TryReadFromLabelFile(metadataDirectory, model, labelFile, out theLabelsFound);
                        }

                        // An unreadable file counts as processed and as failed and adds no labels;
                        // the other files keep running.
                        if (!canProcess)
                        {
                            lock (SearchOperationLockObject)
                            {
                                executionResult.LabelFileLoadFailureCount++;
                                executionResult.TotalLabelFilesProcessed++;
                                executionResult.SearchSucceeded = false;
                            }
                            return; 
                        }

                        // Step 2: Filter results by matching search text
                        var labelsFound = new List<DocLabel>();

                        // A null search text keeps every label in the file. A successful read that
                        // yields null adds nothing, but the file is still counted below.
                        if (searchOptions.SearchText == null && theLabelsFound != null)
                        {
                            labelsFound = theLabelsFound;
                        }

                        if ((theLabelsFound?.Count > 0) && searchOptions.SearchText != null)
                        {
                            for (int i = 0; i < theLabelsFound.Count; i++)
                            {
                                var labelFound = theLabelsFound[i];
                                if (labelFound == null) continue;

                                var labelId = labelFound.LabelId;
                                var labelText = labelFound.LabelText;

                                // Match label text (LabelId in case search text starts with @) with the search text
                                var findOptions = searchOptions.FindOptions;
                                var searchString = searchOptions.SearchText.Trim();
                                // The trimmed text is matched against the label ID and the label
                                // text; only when both fail and the text starts with "@" is the
                                // label's search ID also tried, so " @ABC " is matched as "@ABC".
                                if (findOptions.IsMatch(labelId, searchString) || findOptions.IsMatch(labelText, searchString))
                                {
                                    labelsFound.Add(labelFound);
                                }
                                else if (searchString.StartsWith("@"))
                                {
                                    if (findOptions.IsMatch(labelFound.ToLabelSearchID(), searchString))
                                        labelsFound.Add(labelFound);
                                }    
                            }
                        }
                        
                        // Step 3: Add found labels
                        //lock: the below code modifies non-thread-safe object - lock is required
                        lock (SearchOperationLockObject)
                        {
                            // Since labelsFound.Count is never negative, the second term is never
                            // larger than the first, so this is the room left under
                            // MaximumNumberOfResults. Example: a maximum of 100, with 95 labels
                            // found and 10 new matches, gives Max(5, -5) = 5.
                            int maxLabelsToAdd = Math.Max(searchOptions.MaximumNumberOfResults - executionResult.FoundLabels.Count, searchOptions.MaximumNumberOfResults - executionResult.FoundLabels.Count - labelsFound.Count);

                            if (labelsFound.Count > 0)
                            {
                                //add only available room for labels
                                if (maxLabelsToAdd > 0 && maxLabelsToAdd <= labelsFound.Count)
                                {
                                    // With room 5 and 10 matches, the first 5 are taken and
                                    // HasMoreResults is set; it is also set when the matches
                                    // exactly fill the room, as with 5 matches and room 5. Which
                                    // files fill the last places depends on thread timing.
                                    executionResult.FoundLabels.AddRange(labelsFound.Take(maxLabelsToAdd));
                                    executionResult.HasMoreResults = true;
                                }
                                //add all found labels
                                else if (maxLabelsToAdd > 0)
                                {
                                    // With room 5 and 3 matches, all 3 are added and the loop goes
                                    // on. When the room is zero or less nothing is added, but the
                                    // file is still counted below.
                                    executionResult.FoundLabels.AddRange(labelsFound);
                                }
                            }

                            // TotalLabelsProcessed counts every label read from the file, whether
                            // it matched or not.
                            executionResult.TotalLabelFilesProcessed++;
                            if (theLabelsFound != null)
                                executionResult.TotalLabelsProcessed += theLabelsFound.Count;

                            // Not all matching labels were probably retrieved, since search operation exceeded limit of retrieved labels
                            if (executionResult.HasMoreResults)
                            {
                                // Stop prevents new files from starting; iterations already
                                // running still finish and take this lock, where they add nothing
                                // once the room is used up.
                                state.Stop();
                            }

                            // This check runs after each file; setting HasMoreResults here also
                            // makes the model loop break once this Parallel.ForEach returns.
                            searchOperationTime = sw.Elapsed;
                            if (searchOperationTime.TotalSeconds > searchOptions.MaxSearchTimeoutInSeconds)
                            {
                                executionResult.ErrorMessage = string.Format(Messages.LabelServiceSearchOperationExceededMaxAllowedTime, searchOptions.MaxSearchTimeoutInSeconds);
                                executionResult.HasMoreResults = true;
                                executionResult.SearchSucceeded = false;

                                // Stop the parallel loop entirely, since search operation exceeded time limit
                                state.Stop();
                            }
                        }
                    });
                }
                finally
                {
                    tokenSource?.Dispose();
                }

                // HasMoreResults, from either the result cap or the time limit, skips all
                // remaining models.
                if (executionResult.HasMoreResults)
                {
                    break;
                }
            }

            if (executionResult.FoundLabels?.Count > 0)
            {
                try
                {
                    var foundLabelsList = new List<DocLabel>();
                    // Parallel threads append labels in no fixed order, so this sort fixes the
                    // output order: by model, then label ID, then language. Any exception while
                    // sorting is swallowed and leaves the collection in arrival order.
                    foundLabelsList.AddRange(executionResult.FoundLabels
                                             .AsParallel()
                                             .OrderBy(d => d.Model)
                                             .ThenBy(d => d.LabelId)
                                             .ThenBy(d => d.Language));

                    executionResult.FoundLabels = new DocLabelCollection(foundLabelsList);
                }
                catch { }
            }

            sw.Stop();

            // The elapsed time covers only the internal search, not the time spent waiting for the
            // semaphore in FindLabels.
            executionResult.SearchElapsedTime = sw.Elapsed;

            return executionResult;
        }
    }
}
