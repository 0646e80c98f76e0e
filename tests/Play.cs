using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the Player as a user does and starts the server stand-in on a folder of users it writes.
static class Play
{
    // Runs the Player on the commands, from the scene Login with no user logged in; returns its output.
    public static string Run(params string[] commands)
    {
        inputI.urls = "";
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try { Player.Run(new StringReader(string.Join("\n", commands))); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    public static string[] Login(string user, params string[] then) =>
        new[] { $"set Name InputField text {user}", "set Password InputField text pw", "click Login", "frame 5" }.Concat(then).ToArray();

    // Scenes/SampleScene with the atlas alone (no site), then the commands.
    public static string[] Sample(params string[] then) => new[] { "click Login", "frame 5" }.Concat(then).ToArray();

    public static GameObject Region(string name) => Named(name).Single();
    public static GameObject Mesh(string name) => Region(name).transform.GetChild(0).gameObject;

    // user_1 with 1_a.obj and 2_b.obj, user_2 with 1_a.obj and a 2_b.obj that is no model,
    // user_20 and user_35 with the files their scripts ask for.
    public static HttpListener Site()
    {
        var folder = Path.Combine(Path.GetTempPath(), "brain-site");
        foreach (var (user, file, x) in new[] { ("user_1", "1_a", -30), ("user_1", "2_b", 30), ("user_2", "1_a", -30), ("user_20", "HarvardOxford-cortl-maxprob-thr25-1mm2", 0), ("user_35", "image_10426_1", 0) })
        {
            Directory.CreateDirectory(Path.Combine(folder, user));
            File.WriteAllText(Path.Combine(folder, user, file + ".obj"), Cube(file, x));
        }
        File.WriteAllText(Path.Combine(folder, "user_2", "2_b.obj"), "o 2_b\nv 1 x 3\n");
        return Server.Start(folder);
    }

    // A cube 2 units a side centred at (x, 0, 0).
    public static string Cube(string name, float x) =>
        $"o {name}\n" + string.Concat(Enumerable.Range(0, 8).Select(i => $"v {x + (i & 1) * 2 - 1} {(i & 2) - 1} {(i & 4) / 2 - 1}\n"));

    public static List<GameObject> Named(string name) => Engine.Scene().Where(g => g.name == name).ToList();
}
