// The SharpZipLib classes the deflate code uses, imported for the whole project.
global using DeflaterEngine = ICSharpCode.SharpZipLib.Zip.Compression.DeflaterEngine;
global using DeflaterPending = ICSharpCode.SharpZipLib.Zip.Compression.DeflaterPending;
global using DeflateStrategy = ICSharpCode.SharpZipLib.Zip.Compression.DeflateStrategy;
