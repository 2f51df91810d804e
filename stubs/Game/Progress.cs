// Stand-in for the game: experience, skills, saving, taming, villagers, the magnus in the barn and
// the farm, with plain bodies so a patch's effect shows in their state.
using System.Collections.Generic;
using System.IO;

public class StatPlayer
{
  public static StatPlayer instance;
  public int exp;
  public void GainExpAction(int expAmount) => exp += expAmount;
}

public enum LifeSkill { Farming, Mining, Fishing }

public class SkillManager
{
  public static SkillManager instance;
  public const float BaseExp = 10.0f;
  public Dictionary<LifeSkill, float> skillExp = new Dictionary<LifeSkill, float>();
  public void IncreaseExp(LifeSkill _skill, float _multi) => skillExp[_skill] = skillExp.GetValueOrDefault(_skill) + BaseExp * _multi;
}

public class SaveManager
{
  public static SaveManager instance;

  // Writes the save file that the main menu has selected into Saves/.
  public void AutoSave(bool showIcon)
  {
    Directory.CreateDirectory("Saves");
    File.WriteAllText(Path.Combine("Saves", MainMenuStat.instance.selectedSaveFile), $"day {TimeManager.Instance.NumberOfDay}, year {TimeManager.Instance.NumberOfYear}, gold {CurrencyManager.instance.currentCurrency}\n");
  }
}

public class UI_Taming
{
  public static UI_Taming instance;
  public int targetLevel = 10;
  float initialGoalValue;
  float magnusLevelAdjustedValue;
  public float InitialGoalValue => initialGoalValue;
  public float MagnusLevelAdjustedValue => magnusLevelAdjustedValue;

  // Works out both goal values from the target's level.
  private void DifficultyDetermine()
  {
    initialGoalValue = 100.0f;
    magnusLevelAdjustedValue = initialGoalValue + targetLevel * 5.0f;
  }
}

public class NPCAffection
{
  public static NPCAffection instance;
  public int affection;

  public void AddAffectionValue(int _amount)
  {
    affection += _amount;
  }

  public void AddAffectionFromGift(int _sentimentValue = 0, int _loveValue = 0)
  {
    affection += _sentimentValue;
    affection += _loveValue;
  }
}

public class NPCChatManager
{
  public static NPCChatManager instance;
  public int talkAffection = 10;

  public string GetDialogue()
  {
    NPCAffection.instance.affection += talkAffection;
    return "Lovely day on the farm, isn't it?";
  }
}

public enum Hunger { Full, Hungry, Starving }

public class BarnDataController
{
  public static BarnDataController instance;
  public IntimacyConfigSo intimacyConfig = new IntimacyConfigSo();
  public int intimacy;
  public Hunger hunger = Hunger.Hungry;

  public void FeedMagnus(int itemID)
  {
    int gain = intimacyConfig.CheckAffectionGainFromFood(itemID);
    if (hunger == Hunger.Full) gain += intimacyConfig.FullToFullIXP;
    else if (hunger == Hunger.Hungry) gain += intimacyConfig.HungryToFullIXP;
    else gain += intimacyConfig.StarveToFullIXP;
    intimacy += gain;
    hunger = Hunger.Full;
  }

  public void BrushMagnus() => intimacy += intimacyConfig.BrushIntimacy;
  public void TalkToMagnus() => intimacy += intimacyConfig.TalkIntimacy;
}

public class IntimacyConfigSo
{
  readonly Dictionary<int, int> m_food_gain = new Dictionary<int, int> { [3] = 10, [4] = 20 };
  public int FullToFullIXP => 1;
  public int HungryToFullIXP => 4;
  public int StarveToFullIXP => 8;
  public int BrushIntimacy => 6;
  public int TalkIntimacy => 3;
  public int CheckAffectionGainFromFood(int itemID) => m_food_gain.GetValueOrDefault(itemID);
}

public class FarmManager
{
  public static FarmManager instance;

  // The farm: an empty soiled tile, a dry planted tile and a watered one; a water farm beside it;
  // and a field in another scene.
  public List<FarmManagerData> farmData = new List<FarmManagerData>
  {
    new FarmManagerData { FarmScene = SceneName.FARM, tileData = { new CurrentFarmVariable { soiled = true }, new CurrentFarmVariable { soiled = true, planted = true, daysToDie = 2 }, new CurrentFarmVariable { soiled = true, planted = true, watered = true, daysWatered = 1, daysToDie = 3 } } },
    new FarmManagerData { FarmScene = SceneName.FARM, isWaterFarm = true, tileData = { new CurrentFarmVariable { soiled = true, planted = true, daysToDie = 2 } } },
    new FarmManagerData { FarmScene = SceneName.Campsite, tileData = { new CurrentFarmVariable { soiled = true, planted = true, daysToDie = 2 } } },
  };
}

public class FarmManagerData
{
  public SceneName FarmScene;
  public bool isWaterFarm;
  public List<CurrentFarmVariable> tileData = new List<CurrentFarmVariable>();
}

public class CurrentFarmVariable
{
  public bool soiled;
  public bool planted;
  public bool watered;
  public int daysWatered;
  public int daysToDie;
}
