using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: registers the scenes, loads Title, then runs the commands read from standard input
/// (or the file given), one a line, until the input ends or the game quits.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        Host.LoadScene(Scene.SceneName.Title.ToString());
        Host.Frame();
        var input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        string line;
        while (!Host.QuitRequested && (line = input.ReadLine()) != null)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            float Number(int index) => float.Parse(words[index], CultureInfo.InvariantCulture);
            switch (words[0])
            {
                case "wait":
                    Host.Run(Number(1));
                    break;
                case "press":
                    Host.Press(Number(1), Number(2));
                    Host.Frame();
                    break;
                case "move":
                    Host.Move(Number(1), Number(2));
                    Host.Frame();
                    break;
                case "release":
                    Host.Release();
                    Host.Frame();
                    break;
                case "click":
                    Host.Press(Number(1), Number(2));
                    Host.Frame();
                    Host.Release();
                    Host.Frame();
                    break;
                case "key":
                    Host.PressKey(KeyCode.Escape);
                    Host.Frame();
                    break;
                case "button":
                    PressButton(string.Join(" ", words.Skip(1)));
                    break;
                case "look":
                    Look();
                    break;
                case "reset":
                    new GameObject("ResetDataHolder").AddComponent<ResetDataHolder>();
                    Host.Frame();
                    break;
                default:
                    Console.WriteLine("unknown command: " + line);
                    break;
            }
        }
    }

    static string Label(Button button)
    {
        return button.GetComponentInChildren<Text>()?.text ?? button.name;
    }

    static void PressButton(string label)
    {
        var button = Host.Objects.Select(o => o.GetComponent<Button>())
            .FirstOrDefault(b => b != null && b.isActiveAndEnabled && b.interactable && (Label(b) == label || b.name == label));
        if (button == null)
        {
            Console.WriteLine("no button: " + label);
            return;
        }
        button.onClick.Invoke();
        Host.Frame();
    }

    static void Look()
    {
        Console.WriteLine("scene: " + SceneManagerName());
        foreach (var gameObject in Host.Objects.Where(o => o.activeInHierarchy))
        {
            var text = gameObject.GetComponent<Text>();
            var button = gameObject.GetComponent<Button>();
            if (button != null)
            {
                Console.WriteLine("button: " + Label(button) + (button.interactable && button.enabled ? string.Empty : " (disabled)"));
            }
            else if (text != null && text.enabled && text.text.Length > 0 && gameObject.transform.parent?.GetComponent<Button>() == null)
            {
                Console.WriteLine("text: " + text.text.Replace(Environment.NewLine, " / "));
            }
            else if (gameObject.tag == "Player" || gameObject.tag == "Enemy")
            {
                Console.WriteLine(gameObject.tag.ToLowerInvariant() + ": " + gameObject.name.Replace("(Clone)", string.Empty) + " " + gameObject.transform.position);
            }
        }
    }

    static string SceneManagerName()
    {
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
    }
}
