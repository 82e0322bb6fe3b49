using System;
using System.Globalization;

// The start: builds the demo level and plays it from commands typed on standard input, a line each:
// "click X Y" presses the mouse for one frame at screen pixel X,Y from the bottom left; "wait S" runs S seconds of frames.
// After each it prints what a player would see. It ends at the end of its input, or when an EXT button quits.
public static class Program
{
    public static void Main()
    {
        MyDemoLevel level = new MyDemoLevel();
        // The screen is printed once before any command is read, so the opening state is seen
        // without input.
        level.Wait(0);
        Console.WriteLine(level.Screen());
        string line;
        // QuitCalled is tested before reading, so no line is taken from the input after a quit.
        while (!UnityEngine.Engine.QuitCalled && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            float x, y;
            if (words.Length == 3 && words[0] == "click" && Number(words[1], out x) && Number(words[2], out y))
            {
                level.Click(x, y);
            }
            else if (words.Length == 2 && words[0] == "wait" && Number(words[1], out x))
            {
                level.Wait(x);
            }
            else
            {
                Console.WriteLine("commands: click X Y, wait S");
                // A line not understood prints the usage and does not print the screen.
                continue;
            }
            Console.WriteLine(level.Screen());
        }
        if (UnityEngine.Engine.QuitCalled) { Console.WriteLine("quit"); }
    }

    static bool Number(string p_word, out float p_value)
    {
        // Invariant culture, so "0.5" parses the same on any system locale; "1,000" gives 1000.
        return float.TryParse(p_word, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out p_value);
    }
}
