// Stand-in for Swashbuckle.Core (not served by any package registry): the members that
// SwaggerConfig calls. swagger/docs/{apiVersion} answers a Swagger 2.0 document built from the
// configuration's ApiExplorer and the XML comments; swagger/ui/index answers a page that shows it.
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Description;
using System.Xml.Linq;

namespace Swashbuckle.Application
{
    public static class HttpConfigurationExtensions
    {
        public static SwaggerEnabledConfiguration EnableSwagger(this HttpConfiguration config, Action<SwaggerDocsConfig> configure)
        {
            SwaggerDocsConfig docs = new SwaggerDocsConfig();
            configure(docs);
            config.Routes.MapHttpRoute("swagger_docs", "swagger/docs/{apiVersion}", null, null, new Handler(request => Docs(docs, request)));
            return new SwaggerEnabledConfiguration(config, docs);
        }

        static HttpResponseMessage Docs(SwaggerDocsConfig docs, HttpRequestMessage request)
        {
            if ((string)request.GetRouteData().Values["apiVersion"] != docs.Version)
                return new HttpResponseMessage(HttpStatusCode.NotFound);
            XDocument comments = docs.XmlCommentsPath != null && File.Exists(docs.XmlCommentsPath) ? XDocument.Load(docs.XmlCommentsPath) : null;
            JObject paths = new JObject();
            foreach (ApiDescription api in request.GetConfiguration().Services.GetApiExplorer().ApiDescriptions)
            {
                string path = "/" + api.RelativePath.Split('?')[0];
                JObject operations = (JObject)paths[path] ?? (JObject)(paths[path] = new JObject());
                // Real Swashbuckle also describes each operation's parameters and response
                // schemas; this stub gives only the XML summary and a fixed 200 "OK".
                operations[api.HttpMethod.Method.ToLowerInvariant()] = new JObject
                {
                    ["summary"] = Summary(comments, api.ActionDescriptor as ReflectedHttpActionDescriptor),
                    ["responses"] = new JObject { ["200"] = new JObject { ["description"] = "OK" } }
                };
            }
            JObject doc = new JObject
            {
                ["swagger"] = "2.0",
                ["info"] = new JObject { ["version"] = docs.Version, ["title"] = docs.Title },
                ["host"] = request.RequestUri.Authority,
                ["paths"] = paths
            };
            return Text(doc.ToString(), "application/json");
        }

        /// <summary>The summary that the XML comments hold for the action's method, as "M:Type.Method(ParamTypes)".</summary>
        static string Summary(XDocument comments, ReflectedHttpActionDescriptor action)
        {
            if (comments == null || action == null) return null;
            var parameters = action.MethodInfo.GetParameters();
            string name = "M:" + action.MethodInfo.DeclaringType.FullName + "." + action.MethodInfo.Name
                + (parameters.Length == 0 ? "" : "(" + string.Join(",", parameters.Select(p => p.ParameterType.FullName)) + ")");
            return comments.Descendants("member").FirstOrDefault(m => (string)m.Attribute("name") == name)?.Element("summary")?.Value.Trim();
        }

        internal static HttpResponseMessage Text(string text, string mediaType) =>
            new HttpResponseMessage { Content = new StringContent(text, Encoding.UTF8, mediaType) };

        internal class Handler : HttpMessageHandler
        {
            readonly Func<HttpRequestMessage, HttpResponseMessage> answer;

            public Handler(Func<HttpRequestMessage, HttpResponseMessage> answer) => this.answer = answer;

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
                Task.FromResult(answer(request));
        }
    }

    public class SwaggerDocsConfig
    {
        internal string Version, Title, XmlCommentsPath;

        /// <summary>
        /// Real Swashbuckle returns an InfoBuilder here for further info fields; this stub returns
        /// nothing.
        /// </summary>
        public void SingleApiVersion(string version, string title)
        {
            Version = version;
            Title = title;
        }

        public void IncludeXmlComments(string xmlCommentsPath) => XmlCommentsPath = xmlCommentsPath;
    }

    public class SwaggerUiConfig
    {
    }

    public class SwaggerEnabledConfiguration
    {
        readonly HttpConfiguration config;
        readonly SwaggerDocsConfig docs;

        internal SwaggerEnabledConfiguration(HttpConfiguration config, SwaggerDocsConfig docs)
        {
            this.config = config;
            this.docs = docs;
        }

        public void EnableSwaggerUi(Action<SwaggerUiConfig> configure)
        {
            // This stub ignores every SwaggerUiConfig setting and serves one plain page that lists
            // the paths, where real Swashbuckle serves the swagger-ui assets.
            configure(new SwaggerUiConfig());
            string page = "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>Swagger UI</title></head><body>"
                + "<h1 id=\"title\"></h1><ul id=\"paths\"></ul><script>"
                + "fetch('../docs/" + docs.Version + "').then(r => r.json()).then(d => {"
                + "document.getElementById('title').textContent = d.info.title + ' ' + d.info.version;"
                + "for (const p in d.paths) for (const m in d.paths[p]) {"
                + "const li = document.createElement('li'); li.textContent = m.toUpperCase() + ' ' + p + ' ' + (d.paths[p][m].summary || '');"
                + "document.getElementById('paths').appendChild(li); } });</script></body></html>";
            config.Routes.MapHttpRoute("swagger_ui", "swagger/ui/{*assetPath}", null, null,
                new HttpConfigurationExtensions.Handler(request => HttpConfigurationExtensions.Text(page, "text/html")));
        }
    }
}
