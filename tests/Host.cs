using System;
using System.Globalization;
using System.Linq;
using CyvaRex;
using Microsoft.AspNetCore.Builder;
using Sdl.LanguagePlatform.Core;
using Sdl.LanguagePlatform.TranslationMemory;
using Sdl.LanguagePlatform.TranslationMemoryApi;

namespace CyvaRex.Tests
{
    /// <summary>
    /// Joins the classes as the host does: factory, provider from the URI, language direction.
    /// </summary>
    public static class Host
    {
        public static ITranslationProviderLanguageDirection Direction(string query, string source = "en-US", string target = "de-DE")
        {
            // The URI has an empty host; only its query carries settings.
            ITranslationProvider provider = new ListTranslationProviderFactory().CreateTranslationProvider(new Uri("cyvarex:///?" + query), null, null);
            return provider.GetLanguageDirection(new LanguagePair(new CultureInfo(source), new CultureInfo(target)));
        }

        public static Segment Segment(params object[] parts)
        {
            // Always en-US, whatever the source of the direction.
            Segment segment = new Segment(new CultureInfo("en-US"));
            foreach (object part in parts)
            {
                if (part is int)
                {
                    segment.Add(new Tag((int)part));
                }
                else
                {
                    // Any part that is neither int nor string throws InvalidCastException.
                    segment.Add((string)part);
                }
            }
            return segment;
        }

        public static SearchSettings Normal()
        {
            SearchSettings settings = new SearchSettings();
            settings.Mode = SearchMode.NormalSearch;
            return settings;
        }

        public static string Target(SearchResults results)
        {
            // Single throws unless there is exactly one suggestion.
            return results.Single().MemoryTranslationUnit.TargetSegment.ToString();
        }
    }

    /// <summary>
    /// Starts the stand-in service on 127.0.0.1 with the account test / test-secret and points
    /// CYVAREX_API_URL at it.
    /// </summary>
    public class ServiceFixture : IDisposable
    {
        private WebApplication service;

        public ServiceFixture()
        {
            // Port 0 lets the system choose a free port; the real address is read from Urls after
            // the start.
            this.service = CyvaRexService.Program.Build(new[] { "--urls", "http://127.0.0.1:0", "test=test-secret" });
            this.service.StartAsync().Wait();
            Environment.SetEnvironmentVariable("CYVAREX_API_URL", this.service.Urls.First() + "/translate");
        }

        public void Dispose()
        {
            this.service.StopAsync().Wait();
        }
    }
}
