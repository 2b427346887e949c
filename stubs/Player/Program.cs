// Stand-in for the Unity player's start: builds the first scene, then takes typed lines from
// standard input (see Host.Send) and prints the screen after each.
using System;

public static class Program
{
    public static void Main()
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        Host.Boot();
        Console.WriteLine(Host.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "") continue;
            try { Host.Send(line); }
            catch (Exception e) { Console.WriteLine("error: " + e); }
            Console.WriteLine(Host.Screen());
        }
    }
}
