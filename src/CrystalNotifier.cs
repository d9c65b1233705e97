using UnityEngine;

public class CrystalNotifier : MonoBehaviour {
    [SerializeField]
    FallingCrystal fallingCrystal;

    public void OnTriggerEnter2D(Collider2D col)
    {
        // Trips once on any collider, then disables itself; the engine still sends triggers to a
        // disabled behaviour, so those are ignored.
        if (!enabled) return;
        fallingCrystal.enabled = true;
        enabled = false;
    }

}
