using System.Text;
using Sdl.LanguagePlatform.Core;

namespace CyvaRex
{
    /// <summary>
    /// Collects a segment's text, each tag in its text form, as SearchSegment walks the elements.
    /// </summary>
    public class SegmentVisitor : ISegmentElementVisitor
    {
        private StringBuilder _plainText;

        public SegmentVisitor(ListTranslationOptions options)
        {
            this._plainText = new StringBuilder();
        }

        public void Initialize()
        {
            this._plainText.Clear();
        }

        public string GetString()
        {
            return this._plainText.ToString();
        }

        public void VisitText(Text text)
        {
            this._plainText.Append(text.Value);
        }

        public void VisitTag(Tag tag)
        {
            this._plainText.Append(tag.ToString());
        }
    }
}
