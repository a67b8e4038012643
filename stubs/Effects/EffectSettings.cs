// Stand-in for EffectSettings (a third-party particle-effects pack's settings component). Not
// the real library: written from the game's calls. It only holds the values the game sets.
using UnityEngine;

public class EffectSettings : MonoBehaviour
{
    public GameObject Target;
    public LayerMask LayerMask;
    public float MoveDistance;
    public float MoveSpeed;
}
