// Stand-in for the game: magnus creation, spawning and the special magnus roll of each scene.
using System.Collections.Generic;
using UnityEngine;

public enum Magnus { None = -1, Sprout, Fire_Drake, Frost_Wolf }

public enum MagnusType { Normal, ShadowMagnus, CelestialMagnus }

public class MonsterSpawning
{
  public static MonsterSpawning instance;
  static readonly System.Random s_random = new System.Random();
  float chanceToSpawnShadow = 0.0006f;
  float chanceToSpawnCelestial = 0.0001f;
  public int monstersRolled;
  public int shadowRolled;
  public int celestialRolled;

  public MonsterSpawning(SceneName scene)
  {
    InitializeMonster(scene.ToString(), (int)scene);
  }

  // Rolls the scene's monsters against the special magnus chances.
  private void InitializeMonster(string sceneID, int sceneIndex)
  {
    for (int i = 0; i < 5; i++)
    {
      double roll = s_random.NextDouble();
      monstersRolled++;
      if (roll < chanceToSpawnCelestial) celestialRolled++;
      else if (roll < chanceToSpawnShadow) shadowRolled++;
    }
  }
}

public class MonsterInstantiateManager
{
  public static MonsterInstantiateManager instance;

  public MonsterHandler InstantiateMonster(Magnus monster, Vector3 position)
  {
    MonsterHandler mh = new GameObject(monster.ToString()).AddComponent<MonsterHandler>();
    mh.transform.position = position;
    mh.Stat.enumMonsterName = monster;
    return mh;
  }
}

public class MonsterHandler : MonoBehaviour
{
  public MonsterVariable Variable = new MonsterVariable();
  public MonsterStat Stat = new MonsterStat();
  public MonsterNetworkHandler networkHandler = new MonsterNetworkHandler();
  public MonsterDamage Damage = new MonsterDamage();
  public int sceneIndex;
  public int ownerID;
  public Camera canvasCamera;

  public void SetUp(int sceneIndex, int playerID)
  {
    this.sceneIndex = sceneIndex;
    ownerID = playerID;
  }

  public void SetUpCanvasCamera(Camera camera) => canvasCamera = camera;
}

public class MonsterVariable
{
  public Transform target;
  public int state;
  public float wanderRadius;

  public void SetUp(Transform target, int state, float wanderRadius)
  {
    this.target = target;
    this.state = state;
    this.wanderRadius = wanderRadius;
  }
}

public class Stat
{
  public int level;
  public Magnus monsterName;

  public Stat(int level, Magnus monsterName)
  {
    this.level = level;
    this.monsterName = monsterName;
  }
}

public class MonsterStat
{
  public Magnus enumMonsterName;
  public MagnusType magnusType;
  public int level;
  public int maxHealth;
  public int health;
  public bool special;

  public void InitializeMonsterStat(Stat stat)
  {
    level = stat.level;
    maxHealth = 20 * stat.level;
  }

  public void SpecialMagnusCheck() => special = magnusType != MagnusType.Normal;
  public void MaxRegen() => health = maxHealth;
}

public class MonsterNetworkHandler
{
  public int monsterSpawnID;
  public string sceneID;
}

public class MonsterDamage
{
  public bool miniBoss;
  public string specialItemDropName;
}

public class ResourceNodeScript
{
  public static ResourceNodeScript instance;
  public List<GameObject> monsters = new List<GameObject>();
  public void AddMonster(GameObject monster) => monsters.Add(monster);
}

public class MonsterManager
{
  public static MonsterManager instance;
  public List<MonsterHandler> monsters = new List<MonsterHandler>();
  public void Spawn(MonsterHandler monster) => monsters.Add(monster);
}
