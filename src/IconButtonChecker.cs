/*
 * Displays on the attached GUIText which of joystick buttons 0 to 19 is held, showing the
 * highest-numbered one when several are, or "nothing pressed"; it disables itself at start if
 * there is no GUIText.
 */
using UnityEngine;

public class IconButtonChecker : MonoBehaviour
{
    void Start()
    {
        if (!guiText)
        {
            Debug.LogError("UtilityFramesPerSecond needs a GUIText component!");
            enabled = false;
            return;
        }
    }

    void Update()
    {

        guiText.text = "nothing pressed";

        if (Input.anyKey)
        {
            for (int i=0;i<20;i++)
            {

                string button = "joystick button " + i;
                if (Input.GetKey(button))
                {
                    guiText.text = button;
                }
            }
        }
    }
}
