// The SharpZipLib classes the deflate code names under other names, joined to the SharpZipLib package.
global using DeflaterEngine = ICSharpCode.SharpZipLib.Zip.Compression.DeflaterEngine;
global using LargeBuffer = ICSharpCode.SharpZipLib.Zip.Compression.DeflaterPending;
global using PresetDictionary = ICSharpCode.SharpZipLib.Zip.Compression.DeflateStrategy;
