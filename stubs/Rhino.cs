// A plain stand-in for RhinoCommon, which no registry serves here: only what the plug-in calls.
using System;

namespace Rhino
{
    public static class RhinoApp
    {
        public static void WriteLine(string message)
        {
            Console.WriteLine(message);
        }
    }
}
