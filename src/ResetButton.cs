/*
 * Restores normal game speed by setting Time.timeScale back to 1.
 */
using UnityEngine;

public class ResetButton : MonoBehaviour
{
    void Start()
    {
        
    }

    public void Reset() {
        Time.timeScale = 1.0f;
    }

    
}
