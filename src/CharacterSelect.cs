/*
 * Runs a horizontally scrolling character carousel. Start builds one container per skin under the
 * layout group, each with two player models and an optional preview rope, darkens locked skins and
 * scrolls to the saved skin. Each Update rescales the containers by their distance from the
 * locator's x. When another container comes within half a spacing, Update makes it current and
 * rewires the cost button to Select, Purchase or challenge mode. NextCharacter and
 * PreviousCharacter animate the locator by one slot, and setting current out of range makes the
 * next Update redo the selection for the centred container.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelect : MonoBehaviour
{
    public HorizontalLayoutGroup playerLocator;
    public Vector3 player1Pos;
    public Vector3 player2Pos;

    private float canvasWidth;
    GameObject[] containers = null;

    public Camera mainCam;
    public Camera charSelectCam;
    public Text characterName;
    public Text cost;
    public Image rarityBadge;
    public Sprite[] rarityBadges;
    public Button costButton;
    public float charScale = 22.0f;
    bool isQuitting = false;
    /// <summary>
    /// Holds the first instance to run Awake; later instances leave it unchanged.
    /// </summary>
    public static CharacterSelect inst = null;

    private void Awake()
    {
        if (!inst)
        {
            inst = this;
        }
        // Created in Awake so that Start, which runs later, can register ropes into it.
        previewRopes = new Dictionary<int, PreviewRope>();

        EpicPanel.SetActive(false);
    }

    private void OnEnable()
    {
        mainCam.enabled = false;
        charSelectCam.enabled = true;
        // Any value at or above the container count makes the next Update treat the centred
        // container as a new selection and rebuild the name, badge and button.
        current = 999;
        // containers is still null on the first enable, because OnEnable runs before Start builds
        // them. On later enables this restores full colour for skins unlocked in the meantime.
        if (containers != null)
        {
            for (int i = 0; i < containers.Length; ++i)
            {
                if (SkinManager.unlockedCharacters.Contains(PlayerController.instance.skinInfo[i].name))
                {
                    UpdateMaterialsForPurchase(i);
                }
            }
        }
    }

    private void OnDisable()
    {
        // OnApplicationQuit runs before objects are disabled at shutdown, so quitting skips the
        // camera swap.
        if (isQuitting)
            return;
        charSelectCam.enabled = false;
        mainCam.enabled = true;
    }

    private void OnApplicationQuit()
    {
        isQuitting = true;
    }

    /// <summary>
    /// Width of one carousel slot, set in Start; lerpToNextCharacter snaps to multiples of it.
    /// </summary>
    float intervals = 0f;
    int current;
    void Start()
    {
        // Hides all five download buttons before the current skin's button is shown below.
        for (int i = 0; i < 5; ++i)
        {
            EnableAndDisableButton((PLAYSIDEBUTTONS)i, false);
        }
        skinInfo = PlayerController.instance.skinInfo;
        int containerCount = skinInfo.Length;
        containers = new GameObject[containerCount];
        // Gives the content one spacing per skin plus padding: 6 skins, spacing 200 and padding 50
        // + 50 give a width of 1300.
        playerLocator.GetComponent<RectTransform>().sizeDelta = new Vector2(containerCount * playerLocator.spacing + playerLocator.padding.left + playerLocator.padding.right, playerLocator.GetComponent<RectTransform>().sizeDelta.y);

        for (int i = 0; i < containerCount; ++i)
        {
            containers[i] = new GameObject();
            containers[i].transform.SetParent(playerLocator.transform);
            containers[i].transform.localScale = Vector3.one;
            containers[i].AddComponent<LayoutElement>();
            Vector3 trans = containers[i].transform.localPosition;
            trans.z = -20f;
            containers[i].transform.localPosition = trans;

            GameObject player1 = Instantiate(skinInfo[i].player1Model);
            player1.transform.SetParent(containers[i].transform);
            player1.transform.localScale = new Vector3(charScale, charScale, charScale);
            player1.transform.localPosition = player1Pos;
            player1.transform.Rotate(new Vector3(0, 90, 0f));

            GameObject player2 = Instantiate(skinInfo[i].player2Model);
            player2.transform.SetParent(containers[i].transform);
            player2.transform.localScale = new Vector3(charScale, charScale, charScale);
            player2.transform.localPosition = player2Pos;
            player2.transform.Rotate(new Vector3(0, 90, 0f));

            if (skinInfo[i].showRopeOnCharSelect)
            {
                GameObject rope = Instantiate(MonkeyUIController.instance.previewRopePrefab);
                rope.transform.SetParent(containers[i].transform, false);
                PreviewRope ropeScript = rope.GetComponent<PreviewRope>();
                ropeScript.SetMat(skinInfo[i].ropeMat);
                ropeScript.SetPos(skinInfo[i].previewRopePositions);
                // The container scale is 1 at this point; Update repeats this multiplication every
                // frame as the scale changes.
                ropeScript.SetWidth((skinInfo[i].previewRopeWidth * containers[i].transform.localScale.x));
                // Keyed by container index, and only for skins flagged to show a rope, so every
                // lookup must check the same flag.
                previewRopes.Add(i, ropeScript);
            }

            if (!SkinManager.unlockedCharacters.Contains(skinInfo[i].name))
            {
                // Locked skins are tinted dark grey (50/255 per channel);
                // UpdateMaterialsForPurchase and PurchaseSuccess set them back to white.
                ChildMaterialModifier.ChangeChildMaterialColour(containers[i].transform, new Color(50 / 255f, 50 / 255f, 50 / 255f));

            }
            
            // Puts the container and every descendant on the UI layer.
            SetLayerRecursively(containers[i], LayerMask.NameToLayer("UI"));
        }

        float size = (playerLocator.GetComponent<RectTransform>().sizeDelta.x - playerLocator.padding.left - playerLocator.padding.right);
        // Equals spacing when the width was set as above, e.g. 6 × 200 / 6 = 200.
        intervals = size / skinInfo.Length;

        // Scrolls to the saved skin. With a content width of 1200 after padding, 6 skins and
        // spacing 200, skin 2 gives 200 × 2 − 600 + 100 = −100 as the locator's x.
        float xpos = ((playerLocator.GetComponent<RectTransform>().sizeDelta.x - playerLocator.padding.left - playerLocator.padding.right) / containers.Length);
        xpos *= PlayerController.currentSkin;
        xpos -= (playerLocator.GetComponent<RectTransform>().sizeDelta.x - playerLocator.padding.left - playerLocator.padding.right) / 2f;
        xpos += playerLocator.spacing / 2f;
        Vector2 anchPos = playerLocator.GetComponent<RectTransform>().anchoredPosition;
        anchPos.x = xpos;
        playerLocator.GetComponent<RectTransform>().anchoredPosition = anchPos;

        current = PlayerController.currentSkin;
        characterName.text = skinInfo[current].name;
        AudioController.Play("Tick");
        cost.text = "Select";
        // Clears any listeners left from earlier setups so one click runs a single Select.
        costButton.onClick.RemoveAllListeners();
        // Copies current into a local so the lambda keeps this index even if current changes
        // later.
        int ID = current;
        costButton.onClick.AddListener(() => { this.Select(ID); });
        EnableAndDisableButton(skinInfo[current].myButton, true);

        // Shows the remove-ads price unless the noAds preference is 1; in that case the parent of
        // the price text is hidden.
        if (PlayerPrefs.GetInt("noAds") != 1)
        {
            noAdsText.text = IAPManager.GetCostText("cityropes_remove_ads");
        }
        else
        {
            noAdsText.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only checks that a rope was registered for the index and throws a UnityException when none
    /// was. Update calls it only for skins flagged to have one.
    /// </summary>
    void ShowRope(int _current)
    {
        if (!previewRopes.ContainsKey(_current))
        {
            throw new UnityException(string.Empty);
        }
    }

    void Update()
    {
        int cCount = containers.Length;
        for (int i = 0; i < cCount; ++i)
        {
            // otherPos is the container's x minus the left padding and half the content width, and
            // it is compared with the locator's x below.
            float otherPos = containers[i].GetComponent<RectTransform>().anchoredPosition.x - playerLocator.padding.left - (playerLocator.GetComponent<RectTransform>().sizeDelta.x - playerLocator.padding.left - playerLocator.padding.right) / 2f;
            // Scale falls linearly with the distance measured in spacings and is held between 0.4
            // and 1. With spacing 200, a distance of 100 gives 1 − 0.5 = 0.5, and any distance of
            // 120 or more gives 0.4.
            containers[i].transform.localScale = Vector3.one * Mathf.Clamp(1f - Mathf.Clamp01(Mathf.Abs((otherPos - playerLocator.GetComponent<RectTransform>().anchoredPosition.x) / playerLocator.spacing)), 0.4f, 1f);

            if (skinInfo[i].showRopeOnCharSelect)
            {
                previewRopes[i].SetWidth((skinInfo[i].previewRopeWidth * containers[i].transform.localScale.x));
            }
                
            float diffPos = otherPos - playerLocator.GetComponent<RectTransform>().anchoredPosition.x;
            // A container counts as centred when its offset lies in (−spacing/2, spacing/2]. The
            // current != i test makes the rest of this block run once per change of selection.
            if (diffPos <= playerLocator.spacing/2 && diffPos > -playerLocator.spacing/2 && current != i)
            {
                bool newSkinShowsRope = skinInfo[i].showRopeOnCharSelect;
                // IF we are at the end 
                if (current >= cCount)
                {
                    // Out-of-range values from OnEnable or SetForceUpdate are replaced first so
                    // that skinInfo[current] stays in bounds.
                    current = i;
                }
                // When current was out of range, both calls use skin i, so its button ends up
                // shown.
                EnableAndDisableButton(skinInfo[current].myButton, false);
                EnableAndDisableButton(skinInfo[i].myButton, true);
                current = i;

                if (newSkinShowsRope)
                {
                    ShowRope(current);
                }

                // The rarity enum's integer value indexes rarityBadges, so the array order must
                // match the enum.
                rarityBadge.sprite = rarityBadges[(int)skinInfo[i].rarity];
                AudioController.Play("Tick");
                characterName.text = skinInfo[i].name;
                if (!SkinManager.unlockedCharacters.Contains(skinInfo[i].name))
                {
                    // Skins that can't be bought send the player to challenge mode instead.
                    if (skinInfo[i].rarity == RarityLevel.NON_UNLOCKABLE)
                    {
                        cost.text = "Challenge Mode!";
                        // The button is clickable, whatever the pair before it left.
                        costButton.interactable = true;
                        cost.GetComponentInParent<Button>().onClick.RemoveAllListeners();
                        costButton.onClick.AddListener(() => {
                            UIHandler.instance.leaveCharacterSelect();
                            UIHandler.instance.challengeMode.SetActive(true);
                        });
                        // Returns from Update, so containers after i miss their rescale until the
                        // next frame.
                        return;
                    } else
                    {
                        string price = IAPManager.GetCostText(IAPManager.GetProductIDFromCharacterName(PlayerController.instance.skinInfo[i].name));
                        // An empty price or "$0.00" shows "Locked" and makes the button
                        // non-interactable.
                        if (string.IsNullOrEmpty(price) || price.Equals("$0.00"))
                        {
                            price = "Locked";
                            cost.GetComponentInParent<Button>().interactable = false;
                        }
                        else
                        {
                            costButton.interactable = true;
                        }
                        cost.text = price;

                        costButton.onClick.RemoveAllListeners();
                        // Local copies of the name and index per selection keep the Purchase
                        // lambda bound to this skin.
                        string unlockName = skinInfo[i].name;
                        int ID = i;
                        costButton.onClick.AddListener(() => { this.Purchase(unlockName, ID); });
                    }
                }
                else
                {
                    // Unlocked skins get a Select button, and the EpicPanel is hidden.
                    costButton.interactable = true;
                    cost.text = "Select";
                    costButton.onClick.RemoveAllListeners();
                    int ID = i;
                    costButton.onClick.AddListener(() => { this.Select(ID); });
                    EpicPanel.SetActive(false);
                }
            }
        }
    }

    void SetLayerRecursively(GameObject obj, int layer)
    {
        obj.layer = layer;
        // Recurses depth first through every child transform, whether active or not.
        foreach (Transform child in obj.transform)
        {
            SetLayerRecursively(child.gameObject, layer);
        }
    }

    public void NextCharacter()
    {
        // Passes dir 1 to move one slot; PreviousCharacter passes −1.
        StartCoroutine(lerpToNextCharacter(1));
    }

    public void PreviousCharacter()
    {
        StartCoroutine(lerpToNextCharacter(-1));
    }

    void PlaceCharacter()
    {
    }


    /// <summary>
    /// Snaps the locator's x to the nearest slot, shifts it by half a spacing for an even skin
    /// count, adds one spacing in dir, then eases there in about 0.2 s, since timer grows by 5 per
    /// second.
    /// </summary>
    IEnumerator lerpToNextCharacter(int dir)
    {
        float speed = 5f;
        float timer = 0.0f;

        Vector2 startPos = playerLocator.GetComponent<RectTransform>().anchoredPosition;
        // Halves round up, so a layout sitting exactly on an even count's half slot keeps its slot.
        float finalXPos = Mathf.Floor(playerLocator.GetComponent<RectTransform>().anchoredPosition.x / intervals + 0.5f);
        finalXPos *= intervals;
        float val = Mathf.Abs(startPos.x) / playerLocator.spacing;
        // With spacing 200 and x = −130: finalXPos rounds −0.65 to −1 and becomes −200. val is
        // 0.65, so finalVal is int(0.65 × 100) = 65, which becomes 100 − 65 = 35 because x is
        // negative.
        int finalVal = (int)((val - (int)val) * (playerLocator.spacing / 2f));
        if (startPos.x < 0f)
        {
            finalVal = 100 - finalVal;
        }
        // For an even count in that example, 35 is under 50, so −200 becomes −100; dir 1 then
        // gives an end x of 100.
        if (PlayerController.instance.skinInfo.Length % 2 == 0)
        {
            if (finalVal < 50)
            {
                finalXPos += playerLocator.spacing / 2;
            }
            else
            {
                finalXPos -= playerLocator.spacing / 2;
            }
        }
        
        finalXPos += playerLocator.spacing * dir;
        Vector2 endPos = new Vector2(finalXPos, playerLocator.GetComponent<RectTransform>().anchoredPosition.y); 

        // Zeroes the ScrollRect's inertia so it doesn't keep moving the content while the lerp
        // sets the position.
        playerLocator.GetComponentInParent<ScrollRect>().velocity = Vector2.zero;
        while (timer < 1f)
        {
            timer += Time.deltaTime * speed;
            // Vector2.Lerp clamps t to 1, so the last frame, where timer passes 1, lands exactly
            // on endPos.
            playerLocator.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(startPos, endPos, timer);
            yield return null;
        }
    }

    void PurchaseSuccess(string _name, int _id)
    {
        // Unlocks and saves the skin and removes it from the unlockables, then restores its colour
        // and turns the button into Select for this index.
        SkinManager.UnlockChar(PlayerController.instance.skinInfo[_id]);
        SkinManager.SavePurchases();
        PlayerController.instance.RemoveCharacterFromUnlockables(_id);

        UIPopup.DisplayTextSingleButton("Purchase Successful", "Okay", null);

        ChildMaterialModifier.ChangeChildMaterialColour(containers[_id].transform, Color.white);
        cost.text = "Select";
        costButton.onClick.RemoveAllListeners();
        int ID = _id;
        costButton.onClick.AddListener(() => { this.Select(ID); });
        EpicPanel.SetActive(false);
    }

    void PurchaseFailed(string _name)
    {
        UIPopup.DisplayTextSingleButton("Purchase Failed: " + _name, "Okay", UIPopup.Close);
    }

    public void Purchase(string _name, int i)
    {
        // On success the product ID is passed as the name argument; on failure the popup names the
        // character.
        IAPManager.BuyProduct(IAPManager.GetProductIDFromCharacterName(_name), (productID) => 
        {
            PurchaseSuccess(productID, i);
        }, (productID) => PurchaseFailed(_name));
    }

    public void UpdateMaterialsForPurchase(int index)
    {
        ChildMaterialModifier.ChangeChildMaterialColour(containers[index].transform, Color.white);
    }   

    /// <summary>
    /// The parameter hides the field current. It is the skin index passed to SetSkin and stored
    /// under LastCharacter.
    /// </summary>
    public void Select(int current)
    {
        PlayerController.instance.SetSkin(current);
        GameController.currentState = GameStates.SOR;
        UIHandler.instance.UpdateUI();
        PlayerPrefs.SetInt("LastCharacter", current);
        AudioController.Play("Select");
        PlayerPrefs.Save();
    }

    public void SetForceUpdate()
    {
        // Like OnEnable's 999, any value past the container count forces the next Update to
        // reselect the centred container.
        current = 99999;
    }

    private void EnableAndDisableButton(PLAYSIDEBUTTONS a_button, bool enable)
    {
        // Only BOUNCY and ICY have cases; every other value leaves all download objects untouched.
        switch (a_button)
        {
            case PLAYSIDEBUTTONS.BOUNCY:
                BouncyDownload.SetActive(enable);
                break;
            case PLAYSIDEBUTTONS.ICY:
                IcyDownload.SetActive(enable);
                break;
        }
    }

    [SerializeField]
    GameObject TennisDownload;
    [SerializeField]
    GameObject BouncyDownload;
    [SerializeField]
    GameObject FishyDownload;
    [SerializeField]
    GameObject CTADownload;
    [SerializeField]
    GameObject BoulderDownload;
    [SerializeField]
    GameObject IcarusDownload;
    [SerializeField]
    GameObject IcyDownload;
    [SerializeField]
    GameObject EpicPanel;
    [SerializeField]
    Text noAdsText;
    GameSkin[] skinInfo;  

    // Need a mapping to specific objects linked to the current scroll.
    Dictionary<int, PreviewRope> previewRopes;
}
