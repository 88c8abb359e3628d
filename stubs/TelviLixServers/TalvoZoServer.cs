/*
 * Stand-in for the TalvoZo employee server that TelviLix's RaTalvoZoConnector calls (one project holds the four
 * server stand-ins of 008; see StandInServer.cs). Plain HTTP on 127.0.0.1; the employees are the registry's.
 *   GET /DORTELOR_GetEmployeeData     header userid          -> [employee]
 *   GET /DORTELOR_UpdateEmployeeSign  headers userid, signed -> [{status, message}], sets the employee's "Signed"
 * A wrong Basic user or password answers 401. A missing userid, an unknown employee or a signed other than Y or N
 * answers 200 with [{"Error number", "Error message"}], as the server does.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace TelviLixServers
{
    public sealed class TalvoZoServer : StandInServer
    {
        private readonly Registry _reg;

        public TalvoZoServer(int port, Registry registry) : base(port)
        {
            _reg = registry;
        }

        private static Reply Error(string number, string message) =>
            Reply.Json(new JArray(new JObject { ["Error number"] = number, ["Error message"] = message }));

        protected override Reply Handle(HttpListenerRequest request, string body)
        {
            var expected = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(_reg.TalvoZo.User + ":" + _reg.TalvoZo.Password));
            if (request.Headers["Authorization"] != expected)
                return new Reply { Status = 401, Body = "Unauthorized", ContentType = "text/plain" };
            var path = request.Url.AbsolutePath.Trim('/');
            if (path != "DORTELOR_GetEmployeeData" && path != "DORTELOR_UpdateEmployeeSign")
                return new Reply { Status = 404, Body = "Not found", ContentType = "text/plain" };
            var userId = request.Headers["userid"];
            if (string.IsNullOrEmpty(userId))
                return Error("1", "Header userid is missing");
            lock (_reg)
            {
                var employee = _reg.TalvoZo.Employees.FirstOrDefault(e => (string)e["Personal number"] == userId);
                if (employee == null)
                    return Error("2", $"Employee {userId} not found");
                if (path == "DORTELOR_GetEmployeeData")
                    return Reply.Json(new JArray(employee));
                var signed = request.Headers["signed"];
                if (signed != "Y" && signed != "N")
                    return Error("3", "Header signed must be Y or N");
                employee["Signed"] = signed;
                return Reply.Json(new JArray(new JObject { ["status"] = "OK", ["message"] = $"Employee {userId} signed = {signed}" }));
            }
        }
    }
}
