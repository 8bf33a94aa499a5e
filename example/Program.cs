using System;

/// <summary>
/// The start: plays the part of the engine's player. Boots the game to its first scene, then runs
/// the commands read from standard input, one a line, until the end of input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        GameHost.Boot();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            GameHost.Execute(line, Console.Out);
        }
    }
}
