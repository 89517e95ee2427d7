// Does the host's part: loads the plugin as the loader does, shows one bar per line of the file
// named by the first argument, then runs UpdateHuds once as the game does each frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using EnemyBarOnScreen;
using UnityEngine;

typeof(Plugin).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(new Plugin(), null);
Utils.MainCamera = new Camera();
Screen.height = 1080;

var hud = new EnemyHud();
var bars = new List<(string, GameObject)>();
foreach (var line in File.ReadAllLines(args[0]))
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length < 3) continue;
    var kind = words.Length > 3 ? words[3] : "";
    var character = new Character { m_boss = kind == "boss", m_player = kind == "player" };
    character.transform.position = new Vector3(float.Parse(words[0]), float.Parse(words[1]), float.Parse(words[2]));
    var bar = hud.ShowHud(character, kind == "mount");
    bar.activeSelf = kind != "hidden";
    bars.Add((line, bar));
}

hud.UpdateHuds();
foreach (var (line, bar) in bars)
    Console.WriteLine(line + " -> " + bar.transform.position.y);
