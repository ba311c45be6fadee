/*
 * Base input axis with neutral defaults: the name is the GameObject's name, and both values read
 * 0.
 */
using UnityEngine;

public class SI_Axis : MonoBehaviour
{
    public virtual string getAxisName(int index = 0)
    {
        return this.gameObject.name;
    }

    public virtual float GetValue(int index = 0)
    {
        return 0f;
    }

    public virtual float GetPreviousValue(int index = 0)
    {
        return 0f;
    }
}
