/*
 * Decides which language pairs the plug-in serves and hands out a language direction for each.
 * SupportsLanguageDirection and GetLanguageDirection both look the pair up in
 * SupportedLanguages.txt beside the assembly, and they read the file again on every call. A listed
 * pair yields the service's source and target codes. GetLanguageDirection writes these into a
 * fresh copy of the options, then builds the direction from this provider.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Sdl.LanguagePlatform.Core;
using Sdl.LanguagePlatform.TranslationMemoryApi;

namespace CyvaRex
{
    /// <summary>
    /// Serves the language pairs of the supported-language list that ships beside the assembly.
    /// </summary>
    public class ListTranslationProvider : ITranslationProvider
    {
        /// <summary>
        /// The URI scheme the factory accepts.
        /// </summary>
        public const string ListTranslationProviderScheme = "cyvarex";

        public ListTranslationProvider(ListTranslationOptions options)
        {
            this.Options = options;
        }

        public ListTranslationOptions Options { get; set; }

        public bool SupportsLanguageDirection(LanguagePair languageDirection)
        {
            // The lookup gives the two service codes for a listed pair; any other count means the
            // pair is not served.
            return this.GetLanguageCodes(languageDirection).Count == 2;
        }

        public ITranslationProviderLanguageDirection GetLanguageDirection(LanguagePair languageDirection)
        {
            List<string> codes = this.GetLanguageCodes(languageDirection);
            if (codes.Count != 2)
            {
                throw new ArgumentException("Language pair not supported: " + languageDirection.SourceCulture.Name + " to " + languageDirection.TargetCulture.Name);
            }
            // Each direction keeps a copy of its own, so a later pair leaves its codes alone.
            this.Options = this.Options.Copy();
            this.Options.Sourcelangcode = codes[0];
            this.Options.Targetlangcode = codes[1];
            return new ListTranslationProviderLanguageDirection(this, languageDirection);
        }

        private List<string> GetLanguageCodes(LanguagePair languageDirection)
        {
            string file = Path.Combine(Path.GetDirectoryName(typeof(ListTranslationProvider).Assembly.Location), "SupportedLanguages.txt");
            return Common.getCyvaRexLanguageCode(Common.getEachLineFromFile(file), languageDirection.SourceCulture.Name, languageDirection.TargetCulture.Name);
        }
    }
}
