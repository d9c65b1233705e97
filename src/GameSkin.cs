using System;
using UnityEngine;

/// <summary>
/// One playable pair of characters: models, rope look, sounds and how it is unlocked.
/// </summary>
[Serializable]
public class GameSkin
{
    public string name;
    public GameObject player1Model;
    public GameObject player2Model;
    public bool isFree;
    public RarityLevel rarity;
    public PLAYSIDEBUTTONS myButton;

    public Material ropeMat;
    public float ropeWidth = 1f;
    public float UVScrollRate;
    public bool ropeNeedsFlip;
    public Vector2 ropeOffset;
    public Vector2 ropeOffset2;

    public bool showRopeOnCharSelect;
    public Vector3[] previewRopePositions;
    public float previewRopeWidth = 1f;

    public Color[] explodyBitsColors;
    public Color[] explodyBitsColors2;
    public Color[] puffColors;
    public Color[] puffColors2;

    // Sound ids; the second player's are filled from the first player's when left empty.
    public string death, death2;
    public string exert, exert2;
    public string impact, impact2;
    public string jump, jump2;
    public string land, land2;
    public string pain, pain2;

    public RuntimeAnimatorController playerAnimatorController;
    public RuntimeAnimatorController playerAnimatorController2;
    public GameObject playerTrail;
    public GameObject playerTrail2;
}
