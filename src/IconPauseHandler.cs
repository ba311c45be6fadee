/*
 * Shows and hides a pause menu, either at once or behind a pair of screen transitions. Pause and
 * UnPause check the player's pause value, set the cursor and switch the menu directly. OnPause and
 * OnUnPause go through SetState, which plays the in-transition and waits for its handler to call
 * OnTransitionComplete back. That callback starts the out-transition and arms a two-frame
 * countdown, after which Update swaps the menu and hides the in-transition object. Pausing
 * switches on m_enableOnPause and switches off m_disableOnPause and every active object with a
 * listed tag; unpausing reverses each of these.
 */
using UnityEngine;
using System.Collections.Generic;

public class IconPauseHandler : MonoBehaviour {
	public GameObject[] m_enableOnPause = null;
	public GameObject[] m_disableOnPause = null;
	public string[] m_tagsDisableOnPause = null;

	public EMTransition m_transitionIn = null;
	public EMTransition m_transitionOut = null;
	
	private IconTransitionHandler m_iconTransitionHandlerIn = null;
	private IconTransitionHandler m_iconTransitionHandlerOut = null;
	private int m_swapFrameCount;
	private bool m_triggeredDirectly;
	private vp_FPInput m_fpInput = null;
	/// <summary>
	/// Tagged objects switched off by the last EnablePauseMenu, kept so DisablePauseMenu can switch
	/// exactly those back on.
	/// </summary>
	private List<GameObject> m_tagDisableOnPauseList = new List<GameObject>();
	
	private enum PauseStage {
		Pausing,
		Paused,
		Unpausing,
		UnPaused,
	};
	
	private PauseStage m_PauseStage = PauseStage.UnPaused;
	
	/// <summary>
	/// True while pausing as well as once paused, so it turns true before any transition finishes.
	/// </summary>
	public bool Paused { get { return m_PauseStage == PauseStage.Paused || m_PauseStage == PauseStage.Pausing; } }
	
	private void Start() {
		m_fpInput = FindObjectOfType( typeof(vp_FPInput) ) as vp_FPInput;
		m_triggeredDirectly = false;
		m_swapFrameCount = 0;
		
		m_iconTransitionHandlerOut = m_transitionOut.GetComponent<IconTransitionHandler>();
		if (m_iconTransitionHandlerOut == null) {
			Debug.LogError("You need to add an IconTransitionHandler to " + m_transitionOut);
		}
		
		m_iconTransitionHandlerIn = m_transitionIn.GetComponent<IconTransitionHandler>();
		if (m_iconTransitionHandlerIn == null) {
			Debug.LogError("You need to add an IconTransitionHandler to " + m_transitionIn);
		}
	}
	
	private void Pause() {
		vp_FPPlayerEventHandler player = FindObjectOfType( typeof(vp_FPPlayerEventHandler) ) as vp_FPPlayerEventHandler;
		if (player != null) {
			// If the player is already paused nothing happens; with no player found the menu opens
			// anyway.
			bool paused = (bool) player.Pause.Get();
			if (paused) {
				return;
			}
		}
		
		m_triggeredDirectly = true;
		Screen.lockCursor = false;
		m_fpInput.ForceCursor = true;
		
		EnablePauseMenu();
	}


	private void UnPause() {
		vp_FPPlayerEventHandler player = FindObjectOfType( typeof(vp_FPPlayerEventHandler) ) as vp_FPPlayerEventHandler;
		// Unlike Pause, a missing player stops UnPause, and so does a player that isn't paused.
		if (player == null) {
			return;
		}
		bool paused = (bool) player.Pause.Get();
		if (!paused) {
			return;
		}
		
		m_triggeredDirectly = true;
		Screen.lockCursor = true;
		m_fpInput.ForceCursor = false;
		DisablePauseMenu();
	}
	
	private void OnPause() {
		SetState(PauseStage.Pausing);
	}
	
	private void OnUnPause() {
		SetState(PauseStage.Unpausing);
	}
	
	/// <summary>
	/// Both transitional stages start the in-transition unless the flag is set. The stage is stored
	/// after the switch, so it replaces the Paused or UnPaused stage that a nested EnablePauseMenu
	/// or DisablePauseMenu call sets. The flag is cleared on every call, so it affects only the
	/// next one.
	/// </summary>
	private void SetState(PauseStage stage) {
		switch(stage) {
		case PauseStage.Pausing: {
				if (m_triggeredDirectly == false) {
					m_iconTransitionHandlerIn.StartTransition( this );
				} else {
					EnablePauseMenu();
				}
			}
			break;
		case PauseStage.Unpausing: {
				if (m_triggeredDirectly == false) {
					m_iconTransitionHandlerIn.StartTransition( this );
				} else {
					DisablePauseMenu();
				}
			}
			break;
		}
		m_PauseStage = stage;
		m_triggeredDirectly = false;
	}
	
	private void OnTransitionComplete()
	{
		// Have to pass 2 frames to disable the screen make it grow and shrink
		// 2 frames is a bit arbitray but seemed to work.
		m_swapFrameCount = 2;
		// A null caller means the out-transition sends no completion message back here.
		m_iconTransitionHandlerOut.StartTransition( null );
	}
	
	private void Update() {
		if (m_swapFrameCount > 0) {
			m_swapFrameCount--;
			if (m_swapFrameCount == 0) {
				// Pausing opens the menu; any other stage, such as Unpausing, closes it.
				if (m_PauseStage == PauseStage.Pausing) {
					EnablePauseMenu();
				} else {
					DisablePauseMenu();
				}
				m_iconTransitionHandlerIn.gameObject.SetActive( false );
			}
		}
	}
	
	private void DisablePauseMenu() {
		SetState(PauseStage.UnPaused);
		Screen.lockCursor = true;
		m_fpInput.ForceCursor = false;
		foreach(GameObject gameObj in m_enableOnPause) {
			if (gameObj != null) {
				gameObj.SetActive( false );
			}
		}
		foreach(GameObject gameObj in m_disableOnPause) {
			if (gameObj != null) {
				gameObj.SetActive( true );
			}
		}
		foreach(GameObject obj in m_tagDisableOnPauseList) {
			if (obj != null) {
				obj.SetActive( true );
			}
		}
	}
	
	private void EnablePauseMenu() {
		SetState(PauseStage.Paused);
		m_fpInput.ForceCursor = true;
		Screen.lockCursor = false;
		
		foreach(GameObject gameObj in m_enableOnPause) {
			if (gameObj != null) {
				gameObj.SetActive(true);
			}
		}
		foreach(GameObject gameObj in m_disableOnPause) {
			if (gameObj != null) {
				gameObj.SetActive(false);
			}
		}
		// Rebuilt on every pause and only objects active at that moment are recorded, so ones
		// already off stay off after unpausing.
		m_tagDisableOnPauseList.Clear();
		foreach(string tag in m_tagsDisableOnPause) {
			GameObject[] gameObjArray = GameObject.FindGameObjectsWithTag(tag);
			foreach( GameObject gameObj in gameObjArray) {
				if (gameObj != null && gameObj.activeSelf ) {
					m_tagDisableOnPauseList.Add(gameObj);
					gameObj.SetActive(false);
				}
			}
		}
	}
}
