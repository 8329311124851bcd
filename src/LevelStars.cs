/*
 * Shows a level's rating as five star renderers, swapping each one between a full and an empty
 * material.
 */
using UnityEngine;

public class LevelStars : MonoBehaviour
{
    public Renderer[] stars;
    public Material starFullMaterial;
    public Material starEmptyMaterial;

    /// <summary>
    /// The first count stars get the full material and the rest get the empty one. For example, 3
    /// gives stars[0] to stars[2] full and stars[3] and stars[4] empty. stars must hold at least
    /// five renderers, or indexing throws. Counts outside 0 to 5 match no case, so the materials
    /// are left as they were.
    /// </summary>
    public void SetStarsCount(int count)
    {
        switch (count) {
            case 0:
                stars[0].material = starEmptyMaterial;
                stars[1].material = starEmptyMaterial;
                stars[2].material = starEmptyMaterial;
                stars[3].material = starEmptyMaterial;
                stars[4].material = starEmptyMaterial;
                break;

            case 1:
                stars[0].material = starFullMaterial;
                stars[1].material = starEmptyMaterial;
                stars[2].material = starEmptyMaterial;
                stars[3].material = starEmptyMaterial;
                stars[4].material = starEmptyMaterial;
                break;

            case 2:
                stars[0].material = starFullMaterial;
                stars[1].material = starFullMaterial;
                stars[2].material = starEmptyMaterial;
                stars[3].material = starEmptyMaterial;
                stars[4].material = starEmptyMaterial;
                break;

            case 3:
                stars[0].material = starFullMaterial;
                stars[1].material = starFullMaterial;
                stars[2].material = starFullMaterial;
                stars[3].material = starEmptyMaterial;
                stars[4].material = starEmptyMaterial;
                break;

            case 4:
                stars[0].material = starFullMaterial;
                stars[1].material = starFullMaterial;
                stars[2].material = starFullMaterial;
                stars[3].material = starFullMaterial;
                stars[4].material = starEmptyMaterial;
                break;

            case 5:
                stars[0].material = starFullMaterial;
                stars[1].material = starFullMaterial;
                stars[2].material = starFullMaterial;
                stars[3].material = starFullMaterial;
                stars[4].material = starFullMaterial;
                break;
        }
    }
}
