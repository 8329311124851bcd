/*
 * Shows a character thumbnail on enable. If the saved unlock flag for this character type is true,
 * the colored renderer shows the full texture; otherwise the sketch renderer shows the sketch
 * texture.
 */
using UnityEngine;

public class CharacterThumb : MonoBehaviour {

    public PlayerType.CharacterType characterType;
    public GameObject thumbColored;
    public GameObject thumbSketch;
    
    void OnEnable() {

        // The key is the prefix followed by the enum's name, and a missing key counts as locked.
        if (PrefsWriter.GetValueCSPM<bool>("CharacterUnlocked" + characterType, false))
        {
            thumbColored.renderer.enabled = true;
            Texture tex = ResourceLoader.LoadCharacterTexture(characterType, false);
            thumbColored.renderer.material.SetTexture("_MainTex", tex);
            thumbSketch.renderer.enabled = false;
        }
        else
        {
            thumbColored.renderer.enabled = false;
            thumbSketch.renderer.enabled = true;
            Texture tex = ResourceLoader.LoadCharacterTexture(characterType, true);
            thumbSketch.renderer.material.SetTexture("_MainTex", tex);
        }


    }
}
