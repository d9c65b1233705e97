using UnityEngine;

/// <summary>
/// A crystal that falls once its CrystalNotifier enables it.
/// </summary>
public class FallingCrystal : MonoBehaviour
{
    public float gravity = 9.81f;

    private float fallSpeed;

    void Update()
    {
        fallSpeed += gravity * Time.deltaTime;
        transform.position += Vector3.up * -fallSpeed * Time.deltaTime;
    }
}
