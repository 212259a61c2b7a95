// Stands in for the host's SDK (the provider interfaces the host calls and the attribute it finds a
// plug-in's factory by): only the types and members that the plug-in uses, written from its callers.
using System;
using System.Globalization;
using Sdl.LanguagePlatform.Core;
using Sdl.LanguagePlatform.TranslationMemory;

namespace Sdl.Core.PluginFramework
{
    public abstract class ExtensionAttribute : Attribute
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}

namespace Sdl.LanguagePlatform.TranslationMemoryApi
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TranslationProviderFactoryAttribute : Sdl.Core.PluginFramework.ExtensionAttribute
    {
    }

    /// <summary>
    /// The SDK's credential store offers GetCredential, AddCredential and RemoveCredential; this
    /// stub's is empty.
    /// </summary>
    public interface ITranslationProviderCredentialStore
    {
    }

    public interface ITranslationProviderFactory
    {
        bool SupportsTranslationProviderUri(Uri translationProviderUri);
        ITranslationProvider CreateTranslationProvider(Uri translationProviderUri, string translationProviderState, ITranslationProviderCredentialStore credentialStore);
    }

    /// <summary>
    /// The SDK's ITranslationProvider has many more members, such as Name, Uri, StatusInfo,
    /// SupportsTaggedInput, LoadState and SerializeState; this stub declares only the two
    /// language-direction methods.
    /// </summary>
    public interface ITranslationProvider
    {
        bool SupportsLanguageDirection(LanguagePair languageDirection);
        ITranslationProviderLanguageDirection GetLanguageDirection(LanguagePair languageDirection);
    }

    public interface ITranslationProviderLanguageDirection
    {
        CultureInfo SourceLanguage { get; }
        CultureInfo TargetLanguage { get; }
        ITranslationProvider TranslationProvider { get; }
        bool CanReverseLanguageDirection { get; }
        SearchResults SearchSegment(SearchSettings settings, Segment segment);
        SearchResults[] SearchSegments(SearchSettings settings, Segment[] segments);
        SearchResults[] SearchSegmentsMasked(SearchSettings settings, Segment[] segments, bool[] mask);
        SearchResults SearchText(SearchSettings settings, string searchString);
        SearchResults SearchTranslationUnit(SearchSettings settings, TranslationUnit translationUnit);
        SearchResults[] SearchTranslationUnits(SearchSettings settings, TranslationUnit[] translationUnits);
        SearchResults[] SearchTranslationUnitsMasked(SearchSettings settings, TranslationUnit[] translationUnits, bool[] mask);
        ImportResult AddTranslationUnit(TranslationUnit translationUnit, ImportSettings settings);
        ImportResult[] AddTranslationUnits(TranslationUnit[] translationUnits, ImportSettings settings);
        ImportResult[] AddTranslationUnitsMasked(TranslationUnit[] translationUnits, ImportSettings settings, bool[] mask);
        ImportResult[] AddOrUpdateTranslationUnits(TranslationUnit[] translationUnits, int[] previousTranslationHashes, ImportSettings settings);
        ImportResult[] AddOrUpdateTranslationUnitsMasked(TranslationUnit[] translationUnits, int[] previousTranslationHashes, ImportSettings settings, bool[] mask);
        ImportResult UpdateTranslationUnit(TranslationUnit translationUnit);
        ImportResult[] UpdateTranslationUnits(TranslationUnit[] translationUnits);
    }
}
