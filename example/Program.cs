using System;
using System.Globalization;
using Host;
using UnityEngine;

// Starts the game scene and reads one command a line; prints the game's log.
GameHost.Setup();
Application.logMessageReceived += (message, stackTrace, type) => Console.WriteLine(type == LogType.Log ? message : $"{type}: {message}");
GameHost.Load(Scenes.Game);

string line;
while ((line = Console.ReadLine()) != null)
{
    line = line.Trim();
    if (line.Length == 0 || line.StartsWith("#"))
        continue;
    Console.WriteLine("> " + line);
    int space = line.IndexOf(' ');
    string command = space < 0 ? line : line.Substring(0, space);
    string argument = space < 0 ? "" : line.Substring(space + 1).Trim();
    bool done = true;
    switch (command)
    {
        case "wait":
            GameHost.Wait(float.Parse(argument, CultureInfo.InvariantCulture));
            break;
        case "press":
            GameHost.Press(argument);
            break;
        case "point":
            done = GameHost.Point(argument);
            break;
        case "click":
            done = GameHost.Click(argument);
            break;
        case "button":
            done = GameHost.Button(argument);
            break;
        case "show":
            Console.Write(GameHost.Show());
            break;
        case "quit":
            return;
        default:
            Console.WriteLine("commands: wait SECONDS | press KEY (w a s d enter space) | point NAME | click NAME | button NAME | show | quit");
            break;
    }
    if (!done)
        Console.WriteLine($"nothing active is called '{argument}'");
    if (EngineLoop.QuitRequested)
    {
        Console.WriteLine("The game has quit.");
        return;
    }
}
