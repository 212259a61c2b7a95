// Stands in for the host's SDK (segments, their elements and language pairs): only the types and
// members that the plug-in calls, written from its callers.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Sdl.LanguagePlatform.Core.Tokenization;

namespace Sdl.LanguagePlatform.Core
{
    /// <summary>
    /// The SDK's visitor interface also has methods for token elements, such as VisitSimpleToken,
    /// VisitNumberToken, VisitDateTimeToken, VisitMeasureToken and VisitTagToken; this stub
    /// declares only VisitText and VisitTag.
    /// </summary>
    public interface ISegmentElementVisitor
    {
        void VisitText(Text text);
        void VisitTag(Tag tag);
    }

    public abstract class SegmentElement
    {
        public abstract SegmentElement Duplicate();
        public abstract void AcceptSegmentElementVisitor(ISegmentElementVisitor visitor);
    }

    public class Text : SegmentElement
    {
        public Text(string value)
        {
            this.Value = value;
        }

        public string Value { get; set; }

        public override SegmentElement Duplicate()
        {
            return new Text(this.Value);
        }

        public override void AcceptSegmentElementVisitor(ISegmentElementVisitor visitor)
        {
            visitor.VisitText(this);
        }

        public override string ToString()
        {
            return this.Value;
        }
    }

    public class Tag : SegmentElement
    {
        public Tag(int number)
        {
            this.Number = number;
        }

        public int Number { get; set; }

        public override SegmentElement Duplicate()
        {
            return new Tag(this.Number);
        }

        public override void AcceptSegmentElementVisitor(ISegmentElementVisitor visitor)
        {
            visitor.VisitTag(this);
        }

        /// <summary>
        /// The text form that goes to the service and that the tag placer splits a translation on.
        /// </summary>
        public override string ToString()
        {
            return "<e\\" + this.Number + "/>";
        }
    }

    public class Segment
    {
        public Segment()
        {
            this.Elements = new List<SegmentElement>();
        }

        public Segment(CultureInfo culture) : this()
        {
            this.Culture = culture;
        }

        public CultureInfo Culture { get; set; }
        public List<SegmentElement> Elements { get; set; }
        public List<Token> Tokens { get; set; }

        public void Add(string text)
        {
            this.Elements.Add(new Text(text));
        }

        public void Add(SegmentElement element)
        {
            this.Elements.Add(element);
        }

        public Segment Duplicate()
        {
            Segment copy = new Segment(this.Culture);
            copy.Elements = this.Elements.Select(e => e.Duplicate()).ToList();
            return copy;
        }

        public override string ToString()
        {
            return string.Concat(this.Elements.Select(e => e.ToString()));
        }
    }

    public class SegmentRange
    {
        public SegmentRange(int index, int from, int into)
        {
            this.Index = index;
            this.From = from;
            this.Into = into;
        }

        public int Index { get; set; }
        public int From { get; set; }
        public int Into { get; set; }
    }

    public class LanguagePair
    {
        public LanguagePair(CultureInfo sourceCulture, CultureInfo targetCulture)
        {
            this.SourceCulture = sourceCulture;
            this.TargetCulture = targetCulture;
        }

        public CultureInfo SourceCulture { get; set; }
        public CultureInfo TargetCulture { get; set; }
    }
}

namespace Sdl.LanguagePlatform.Core.Tokenization
{
    public abstract class Token
    {
        public SegmentRange Span { get; set; }
    }

    public class SimpleToken : Token
    {
        public SimpleToken(string text)
        {
            this.Text = text;
        }

        public string Text { get; set; }
    }
}

namespace Sdl.Core.Globalization
{
    /// <summary>
    /// The SDK's enum has further levels, such as Translated and ApprovedSignOff; this stub has
    /// only two.
    /// </summary>
    public enum ConfirmationLevel
    {
        Unspecified,
        Draft
    }
}
