// Plain stand-in for Unity's WWWForm (form fields sent as an application/x-www-form-urlencoded body), for running the game here.
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            // Null becomes an empty field here, whereas Unity's AddField throws on a null value.
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }

        internal byte[] Encode()
        {
            var body = new StringBuilder();
            foreach (var field in fields)
            {
                if (body.Length > 0)
                {
                    body.Append('&');
                }
                body.Append(WebUtility.UrlEncode(field.Key)).Append('=').Append(WebUtility.UrlEncode(field.Value));
            }
            return Encoding.UTF8.GetBytes(body.ToString());
        }
    }
}
