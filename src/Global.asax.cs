/*
 * Starts the MVC application. It registers areas, a global HandleErrorAttribute and the default
 * controller/action/id route, then loads log4net settings from log.conf.xml in the site root.
 */
using System.IO;
using System.Web.Mvc;
using System.Web.Routing;
using log4net;
using log4net.Config;

namespace ObmeTo
{
    public class MvcApplication : System.Web.HttpApplication
    {

         private static readonly ILog Log = LogManager.GetLogger("");

         public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            filters.Add(new HandleErrorAttribute());
        }

        public static void RegisterRoutes(RouteCollection routes)
        {
            // .axd resource requests are left out of MVC routing and go to their own handlers.
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");

            routes.MapRoute(
                "Default", // Route name
                "{controller}/{action}/{id}", // URL with parameters
                new { controller = "Home", action = "Index", id = UrlParameter.Optional } // Parameter defaults
            );

        }

        protected void Application_Start()
        {
            AreaRegistration.RegisterAllAreas();

            RegisterGlobalFilters(GlobalFilters.Filters);
            RegisterRoutes(RouteTable.Routes);

            // Server.MapPath turns the app-relative path into a file path on disk before log4net
            // reads it.
            FileInfo configFile = new FileInfo(Server.MapPath("~/log.conf.xml"));
            XmlConfigurator.Configure(configFile);
            Log.Debug("log4net's up and running.");
        }
    }
}
