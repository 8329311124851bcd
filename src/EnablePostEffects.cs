using UnityEngine;

/// <summary>
/// For enabling one or multiple post effects
/// </summary>
public class EnablePostEffects : MonoBehaviour 
{
    public MonoBehaviour[] effects;
    
	void Awake ()
	{
		EnableEffects();
	}
	
    /// <summary>
    /// Throws if effects is null or holds a null entry.
    /// </summary>
    void EnableEffects()
    {
        foreach(MonoBehaviour effect in effects)
        {
            effect.enabled = true;
        }
    }
}
