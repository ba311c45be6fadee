/*
 * When enabled, computes the end-of-level score from the game master's saved robodudes, power
 * cubes and multiplier according to the game mode. It writes that total back as the score and
 * shows a breakdown plus the final score, through a typewriter effect where one is attached. After
 * that, any key press locks the cursor and, if a next level name was set, loads that level.
 */
using UnityEngine;

public class IconScoreScreen : MonoBehaviour {

	public GameObject m_finalScore;

	public int m_roboDudeBonus = 10000;
	public int m_powerCubeBonus = 2500;

	private string m_nextLevel = string.Empty;
	
	/// <summary>
	/// Write-only; while it stays empty a key press only locks the cursor.
	/// </summary>
	public string pr_nextLevel {
		set { m_nextLevel = value; }
	}
	
	void OnEnable() {
		Screen.lockCursor = false;

		int rDude = MonoSingleton<GameMaster>.Instance.rDude;
		int rDudeBonus = rDude * m_roboDudeBonus;

		int pCube = MonoSingleton<GameMaster>.Instance.pCube;
		int pCubeBonus = pCube * m_powerCubeBonus;
		
		// Robodudes still tagged in the scene, added to the saved count to give the total shown.
		GameObject[] dudesLeft = GameObject.FindGameObjectsWithTag("Dude");
		
		PowerCubePickup[] powerCubesLeft = Object.FindObjectsOfType<PowerCubePickup>();
		
		IconTypewriterEffect effect = GetComponent<IconTypewriterEffect>();
		UILabel lb = GetComponent<UILabel>();
		
		int curScore = MonoSingleton<GameMaster>.Instance.pScore;
		int finalScore = 0;
		IconTypewriterEffect finalEffect = m_finalScore.GetComponent<IconTypewriterEffect>();
		UILabel finalLb = m_finalScore.GetComponent<UILabel>();
		string strScore = string.Empty;
		switch(MonoSingleton<GameMaster>.Instance.pr_gameMode) {
		case GameMaster.GameMode.Story: {
				// Example with score 5000, 2 robodudes, 1 cube and multiplier 3: bonuses 20000 +
				// 2500 = 22500, super-bonus 3 × 22500 = 67500, final 5000 + 22500 + 67500 = 95000.
				finalScore = curScore + rDudeBonus + pCubeBonus + (MonoSingleton<GameMaster>.Instance.multiplier * (pCubeBonus + rDudeBonus));
				strScore = "[FF0000]AREA CLEARED OF ENEMY FORCES[-]\n\n\n" +
							"[FFFFFF]CURRENT SCORE[-]\n[FF0000]" + MonoSingleton<GameMaster>.Instance.pScore + "\n\n[-]" +
							"[FFFFFF]ROBODUDES SAVED[-]\n[FF0000]" + rDude + " OF " + (dudesLeft.Length + MonoSingleton<GameMaster>.Instance.rDude) + "\n" + "BONUS: " + rDudeBonus + "\n\n[-]" +
							"[FFFFFF]POWERCUBES COLLECTED[-]\n[FF0000]" + pCube + " OF " + (powerCubesLeft.Length + pCube) + "\n" + "BONUS: " + pCubeBonus + "[-]\n" +
							"\n[FFFFFF]MULTIPLIER SUPER-BONUS[-]\n[FF0000]" + (MonoSingleton<GameMaster>.Instance.multiplier * (pCubeBonus + rDudeBonus)) + "[-]";
			}
			break;
		case GameMaster.GameMode.Deadline: {
				// The score times one plus the multiplier, so 4000 with multiplier 2 gives 12000.
				finalScore = curScore + ((MonoSingleton<GameMaster>.Instance.multiplier) * curScore);
				strScore = "[FFFFFF]CURRENT SCORE[-]\n[FF0000]" + MonoSingleton<GameMaster>.Instance.pScore + "\n\n" +
							"[FFFFFF]MULTIPLIER SUPER-BONUS[-]\n[FF0000]" + MonoSingleton<GameMaster>.Instance.multiplier + " X " + curScore + "\n\n" +
							"TOTAL BONUS: " + (MonoSingleton<GameMaster>.Instance.multiplier * curScore) + "[-]";
			}
			break;
		case GameMaster.GameMode.Sequence: {
				finalScore = curScore + ((MonoSingleton<GameMaster>.Instance.multiplier) * curScore);
				strScore = "[FFFFFF]CURRENT SCORE[-]\n[FF0000]" + MonoSingleton<GameMaster>.Instance.pScore + "\n\n" +
							"[FFFFFF]MULTIPLIER SUPER-BONUS[-]\n[FF0000]" + MonoSingleton<GameMaster>.Instance.multiplier + " X " + MonoSingleton<GameMaster>.Instance.pScore + "\n\n" +
							"TOTAL BONUS: " + (MonoSingleton<GameMaster>.Instance.multiplier * MonoSingleton<GameMaster>.Instance.pScore) + "[-]";
			}
			break;
		case GameMaster.GameMode.Survival: {
				finalScore = curScore + ((MonoSingleton<GameMaster>.Instance.multiplier) * curScore);
				float time = MonoSingleton<GameMaster>.Instance.pr_levelTime;
				string timerStr = "00:00:00";
				// Time in hundredths of a second: 125.5 s gives 12550, which splits into 2
				// minutes, 5 seconds and 50 hundredths, shown as 02:05:50. Zero or negative time
				// keeps 00:00:00.
				int timeInt = (int)(time * 100.0f);
				if (timeInt > 0) {
				    int hours = timeInt / (60 * 100 * 60);
				    timeInt = timeInt - (hours * (60 * 100 * 60));
				    int minutes = timeInt / (60 * 100);
				    timeInt = timeInt - (minutes * (60 * 100));
				    int seconds = timeInt / 100;
				    timeInt = timeInt - (seconds * 100);
			 	    timerStr = string.Format("{0:00}:{1:00}:{2:00}", minutes, seconds, timeInt);
				}
				strScore = "[FFFFFF]CURRENT SCORE[-]\n[FF0000]" + MonoSingleton<GameMaster>.Instance.pScore + "\n\n" +
							"[FFFFFF]MULTIPLIER SUPER-BONUS[-]\n[FF0000]" + MonoSingleton<GameMaster>.Instance.multiplier + " X " + MonoSingleton<GameMaster>.Instance.pScore + "\n\n" +
							"[FFFFFF]SURVIVAL TIME[-]\n[FF0000]" + timerStr + "[-]";
			}
			break;
		}
		
		// A game mode not handled above leaves finalScore at 0 and an empty breakdown. Because the
		// score is overwritten here, a later enable would treat this total as the current score.
		MonoSingleton<GameMaster>.Instance.pScore = finalScore;
		
		// The typewriter's text setter makes it type the text out; without one, the label shows it
		// at once.
		if (effect != null) {
			effect.text = strScore;
		} else {
			lb.text = strScore;
		}
		
		if (finalEffect != null) {
			finalEffect.text = "[FFFFFF]FINAL SCORE[-]\n[FF0000]" + finalScore + "[-]";
		} else {
			finalLb.text = "[FFFFFF]FINAL SCORE[-]\n[FF0000]" + finalScore + "[-]";
		}
	}
	
	void Update() {
		if (Input.anyKeyDown) {
			Screen.lockCursor = true;
			if (!string.IsNullOrEmpty(m_nextLevel)) {
				LevelSettings.pr_pauseWaveStuff = false;
				Application.LoadLevel(m_nextLevel);
			}
		}
	}
}
