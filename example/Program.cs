using System;
using UnityEngine;

// The engine's stand-in for a player: registers the scenes and prefabs, loads MainMenu, runs frames and
// reads one input line at a time (see Host.Command), printing Debug.Log lines.
public static class Program
{
    public static void Main()
    {
        Host.Register();
        Engine.Log += Console.WriteLine;
        Engine.LoadScene("MainMenu");
        Engine.Step(0.1f);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                string answer = Host.Command(line);
                if (answer != null) Console.WriteLine(answer);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }
}
