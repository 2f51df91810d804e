/*
 * Drives each tab of the panel and checks the game state it changes: run speed, gold and pearls,
 * items, spawned Magnus, weather, season and date, teleports and saving. Many steps type bad text
 * or out-of-range numbers and check that nothing changes or that a fallback applies.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace tests
{
  public class TabTests : PluginTest
  {
    static float Multiplier => GameManager.instance.player.Movement.movementMultiplier;

    [Fact]
    public void Run_speed_is_set_by_slider_or_by_typing_and_set()
    {
      Start();
      Press();
      Slide(3, 2.5f);
      Assert.Equal(2.5f, Multiplier);
      GameManager.instance.player.Movement.movementMultiplier = 1.0f;
      Frame();
      // The game resets the multiplier to 1 and the next Frame puts 2.5 back, so the run speed is
      // reapplied each frame.
      Assert.Equal(2.5f, Multiplier);
      Click("Reset", 3);
      Assert.Equal(1.0f, Multiplier);
      Click("Use Sliders");
      Type(3, "3");
      // After Use Sliders the third field takes text, and the typed 3 stays pending until the
      // third Set button.
      Assert.Equal(1.0f, Multiplier);
      Click("Set", 3);
      Assert.Equal(3.0f, Multiplier);
    }

    [Fact]
    public void Typed_gold_and_pearls_are_added()
    {
      Start();
      Press();
      Click("Show Cheats");
      Type(1, "250");
      Click("Add Gold");
      Type(2, "-5");
      Click("Add Pearls");
      Type(1, "abc");
      Click("Add Gold");
      // The typed 250 and the unparseable abc together leave 750 gold, and -5 drives pearls below
      // zero.
      Assert.Equal((750, -5), (CurrencyManager.instance.currentCurrency, CurrencyManager.instance.currentPearl));
    }

    [Fact]
    public void Give_item_by_typed_name_and_quantity()
    {
      Start();
      Press();
      Click("Show Cheats");
      Click("Spawn");
      Type(1, " iron ore");
      Type(3, "3");
      Click("Give Item");
      Frame();
      // The lowercase name with a leading space resolves to the key Iron_Ore, which the next Frame
      // shows in the first field.
      Assert.Contains("[Text 1] Iron_Ore", Screen);
      Type(1, "gold bar");
      Click("Give Item");
      Type(1, "wood");
      Type(3, "0");
      Click("Give Item");
      // Only the iron ore landed: gold bar gave nothing and a quantity of 0 gave no wood, while an
      // unparseable quantity below still gives one.
      Assert.Equal(new[] { ("Iron_Ore", 3) }, InventoryManagerRework.instance.items.Select(i => (i.Key, i.Value)));
      Type(3, "x");
      Click("Give Item");
      Assert.Equal(1, InventoryManagerRework.instance.items["Wood"]);
    }

    [Fact]
    public void Spawn_magnus_by_typed_name_level_and_type()
    {
      Start();
      Press();
      Click("Show Cheats");
      Click("Spawn");
      Type(2, "fire drake");
      Type(4, "7");
      Click("Shadow Magnus");
      Click("Spawn Magnus");
      Click("Celestial Magnus");
      Frame();
      // Choosing Celestial clears the Shadow toggle.
      Assert.Contains("[ ] Shadow Magnus", Screen);
      Click("Spawn Magnus");
      Type(2, "dragon");
      Click("Spawn Magnus");
      Type(2, "sprout");
      Type(4, "0");
      Click("Spawn Magnus");
      MonsterHandler[] spawned = MonsterManager.instance.monsters.ToArray();
      // Only the two fire drakes spawned; dragon and the level-0 sprout added nothing.
      Assert.Equal(new[] { (Magnus.Fire_Drake, 7, MagnusType.ShadowMagnus), (Magnus.Fire_Drake, 7, MagnusType.CelestialMagnus) }, spawned.Select(mh => (mh.Stat.enumMonsterName, mh.Stat.level, mh.Stat.magnusType)));
      UnityEngine.Vector3 player = GameManager.instance.player.transform.position, monster = spawned[0].transform.position;
      // The squared distance on the ground plane, ignoring height, must be at most 9, so the
      // monster stands within 3 units of the player.
      Assert.InRange((monster.x - player.x) * (monster.x - player.x) + (monster.z - player.z) * (monster.z - player.z), 0.0f, 9.0f);
      // Every spawned monster is also listed by the resource node script, in the same order.
      Assert.Equal(spawned.Select(mh => mh.gameObject), ResourceNodeScript.instance.monsters);
    }

    [Fact]
    public void Weather_buttons_set_the_weather_and_rain_waters_the_farm()
    {
      Start();
      Press();
      Click("Environment");
      foreach ((string label, Weather weather) in new[] { ("Rain", Weather.Rain), ("Clear", Weather.Clear), ("Sandstorm", Weather.Dust), ("Hurricane", Weather.Hurricane), ("Thunderstorm", Weather.Thunderstorm), ("Snow", Weather.Snow), ("Snowstorm", Weather.Snowstorm), ("Ash", Weather.Ash), ("Ash Plus", Weather.AshPlus) })
      {
        Click(label);
        // Each button sets both the stored weather and the live controller; Sandstorm maps to
        // Dust.
        Assert.Equal((weather, weather), (WeatherManager.instance.weatherData[0].weather, GameManager.instance.weatherController.currentWeather));
      }
      var tiles = FarmManager.instance.farmData.Select(farm => farm.tileData.Select(t => (t.watered, t.daysWatered, t.daysToDie)));
      // After the loop the first two farms' tiles are all watered while the third farm's tile
      // stays dry.
      Assert.Equal(new[] { new[] { (true, 0, 0), (true, 1, 0), (true, 1, 3) }, new[] { (true, 1, 2) }, new[] { (false, 0, 2) } }, tiles);
    }

    [Fact]
    public void Season_day_and_year_are_set()
    {
      Start();
      Press();
      Click("Environment");
      foreach ((string label, Seasons season) in new[] { ("Winter", Seasons.Winter), ("Autumn", Seasons.Fall), ("Summer", Seasons.Summer), ("Spring", Seasons.Spring) })
      {
        Click(label);
        // Season buttons set both managers; Autumn maps to Fall.
        Assert.Equal((season, season), (TimeManager.Instance.CurrentSeason, SeasonManager.instance.season));
      }
      Type(1, "28");
      Click("Set Day");
      Type(1, "29");
      Click("Set Day");
      Type(2, "12");
      Click("Set Year");
      Type(2, "0");
      Click("Set Year");
      // Day 29 and year 0 are refused, leaving the earlier 28 and 12.
      Assert.Equal((28, 12), (TimeManager.Instance.NumberOfDay, TimeManager.Instance.NumberOfYear));
    }

    [Fact]
    public void Teleports_load_their_scene()
    {
      Start();
      Press();
      Click("Teleport");
      foreach ((string label, SceneName scene) in new[] { ("Fountain Of Youth", SceneName.fountainOfYouth), ("Farm", SceneName.FARM), ("Temple Entrance", SceneName.Temple_Entrance), ("Campsite", SceneName.Campsite), ("Wilkwoods", SceneName.Wilkwoods), ("The Ecotone", SceneName.Ecotone), ("Everdust", SceneName.Everdust), ("Evercamp", SceneName.Evercamp), ("Frigid Tundra", SceneName.FrigidTundra), ("Winter's Camp", SceneName.Winters_Camp), ("Ruined Kingdom", SceneName.RuinedKingdom), ("The Campsite", SceneName.TheCampsite) })
      {
        Click(label);
        // The player's scene ID is the name of the scene's enum member.
        Assert.Equal((scene, scene.ToString()), (GameManager.instance.currentSceneName, GameManager.instance.player.sceneID));
      }
      Type(1, "Ecotone");
      Click("Teleport", 2);
      Type(1, "Nowhere");
      Click("Teleport", 2);
      // A typed name goes to the second Teleport button; an unknown name leaves the player in
      // Ecotone.
      Assert.Contains("Current Scene: Ecotone", Screen);
    }

    [Fact]
    public void Quick_save_backup_and_autosave_to_last_saved_slot()
    {
      Start();
      Press();
      Click("Saving");
      Click("Save");
      Click("Backup");
      // Before the two toggles below, Save and Backup write nothing into the fresh folder.
      Assert.False(Directory.Exists("Saves"));
      Click("Enable Autosave");
      Click("Enable Quick Saving");
      Click("Save", 1);
      Click("Save", 2);
      Click("Save", 3);
      Type(1, "my backup");
      Click("Backup");
      // Each Save writes its numbered slot file, and the backup is named by the typed text.
      Assert.Equal(new[] { "my backup", "SaveFileSlot1.dat", "SaveFileSlot2.dat", "SaveFileSlot3.dat" }, Directory.GetFiles("Saves").Select(Path.GetFileName).Order());
      Assert.Contains("[ ] Enable Autosave", Screen);
      Click("Autosave to last saved slot");
      Click("Save", 2);
      Assert.Equal("SaveFileSlot2.dat", MainMenuStat.instance.selectedSaveFile);
      Click("Autosave to last saved slot");
      Click("Save", 3);
      // With the option on, saving to slot 2 selects it; with it off, saving to slot 3 leaves slot
      // 2 selected.
      Assert.Equal("SaveFileSlot2.dat", MainMenuStat.instance.selectedSaveFile);
    }
  }
}
