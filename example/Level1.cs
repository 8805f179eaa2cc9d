// Level1, the tutorial: ...
using UnityEngine;

public static partial class Scenes
{
	static void Level1(GameObject floor)
	{
		Generic(floor);
	}
}
