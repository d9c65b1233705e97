/*
 * Sets the saved "CheckPoint" preference to 0 and writes preferences immediately.
 */
using UnityEngine;

public class CheckPointReset : MonoBehaviour {
    
    public void ResetCheckpoints()
    {
        PlayerPrefs.SetInt("CheckPoint", 0);
        PlayerPrefs.Save();
    }
}
