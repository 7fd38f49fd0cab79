// Stand-in for the analytics service's client: TrackEvent prints the event and its properties on
// one line instead of sending them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelvelixGrowTool
{
    public static class Facade
    {
        public static void TrackEvent(string eventName, Dictionary<string, object> properties, bool flag)
        {
            Console.WriteLine(eventName + ": " + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)));
        }
    }
}
