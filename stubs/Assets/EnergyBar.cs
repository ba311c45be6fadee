// Stand-in for Energy Bar Toolkit (asset-store HUD bar): a value between a minimum and a maximum.
using UnityEngine;

public class EnergyBar : MonoBehaviour
{
    public int valueCurrent;
    public int valueMin;
    public int valueMax = 100;

    /// <summary>The value as a fraction of the range.</summary>
    public float ValueF
    {
        get { return valueMax == valueMin ? 0f : (float)(valueCurrent - valueMin) / (valueMax - valueMin); }
    }

    public void SetValueCurrent(int current, int min, int max)
    {
        valueMin = min;
        valueMax = max;
        valueCurrent = current;
    }

    public void SetValueF(float value)
    {
        valueCurrent = valueMin + Mathf.RoundToInt((valueMax - valueMin) * Mathf.Clamp01(value));
    }
}
