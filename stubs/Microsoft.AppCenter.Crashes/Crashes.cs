// Stand-in for the Microsoft.AppCenter.Crashes package (crash reporting service, not available
// here): TrackError writes the error to standard error instead of sending it.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            var where = properties != null && properties.TryGetValue("where", out var w) ? w + ": " : "";
            Console.Error.WriteLine("ERROR " + where + exception);
        }
    }
}
