/*
 * Supplies the base enemy stats for the difficulty in the JSON config: difficulty 1 gives the
 * lowest values, 2 the middle ones, and any other value the highest.
 */
using UnityEngine;

public class EnemyBaseValues {

	private static int _difficulty = -1;
	private static int difficulty {
		get {
			// -1 marks "not read yet", so the config is read once and then cached.
			if (_difficulty == -1) {
				_difficulty = (int) MenuState.jsonConfigRoot.GetNumber("difficulty");
			}
			return _difficulty;
		}
	}

	public static float baseSpeed {
		get {
			if (difficulty == 1) {
				return 50;
			} else if (difficulty == 2) {
				return 75;
			} else {
				return 100;
			}
		}
	}

	public static float baseLife {
		get {
			if (difficulty == 1) {
				return 10;
			} else if (difficulty == 2) {
				return 15;
			} else {
				return 20;
			}
		}
	}

	public static float baseDamage {
		get {
			if (difficulty == 1) {
				return 1;
			} else if (difficulty == 2) {
				return 1.5f;
			} else {
				return 2;
			}
		}
	}
}
