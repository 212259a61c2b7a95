using Sdl.LanguagePlatform.Core;

namespace CyvaRex
{
    /// <summary>
    /// One tag of a source segment, with the whitespace the tag placer found on each side of it.
    /// </summary>
    public class CyvaRexTranslationTag
    {
        public CyvaRexTranslationTag(Tag tag)
        {
            this.SdlTag = tag;
            this.padLeft = "";
            this.padRight = "";
        }

        public Tag SdlTag { get; set; }
        public string padLeft { get; set; }
        public string padRight { get; set; }
    }
}
