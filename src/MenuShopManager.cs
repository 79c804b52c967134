/*
 * Runs an immediate-mode shop screen where the player browses primary and secondary weapons, buys
 * or upgrades them with in-game coins, and buys store items and credit packs through Google Play
 * billing. Awake loads weapon data and saved PlayerPrefs values and lays out the GUI rectangles on
 * a 40 by 20 grid of the screen. Start picks the primary list and hooks up billing. OnGUI redraws
 * every frame while the shop is open and sends clicks to the browse, buy, upgrade and purchase
 * methods. Billing and ad callbacks arrive asynchronously: they fill productList, apply purchases
 * through Purchased and set purchaseState, which keeps a result dialog on screen until OK is
 * pressed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

public class MenuShopManager : MonoBehaviour
{
    /// <summary>
    /// Scroll offset of the credit-pack list drawn by DrawBuyGUI; ActivateShop(true) puts it back
    /// to zero.
    /// </summary>
    [HideInInspector]
    public Vector2 buyScroll = Vector2.zero;

    /// <summary>
    /// Preview models, indexed with the same shop index as weaponAttributes.PrimaryWeapons, so
    /// their order must match that list for ShowGun to show the weapon being described.
    /// </summary>
    public GameObject[] primaryWeapons;
    public GameObject[] secondaryWeapons;
    /// <summary>
    /// Preview objects for the misc tab, indexed by shopMiscItemIndex; their count sets the wrap
    /// range when browsing items.
    /// </summary>
    public GameObject[] miscBuyables;
    /// <summary>
    /// Parent objects switched on and off by ModifyShop and ActivateShop, so only the weapon
    /// previews or only the item previews are visible.
    /// </summary>
    public GameObject gunContainer, itemsContainer;

    public MenuManager menuManager;

    public GUISkin skin;
    public GUITexture background;

    /// <summary>
    /// Each stat bar is drawn in three layers: progressBarBg for the full scale,
    /// progressBarPossible for the weapon's cap, and progressBar for its current value.
    /// </summary>
    public Texture2D progressBar;
    public Texture2D progressBarPossible;
    public Texture2D progressBarBg;
    public Texture2D videoTex;

    /// <summary>
    /// The lengths of these arrays set how far BrowseWeapons can step before wrapping, so they must
    /// not be longer than the matching weapon lists and preview arrays.
    /// </summary>
    public Texture2D[] primaryWeaponTextures;
    public Texture2D[] secondaryWeaponTextures;

    public AudioClip buySound;

    /// <summary>
    /// isBuyOn shows the "short on money" dialog over the shop; isShopOn, together with
    /// MenuState.Shop, controls whether OnGUI draws the shop at all.
    /// </summary>
    [HideInInspector]
    public bool isBuyOn, isShopOn;
    [HideInInspector]
    public int coins;

    /// <summary>
    /// Set by Purchased and shown under the thank-you text while purchaseState is Completed.
    /// </summary>
    private string purchaseMessage = string.Empty;

    /// <summary>
    /// Read from PlayerPrefs in Awake; BuyWeapon writes the new values straight to PlayerPrefs, not
    /// to these fields.
    /// </summary>
    private int equippedPrimaryShopIndex, equippedSecondaryShopIndex;
    /// <summary>
    /// shopWeaponIndex copies whichever of the primary or secondary index belongs to the active
    /// tab, and it indexes shopWeapons; shopMiscItemIndex is used only by the misc tab.
    /// </summary>
    private int shopWeaponIndex, shopPrimaryWeaponIndex, shopSecondaryWeaponIndex, 
                shopMiscItemIndex, shopEquippedIndex;
    /// <summary>
    /// Points at either the primary or the secondary weapon list, depending on the tab; BuyWeapon
    /// and UpgradeWeapon change entries through it and then call weaponAttributes.Save.
    /// </summary>
    private List<WeaponAttribute> shopWeapons;
    private Texture2D[] shopTextures;

    /// <summary>
    /// Tab index: 0 is primary, 1 is secondary and 2 is misc, matching the order of buySlotNames.
    /// </summary>
    private int buySlot = 1;
    private string[] buySlotNames = {"PRIMARY", "SECONDARY", "MISC"};

    [HideInInspector]
    public PurchaseState purchaseState;
    [HideInInspector]
    public bool removeAds;

    private bool doubleScore, armor, piercingBullet;
    private WeaponAttributes weaponAttributes;
    /// <summary>
    /// Shortfall computed by CanPlayerBuy and shown in the insufficient-funds dialog.
    /// </summary>
    private int youNeed;

    /// <summary>
    /// The tab drawn on the last frame. OnGUI passes it to SelectionGrid, so the first frame shows
    /// tab 0 even though buySlot starts at 1.
    /// </summary>
    private int buySlotPrev;
    /// <summary>
    /// isRewardAdAvailable is refreshed only when the shop opens or a weapon is browsed;
    /// lastAdShown holds DateTime ticks of the last reward-ad callback.
    /// </summary>
    private bool isRewardAdAvailable;
    private long lastAdShown;

    /// <summary>
    /// Layout metrics that Awake derives once from the screen size; a later change of resolution
    /// does not update them.
    /// </summary>
    private float progressBarWidth;
    private float screenWidth, screenHeight, gridWidth, gridHeight;
    private int smallFontSize, fontSize, largeFontSize, xLargeFontSize, giantFontSize;
    private Rect mainContainerBox, coinsLabel, weaponSelectionGrid, 
                 equippedWeaponLabel, equippedDamageLabel, equippedDamageProgressBar,
                 equippedDamageProgressBarBg, damageUpgradeButton, equippedClipSizeLabel,
                 equippedClipSizeProgressBar, equippedClipSizeProgressBarBg, clipSizeUpgradeButton,
                 equippedRangeLabel, equippedRangeProgressBar, equippedRangeProgressBarBg, rangeUpgradeButton, 
                 currentAmmoLabel, nextWeaponButton, previousWeaponButton, 
                 shopContainerBox, shopWeaponTextureLabel, shopDamageLabel, 
                 shopDamageProgressBar, shopDamageProgressBarBg, shopClipSizeLabel, shopClipSizeProgressBar, 
                 shopClipSizeProgressBarBg, shopRangeLabel, shopRangeProgressBar, shopRangeProgressBarBg,
                 buyWeaponButton, buyItemButton, rewardAdButton, closeShopButton, openShopButton,
                 buyInGameMoneyBox, buyInGameMoneyLabel, buyInGameMoneyOK, buyInGameMoneyCancel, 
                 descriptionLabel;

    /// <summary>
    /// itemIdentifiers, itemNames and itemDescriptions are parallel arrays, so the same index gives
    /// an item's store id, title and description.
    /// </summary>
    private String[] productIdentifiers;
    private String[] creditIdentifiers;
    private String[] itemIdentifiers;
    private String[] itemNames;
    private String[] itemDescriptions;

    /// <summary>
    /// purchasing blocks a second purchase from starting while one is still pending;
    /// isProductListLoaded becomes true when the first SKU arrives.
    /// </summary>
    private bool isProductListLoaded, purchasing;
	/// <summary>
	/// Maps a store product id to { id, text, price string }: entry 0 is sent to Purchase and entry
	/// 2 is shown on the buy buttons.
	/// </summary>
	private Dictionary<String, String[]> productList;
    /// <summary>
    /// Holds the items that can be bought only once; while an entry is true, the misc tab shows a
    /// disabled "ALREADY BOUGHT" button.
    /// </summary>
    private Dictionary<String, bool> oneTimeBuys;

    private void Awake()
    {
        weaponAttributes = WeaponAttributes.Load(false, string.Empty);
        // Example at 1280x720: gridWidth 32, gridHeight 36, progressBarWidth 320, fontSize 36,
        // small 18, large 43 (43.2 floored), xLarge 64 (64.8 floored), giant 97 (97.2 floored).
        screenWidth = Screen.width;
        screenHeight = Screen.height;
        gridWidth = screenWidth * 0.025f;
        gridHeight = screenHeight * 0.05f;
        progressBarWidth = gridWidth * 10.0f;
        fontSize = Mathf.FloorToInt(gridHeight * 1.0f);
        smallFontSize = Mathf.FloorToInt(fontSize * 0.5f);
        largeFontSize = Mathf.FloorToInt(fontSize * 1.2f);
        xLargeFontSize = Mathf.FloorToInt(fontSize * 1.8f);
        giantFontSize = Mathf.FloorToInt(fontSize * 2.7f);

        purchaseState = PurchaseState.None;
        // Each default is written only when its key is missing, so the reads below always find a
        // value and later runs keep the player's saved progress.
        if (!PlayerPrefs.HasKey("EquippedPrimaryShopIndex"))
            PlayerPrefs.SetInt("EquippedPrimaryShopIndex", 0);
        if (!PlayerPrefs.HasKey("EquippedSecondaryShopIndex"))
            PlayerPrefs.SetInt("EquippedSecondaryShopIndex", 0);
        if (!PlayerPrefs.HasKey("EquippedPrimaryWeaponsIndex"))
            PlayerPrefs.SetInt("EquippedPrimaryWeaponsIndex", 8);
        if (!PlayerPrefs.HasKey("EquippedSecondaryWeaponsIndex"))
            PlayerPrefs.SetInt("EquippedSecondaryWeaponsIndex", 12);
        if (!PlayerPrefs.HasKey("Coins"))
            PlayerPrefs.SetInt("Coins", 5000);

        equippedPrimaryShopIndex = PlayerPrefs.GetInt("EquippedPrimaryShopIndex");
        equippedSecondaryShopIndex = PlayerPrefs.GetInt("EquippedSecondaryShopIndex");
        coins = PlayerPrefs.GetInt("Coins");

        
        // Flags are stored as 0 or 1 integers, because PlayerPrefs has no bool type.
        if (!PlayerPrefs.HasKey("RemoveAds"))
            PlayerPrefs.SetInt("RemoveAds", 0);
        removeAds = PlayerPrefs.GetInt("RemoveAds") == 1 ? true : false;

        if (!PlayerPrefs.HasKey("DoubleScore"))
            PlayerPrefs.SetInt("DoubleScore", 0);
        doubleScore = PlayerPrefs.GetInt("DoubleScore") == 1 ? true : false;

        if (!PlayerPrefs.HasKey("Armor"))
            PlayerPrefs.SetInt("Armor", 0);
        armor = PlayerPrefs.GetInt("Armor") == 1 ? true : false;

        if (!PlayerPrefs.HasKey("PiercingBullet"))
            PlayerPrefs.SetInt("PiercingBullet", 0);
        piercingBullet = PlayerPrefs.GetInt("PiercingBullet") == 1 ? true : false;

        // These counters are not read here; Purchased adds 20 to them when the matching consumable
        // is bought.
        if (!PlayerPrefs.HasKey("InstaRevive"))
            PlayerPrefs.SetInt("InstaRevive", 0);

        if (!PlayerPrefs.HasKey("HealthPack"))
            PlayerPrefs.SetInt("HealthPack", 2);

        // The tick count is stored as a string, because PlayerPrefs has no long setter and tick
        // values are far beyond the int range.
        if (!PlayerPrefs.HasKey("LastAdShown"))
            PlayerPrefs.SetString("LastAdShown", "0");

        // long.Parse throws if the stored text is not numeric; the "0" default covers the first
        // run.
        lastAdShown = long.Parse(PlayerPrefs.GetString("LastAdShown"));

        // All rectangles use grid units: x and width are multiples of gridWidth, y and height are
        // multiples of gridHeight.
        mainContainerBox = new Rect(gridWidth * 1.0f, gridHeight * 1.0f,
            gridWidth * 38.0f, gridHeight * 18.0f);
        coinsLabel = new Rect(gridWidth * 3.0f, gridHeight * 2.0f,
            gridWidth * 8.0f, gridHeight * 2.0f);
        weaponSelectionGrid = new Rect(gridWidth * 12.0f, gridHeight * 2.0f,
            gridWidth * 16.0f, gridHeight * 2.0f);

        previousWeaponButton = new Rect(gridWidth * 3.4f, gridHeight * 8.0f,
            gridWidth * 3.0f, gridHeight * 3.0f);
        nextWeaponButton = new Rect(gridWidth * 33.8f, gridHeight * 8.0f,
            gridWidth * 3.0f, gridHeight * 3.0f);

        shopWeaponTextureLabel = new Rect(gridWidth * 2.0f, gridHeight * 4.0f,
            gridWidth * 36.0f, gridHeight * 9.0f);
        // Both buy buttons start in the same place; OnGUI later moves buyWeaponButton right when
        // the reward-ad button needs the left side.
        buyWeaponButton = new Rect(gridWidth * 13.0f, gridHeight * 16.0f,
            gridWidth * 14.0f, gridHeight * 2.5f);
        buyItemButton = new Rect(gridWidth * 13.0f, gridHeight * 16.0f,
            gridWidth * 14.0f, gridHeight * 2.5f);

        rewardAdButton = new Rect(gridWidth * 5.5f, gridHeight * 16.0f,
            gridWidth * 14.0f, gridHeight * 2.5f);

        closeShopButton = new Rect(gridWidth * 33.0f, gridHeight * 2.0f,
            gridWidth * 4.0f, gridHeight * 2.0f);

        descriptionLabel = new Rect(gridWidth * 10.0f, gridHeight * 12.0f,
            gridWidth * 20.0f, gridHeight * 5.0f);

        shopContainerBox = new Rect(gridWidth * 2.0f, gridHeight * 4.5f,
            gridWidth * 36.0f, gridHeight * 14.0f);

        shopDamageLabel = new Rect(gridWidth * 10.0f, gridHeight * 11.0f, gridWidth * 10.0f, gridHeight * 1.0f);
        shopClipSizeLabel = new Rect(gridWidth * 10.0f, gridHeight * 12.5f, gridWidth * 10.0f, gridHeight * 1.0f);
        shopRangeLabel = new Rect(gridWidth * 10.0f, gridHeight * 14.0f, gridWidth * 10.0f, gridHeight * 1.0f);

        shopDamageProgressBarBg = new Rect(gridWidth * 15.0f, gridHeight * 11.1f, 
            progressBarWidth, gridHeight * 0.75f);
        shopDamageProgressBar = new Rect(gridWidth * 15.0f, gridHeight * 11.1f,
            progressBarWidth, gridHeight * 0.75f);
        shopClipSizeProgressBarBg = new Rect(gridWidth * 15.0f, gridHeight * 12.6f,
            progressBarWidth, gridHeight * 0.75f);
        shopClipSizeProgressBar = new Rect(gridWidth * 15.0f, gridHeight * 12.6f,
            progressBarWidth, gridHeight * 0.75f);
        shopRangeProgressBarBg = new Rect(gridWidth * 15.0f, gridHeight * 14.1f, 
            progressBarWidth, gridHeight * 0.75f);
        shopRangeProgressBar = new Rect(gridWidth * 15.0f, gridHeight * 14.1f,
            progressBarWidth, gridHeight * 0.75f);

        damageUpgradeButton = new Rect(gridWidth * 26.0f, gridHeight * 11.0f,
            gridWidth * 5.0f, gridHeight * 1.25f);
        clipSizeUpgradeButton = new Rect(gridWidth * 26.0f, gridHeight * 12.5f,
            gridWidth * 5.0f, gridHeight * 1.25f);
        rangeUpgradeButton = new Rect(gridWidth * 26.0f, gridHeight * 14.0f,
            gridWidth * 5.0f, gridHeight * 1.25f);

        buyInGameMoneyBox = new Rect(gridWidth * 5.0f, gridHeight * 2.0f,
            gridWidth * 30.0f, gridHeight * 16.0f);
        buyInGameMoneyLabel = new Rect(gridWidth * 7.0f, gridHeight * 4.0f,
            gridWidth * 26.0f, gridHeight * 8.0f);
        buyInGameMoneyOK = new Rect(gridWidth * 9.0f, gridHeight * 14.0f,
            gridWidth * 10.0f, gridHeight * 3.0f);
        buyInGameMoneyCancel = new Rect(gridWidth * 21.0f, gridHeight * 14.0f,
            gridWidth * 10.0f, gridHeight * 3.0f);

        // The negative offsets are half of the width and height (19 of 38, 9.5 of 19), so the
        // background is centred on the GUITexture's position.
        background.pixelInset = new Rect(-gridWidth * 19.0f, -gridHeight * 9.5f, gridWidth * 38.0f, gridHeight * 19.0f);
        background.enabled = false;
    }

    private void Start()
    {
        // Opens on the primary tab; ModifyShop changes these four values together when the tab
        // changes.
        shopWeapons = weaponAttributes.PrimaryWeapons;
        shopWeaponIndex = shopPrimaryWeaponIndex;
        shopTextures = primaryWeaponTextures; 
        shopEquippedIndex = equippedPrimaryShopIndex;

        // Has to run after Awake, because oneTimeBuys is filled from the flags Awake loaded.
        StartPurchaseFunctions();
    }

    private void OnDestroy()
    {
        // Removes the billing handlers and unbinds the service so no callback reaches the
        // destroyed object.
        FinalizeIt();

        AdColony.OnV4VCResult = null;
    }

    private void OnGUI()
    {
        // Unity can call OnGUI several times per frame, once per GUI event, so button handling and
        // layout run on each call.
        if (isShopOn && menuManager.menuState == MenuState.Shop)
        {
            GUI.skin = skin;
            background.enabled = true;

            // Font sizes are reset at the start of every pass, because the skin is shared and
            // later branches change it.
            GUI.skin.label.fontSize = largeFontSize;
            GUI.skin.button.fontSize = largeFontSize;
            GUI.skin.box.fontSize = largeFontSize;

            if (isShopOn)
            {
                GUI.skin.label.fontSize = xLargeFontSize;
                GUI.skin.label.alignment = TextAnchor.UpperLeft;
                GUI.Label(coinsLabel, "©" + coins.ToString());
                GUI.skin.label.fontSize = largeFontSize;

                // buySlot has to be set before ModifyShop, which reads it; buySlotPrev is updated
                // afterwards, so the change is handled only once.
                buySlot = GUI.SelectionGrid(weaponSelectionGrid, buySlotPrev, buySlotNames, 3);
                if (buySlot != buySlotPrev)
                    ModifyShop();

                buySlotPrev = buySlot;

                GUI.skin.button.fontSize = largeFontSize;
                // ActivateShop(false) clears isShopOn, but the rest of this pass still draws the
                // shop because the check was already made.
                if (GUI.Button(closeShopButton, "BACK"))
                    ActivateShop(false);

                if (buySlot == 0 || buySlot == 1)
                {
                    GUI.skin.label.alignment = TextAnchor.UpperCenter;
                    GUI.skin.label.fontSize = xLargeFontSize;
                    // Both weapon tabs share this branch; buySlot == 0 tells BrowseWeapons and
                    // BuyWeapon which list is active.
                    GUI.Label(shopContainerBox, shopWeapons[shopWeaponIndex].Name);

                    GUI.skin.label.alignment = TextAnchor.UpperLeft;
                    GUI.skin.button.fontSize = xLargeFontSize;
                    if (GUI.Button(previousWeaponButton, "«"))
                        BrowseWeapons(false, buySlot == 0 ? true : false);
                    if (GUI.Button(nextWeaponButton, "»"))
                        BrowseWeapons(true, buySlot == 0 ? true : false);

                    GUI.skin.label.fontSize = largeFontSize;
                    GUI.skin.button.fontSize = fontSize;

                    GUI.Label(shopDamageLabel, "Damage");
                    GUI.DrawTexture(shopDamageProgressBarBg, progressBarBg);
                    // The lighter bar is as wide as DamageMax is compared with MaxDamage, and the
                    // darker bar drawn over it is as wide as the current Damage is compared with
                    // MaxDamage, so the gap shows how much upgrading is left.
                    shopDamageProgressBar.width = progressBarWidth * (shopWeapons[shopWeaponIndex].DamageMax / weaponAttributes.MaxDamage);
                    GUI.DrawTexture(shopDamageProgressBar, progressBarPossible);
                    shopDamageProgressBar.width = progressBarWidth * (shopWeapons[shopWeaponIndex].Damage / weaponAttributes.MaxDamage);
                    GUI.DrawTexture(shopDamageProgressBar, progressBar);
                    GUI.skin.button.fontSize = fontSize;
                    if (shopWeapons[shopWeaponIndex].IsDamageUpgradeable)
                    {
                        // An unowned weapon shows its upgrade price but cannot be clicked;
                        // GUI.enabled is turned back on right after, so later controls stay
                        // active.
                        if (!shopWeapons[shopWeaponIndex].IsOwned)
                            GUI.enabled = false;
                        if (GUI.Button(damageUpgradeButton, "(+) ©" + shopWeapons[shopWeaponIndex].DamageUpgradePrice))
                            UpgradeWeapon(shopWeaponIndex, UpgradeType.Damage, shopWeapons[shopWeaponIndex].DamageUpgradePrice);
                        GUI.enabled = true;
                    }
                    else
                    {
                        // A stat that cannot be upgraded any further gets a disabled "Full" button
                        // in the same place.
                        GUI.enabled = false;
                        GUI.Button(damageUpgradeButton, "Full");
                        GUI.enabled = true;
                    }

                    GUI.Label(shopClipSizeLabel, "Clip Size");
                    GUI.DrawTexture(shopClipSizeProgressBarBg, progressBarBg);
                    shopClipSizeProgressBar.width = progressBarWidth * (shopWeapons[shopWeaponIndex].ClipSizeMax / weaponAttributes.MaxClipSize);
                    GUI.DrawTexture(shopClipSizeProgressBar, progressBarPossible);
                    shopClipSizeProgressBar.width = progressBarWidth * (shopWeapons[shopWeaponIndex].ClipSize / weaponAttributes.MaxClipSize);
                    GUI.DrawTexture(shopClipSizeProgressBar, progressBar);
                    if (shopWeapons[shopWeaponIndex].IsClipSizeUpgradeable)
                    {
                        if (!shopWeapons[shopWeaponIndex].IsOwned)
                            GUI.enabled = false;
                        if (GUI.Button(clipSizeUpgradeButton, "(+) ©" + shopWeapons[shopWeaponIndex].ClipSizeUpgradePrice))
                            UpgradeWeapon(shopWeaponIndex, UpgradeType.ClipSize, shopWeapons[shopWeaponIndex].ClipSizeUpgradePrice);
                        GUI.enabled = true;
                    }
                    else
                    {
                        GUI.enabled = false;
                        GUI.Button(clipSizeUpgradeButton, "Full");
                        GUI.enabled = true;
                    }

                    GUI.Label(shopRangeLabel, "Range");
                    GUI.DrawTexture(shopRangeProgressBarBg, progressBarBg);
                    shopRangeProgressBar.width = progressBarWidth * (shopWeapons[shopWeaponIndex].RangeMax / weaponAttributes.MaxRange);
                    GUI.DrawTexture(shopRangeProgressBar, progressBarPossible);
                    shopRangeProgressBar.width = progressBarWidth * (shopWeapons[shopWeaponIndex].Range / weaponAttributes.MaxRange);
                    GUI.DrawTexture(shopRangeProgressBar, progressBar);
                    if (shopWeapons[shopWeaponIndex].IsRangeUpgradeable)
                    {
                        if (!shopWeapons[shopWeaponIndex].IsOwned)
                            GUI.enabled = false;
                        if (GUI.Button(rangeUpgradeButton, "(+) ©" + shopWeapons[shopWeaponIndex].RangeUpgradePrice))
                            UpgradeWeapon(shopWeaponIndex, UpgradeType.Range, shopWeapons[shopWeaponIndex].RangeUpgradePrice);
                        GUI.enabled = true;
                    }
                    else
                    {
                        GUI.enabled = false;
                        GUI.Button(rangeUpgradeButton, "Full");
                        GUI.enabled = true;
                    }

                    GUI.skin.button.fontSize = xLargeFontSize;
                    if (shopWeapons[shopWeaponIndex].IsOwned)
                    {
                        // Owned weapons show a disabled button, so they cannot be bought twice.
                        GUI.enabled = false;
                        buyWeaponButton = new Rect(gridWidth * 13.0f, gridHeight * 16.0f,
                            gridWidth * 14.0f, gridHeight * 2.5f);
                        GUI.Button(buyWeaponButton, "IN INVENTORY");
                        GUI.enabled = true;
                    }
                    else
                    {
                        // 3 × 10 × 1000 × 1000 × 100 = 3,000,000,000 ticks; at 10,000,000 ticks
                        // per second that is 300 seconds since the last reward callback.
                        if (isRewardAdAvailable && 
                            (DateTime.Now.Ticks - lastAdShown > 3L * 10L * 1000L * 1000L * 100L)) // 5 mins
                        {
                            // The buy button moves to x = 20.5 grid units, so it sits next to the
                            // reward button, which spans 5.5 to 19.5.
                            buyWeaponButton = new Rect(gridWidth * 20.5f, gridHeight * 16.0f,
                                gridWidth * 14.0f, gridHeight * 2.5f);
                            if (GUI.Button(rewardAdButton, new GUIContent(" EARN FREE ©" + 200, videoTex)))
                                Utility.ShowAdColonyRewardAd();
                        }
                        else
                        {
                            buyWeaponButton = new Rect(gridWidth * 13.0f, gridHeight * 16.0f,
                                gridWidth * 14.0f, gridHeight * 2.5f);
                        }

                        // The buy button is hidden while a purchase-result dialog is up, so a
                        // click cannot start another purchase under it.
                        if (purchaseState == PurchaseState.None &&
                            GUI.Button(buyWeaponButton, "Buy for ©" + shopWeapons[shopWeaponIndex].Price))
                            BuyWeapon(shopWeaponIndex, buySlot == 0 ? true : false);
                    }
                }
                else if (isProductListLoaded)
                {
                    GUI.skin.label.alignment = TextAnchor.UpperCenter;
                    GUI.skin.label.fontSize = xLargeFontSize;
                    GUI.Label(shopContainerBox, itemNames[shopMiscItemIndex]);

                    GUI.skin.label.alignment = TextAnchor.UpperLeft;
                    GUI.skin.button.fontSize = xLargeFontSize;
                    if (GUI.Button(previousWeaponButton, "«"))
                    {
                        // Wraps backwards: with n buyables, stepping back from 0 gives (0 - 1 + n)
                        // % n = n - 1.
                        shopMiscItemIndex = (shopMiscItemIndex - 1 + miscBuyables.Length) % miscBuyables.Length;
                        ShowItem(shopMiscItemIndex);
                    }
                    if (GUI.Button(nextWeaponButton, "»"))
                    {
                        shopMiscItemIndex = (shopMiscItemIndex + 1) % miscBuyables.Length;
                        ShowItem(shopMiscItemIndex);
                    }

                    GUI.skin.button.fontSize = fontSize;
                    GUI.skin.label.fontSize = xLargeFontSize;
                    GUI.skin.label.alignment = TextAnchor.UpperCenter;
                    GUI.Label(descriptionLabel, itemDescriptions[shopMiscItemIndex]);

                    GUI.skin.button.fontSize = xLargeFontSize;
                    // Only the four one-time ids are keys of oneTimeBuys; the consumables and the
                    // level-up are missing, so they always stay purchasable.
                    if (oneTimeBuys.ContainsKey(itemIdentifiers[shopMiscItemIndex]) && oneTimeBuys[itemIdentifiers[shopMiscItemIndex]])
                    {
                        GUI.enabled = false;
                        GUI.Button(buyWeaponButton, "ALREADY BOUGHT");
                        GUI.enabled = true;
                    }
                    else if (purchaseState == PurchaseState.None && 
                             GUI.Button(buyItemButton, productList[itemIdentifiers[shopMiscItemIndex]][2]))
                        Purchase(productList[itemIdentifiers[shopMiscItemIndex]][0]);
                }
                else
                {
                    GUI.skin.label.alignment = TextAnchor.MiddleCenter;
                    GUI.skin.label.fontSize = xLargeFontSize;
                    GUI.Label(new Rect(shopContainerBox), "PRODUCT LIST IS LOADING. PLEASE WAIT.");
                }
            }

            // The insufficient-funds dialog is drawn over the shop. OK closes the shop and moves
            // the menu to the Buy state; Cancel only hides the dialog.
            if (isBuyOn)
            {
                GUI.skin.label.fontSize = xLargeFontSize;
                GUI.skin.button.fontSize = xLargeFontSize;

                GUI.skin.label.alignment = TextAnchor.UpperCenter;
                GUI.Box(buyInGameMoneyBox, string.Empty);
                GUI.Label(buyInGameMoneyLabel, "YOU SEEM TO BE SHORT ON IN-GAME MONEY, WHY NOT BUY SOME?\n\n YOU HAVE: ©" + coins
                    + "\nYOU NEED: ©" + youNeed);
                if (GUI.Button(buyInGameMoneyOK, "OK"))
                {
                    isBuyOn = false;
                    ActivateShop(false);
                    menuManager.menuState = MenuState.Buy;
                    menuManager.ToggleDisableObjects(false);
                }
                if (GUI.Button(buyInGameMoneyCancel, "CANCEL"))
                    isBuyOn = false;
            }
        }

        // Drawn whether or not the shop is open, so a billing result that arrives on another
        // screen still shows until OK resets purchaseState.
        if (purchaseState != PurchaseState.None)
        {
            GUI.skin = skin;
            GUI.skin.label.fontSize = xLargeFontSize;
            GUI.skin.button.fontSize = xLargeFontSize;

            GUI.skin.label.alignment = TextAnchor.MiddleCenter;
            GUI.skin.button.alignment = TextAnchor.MiddleCenter;

            GUI.Box(new Rect(gridWidth * 2.0f, gridHeight * 1.0f, gridWidth * 36.0f, gridHeight * 18.0f), string.Empty);

            if (purchaseState == PurchaseState.Failed)
                GUI.Label(buyInGameMoneyLabel, "YOUR PURCHASE HAS FAILED.\nYOUR CREDIT CARD HAS NOT BEEN CHARGED.\nPLEASE TRY AGAIN LATER.");

            if (purchaseState == PurchaseState.Completed)
                GUI.Label(buyInGameMoneyLabel, "THANK YOU FOR YOUR PURCHASE.\n" + purchaseMessage);

            if (GUI.Button(new Rect(gridWidth * 16.0f, gridHeight * 15.0f, gridWidth * 8.0f, gridHeight * 2.0f), "OK"))
                purchaseState = PurchaseState.None;
        }

    }

    /// <summary>
    /// Draws the credit-pack screen. It does not check any state itself, so the caller decides when
    /// it is shown.
    /// </summary>
    public void DrawBuyGUI()
    {
        GUI.skin.box.fontSize = xLargeFontSize;

        GUI.Box(mainContainerBox, "BUY CREDITS");

        GUI.skin.label.fontSize = xLargeFontSize;
        GUI.skin.label.alignment = TextAnchor.UpperLeft;
        GUI.Label(coinsLabel, "©" + coins.ToString());

        GUI.skin.button.fontSize = largeFontSize;
        // BACK hides the banner and goes back to the shop, which is the reverse of the OK path in
        // the insufficient-funds dialog.
        if (GUI.Button(closeShopButton, "BACK"))
        {
            Utility.HideAdmobBanner();
            ActivateShop(true);
        }

        GUI.skin.button.fontSize = xLargeFontSize;
        // The content height is 3.5 grid rows per credit id, so six packs need 21 rows against 13
        // visible, and the list scrolls.
        buyScroll = GUI.BeginScrollView(new Rect(gridWidth * 2.0f, gridHeight * 5.0f, gridWidth * 36.0f, gridHeight * 13.0f),
            buyScroll, new Rect(gridWidth * 2.0f, gridHeight * 5.0f, gridWidth * 36.0f, gridHeight * creditIdentifiers.Length * 3.5f),
            GUIStyle.none, GUIStyle.none);
        GUI.skin.label.fontSize = xLargeFontSize;
		if (isProductListLoaded)
		{
            // row counts only the packs found in productList, so missing products leave no empty
            // slots.
            int row = 0;
            for(int i = 0; i < creditIdentifiers.Length; i++)
            {
                String identifier = creditIdentifiers[i];
			    if(productList.ContainsKey(identifier))
                {
                    String[] product = productList[identifier];
                    // Each row starts at y = (row × 3.5 + 5) grid rows, matching the top of the
                    // scroll view at 5 rows.
                    GUI.Box(new Rect( gridWidth * 3.0f, row * gridHeight * 3.5f + gridHeight * 5.0f, gridWidth * 34.0f, gridHeight * 3.0f), 
                                string.Empty, skin.customStyles[1]);
                    GUI.skin.label.alignment = TextAnchor.MiddleLeft;
                    GUI.Label(new Rect(gridWidth * 3.0f, row * gridHeight * 3.5f + gridHeight * 5.0f, gridWidth * 36.0f, gridHeight * 3.0f),
                        product[1]);
                    if(GUI.Button(new Rect(gridWidth * 27.0f, row * gridHeight * 3.5f + gridHeight * 5.5f, gridWidth * 10.0f, gridHeight * 2.0f),
                        product[2]))
                        Purchase(product[0]);
                    row++;
                }
            }
		}
        GUI.EndScrollView();

    }

    /// <summary>
    /// Also refreshes isRewardAdAvailable, so the reward button reflects the current availability
    /// each time the player browses.
    /// </summary>
    private void BrowseWeapons(bool isNext, bool isPrimary)
    {
        isRewardAdAvailable = Utility.IsAdColonyRewardAdAvailable();

        if (isPrimary)
        {
            // Forward and back both wrap around the texture array length, for example stepping
            // forward from the last index returns to 0.
            if (isNext)
                shopPrimaryWeaponIndex = (shopPrimaryWeaponIndex + 1) % primaryWeaponTextures.Length;
            else
                shopPrimaryWeaponIndex = (shopPrimaryWeaponIndex - 1 + primaryWeaponTextures.Length) % primaryWeaponTextures.Length;
            // shopWeaponIndex is kept in step with the tab's own index, because OnGUI reads stats
            // through shopWeapons[shopWeaponIndex].
            shopWeaponIndex = shopPrimaryWeaponIndex;
            ShowGun(shopPrimaryWeaponIndex);
        }
        else
        {
            if (isNext)
                shopSecondaryWeaponIndex = (shopSecondaryWeaponIndex + 1) % secondaryWeaponTextures.Length;
            else
                shopSecondaryWeaponIndex = (shopSecondaryWeaponIndex - 1 + secondaryWeaponTextures.Length) % secondaryWeaponTextures.Length;
            shopWeaponIndex = shopSecondaryWeaponIndex;
            ShowGun(shopSecondaryWeaponIndex, false);
        }
    }

    /// <summary>
    /// On success it takes the price, marks the weapon owned, saves coins and equips the bought
    /// weapon (both the shop index and its WeaponArrayIndex), then saves the weapon data. If the
    /// player cannot afford it, the insufficient-funds dialog opens, with youNeed already set by
    /// CanPlayerBuy.
    /// </summary>
    private void BuyWeapon(int shopIndex, bool isPrimary)
    {
        if (CanPlayerBuy(shopWeapons[shopIndex].Price))
        {
            coins -= shopWeapons[shopIndex].Price;
            shopWeapons[shopIndex].IsOwned = true;

            AudioSource.PlayClipAtPoint(buySound, Camera.main.transform.position, 1.0f);

            PlayerPrefs.SetInt("Coins", coins);
            if (isPrimary)
            {
                PlayerPrefs.SetInt("EquippedPrimaryShopIndex", shopIndex);
                PlayerPrefs.SetInt("EquippedPrimaryWeaponsIndex", shopWeapons[shopIndex].WeaponArrayIndex);
            }
            else
            {
                PlayerPrefs.SetInt("EquippedSecondaryShopIndex", shopIndex);
                PlayerPrefs.SetInt("EquippedSecondaryWeaponsIndex", shopWeapons[shopIndex].WeaponArrayIndex);
            }
            weaponAttributes.Save();
        }
        else
        {
            isBuyOn = true;
        }
    }

    /// <summary>
    /// Follows the same check-deduct-save order as BuyWeapon, but leaves the equipped weapon
    /// unchanged; WeaponAttribute.Upgrade applies the stat change.
    /// </summary>
    private void UpgradeWeapon(int shopIndex, UpgradeType upgradeType, float price)
    {
        if (!CanPlayerBuy(price))
        {
            isBuyOn = true;
            return;
        }

        // The cast drops any fractional part of the price before it is taken from coins.
        coins -= (int)price;
        shopWeapons[shopIndex].Upgrade(upgradeType);

        AudioSource.PlayClipAtPoint(buySound, Camera.main.transform.position, 1.0f);

        PlayerPrefs.SetInt("Coins", coins);
        weaponAttributes.Save();
    }

    /// <summary>
    /// Switches the list, index, texture set, preview model and container together, so the drawn
    /// stats and the 3D preview always show the same weapon.
    /// </summary>
    private void ModifyShop(bool equipWeapon = true)
    {
        if (buySlot == 0)
        {
            shopWeapons = weaponAttributes.PrimaryWeapons;
            shopWeaponIndex = shopPrimaryWeaponIndex;
            shopTextures = primaryWeaponTextures;
            ShowGun(shopPrimaryWeaponIndex);
            gunContainer.SetActive(true);
            itemsContainer.SetActive(false);
        }
        else if (buySlot == 1)
        {
            shopWeapons = weaponAttributes.SecondaryWeapons;
            shopWeaponIndex = shopSecondaryWeaponIndex;
            shopTextures = secondaryWeaponTextures;
            ShowGun(shopSecondaryWeaponIndex, false);
            gunContainer.SetActive(true);
            itemsContainer.SetActive(false);
        }
        else
        {
            itemsContainer.SetActive(true);
            gunContainer.SetActive(false);
            ShowItem(shopMiscItemIndex);
        }
    }

    /// <summary>
    /// Side effect: stores the shortfall in youNeed. Example: 300 coins and a price of 500 give
    /// youNeed 200 and return false; when the player can afford it, youNeed is zero or negative and
    /// is not shown.
    /// </summary>
    private bool CanPlayerBuy(float price)
    {
        youNeed = (int)price - coins;
        return price <= coins ? true : false;
    }

    /// <summary>
    /// Opening uses buySlotPrev to restore the preview of the tab last viewed. Closing hides both
    /// containers, returns the menu to its normal state and shows the banner again.
    /// </summary>
    public void ActivateShop(bool isOn)
    {
        if (isOn)
        {
            isShopOn = true;
            menuManager.menuState = MenuState.Shop;
            background.enabled = true;
            isBuyOn = false;

            buyScroll = Vector2.zero;
            menuManager.ToggleDisableObjects(false);
            isRewardAdAvailable = Utility.IsAdColonyRewardAdAvailable();

            if (buySlotPrev == 0)
            {
                gunContainer.SetActive(true);
                ShowGun(shopPrimaryWeaponIndex);
            }
            else if (buySlotPrev == 1)
            {
                gunContainer.SetActive(true);
                ShowGun(shopSecondaryWeaponIndex, false);
            }
            else
            {
                itemsContainer.SetActive(true);
                ShowItem(shopMiscItemIndex);
            }
        }
        else
        {
            isShopOn = false;
            menuManager.menuState = MenuState.Menu;
            background.enabled = false;
            gunContainer.SetActive(false);
            itemsContainer.SetActive(false);
            menuManager.ToggleDisableObjects(true);
            Utility.ShowAdmobBanner();
        }
    }

    /// <summary>
    /// Hides every preview in both arrays first, so at most one model is visible; a negative index
    /// leaves all of them hidden.
    /// </summary>
    private void ShowGun(int index, bool isPrimary = true)
    {
        for (int i = 0; i < primaryWeapons.Length; i++)
            primaryWeapons[i].SetActive(false);
        for (int i = 0; i < secondaryWeapons.Length; i++)
            secondaryWeapons[i].SetActive(false);

        if (index >= 0)
        {
            if (isPrimary)
                primaryWeapons[index].SetActive(true);
            else
                secondaryWeapons[index].SetActive(true);
        }
    }

    /// <summary>
    /// Items stay hidden until product info arrives, which matches the loading message OnGUI shows
    /// in the meantime.
    /// </summary>
    private void ShowItem(int index)
    {
        for (int i = 0; i < miscBuyables.Length; i++)
            miscBuyables[i].SetActive(false);
        if (isProductListLoaded)
            miscBuyables[index].SetActive(true);
    }

    /// <summary>
    /// Adds the coins, saves them at once so a restart keeps the credit, and plays the sound at the
    /// world origin.
    /// </summary>
    private void PurchaseCoins(int amount)
    {
        coins += amount;
        PlayerPrefs.SetInt("Coins", coins);
        AudioSource.PlayClipAtPoint(buySound, Vector3.zero, 1.0f);
    }

    /// <summary>
    /// Reloads the balance from PlayerPrefs so this screen shows changes made elsewhere.
    /// </summary>
    public void UpdateCoins()
    {
        coins = PlayerPrefs.GetInt("Coins");
    }

    #region In App Purchase Functions

    private void StartPurchaseFunctions()
    {
        // The full id set sent in the inventory query: every misc item id plus every credit-pack
        // id.
        productIdentifiers = 
                      new String[] { "removeads", "multiplekill", 
                                     "doublescore", "xpupgrade", "instantrevive", "armor", "healthpack", 
                                     "credits10000", "credits25000", "credits50000", 
                                     "credits100000", "credits500000", "credits1000000" };  ////Array of identifiers 
      creditIdentifiers = 
                      new String[] { "credits10000", "credits25000", "credits50000", 
                                     "credits100000", "credits500000", "credits1000000"};

      itemIdentifiers = 
                      new String[] { "removeads", "multiplekill", 
                                     "doublescore", "xpupgrade", "instantrevive", "armor", "healthpack" };
      itemNames =
                      new String[] { "Remove Adds", "Piercing Bullet", "Double Score", "Level Up", 
                                     "Instant Revive x 20", "Armor", "Health Pack x 20" };
      itemDescriptions =
                      new String[] { "Remove all adds", "Shoot through zombies", "Earn double score", "Instantly gain a level to join higher wave games",
                                     "Use to revive in Co-op Play", "Gain extra resistance against zombie attacks", "Heal yourself when you are low on health" };

        // Created before billing starts, because billing callbacks fill productList.
        productList = new Dictionary<String, String[]>(); //INIT THE PRODUCT LIST.
        oneTimeBuys = new Dictionary<String, bool>();
        // Seeded from the flags loaded in Awake, so items bought in an earlier session show as
        // already bought.
        oneTimeBuys.Add("removeads", removeAds );
        oneTimeBuys.Add("multiplekill", piercingBullet);
        oneTimeBuys.Add("doublescore", doubleScore);
        oneTimeBuys.Add("armor", armor);

        // The handlers are subscribed before the service is started, so billingSupportedEvent is
        // not missed.
        StartIt();  //Inits the service

        RequestProductsInfo(); //Gets your packages/items for sale.
    }

    private void ShowMessage(String error) {
		Debug.Log("Error: " + error);
	}

	/// <summary>
	/// The purchasing flag lets only one store request run at a time; Purchased,
	/// PurchaseFailedEvent, ProductInfoError and a successful inventory query clear it.
	/// </summary>
	private void Purchase(String productId) {
		if(!purchasing) {
			purchasing = true;
			PurchaseIt(productId);
		}

	}

	/// <summary>
	/// Sets Completed first, so the result dialog opens on the next GUI pass. Each one-time item
	/// saves its flag and updates oneTimeBuys; each consumable adds 20 to its counter. An id that
	/// matches no case still sets Completed and keeps the previous purchaseMessage.
	/// </summary>
	private void Purchased(String productId) {
        purchaseState = PurchaseState.Completed;

        switch (productId)
        {
            case "removeads":
                PlayerPrefs.SetInt("RemoveAds", 1);
                removeAds = true;
                oneTimeBuys["removeads"] = true;
                purchaseMessage = "YOU WILL NO LONGER SEE ADS.";
                break;
            case "multiplekill":
                PlayerPrefs.SetInt("PiercingBullet", 1);
                piercingBullet = true;
                oneTimeBuys["multiplekill"] = true;
                purchaseMessage = "YOU CAN NOW SHOOT THROUGH ZOMBIES.";
                break;
            case "doublescore":
                PlayerPrefs.SetInt("DoubleScore", 1);
                doubleScore = true;
                oneTimeBuys["doublescore"] = true;
                purchaseMessage = "YOUR SCORE WILL BE DOUBLED FROM NOW ON.";
                break;
            case "armor":
                PlayerPrefs.SetInt("Armor", 1);
                armor = true;
                oneTimeBuys["armor"] = true;
                purchaseMessage = "YOU ARE NOW MORE POWERFUL AGAINST ZOMBIE ATTACKS.";
                break;
            case "instantrevive":
                PlayerPrefs.SetInt("InstaRevive", PlayerPrefs.GetInt("InstaRevive") + 20);
                purchaseMessage = "YOU ARE NOW ABLE TO INSTANTLY REVIVE ON CO-OP PLAY.";
                break;
            case "healthpack":
                PlayerPrefs.SetInt("HealthPack", PlayerPrefs.GetInt("HealthPack") + 20);
                purchaseMessage = "YOU CAN NOW USE YOUR HEALTHPACKS IN GAME.";
                break;
            case "xpupgrade":
                menuManager.LevelUp();
                purchaseMessage = "YOU LEVELED UP.";
                break;
            case "credits10000":
                PurchaseCoins(10000);
                purchaseMessage = "©10000 HAS BEEN ADDED TO YOUR SHOP ACCOUNT.";
                break;
            case "credits25000":
                PurchaseCoins(25000);
                purchaseMessage = "©25000 HAS BEEN ADDED TO YOUR SHOP ACCOUNT.";
                break;
            case "credits50000":
                PurchaseCoins(50000);
                purchaseMessage = "©50000 HAS BEEN ADDED TO YOUR SHOP ACCOUNT.";
                break;
            case "credits100000":
                PurchaseCoins(100000);
                purchaseMessage = "©100000 HAS BEEN ADDED TO YOUR SHOP ACCOUNT.";
                break;
            case "credits500000":
                PurchaseCoins(500000);
                purchaseMessage = "©500000 HAS BEEN ADDED TO YOUR SHOP ACCOUNT.";
                break;
            case "credits1000000":
                PurchaseCoins(1000000);
                purchaseMessage = "©1000000 HAS BEEN ADDED TO YOUR SHOP ACCOUNT.";
                break;
        }

		purchasing = false;
	}

    /// <summary>
    /// Dictionary.Add throws on a duplicate id. The first SKU received is enough to mark the list
    /// as loaded.
    /// </summary>
    private void ProductInfoReceived(String productId, String productName, String price) {
        productList.Add(productId, new String[]{ productId, productName, price });
        isProductListLoaded = true;
	}

	/// <summary>
	/// Clears only the purchase guard, so after an empty or failed query the shop keeps showing the
	/// loading message.
	/// </summary>
	private void ProductInfoError(String error) {
		purchasing = false;
	}

    #endregion

    #region Ad Colony Reward Functions

    /// <summary>
    /// The reward callback is registered only while this component is enabled, and OnDisable and
    /// OnDestroy both clear it.
    /// </summary>
    private void OnEnable()
    {
        AdColony.OnV4VCResult = OnAdColonyRewardViewed;
    }

    private void OnDisable()
    {
        AdColony.OnV4VCResult = null;
    }

    /// <summary>
    /// The cooldown stamp is written whether or not the ad was shown, so any callback restarts the
    /// 300-second wait; only a shown ad adds the 200 coins.
    /// </summary>
    private void OnAdColonyRewardViewed(bool adShown, String name, int amount)
    {
        Debug.Log(adShown);

        lastAdShown = DateTime.Now.Ticks;
        PlayerPrefs.SetString("LastAdShown", lastAdShown.ToString());

        if (adShown)
        {
            coins += 200;
            PlayerPrefs.SetInt("Coins", coins);
            AudioSource.PlayClipAtPoint(buySound, Vector3.zero, 1.0f);
        }
    }

    #endregion

    #region Native Purchase Functions

    /// <summary>
    /// Subscribes five billing events; FinalizeIt removes the same five.
    /// </summary>
    private void StartIt() {
		GoogleIABManager.billingSupportedEvent += BillingSupportedEvent;
		GoogleIABManager.purchaseSucceededEvent += PurchaseSucceededEvent;
		GoogleIABManager.queryInventorySucceededEvent += QueryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += QueryInventoryFailedEvent;
		GoogleIABManager.purchaseFailedEvent += PurchaseFailedEvent;
	}

	/// <summary>
	/// Clears the guard and sets Failed, so OnGUI shows the failure dialog.
	/// </summary>
	private void PurchaseFailedEvent(string error, int response) {
		purchasing = false;
        purchaseState = PurchaseState.Failed;
        ShowMessage("Purchase Failed : " + error);
	}

	
	 private void QueryInventoryFailedEvent(string error) {
	 	ProductInfoError(error);
	 }

	 /// <summary>
	 /// The purchase is applied first and then consumed, so the same product can be bought again.
	 /// </summary>
	 private void PurchaseSucceededEvent(GooglePurchase purchase) {
		Purchased(purchase.productId);

        GoogleIAB.consumeProduct( purchase.productId );
    }
	
	/// <summary>
	/// Runs once billing is available and asks the store for details on every id in
	/// productIdentifiers.
	/// </summary>
	private void BillingSupportedEvent()
	{
        GoogleIAB.queryInventory( productIdentifiers );  ////Request product information from store
	}

    /// <summary>
    /// Each purchase returned by the store is consumed and applied through Purchased, then each SKU
    /// is added to productList. The SKU description is stored as entry 1. Any exception inside
    /// stops the rest of the loop without reporting.
    /// </summary>
    private void QueryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
	try{
            for (int i=0; i<purchases.Count;i++) {  //Loop through all items
                GooglePurchase gp = purchases[i]; 
                GoogleIAB.consumeProduct(gp.productId); //Consume, re-open for purchase.
                Purchased(gp.productId);
            }
        
            if(skus.Count == 0) { //IF THERE ARE NO PRODUCTS.
                ProductInfoError("No Product List");
            }
            for (int i=0; i<skus.Count;i++) {  //Loop through all products
                GoogleSkuInfo sku = skus[i]; 
                ProductInfoReceived( sku.productId, sku.description, sku.price);
            }
            purchasing = false;
	}catch{
	}
    }

    /// <summary>
    /// Starts the billing service; the BillingSupportedEvent handler then sends the inventory
    /// query. Logging is turned off and signatures are checked automatically by the plugin.
    /// </summary>
    private void RequestProductsInfo()
    {
	try{
            GoogleIAB.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY"); //INT THE PLAYSTORE KEY.

            // Disables complete response logging.
            GoogleIAB.enableLogging(false);

            // Enables automatic signature verification.
            GoogleIAB.setAutoVerifySignatures(true);
	}catch{
	}
    }

    /// <summary>
    /// Unsubscribes the handlers added in StartIt and unbinds the billing service.
    /// </summary>
    private void FinalizeIt() {
		GoogleIABManager.billingSupportedEvent -= BillingSupportedEvent;
		GoogleIABManager.purchaseSucceededEvent -= PurchaseSucceededEvent;
		GoogleIABManager.queryInventorySucceededEvent -= QueryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= QueryInventoryFailedEvent;
		GoogleIABManager.purchaseFailedEvent -= PurchaseFailedEvent;
        GoogleIAB.unbindService();
	}

	/// <summary>
	/// Starts the store's purchase flow; the result comes back through PurchaseSucceededEvent or
	/// PurchaseFailedEvent.
	/// </summary>
	private void PurchaseIt(String product) {
		GoogleIAB.purchaseProduct( product );
	}

    /// <summary>
    /// Runs the same inventory query again; the results go through QueryInventorySucceededEvent.
    /// </summary>
    private void Restore()
    {
        GoogleIAB.queryInventory( productIdentifiers ); 
    }

    #endregion

}

/// <summary>
/// None means no result dialog. Completed and Failed keep the dialog drawn until the player presses
/// OK.
/// </summary>
public enum PurchaseState { None, Completed, Failed }
