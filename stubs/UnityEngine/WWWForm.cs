// Stand-in for Unity's WWWForm: the fields and files of a POST, encoded as a URL-encoded form, or as
// multipart/form-data once a file is added, with the matching Content-Type header.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        sealed class Part
        {
            public string name;
            public byte[] data;
            public string fileName;
            public string mimeType;
        }

        readonly List<Part> m_parts = new List<Part>();
        bool m_hasFiles;
        readonly string m_boundary = "----UnityFormBoundary" + Guid.NewGuid().ToString("N").Substring(0, 16);

        public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
        public void AddField(string fieldName, string value, Encoding e)
        {
            m_parts.Add(new Part { name = fieldName, data = e.GetBytes(value ?? "") });
        }

        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            m_hasFiles = true;
            m_parts.Add(new Part { name = fieldName, data = contents ?? new byte[0], fileName = fileName ?? fieldName + ".dat", mimeType = mimeType ?? "application/octet-stream" });
        }

        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string>
                {
                    ["Content-Type"] = m_hasFiles ? "multipart/form-data; boundary=\"" + m_boundary + "\"" : "application/x-www-form-urlencoded"
                };
            }
        }

        public byte[] data
        {
            get
            {
                var stream = new MemoryStream();
                if (!m_hasFiles)
                {
                    var text = new StringBuilder();
                    foreach (Part p in m_parts)
                    {
                        if (text.Length > 0) text.Append('&');
                        text.Append(WWW.EscapeURL(p.name)).Append('=').Append(WWW.EscapeURL(Encoding.UTF8.GetString(p.data)));
                    }
                    return Encoding.UTF8.GetBytes(text.ToString());
                }
                foreach (Part p in m_parts)
                {
                    var head = new StringBuilder();
                    head.Append("--").Append(m_boundary).Append("\r\n");
                    head.Append("Content-Disposition: form-data; name=\"").Append(p.name).Append('"');
                    if (p.fileName != null) head.Append("; filename=\"").Append(p.fileName).Append('"');
                    head.Append("\r\n");
                    head.Append("Content-Type: ").Append(p.mimeType ?? "text/plain; charset=\"utf-8\"").Append("\r\n\r\n");
                    Write(stream, Encoding.UTF8.GetBytes(head.ToString()));
                    Write(stream, p.data);
                    Write(stream, Encoding.UTF8.GetBytes("\r\n"));
                }
                Write(stream, Encoding.UTF8.GetBytes("--" + m_boundary + "--\r\n"));
                return stream.ToArray();
            }
        }

        static void Write(Stream s, byte[] bytes) { s.Write(bytes, 0, bytes.Length); }
    }
}
