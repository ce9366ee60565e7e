/*
 * Checks that the app hosted from its source folder serves a Swagger 2.0 document whose title and
 * version match the SingleApiVersion call in SwaggerConfig.cs.
 */
using AspNetHost;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using Xunit;

namespace OCR.Tests
{
    public class SwaggerTests
    {
        [Fact]
        public void HostedAppPublishesDocsAsSwaggerConfigGivesThem()
        {
            // Climbs five levels from the test output directory to reach the app folder.
            string app = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../src/百度OCR"));
            JObject doc = JObject.Parse(Host.Create(app).Process("swagger/docs/v1", ""));
            Assert.Equal("2.0", (string)doc["swagger"]);
            // The served title is spliced into the expected source text, so this passes only when
            // the config passes exactly that title.
            Assert.Contains("c.SingleApiVersion(\"v1\", \"" + doc["info"]["title"] + "\")", File.ReadAllText(Path.Combine(app, "SwaggerConfig.cs")));
            Assert.Equal("v1", (string)doc["info"]["version"]);
        }
    }
}
