// The host program: does the engine's part. It registers the scenes, loads "Start", and reads
// commands (tap, swipe, key, wait, look), one a line, until the input ends or the game quits.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Player player = new Player();
        player.Start();
        player.Run(Console.In);
    }
}

public class Player
{
    const int ScreenHeight = 800;

    public void Start()
    {
        Scenes.Register();
        EngineHost.LoadScene("Start");
        EngineHost.Frame();
    }

    public void Run(TextReader input)
    {
        string line;
        while (!EngineHost.QuitRequested && (line = input.ReadLine()) != null) Do(line);
    }

    // One command; GUI numbers (origin top left) are turned into Unity's pixels (origin bottom left).
    public void Do(string line)
    {
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || EngineHost.QuitRequested) return;
        int words = w[0] == "tap" ? 2 : w[0] == "swipe" ? 4 : w[0] == "wait" || w[0] == "key" ? 1 : 0;
        float[] n = new float[w.Length - 1];
        bool numbers = w.Length > words;
        KeyCode key = KeyCode.None;
        for (int i = 1; i < w.Length; i++) numbers &= w[0] == "key" ? Enum.TryParse(w[i], out key) : float.TryParse(w[i], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i - 1]);
        // Too few words, a word that isn't a number, or a key that isn't one makes the line unknown.
        switch (numbers ? w[0] : "")
        {
            case "tap":
                Swipe(n[0], n[1], n[0], n[1], 0);
                break;
            case "swipe":
                Swipe(n[0], n[1], n[2], n[3], 5);
                break;
            case "key":
                Input.SimulateKey(key);
                EngineHost.Frame();
                EngineHost.Frame();
                break;
            case "wait":
                for (int i = Mathf.RoundToInt(n[0] * 50); i > 0 && !EngineHost.QuitRequested; i--) EngineHost.Frame();
                break;
            case "look":
                EngineHost.Log(Look());
                break;
            default:
                EngineHost.Log("unknown command: " + line);
                break;
        }
    }

    static Vector2 Pixel(float x, float y) { return new Vector2(x, ScreenHeight - y); }

    void Swipe(float x1, float y1, float x2, float y2, int moves)
    {
        Input.SimulateTouch(Pixel(x1, y1), TouchPhase.Began);
        Input.SimulateMouse(Pixel(x1, y1), true, false);
        EngineHost.Frame();
        for (int i = 1; i <= moves; i++)
        {
            Vector2 p = Pixel(x1 + (x2 - x1) * i / moves, y1 + (y2 - y1) * i / moves);
            Input.SimulateTouch(p, TouchPhase.Moved);
            Input.SimulateMouse(p, false, false);
            EngineHost.Frame();
        }
        Input.SimulateTouch(Pixel(x2, y2), TouchPhase.Ended);
        Input.SimulateMouse(Pixel(x2, y2), false, true);
        EngineHost.Frame();
        // One frame more, so that `look` shows what the input did.
        EngineHost.Frame();
    }

    // The scene's name, each active object with a Renderer in the camera's view, and what OnGUI drew.
    public static string Look()
    {
        StringBuilder s = new StringBuilder("scene " + EngineHost.SceneName + "\n");
        Camera cam = Camera.main;
        foreach (GameObject go in EngineHost.Objects)
        {
            Renderer r = go.GetComponent<Renderer>();
            if (r == null || !go.activeInHierarchy || cam == null) continue;
            Vector3 p = cam.WorldToScreenPoint(go.transform.position);
            if (p.x < 0 || p.x > 480 || p.y < 0 || p.y > ScreenHeight) continue;
            string path = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
            s.Append("  " + path + " at " + Mathf.RoundToInt(p.x) + "," + Mathf.RoundToInt(ScreenHeight - p.y)
                + (r.material != null ? " [" + r.material.name + "]" : "") + "\n");
        }
        foreach (GUIItem g in GUI.Drawn)
            s.Append("  " + g.kind + " " + g.rect + " \"" + g.text.Replace("\n", "\\n") + "\"" + (g.image != null ? " [" + g.image + "]" : "") + "\n");
        return s.ToString().TrimEnd();
    }
}
