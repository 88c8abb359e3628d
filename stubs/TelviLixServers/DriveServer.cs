/*
 * Stand-in for the ESC drive server (urlRds) that TelviLix's EscRaRestApiConnector.CreateDrive calls (one project
 * holds the four server stand-ins of 008; see StandInServer.cs). Plain HTTP on 127.0.0.1.
 *   POST /drives/{idempotency key} {scaId, auId, maxCapacity, initialData{fileName, content, directory}}
 * creates the drive of an SCA account with its first file. The same key again answers the same; another key for
 * a drive that exists answers 409; a body without scaId or auId, or content that is not base64, answers 400.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace TelviLixServers
{
    public sealed class DriveServer : StandInServer
    {
        public sealed class Drive
        {
            public string Key;
            public ulong ScaId;
            public int AuId, MaxCapacity;
            public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        }

        public List<Drive> Drives { get; } = new List<Drive>();

        public DriveServer(int port) : base(port)
        {
        }

        protected override Reply Handle(HttpListenerRequest request, string body)
        {
            var p = request.Url.AbsolutePath.Trim('/').Split('/');
            if (request.HttpMethod != "POST" || p.Length != 2 || p[0] != "drives")
                return Reply.Error(404, "NOT_FOUND", request.HttpMethod + " " + request.Url.AbsolutePath);
            var req = JObject.Parse(body);
            if (req["scaId"] == null || req["auId"] == null)
                return Reply.Error(400, "BAD_REQUEST", "scaId and auId are required");
            var drive = new Drive { Key = p[1], ScaId = (ulong)req["scaId"], AuId = (int)req["auId"], MaxCapacity = (int?)req["maxCapacity"] ?? 0 };
            if (req["initialData"] is JObject data)
            {
                try
                {
                    var path = string.IsNullOrEmpty((string)data["directory"]) ? "" : (string)data["directory"] + "/";
                    drive.Files[path + (string)data["fileName"]] = Convert.FromBase64String((string)data["content"] ?? "");
                }
                catch (FormatException)
                {
                    return Reply.Error(400, "BAD_CONTENT", "initialData.content is not base64");
                }
            }
            lock (Drives)
            {
                var existing = Drives.FirstOrDefault(d => d.ScaId == drive.ScaId);
                if (existing != null && existing.Key != drive.Key)
                    return Reply.Error(409, "DRIVE_EXISTS", $"SCA {drive.ScaId} has a drive already");
                if (existing == null)
                    Drives.Add(drive);
            }
            Console.WriteLine($"Drive: SCA {drive.ScaId}, auth user {drive.AuId}, files: {string.Join(", ", drive.Files.Keys)}");
            return Reply.Json("{}");
        }
    }
}
