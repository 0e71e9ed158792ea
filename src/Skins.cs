/*
 * Drives a character customisation menu: it switches between a main settings window, a rider skin
 * window and a pig skin window, and puts textures on the rider ("steve") and pig skinned meshes.
 * Start wires the button clicks and fills allSkins from resource folders. A coroutine then builds
 * one list button per preview image, and each button's hover background holds the full skin, which
 * CharacterButtons applies after checking PlayerPrefs purchase keys. A typed username is
 * downloaded as a PNG by GetSkin and is either used directly for the rider or reshaped by
 * ConvertToPig for the pig. chosenSkinType is set when a window opens and decides which text box,
 * mesh and window the search and error paths use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using iGUI;

public class Skins : MonoBehaviour
{
    public GameObject closeMainButton;
    public GameObject openMainButton;

    public GameObject closeChangeSkinButton;
    public GameObject closeChangePigSkinButton;

    public GameObject chooseAnimalButton;
    public GameObject chooseRiderButton;
    public GameObject setDefaultSkinButton;

    public GameObject mainWindow;
    public GameObject changePigSkinWindow;
    public GameObject changeRiderSkinWindow;

    public GameObject steve;
    public GameObject mainUI;

    public Texture defaultPigTexture;

    public GameObject searchButton;
    public GameObject searchButtonPig;
    public GameObject searchTextBox;
    public GameObject pigSearchTextBox;

    public GameObject pig;

    public GameObject usernameNotFound;
    public GameObject closeUsernameNotFoundButton;

    /// <summary>
    /// Public and static, so other classes read it without an instance; starts true and is changed
    /// only through SetRider.
    /// </summary>
    public static bool hasRider = true;

    public GameObject defaultCowgirlButton;
    public Texture defaultCowgirlSkin;

    public GameObject defaultCowboyButton;
    public Texture2D defaultCowboySkin;

    /// <summary>
    /// Static, so the chosen textures outlive this component. riderTexture is assigned only by the
    /// two default rider buttons. pigTexture is assigned by SetDefaultPig and by pig searches.
    /// </summary>
    public static Texture riderTexture;
    public static Texture pigTexture;
    /// <summary>
    /// Holds the last downloaded rider texture so the next rider search can destroy it before
    /// replacing it.
    /// </summary>
    private static Texture2D searchedRiderSkin;

    public GameObject riderLock;
    public GameObject pigLock;

    public GameObject storeWindow;
    /// <summary>
    /// Written back into both search labels when a skin window or the not-found message closes, so
    /// each search box starts from the prompt again.
    /// </summary>
    private string defaultSearchPrompt = "Minecraft Username";
    private enum skinType
    {
        rider,
        pig
    };

    /// <summary>
    /// Until a choose button is clicked this holds rider, the enum's first member. GetSkin and
    /// CloseUsernameNotFound branch on it.
    /// </summary>
    private skinType chosenSkinType;

    public iGUIListBox theListBox;
    public iGUIContainer listBoxContainer;

    /// <summary>
    /// Keyed by asset name. AddSkinPackButtons strips the pack tag from each preview name and then
    /// looks up the full skin under the result.
    /// </summary>
    private Dictionary<string, Texture2D> allSkins = new Dictionary<string, Texture2D>();

    void Start()
    {
        // Both lock overlays open the store. Both search buttons share SearchSkin, and both close
        // buttons share CloseChangeSkinClicked, so those handlers tell rider from pig by
        // chosenSkinType, not by the sender.
        UIEventListener.Get(pigLock).onClick += OpenStore;
        UIEventListener.Get(riderLock).onClick += OpenStore;

        UIEventListener.Get(closeChangePigSkinButton).onClick += CloseChangeSkinClicked;
        UIEventListener.Get(defaultCowgirlButton).onClick += SetDefaultCowgirl;
        UIEventListener.Get(defaultCowboyButton).onClick += SetDefaultCowboy;
        UIEventListener.Get(openMainButton).onClick += OpenMainClicked;
        UIEventListener.Get(closeMainButton).onClick += CloseMainClicked;
        UIEventListener.Get(chooseAnimalButton).onClick += ChooseAnimalClicked;
        UIEventListener.Get(chooseRiderButton).onClick += ChooseRiderClicked;
        UIEventListener.Get(closeChangeSkinButton).onClick += CloseChangeSkinClicked;
        UIEventListener.Get(setDefaultSkinButton).onClick += SetDefaultPig;
        UIEventListener.Get(searchButton).onClick += SearchSkin;
        UIEventListener.Get(searchButtonPig).onClick += SearchSkin;

        UIEventListener.Get(closeUsernameNotFoundButton).onClick += CloseUsernameNotFound;

        // foreach casts every loaded object to Texture2D, so a non-texture asset in any of these
        // folders throws InvalidCastException. Dictionary.Add throws on a name already present, so
        // names must be unique across all ten folders.
        foreach (Texture2D img in Resources.LoadAll("_Skins/GameCharacters/G1"))
        {
            allSkins.Add(img.name, img);
        }
        foreach (Texture2D img in Resources.LoadAll("_Skins/GameCharacters/G2"))
        {
            allSkins.Add(img.name, img);
        }
        foreach (Texture2D img in Resources.LoadAll("_Skins/GameCharacters/G3"))
        {
            allSkins.Add(img.name, img);
        }
        foreach (Texture2D img in Resources.LoadAll("_Skins/Miscelleneous/_M1"))
        {
            allSkins.Add(img.name, img);
        }
        foreach (Texture2D img in Resources.LoadAll("_Skins/Miscelleneous/_M2"))
        {
            allSkins.Add(img.name, img);
        }
        foreach (Texture2D img in Resources.LoadAll("_Skins/Miscelleneous/_M3"))
        {
            allSkins.Add(img.name, img);
        }
        foreach (Texture2D img in Resources.LoadAll("_Skins/Superheroes"))
        {
            allSkins.Add(img.name, img);
        }
        foreach (Texture2D img in Resources.LoadAll("_Skins/GirlPack"))
        {
            allSkins.Add(img.name, img);
        }
        foreach (Texture2D img in Resources.LoadAll("_Skins/Zombies"))
        {
            allSkins.Add(img.name, img);
        }
        foreach (Texture2D img in Resources.LoadAll("_Skins/Villains"))
        {
            allSkins.Add(img.name, img);
        }

        // This has to run after allSkins is filled, because the coroutine looks up skins by name.
        // removeAll empties the list box first, so only the generated buttons remain.
        theListBox.removeAll();
        StartCoroutine("AddSkinPackButtons");
    }

    /// <summary>
    /// Hides both skin windows and the list and shows the store. The sender is ignored, which is
    /// why CharacterButtons can call it with null.
    /// </summary>
    void OpenStore(GameObject go)
    {
        storeWindow.SetActive(true);
        changePigSkinWindow.SetActive(false);
        changeRiderSkinWindow.SetActive(false);
        listBoxContainer.setEnabled(false);

        // When the "removeads" key is absent, the banner is destroyed and created again at the
        // bottom. The same pattern recurs in most closing paths.
        if (!PlayerPrefs.HasKey("removeads"))
        {
            OpenAdjustBinding.destroyBanner();
            OpenAdjustBinding.createBanner(OpenAdjustBinding.AdBannerPositionBottom);
        }
    }
    /// <summary>
    /// Applies the bundled cowgirl skin to the rider mesh, records it in riderTexture, and returns
    /// to the main UI with the list hidden.
    /// </summary>
    void SetDefaultCowgirl(GameObject go)
    {
        steve.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = defaultCowgirlSkin;
        riderTexture = defaultCowgirlSkin;

        changeRiderSkinWindow.SetActive(false);
        mainUI.SetActive(true);

        if (!PlayerPrefs.HasKey("removeads"))
        {
            OpenAdjustBinding.destroyBanner();
            OpenAdjustBinding.createBanner(OpenAdjustBinding.AdBannerPositionBottom);
        }

        listBoxContainer.setEnabled(false);
    }
    /// <summary>
    /// Same as SetDefaultCowgirl but with the cowboy texture.
    /// </summary>
    void SetDefaultCowboy(GameObject go)
    {
        steve.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = defaultCowboySkin;
        riderTexture = defaultCowboySkin;

        changeRiderSkinWindow.SetActive(false);
        mainUI.SetActive(true);

        if (!PlayerPrefs.HasKey("removeads"))
        {
            OpenAdjustBinding.destroyBanner();
            OpenAdjustBinding.createBanner(OpenAdjustBinding.AdBannerPositionBottom);
        }
        
        listBoxContainer.setEnabled(false);
    }
    /// <summary>
    /// The coroutine is started by name, and each click starts a new download.
    /// </summary>
    void SearchSkin(GameObject go)
    {
        StartCoroutine("GetSkin");
    }

    /// <summary>
    /// Builds a URL from the active search label, waits for the download, then either applies the
    /// image to the mesh picked by chosenSkinType or shows the not-found message. Both skin windows
    /// are closed in either case.
    /// </summary>
    IEnumerator GetSkin()
    {
        string url = string.Empty;

        if (chosenSkinType == skinType.pig)
        {
            // The label text is appended as it is, with ".png" added. An empty or spaced name goes
            // into the URL unchanged and normally ends in the error branch.
            url = "http://skins.minecraft.net/MinecraftSkins/" + pigSearchTextBox.GetComponent<UILabel>().text + ".png";
        }
        else if (chosenSkinType == skinType.rider)
        {
            url = "http://skins.minecraft.net/MinecraftSkins/" + searchTextBox.GetComponent<UILabel>().text + ".png";
        }

        WWW www = new WWW(url);

        yield return www;

        // An error string that is null or empty counts as success. Anything else is treated as an
        // unknown username.
        if (string.IsNullOrEmpty(www.error))
        {
            // The texture starts as 64x32 ARGB32 without mipmaps; LoadImageIntoTexture then fills
            // it from the PNG bytes.
            Texture2D tex = new Texture2D(64, 32, TextureFormat.ARGB32, false);
            www.LoadImageIntoTexture(tex);

            // Point filtering keeps the skin's pixel edges hard instead of blurring them when
            // scaled.
            tex.filterMode = FilterMode.Point;

            if (chosenSkinType == skinType.pig)
            {
                // The default pig texture is a project asset and is never destroyed here. Any
                // earlier downloaded pig texture is freed before being replaced, so only one is
                // held.
                if (pigTexture != defaultPigTexture)
                {
                    Destroy(pigTexture);
                }
                pigTexture = ConvertToPig(tex);
                pigTexture.filterMode = FilterMode.Point;
                // The raw download is needed only as the source for ConvertToPig and is destroyed
                // once converted.
                Destroy(tex);

                pig.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = pigTexture;
            }
            else if (chosenSkinType == skinType.rider)
            {
                // The rider keeps the downloaded texture itself, so the previous searched one is
                // destroyed first.
                Destroy(searchedRiderSkin);
                searchedRiderSkin = tex;
                steve.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = tex;
            }

            
            mainUI.SetActive(true);

            if (!PlayerPrefs.HasKey("removeads"))
            {
                OpenAdjustBinding.destroyBanner();
                OpenAdjustBinding.createBanner(OpenAdjustBinding.AdBannerPositionBottom);
            }

            listBoxContainer.setEnabled(false);
        }
        else
        {
            usernameNotFound.SetActive(true);
        }
        // Runs on both paths. On failure the not-found panel stays up while both windows close,
        // and CloseUsernameNotFound reopens the right one.
        www.Dispose();

        changePigSkinWindow.SetActive(false);
        changeRiderSkinWindow.SetActive(false);
        
    }
    /// <summary>
    /// Restores the bundled pig texture and returns to the main UI. Unlike the rider paths, it
    /// leaves the banner and the list container as they are.
    /// </summary>
    void SetDefaultPig(GameObject go)
    {
        pig.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = defaultPigTexture;
        pigTexture = defaultPigTexture;

        changePigSkinWindow.SetActive(false);
        mainUI.SetActive(true);
    }

    /// <summary>
    /// Opens the rider window, sets the search lock, marks rider as the target for searches, and
    /// shows the skin pack list.
    /// </summary>
    void ChooseRiderClicked(GameObject go)
    {
        //Display rider change skin window when this is clicked, close main window
        mainWindow.SetActive(false);
        changeRiderSkinWindow.SetActive(true);

        // GetInt returns 0 when the key is missing, so rider search stays disabled and the lock
        // shown until "unlockrider" is stored as non-zero.
        if(PlayerPrefs.GetInt("unlockrider") == 0)
        {
            searchButton.GetComponent<UIButton>().isEnabled = false;
            riderLock.SetActive(true);
        }
        else
        {
            searchButton.GetComponent<UIButton>().isEnabled = true;
            riderLock.SetActive(false);
        }

        chosenSkinType = skinType.rider;

        if (!PlayerPrefs.HasKey("removeads"))
        {
            OpenAdjustBinding.destroyBanner();
            // The banner moves to the top while the rider window is open; the closing paths move
            // it back to the bottom.
            OpenAdjustBinding.createBanner(OpenAdjustBinding.AdBannerPositionTop);
        }

        // The only place the list is enabled, so pack buttons are offered only for the rider,
        // never the pig.
        listBoxContainer.setEnabled(true);
    }

    /// <summary>
    /// Creates one list box button per image in SkinPreviews. The tag in each preview name picks
    /// the pack label, and the rest of the name picks the full skin from allSkins. The coroutine
    /// yields after each button, so the list fills over several frames.
    /// </summary>
    IEnumerator AddSkinPackButtons()
    {
        // Marks the container passive while buttons are being added; it is set back to false at
        // the end.
        listBoxContainer.passive = true;
        int index = 0;
        string btnName = string.Empty;
        string btnLabel = string.Empty;
        List<Texture2D> skinList = new List<Texture2D>();
        // Only a placeholder; every branch below overwrites it before use.
        Texture2D btnHover = new Texture2D(64, 64);

        foreach (Texture2D img in Resources.LoadAll("SkinPreviews"))
        {
            skinList.Add(img);
        }

        // Drops the first loaded asset from the list. If the folder is empty this throws
        // ArgumentOutOfRangeException and no buttons are built.
        skinList.RemoveAt(0);
        
        foreach (Texture2D img in skinList)
        {
            // index grows once per loop, so skinList[index] is the same asset as img; the preview
            // is loaded again by its path.
            Texture2D preview = Resources.Load("SkinPreviews/" + skinList[index].name) as Texture2D;

            // Tags are matched with Contains in this order, and the first match wins. Replace
            // removes every occurrence, so "g2_Abc" looks up "Abc". A missing key throws
            // KeyNotFoundException, which ends the coroutine and leaves the container passive.
            if(img.name.Contains("zzz"))
            {
                btnHover = allSkins[img.name.Replace("zzz", string.Empty)];
                btnLabel = "Girl Pack";
                btnName = btnLabel;
            }
            else if (img.name.Contains("g1_"))
            {
                btnHover = allSkins[img.name.Replace("g1_", string.Empty)];
                btnLabel = "Gamer Pack 1";
                btnName = btnLabel;
            }
            else if (img.name.Contains("g2_"))
            {
                btnHover = allSkins[img.name.Replace("g2_", string.Empty)];
                btnLabel = "Gamer Pack 2";
                btnName = btnLabel;
            }
            else if (img.name.Contains("g3_"))
            {
                btnHover = allSkins[img.name.Replace("g3_", string.Empty)];
                btnLabel = "Gamer Pack 3";
                btnName = btnLabel;
            }
            else if (img.name.Contains("m1_"))
            {
                btnHover = allSkins[img.name.Replace("m1_", string.Empty)];
                btnLabel = "Misc. Pack 1";
                btnName = btnLabel;
            }
            else if (img.name.Contains("m2_"))
            {
                btnHover = allSkins[img.name.Replace("m2_", string.Empty)];
                btnLabel = "Misc. Pack 2";
                btnName = btnLabel;
            }
            else if (img.name.Contains("m3_"))
            {
                btnHover = allSkins[img.name.Replace("m3_", string.Empty)];
                btnLabel = "Misc. Pack 3";
                btnName = btnLabel;
            }
            else if (img.name.Contains("v_"))
            {
                btnHover = allSkins[img.name.Replace("v_", string.Empty)];
                btnLabel = "Villain Pack";
                btnName = btnLabel;
            }
            else if (img.name.Contains("z_"))
            {
                btnHover = allSkins[img.name.Replace("z_", string.Empty)];
                btnLabel = "Zombie Pack";
                btnName = btnLabel;
            }
            else
            {
                // A name with none of the tags is used unchanged as the allSkins key and is
                // labelled "Hero Pack".
                btnHover = allSkins[img.name];
                btnLabel = "Hero Pack";
                btnName = btnLabel;
            }

            iGUIButton btn = theListBox.addElement<iGUIButton>();

            // A null normal background shows only the preview image and label; the text turns
            // white while pressed.
            btn.style.normal.background = null;
            btn.style.normal.textColor = Color.black;
            btn.style.active.textColor = Color.white;

            btn.refreshRect();

            // The button's name is set to its pack label, and CharacterButtons chooses the
            // purchase key by comparing this name.
            btn.name = btnName;
            btn.label.image = preview;

            // A fixed height of 0 lets the height come from the rectangle set below instead of the
            // style.
            btn.style.fixedHeight = 0;

            btn.setPositionAndSize(new Rect(0.0f, 0.0f, 0.3f, 1.0f));
            btn.style.alignment = TextAnchor.MiddleCenter;
            // Puts the preview image above the pack label text, centred.
            btn.style.imagePosition = ImagePosition.ImageAbove;

            btn.label.text = btnLabel;
            
            // The full skin is stored as the hover background, and CharacterButtons reads it back
            // from here to put on the rider.
            btn.style.hover.background = btnHover;

            btn.dynamicFontSize = 0.12f;
            
            btn.clickCallback += CharacterButtons;

            btn.refreshRect();
            
            index++;

            // The short wait yields at least one frame per button, so creating many buttons does
            // not stall a single frame.
            yield return new WaitForSeconds(0.005f); 
        }

        // Refreshes layout once after the last button, then makes the container active again.
        theListBox.refreshRect();
        
        listBoxContainer.passive = false;
    }

    /// <summary>
    /// Puts the clicked button's hover texture on the rider when its pack is owned, or opens the
    /// store when it is not. PlayerPrefs key "unlockall" skips the per-pack checks.
    /// </summary>
    private void CharacterButtons(iGUIElement element)
    {
        iGUIButton btn = element as iGUIButton;

        // This branch applies the skin and closes the window but, unlike the per-pack branches,
        // does not re-create the banner.
        if (PlayerPrefs.HasKey("unlockall"))
        {
            steve.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = btn.style.hover.background;

            changeRiderSkinWindow.SetActive(false);
            mainUI.SetActive(true);
            listBoxContainer.setEnabled(false);
        }
        else
        {
            // Each pack label maps to its own key: girlpack, heropack, zombiepack, villainpack,
            // gamer1 to gamer3 and misc1 to misc3. Only whether the key exists is checked, not its
            // value.
            if (element.name.Equals("Girl Pack"))
            {
                if (PlayerPrefs.HasKey("girlpack"))
                {
                    steve.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = btn.style.hover.background;

                    changeRiderSkinWindow.SetActive(false);
                    mainUI.SetActive(true);
                    listBoxContainer.setEnabled(false);

                    if (!PlayerPrefs.HasKey("removeads"))
                    {
                        OpenAdjustBinding.destroyBanner();
                        OpenAdjustBinding.createBanner(OpenAdjustBinding.AdBannerPositionBottom);
                    }
                }
                else
                {
                    // A missing key sends the player to the store, and the rider window closes
                    // without any skin change.
                    OpenStore(null);
                }
            }
            else if (element.name.Equals("Hero Pack"))
            {
                if (PlayerPrefs.HasKey("heropack"))
                {
                    steve.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = btn.style.hover.background;

                    changeRiderSkinWindow.SetActive(false);
                    mainUI.SetActive(true);
                    listBoxContainer.setEnabled(false);

                    if (!PlayerPrefs.HasKey("removeads"))
                    {
                        OpenAdjustBinding.destroyBanner();
                        OpenAdjustBinding.createBanner(OpenAdjustBinding.AdBannerPositionBottom);
                    }
                }
                else
                {
                    OpenStore(null);
                }
            }
            else if (element.name.Equals("Zombie Pack"))
            {
                if (PlayerPrefs.HasKey("zombiepack"))
                {
                    steve.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = btn.style.hover.background;

                    changeRiderSkinWindow.SetActive(false);
                    mainUI.SetActive(true);
                    listBoxContainer.setEnabled(false);

                    if (!PlayerPrefs.HasKey("removeads"))
                    {
                        OpenAdjustBinding.destroyBanner();
                        OpenAdjustBinding.createBanner(OpenAdjustBinding.AdBannerPositionBottom);
                    }
                }
                else
                {
                    OpenStore(null);
                }
            }
            else if (element.name.Equals("Villain Pack"))
            {
                if (PlayerPrefs.HasKey("villainpack"))
                {
                    steve.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = btn.style.hover.background;

                    changeRiderSkinWindow.SetActive(false);
                    mainUI.SetActive(true);
                    listBoxContainer.setEnabled(false);

                    if (!PlayerPrefs.HasKey("removeads"))
                    {
                        OpenAdjustBinding.destroyBanner();
                        OpenAdjustBinding.createBanner(OpenAdjustBinding.AdBannerPositionBottom);
                    }
                }
                else
                {
                    OpenStore(null);
                }
            }
            else if (element.name.Equals("Gamer Pack 1"))
            {
                if (PlayerPrefs.HasKey("gamer1"))
                {
                    steve.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = btn.style.hover.background;

                    changeRiderSkinWindow.SetActive(false);
                    mainUI.SetActive(true);
                    listBoxContainer.setEnabled(false);

                    if (!PlayerPrefs.HasKey("removeads"))
                    {
                        OpenAdjustBinding.destroyBanner();
                        OpenAdjustBinding.createBanner(OpenAdjustBinding.AdBannerPositionBottom);
                    }
                }
                else
                {
                    OpenStore(null);
                }
            }
            else if (element.name.Equals("Gamer Pack 2"))
            {
                if (PlayerPrefs.HasKey("gamer2"))
                {
                    steve.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = btn.style.hover.background;

                    changeRiderSkinWindow.SetActive(false);
                    mainUI.SetActive(true);
                    listBoxContainer.setEnabled(false);

                    if (!PlayerPrefs.HasKey("removeads"))
                    {
                        OpenAdjustBinding.destroyBanner();
                        OpenAdjustBinding.createBanner(OpenAdjustBinding.AdBannerPositionBottom);
                    }
                }
                else
                {
                    OpenStore(null);
                }
            }
            else if (element.name.Equals("Gamer Pack 3"))
            {
                if (PlayerPrefs.HasKey("gamer3"))
                {
                    steve.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = btn.style.hover.background;

                    changeRiderSkinWindow.SetActive(false);
                    mainUI.SetActive(true);
                    listBoxContainer.setEnabled(false);

                    if (!PlayerPrefs.HasKey("removeads"))
                    {
                        OpenAdjustBinding.destroyBanner();
                        OpenAdjustBinding.createBanner(OpenAdjustBinding.AdBannerPositionBottom);
                    }
                }
                else
                {
                    OpenStore(null);
                }
            }
            else if (element.name.Equals("Misc. Pack 1"))
            {
                if (PlayerPrefs.HasKey("misc1"))
                {
                    steve.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = btn.style.hover.background;

                    changeRiderSkinWindow.SetActive(false);
                    mainUI.SetActive(true);
                    listBoxContainer.setEnabled(false);

                    if (!PlayerPrefs.HasKey("removeads"))
                    {
                        OpenAdjustBinding.destroyBanner();
                        OpenAdjustBinding.createBanner(OpenAdjustBinding.AdBannerPositionBottom);
                    }
                }
                else
                {
                    OpenStore(null);
                }
            }
            else if (element.name.Equals("Misc. Pack 2"))
            {
                if (PlayerPrefs.HasKey("misc2"))
                {
                    steve.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = btn.style.hover.background;

                    changeRiderSkinWindow.SetActive(false);
                    mainUI.SetActive(true);
                    listBoxContainer.setEnabled(false);

                    if (!PlayerPrefs.HasKey("removeads"))
                    {
                        OpenAdjustBinding.destroyBanner();
                        OpenAdjustBinding.createBanner(OpenAdjustBinding.AdBannerPositionBottom);
                    }
                }
                else
                {
                    OpenStore(null);
                }
            }
            else if (element.name.Equals("Misc. Pack 3"))
            {
                if (PlayerPrefs.HasKey("misc3"))
                {
                    steve.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = btn.style.hover.background;

                    changeRiderSkinWindow.SetActive(false);
                    mainUI.SetActive(true);
                    listBoxContainer.setEnabled(false);

                    if (!PlayerPrefs.HasKey("removeads"))
                    {
                        OpenAdjustBinding.destroyBanner();
                        OpenAdjustBinding.createBanner(OpenAdjustBinding.AdBannerPositionBottom);
                    }
                }
                else
                {
                    OpenStore(null);
                }
            }
            else
            {
                // Any name that matches none of the labels gets the skin applied with no purchase
                // check.
                steve.GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture = btn.style.hover.background;

                changeRiderSkinWindow.SetActive(false);
                mainUI.SetActive(true);
                listBoxContainer.setEnabled(false);

                if (!PlayerPrefs.HasKey("removeads"))
                {
                    OpenAdjustBinding.destroyBanner();
                    OpenAdjustBinding.createBanner(OpenAdjustBinding.AdBannerPositionBottom);
                }
            }
        }
    }

    /// <summary>
    /// Opens the pig window, sets the pig search lock from "unlockpig" (missing means 0, so
    /// locked), and makes searches target the pig. It neither enables the list nor moves the
    /// banner.
    /// </summary>
    void ChooseAnimalClicked(GameObject go)
    {
        //Display animal change skin window when this is clicked, close main window
        mainWindow.SetActive(false);
        changePigSkinWindow.SetActive(true);

        if (PlayerPrefs.GetInt("unlockpig") == 0)
        {
            searchButtonPig.GetComponent<UIButton>().isEnabled = false;
            pigLock.SetActive(true);
        }
        else
        {
            searchButtonPig.GetComponent<UIButton>().isEnabled = true;
            pigLock.SetActive(false);
        }

        chosenSkinType = skinType.pig;
    }

    /// <summary>
    /// Resets both search labels to the prompt, closes both skin windows and the list, and shows
    /// the main UI again, whichever window was open.
    /// </summary>
    void CloseChangeSkinClicked(GameObject go)
    {
        searchTextBox.GetComponent<UILabel>().text = defaultSearchPrompt;
        pigSearchTextBox.GetComponent<UILabel>().text = defaultSearchPrompt;

        mainUI.SetActive(true);
        changePigSkinWindow.SetActive(false);
        changeRiderSkinWindow.SetActive(false);
        listBoxContainer.setEnabled(false);

        if (!PlayerPrefs.HasKey("removeads"))
        {
            OpenAdjustBinding.destroyBanner();
            OpenAdjustBinding.createBanner(OpenAdjustBinding.AdBannerPositionBottom);
        }
    }

    /// <summary>
    /// Shows the settings window and hides the main UI; CloseMainClicked reverses both.
    /// </summary>
    void OpenMainClicked(GameObject go)
    {
        //Open main settings window
        mainUI.SetActive(false);
        mainWindow.gameObject.SetActive(true);
    }

    void CloseMainClicked(GameObject go)
    {
        //Close main settings window
        mainUI.SetActive(true);
        mainWindow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets both search labels and hides the message. GetSkin closed both windows, so the one
    /// matching chosenSkinType is reopened for another try.
    /// </summary>
    void CloseUsernameNotFound(GameObject go)
    {
        searchTextBox.GetComponent<UILabel>().text = defaultSearchPrompt;
        pigSearchTextBox.GetComponent<UILabel>().text = defaultSearchPrompt;

        usernameNotFound.SetActive(false);

        if (chosenSkinType == skinType.pig)
        {
            changePigSkinWindow.SetActive(true);
        }
        else if (chosenSkinType == skinType.rider)
        {
            changeRiderSkinWindow.SetActive(true);
        }
    }

    /// <summary>
    /// Shows or hides the rider model, stores the choice in hasRider, and enables the rider skin
    /// button only while a rider is shown.
    /// </summary>
    void SetRider(bool isChecked)
    {
        steve.SetActive(isChecked);
        hasRider = isChecked;

        if (isChecked)
        {
            chooseRiderButton.GetComponent<UIButton>().isEnabled = true;
        }
        else
        {
            chooseRiderButton.GetComponent<UIButton>().isEnabled = false;
        }
    }

    /// <summary>
    /// Builds a 64x32 pig texture from a downloaded skin. It starts from a full copy and then
    /// overwrites regions with rectangles taken from the source, some flipped, stretched or
    /// mirrored. GetPixels and SetPixels count x and y from the texture's bottom-left corner, and
    /// each later write overrides earlier ones where they overlap.
    /// </summary>
    Texture ConvertToPig(Texture2D steveTex)
    {
        Texture2D result = new Texture2D(64, 32, TextureFormat.ARGB32, false);
        // SetPixels with a whole array needs 64*32 = 2048 colours, so the source must have that
        // pixel count or this call throws.
        result.SetPixels(steveTex.GetPixels());

        //Adjust coordinates
        result.SetPixels(0, 6, 16, 6, steveTex.GetPixels(0, 0, 16, 6)); //Face
        // Transposes an 8x8 block across its anti-diagonal. Output row r, column c takes source
        // index 63 - 8c - r, which is source row 7 - c, column 7 - r.
        Color[] tempColourData = steveTex.GetPixels(16, 24, 8, 8);
        Color[] tempColourData2 = new Color[tempColourData.Length];
        int ind = 0;
        for (int i = 0; i < tempColourData.Length; i++)
        {
            if (i % 8 == 0)
            {
                ind++;
            }
            // ind becomes row + 1 at the start of each row. Trace: i = 0 gives ind 1 and source
            // 63, i = 1 gives 55, i = 8 gives ind 2 and source 62, i = 63 gives ind 8 and source
            // 0, so the index stays within 0 to 63.
            tempColourData2[i] = tempColourData[64 - ((i % 8) * 8) - ind];
        }
        result.SetPixels(16, 24, 8, 8, tempColourData2);
        // Copies an 8x12 area and then repeats its first and last source columns into the single
        // columns on either side. The 4x4 strips below fill columns 55 to 58 from source columns
        // 15, 14, 13 and 12 in reverse order.
        result.SetPixels(55, 4, 8, 12, steveTex.GetPixels(32, 0, 8, 12));
        result.SetPixels(54, 4, 1, 12, steveTex.GetPixels(32, 0, 1, 12));
        result.SetPixels(63, 4, 1, 12, steveTex.GetPixels(39, 0, 1, 12));
        result.SetPixels(59, 0, 4, 4, steveTex.GetPixels(12, 8, 4, 4));
        result.SetPixels(63, 0, 1, 4, steveTex.GetPixels(15, 8, 1, 4));
        result.SetPixels(55, 0, 1, 4, steveTex.GetPixels(15, 8, 1, 4));
        result.SetPixels(56, 0, 1, 4, steveTex.GetPixels(14, 8, 1, 4));
        result.SetPixels(57, 0, 1, 4, steveTex.GetPixels(13, 8, 1, 4));
        result.SetPixels(58, 0, 1, 4, steveTex.GetPixels(12, 8, 1, 4));
        result.SetPixels(54, 0, 1, 4, steveTex.GetPixels(15, 8, 1, 4));
        // Each source column is written twice, 16 to 28 and 29, 17 to 30 and 31 and so on, which
        // stretches a 4-pixel-wide strip to 8 pixels. The same doubling is used for the 4-pixel
        // rows below and for columns 46 to 53.
        result.SetPixels(28, 4, 1, 12, steveTex.GetPixels(16, 0, 1, 12));
        result.SetPixels(29, 4, 1, 12, steveTex.GetPixels(16, 0, 1, 12));
        result.SetPixels(30, 4, 1, 12, steveTex.GetPixels(17, 0, 1, 12));
        result.SetPixels(31, 4, 1, 12, steveTex.GetPixels(17, 0, 1, 12));
        result.SetPixels(32, 4, 1, 12, steveTex.GetPixels(18, 0, 1, 12));
        result.SetPixels(33, 4, 1, 12, steveTex.GetPixels(18, 0, 1, 12));
        result.SetPixels(34, 4, 1, 12, steveTex.GetPixels(19, 0, 1, 12));
        result.SetPixels(35, 4, 1, 12, steveTex.GetPixels(19, 0, 1, 12));
        result.SetPixels(28, 0, 1, 4, steveTex.GetPixels(0, 8, 1, 4));
        result.SetPixels(29, 0, 1, 4, steveTex.GetPixels(0, 8, 1, 4));
        result.SetPixels(30, 0, 1, 4, steveTex.GetPixels(1, 8, 1, 4));
        result.SetPixels(31, 0, 1, 4, steveTex.GetPixels(1, 8, 1, 4));
        result.SetPixels(32, 0, 1, 4, steveTex.GetPixels(2, 8, 1, 4));
        result.SetPixels(33, 0, 1, 4, steveTex.GetPixels(2, 8, 1, 4));
        result.SetPixels(34, 0, 1, 4, steveTex.GetPixels(3, 8, 1, 4));
        result.SetPixels(35, 0, 1, 4, steveTex.GetPixels(3, 8, 1, 4));
        result.SetPixels(46, 4, 1, 12, steveTex.GetPixels(28, 0, 1, 12));
        result.SetPixels(47, 4, 1, 12, steveTex.GetPixels(28, 0, 1, 12));
        result.SetPixels(48, 4, 1, 12, steveTex.GetPixels(29, 0, 1, 12));
        result.SetPixels(49, 4, 1, 12, steveTex.GetPixels(29, 0, 1, 12));
        result.SetPixels(50, 4, 1, 12, steveTex.GetPixels(30, 0, 1, 12));
        result.SetPixels(51, 4, 1, 12, steveTex.GetPixels(30, 0, 1, 12));
        result.SetPixels(52, 4, 1, 12, steveTex.GetPixels(31, 0, 1, 12));
        result.SetPixels(53, 4, 1, 12, steveTex.GetPixels(31, 0, 1, 12));
        result.SetPixels(46, 0, 1, 4, steveTex.GetPixels(8, 8, 1, 4));
        result.SetPixels(47, 0, 1, 4, steveTex.GetPixels(8, 8, 1, 4));
        result.SetPixels(48, 0, 1, 4, steveTex.GetPixels(9, 8, 1, 4));
        result.SetPixels(49, 0, 1, 4, steveTex.GetPixels(9, 8, 1, 4));
        result.SetPixels(50, 0, 1, 4, steveTex.GetPixels(10, 8, 1, 4));
        result.SetPixels(51, 0, 1, 4, steveTex.GetPixels(10, 8, 1, 4));
        result.SetPixels(52, 0, 1, 4, steveTex.GetPixels(11, 8, 1, 4));
        result.SetPixels(53, 0, 1, 4, steveTex.GetPixels(11, 8, 1, 4));
        result.SetPixels(36, 16, 1, 4, steveTex.GetPixels(20, 8, 1, 4));
        result.SetPixels(45, 16, 1, 4, steveTex.GetPixels(27, 8, 1, 4));
        result.SetPixels(37, 16, 8, 4, steveTex.GetPixels(20, 8, 8, 4));
        // Columns 38 to 44 are filled from source columns 38 down to 32, a horizontal mirror. The
        // two edge columns repeat the outer source columns.
        result.SetPixels(36, 20, 1, 4, steveTex.GetPixels(39, 8, 1, 4));
        result.SetPixels(37, 20, 1, 4, steveTex.GetPixels(39, 8, 1, 4));
        result.SetPixels(38, 20, 1, 4, steveTex.GetPixels(38, 8, 1, 4));
        result.SetPixels(39, 20, 1, 4, steveTex.GetPixels(37, 8, 1, 4));
        result.SetPixels(40, 20, 1, 4, steveTex.GetPixels(36, 8, 1, 4));
        result.SetPixels(41, 20, 1, 4, steveTex.GetPixels(35, 8, 1, 4));
        result.SetPixels(42, 20, 1, 4, steveTex.GetPixels(34, 8, 1, 4));
        result.SetPixels(43, 20, 1, 4, steveTex.GetPixels(33, 8, 1, 4));
        result.SetPixels(44, 20, 1, 4, steveTex.GetPixels(32, 8, 1, 4));
        result.SetPixels(45, 20, 1, 4, steveTex.GetPixels(32, 8, 1, 4));
        result.SetPixels(46, 16, 1, 4, steveTex.GetPixels(28, 12, 1, 4));
        result.SetPixels(46, 20, 1, 4, steveTex.GetPixels(28, 12, 1, 4));
        result.SetPixels(55, 16, 1, 4, steveTex.GetPixels(35, 12, 1, 4));
        result.SetPixels(55, 20, 1, 4, steveTex.GetPixels(35, 12, 1, 4));
        // The same 8x4 source area is written to two stacked places, rows 16 and 20, so both get
        // identical pixels.
        result.SetPixels(47, 16, 8, 4, steveTex.GetPixels(28, 12, 8, 4));
        result.SetPixels(47, 20, 8, 4, steveTex.GetPixels(28, 12, 8, 4));
        result.SetPixels(37, 4, 8, 12, steveTex.GetPixels(20, 0, 8, 12));
        result.SetPixels(36, 4, 1, 12, steveTex.GetPixels(20, 0, 1, 12));
        result.SetPixels(45, 4, 1, 12, steveTex.GetPixels(27, 0, 1, 12));
        // Columns 41 to 44 take source columns 7, 6, 5 and 4, mirroring the 4x4 block copied just
        // before them.
        result.SetPixels(37, 0, 4, 4, steveTex.GetPixels(4, 8, 4, 4));
        result.SetPixels(36, 0, 1, 4, steveTex.GetPixels(4, 8, 1, 4));
        result.SetPixels(41, 0, 1, 4, steveTex.GetPixels(7, 8, 1, 4));
        result.SetPixels(42, 0, 1, 4, steveTex.GetPixels(6, 8, 1, 4));
        result.SetPixels(43, 0, 1, 4, steveTex.GetPixels(5, 8, 1, 4));
        result.SetPixels(44, 0, 1, 4, steveTex.GetPixels(4, 8, 1, 4));
        result.SetPixels(45, 0, 1, 4, steveTex.GetPixels(4, 8, 1, 4));

        // Apply uploads the changed pixels to the GPU. Until it runs, the mesh would not show the
        // SetPixels results.
        result.Apply();
        result.filterMode = FilterMode.Point;

        return result;
    }
}
