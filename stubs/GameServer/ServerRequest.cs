// Stand-in for the game's server (the SK backend): a request as the server receives it, with the query
// string, the posted form fields and files (URL-encoded or multipart) read out.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace GameServer
{
    public sealed class ServerRequest
    {
        static readonly Regex s_apiPrefix = new Regex(@"^/api/v\d+/([^/]+)", RegexOptions.IgnoreCase);

        public string Method { get; private set; }
        public string Url { get; private set; }
        public string Host { get; private set; }
        /// <summary>The game code of the address (/api/v1/&lt;code&gt;/...), or empty.</summary>
        public string GameCode { get; private set; }
        /// <summary>The path below the game code, such as /ts.json or /users/get.json.</summary>
        public string Path { get; private set; }
        public Dictionary<string, string> Query { get; } = new Dictionary<string, string>();
        public Dictionary<string, string> Form { get; } = new Dictionary<string, string>();
        public Dictionary<string, byte[]> Files { get; } = new Dictionary<string, byte[]>();
        /// <summary>A body posted as JSON or plain text, as it came; empty for forms.</summary>
        public string BodyText { get; private set; } = "";
        public DateTime Time { get; private set; }

        internal ServerRequest(string method, Uri uri, byte[] body, IDictionary<string, string> headers, DateTime time)
        {
            Method = method;
            Url = uri.ToString();
            Host = uri.Host.ToLowerInvariant();
            Time = time;
            string path = Uri.UnescapeDataString(uri.AbsolutePath);
            Match m = s_apiPrefix.Match(path);
            GameCode = m.Success ? m.Groups[1].Value : "";
            Path = m.Success ? path.Substring(m.Length) : path;
            if (Path.Length == 0) Path = "/";
            ReadPairs(uri.Query.TrimStart('?'), Query);
            string contentType = headers.FirstOrDefault(h => h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)).Value ?? "";
            if (body.Length > 0) ReadBody(body, contentType);
        }

        /// <summary>A parameter from the query string, else from the posted form; empty if absent.</summary>
        public string this[string key]
        {
            get
            {
                if (Query.TryGetValue(key, out string q)) return q;
                return Form.TryGetValue(key, out string f) ? f : "";
            }
        }

        /// <summary>Every parameter, the query's and the form's, the form winning.</summary>
        public Dictionary<string, string> Parameters()
        {
            var all = new Dictionary<string, string>(Query);
            foreach (var pair in Form) all[pair.Key] = pair.Value;
            return all;
        }

        static void ReadPairs(string text, Dictionary<string, string> into)
        {
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                into[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
        }

        void ReadBody(byte[] body, string contentType)
        {
            Match b = Regex.Match(contentType, "boundary=\"?([^\";]+)\"?");
            if (contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) && b.Success)
                ReadMultipart(body, b.Groups[1].Value);
            else if (contentType.IndexOf("json", StringComparison.OrdinalIgnoreCase) >= 0 || contentType.StartsWith("text/", StringComparison.OrdinalIgnoreCase))
                BodyText = Encoding.UTF8.GetString(body);
            else
                ReadPairs(Encoding.UTF8.GetString(body), Form);
        }

        void ReadMultipart(byte[] body, string boundary)
        {
            byte[] marker = Encoding.ASCII.GetBytes("--" + boundary);
            int pos = IndexOf(body, marker, 0);
            while (pos >= 0)
            {
                int start = pos + marker.Length;
                if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-') break;
                int next = IndexOf(body, marker, start);
                if (next < 0) break;
                int headerEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                if (headerEnd < 0 || headerEnd > next) break;
                string head = Encoding.UTF8.GetString(body, start, headerEnd - start);
                int dataStart = headerEnd + 4;
                int dataEnd = next - 2;
                byte[] data = new byte[Math.Max(0, dataEnd - dataStart)];
                Array.Copy(body, dataStart, data, 0, data.Length);
                Match name = Regex.Match(head, "name=\"([^\"]*)\"");
                Match file = Regex.Match(head, "filename=\"([^\"]*)\"");
                if (name.Success)
                {
                    if (file.Success) Files[name.Groups[1].Value] = data;
                    else Form[name.Groups[1].Value] = Encoding.UTF8.GetString(data);
                }
                pos = next;
            }
        }

        static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j]) j++;
                if (j == pattern.Length) return i;
            }
            return -1;
        }
    }
}
