/*
 * Shows or hides the fog by turning this component's GameObject on or off.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Fog_Control : MonoBehaviour
{
    private void OnEnable()
    {
        
    }

    private void OnDisable()
    {
        
    }

    public void EnableFog(bool on = true)
    {
        gameObject.SetActive(on);
    }
}
