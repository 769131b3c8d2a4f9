// The start: plays Unity's part. Loads the splash scene, then reads the player's commands, one a
// line (tap NAME, key KEY..., press NAME, wait SECONDS), runs the frames and prints the screen.
using System;
using System.Globalization;
using UnityEngine;

Host.BuildScene = Scenes.Build;
Host.Load(0);
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length < 2) continue;
    float seconds = 1;
    if (words[0] == "tap")
    {
        if (Scenes.Named.TryGetValue(words[1], out GameObject target) && target.activeInHierarchy) Host.Click(target.transform.position);
        else Console.WriteLine("not shown: " + words[1]);
    }
    else if (words[0] == "key")
    {
        // Each key is pressed in a frame of its own.
        for (int i = 1; i < words.Length; i++)
        {
            if (Enum.TryParse(words[i], out KeyCode key)) Host.Press(key);
            else Console.WriteLine("no such key: " + words[i]);
            Host.RunFrame();
        }
    }
    else if (words[0] == "press")
    {
        if (!Scenes.Press(words[1])) Console.WriteLine("no button shown: " + words[1]);
    }
    else if (words[0] == "wait") seconds = float.Parse(words[1], CultureInfo.InvariantCulture);
    else
    {
        Console.WriteLine("commands: tap NAME, key KEY..., press NAME, wait SECONDS");
        continue;
    }
    Host.Run(seconds);
    Console.WriteLine(Scenes.Screen());
}
