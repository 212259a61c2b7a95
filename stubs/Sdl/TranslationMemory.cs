// Stands in for the host's SDK (searches, their results and translation units): only the types
// and members that the plug-in calls, written from its callers.
using System;
using System.Collections;
using System.Collections.Generic;
using Sdl.Core.Globalization;
using Sdl.LanguagePlatform.Core;

namespace Sdl.LanguagePlatform.TranslationMemory
{
    /// <summary>
    /// The SDK's SearchMode has further modes, such as ExactSearch and FullSearch; this stub has
    /// three.
    /// </summary>
    public enum SearchMode
    {
        NormalSearch,
        ConcordanceSearch,
        TargetConcordanceSearch
    }

    public class SearchSettings
    {
        public SearchMode Mode { get; set; }
        public int MaxResults { get; set; }
    }

    public enum TranslationUnitOrigin
    {
        Unknown,
        MachineTranslation
    }

    public class PersistentObjectToken
    {
        public PersistentObjectToken(int id, Guid guid)
        {
            this.Id = id;
            this.Guid = guid;
        }

        public int Id { get; set; }
        public Guid Guid { get; set; }
    }

    public class TranslationUnit
    {
        public Segment SourceSegment { get; set; }
        public Segment TargetSegment { get; set; }
        public PersistentObjectToken ResourceId { get; set; }
        public TranslationUnitOrigin Origin { get; set; }
        public ConfirmationLevel ConfirmationLevel { get; set; }
    }

    public class ScoringResult
    {
        public int BaseScore { get; set; }
        public List<SegmentRange> MatchingConcordanceRanges { get; set; }
    }

    public class SearchResult
    {
        public SearchResult(TranslationUnit translationUnit)
        {
            this.MemoryTranslationUnit = translationUnit;
        }

        public TranslationUnit MemoryTranslationUnit { get; set; }
        public ScoringResult ScoringResult { get; set; }
    }

    public class SearchResults : IEnumerable<SearchResult>
    {
        private List<SearchResult> results = new List<SearchResult>();

        public Segment SourceSegment { get; set; }

        public void Add(SearchResult result)
        {
            this.results.Add(result);
        }

        public IEnumerator<SearchResult> GetEnumerator()
        {
            return this.results.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }

    /// <summary>
    /// The SDK's ImportSettings carries import options; this stub's is empty.
    /// </summary>
    public class ImportSettings
    {
    }

    public class ImportResult
    {
    }
}
