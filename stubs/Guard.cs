// Stand-in for the application framework, which no registry serves: argument checks.
using System;

namespace Autodesk.Dorvanex
{
    public static class Guard
    {
        public static void IsNullOrWhiteSpace(string value, string name)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentException("Value cannot be null, empty or white space.", name);
            }
        }
    }
}
