/*
 * Collects the fields of a Google Analytics event hit through chained With calls. The builder
 * becomes FormUrlEncodedContent wherever it is assigned or passed as one. Category, action and
 * label are shortened as they are set, while tracking and client ids are stored unchanged. The
 * conversion always sends protocol version 1 with hit type event.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Text;





namespace Analytics.Google.DSL
{
    /// <summary>
    /// Придерживаемся принципа Tell Not Ask, поэтому имплицитный оператор конвертации в FormUrlEncodedContent.
    /// Выправляет длину некоторых параметров, исходя из дегенеративной вариации UTF-8,
    /// согласно <a href="https://developers.google.com/analytics/devguides/collection/protocol/v1/parameters">протоколу Google</a>
    /// </summary>
    internal class FormUrlEncodedContentForGoogleAnalyticsBuilder
    {
        private string _trackingId;
        private string _clientId;
        private string _category;
        private string _action;
        private string _label;

        public FormUrlEncodedContentForGoogleAnalyticsBuilder WithTrackingId(string trackingId)
        {
            _trackingId = trackingId;
            return this;
        }

        public FormUrlEncodedContentForGoogleAnalyticsBuilder WithClientId(string clientId)
        {
            _clientId = clientId;
            return this;
        }

        public FormUrlEncodedContentForGoogleAnalyticsBuilder WithCategory(string category)
        {
            // The category limit is 150, and the action and label limits are 500. Each limit is
            // applied when the value is set, not at conversion.
            _category = TrimStringToFitASCIIBytesLength(category, 150);
            return this;
        }

        public FormUrlEncodedContentForGoogleAnalyticsBuilder WithAction(string action)
        {
            _action = TrimStringToFitASCIIBytesLength(action, 500);
            return this;
        }

        public FormUrlEncodedContentForGoogleAnalyticsBuilder WithLabel(string label)
        {
            _label = TrimStringToFitASCIIBytesLength(label, 500);
            return this;
        }

        /// <summary>
        /// Shortens source until Encoding.ASCII counts at most length bytes for it. For ASCII text
        /// this keeps the first length characters, so 620 characters with a limit of 500 leave 500.
        /// Null, empty or short enough input is returned unchanged.
        /// </summary>
        private string TrimStringToFitASCIIBytesLength(string source, int length)
        {
            if (string.IsNullOrEmpty(source))
                return source;
            char[] chars = source.ToCharArray();
            int n = chars.Length;
            if (Encoding.ASCII.GetByteCount(chars, 0, n) <= length)
                return source;
            // Drops one character per pass and recounts the prefix, so the work grows with how far
            // the text is over the limit.
            while (Encoding.ASCII.GetByteCount(chars, 0, n) > length)
                n--;

            return new string(chars, 0, n);
        }



        /// <summary>
        /// No build method is needed; each conversion creates new content from the field values the
        /// builder holds at that moment.
        /// </summary>
        public static implicit operator FormUrlEncodedContent(FormUrlEncodedContentForGoogleAnalyticsBuilder builder)
        {
            var formUrlEncodedContentParameters = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string,string>("v","1"),
                new KeyValuePair<string,string>("t","event"),
                new KeyValuePair<string,string>("tid",builder._trackingId),
                new KeyValuePair<string,string>("cid",builder._clientId),
                new KeyValuePair<string,string>("ec",builder._category),
                new KeyValuePair<string,string>("ea",builder._action)
            };
            // An unset label is omitted, but an empty string set through WithLabel is still sent.
            if (builder._label != null)
                formUrlEncodedContentParameters.Add(new KeyValuePair<string, string>("el", builder._label));
            return new FormUrlEncodedContent(formUrlEncodedContentParameters);
        }
    }
}
