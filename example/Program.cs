// The start: does the Unity player's part. It loads the title, runs frames of simulated time and
// reads typed commands from standard input until Application.Quit or the end of input:
//   press NAME                 a button down for one frame (A Button, B Button, D Button, Start, Submit)
//   hold NAME VALUE SECONDS    an axis (Horizontal, Vertical, Menu Vertical) or a button held
//   wait SECONDS
//   click NAME                 a UI button by its name (Play, Quit, Resume)
using UnityEngine;
using UnityEngine.UI;

// A fixed seed, so that a typed session plays out the same each time.
Random.InitState(1);
Scenes.Register();
Engine.LoadScene(0);
string line;
while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0 || words[0].StartsWith("#")) continue;
    Console.WriteLine("> " + line);
    string rest = string.Join(' ', words.Skip(1));
    switch (words[0])
    {
        case "press":
            Input.SetButton(rest, true);
            Run(Time.deltaTime);
            Input.SetButton(rest, false);
            Run(Time.deltaTime);
            break;
        case "hold" when words.Length >= 4:
            string name = string.Join(' ', words.Skip(1).SkipLast(2));
            float value = float.Parse(words[^2]);
            bool axis = name == "Horizontal" || name == "Vertical" || name == "Menu Vertical";
            if (axis) Input.SetAxis(name, value); else Input.SetButton(name, value != 0);
            Run(float.Parse(words[^1]));
            if (axis) Input.SetAxis(name, 0); else Input.SetButton(name, false);
            Run(Time.deltaTime);
            break;
        case "wait" when words.Length == 2:
            Run(float.Parse(words[1]));
            break;
        case "click":
            var button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == rest);
            if (button) { button.onClick.Invoke(); Run(Time.deltaTime); }
            else Console.WriteLine("No button named " + rest);
            break;
        default:
            Console.WriteLine("Commands: press NAME, hold NAME VALUE SECONDS, wait SECONDS, click NAME");
            break;
    }
    if (WitchController.instance) Console.WriteLine("Witch at " + WitchController.instance.transform.position);
}
if (Engine.quitRequested) Console.WriteLine("(the game has quit)");

static void Run(float seconds)
{
    for (float t = 0; t < seconds - 1e-4f && !Engine.quitRequested; t += Time.deltaTime) Engine.Step();
}
