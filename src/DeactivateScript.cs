/*
 * Deactivates this object each frame once its first found particle system has stopped.
 */
using UnityEngine;
 
public class DeactivateScript : MonoBehaviour {
 
    
    void Start () {
        
    }
    
    void Update () {
        if (GetComponentInChildren<ParticleSystem>().isStopped) {
            gameObject.SetActive (false);
        }
    }
}
