// The start: runs the game's scenes from typed commands and prints what the screen would show.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

Game.Start();
Show();
string line;
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // For example, "hold wd 0.5" holds w and d for Math.Round(30) = 30 frames. Each character is
    // one key, so arrow keys can't be named here.
    if (words.Length == 3 && words[0] == "hold") Engine.Run(float.Parse(words[2]), words[1]);
    else if (words.Length == 2 && words[0] == "wait") Engine.Run(float.Parse(words[1]));
    else if (words.Length == 2 && words[0] == "seed")
    {
        UnityEngine.Random.InitState(int.Parse(words[1]));
        // A seed prints nothing: continue skips Show.
        continue;
    }
    else if (words.Length == 2 && words[0] == "click")
    {
        if (!Game.Click(words[1])) Console.WriteLine($"no active button named {words[1]}: the click lands on empty space");
    }
    else
    {
        Console.WriteLine("commands: hold KEYS SECONDS, wait SECONDS, click NAME, seed N");
        // Unknown or badly formed commands print the help and skip Show.
        continue;
    }
    Show();
}
Console.WriteLine(Engine.quit ? "Application.Quit() was called: the game ends." : "end of input");

// Lists every live object that has a sprite, a TMP_Text or a Button. Inactive objects and prefabs
// are left out because FindObjectsOfType reads Engine.Live, and a sprite's colour is shown only
// when it isn't white.
static void Show()
{
    Console.WriteLine($"== {Engine.scene}, {Time.time:F2} s");
    foreach (var g in UnityEngine.Object.FindObjectsOfType<GameObject>())
    {
        var sprite = g.GetComponent<SpriteRenderer>();
        if (sprite != null) Console.WriteLine($"   {g.name} at {g.transform.position}" + (sprite.color.Equals(Color.white) ? "" : $" {sprite.color}"));
        var text = g.GetComponent<TMP_Text>();
        if (text != null) Console.WriteLine($"   {g.name}: \"{text.text}\"");
        if (g.GetComponent<Button>() != null) Console.WriteLine($"   [{g.name}]" + (EventSystem.current.currentSelectedGameObject == g ? " <- selected" : ""));
    }
}
