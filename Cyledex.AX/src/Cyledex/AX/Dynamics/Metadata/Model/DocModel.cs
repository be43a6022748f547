using System;

namespace Cyledex.AX.Dynamics.Metadata.Model
{
   /// <summary>
   /// Represents an MorphX model (package) in a Microsoft Dynamics 365 for Finance and Operations or
   /// Microsoft Dynamics Client environment.
   /// </summary>
   public class DocModel
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="DocModel" /> class.
      /// </summary>
      /// <param name="id">The model ID.</param>
      /// <param name="solutionId">The solution ID.</param>
      /// <param name="name">The name of the model.</param>
      /// <param name="displayName">The display name of the model.</param>
      /// <param name="description">The description of the model.</param>
      /// <param name="module">The name of the module to which the model belongs.</param>
      /// <param name="publisher">The name of the publisher of the model.</param>
      /// <param name="disabled">An indicator whether the model is disabled or enabled.</param>
      /// <param name="isVersionSpecified">An indicator whether a version has been specified for this model.</param>
      /// <param name="versionMajor">The major version number of the model.</param>
      /// <param name="versionMinor">The minor version number of the model.</param>
      /// <param name="versionBuild">The build version number of the model.</param>
      /// <param name="versionRevision">The revision version number of the model.</param>
      public DocModel(
         int id,
         Guid solutionId,
         string name,
         string displayName,
         string description,
         string module,
         string publisher,
         bool disabled,
         bool isVersionSpecified,
         int versionMajor,
         int versionMinor,
         int versionBuild,
         int versionRevision)
      {
         // Values are stored as given, with no checks. A null name, or a negative or zero version
         // part, is accepted here.
         Id = id;
         SolutionId = solutionId;
         Name = name;
         DisplayName = displayName;
         Description = description;
         Module = module;
         Publisher = publisher;
         Disabled = disabled;
         // The four version numbers are only meaningful when this flag is true. When it is false
         // they hold whatever the caller passed, often zeros.
         IsVersionSpecified = isVersionSpecified;
         VersionMajor = versionMajor;
         VersionMinor = versionMinor;
         VersionBuild = versionBuild;
         VersionRevision = versionRevision;
      }

      /// <summary>
      /// Gets or sets the ID.
      /// </summary>
      /// <value>The ID.</value>
      public int Id { get; set; }

      /// <summary>
      /// Gets or sets the solution ID.
      /// </summary>
      /// <value>The solution ID.</value>
      public Guid SolutionId { get; set; }

      /// <summary>
      /// Gets or sets the name of the model.
      /// </summary>
      /// <value>The name of the model.</value>
      public string Name { get; set; }

      /// <summary>
      /// Gets or sets the display name of the model.
      /// </summary>
      /// <value>The display name of the model.</value>
      public string DisplayName { get; set; }

      /// <summary>
      /// Gets or sets the description of the model.
      /// </summary>
      /// <value>The description of the model.</value>
      public string Description { get; set; }

      /// <summary>
      /// Gets or sets the name of the module to which the model belongs.
      /// </summary>
      /// <value>The name of the module.</value>
      public string Module { get; set; }

      /// <summary>
      /// Gets or sets the name of the publisher of the model.
      /// </summary>
      /// <value>The name of the publisher.</value>
      public string Publisher { get; set; }

      /// <summary>
      /// An indicator whether the model is disabled or enabled.
      /// </summary>
      /// <value><b>true</b> if the model is disabled; otherwise, <b>false</b>.</value>
      public bool Disabled { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether a version has been specified for this model.
      /// </summary>
      /// <value><b>true</b> if a version has been specified; otherwise, <b>false</b>.</value>
      public bool IsVersionSpecified { get; set; }

      /// <summary>
      /// Gets or sets the major version number of the model.
      /// </summary>
      /// <value>The major version number.</value>
      public int VersionMajor { get; set; }

      /// <summary>
      /// Gets or sets the minor version number of the model.
      /// </summary>
      /// <value>The minor version number.</value>
      public int VersionMinor { get; set; }

      /// <summary>
      /// Gets or sets the build version number of the model.
      /// </summary>
      /// <value>The build version number.</value>
      public int VersionBuild { get; set; }

      /// <summary>
      /// Gets or sets the revision version number of the model.
      /// </summary>
      /// <value>The revision version number.</value>
      public int VersionRevision { get; set; }
   }
}
