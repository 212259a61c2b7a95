/*
 * Answers translation-memory lookups for one language pair with machine-translation suggestions
 * fetched through CyvaRexClient. SearchSegment is the hub: it runs the SegmentVisitor over the
 * segment and strips tags from the visited text. In normal search, with the key, secret, industry
 * and tag options all set, it requests suggestion rows and turns each one into a draft result
 * through _CreateResult. The batch, masked, translation-unit and text searches all funnel into
 * SearchSegment, and SearchText afterwards attaches concordance tokens and match ranges to the
 * returned units. The add and update methods store nothing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using Sdl.LanguagePlatform.Core;
using Sdl.LanguagePlatform.Core.Tokenization;
using Sdl.LanguagePlatform.TranslationMemory;
using Sdl.LanguagePlatform.TranslationMemoryApi;

namespace CyvaRex
{
    /// <summary>
    /// Created with its owning provider and the language pair it serves; the options are read from
    /// that provider once, in the constructor.
    /// </summary>
    public class ListTranslationProviderLanguageDirection : ITranslationProviderLanguageDirection
    {
        private ListTranslationProvider _translationProvider;
        private LanguagePair _languageDirection;
        private ListTranslationOptions _options;
        /// <summary>
        /// Built once from the options and reused for every segment; SearchSegment calls Initialize
        /// before visiting and reads the collected text back with GetString.
        /// </summary>
        private SegmentVisitor _visitor;
        /// <summary>
        /// Suggestion rows from the latest client request, replaced on every normal search; the
        /// second entry of each row is read as the suggestion text, so every row needs at least two
        /// entries.
        /// </summary>
        private List<List<string>> mt_list;
        private Common com;
        private CyvaRexClient client;

        /// <summary>
        /// Each direction gets its own Common helper and CyvaRexClient; the visitor is created last
        /// because it needs the options taken from the provider.
        /// </summary>
        public ListTranslationProviderLanguageDirection(ListTranslationProvider provider, LanguagePair languages)
        {
            this.com = new Common();
            this.client = new CyvaRexClient();
            this._translationProvider = provider;
            this._languageDirection = languages;
            this._options = _translationProvider.Options;
            this._visitor = new SegmentVisitor(this._options);

        }

        public CultureInfo SourceLanguage
        {
            get { return this._languageDirection.SourceCulture; }
        }

        public CultureInfo TargetLanguage
        {
            get { return this._languageDirection.TargetCulture; }
        }

        public ITranslationProvider TranslationProvider
        {
            get { return this._translationProvider; }
        }

        /// <summary>
        /// Replaces every literal occurrence of "&amp;8203;" with a question mark and leaves the
        /// rest of the text unchanged; it is applied to the source text before that text is sent or
        /// stored in a result.
        /// </summary>
        private string ReplaceTreatCharacter(string text)
        {
            Regex TreatAsWhiteSpace = new Regex(@"&8203;");
            return TreatAsWhiteSpace.Replace(text, "?");
        }

        public SearchResults SearchSegment(SearchSettings settings, Segment segment)
        {
            // The visitor is reset and refilled from this segment's elements before its text is
            // read below.
            this._visitor.Initialize();
            foreach (SegmentElement element in segment.Elements)
            {
                element.AcceptSegmentElementVisitor(this._visitor);
            }

            // Only normal search fills the results; for any other mode the returned set holds just
            // the copied source segment.
            SearchResults results = new SearchResults();
            results.SourceSegment = segment.Duplicate();
            Segment mtseg = new Segment(this._languageDirection.TargetCulture);

            string visitedText = this._visitor.GetString();
            // The segment's full string form, rather than the stripped text; it is sent when
            // Ignoretag equals StringTable.Get(554) and becomes the source text of every result.
            string src = ReplaceTreatCharacter(segment.Duplicate().ToString());

            // The tag-stripped, trimmed text decides whether there is anything to translate: a
            // segment of only tags or whitespace gives an empty string and takes the else branch
            // below.
            string strippedText = com.StripTags(visitedText).Trim();

            if (settings.Mode == SearchMode.NormalSearch)
            {

                if (strippedText != "")
                {
                    // Overwrites the caller's limit with 3 for this search.
                    settings.MaxResults = 3;
                    // Starting from an empty list means that a missing option or an unmatched
                    // Ignoretag value leaves zero rows, which yields one empty-target result
                    // below.
                    mt_list = new List<List<string>>();
                    // No request is made unless all four options are non-empty; for example, with
                    // an empty Industry, mt_list stays empty.
                    if (this._options.appKey != "" && this._options.appSecret != "" && this._options.Industry != "" && this._options.Ignoretag != "")
                    {
                        // With the StringTable.Get(554) setting the unstripped source form is
                        // sent; with StringTable.Get(520) only the stripped text is sent; any
                        // other value sends nothing.
                        if (this._options.Ignoretag == StringTable.Get(554))
                        {
                            mt_list = this.client.get_TUlist(this._options.appKey, this._options.appSecret, src, this._options.Sourcelangcode, this._options.Targetlangcode, this._options.Industry);
                        }
                        else if (this._options.Ignoretag == StringTable.Get(520))
                        {
                            mt_list = this.client.get_TUlist(this._options.appKey, this._options.appSecret, strippedText, this._options.Sourcelangcode, this._options.Targetlangcode, this._options.Industry);
                        }
                    }

                                    // With no rows, one result with an empty target is still
                                    // added, so a non-empty segment in normal search yields at
                                    // least one result.
                                    if (mt_list.Count < 1)
                                    {
                                        mtseg.Add("");
                                        results.Add(_CreateResult(segment, mtseg, src,""));
                                    }
                                    else
                                    {
                                        // One result per row, in the order the client returned
                                        // them; for example, three rows give three results.
                                        foreach (List<string> row in mt_list)
                                        {
                                            // Each suggestion gets a segment of its own, so its
                                            // fallback target holds only that suggestion.
                                            mtseg = new Segment(this._languageDirection.TargetCulture);
                                            mtseg.Add(row[1]);
                                            results.Add(_CreateResult(segment, mtseg, src, row[1]));
                                        }
                                    }
                }
                else
                {
                    // Nothing is left after stripping tags, so the source text is echoed as the
                    // suggestion and the original segment is passed as the fallback target.
                    mtseg.Add(src);
                    results.Add(_CreateResult(segment, segment, src, src));
                }
            }

            return results;
        }

        /// <summary>
        /// Builds one draft machine-translation result with base score 0 from the raw suggestion
        /// text.
        /// </summary>
        private SearchResult _CreateResult(Segment sourceSegment, Segment targetSegment, String sourceText, String suggestionText)
        {
            TranslationUnit translationUnit = new TranslationUnit();
            Segment s_segment = null;
            Segment t_segment = null;

            // With the StringTable.Get(554) setting the source keeps its tags: a duplicate is
            // given to the tag placer so the suggestion text can be rebuilt with those tags. If
            // Ignoretag matches neither value, the unit is left without source and target
            // segments.
            if (this._options.Ignoretag == StringTable.Get(554))
            {
                s_segment = sourceSegment.Duplicate();
                CyvaRexTranslationProviderTagPlacer tagPlacer = new CyvaRexTranslationProviderTagPlacer(s_segment);

                translationUnit.SourceSegment = s_segment;
                // When the tags cannot be placed into the suggestion, its plain segment is used
                // instead.
                if (tagPlacer.CheckTarget(suggestionText))
                {
                    t_segment = tagPlacer.GetTaggedSegment(suggestionText).Duplicate();
                    translationUnit.TargetSegment = t_segment;
                }
                else
                {
                    translationUnit.TargetSegment = targetSegment;
                }
            }
            else if (this._options.Ignoretag == StringTable.Get(520))
            {
                // With the StringTable.Get(520) setting both sides become plain, tag-stripped text
                // segments created without a culture.
                s_segment = new Segment();
                s_segment.Add(com.StripTags(sourceText));
                translationUnit.SourceSegment = s_segment;
                t_segment = new Segment();
                t_segment.Add(com.StripTags(suggestionText));
                translationUnit.TargetSegment = t_segment;
            }

            // The resource id is derived from the hash code of this newly created unit.
            translationUnit.ResourceId = new PersistentObjectToken(translationUnit.GetHashCode(), Guid.Empty);

            translationUnit.Origin = TranslationUnitOrigin.MachineTranslation;
            SearchResult searchResult = new SearchResult(translationUnit);
            searchResult.ScoringResult = new ScoringResult();
            searchResult.ScoringResult.BaseScore = 0;
            translationUnit.ConfirmationLevel = Sdl.Core.Globalization.ConfirmationLevel.Draft;

            return searchResult;
        }





        /// <summary>
        /// Only the configured source-to-target direction is offered.
        /// </summary>
        public bool CanReverseLanguageDirection
        {
            get { return false; }
        }



        /// <summary>
        /// One SearchResults per input segment, at the same index.
        /// </summary>
        public SearchResults[] SearchSegments(SearchSettings settings, Segment[] segments)
        {
            SearchResults[] searchResults = new SearchResults[segments.Length];
            for (int i = 0; i < segments.Length; i++)
            {
                searchResults[i] = this.SearchSegment(settings, segments[i]);
            }
            return searchResults;
        }

        /// <summary>
        /// Throws before any search if segments is null or the mask length differs. A false mask
        /// entry leaves a null at that index, so the results stay aligned with segments.
        /// </summary>
        public SearchResults[] SearchSegmentsMasked(SearchSettings settings, Segment[] segments, bool[] mask)
        {
            if (segments == null)
            {
                throw new ArgumentNullException("segments");
            }
            if (mask == null || mask.Length != segments.Length)
            {
                throw new ArgumentException("'mask' should contain a value for each item in 'segments'");
            }

            SearchResults[] searchResults = new SearchResults[segments.Length];
            for (int i = 0; i < segments.Length; i++)
            {
                if (mask[i])
                {
                    searchResults[i] = this.SearchSegment(settings, segments[i]);
                }
                else
                {
                    searchResults[i] = null;
                }

            }
            return searchResults;
        }

        /// <summary>
        /// Wraps the search string in a single-text segment and runs the segment search on it; the
        /// segment uses the target culture only for target concordance search.
        /// </summary>
        public SearchResults SearchText(SearchSettings settings, string searchString)
        {
            Segment segment = new Segment(this._languageDirection.SourceCulture);
            if (settings.Mode == SearchMode.TargetConcordanceSearch)
            {
                segment = new Segment(this._languageDirection.TargetCulture);
            }

            segment.Add(searchString);
            SearchResults searchResults = this.SearchSegment(settings, segment);

            // For concordance modes, tokens and match ranges are built on the side of each
            // returned unit that matches the searched side: the source for concordance and the
            // target for target concordance.
            foreach (SearchResult sr in searchResults)
            {
                if (settings.Mode == SearchMode.ConcordanceSearch)
                {
                    Segment seg = sr.MemoryTranslationUnit.SourceSegment;
                    // The tokens are set before the ranges are computed; both number only the
                    // non-empty Text elements, so a range's element index points at the matching
                    // token.
                    seg.Tokens = ConstructTokensForSegment(seg);
                    sr.ScoringResult.MatchingConcordanceRanges = ComputeConcordanceRanges(seg, searchString);
                }
                else if (settings.Mode == SearchMode.TargetConcordanceSearch)
                {
                    Segment seg = sr.MemoryTranslationUnit.TargetSegment;
                    seg.Tokens = ConstructTokensForSegment(seg);
                    sr.ScoringResult.MatchingConcordanceRanges = ComputeConcordanceRanges(seg, searchString);
                }
            }
            return searchResults;
        }

        /// <summary>
        /// Builds one SimpleToken per non-empty Text element; tags and other elements get no token
        /// and do not advance the index. For example, the elements Text "ab", a tag and Text "cde"
        /// give the spans (0, 0, 1) and (1, 0, 2).
        /// </summary>
        private List<Token> ConstructTokensForSegment(Segment segment)
        {
            List<Token> tokens = new List<Token>();
            int num = 0;

            foreach (SegmentElement element in segment.Elements)
            {
                if (element == null)
                {
                    continue;
                }
                // create a new token for each text element in the segment
                Text textElement = element as Text;

                if (textElement != null && !String.IsNullOrEmpty(textElement.Value))
                {
                    SimpleToken simpleToken = new SimpleToken(textElement.Value);
                    // The span runs from character 0 to the last character, both inclusive.
                    simpleToken.Span = new SegmentRange(num, 0, textElement.Value.Length - 1);
                    tokens.Add(simpleToken);
                    num++;
                }
            }
            return tokens;
        }

        /// <summary>
        /// Finds every case-insensitive, non-overlapping occurrence of the search string in each
        /// non-empty Text element, numbering the elements the same way as
        /// ConstructTokensForSegment.
        /// </summary>
        private List<SegmentRange> ComputeConcordanceRanges(Segment segment, string searchString)
        {
            List<SegmentRange> concordanceRanges = new List<SegmentRange>();
            int searchStringLength = searchString.Length;
            int num = 0;

            foreach (SegmentElement element in segment.Elements)
            {
                // create concordance matches for all text elements in the segment
                Text textElement = element as Text;
                if (textElement != null && !String.IsNullOrEmpty(textElement.Value))
                {
                    // we don't implement wildcards, that's why we use IndexOf
                    // if we want use wildcards we need to convert them to appropriate regex patterns
                    int pos = textElement.Value.IndexOf(searchString, StringComparison.OrdinalIgnoreCase);
                    while (pos >= 0 && pos < textElement.Value.Length)
                    {
                        // The range is inclusive at both ends: in "abab", searching "AB" gives (0,
                        // 0, 1), then pos becomes 2 and the next match gives (0, 2, 3).
                        SegmentRange range = new SegmentRange(num, pos, pos + searchStringLength - 1);
                        concordanceRanges.Add(range);
                        // Resuming after the match keeps hits from overlapping; for "aaa" and
                        // "aa", only (0, 0, 1) is found.
                        pos = pos + searchStringLength;
                        // Once pos reaches the end, the search is skipped and the while condition
                        // ends the loop; after the second match in "abab", pos is 4, which equals
                        // the length.
                        if (pos < textElement.Value.Length)
                            pos = textElement.Value.IndexOf(searchString, pos, StringComparison.OrdinalIgnoreCase);
                    }
                    // Counts only non-empty Text elements, which matches the token numbering.
                    num++;
                }
            }
            return concordanceRanges;
        }

        /// <summary>
        /// Utility method for searching a translation string
        /// this is the basic method every plugin translation provider must implement
        /// this function returns a collection of search results based on the passed translation unit
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="translationUnit"></param>
        /// <returns></returns>
        public SearchResults SearchTranslationUnit(SearchSettings settings, TranslationUnit translationUnit)
        {
            // Only the unit's source segment is searched; its target is not used.
            return this.SearchSegment(settings, translationUnit.SourceSegment);
        }

        /// <summary>
        /// One result set per unit, at the same index, each searched by the unit's source segment.
        /// </summary>
        public SearchResults[] SearchTranslationUnits(SearchSettings settings, TranslationUnit[] translationUnits)
        {
            SearchResults[] searchResults = new SearchResults[translationUnits.Length];
            for (int i = 0; i < translationUnits.Length; i++)
            {
                searchResults[i] = this.SearchSegment(settings, translationUnits[i].SourceSegment);
            }
            return searchResults;
        }

        /// <summary>
        /// Searches the translation provider for a collection of translation units
        /// indicated by the "mask" array.
        /// </summary>
        /// <param name="settings">Search settings for all translation units</param>
        /// <param name="translationUnits">Translation units to perform the search operation on</param>
        /// <param name="mask">Mask indicating the indices of the translation units to search for (or null to search for all)</param>
        /// <returns></returns>
        public SearchResults[] SearchTranslationUnitsMasked(SearchSettings settings, TranslationUnit[] translationUnits, bool[] mask)
        {
            List<SearchResults> resultsList = new List<SearchResults>();
            int i = 0;
            foreach (TranslationUnit translationUnit in translationUnits)
            {
                if (mask == null || mask[i])
                {
                    SearchResults result = this.SearchTranslationUnit(settings, translationUnit);
                    resultsList.Add(result);
                }
                else
                {
                    // Skipped units keep a null entry, so the array stays aligned with
                    // translationUnits.
                    resultsList.Add(null);
                }
                i++;
            }
            return resultsList.ToArray();
        }

        /// <summary>
        /// Returns an empty array whatever the input, and nothing is stored.
        /// </summary>
        public ImportResult[] AddTranslationUnitsMasked(TranslationUnit[] translationUnits, ImportSettings settings, bool[] mask)
        {
            List<ImportResult> importResults = new List<ImportResult>();
            return importResults.ToArray();
        }

        /// <summary>
        /// Nothing is stored; a new default ImportResult is returned.
        /// </summary>
        public ImportResult UpdateTranslationUnit(TranslationUnit translationUnit)
        {
            ImportResult result = new ImportResult();
            return result;
        }

        /// <summary>
        /// Returns an empty array without storing the units.
        /// </summary>
        public ImportResult[] UpdateTranslationUnits(TranslationUnit[] translationUnits)
        {

            List<ImportResult> importResult = new List<ImportResult>();
            return importResult.ToArray();
        }

        /// <summary>
        /// Each selected unit goes through AddTranslationUnit, which yields a default ImportResult;
        /// masked-out units get null at their index, and a null mask selects every unit.
        /// </summary>
        public ImportResult[] AddOrUpdateTranslationUnitsMasked(TranslationUnit[] translationUnits, int[] previousTranslationHashes, ImportSettings settings, bool[] mask)
        {
            List<ImportResult> importResult = new List<ImportResult>();
            int i = 0;
            foreach (TranslationUnit translationUnit in translationUnits)
            {
                if (mask == null || mask[i])
                {
                    ImportResult result = this.AddTranslationUnit(translationUnit, settings);
                    importResult.Add(result);
                }
                else
                {
                    importResult.Add(null);
                }
                i++;
            }
            return importResult.ToArray();
        }

        /// <summary>
        /// Forwards to UpdateTranslationUnit, so the result is a new default ImportResult.
        /// </summary>
        public ImportResult AddTranslationUnit(TranslationUnit translationUnit, ImportSettings settings)
        {

            return UpdateTranslationUnit(translationUnit);
        }

        /// <summary>
        /// Returns an empty array without storing the units.
        /// </summary>
        public ImportResult[] AddTranslationUnits(TranslationUnit[] translationUnits, ImportSettings settings)
        {

            List<ImportResult> importResult = new List<ImportResult>();
            return importResult.ToArray();
        }

        /// <summary>
        /// Returns an empty array without storing the units.
        /// </summary>
        public ImportResult[] AddOrUpdateTranslationUnits(TranslationUnit[] translationUnits, int[] previousTranslationHashes, ImportSettings settings)
        {
            List<ImportResult> importResult = new List<ImportResult>();
            return importResult.ToArray();
        }
    }
}
