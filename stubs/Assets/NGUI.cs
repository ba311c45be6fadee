// Stand-in for NGUI (asset-store UI package): the widgets and helpers the game's scripts call.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = string.Empty;
    public Color color = Color.white;
    public bool supportEncoding = true;
    public NGUIText.SymbolStyle symbolStyle = NGUIText.SymbolStyle.Normal;

    /// <summary>
    /// This stub returns the text unchanged, unlike NGUI, whose processedText is the text after
    /// wrapping is applied.
    /// </summary>
    public string processedText { get { return text; } }
}

public static class NGUIText
{
    public enum SymbolStyle
    {
        None,
        Normal,
        Colored
    }
}

public class UIAtlas : MonoBehaviour { }

public class UISprite : MonoBehaviour
{
    public UIAtlas atlas;
    public string spriteName = string.Empty;
}

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
    public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
}

public class UIGrid : MonoBehaviour { }

public class UIInput : MonoBehaviour
{
    public string value = string.Empty;
}

/// <summary>Its object's local position is the content's offset.</summary>
public class UIScrollView : MonoBehaviour
{
    public Vector3 currentMomentum;

    public void ResetPosition()
    {
        transform.localPosition = Vector3.zero;
        currentMomentum = Vector3.zero;
    }

    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
    }
}

/// <summary>Moves the scroll view above it so that the child nearest the view's centre, pushed by the momentum, is centred.</summary>
public class UICenterOnChild : MonoBehaviour
{
    public GameObject centeredObject;

    public void Recenter()
    {
        UIScrollView view = null;
        for (Transform t = transform; view == null && t != null; t = t.parent) view = t.GetComponent<UIScrollView>();
        Vector3 picking = -view.transform.localPosition - view.currentMomentum * 1000f;
        float best = float.MaxValue;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            float distance = Vector3.Distance(child.localPosition, picking);
            if (child.gameObject.activeSelf && distance < best)
            {
                best = distance;
                centeredObject = child.gameObject;
            }
        }
        if (centeredObject != null) view.transform.localPosition = -centeredObject.transform.localPosition;
        view.currentMomentum = Vector3.zero;
    }
}

public static class UICamera
{
    public static GameObject selectedObject;
    public static bool inputHasFocus;

    public static void Notify(GameObject go, string funcName, object obj)
    {
        // This stub sends with Unity's default RequireReceiver option and skips no inactive
        // object, unlike NGUI, which checks that go is active and sends with DontRequireReceiver.
        if (go != null) go.SendMessage(funcName, obj);
    }
}

public static class NGUITools
{
    public static T AddMissingComponent<T>(GameObject go) where T : Component
    {
        T component = go.GetComponent<T>();
        if (component == null) component = go.AddComponent<T>();
        return component;
    }

    /// <summary>Plays through an AudioSource on the scene's camera, which stands for the listener.</summary>
    public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
    {
        Camera listener = Object.FindObjectOfType<Camera>();
        if (clip == null || listener == null) return null;
        AudioSource source = AddMissingComponent<AudioSource>(listener.gameObject);
        source.pitch = pitch;
        // The volume argument is ignored here, unlike NGUI, which plays the clip at that volume.
        source.PlayOneShot(clip);
        return source;
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }

    public static void SetActiveChildren(GameObject go, bool state)
    {
        for (int i = 0; i < go.transform.childCount; i++) go.transform.GetChild(i).gameObject.SetActive(state);
    }
}

public static class RealTime
{
    public static float time { get { return Time.realtimeSinceStartup; } }
}
