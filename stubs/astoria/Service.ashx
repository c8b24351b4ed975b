<%@ WebHandler Language="C#" Class="Service" %>
// Stand-in for the Astoria (ADO.NET Data Services) service: serves Service.ashx/<Set> of gallery.json as {"d": [...]}.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Script.Serialization;

public class Service : IHttpHandler
{
    public bool IsReusable { get { return false; } }

    public void ProcessRequest(HttpContext context)
    {
        var query = context.Request.QueryString;
        var json = new JavaScriptSerializer();
        var sets = (IDictionary<string, object>)json.DeserializeObject(File.ReadAllText(context.Server.MapPath("~/gallery.json")));
        object set;
        if ((query["$format"] ?? "json") != "json")
            context.Response.StatusCode = (int)HttpStatusCode.UnsupportedMediaType;
        else if (!sets.TryGetValue(context.Request.PathInfo.Trim('/'), out set))
            context.Response.StatusCode = (int)HttpStatusCode.NotFound;
        else
            context.Response.Write(json.Serialize(new
            {
                d = ((IEnumerable)set).Cast<IDictionary<string, object>>()
                    .Skip(int.Parse(query["$skip"] ?? "0")).Take(int.Parse(query["$top"] ?? "1000"))
                    .Select(record => record.Where(field => !(field.Value is IList) || field.Key == query["$expand"]).ToDictionary(field => field.Key, field => field.Value))
            }));
    }
}
