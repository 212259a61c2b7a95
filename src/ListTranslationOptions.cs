using System;
using System.Collections.Specialized;
using System.Web;

namespace CyvaRex
{
    /// <summary>
    /// The provider's settings, read from the query of its URI; a missing parameter reads as "".
    /// The service's language codes are set by the provider for the chosen pair.
    /// </summary>
    public class ListTranslationOptions
    {
        public ListTranslationOptions(Uri uri)
        {
            NameValueCollection query = HttpUtility.ParseQueryString(uri.Query);
            this.appKey = query["appKey"] ?? "";
            this.appSecret = query["appSecret"] ?? "";
            this.Industry = query["Industry"] ?? "";
            this.Ignoretag = query["Ignoretag"] ?? "";
        }

        public string appKey { get; set; }
        public string appSecret { get; set; }
        public string Industry { get; set; }
        public string Ignoretag { get; set; }
        public string Sourcelangcode { get; set; }
        public string Targetlangcode { get; set; }

        public ListTranslationOptions Copy()
        {
            return (ListTranslationOptions)this.MemberwiseClone();
        }
    }
}
