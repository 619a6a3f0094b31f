// Stand-in for the Unity player: builds the scene "GameScene" as its scene file would, runs its frames,
// takes typed taps and button presses, and prints the screen as text.
using System;
using System.IO;
using System.Linq;
using System.Text;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Player
{
    public static string levelFile = Path.Combine(AppContext.BaseDirectory, "levels.txt");
    public static GameScene game;

    public static void Main()
    {
        Console.WriteLine("Commands: tap R C, replay, help, ok, next, again, rate, quit. Cells: 0 1 given, 0' 1' yours, . empty, * marked.");
        Launch();
        string command;
        while ((command = Console.ReadLine()) != null && command.Trim() != "quit")
        {
            Do(command);
        }
    }

    // A new launch of the program, from its saved PlayerPrefs.
    public static void Launch()
    {
        Engine.Reset();
        BannerView.Shown = false;
        // Unlike the Unity player, which loads scenes from built scene files, a LoadScene here
        // reruns this builder at the end of a frame.
        SceneManager.scenes["GameScene"] = BuildGameScene;
        BuildGameScene();
        Run();
    }

    static void BuildGameScene()
    {
        new GameObject("Main Camera").AddComponent<Camera>();
        new GameObject("Ads").AddComponent<Ads>();
        GameObject audio = new GameObject("AudioPlay");
        audio.AddComponent<AudioSource>();
        AudioPlay audioPlay = audio.AddComponent<AudioPlay>();
        audioPlay.clickClip = new AudioClip { name = "click" };
        audioPlay.gameSSClip = new AudioClip { name = "success" };
        audioPlay.wrongClip = new AudioClip { name = "wrong" };
        audioPlay.rightClip = new AudioClip { name = "right" };
        game = new GameObject("GameScene").AddComponent<GameScene>();
        game.bgPrefab = Prefab("bg", ".");
        game.bgPrefab.AddComponent<Collider2D>();
        game.visBitPrefab = new GameObject[] { Prefab("visBit0", "0"), Prefab("visBit1", "1") };
        game.invisBitPrefab = new GameObject[] { Prefab("invisBit0", "0'"), Prefab("invisBit1", "1'") };
        game.textAsset = new TextAsset(File.ReadAllText(levelFile));
        game.canvasSS = new GameObject("CanvasSS");
        game.canvasSS.SetActive(false);
        game.canvasInstruct = new GameObject("CanvasInstruct");
        game.canvasInstruct.SetActive(false);
        game.txtLevel = new GameObject("TxtLevel").AddComponent<Text>();
    }

    // A prefab is an asset, not a scene object: only its copies join the scene.
    static GameObject Prefab(string name, string spriteName)
    {
        GameObject prefab = new GameObject(name);
        Object.scene.Remove(prefab);
        prefab.AddComponent<SpriteRenderer>().sprite = new Sprite { name = spriteName };
        return prefab;
    }

    public static void Do(string command)
    {
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string word = words.Length > 0 ? words[0] : "";
        bool instruct = game.canvasInstruct.activeSelf;
        bool success = game.canvasSS.activeSelf;
        if (word == "tap" && words.Length == 3)
        {
            Transform cell = Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == "bg_" + words[1] + "_" + words[2]);
            if (cell == null)
            {
                Console.WriteLine("no cell " + words[1] + " " + words[2]);
                return;
            }
            // A tap becomes a left-button press at the cell's screen point that lasts only one
            // frame, because Engine.Frame clears it; in Unity the press comes from the real
            // pointer.
            Input.mousePosition = Camera.main.WorldToScreenPoint(cell.position);
            Input.down = true;
        }
        else if (word == "replay" && !instruct && !success)
            game.BtnReplayClick();
        else if (word == "help" && !instruct && !success)
            game.BtnInstructClick();
        else if (word == "ok" && instruct)
            game.BtnOkClick();
        else if (word == "next" && success)
            game.BtnNextClick();
        else if (word == "again" && success)
            game.BtnReplaySSClick();
        else if (word == "rate" && success)
            game.BtnRateClick();
        else
        {
            Console.WriteLine("no '" + command.Trim() + "' on the screen");
            return;
        }
        Run();
    }

    /// <summary>
    /// Unlike the Unity player, whose frames run for as long as the program does, frames here run
    /// only until Engine.Busy turns false, and then the screen is printed.
    /// </summary>
    static void Run()
    {
        do
        {
            Engine.Frame();
        }
        while (Engine.Busy);
        Console.Write(Screen());
    }

    // The screen as text: each background cell with the bit drawn on it, row by row from the top.
    public static string Screen()
    {
        SpriteRenderer[] sprites = Object.FindObjectsOfType<SpriteRenderer>();
        var rows = sprites.Where(s => s.name.StartsWith("bg_")).GroupBy(s => s.transform.position.y).OrderByDescending(g => g.Key).ToList();
        StringBuilder screen = new StringBuilder("\nLevel " + game.txtLevel.text + "\n  ");
        screen.AppendJoin("", Enumerable.Range(0, rows[0].Count()).Select(c => " " + c + "  ")).Append("\n");
        for (int row = 0; row < rows.Count; row++)
        {
            screen.Append(row + " ");
            foreach (SpriteRenderer bg in rows[row].OrderBy(s => s.transform.position.x))
            {
                SpriteRenderer bit = sprites.FirstOrDefault(s => s.sortingOrder > bg.sortingOrder && s.transform.position.Equals(bg.transform.position));
                screen.Append((bg.color.Equals((Color)Common.markColor) ? "*" : " ") + (bit == null ? "." : bit.sprite.name).PadRight(3));
            }
            screen.Append("\n");
        }
        if (game.canvasInstruct.activeSelf)
            screen.Append("Instructions: fill each empty cell with 0 or 1 so that no four equal bits stand in a row, column or diagonal.  [ok]\n");
        else if (game.canvasSS.activeSelf)
            screen.Append("Solved!  [next] [again] [rate]\n");
        else
            screen.Append("[replay] [help]\n");
        return screen.Append(BannerView.Shown ? "[banner ad]\n" : "").ToString();
    }
}
