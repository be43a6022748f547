/*
 * Reads environment metadata: the local packages folder, the list of models, each model's label
 * files, and a single label file by name.
 */
using Cyledex.AX.Dynamics.Metadata.Model;
using Cyledex.AX.Framework.Collections;

namespace Cyledex.AX.Dynamics.Metadata
{
    public interface IDocMetadataService
    {
        string GetEnvironmentPackagesLocalFolder();

        DocModelCollection GetModels();

        DocStringCollection GetLabelFiles(string modelName);

        DocLabelFile GetLabelFile(string labelFile);
    }
}
