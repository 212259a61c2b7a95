using System;
using System.Globalization;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Sdl.LanguagePlatform.Core;
using Sdl.LanguagePlatform.TranslationMemory;
using Sdl.LanguagePlatform.TranslationMemoryApi;
using Xunit;

namespace CyvaRex.Tests
{
    /// <summary>
    /// The jobs that reach the stand-in service.
    /// </summary>
    public class ServiceJobTests : IClassFixture<ServiceFixture>
    {
        /// <summary>
        /// Ends with "Ignoretag=" so each test appends the tag option, 554 or 520.
        /// </summary>
        private const string Account = "appKey=test&appSecret=test-secret&Industry=GENERAL&Ignoretag=";

        [Fact]
        public void TagsKeptArePutBackIntoTheTranslation()
        {
            // Tags 1 and 2 sit around "here"; the expected target keeps them at the same places
            // among the translated words.
            SearchResults results = Host.Direction(Account + "554").SearchSegment(Host.Normal(), Host.Segment("Click ", 1, "here", 2, " now"));

            Segment target = results.Single().MemoryTranslationUnit.TargetSegment;
            Assert.Equal("klicken <e\\1/>hier<e\\2/> jetzt", target.ToString());
            // The tags must come back as Tag elements in their order, not only as text.
            Assert.Equal(new[] { 1, 2 }, target.Elements.OfType<Tag>().Select(t => t.Number));

            // Two suggestions that lost the tags: each falls back to its own plain text.
            WebApplication twoRows = WebApplication.Create(new[] { "--urls", "http://127.0.0.1:0" });
            // A second service that answers any request with two rows and no tags, without
            // checking the signature.
            twoRows.MapPost("/translate", () => Results.Json(new[] { new[] { "s", "erste" }, new[] { "s", "zweite" } }));
            twoRows.StartAsync().Wait();
            // The environment variable is process-wide, so the fixture's address is saved here and
            // restored in finally for the other tests.
            string service = Environment.GetEnvironmentVariable("CYVAREX_API_URL");
            Environment.SetEnvironmentVariable("CYVAREX_API_URL", twoRows.Urls.First() + "/translate");
            try
            {
                results = Host.Direction(Account + "554").SearchSegment(Host.Normal(), Host.Segment("Click ", 1, "here"));
                // Each row becomes its own suggestion, with the row's translation as plain text.
                Assert.Equal(new[] { "erste", "zweite" }, results.Select(r => r.MemoryTranslationUnit.TargetSegment.ToString()));
            }
            finally
            {
                Environment.SetEnvironmentVariable("CYVAREX_API_URL", service);
                twoRows.StopAsync().Wait();
            }
        }

        [Fact]
        public void TagsStrippedGivePlainTextBothSides()
        {
            // With 520 the tags are dropped from both sides of the unit.
            TranslationUnit unit = Host.Direction(Account + "520").SearchSegment(Host.Normal(), Host.Segment("Click ", 1, "here", 2, " now")).Single().MemoryTranslationUnit;

            // The tag-free source is the text pieces joined as they stand: "Click " + "here" + "
            // now".
            Assert.Equal("Click here now", unit.SourceSegment.ToString());
            Assert.Equal("klicken hier jetzt", unit.TargetSegment.ToString());
            Assert.Empty(unit.TargetSegment.Elements.OfType<Tag>());
        }

        [Fact]
        public void SearchSegmentsGivesOneSuggestionEach()
        {
            // A de-DE to en-US direction, though Host.Segment builds en-US segments; the two
            // segments go in one call.
            SearchResults[] results = Host.Direction(Account + "554", "de-DE", "en-US").SearchSegments(Host.Normal(), new[] { Host.Segment("Datei oeffnen"), Host.Segment("hier klicken") });

            Assert.Equal(new[] { "file open", "here click" }, results.Select(Host.Target));
        }

        [Fact]
        public void SearchTextTranslatesOnlyInNormalSearch()
        {
            ITranslationProviderLanguageDirection direction = Host.Direction(Account + "554");
            SearchSettings concordance = new SearchSettings();
            concordance.Mode = SearchMode.ConcordanceSearch;

            Assert.Equal("oeffnen die Datei", Host.Target(direction.SearchText(Host.Normal(), "open the file")));
            // Outside NormalSearch, SearchText gives an empty result set.
            Assert.Empty(direction.SearchText(concordance, "open the file"));
        }

        [Fact]
        public void EachDirectionSendsTheCodesOfItsOwnPair()
        {
            ITranslationProvider provider = new ListTranslationProviderFactory().CreateTranslationProvider(new Uri("cyvarex:///?" + Account + "554"), null, null);
            ITranslationProviderLanguageDirection toGerman = provider.GetLanguageDirection(new LanguagePair(new CultureInfo("en-US"), new CultureInfo("de-DE")));
            // A second direction from the same provider for another pair. Its result is discarded,
            // and the assertion shows the first direction still sends German codes.
            provider.GetLanguageDirection(new LanguagePair(new CultureInfo("en-US"), new CultureInfo("fr-FR")));

            Assert.Equal("klicken hier", Host.Target(toGerman.SearchSegment(Host.Normal(), Host.Segment("Click here"))));
        }

        [Fact]
        public void RefusedRequestThrowsWithTheServiceMessage()
        {
            ITranslationProviderLanguageDirection direction = Host.Direction("appKey=test&appSecret=wrong&Industry=GENERAL&Ignoretag=554");

            Exception error = Assert.ThrowsAny<Exception>(() => direction.SearchSegment(Host.Normal(), Host.Segment("Click here")));
            // The service's reply text becomes the exception message.
            Assert.Equal("Signature does not match", error.Message);
        }
    }

    /// <summary>
    /// The jobs that make no service call: the account is refused, so any call would throw.
    /// </summary>
    public class LocalJobTests
    {
        /// <summary>
        /// appKey nobody is in no account, so a request would be refused.
        /// </summary>
        private const string Refused = "appKey=nobody&appSecret=none&Industry=GENERAL&Ignoretag=554";

        [Fact]
        public void SegmentOfTagsOnlyIsOfferedBackAsItsOwnMatch()
        {
            // A segment of only tags and whitespace comes back as its own target.
            SearchResults results = Host.Direction(Refused).SearchSegment(Host.Normal(), Host.Segment(3, " ", 4));

            Assert.Equal("<e\\3/> <e\\4/>", Host.Target(results));
        }

        [Fact]
        public void MissingSettingGivesOneBlankSuggestion()
        {
            // An empty appKey gives one blank suggestion rather than an exception.
            SearchResults results = Host.Direction("appKey=&appSecret=none&Industry=GENERAL&Ignoretag=554").SearchSegment(Host.Normal(), Host.Segment("Click here"));

            Assert.Equal("", Host.Target(results));
        }

        [Fact]
        public void MaskedSearchesRefuseAWrongMaskAndLeaveMaskedOutSlotsNull()
        {
            ITranslationProviderLanguageDirection direction = Host.Direction(Refused);
            Segment[] segments = { Host.Segment(1), Host.Segment("Click here") };
            TranslationUnit[] units = { new TranslationUnit { SourceSegment = Host.Segment(1) }, new TranslationUnit { SourceSegment = Host.Segment(2) } };

            // A mask shorter than the segment array is refused.
            Assert.Throws<ArgumentException>(() => direction.SearchSegmentsMasked(Host.Normal(), segments, new[] { true }));
            // Slot 0 holds only a tag and is answered without a request; slot 1 is masked out and
            // stays null.
            SearchResults[] results = direction.SearchSegmentsMasked(Host.Normal(), segments, new[] { true, false });
            Assert.Equal("<e\\1/>", Host.Target(results[0]));
            Assert.Null(results[1]);
            // A null mask searches every unit; both units hold only a tag.
            Assert.Equal(new[] { "<e\\1/>", "<e\\2/>" }, direction.SearchTranslationUnitsMasked(Host.Normal(), units, null).Select(Host.Target));
        }

        [Fact]
        public void AddAndUpdateStoreNothing()
        {
            ITranslationProviderLanguageDirection direction = Host.Direction(Refused);
            TranslationUnit[] units = { new TranslationUnit { SourceSegment = Host.Segment("Click") } };

            // Adding and updating return empty arrays.
            Assert.Empty(direction.AddTranslationUnits(units, new ImportSettings()));
            Assert.Empty(direction.UpdateTranslationUnits(units));
            // The masked form returns one slot per unit, null where the mask is false.
            Assert.Equal(new ImportResult[] { null }, direction.AddOrUpdateTranslationUnitsMasked(units, null, new ImportSettings(), new[] { false }));
        }

        [Fact]
        public void OnlyListedPairsAreServedWithTheirCodes()
        {
            ITranslationProvider provider = new ListTranslationProviderFactory().CreateTranslationProvider(new Uri("cyvarex:///?" + Refused), null, null);
            LanguagePair listed = new LanguagePair(new CultureInfo("de-DE"), new CultureInfo("en-US"));
            LanguagePair unlisted = new LanguagePair(new CultureInfo("en-US"), new CultureInfo("ja-JP"));

            Assert.True(provider.SupportsLanguageDirection(listed));
            provider.GetLanguageDirection(listed);
            // The provider's own Options hold the codes of the direction made last.
            Assert.Equal("de", ((ListTranslationProvider)provider).Options.Sourcelangcode);
            Assert.Equal("en", ((ListTranslationProvider)provider).Options.Targetlangcode);
            Assert.False(provider.SupportsLanguageDirection(unlisted));
            // The factory refuses an http URI with a plain Exception.
            Assert.Throws<Exception>(() => new ListTranslationProviderFactory().CreateTranslationProvider(new Uri("http://127.0.0.1/"), null, null));
        }
    }
}
