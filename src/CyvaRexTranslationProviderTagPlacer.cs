using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using Sdl.LanguagePlatform.Core;
using System.Web;

namespace CyvaRex
{
    /// <summary>
    /// Built once per source segment. It records each tag and the whitespace around it, produces
    /// encoded plain text for the service, and later rebuilds a tagged segment from the
    /// translation.
    /// </summary>
    public class CyvaRexTranslationProviderTagPlacer
    {
        private Dictionary<string, CyvaRexTranslationTag> tagMap;
        private string preTranslateSource;
        private string returnedText;
        private Segment sourceSegment;

        public CyvaRexTranslationProviderTagPlacer(Segment _sourceSegment)
        {
            sourceSegment = _sourceSegment;
            // Building the map also fills preTranslateSource, so PreparedSourceText is only ready
            // after this runs.
            tagMap = CreateTagMap();
        }

        /// <summary>
        /// True only if every tag string appears somewhere in the target. How often it appears is
        /// not checked, and a segment without tags always passes.
        /// </summary>
        public bool CheckTarget(string target)
        {
            //for each key/value pair in the tag map
            foreach (KeyValuePair<string, CyvaRexTranslationTag> tagPair in tagMap)
            {
                //check target text to see if it contains original tag
                if (!target.Contains(tagPair.Key))
                {
                    return false;
                }
            }

            return true;
        }

        //decode xml-encoded text
        private string decodeText(string text)
        {
            return HttpUtility.HtmlDecode(text);
        }

        //create map that connects xml-encoded versions of tags to sdl tags
        private Dictionary<string, CyvaRexTranslationTag> CreateTagMap()
        {
            //create new map
            tagMap = new Dictionary<string, CyvaRexTranslationTag>();

            //loop through the segment
            for (int i = 0; i < sourceSegment.Elements.Count; i++)
            {
                //check if the segment part is a tag
                if ((sourceSegment.Elements[i].GetType().ToString()) == "Sdl.LanguagePlatform.Core.Tag")
                {
                    //create cyvarex tag using sdl tag
                    CyvaRexTranslationTag newTag = new CyvaRexTranslationTag((Tag)sourceSegment.Elements[i].Duplicate());

                    //encode sdl tag, use as key in map
                    string encodedTag = newTag.SdlTag.ToString();

                    //add tag to text for ATR engine
                    preTranslateSource += encodedTag;

                    //if tag is not the first segment part and the previous segment part is not a tag, add trailing spaces if needed
                    if (i > 0 && !(sourceSegment.Elements[i - 1].GetType().ToString()).Equals("Sdl.LanguagePlatform.Core.Tag"))
                    {
                        string prevText = sourceSegment.Elements[i - 1].ToString();
                        // Previous text that is only whitespace adds no left padding. The tag
                        // before it already keeps that whitespace as its right padding, so it is
                        // not restored twice.
                        if (!prevText.Trim().Equals(""))
                        {
                            // Example: previous text "Click  " gives numPadding 2 and padLeft "  ".
                            int numPadding = prevText.Length - prevText.TrimEnd().Length;
                            newTag.padLeft = prevText.Substring(prevText.Length - numPadding);
                        }
                    }

                    //if tag is not the last segment part and the next segment part is not a tag, add leading spaces if needed
                    if (i < sourceSegment.Elements.Count - 1 && !(sourceSegment.Elements[i + 1].GetType().ToString()).Equals("Sdl.LanguagePlatform.Core.Tag"))
                    {
                        string nextText = sourceSegment.Elements[i + 1].ToString();

                        // Example: next text " here" gives padRight " ", and text that is all
                        // whitespace is kept whole.
                        int numPadding = nextText.Length - nextText.TrimStart().Length;
                        newTag.padRight = nextText.Substring(0, numPadding);
                    }

                    //add entry to map with encoded tag and cyvarex tag object
                    tagMap.Add(encodedTag, newTag);
                }
                else
                {
                    //normal text sub segment
                    string encodedSegment = HttpUtility.HtmlEncode(sourceSegment.Elements[i].ToString());
                    // Text is HTML-encoded while tags are appended as they are, so markup
                    // characters in the text cannot be read back as tags.
                    preTranslateSource += encodedSegment;
                }
            }


            //return map
            return tagMap;
        }

        /// <summary>
        /// Decoding first restores the characters that HtmlEncode escaped in the text parts, before
        /// the split.
        /// </summary>
        public Segment GetTaggedSegment(string _returnedText)
        {
            //set returned text using decoded text
            returnedText = decodeText(_returnedText);

            //create empty new tagged segment
            Segment taggedSegment = new Segment();

            //loop through sub parts of translated text
            foreach (string subSegment in splitTranslation())
            {
                //if it is a key in the tag map, drop the corresponding tag object into the segment
                if (tagMap.ContainsKey(subSegment))
                {
                    // Any exception here is swallowed. Parts added before it stay, and the
                    // remaining pieces are still processed.
                    try
                    {
                        string padLeft = tagMap[subSegment].padLeft;
                        string padRight = tagMap[subSegment].padRight;
                        if (padLeft.Length > 0)
                        {
                            taggedSegment.Add(padLeft);
                        }
                        taggedSegment.Add(tagMap[subSegment].SdlTag);
                        if (padRight.Length > 0)
                        {
                            taggedSegment.Add(padRight);
                        }
                    }
                    catch
                    {
                    }
                }
                else
                {
                    //add if non-empty
                    if (subSegment.Trim().Length > 0 )
                    {
                        // Text pieces are trimmed and whitespace-only pieces are dropped, so
                        // spacing next to tags comes only from the stored padding.
                        taggedSegment.Add(subSegment.Trim());
                    }
                }
            }

            //return tagged segment
            return taggedSegment;
        }

        public string PreparedSourceText
        {
            get
            {
                // Null when the segment has no elements, since nothing is ever appended.
                return preTranslateSource;
            }
        }

        //split translated segment
        private string[] splitTranslation()
        {
            //set split to tag regex
            // The capture group makes Regex.Split keep the matched tag strings in the result, so
            // they can be looked up in the tag map.
            Regex splitRegex = new Regex(@"(<e\\[0-9]+/>)");

            //split using regex, return elements
            return splitRegex.Split(returnedText);
        }
    }
}
