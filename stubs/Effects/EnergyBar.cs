// Stand-in for EnergyBarBase and EnergyBar (a third-party energy-bar toolkit). Not the real
// library: written from the game's calls. No bar is drawn; only the values are kept.
using UnityEngine;

public abstract class EnergyBarBase : MonoBehaviour
{
    public GameObject anchorObject;
    public Camera anchorCamera;
}

public class EnergyBar : EnergyBarBase
{
    public int valueCurrent;
    public int valueMax = 100;

    // Sets valueCurrent to the fraction f of valueMax, rounded and kept within 0..valueMax.
    public void SetValueF(float f)
    {
        int value = (int)System.Math.Round(f * valueMax);
        valueCurrent = System.Math.Clamp(value, 0, valueMax);
    }
}
