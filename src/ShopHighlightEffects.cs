/*
 * Keeps this particle system animating on real time while the game is nearly frozen.
 */
using UnityEngine;

public class ShopHighlightEffects : MonoBehaviour 
{ 
    void Update()
    {
        if (Time.timeScale < 0.01f)
        {
            GetComponent<ParticleSystem>().Simulate(Time.unscaledDeltaTime, true, false);
        }
    }
}
