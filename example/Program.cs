// Plays the host's part: factory -> provider -> language direction -> SearchSegments, then prints
// each segment's suggestions. Usage: Example URI SOURCE-CULTURE TARGET-CULTURE < segments
// (one segment a line; <e\N/> in a line is tag N).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using CyvaRex;
using Sdl.LanguagePlatform.Core;
using Sdl.LanguagePlatform.TranslationMemory;
using Sdl.LanguagePlatform.TranslationMemoryApi;

namespace Example
{
    public class Program
    {
        public static int Main(string[] args)
        {
            // args[0] is the provider URI, whose query holds the settings.
            ITranslationProvider provider = new ListTranslationProviderFactory().CreateTranslationProvider(new Uri(args[0]), null, null);
            LanguagePair pair = new LanguagePair(new CultureInfo(args[1]), new CultureInfo(args[2]));
            // GetLanguageDirection throws ArgumentException for an unlisted pair, so the pair is
            // checked first and the program exits with 1.
            if (!provider.SupportsLanguageDirection(pair))
            {
                Console.Error.WriteLine("Language pair not supported: " + args[1] + " to " + args[2]);
                return 1;
            }
            ITranslationProviderLanguageDirection direction = provider.GetLanguageDirection(pair);

            List<Segment> segments = new List<Segment>();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Segment segment = new Segment(pair.SourceCulture);
                // The capture group keeps each tag as its own piece: "Click <e\1/>here" splits
                // into "Click ", "<e\1/>" and "here"; a tag at either end, or two adjacent tags,
                // leave empty pieces.
                foreach (string part in Regex.Split(line, @"(<e\\[0-9]+/>)"))
                {
                    // Anchored, so only a piece that is a whole tag becomes a Tag, numbered by its
                    // digits.
                    Match tag = Regex.Match(part, @"^<e\\([0-9]+)/>$");
                    if (tag.Success)
                    {
                        segment.Add(new Tag(int.Parse(tag.Groups[1].Value)));
                    }
                    else if (part != "")
                    {
                        // Skips the empty pieces the split leaves around tags.
                        segment.Add(part);
                    }
                }
                // A blank line still adds an empty segment, which keeps segment numbers in step
                // with input lines.
                segments.Add(segment);
            }

            SearchSettings settings = new SearchSettings();
            settings.Mode = SearchMode.NormalSearch;
            // The loop below pairs results[i] with segments[i], so it relies on one result set per
            // segment, in input order.
            SearchResults[] results = direction.SearchSegments(settings, segments.ToArray());
            for (int i = 0; i < results.Length; i++)
            {
                Console.WriteLine("Segment " + (i + 1) + ": " + segments[i]);
                foreach (SearchResult result in results[i])
                {
                    Console.WriteLine("  source: " + result.MemoryTranslationUnit.SourceSegment);
                    Console.WriteLine("  target: " + result.MemoryTranslationUnit.TargetSegment);
                }
            }
            return 0;
        }
    }
}
