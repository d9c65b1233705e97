using UnityEngine;

public class CrystalNotifier : MonoBehaviour {
    [SerializeField]
    FallingCrystal fallingCrystal;

    public void OnTriggerEnter2D(Collider2D col)
    {
        // Trips once on any collider, then disables itself.
        fallingCrystal.enabled = true;
        enabled = false;
    }

}
