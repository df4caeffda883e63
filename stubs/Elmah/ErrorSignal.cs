// Stand-in for ELMAH (Error Logging Modules and Handlers), which no package source serves for
// System.Web: only ErrorSignal.FromCurrentContext().Raise, which records the error with the
// request's URL in the site's log through log4net.
using System;
using System.Web;
using log4net;

namespace Elmah
{
    public sealed class ErrorSignal
    {
        private static readonly ILog Log = LogManager.GetLogger("Elmah");
        private readonly HttpContext context;

        private ErrorSignal(HttpContext context)
        {
            this.context = context;
        }

        public static ErrorSignal FromCurrentContext()
        {
            return new ErrorSignal(HttpContext.Current);
        }

        public void Raise(Exception e)
        {
            Log.Error("ELMAH: " + context.Request.Url, e);
        }
    }
}
