// The host's part: what the loader, the engine's frame loop and the player would do. Reads one
// command a line from standard input (see README.md); at the end of input the game quits and the
// plug-in's GameObject is destroyed, as at the application's exit.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using allezo;
using UnityEngine;

relegend_utils plugin = new GameObject("relegend_utils").AddComponent<relegend_utils>();

// One engine frame for the plug-in: the screen is cleared so it holds only this frame's GUI lines,
// and Update goes before OnGUI, so whatever Update does on new input is already in place when the
// GUI is drawn.
void Frame()
{
  GUILayout.Screen.Clear();
  plugin.gameObject.SendMessage("Update");
  plugin.gameObject.SendMessage("OnGUI");
}

string line;
while ((line = Console.ReadLine()) != null)
{
  string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
  if (words.Length == 0 || words[0].StartsWith("#")) continue;
  // Everything after the command word with its inner spacing kept, e.g. "click  Save game 2" gives
  // "Save game 2".
  string rest = line.Trim().Substring(words[0].Length).Trim();
  Console.WriteLine($"> {line.Trim()}");
  try
  {
    switch (words[0])
    {
      case "load": GameManager.LoadGame(); break;
      case "quit": if (GameManager.instance) GameManager.QuitGame(); break;
      // The key name must match a KeyCode member exactly, so "key F1" works while "key f1" is
      // printed as an error; the frame runs right after the press so the press falls in that
      // frame.
      case "key": Input.Press(Enum.Parse<KeyCode>(words[1])); Frame(); break;
      // "click Save 2" gives the label "Save" and nth 2, while "click 2" has only two words, so it
      // clicks the first control labelled "2".
      case "click":
        // The last word is the nth when it is a number: "click Save 2".
        if (words.Length > 2 && int.TryParse(words[^1], out int nth)) GUILayout.Click(rest.Substring(0, rest.LastIndexOf(' ')), nth);
        else GUILayout.Click(rest);
        Frame();
        break;
      // The first word after type is the text field's number and the rest is the text with its
      // spaces kept: "type 2 hello world" types "hello world" into the second field, and "type 2"
      // alone types an empty string.
      case "type": GUILayout.Type(int.Parse(words[1]), rest.Substring(words[1].Length).TrimStart(' ')); Frame(); break;
      case "slide": GUILayout.Slide(int.Parse(words[1]), float.Parse(words[2], CultureInfo.InvariantCulture)); Frame(); break;
      case "show": Frame(); GUILayout.Screen.ForEach(Console.WriteLine); break;
      // No frame runs during the wait, but the clock thread keeps going, so while a game is loaded
      // and unpaused "wait 3" moves the clock about three minutes.
      case "wait": Thread.Sleep(TimeSpan.FromSeconds(double.Parse(words[1], CultureInfo.InvariantCulture))); break;
      case "do": Do(words[1], words.Skip(2).ToArray()); break;
      case "state": State(); break;
      default: Console.WriteLine($"unknown command: {words[0]}"); break;
    }
  }
  catch (Exception ex)
  {
    // A member called through reflection has its exception wrapped in TargetInvocationException,
    // so the inner message is the one printed; after an error the next line is read as usual.
    Console.WriteLine($"error: {(ex is TargetInvocationException ? ex.InnerException : ex).Message}");
  }
}
// The game is quit before the plug-in's object is destroyed, so the clock thread is stopped and
// joined first.
if (GameManager.instance) GameManager.QuitGame();
UnityEngine.Object.Destroy(plugin.gameObject);

// The game calls TYPE.MEMBER of the live TYPE object, its static instance, and the result is printed.
static void Do(string target, string[] args)
{
  int dot = target.LastIndexOf('.');
  Type type = typeof(GameManager).Assembly.GetType(target.Substring(0, dot), true);
  string name = target.Substring(dot + 1);
  const BindingFlags any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.IgnoreCase;
  // IgnoreCase lets this lookup find TimeManager's field Instance as well as the fields named
  // instance; a type without such a field gives null, so only its static members can then be
  // called.
  object live = type.GetField("instance", any)?.GetValue(null);
  // Method names must match exactly, private ones included, and a method with enough parameters
  // whose later ones all have defaults is taken, so "do NPCAffection.AddAffectionFromGift 5"
  // passes 5 and 0; failing that, a property's getter is used, as in "do TimeManager.Clock".
  MethodInfo method = type.GetMethods(any).FirstOrDefault(m => m.Name == name && m.GetParameters().Length >= args.Length && m.GetParameters().Skip(args.Length).All(p => p.HasDefaultValue))
    ?? type.GetProperty(name, any)?.GetMethod ?? throw new MissingMemberException(target);
  // Missing arguments take the parameter's default, enums parse by name ignoring case ("do
  // CurrencyManager.AddFunds 50 pearl"), and the others go through Convert.ChangeType with the
  // invariant culture.
  object[] values = method.GetParameters().Select((p, i) => i >= args.Length ? p.DefaultValue
    : p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i], true)
    : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
  object result = method.Invoke(method.IsStatic ? null : live, values);
  Console.WriteLine(method.ReturnType == typeof(void) ? "done" : $"= {result}");
}

// The game's state, one fact a line.
static void State()
{
  if (!GameManager.instance)
  {
    Console.WriteLine("no game loaded");
  }
  else
  {
    TimeManager time = TimeManager.Instance;
    Console.WriteLine($"clock: {time.Clock:HH:mm}");
    Console.WriteLine($"day: {time.NumberOfDay}, year: {time.NumberOfYear}, season: {time.CurrentSeason} (shown {SeasonManager.instance.season})");
    Console.WriteLine($"weather: {WeatherManager.instance.weatherData[0].weather} (shown {GameManager.instance.weatherController.currentWeather})");
    Console.WriteLine($"scene: {GameManager.instance.currentSceneName} (player in {GameManager.instance.player.sceneID})");
    Console.WriteLine($"gold: {CurrencyManager.instance.currentCurrency}, pearls: {CurrencyManager.instance.currentPearl}");
    Console.WriteLine($"inventory: {string.Join(", ", InventoryManagerRework.instance.items.Select(i => $"{i.Key} x{i.Value}"))}");
    Console.WriteLine($"exp: {StatPlayer.instance.exp}");
    Console.WriteLine($"skill exp: {string.Join(", ", SkillManager.instance.skillExp.Select(s => $"{s.Key} {s.Value}"))}");
    Console.WriteLine($"villager affection: {NPCAffection.instance.affection}");
    Console.WriteLine($"magnus intimacy: {BarnDataController.instance.intimacy} ({BarnDataController.instance.hunger})");
    Console.WriteLine($"taming goals: {UI_Taming.instance.InitialGoalValue}, {UI_Taming.instance.MagnusLevelAdjustedValue}");
    // MonsterSpawning.instance is set only by NormalLoad and is not cleared by LoadGame or
    // QuitGame, so before the first scene load this line is skipped.
    if (MonsterSpawning.instance != null)
    {
      MonsterSpawning spawning = MonsterSpawning.instance;
      Console.WriteLine($"special monsters rolled: {spawning.shadowRolled} shadow, {spawning.celestialRolled} celestial of {spawning.monstersRolled}");
    }
    foreach (MonsterHandler mh in MonsterManager.instance.monsters)
    {
      Console.WriteLine($"spawned monster: {mh.Stat.enumMonsterName} level {mh.Stat.level} {mh.Stat.magnusType} at {mh.transform.position}");
    }
    foreach (FarmManagerData farm in FarmManager.instance.farmData)
    {
      string tiles = string.Join("; ", farm.tileData.Select(t => $"{(t.planted ? "planted" : t.soiled ? "soiled" : "empty")} {(t.watered ? "watered" : "dry")} days watered {t.daysWatered} days to die {t.daysToDie}"));
      Console.WriteLine($"farm {farm.FarmScene}{(farm.isWaterFarm ? " (water farm)" : "")}: {tiles}");
    }
    Console.WriteLine($"movement multiplier: {GameManager.instance.player.Movement.movementMultiplier}");
    Console.WriteLine($"damageable: {GameManager.instance.player.dmgEvent.damagable}");
    Console.WriteLine($"character input: {MainUI.instance.characterInput}");
  }
  Console.WriteLine($"selected save file: {MainMenuStat.instance.selectedSaveFile}");
  Console.WriteLine($"save files: {(Directory.Exists("Saves") ? string.Join(", ", Directory.GetFiles("Saves").Select(Path.GetFileName).Order()) : "")}");
}
