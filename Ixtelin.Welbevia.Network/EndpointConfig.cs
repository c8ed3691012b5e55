using System;
using System.Text;

namespace Ixtelin.Welbevia.Network
{
    /// <summary>
    /// One request to the service in the "central" form the clients build: the base address, the
    /// endpoint (a controller name with a trailing '?', e.g. "dpi?") and a query payload
    /// "taskID=&lt;Type&gt;.&lt;task&gt;_&lt;guid&gt;&amp;DeviceHandle=N...".
    /// ToUri turns it into the service's Web API route api/{controller}/{action}?{query}.
    /// </summary>
    public class EndpointConfig
    {
        public EndpointConfig(string baseUrl, string endpoint)
        {
            BaseUrl = baseUrl;
            Endpoint = endpoint;
            Payload = string.Empty;
        }

        public string BaseUrl { get; set; }

        public string Endpoint { get; set; }

        public string Payload { get; set; }

        /// <summary>The controller: the endpoint without slashes and the '?'.</summary>
        public string Controller
        {
            get { return (Endpoint ?? string.Empty).Trim().TrimEnd('?').Trim('/'); }
        }

        /// <summary>
        /// The task named in the payload's taskID ("DPI.getByDeviceHandle_3f2a..." gives
        /// "getByDeviceHandle"), or null when the payload has none.
        /// </summary>
        public string Task
        {
            get
            {
                string taskId = GetParameter("taskID");
                if (string.IsNullOrEmpty(taskId))
                    return null;
                int dot = taskId.IndexOf('.');
                int underscore = taskId.LastIndexOf('_');
                string task = dot >= 0 ? taskId.Substring(dot + 1) : taskId;
                if (underscore > dot)
                    task = taskId.Substring(dot + 1, underscore - dot - 1);
                return task;
            }
        }

        /// <summary>
        /// The service action for the task: "set" is the service's putbyfeature, the others
        /// ("getByDeviceHandle"...) are the action names themselves, lower-cased.
        /// </summary>
        public string Action
        {
            get
            {
                string task = Task;
                if (string.IsNullOrEmpty(task))
                    return null;
                if (string.Equals(task, "set", StringComparison.OrdinalIgnoreCase))
                    return "putbyfeature";
                return task.ToLowerInvariant();
            }
        }

        /// <summary>Value of a payload parameter (names compare without case), or null.</summary>
        public string GetParameter(string name)
        {
            foreach (string pair in (Payload ?? string.Empty).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = eq >= 0 ? pair.Substring(0, eq) : pair;
                if (string.Equals(key, name, StringComparison.OrdinalIgnoreCase))
                    return eq >= 0 ? Uri.UnescapeDataString(pair.Substring(eq + 1)) : string.Empty;
            }
            return null;
        }

        /// <summary>
        /// The absolute address: BaseUrl + "api/{controller}/{action}?" + the payload, where the
        /// payload's DeviceHandle is passed as the service's "handle" argument and the taskID stays
        /// as a (not bound) query value for the service log.
        /// </summary>
        public Uri ToUri()
        {
            var path = new StringBuilder();
            string baseUrl = BaseUrl ?? string.Empty;
            path.Append(baseUrl.EndsWith("/") ? baseUrl : baseUrl + "/");
            path.Append("api/").Append(Controller);
            string action = Action;
            if (!string.IsNullOrEmpty(action))
                path.Append('/').Append(action);

            var query = new StringBuilder();
            foreach (string pair in (Payload ?? string.Empty).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string item = pair;
                if (item.StartsWith("DeviceHandle=", StringComparison.OrdinalIgnoreCase))
                    item = "handle=" + item.Substring("DeviceHandle=".Length);
                if (query.Length > 0)
                    query.Append('&');
                query.Append(item);
            }
            if (query.Length > 0)
                path.Append('?').Append(query);

            return new Uri(path.ToString());
        }
    }
}
