/*
 * Tints every renderer under a transform by setting the "_Color" property on its material.
 */
using UnityEngine;

public class ChildMaterialModifier : MonoBehaviour
{
    public static void ChangeChildMaterialColour(Transform parentObject, Color col)
    {
        Renderer[] rendererArr = parentObject.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < rendererArr.Length; ++i)
        {
            // Reading material gives each renderer its own instance, so the shared material stays
            // untinted.
            Material material = rendererArr[i].material;
            material.SetColor("_Color", col);
            rendererArr[i].material = material;
        }
    }
}
