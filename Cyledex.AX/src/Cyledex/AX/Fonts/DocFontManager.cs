namespace Cyledex.AX.Fonts
{
    using System;
    using System.IO;
    using Cyledex.AX.Logging;
    using Cyledex.AX.Services.Documents;
    using Cyledex.AX.Services.Documents.Fonts;
    using CompositionRoot;
    using Reporting;

    /// <summary>
    /// A class for managing the fonts, used for rendering of documents by <b>Cyledex AX Reporting Framework</b>.
    /// </summary>
    public class DocFontManager
    {
        /// <summary>
        /// Both services are resolved from the container on every call, so each call uses the
        /// currently registered instances.
        /// </summary>
        private static FontServiceGateway ResolveFontProvider()
            => Bootstrapper.GetService<FontServiceGateway>();

        private static EngineTypeResolver ResolveEngineTypeProvider()
            => Bootstrapper.GetService<EngineTypeResolver>();

        /// <summary>
        /// Verifies if a supplied font binary is a valid font.
        /// </summary>
        /// <param name="source">A byte array representing the font.</param>
        /// <returns><c>true</c> if the file represented by the byte array is a valid font; otherwise, <c>false</c>.</returns>
        public static bool IsValidFont(byte[] source)
        {
            // The byte array is wrapped in a payload for sequential reading and disposed once
            // validation finishes.
            using (var payload = Cyledex.IsolatedServices.Buffers.BinaryPayload.FromBytes(source, Cyledex.IsolatedServices.Buffers.AccessPattern.Sequential))
            {
                // Validation runs against the engine returned by ForManipulation only, not against
                // every active engine.
                return ResolveFontProvider().IsValidFont(ResolveEngineTypeProvider().ForManipulation(), payload);
            }
        }

        /// <summary>
        /// Verifies if a data stream represent a valid font.
        /// </summary>
        /// <param name="source">A stream representing the font.</param>
        /// <returns><c>true</c> if the stream represents a valid font; otherwise, <c>false</c>.</returns>
        public static bool IsValidFont(Stream source)
        {
            // Reads the caller's stream through the payload. Disposing the payload here may affect
            // the caller's stream.
            using (var payload = Cyledex.IsolatedServices.Buffers.BinaryPayload.FromStream(source, Cyledex.IsolatedServices.Buffers.AccessPattern.Sequential))
            {
                return ResolveFontProvider().IsValidFont(ResolveEngineTypeProvider().ForManipulation(), payload);
            }
        }
        
        /// <summary>
        /// Gets the lists of currently loaded font families and font faces in each family for each supported document engine.
        /// </summary>
        public static string GetLoadedFontsReport()
            => ResolveFontProvider().GetLoadedFontsReport(ResolveEngineTypeProvider().ForManipulation());

        /// <summary>
        /// Gets the time that elapsed during the font loading.
        /// </summary>
        /// <returns>Number of milliseconds as <c>long</c>.</returns>
        public static long GetFontsLoadElapsedTime()
            => ResolveFontProvider().GetFontsLoadElapsedTime(ResolveEngineTypeProvider().ForManipulation());

        /// <summary>
        /// (Re)Loads all fonts currently installed with the Cyledex AX Reporting Framework for all activated document engines.
        /// </summary>
        public static void ReLoadFonts()
        {
            try
            {
                // Loads fonts for all active engines in one call, whether or not they were loaded
                // before.
                ResolveFontProvider().LoadFonts(ResolveEngineTypeProvider().ActiveEngines());
            }
            catch (Exception exc)
            {
                // The exception is logged and then rethrown with its original stack trace, so
                // callers still see the failure.
                DocAxLogManager.GetInstance().LogException(exc);
                throw;
            }
        }

        /// <summary>
        /// Warms the custom-font set of every active engine at session start.
        /// </summary>
        internal static void Initialize()
        {
            LoadFonts();
        }

        internal static void LoadFonts()
        {
            // Unlike ReLoadFonts, this only ensures each active engine has fonts loaded, one
            // engine at a time, and does not log failures.
            foreach (DocumentsEngineType fontProviderType in ResolveEngineTypeProvider().ActiveEngines())
            {
                ResolveFontProvider().EnsureFontsLoaded(fontProviderType);
            }
        }
    }
}
