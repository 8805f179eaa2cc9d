// Level2, Roboto's blocks and the hazards; Level3, a short level of such parts.
using UnityEngine;

public static partial class Scenes
{
	static void Level2(GameObject floor)
	{
		Generic(floor);
	}

	static void Level3(GameObject floor)
	{
		Generic(floor);
	}
}
