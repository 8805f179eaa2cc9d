using UnityEngine;

// A zone's levels in play order, and the scene of its map.
public class Zone : ScriptableObject {

	[System.Serializable]
	public class Level {
		public string sceneName;
		public bool visibleInMap;
	}

	public Level[] levels = new Level[0];
	public string mapScene;

	public Level GetNextLevel(string sceneName) {
		for (int i = 0; i < levels.Length - 1; i++) {
			if (levels[i].sceneName == sceneName)
				return levels[i + 1];
		}
		return null;
	}

	public string GetNextLevelSceneName(string sceneName) {
		Level next = GetNextLevel(sceneName);
		return next != null ? next.sceneName : null;
	}
}
