/*
 * Plays the level from standard input. StartGame builds scene 0, and then each line that is
 * neither blank nor a # comment goes to Play, which sets the axes, presses the line's keys and
 * runs its frames. The status line is printed after each line that parses, and the rest are echoed
 * to standard error. Reading stops at the end of input or on a quit request.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Plays the level from typed lines: "frames Horizontal Vertical MouseX MouseY [keys]", holding the axes
/// for that many frames and pressing each key (E, R, Escape) in the first of them.
/// </summary>
public static class Program
{
    private static readonly string[] Axes = { "Horizontal", "Vertical", "Mouse X", "Mouse Y" };

    /// <summary>
    /// Counts the frames run since the last StartGame; Status prints it.
    /// </summary>
    public static int Frames { get; private set; }

    public static void Main()
    {
        StartGame();
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                continue;
            }
            if (Play(line))
            {
                Console.WriteLine(Level.Current.Status());
            }
            else
            {
                Console.Error.WriteLine("can't read: " + line);
            }
        }
    }

    public static void StartGame()
    {
        Host.RegisterScene(0, Level.Build);
        Host.NewGame();
        Frames = 0;
    }

    /// <summary>Runs one input line; false, running nothing, when it can't be read.</summary>
    public static bool Play(string line)
    {
        // A null separator splits on whitespace: "10 0 1 0 0 E" gives 10 frames, axes 0, 1, 0, 0
        // and the key E.
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        float[] values = new float[Axes.Length];
        if (words.Length <= Axes.Length || !int.TryParse(words[0], out int frames) || frames < 0)
        {
            return false;
        }
        for (int i = 0; i < Axes.Length; i++)
        {
            if (!float.TryParse(words[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
            {
                return false;
            }
        }
        KeyCode[] keys = new KeyCode[words.Length - Axes.Length - 1];
        for (int i = 0; i < keys.Length; i++)
        {
            string word = words[i + Axes.Length + 1];
            // Enum.TryParse accepts numbers, so a word starting with a digit is rejected, and
            // undefined values fail IsDefined.
            if (!Enum.TryParse(word, true, out keys[i]) || char.IsDigit(word[0]) || !Enum.IsDefined(keys[i]))
            {
                return false;
            }
        }
        // The axes are set only after every word has parsed, so a bad line changes nothing. They
        // stay set for later lines.
        for (int i = 0; i < Axes.Length; i++)
        {
            Host.SetAxis(Axes[i], values[i]);
        }
        for (int frame = 0; frame < frames && !Host.QuitRequested; frame++)
        {
            // With 0 frames the axes are still set, but the keys are never pressed.
            if (frame == 0)
            {
                Array.ForEach(keys, Host.PressKey);
            }
            Host.RunFrame();
            Frames++;
        }
        return true;
    }
}
