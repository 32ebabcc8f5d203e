// Stand-in for the game's server (the SK backend): an answer, as JSON, as a file, or an HTTP error.
using System.Collections.Generic;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed class ServerResponse
    {
        public int Status { get; private set; } = 200;
        public string Reason { get; private set; } = "OK";
        public string ContentType { get; private set; } = "application/json";
        public byte[] Body { get; private set; } = new byte[0];

        public string Text { get { return Encoding.UTF8.GetString(Body); } }

        public static ServerResponse Json(JsonNode json)
        {
            return new ServerResponse { Body = Encoding.UTF8.GetBytes(json.ToJsonString()) };
        }

        /// <summary>{"status":"success"} with the given members.</summary>
        public static ServerResponse Success(params KeyValuePair<string, JsonNode>[] members)
        {
            var json = new JsonObject { ["status"] = "success" };
            foreach (var m in members) json[m.Key] = m.Value;
            return Json(json);
        }

        /// <summary>{"status":"failure","errorDescription":...}: the server's own refusal, still HTTP 200.</summary>
        public static ServerResponse Failure(string description)
        {
            return Json(new JsonObject { ["status"] = "failure", ["errorDescription"] = description });
        }

        public static ServerResponse File(byte[] bytes, string contentType)
        {
            return new ServerResponse { Body = bytes, ContentType = contentType };
        }

        public static ServerResponse NotFound(string what)
        {
            return new ServerResponse
            {
                Status = 404, Reason = "Not Found",
                Body = Encoding.UTF8.GetBytes(new JsonObject { ["status"] = "failure", ["errorDescription"] = what }.ToJsonString())
            };
        }

        public static KeyValuePair<string, JsonNode> Member(string key, JsonNode value)
        {
            return new KeyValuePair<string, JsonNode>(key, value);
        }
    }
}
