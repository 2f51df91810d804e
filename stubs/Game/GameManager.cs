// Stand-in for the game: the managers, the player and the world state that the plug-in reaches,
// each with a static instance as the game's managers have, and plain bodies.
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public enum SceneName { FARM, fountainOfYouth, Temple_Entrance, Campsite, Wilkwoods, Ecotone, Everdust, Evercamp, FrigidTundra, Winters_Camp, RuinedKingdom, TheCampsite }

public class GameManager : MonoBehaviour
{
  public static GameManager instance;
  public Player player;
  public WeatherController weatherController = new WeatherController();
  public SceneName currentSceneName = SceneName.FARM;
  public bool cutSceneTriggered;

  // For the host: loading a save makes every manager with a plain start and starts the clock.
  public static void LoadGame()
  {
    if (instance) QuitGame();
    MainMenuStat.instance.selectedSaveFile = "SaveFileSlot1.dat";
    instance = new GameObject("GameManager").AddComponent<GameManager>();
    instance.player = new GameObject("Player").AddComponent<Player>();
    TimeManager.Instance = new TimeManager();
    StatPlayer.instance = new StatPlayer();
    SkillManager.instance = new SkillManager();
    SaveManager.instance = new SaveManager();
    UI_Taming.instance = new UI_Taming();
    NPCAffection.instance = new NPCAffection();
    NPCChatManager.instance = new NPCChatManager();
    BarnDataController.instance = new BarnDataController();
    CurrencyManager.instance = new CurrencyManager();
    FarmManager.instance = new FarmManager();
    InventoryManagerRework.instance = new InventoryManagerRework();
    MonsterInstantiateManager.instance = new MonsterInstantiateManager();
    ResourceNodeScript.instance = new ResourceNodeScript();
    MonsterManager.instance = new MonsterManager();
    WeatherManager.instance = new WeatherManager();
    SeasonManager.instance = new SeasonManager();
    MainUI.instance = new MainUI();
    TimeManager.Instance.StartTime();
  }

  // For the host: back to the main menu; the clock stops and no game is loaded.
  public static void QuitGame()
  {
    TimeManager.Instance.StopTime();
    Destroy(instance.gameObject);
    instance = null;
  }

  public void NormalLoad(SceneName currentScene, SceneName nextScene)
  {
    currentSceneName = nextScene;
    player.sceneID = nextScene.ToString();
    MonsterSpawning.instance = new MonsterSpawning(nextScene);
  }
}

public class MainMenuStat
{
  public static MainMenuStat instance = new MainMenuStat();
  public bool IsMultiplayerReady;
  public bool isSinglePlayer = true;
  public string selectedSaveFile;
}

public class Player : MonoBehaviour
{
  public PlayerMovement Movement = new PlayerMovement();
  public DamageEvent dmgEvent = new DamageEvent();
  public string sceneID = SceneName.FARM.ToString();
  public uint playerID;
}

public class PlayerMovement
{
  public float movementMultiplier = 1.0f;
}

public class DamageEvent
{
  public bool damagable = true;
  public void SetDamagable(int value) => damagable = value != 0;
}

public class MainUI
{
  public static MainUI instance;
  public bool characterInput = true;
  public void DisableCharacterInput() => characterInput = false;
  public void WaitBeforeEnablingControl() => characterInput = true;
}

public class CurrencyManager
{
  public static CurrencyManager instance;
  public int currentCurrency = 500;
  public int currentPearl;

  public void AddFunds(int amount, CurrencyType type)
  {
    if (type == CurrencyType.GOLD) currentCurrency += amount;
    else currentPearl += amount;
  }
}

public enum CurrencyType { GOLD, PEARL }

public static class ItemDatabase
{
  // Item keys and their ids.
  public static Dictionary<string, int> DB = new Dictionary<string, int> { ["Iron_Ore"] = 1, ["Wood"] = 2, ["Apple"] = 3, ["Magnus_Treat"] = 4 };
}

public enum SlotType { Inventory }

public class InventoryManagerRework
{
  public static InventoryManagerRework instance;
  public Dictionary<string, int> items = new Dictionary<string, int>();
  public void AddItem(string itemName, int amount, SlotType slotType) => items[itemName] = items.GetValueOrDefault(itemName) + amount;
}

public class TimeManager
{
  public static TimeManager Instance;
  public static bool PauseTime;
  bool stopThread;
  bool pauseTime;
  bool questPauseTime;
  System.DateTime currentDate = new System.DateTime(2000, 1, 1, 6, 0, 0);
  Thread m_thread;
  public bool isSingleOrHost = true;
  public NetworkTime NetworkTime;
  public bool IsTimeTick;
  public int NumberOfDay { get; set; } = 1;
  public int NumberOfYear { get; set; } = 1;
  public Seasons CurrentSeason { get; set; } = Seasons.Spring;
  public System.DateTime Clock => currentDate;

  public void StartTime()
  {
    m_thread = new Thread(UpdateTimeThread) { IsBackground = true };
    m_thread.Start();
  }

  public void StopTime()
  {
    stopThread = true;
    m_thread.Join();
  }

  // The game's clock: one minute a second until stopThread.
  private void UpdateTimeThread()
  {
    while (!stopThread)
    {
      Thread.Sleep(1000);
      if (!stopThread && !pauseTime && !questPauseTime && !PauseTime)
      {
        currentDate = currentDate.AddMinutes(1);
        IsTimeTick = true;
      }
    }
  }
}

// Network time of a multiplayer session: this stand-in has no network.
public class NetworkTime
{
  public void UpdateTimeThreadNetwork() { }
}

public enum Seasons { Spring, Summer, Fall, Winter }

public class SeasonManager
{
  public static SeasonManager instance;
  public Seasons season = Seasons.Spring;
  public void ChangeSeason() => season = TimeManager.Instance.CurrentSeason;
}

public enum Weather { Clear, Rain, Thunderstorm, Dust, Hurricane, Snow, Snowstorm, Ash, AshPlus }

public class WeatherData
{
  public Weather weather;
}

public class WeatherManager
{
  public static WeatherManager instance;
  public WeatherData[] weatherData = { new WeatherData() };
}

public class WeatherController
{
  public Weather currentWeather;
  public void CheckWeather() => currentWeather = WeatherManager.instance.weatherData[0].weather;
}
