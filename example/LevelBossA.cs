// LevelBossA: the boss.
using UnityEngine;

public static partial class Scenes
{
	static void LevelBossA(GameObject floor)
	{
		Generic(floor);
	}
}
