/*
 * Resolves named inputs to values read from the SI_Axis components listed in the inspector,
 * through one static instance that Awake registers. GetSIVal finds every mapping with the
 * requested name and keeps its strongest axis reading. GetAxis, GetButton and the edge queries all
 * read through it and compare magnitudes with the mapping's threshold. Press and release edges
 * come from comparing an axis's current reading with its previous one. The Unity input manager
 * branches are gated by IsUnityAxisAvailable, which returns false, so they are not taken.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Manager class that maps controller axes onto named inputs
/// 
/// </summary>
public class SI_Input : MonoBehaviour
{
    [Serializable]
    public class InputMapping
    {
        public string mapping_name = string.Empty;
        public SI_Axis axis = null;
        public SI_Axis negativeAxis = null;
        public List<SI_Axis> m_positiveAxis = new List<SI_Axis>();
        public List<SI_Axis> m_negativeAxis = new List<SI_Axis>();
        public int axis_index = 0;
        public float threshold = 0.1f;

        public bool snap = false;
        public bool invert = false;
    }

    public List<InputMapping> m_mappings = new List<InputMapping>();

    private static Dictionary<string, bool> m_InputHasMapping = new Dictionary<string, bool>();
    private static SI_Input m_instance = null;
    /// <summary>
    /// Set by the most recent Awake; the static queries reach mappings only through it, so they
    /// find nothing before an SI_Input has awoken.
    /// </summary>
    public static SI_Input Instance { get { return m_instance; } }

    /// <summary>
    /// Folds the single inspector fields axis and negativeAxis into the axis lists, so the queries
    /// only walk m_positiveAxis and m_negativeAxis.
    /// </summary>
    void Awake()
    {
        m_instance = this;
        
        // Initialize axis
        foreach (InputMapping im in Instance.m_mappings)
        {
            if (im.axis != null)
            {
                im.m_positiveAxis.Add(im.axis);
            }
            if (im.negativeAxis != null)
            {
                im.m_negativeAxis.Add(im.negativeAxis);
            }
        }
    }

    /// <summary>
    /// Only the current instance clears it. With no instance, every static query below returns 0
    /// or false.
    /// </summary>
    void OnDestroy()
    {
        if (m_instance == this)
        {
            m_instance = null;
        }
    }

    public static float GetAxisRaw(string axis)
    {
        return GetAxis(axis);
    }

    /// <summary>
    /// A non-zero mapped value is returned, negated when the matched mapping has invert set; zero
    /// falls through to the closed Unity branch and ends as 0. Example: 0.6 on an inverted mapping
    /// returns -0.6.
    /// </summary>
    public static float GetAxis(string axis)
    {
        // Search the axis mappings
        SI_Input.InputMapping im = null;
        SI_Axis ia = null;
        float val = GetSIVal(axis, out im, out ia);
        if(val != 0)
        {
            if (im!= null && im.invert)
                val = -val;

            return val;
        }
        else if (IsUnityAxisAvailable(axis))
        {
            return Input.GetAxisRaw(axis);
        }

        return 0;
    }

    /// <summary>
    /// True on a frame where Unity reports any key down, or where the first active mapping found by
    /// GetAnySIVal has just crossed its threshold.
    /// </summary>
    public static bool anyKeyDown
    {
        get
        {
            if (Input.anyKeyDown)
                return true;

            InputMapping im = null;
            SI_Axis ia = null;
            float value = GetAnySIVal(out im, out ia);
            // The rising edge needs the current magnitude above the threshold and the previous
            // reading, taken at index 0, at or below it: with threshold 0.1, current 0.5 after
            // previous 0.0 counts, while current 0.5 after previous 0.4 does not.
            if (im != null && (Mathf.Abs(value)) > im.threshold && Mathf.Abs(ia.GetPreviousValue(0)) <= im.threshold)
            {
                Debug.Log("any2  " + ia);
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Walks mappings in list order and returns the first reading whose current or previous value
    /// is non-zero, so a release frame is also reported, with value 0. Negative axes report their
    /// reading negated. With nothing active it returns 0, though imapping and siaxis may still hold
    /// the last mapping and axis visited.
    /// </summary>
    public static float GetAnySIVal(out InputMapping imapping, out SI_Axis siaxis)
    {
        float value = 0.0f;
        float previousValue = 0.0f;

        imapping = null;
        siaxis = null;

        if (Instance != null)
        {
            // Search Again
            foreach (SI_Input.InputMapping item in Instance.m_mappings)
            {

                // Check multiple axis
                foreach (SI_Axis ia in item.m_positiveAxis)
                {
                    siaxis = ia;
                    if (ia != null)
                    {
                        value = ia.GetValue(item.axis_index);
                        previousValue = ia.GetPreviousValue(item.axis_index);
                    }

                    if (value != 0.0f || previousValue != 0.0f)
                    {
                        imapping = item;
                        return value;
                    }
                }

                // Check multiple axis
                foreach (SI_Axis ia in item.m_negativeAxis)
                {
                    siaxis = ia;
                    if (ia != null)
                    {
                        value -= ia.GetValue(item.axis_index);
                        previousValue = ia.GetPreviousValue(item.axis_index);
                    }
                    imapping = item;
                    if (value != 0.0f || previousValue != 0.0f)
                    {
                        return value;
                    }
                }
            }
        }
        return value;
    }

    /// <summary>
    /// Scans every mapping named axis without stopping at the first one. imapping and siaxis are
    /// assigned together and only for non-null axes, so a non-null imapping on return always comes
    /// with a non-null siaxis; with no match both stay null and the value is 0.
    /// </summary>
    public static float GetSIVal(string axis, out InputMapping imapping, out SI_Axis siaxis)
    {
        float value = 0.0f;
        float previousValue = 0.0f;

        imapping = null;
        siaxis = null;

        if (Instance != null)
        {
            // Search Again
            foreach (SI_Input.InputMapping item in Instance.m_mappings)
            {
                if(item.mapping_name == axis)
                {

                    // Check multiple axis
                    foreach (SI_Axis ia in item.m_positiveAxis)
                    {
                        if (ia != null)
                        {
                            float newValue = ia.GetValue(item.axis_index);
                            float newPreviousValue = ia.GetPreviousValue(item.axis_index);
                            // An axis replaces the kept one when either its current or its
                            // previous magnitude is larger: with A at 0.3 and then B at 0.8, both
                            // with previous 0, B's 0.8 is kept.
                            if(Mathf.Abs(newValue) > Mathf.Abs(value) || Mathf.Abs(newPreviousValue) > Mathf.Abs(previousValue))
                            {
                                value = newValue;
                                previousValue = newPreviousValue;
                                imapping = item;
                                siaxis = ia;
                            }
                        }
                    }

                    // Check multiple axis
                    foreach (SI_Axis ia in item.m_negativeAxis)
                    {
                        if (ia != null)
                        {
                            float newValue = ia.GetValue(item.axis_index);
                            float newPreviousValue = ia.GetPreviousValue(item.axis_index);
                            if(Mathf.Abs(newValue) > Mathf.Abs(value) || Mathf.Abs(newPreviousValue) > Mathf.Abs(previousValue))
                            {
                                // A winning negative axis is subtracted from the running value
                                // instead of replacing it: a positive 0.5 followed by a negative
                                // axis at 0.8 gives 0.5 - 0.8 = -0.3.
                                value -= newValue;
                                previousValue -= newPreviousValue;
                                imapping = item;
                                siaxis = ia;
                            }
                        }
                    }

                }
            }
        }
        return value;
    }

    /// <summary>
    /// Determines whether controller contains the axis with the specified axisName.
    /// </summary>
    /// <returns><c>true</c> if it contains the axis; otherwise, <c>false</c>.</returns>
    /// <param name="axisName">name of the axis</param>
    public static bool IsAxisAvailable(string axisName)
    {
        // Custom Inputmapping
        if (Instance != null)
        {
            // Search Again
            SI_Input.InputMapping im = Instance.m_mappings.Find(delegate(SI_Input.InputMapping item) {
                return item.mapping_name == axisName;
            });
            if (im != null)
            {
                return true;
            }
        }

        return IsUnityAxisAvailable(axisName);
    }

    /// <summary>
    /// Determines whether the Unity input manager is used for the specified axisName.
    /// Unity axes are currently never used.
    /// </summary>
    /// <returns>Always <c>false</c>.</returns>
    /// <param name="axisName">name of the axis</param>
    public static bool IsUnityAxisAvailable(string axisName)
    {
        return false;
    }

    /// <summary>
    /// Held while the magnitude of the strongest mapped reading exceeds the mapping's threshold, so
    /// both directions count: with threshold 0.1, -0.4 is held and 0.05 is not.
    /// </summary>
    public static bool GetButton(string axis)
    {
        InputMapping im = null;
        SI_Axis ia = null;
        float val = GetSIVal(axis, out im, out ia);
        if (im != null && Mathf.Abs(val) > im.threshold)
        {
            return true;

        }
        else if (IsUnityAxisAvailable(axis))
        {
            return Input.GetButton(axis);
        }
        return false;
    }

    /// <summary>
    /// True only on the frame the reading first exceeds the threshold; the im check also guarantees
    /// ia is set, because GetSIVal assigns both together.
    /// </summary>
    public static bool GetButtonDown(string axis)
    {
        InputMapping im = null;
        SI_Axis ia = null;
        float value = GetSIVal(axis, out im, out ia);
        if (im != null && (Mathf.Abs(value)) > im.threshold && Mathf.Abs(ia.GetPreviousValue(0)) <= im.threshold)
        {
            string info = string.Empty;
            if(ia != null)
            {
                info += ia.name;
            }
            return true;
        }
        else if (IsUnityAxisAvailable(axis))
        {
            return Input.GetButtonDown(axis);
        }
        return false;
    }

    /// <summary>
    /// Mirror of GetButtonDown: true on the frame the current magnitude is at or below the
    /// threshold while the previous reading at index 0 was above it.
    /// </summary>
    public static bool GetButtonUp(string axis)
    {
        InputMapping im = null;
        SI_Axis ia = null;
        float val = GetSIVal(axis, out im, out ia);
        if (im != null && ia != null && (Mathf.Abs(val)) <= im.threshold && Mathf.Abs(ia.GetPreviousValue(0)) > im.threshold)
        {
            return true;

        }
        else if (IsUnityAxisAvailable(axis))
        {
            return Input.GetButtonUp(axis);
        }

        return false;
    }
}
