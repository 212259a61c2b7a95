/*
 * xUnit tests covering tag placement and checking in a translated segment, request signature
 * order, and picking language codes from tab-separated lines.
 */
using System.Collections.Generic;
using Sdl.LanguagePlatform.Core;
using Xunit;

namespace CyvaRex.Tests
{
    public class RuleTests
    {
        [Fact]
        public void TagPlacerPutsTagsBackWithTheSourceSpacing()
        {
            // The source has two spaces before tag 1 and one after tag 2. The expected output
            // moves the target's spaces to match and unescapes &amp;.
            CyvaRexTranslationProviderTagPlacer placer = new CyvaRexTranslationProviderTagPlacer(Host.Segment("Click  ", 1, "here", 2, " now"));

            Assert.True(placer.CheckTarget("Klicken<e\\1/> hier &amp; <e\\2/>jetzt"));
            Assert.Equal("Klicken  <e\\1/>hier &<e\\2/> jetzt", placer.GetTaggedSegment("Klicken<e\\1/> hier &amp; <e\\2/>jetzt").ToString());
            // Tag 2 is missing here, so the target must be rejected.
            Assert.False(placer.CheckTarget("Klicken <e\\1/> hier jetzt"));
        }

        [Fact]
        public void SignatureHashesItsPartsInOrder()
        {
            // SHA-256 of "key" + MD5 hex of "Hallo Welt" + "salt" + "1700000000000" + "secret", computed outside the code.
            Assert.Equal("f8254a07fb780c7e71bfd2c8e421bb50fd35d4107bf6dd5233e1311a2ca00f8e", new Common().buidSign("key", "secret", "Hallo Welt", "salt", "1700000000000"));
        }

        [Fact]
        public void LanguageCodeTakesTheFirstFullMatchingLine()
        {
            // The first line has only three fields, so it must not match. The second line's fields
            // are expected back trimmed.
            List<string> list = new List<string> { "en-US\tde-DE\ten", "en-US\tde-DE\t en \tde-x", "en-US\tde-DE\ten\tde" };

            Assert.Equal(new[] { "en", "de-x" }, Common.getCyvaRexLanguageCode(list, "en-US", "de-DE"));
            // Matching is case-sensitive, so "en-us" finds nothing.
            Assert.Empty(Common.getCyvaRexLanguageCode(list, "en-us", "de-DE"));
        }
    }
}
