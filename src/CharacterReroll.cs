using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The reveal panel of a newly won character.
/// </summary>
public class CharacterReroll : MonoBehaviour
{
    public static CharacterReroll Inst;
    /// <summary>
    /// Index into Collection of the character drawn.
    /// </summary>
    public static int SkinIndex;
    /// <summary>
    /// The locked list the character was drawn from.
    /// </summary>
    public static List<int> Collection;

    public static int Id
    {
        get { return Collection[SkinIndex]; }
    }

    void Awake()
    {
        Inst = this;
    }

    public void ConfirmUnlock()
    {
        int id = Id;
        SkinManager.UnlockChar(PlayerController.instance.skinInfo[id]);
        SkinManager.SavePurchases();
        PlayerController.instance.RemoveCharacterFromUnlockables(id);
        gameObject.SetActive(false);
    }
}
