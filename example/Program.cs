using System;

namespace Example
{
    // The start: a player's chat lines from standard input; at its end the player leaves and the plug-in unloads.
    public static class Program
    {
        public static void Main()
        {
            var host = new Host();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!line.StartsWith("/"))
                    continue;
                Console.WriteLine($"> {line}");
                host.Type(line);
            }
            host.Stop();
        }
    }
}
