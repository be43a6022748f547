using System;
using System.Collections.Generic;
using System.Text;

namespace Cyledex.AX.Storage.Sftp;

/// <summary>
/// SFTP path encapsulating all related functionality to work with paths.
/// </summary>
internal readonly partial struct SftpPath: IEquatable<SftpPath>
{
    const char DirSeparator = '/';

    readonly string _path;
    
    /// <summary>
    /// Returns the bare normalized path.
    /// </summary>
    public string Path => _path;

    /// <summary>
    /// Returns true if the path equals only the directory separator character.
    /// </summary>
    public bool IsRoot => Path.Equals('/'.ToString());

    SftpPath(string path) => _path = path;

    /// <summary>
    /// Constructs a new <see cref="SftpPath"/>.
    /// </summary>
    /// <param name="path">Input directory or file path</param>
    /// <returns>A new instance of <see cref="SftpPath"/> storing a normalized path.</returns>
    public static SftpPath Create(string? path)
    {
        // A null path is treated as empty, so Create(null) and Create("") give the same empty
        // path, which is neither root nor absolute.
        path ??= string.Empty;
        path = SanitizePath(path);
        // Normalize collapses repeated separators and drops a trailing one, e.g. "//a///b/"
        // becomes "/a/b", so equal folders compare equal.
        path = Normalize(path);

        return new SftpPath(path);
    }

    /// <summary>
    /// Yields each prefix from the first part down to the full path, e.g. "/a/b/c" gives "/a",
    /// "/a/b", "/a/b/c"; the root itself is never yielded, and an empty or root path yields
    /// nothing.
    /// </summary>
    public IEnumerable<SftpPath> GetAncestorPaths()
    {
        (bool isAbsoluteParent, string[] pathParts) = SplitParts(Path);
        // Starting from "/" keeps every yielded ancestor absolute when the source path is.
        string newPath = isAbsoluteParent ? DirSeparator.ToString() : string.Empty;
        foreach (string pathPart in pathParts)
        {
            newPath = CombinePaths(newPath, pathPart);
            yield return Create(newPath);
        }
    }
    
    public SftpPath? DirectoryPath
    {
        get
        {
            // System.IO.Path may return backslash separators; passing the result through Create
            // turns "/a/b" into "/a" again only if separators match, and a null or empty result
            // (root or single relative part) maps to no parent.
            string? directoryPath = System.IO.Path.GetDirectoryName(Path);
            return string.IsNullOrEmpty(directoryPath)
                ? default
                : Create(directoryPath);
        }
    }
    
    /// <summary>
    /// Trimming both sides guarantees exactly one separator at the join, so "/" plus "a" gives "/a"
    /// and not "//a".
    /// </summary>
    static string CombinePaths(string basePath, string pathPart) => string.IsNullOrEmpty(basePath)
        ? pathPart
        : $"{basePath.TrimEnd(DirSeparator)}/{pathPart.TrimStart(DirSeparator)}";

    /// <summary>
    /// Normalizes the input path to use a single directory separator between its parts.
    /// </summary>
    /// <param name="path">Input path</param>
    static string Normalize(string path)
    {
        (bool isAbsolutePath, string[] parts) = SplitParts(path);
        StringBuilder sb = new();
        if (isAbsolutePath)
        {
            sb.Append(DirSeparator);
        }
        sb.Append(string.Join(DirSeparator.ToString(), parts));
        return sb.ToString();
    }

    static (bool isAbsolutePath, string[] parts) SplitParts(string path)
    {
        bool isAbsolutePath = IsAbsolutePath(path);
        // RemoveEmptyEntries drops the empty pieces produced by leading, trailing or doubled
        // separators.
        string[] parts = path.Split(new[] { DirSeparator }, StringSplitOptions.RemoveEmptyEntries);
        return (isAbsolutePath, parts);
    }

    static bool IsAbsolutePath(string path) => path.StartsWith(DirSeparator.ToString());

    /// <summary>
    /// Prints the content of the path when <see cref="SftpPath"/> instance is rendered as a string.
    /// </summary>
    public override string ToString()
    {
        StringBuilder builder = new StringBuilder("SftpPath");
        builder.Append(" { ");
        if (PrintMembers(builder))
        {
            builder.Append(' ');
        }
        builder.Append('}');
        return builder.ToString();
    }

    bool PrintMembers(StringBuilder builder)
    {
        builder.Append("Path = ");
        builder.Append(this.Path);
        builder.Append(", IsRoot = ");
        builder.Append(this.IsRoot.ToString());
        builder.Append(", DirectoryPath = ");
        // Printing the parent calls its ToString, so the output nests every ancestor up to the
        // top.
        builder.Append(this.DirectoryPath);
        return true;
    }

    /// <inheritdoc />
    public static bool operator !=(SftpPath left, SftpPath right) => !(left == right);

    /// <inheritdoc />
    public static bool operator ==(SftpPath left, SftpPath right) => left.Equals(right);

    /// <inheritdoc />
    public override int GetHashCode() => EqualityComparer<string>.Default.GetHashCode(_path);
    
    /// <inheritdoc />
    public override bool Equals(object? obj) => obj is SftpPath path && Equals(path);
    
    /// <inheritdoc />
    public bool Equals(SftpPath other) => EqualityComparer<string>.Default.Equals(_path, other._path);
}
