/*
 * Turns a URI into a provider. The scheme must be cyvarex, compared without regard to case, and
 * the provider's settings come only from the URI's query. Any other scheme, such as http, throws a
 * plain Exception.
 */
using System;
using Sdl.LanguagePlatform.TranslationMemoryApi;

namespace CyvaRex
{
    /// <summary>
    /// The class the host calls: it makes a provider from a URI of the plug-in's scheme.
    /// </summary>
    [TranslationProviderFactory(Id = "ListTranslationProviderFactory", Name = "CyvaRex", Description = "CyvaRex machine translation")]
    public class ListTranslationProviderFactory : ITranslationProviderFactory
    {
        public bool SupportsTranslationProviderUri(Uri translationProviderUri)
        {
            return String.Equals(translationProviderUri.Scheme, ListTranslationProvider.ListTranslationProviderScheme, StringComparison.OrdinalIgnoreCase);
        }

        public ITranslationProvider CreateTranslationProvider(Uri translationProviderUri, string translationProviderState, ITranslationProviderCredentialStore credentialStore)
        {
            if (!this.SupportsTranslationProviderUri(translationProviderUri))
            {
                throw new Exception("Cannot handle URI: " + translationProviderUri);
            }
            // The options are read from the query once, when the provider is made.
            return new ListTranslationProvider(new ListTranslationOptions(translationProviderUri));
        }
    }
}
