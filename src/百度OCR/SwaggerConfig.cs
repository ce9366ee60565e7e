/*
 * Turns on Swagger API documentation and its browsable UI for the Web API, with one "v1" version
 * and descriptions taken from the assembly's XML doc comments.
 */
using System.Web.Http;
using Swashbuckle.Application;
using System;
using System.Reflection;
using System.Web.Http.Controllers;
using WebActivatorEx;

[assembly: PreApplicationStartMethod(typeof(百度OCR.SwaggerConfig), "Register")]

namespace 百度OCR
{
    public class SwaggerConfig
    { 
        /// <summary>
        /// Runs before application start through the PreApplicationStartMethod attribute, so the
        /// Swagger routes are registered before any request arrives.
        /// </summary>
        public static void Register()
        {
            var thisAssembly = typeof(SwaggerConfig).Assembly;
            GlobalConfiguration.Configuration
                .EnableSwagger(c =>
                {
                    c.SingleApiVersion("v1", "图宇AI工具箱");

                    // Passes the simple assembly name, which becomes the XML file name.
                    c.IncludeXmlComments( GetXmlCommentsPath(thisAssembly.GetName().Name));
                })
                .EnableSwaggerUi(c =>
                { 
                });
        } 
        
        protected static string GetXmlCommentsPath(string name)
        {
            // Builds BaseDirectory + "bin\<assembly name>.XML". The build must write the XML
            // documentation file there, because Swagger reads its summaries from it.
            return String.Format("{0}\\bin\\{1}.XML", AppDomain.CurrentDomain.BaseDirectory, name);
        }
    }
}
