/*
 * Runs a scene swap when clicked: OnClick starts the "in" icon transition, passing this component.
 * When OnTransitionComplete arrives, a two-frame countdown is set and the "out" transition starts.
 * When the countdown reaches zero in Update, listed objects are switched on and off, a level may
 * load, any IconPauseHandler is sent "UnPause", and the "in" transition's object is deactivated.
 */
using UnityEngine;

public class ExitMenu : MonoBehaviour
{
  public EMTransition m_transitionIn;
  public EMTransition m_transitionOut;

  public GameObject[] m_deactivateList;
  public GameObject[] m_activateList;
  public string m_levelToLoad;

  IconTransitionHandler m_iconTransitionHandlerIn;
  IconTransitionHandler m_iconTransitionHandlerOut;

  /// <summary>
  /// Frames left before the swap runs, with zero meaning idle; OnTransitionComplete sets it to 2,
  /// so the swap happens on the second Update after that.
  /// </summary>
  int m_swapFrameCount;

  void Start()
  {
    m_swapFrameCount = 0;
    m_iconTransitionHandlerOut = m_transitionOut.GetComponent<IconTransitionHandler>();
    if (m_iconTransitionHandlerOut == null)
    {
      Debug.LogError("You need to add an IconTransitionHandler to " + m_transitionOut);
    }

    m_iconTransitionHandlerIn = m_transitionIn.GetComponent<IconTransitionHandler>();
    if (m_iconTransitionHandlerIn == null)
    {
      Debug.LogError("You need to add an IconTransitionHandler to " + m_transitionIn);
    }
  }

  void OnClick()
  {
    // A disabled component ignores the click, so the transition cannot start twice while this is
    // turned off.
    if (enabled)
    {
      m_iconTransitionHandlerIn.StartTransition(this);
    }
  }

  void Update()
  {
    if (m_swapFrameCount > 0)
    {
      m_swapFrameCount--;
      if (m_swapFrameCount == 0)
      {
        foreach (GameObject activateObject in m_activateList)
        {
          if (activateObject != null)
          {
            activateObject.SetActive(true);
          }
        }
        foreach (GameObject deactivateObject in m_deactivateList)
        {
          if (deactivateObject != null)
          {
            deactivateObject.SetActive(false);
          }
        }

        // An empty name skips loading, but the activate and deactivate lists are still applied.
        if (m_levelToLoad != string.Empty)
        {
          // In Story mode, going from BattleMenu to Battle loads BattleIntro instead of the
          // configured level.
          if (Application.loadedLevelName == "BattleMenu" && m_levelToLoad == "Battle" && MonoSingleton<GameMaster>.Instance.pr_gameMode == GameMaster.GameMode.Story)
          {
            Application.LoadLevel("BattleIntro");
          }
          else
          {
            Application.LoadLevel(m_levelToLoad);
          }
        }

        IconPauseHandler iconPauseHandler = (IconPauseHandler)FindObjectOfType(typeof(IconPauseHandler));
        if (iconPauseHandler != null)
        {
          iconPauseHandler.SendMessage("UnPause");
        }

        m_iconTransitionHandlerIn.gameObject.SetActive(false);
      }
    }
  }

  void OnTransitionComplete()
  {
    // The countdown is set before the "out" transition starts; Update then counts it down, for
    // example 2 to 1 and then 1 to 0, when the swap runs.
    m_swapFrameCount = 2;
    m_iconTransitionHandlerOut.StartTransition(null);
  }
}
