/*
 * Runs the home and main screens of a picture-painting app from one scene component, exposed
 * through the static instance. At startup, InitListLibrary shows the category library cached in
 * PlayerPrefs and asks the server for a newer version. CheckVersion then either keeps the cache or
 * rebuilds it through AddItemsForLibraryFromJson, and AddNextItem adds further pages per category.
 * Opening a picture loads a color and a gray PNG into GameState and swaps the canvases.
 * Completion, rewarded-ad tool windows, reminder notifications and tutorials are handled here too,
 * sharing the library, the nextState page flag and currentActionWatchVideo. Start must create
 * PlayerData before RoyalMode or CheckVersion use it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using GoogleMobileAds.Api;
using Elronex.ZALVALIN.ScrollView.Lists;
using Elronex.ZALVALIN.Core;
using Amplitude;
using EasyMobile;
using Elronex.Core.Networks;
using Elronex.Core.Helpers;
using Elronex.Core.Utilities;
using Elronex.ZALVALIN.ScrollView.Grids;
using CyneMex.LocalizationModule;

public class GameController : BaseController
{
    public static GameController instance;

    public string NameApp;

    /// <summary>
    /// Each read has side effects: it first clears premium when the stored expiry has passed, then
    /// asks the purchase controller to recheck the subscription of the first listed product, and
    /// only then returns the premium flag. Reading it in several branches repeats that work each
    /// time.
    /// </summary>
    public bool RoyalMode
    {
        get
        {
            CheckExpiredTimeSub();
            Singleton<Elronex.Core.IAP.IAPController>.Instance.CheckActiveSubscription(InAppPurchasing.GetProduct(InAppPurchasing.GetAllIAPProducts()[0].Name));
            return PlayerData.IsPremiumAccount;
        }
    }

    /// <summary>
    /// Base address of the library server; the update request appends additionForUpdate, and page
    /// requests append each section's next link.
    /// </summary>
    [Header("Network Info")]
    [SerializeField]
    private string urlServer;
    [SerializeField]
    private string additionForUpdate;

    public PlayerData PlayerData;
    public bool UpdateLibraryComplete;

    private List<string> allItems = new List<string>();

    #region Camera Parameters
    [Space(10)]
    [Header("Phone Camera")]
    [SerializeField]
    private PhoneCamera phoneCamera;
    [SerializeField]
    private CameraMode cameraMode;
    /// <summary>
    /// Setting the mode reconfigures the phone camera at once when one is assigned, so toggling
    /// front and back goes through this setter rather than through the field.
    /// </summary>
    public CameraMode CameraMode
    {
        get { return cameraMode; }
        set
        {
            cameraMode = value;
            if (phoneCamera != null)
            {
                phoneCamera.SetupCamera(cameraMode);
            }
        }
    }
    #endregion

    public bool LibraryWithoutComplete;
    #region Containers
    [Header("Containers")]
    [SerializeField]
    private BasicScrollView myWorksLib;
    [SerializeField]
    private BasicScrollView creatLib;

    /// <summary>
    /// Counts GCTryClear calls; the 100th call unloads unused assets and resets it to zero.
    /// </summary>
    private int cg_count; // gc count
    /// <summary>
    /// Guards AddButtonCreate so the Create button is put into the created-items grid once.
    /// OnCreateTabClick and DeleteItemInMyWorks both count that button as one extra container
    /// entry.
    /// </summary>
    private bool onseButtonCreate;

    //for library
    private const string libraryKey = "Library";
    private const string libraryVersionKey = "VersionLibrary";
    private const string libraryLastElementKey = "LastElementKey";

    [Header("Pixel images settings")]
    [SerializeField]
    private List<LibraryItemInfo> StartItems;

    /// <summary>
    /// Working copy of the library: it is loaded from PlayerPrefs in UpdateLibrary, replaced
    /// wholesale by a full server reply, and extended section by section by page replies.
    /// SaveLibrary persists it after each change.
    /// </summary>
    [SerializeField]
    private Library library = new Library(); //for json
    [Header("Categories")]
    [SerializeField]
    private BasicListCategoryAdapter categoryAdapter;
    [SerializeField]
    private Sprite emptySprite;
    public List<CategoryViewInfo> ListCategories;
    //end library

    [Space]
    public RectTransform canvasTr;
    public Playfield board;
    public Slider slider;
    [SerializeField]
    private GameObject noWork;
    [SerializeField]
    private GameObject noCreateItems;
    public BasicScrollView CreatLib { get { return creatLib; } }
    public Image createImage;

    public GameObject canvasHome;
    public GameObject canvasMain;

    public GameObject mainScreenObjects;

    public GameObject createListItems;
    public Panel createScreen;
    public Panel createScreenEmptyFirst;
    public GameObject cameraScreen;
    public ImageCreateManager createManager;
    #endregion

    [Header("Button Tab")]
    [SerializeField]
    private Panel shareTab;

    [Header("Urls")]
    public string EULALink;
    public string PrivacyLink;
    public string License;

    [Header("Tutorial")]
    public bool UseTutorial = true;

    private float lastChangeTime = int.MinValue;

    [SerializeField]
    private GameObject filterDummy;

    #region Properties
    public Library Library { get { return library; } }

    public BasicListCategoryAdapter LibraryLib
    {
        get { return this.categoryAdapter; }
        set { this.categoryAdapter = value; }
    }
    #endregion

    /// <summary>
    /// The stored int becomes a bool: 0 or missing gives false and any other value gives true. The
    /// instance is set here so other components can reach it from their Start.
    /// </summary>
    void Awake()
    {
        LibraryWithoutComplete = Convert.ToBoolean(PlayerPrefs.GetInt("LibraryWithoutComplete", 0));
        instance = this;
        Application.targetFrameRate = 60;
    }

    protected override void Start()
    {
        base.Start();
        Singleton<Elronex.Core.Notification.NotificationController>.Instance.ClearAllDeliveredNotifications();
        // Created in Start, after base.Start, so RoyalMode and CheckVersion must not run earlier.
        // The argument 3 is passed through as given.
        PlayerData = new PlayerData(3);
    }

    /// <summary>
    /// The flag is cleared before the request starts; CheckVersion sets it again only for an "ok"
    /// reply. When a cached library exists, the lists are filled from it at once rather than
    /// waiting for the reply. Adapter entry i is paired with section i, which holds because
    /// UpdateCategories adds one category per section in section order.
    /// </summary>
    public void InitListLibrary()
    {
        this.UpdateLibraryComplete = false;
        this.UpdateLibrary();
        if (PlayerPrefs.HasKey(libraryKey))
        {
            UpdateCategories();

            for (int i = 0; i < categoryAdapter.Data.Count; i++)
            {
                this.AddItems(library.sections[i].items, categoryAdapter.Data[i].categories);
            }
        }
    }

    /// <summary>
    /// Builds one category model per library section in the same order. Color and sprite come from
    /// the first ListCategories entry with the same id; an id with no entry gets gray and
    /// emptySprite. For example, sections "a" and "b" with only "b" configured give a gray "a" and
    /// a styled "b".
    /// </summary>
    void UpdateCategories()
    {
        List<CategoryItemModel> categoryGrid = new List<CategoryItemModel>();
        for (int i = 0; i < library.sections.Count; i++)
        {
            string id = library.sections[i].id;
            Color c = Color.gray;
            Sprite s = emptySprite;
            for (int j = 0; j < ListCategories.Count; j++)
            {
                if (ListCategories[j].id == id)
                {
                    c = ListCategories[j].color;
                    s = ListCategories[j].sprite;
                    break;
                }
            }
            categoryGrid.Add(newCategoryItemModel(id, c, s));
        }

        // do not call AddCategories with empty list.
        // this will lead to FetchAnotherPage being triggered before layout is complete
        if (categoryGrid.Count > 0)
        {
            categoryAdapter.AddCategories(categoryGrid);
        }
    }

    CategoryItemModel newCategoryItemModel(string id, Color color, Sprite sprite)
    {
        CategoryItemModel categoryItemModel = new CategoryItemModel();
        categoryItemModel.categories = id;
        categoryItemModel.color = color;
        categoryItemModel.sprite = sprite;
        categoryItemModel.CategoryLibraryItemContainer = new List<LibraryContainerItemParameters>();
        return categoryItemModel;
    }

    #region InteractWithLibrary
    /// <summary>
    /// Returns 0 when no library or no server info has been loaded yet.
    /// </summary>
    public double NextTimeUpdate
    {
        get
        {
            if (library != null && library._info != null)
                return library._info.next_update_date;
            return 0;
        }
    }
    /// <summary>
    /// The busy indicator is shown here and turned off in CheckVersion for each kind of reply. The
    /// cached library is deserialized before the request, so the lists and a later reply work on
    /// the stored copy. The "v" parameter is added only when a version was stored before; without
    /// the key the request asks for the library with no version.
    /// </summary>
    public void UpdateLibrary()
    {
        Singleton<NCIndicatorManager>.Instance.Enable();
        library = Library.Deserialize(PlayerPrefs.GetString(libraryKey));
        int oldVersion = PlayerPrefs.GetInt(libraryVersionKey);
        string UpdateUrl = urlServer + additionForUpdate;
        if (PlayerPrefs.HasKey(libraryVersionKey))
        {
            UpdateUrl = UpdateUrl.AddParamForUrl("v", oldVersion);
        }
        StartCoroutine(WebRequest.InvokeUponDownloadWithReportCallback<Library>(CheckVersion, UpdateUrl));
    }
    private const string libraryUpdate = "update";
    private const string libraryOK = "ok";
    /// <summary>
    /// The parameter shadows the field: library is the server reply and this.library is the kept
    /// copy. Configuration from the reply is applied whatever the request result was. For a correct
    /// reply, "ok" marks the update complete, "update" clears the cache and loads the reply as a
    /// full library, and any other status is only logged.
    /// </summary>
    void CheckVersion(Library library, RequestCallback callback)
    {
        if (library != null && library._config != null)
        {
            PlayerData.SetGameConfiguration(library._config);
        }
        switch (callback)
        {
            case RequestCallback.Correct:
                {
                    Singleton<NCIndicatorManager>.Instance.Disable(RequestCallback.Correct);
                    if (library._info.status == libraryOK)
                    {
                        this.UpdateLibraryComplete = true;
                        break;
                    }
                    else if (library._info.status != libraryUpdate)
                    {
                        Debug.Log("Error status (or this status != ok, != update");
                        break;
                    }
                    // Clearing the cached sections and setting nextState to false makes
                    // AddItemsForLibraryFromJson take the full-replace branch. It also stops an
                    // in-flight page reply from being merged in page mode until AddNextItem sets
                    // the flag again.
                    ClearLibrary();
                    nextState = false;
                    AddItemsForLibraryFromJson(library);
                    SaveLibrary();
                    break;
                }
            case RequestCallback.Warning:
                {
                    Singleton<NCIndicatorManager>.Instance.Disable(callback);
                    break;
                }
            case RequestCallback.Error:
                {
                    Singleton<NCIndicatorManager>.Instance.Disable(callback);
                    break;
                }
        }
        // The next update date is copied from the reply into the kept library and saved even when
        // the status was "ok" or unknown. After a full replace both references point to the same
        // object, so the copy changes nothing there. The timer view then shows the new date.
        if (library != null && library._info != null)
        {
            this.library._info.next_update_date = library._info.next_update_date;
            SaveLibrary();
            timer.SetView();
        }
        // Runs for every request result, errors included, so the main panel is set up and every
        // list stops its fetching state whether or not the server answered.
        Singleton<WindowManager>.Instance.InitPanel("Main");

        TurnFetchingAll();
    }

    private void SaveLibrary()
    {
        library.SaveLibrary();
    }

    /// <summary>
    /// Keeps the section list but empties each section's items and resets the info. With no library
    /// at all it creates an empty one. The cached JSON is removed, so until the next save a restart
    /// finds no cached library.
    /// </summary>
    void ClearLibrary()
    {
        if (library != null)
        {
            library._info = new LibraryInfo();
            for (int i = 0; i < library.sections.Count; i++)
            {
                library.sections[i].items.Clear();
            }
        }
        else
        {
            library = new Library();
        }
        PlayerPrefs.DeleteKey(libraryKey);

    }

    [ContextMenu("Clear")]
    void Clear()
    {
        PlayerPrefs.DeleteKey(libraryKey);
        PlayerPrefs.DeleteKey(libraryVersionKey);
        PlayerPrefs.DeleteKey(libraryLastElementKey);
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// Selects the merge mode of AddItemsForLibraryFromJson: true appends a category page, false
    /// replaces the whole library.
    /// </summary>
    bool nextState;
    /// <summary>
    /// Does nothing when the category's section has no next link; an empty link marks the last
    /// page. The request URL is urlServer followed by that link, and the category name is handed to
    /// the callback so the page is merged into the right section.
    /// </summary>
    public IEnumerator AddNextItem(string category)
    {
        if (!string.IsNullOrEmpty(GetLibrarySection(library.sections, category).next))
        {
            nextState = true;
            // The page mode is set again as the reply arrives, since an update reply in between
            // clears it.
            yield return StartCoroutine(WebRequest.InvokeUponDownload<Library>((page, name) => { nextState = true; AddItemsForLibraryFromJson(page, name); }, urlServer + GetLibrarySection(library.sections, category).next, category));
        }
    }

    /// <summary>
    /// Linear search that returns the first section with the given id. It logs a warning and
    /// returns null when no id matches.
    /// </summary>
    private LibrarySection GetLibrarySection(List<LibrarySection> list, string name)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].id == name)
            {
                return list[i];
            }
        }
        Debug.LogWarning("Missing category");
        return null;
    }

    /// <summary>
    /// In page mode only the named category changes: its next link is taken from the page and the
    /// page's items are appended to both the stored section and the visible list. In full mode the
    /// reply becomes the library, the categories are rebuilt, and every section's items go to the
    /// lists. Both paths save the library afterwards.
    /// </summary>
    void AddItemsForLibraryFromJson(Library library, string category = null)
    {
        var pageSection = GetLibrarySection(library.sections, category);
        var thisSection = GetLibrarySection(this.library.sections, category);
        if (nextState)
        {
            // A page whose category an update has removed is dropped.
            if (thisSection == null) return;
            thisSection.next = pageSection.next;
            AddItemToHomeSection(pageSection, thisSection);
        }
        else
        {
            this.library = library;
            UpdateCategories();

            for (int i = 0; i < library.sections.Count; i++)
            {
                AddItemToHomeSection(library.sections[i]);
            }
        }
        SaveLibrary();
    }

    /// <summary>
    /// Turns a section's items into one batch of list entries. The passed section's countItem is
    /// raised once per item and each item's order is reset to 0. When a stored section is given, as
    /// in page mode, the items are appended to it so the cache holds every page fetched so far.
    /// </summary>
    void AddItemToHomeSection(LibrarySection section, LibrarySection thisSection = null)
    {
        string category = section.id;
        List<LibraryContainerItemParameters> params_ = new List<LibraryContainerItemParameters>();
        var items = section.items;
        for (int j = 0; j < items.Count; j++)
        {
            section.countItem++;
            items[j].order = 0;
            if (thisSection != null)
            {
                thisSection.items.Add(items[j]);
            }
            var parameters = new LibraryContainerItemParameters()
            {
                ItemInfo = items[j],
                ItemName = items[j].id,
                royalItem = items[j].royal
            };
            params_.Add(parameters);
        }
        AddItemToHome(params_, category);
    }

    /// <summary>
    /// Builds list entries from cached items without changing them. It is used when the cache is
    /// shown before the server replies.
    /// </summary>
    void AddItems(List<LibraryItemInfo> list, string category)
    {
        List<LibraryContainerItemParameters> params_ = new List<LibraryContainerItemParameters>();
        foreach (var item in list)
        {
            var parameters = new LibraryContainerItemParameters()
            {
                ItemInfo = item,
                ItemName = item.id,
                royalItem = item.royal
            };

            params_.Add(parameters);
        }

        AddItemToHome(params_, category);
    }

    void AddButtonCreate()
    {
        LibraryContainerItemParameters parameters = new LibraryContainerItemParameters()
        {
            OnCreateButton = true
        };
        creatLib.AddItem(parameters);
    }

    /// <summary>
    /// Raised with the category name after its items reach the adapter, so listeners can refresh
    /// that category.
    /// </summary>
    public event Action<string> onForceApplyData;
    void AddItemToHome(List<LibraryContainerItemParameters> items, string categories)
    {
        categoryAdapter.AddItemsAt(categories, items);
        if(onForceApplyData != null)
            onForceApplyData(categories);
    }

    #endregion

    #region MyWork
    public event Action<bool> onFetching;
    /// <summary>
    /// Tells listeners that fetching stopped and clears Fetching on the list of the item prefab
    /// component referenced by the adapter's parameters.
    /// </summary>
    public void TurnFetchingAll()
    {
        if (onFetching != null)
            onFetching(false);
        categoryAdapter.Parameters.itemPrefab.GetComponent<CategoryItem>().list.Fetching = false;
    }

    private List<LibraryItemInfo> GetLibraryItems(string data)
    {
        var jsonFormat = JsonUtility.FromJson<LibraryItemsInfo>(data);
        return jsonFormat.items;
    }

    private const string ppMyWorkItemsKey = "mywork_items";
    public const string ppMyCreateItemsKey = "mycreate_items";
    /// <summary>
    /// Names in the my-works preference are '|' separated, with new entries at the end. Only names
    /// not yet shown are added, to the top of the grid, since reopening a shown picture moves it to
    /// the end. With 3 shown and 5 stored, the 2 others are added.
    /// </summary>
    public void OnMyWorkClick()
    {
        // With 3 pictures shown and 3 names stored, the counts match and nothing is added.
        List<string> ctns = CUtils.BuildListFromString<string>(PlayerPrefs.GetString(ppMyWorkItemsKey), '|');
        bool isEmpty = ctns.Count == 0;
        noWork.SetActive(isEmpty);
        if (isEmpty) return;
        if (myWorksLib.LibraryItemContainer.Count != ctns.Count)
        {
            List<LibraryContainerItemParameters> libParameters = new List<LibraryContainerItemParameters>();
            for (int i = 0; i < ctns.Count; i++)
            {
                // Names already in the grid are skipped, so entries that were moved to the top in
                // CheckItemInMyWorks are not duplicated.
                if (myWorksLib.LibraryItemContainer.List.Exists(p => p.ItemName == ctns[i])) continue;
                LibraryContainerItemParameters parameters = new LibraryContainerItemParameters()
                {
                    ItemName = ctns[i]
                };
                libParameters.Add(parameters);
            }
            myWorksLib.AddItemsToTop(libParameters);
        }
    }

    /// <summary>
    /// Unloading on every call would stall each time; with the counter, only one call in a hundred
    /// pays for Resources.UnloadUnusedAssets.
    /// </summary>
    public void GCTryClear()
    {
        cg_count++;
        if (cg_count > 99)
        {
            Resources.UnloadUnusedAssets();
            cg_count = 0;
        }
    }

    public void OnCreateTabClick()
    {
        // Names are '|' separated in the order they were created.
        List<string> ctns = CUtils.BuildListFromString<string>(PlayerPrefs.GetString(ppMyCreateItemsKey), '|');

        if (!onseButtonCreate)
        {
            onseButtonCreate = true;
            AddButtonCreate();
        }
        bool isEmpty = ctns.Count == 0;
        noCreateItems.SetActive(isEmpty);
        // With no created pictures, the whole grid, Create button included, is hidden and the
        // empty notice is shown.
        creatLib.gameObject.SetActive(!isEmpty);
        if (isEmpty) return;
        // The container holds the Create button plus the shown names, so Count - 1 is the number
        // of names shown. The loop starts there and appends only the names past them. For example,
        // with the button and 2 pictures shown (Count 3) and 5 stored names, i runs from 2 to 4
        // and 3 entries are added at the end.
        if (creatLib.LibraryItemContainer.Count - 1 != ctns.Count) // have a "Create" button
        {
            List<LibraryContainerItemParameters> libParameters = new List<LibraryContainerItemParameters>();
            for (int i = creatLib.LibraryItemContainer.Count - 1; i < ctns.Count; i++)
            {
                LibraryContainerItemParameters parameters = new LibraryContainerItemParameters()
                {
                    ItemName = ctns[i],
                    isItemCreated = true
                };
                libParameters.Add(parameters);
            }
            creatLib.AddItems(libParameters);
        }
    }

    public void OnCreateButtonClick()
    {
        Singleton<SoundManager>.Instance.PlayButton();

        // The gallery picker is started through Timer.Schedule with zero delay rather than inline,
        // after the click sound has started.
        Timer.Schedule(this, 0f, () =>
        {
            PickGalleryImage(-1);
        });
    }

    public void OnOpenGallery()
    {
        PickGalleryImage(-1);
    }

    // Take Shot
    public void OnTakeShot()
    {
        // The shot goes straight into the image creator. The camera screen is hidden and the
        // create screen shown directly, without going through WindowManager.
        Texture2D tempTexture = phoneCamera.TakeShot();
        cameraScreen.SetActive(false);
        createScreen.gameObject.SetActive(true);
        createManager.LoadImage(tempTexture);
    }

    // Change on Back or Front camera
    public void OnChangeCameraOrientation()
    {
        // Only toggles while the camera is running. The CameraMode property is assigned rather
        // than the field, so its setter reconfigures the phone camera.
        if (phoneCamera.IsActive)
        {
            if (phoneCamera.CurrentMode == CameraMode.BackCamera)
            {
                CameraMode = CameraMode.FrontCamera;
            }
            else
            {
                CameraMode = CameraMode.BackCamera;
            }
        }
    }

    public void OnBackFromCreateScreen()
    {
        Singleton<WindowManager>.Instance.OpenPanel(createScreen.name);
    }

    public void OnBackFromCameraScreen()
    {
        if (phoneCamera != null)
        {
            phoneCamera.DisableCamera();
        }
    }

    #endregion

    #region Chose library item
    /// <summary>
    /// The picker is limited to PNG images. The callback handles a null path by doing nothing; a
    /// file that cannot be loaded gives a 1.5 second toast. The create screen opens only after a
    /// texture has loaded.
    /// </summary>
    void PickGalleryImage(int maxSize)
    {
        NativeGallery.GetImageFromGallery((path) =>
        {
            Debug.Log("Image path: " + path);
            if (path != null)
            {
                Texture2D texture = NativeGallery.LoadImageAtPath(path, maxSize, false);
                if (texture == null)
                {
                    Debug.Log("Couldn't load texture from " + path);
                    Singleton<ToastManager>.Instance.ShowMessage("Couldn't load texture", 1.5f);
                    return;
                }
                Singleton<WindowManager>.Instance.OpenPanel(createScreen.name);
                createManager.LoadImage(texture);
            }
        }, "Select an image", "image/png", maxSize);
    }

    /// <summary>
    /// With checkItemInLibrary, the id must be found in the category lists, a royal item is refused
    /// unless RoyalMode is on, and a picture whose stored status is "complete" is not reopened.
    /// Without the check, any id with both files on disk opens. Both the color and the gray PNG
    /// must load. preloadData only fills GameState and stays on the current screen.
    /// </summary>
    public void OnLibraryItemClicked(string id, bool checkItemInLibrary = false, bool royalItem = false, bool preloadData = false)
    {
        LibraryContainerItemParameters parameters = null;
        if (checkItemInLibrary)
        {
            parameters = this.CheckLibraryItemsInGallery(id);
            // Reading RoyalMode here rechecks expiry and subscription before a royal item is
            // refused.
            if (parameters != null && parameters.royalItem && !GameController.instance.RoyalMode) return;
        }
        if (parameters != null || !checkItemInLibrary)
        {
            if (PlayerPrefs.GetString("item_status_" + id, "none") != "complete" || !checkItemInLibrary) // pictures not completed
            {
                Texture2D tempColorTex = this.PicturesFromLocal(imageFilePath(id));
                Texture2D tempGrayTex = this.PicturesFromLocal(imageFilePath(id, false));

                if (tempColorTex != null && tempGrayTex != null)
                {
                    if (!preloadData)
                        LoadLibraryItem(tempColorTex, tempGrayTex, id, royalItem);
                    else SetInfoAboutCurrentItem(tempColorTex, tempGrayTex, id, royalItem);
                }
                else
                {
                    Debug.Log("Not found gray or color image for pictures");
                }
            }

            else
            {
                Debug.Log("Pictures Completed");
            }
        }
        else
        {
            Debug.Log("Pictures not found in Gallery");
        }
    }

    /// <summary>
    /// Fills the same GameState fields as LoadLibraryItem but does not change screens;
    /// ShowLibraryItem switches later.
    /// </summary>
    public void SetInfoAboutCurrentItem(Texture2D colorImage, Texture2D grayImage, string name, bool royal = false)
    {
        GameState.colorImage = colorImage;
        GameState.grayImage = grayImage;
        GameState.libraryItemName = name;
        GameState.royalItem = royal;
    }

    public void ShowLibraryItem()
    {
        GotoMainScreen();
    }

    /// <summary>
    /// Searches every category's container by item name and returns the first match, or null when
    /// no category holds the id.
    /// </summary>
    private LibraryContainerItemParameters CheckLibraryItemsInGallery(string id)
    {
        foreach (var categoryItemModel in categoryAdapter.Data)
        {
            foreach (var itemParameters in categoryItemModel.CategoryLibraryItemContainer)
            {
                if (itemParameters.ItemName == id)
                {
                    return itemParameters;
                }
            }
        }
        return null;
    }


    /// <summary>
    /// Returns null when the file is missing or not an image. The 0×0 texture is resized by
    /// LoadImage to the PNG's size.
    /// </summary>
    Texture2D PicturesFromLocal(string localPath)
    {
        if (File.Exists(localPath))
        {
            byte[] fileData = File.ReadAllBytes(localPath);
            Texture2D tempTex = new Texture2D(0, 0, TextureFormat.RGBA32, false);
            if (tempTex.LoadImage(fileData))
            {
                // Point filtering keeps each pixel a hard-edged block when the texture is scaled
                // up.
                tempTex.filterMode = FilterMode.Point; //point
                return tempTex;
            }
        }
        return null;
    }

    /// <summary>
    /// For an id "cat", the color file is persistentDataPath/colorImage_cat.png and the gray file
    /// is persistentDataPath/grayImage_cat.png.
    /// </summary>
    string imageFilePath(string name, bool color = true)
    {
        return Path.Combine(Application.persistentDataPath, imageFileName(name, color));
    }

    string imageFileName(string name, bool color = true)
    {
        return (color ? "colorImage_" : "grayImage_") + name + ".png";
    }

    //LoadColoringPages

    public void LoadLibraryItem(Texture2D colorImage, Texture2D grayImage, string name, bool royal = false)
    {
        GameState.colorImage = colorImage;
        GameState.grayImage = grayImage;
        GameState.libraryItemName = name;
        GameState.royalItem = royal;
        GotoMainScreen();
    }
    #endregion

    #region MyWork and Create functions

    /// <summary>
    /// The two orders are opposite: the visible grid keeps the most recent picture at index 0,
    /// while the stored list keeps it at the end, matching OnMyWorkClick adding unseen names to the
    /// top. For example, stored "a|b|c" becomes "b|c|a" when "a" is opened, and "a" moves to the
    /// first grid slot. A name not in the stored list leaves both unchanged.
    /// </summary>
    public void CheckItemInMyWorks(string itemName)
    {
        // put the last used item to the left side of the grid
        List<string> ctns = CUtils.BuildListFromString<string>(PlayerPrefs.GetString(ppMyWorkItemsKey), '|');
        if (ctns.Contains(itemName))
        {
            // move on scroll list screen
            for (int i = 0; i < myWorksLib.LibraryItemContainer.Count; i++)
            {
                if (myWorksLib.LibraryItemContainer.List[i].ItemName == itemName)
                {
                    myWorksLib.MoveItemToNewIndex(myWorksLib.LibraryItemContainer.List[i], 0);
                }
            }

            // move on not visible list (playerpref)
            ctns.MoveItemByIndexToNewIndex(ctns.IndexOf(itemName), ctns.Count - 1);

            // move item to the last element
            PlayerPrefs.SetString(ppMyWorkItemsKey, CUtils.BuildStringFromCollection(ctns, '|'));
        }
    }

    /// <summary>
    /// Removes the picture by name from both grids and both stored lists, wherever it appears.
    /// </summary>
    public void DeleteItemInMyWorks(LibraryItem item)
    {
        List<string> ctns = CUtils.BuildListFromString<string>(PlayerPrefs.GetString(ppMyWorkItemsKey), '|');
        string currentItemName = item.Info.ItemName;
        if (ctns.Contains(currentItemName))
        {
            // move on scroll list screen
            for (int i = 0; i < myWorksLib.LibraryItemContainer.Count; i++)
            {
                if (myWorksLib.LibraryItemContainer.List[i].ItemName == currentItemName)
                {
                    myWorksLib.RemoveItem(myWorksLib.LibraryItemContainer.List[i]);
                }
            }

            // move on not visible list (playerpref)
            ctns.Remove(currentItemName);

            // move item to the last element
            PlayerPrefs.SetString(ppMyWorkItemsKey, CUtils.BuildStringFromCollection(ctns, '|'));
        }

        List<string> crs = CUtils.BuildListFromString<string>(PlayerPrefs.GetString(ppMyCreateItemsKey), '|');
        if (crs.Contains(currentItemName))
        {
            // move on scroll list screen
            for (int i = 0; i < creatLib.LibraryItemContainer.Count; i++)
            {
                if (creatLib.LibraryItemContainer.List[i].ItemName == currentItemName)
                {
                    creatLib.RemoveItem(creatLib.LibraryItemContainer.List[i]);
                }
            }

            // move on not visible list (playerpref)
            crs.Remove(currentItemName);

            // move item to the last element
            PlayerPrefs.SetString(ppMyCreateItemsKey, CUtils.BuildStringFromCollection(crs, '|'));
        }

        noWork.SetActive(myWorksLib.LibraryItemContainer.Count == 0);
        // Count 1 means only the Create button is left, so the empty notice is shown.
        noCreateItems.SetActive(creatLib.LibraryItemContainer.Count == 1);
    }
    #endregion
    #region Goto Screen

    public void CreateFilterPool()
    {
    }

    /// <summary>
    /// For a picture not yet complete, an ad is shown and pending reminders are cancelled, because
    /// the player is back on that picture. The banner is shown, the status bar hidden, the camera
    /// stopped and the filter pool prepared before the deferred step swaps the canvases.
    /// </summary>
    public void GotoMainScreen()
    {
        if (PlayerPrefs.GetString("item_status_" + GameState.libraryItemName, "none") != "complete")
        {
            Singleton<AdsManager>.Instance.ShowSampleAds();
            CancelPendingNotificationUnfinishedPictures();
        }
        Singleton<AdsManager>.Instance.ShowBanner(true);
        Singleton<StatusBarController>.Instance.Show(false);
        if (phoneCamera != null)
        {
            phoneCamera.DisableCamera();
        }
        Singleton<FilterManager>.Instance.InitPool();

        Timer.Schedule(this, 0f, () =>
        {
            // The filter overlay is active only for a completed picture. The tutorial starts only
            // when enabled and on the first play.
            filterDummy.SetActive(PlayerPrefs.GetString("item_status_" + GameState.libraryItemName, "none") == "complete");
            canvasHome.SetActive(false);
            canvasMain.SetActive(true);
            mainScreenObjects.SetActive(true);
            if (UseTutorial && PlayerData.IsFirstTimePlaying) StartTutorial(TutorialType.GeneralMechanics);
        });
    }

    /// <summary>
    /// For a completed picture, an ad is shown and completion events carrying the picture id are
    /// sent; otherwise reminders are scheduled for it. Progress is saved before the canvases swap
    /// back to home.
    /// </summary>
    public void OnMainBackClick()
    {
        RemoveTutorial();
        if (PlayerPrefs.GetString("item_status_" + GameState.libraryItemName, "none") == "complete")
        {
            Singleton<AdsManager>.Instance.ShowSampleAds();
            Dictionary<string, object> eventWithPicId = new Dictionary<string, object>();
            eventWithPicId.Add("id", GameState.libraryItemName);
            Singleton<AnalyticsManager>.Instance.SendEventToAmplitude(AmplitudeEvents.picture_completed, eventWithPicId);

            Dictionary<string, string> eventPicId = new Dictionary<string, string>();
            eventPicId.Add("id", GameState.libraryItemName);
            Singleton<AnalyticsManager>.Instance.SendEventToAppsflyer(AppsFlyerEvents.picture_completed, eventPicId);
        }
        else
        {
            SetNotificationUnfinishedPictures(GameState.libraryItemName);
        }
        Singleton<AdsManager>.Instance.ShowBanner(true);
        Singleton<StatusBarController>.Instance.Show(true);
        board.SaveProgress();
        canvasHome.SetActive(true);
        canvasMain.SetActive(false);
        mainScreenObjects.SetActive(false);
        // When the share tab was opened directly by OnComplete, the board state is kept; the flag
        // is cleared so the next return resets normally.
        if (!IsOpenFilterStateWithShare)
            board.ResetVariables();
        IsOpenFilterStateWithShare = false;
        FilterReset();

        Singleton<WindowManager>.Instance.ReturnToTabIndex(0);
        Singleton<WindowManager>.Instance.ChangeIndexCurrentKeyPairForPanel(createScreenEmptyFirst, 0);
    }

    /// <summary>
    /// Cancels the earlier reminders and then schedules five, with ids 1 to 5 matching
    /// CancelPendingNotificationUnfinishedPictures. Between 10:00 and 21:59 local time, the delays
    /// are 1, 3, 8, 32 and 56 hours. Otherwise they run to the next 12:00, 15:00 and 20:00, plus 24
    /// and 48 hours on the last. For example, at 23:30 the delays are 12h30, 15h30, 20h30, 44h30
    /// and 68h30.
    /// </summary>
    private void SetNotificationUnfinishedPictures(string index)
    {
        CancelPendingNotificationUnfinishedPictures();
        TimeSpan noonSpan = CalculateTimespanFromTime(12, 0, 0);
        TimeSpan afternoonSpan = CalculateTimespanFromTime(15, 0, 0);
        TimeSpan eveningSpan = CalculateTimespanFromTime(20, 0, 0);
        bool validTime = NowIsValidTime();

        var firstTime = new Elronex.Core.Notification.NotificationTime()
        {
            hasExactTime = false,
            hours = validTime ? 1 : noonSpan.Hours,
            minutes = validTime ? 0 : noonSpan.Minutes,
            seconds = validTime ? 0 : noonSpan.Seconds
        };
        var secondTime = new Elronex.Core.Notification.NotificationTime()
        {
            hasExactTime = false,
            hours = validTime ? 3 : afternoonSpan.Hours,
            minutes = validTime ? 0 : afternoonSpan.Minutes,
            seconds = validTime ? 0 : afternoonSpan.Seconds
        };
        var thirdTime = new Elronex.Core.Notification.NotificationTime()
        {
            hasExactTime = false,
            hours = validTime ? 8 : eveningSpan.Hours,
            minutes = validTime ? 0 : eveningSpan.Minutes,
            seconds = validTime ? 0 : eveningSpan.Seconds
        };
        // The later reminders reuse the third delay and add whole days; the hours are not wrapped,
        // so the field can exceed 23.
        var nextDayTime = new Elronex.Core.Notification.NotificationTime()
        {
            hasExactTime = false,
            hours = thirdTime.hours + 24,
            minutes = thirdTime.minutes,
            seconds = thirdTime.seconds
        };
        var secondDayTime = new Elronex.Core.Notification.NotificationTime()
        {
            hasExactTime = false,
            hours = thirdTime.hours + 48,
            minutes = thirdTime.minutes,
            seconds = thirdTime.seconds
        };

        var times = new[] { firstTime, secondTime, thirdTime, nextDayTime, secondDayTime };
        for (int i = 0; i < times.Length; i++)
        {
            // Random.Range with ints excludes the upper bound, so the key ends in 1, 2, 3 or 4.
            // The key is localized when the notification is built.
            string body = "Notification_Waiting_" + UnityEngine.Random.Range(1, 5);
            Singleton<Elronex.Core.Notification.NotificationController>.Instance.SetNotification(CreateInstanceUnfinishedNotification(i + 1, index, times[i], body, "Notification_ComeBack"));
        }
    }

    /// <summary>
    /// Splits the seconds until the next local occurrence of the given time into hours, minutes and
    /// seconds. For example, at 23:30 the target 12:00 gives 45000 seconds, which becomes 12, 30
    /// and 0.
    /// </summary>
    private TimeSpan CalculateTimespanFromTime(int hours, int minutes, int seconds)
    {
        int delay = Delay(hours * 60 * 60 + minutes * 60 + seconds);
        return new TimeSpan(delay / 3600, delay % 3600 / 60, delay % 60);
    }

    /// <summary>
    /// Both values are seconds since local midnight. A target later today gives the plain
    /// difference, and a target that has passed today, or equals the current time, gives the wait
    /// until tomorrow, so the result is 1 to 86400. At 23:30 (84600) with a target of 12:00
    /// (43200), the result is 86400 - 84600 + 43200 = 45000.
    /// </summary>
    private int Delay(int time)
    {
        DateTime now = DateTime.Now;
        int currentSeconds = now.Hour * 60 * 60 + now.Minute * 60 + now.Second;
        if (currentSeconds < time)
            return time - currentSeconds;
        return 86400 - currentSeconds + time;
    }

    /// <summary>
    /// The picture name is stored under "OpenPictures" in the notification's user info. The id gets
    /// the "_unfinished_pictures" suffix so the cancel loop can find it, and the notification does
    /// not repeat.
    /// </summary>
    private Elronex.Core.Notification.Notifications.Notification CreateInstanceUnfinishedNotification(int id, string index, Elronex.Core.Notification.NotificationTime time, string body, string title)
    {
        Dictionary<string, object> userInfo = new Dictionary<string, object>();
        userInfo.Add("OpenPictures", index);
        NotificationContent content = new NotificationContent()
        {
            userInfo = userInfo,
            body = LocalizationManager.Instance.GetLocalizedLine(body),
            title = LocalizationManager.Instance.GetLocalizedLine(title)
        };
        return Singleton<Elronex.Core.Notification.NotificationController>.Instance.CreateNotification(id + "_unfinished_pictures", time, content, NotificationRepeat.None);
    }

    /// <summary>
    /// True for hours 10 to 21 only.
    /// </summary>
    private bool NowIsValidTime()
    {
        int hour = DateTime.Now.Hour;
        return hour < 22 && hour > 9;
    }

    /// <summary>
    /// Covers ids 1 to 5, the five reminders SetNotificationUnfinishedPictures schedules.
    /// </summary>
    private void CancelPendingNotificationUnfinishedPictures()
    {
        for (int i = 1; i < 6; i++)
        {
            Singleton<Elronex.Core.Notification.NotificationController>.Instance.CancelNotification(i + "_unfinished_pictures");
        }
    }

    /// <summary>
    /// Set by OnComplete when a completed picture goes straight to the share tab, and read and
    /// cleared in OnMainBackClick to decide whether the board is reset.
    /// </summary>
    [HideInInspector]
    public bool IsOpenFilterStateWithShare;

    /// <summary>
    /// The pool is removed first; list positions are then refreshed only when the filter list has
    /// data.
    /// </summary>
    private void FilterReset()
    {
        Singleton<FilterManager>.Instance.RemovePool();

        if (Singleton<FilterManager>.Instance != null &&
            Singleton<FilterManager>.Instance.ListFilters != null &&
            Singleton<FilterManager>.Instance.ListFilters.Data != null &&
            Singleton<FilterManager>.Instance.ListFilters.Data.Count > 0)
        {
            Singleton<FilterManager>.Instance.ListFilters.UpdatePositionsItems();
        }
    }

    #endregion

    /// <summary>
    /// After the delay the progress slider is hidden. When notOpenDialog is set and the picture is
    /// complete, the share tab opens directly and the flag keeps the board on return; in every
    /// other case the congratulation dialog is shown.
    /// </summary>
    public void OnComplete(float delay, bool notOpenDialog)
    {
        Timer.Schedule(this, delay, () =>
        {
            slider.gameObject.SetActive(false);
            if (notOpenDialog)
            {
                if (PlayerPrefs.GetString("item_status_" + GameState.libraryItemName, "none") == "complete")
                {
                    OpenShareTab();
                    IsOpenFilterStateWithShare = true;
                }
                else
                    OpenCompleteGame();
            }
            else
                OpenCompleteGame();
        });
    }

    /// <summary>
    /// The library list is refreshed first, then a four-part dialog is built: icon, title,
    /// suggestion text and a Share button that calls OpenShareTab.
    /// </summary>
    public void OpenCompleteGame()
    {
        LibraryLib.ForceUpdateList();

        List<DialogWindowElementContainerInfo> elements = new List<DialogWindowElementContainerInfo>();
        elements.Add(new DialogWindowElementContainerInfo()
        {
            type = TypesWindowElementContainer.Image,
            image = Singleton<DialogWindow>.Instance.CompleteIcon,
            template = Singleton<DialogWindow>.Instance.TemplateImage1
        });

        elements.Add(new DialogWindowElementContainerInfo()
        {
            type = TypesWindowElementContainer.Text,
            texts = new List<string>()
            {
                LocalizationManager.Instance.GetLocalizedLine("Congratulations")
            },
            template = Singleton<DialogWindow>.Instance.TemplateTextLabel
        });

        elements.Add(new DialogWindowElementContainerInfo()
        {
            type = TypesWindowElementContainer.Text,
            texts = new List<string>()
            {
                LocalizationManager.Instance.GetLocalizedLine("ShareSuggest")
            }
        });

        elements.Add(new DialogWindowElementContainerInfo()
        {
            type = TypesWindowElementContainer.Button,
            texts = new List<string>()
            {
               LocalizationManager.Instance.GetLocalizedLine("Share")
            },
            action = OpenShareTab
        });
        Singleton<DialogWindow>.Instance.ShowWindow(elements);
    }

    /// <summary>
    /// Maps each brush to its offer window; a brush type not listed shows nothing.
    /// </summary>
    public void ShowAdToolWindow(Playfield.BrushType type, Action afterVideoCallback)
    {
        switch (type)
        {
            case Playfield.BrushType.Default:
                ShowGetToolsWindow(afterVideoCallback);
                break;
            case Playfield.BrushType.Filler:
                ShowGetMagicWandWindow(afterVideoCallback);
                break;
            case Playfield.BrushType.Splasher:
                ShowGetBombWindow(afterVideoCallback);
                break;
            case Playfield.BrushType.Finder:
                ShowGetFinderWindow(afterVideoCallback);
                break;
        }
    }

    /// <summary>
    /// The callback is stored for WatchVideo, which runs it after a rewarded video. The localized
    /// line is split on '|': parts 0 and 1 label the video button, and parts 2 and 3 the
    /// subscription button, which appears only without RoyalMode.
    /// </summary>
    public void ShowGetToolsWindow(Action callbackActionAfterWatchVideo)
    {
        currentActionWatchVideo = callbackActionAfterWatchVideo;

        List<DialogWindowElementContainerInfo> elements = new List<DialogWindowElementContainerInfo>();

        string buttonLablesAndIcons = LocalizationManager.Instance.GetLocalizedLine("DW_ToolsPack");
        var platelabels = buttonLablesAndIcons.SplitTrim('|');

        elements.Add(new DialogWindowElementContainerInfo()
        {
            type = TypesWindowElementContainer.Image,
            image = Singleton<DialogWindow>.Instance.ConsTools
        });

        elements.Add(new DialogWindowElementContainerInfo()
        {
            type = TypesWindowElementContainer.Button,
            texts = new List<string>()
            {
                platelabels[0],
                platelabels[1]
            },
            image = Singleton<DialogWindow>.Instance.WatchVideo,
            action = WatchVideo,
            loadingCallbacker = Singleton<AdsManager>.Instance,
            actionAtEndOfWindowСlosing = false,
            template = Singleton<DialogWindow>.Instance.TemplateButton1
        });

        if (!RoyalMode)
        {
            elements.Add(new DialogWindowElementContainerInfo()
            {
                type = TypesWindowElementContainer.Button,
                texts = new List<string>()
                {
                    platelabels[2],
                    platelabels[3]
                },
                image = Singleton<DialogWindow>.Instance.CrownRoyal,
                action = Subscription,
                actionAtEndOfWindowСlosing = false
            });
        }

        Singleton<DialogWindow>.Instance.ShowWindow(elements);
    }

    /// <summary>
    /// The localized template has TOOLNAME and TOOLAMOUNT replaced, then is split on '|'. For the
    /// bomb with amount 2, TOOLAMOUNT becomes "2". Parts 0 to 5 serve as title, text, two
    /// video-button labels and two subscription-button labels.
    /// </summary>
    private string[] GetLocalizedToolLines(string toolKey, int toolAmount)
    {
        string templateString = LocalizationManager.Instance.GetLocalizedLine("DW_ToolWindow");
        string itemName = LocalizationManager.Instance.GetLocalizedLine(toolKey);

        StringBuilder sb = new StringBuilder(templateString);
        sb.Replace("TOOLNAME", itemName);
        sb.Replace("TOOLAMOUNT", toolAmount.ToString());
        return sb.ToString().SplitTrim('|');
    }

    private List<DialogWindowElementContainerInfo> PopulateToolTemplate(string toolKey, int toolAmount)
    {
        string[] lines = GetLocalizedToolLines(toolKey, toolAmount);

        List<DialogWindowElementContainerInfo> elements = new List<DialogWindowElementContainerInfo>();

        Sprite img;
        // Picks the image for the tool; an unknown key falls back to the bomb image.
        switch (toolKey)
        {
            case "Tool_ColorBomb":
                img = Singleton<DialogWindow>.Instance.ConsBomb;
                break;
            case "Tool_MagicWand":
                img = Singleton<DialogWindow>.Instance.ConsMagicWand;
                break;
            case "Tool_Tips":
                img = Singleton<DialogWindow>.Instance.ConsLamp;
                break;
            default:
                img = Singleton<DialogWindow>.Instance.ConsBomb;
                break;
        }
        elements.Add(new DialogWindowElementContainerInfo()
        {
            type = TypesWindowElementContainer.Image,
            image = img,
            template = Singleton<DialogWindow>.Instance.TemplateWatchVideoForCons
        });

        elements.Add(new DialogWindowElementContainerInfo()
        {
            type = TypesWindowElementContainer.Text,
            texts = new List<string>()
            {
                lines[0]
            },
            template = Singleton<DialogWindow>.Instance.TemplateTextLabelCons
        });

        elements.Add(new DialogWindowElementContainerInfo()
        {
            type = TypesWindowElementContainer.Text,
            texts = new List<string>()
            {
                lines[1]
            },
            template = Singleton<DialogWindow>.Instance.TemplateTextCons
        });

        elements.Add(new DialogWindowElementContainerInfo()
        {
            type = TypesWindowElementContainer.Button,
            texts = new List<string>()
            {
                lines[2],
                lines[3]
            },
            image = Singleton<DialogWindow>.Instance.WatchVideo,
            action = WatchVideo,
            loadingCallbacker = Singleton<AdsManager>.Instance,
            actionAtEndOfWindowСlosing = false,
            template = Singleton<DialogWindow>.Instance.TemplateButton1
        });


        // Parts 4 and 5 are read only when the subscription button is added, that is, without
        // RoyalMode.
        if (!RoyalMode)
        {
            elements.Add(new DialogWindowElementContainerInfo()
            {
                type = TypesWindowElementContainer.Button,
                texts = new List<string>()
                {
                    lines[4],
                    lines[5]
                },
                image = Singleton<DialogWindow>.Instance.CrownRoyal,
                action = Subscription,
                actionAtEndOfWindowСlosing = false
            });
        }
        return elements;
    }

    /// <summary>
    /// The amount, 2 here, only fills the window text.
    /// </summary>
    public void ShowGetBombWindow(Action callbackActionAfterWatchVideo)
    {
        currentActionWatchVideo = callbackActionAfterWatchVideo;
        var elements = PopulateToolTemplate("Tool_ColorBomb", 2);
        Singleton<DialogWindow>.Instance.ShowWindow(elements);
    }

    public void ShowGetMagicWandWindow(Action callbackActionAfterWatchVideo)
    {
        currentActionWatchVideo = callbackActionAfterWatchVideo;
        var elements = PopulateToolTemplate("Tool_MagicWand", 2);
        Singleton<DialogWindow>.Instance.ShowWindow(elements);
    }

    public void ShowGetFinderWindow(Action callbackActionAfterWatchVideo)
    {
        currentActionWatchVideo = callbackActionAfterWatchVideo;
        var elements = PopulateToolTemplate("Tool_Tips", 4);
        Singleton<DialogWindow>.Instance.ShowWindow(elements);
    }

    /// <summary>
    /// One callback slot shared by every tool window, so the window opened last decides what a
    /// finished video grants.
    /// </summary>
    Action currentActionWatchVideo;
    public void WatchVideo()
    {
        Singleton<AdsManager>.Instance.showRewardedVideo(currentActionWatchVideo);
    }

    public void Subscription()
    {
        Singleton<WindowManager>.Instance.OpenPanel("RoyalTab");
    }

    public void OpenShareTab()
    {
        Singleton<FilterManager>.Instance.StartImage();
        Singleton<WindowManager>.Instance.OpenPanel(shareTab);
    }

    /// <summary>
    /// Appends the name to the '|' separated "royal_items_ads" list once; a name already present
    /// leaves the list unchanged.
    /// </summary>
    public void AddItemToLibraryUnlockAds(string itemName)
    {
        List<string> ctns = CUtils.BuildListFromString<string>(PlayerPrefs.GetString("royal_items_ads"), '|');
        if (!ctns.Contains(itemName))
        {
            ctns.Add(itemName);
            PlayerPrefs.SetString("royal_items_ads", CUtils.BuildStringFromCollection(ctns, '|'));
        }
    }

    int selectMusicIndex;

    [SerializeField]
    TutorialPanel tutorialPrefab;

    [SerializeField]
    TutorialSequence interactiveTutorPrefab;

    [SerializeField]
    Transform tutorialContent;

    /// <summary>
    /// Chooses the interactive sequence over the panel tutorial for general mechanics.
    /// </summary>
    public bool interactableTutorEnabled = false;
    TutorialPanel tutorial;
    TutorialSequence interactiveTutorial;

    /// <summary>
    /// Any earlier instance of the chosen kind is destroyed before a fresh one is instantiated
    /// under tutorialContent. General mechanics with the interactive mode uses the sequence prefab;
    /// every other case uses the panel prefab.
    /// </summary>
    private void DispatchTutorial(TutorialType type)
    {
        if (type == TutorialType.GeneralMechanics && interactableTutorEnabled)
        {
            if (interactiveTutorial != null)
                Destroy(interactiveTutorial.gameObject);
            interactiveTutorial = Instantiate(interactiveTutorPrefab, tutorialContent);
        }
        else if (type != TutorialType.GeneralMechanics || !interactableTutorEnabled)
        {

            if (tutorial != null)
                Destroy(tutorial.gameObject);
            tutorial = Instantiate(tutorialPrefab, tutorialContent);
        }
    }

    public void RemoveTutorial()
    {
        if (interactiveTutorial != null)
            Destroy(interactiveTutorial.gameObject);
        if (tutorial != null)
            Destroy(tutorial.gameObject);
    }

    IEnumerator tutorialRoutine;
    [HideInInspector]
    public bool IsTutorial = false;

    /// <summary>
    /// DispatchTutorial must run first, since the cases below call the instance it creates.
    /// </summary>
    public void StartTutorial(TutorialType type)
    {
        DispatchTutorial(type);
        switch (type)
        {
            case TutorialType.GeneralMechanics:
                if (interactableTutorEnabled)
                {
                    interactiveTutorial.StartTutorial();
                }
                else
                {

                    //делаем, чтоб юзер в игнор мог вводить (обучение в не прерываемое)
                    StartCoroutine(Utility.InvokeDelayed(0.15f, () =>
                    {
                        IsTutorial = true;
                        tutorial.StartTutorial("Zoom", "Paint", "HoldPaint");
                        tutorial.HideCloseButton(true);
                        tutorial.OnClose += OnTutorialClose;
                    }));
                }
                break;
            // Uses the panel tutorial with the three tool steps and the close button hidden.
            case TutorialType.Tools:
                tutorial.StartTutorial("FillerTool", "SplasherTool", "FinderTool");
                tutorial.HideCloseButton(true);
                break;
            case TutorialType.All:
                tutorial.StartTutorial(false);
                break;
        }
    }

    /// <summary>
    /// The handler unsubscribes itself, so a panel fires it once. Completion events are sent at the
    /// same time as the delayed close sequence starts.
    /// </summary>
    private void OnTutorialClose()
    {
        StartCoroutine(TutorCloseSequence(0.5f));
        Singleton<AnalyticsManager>.Instance.SendEventToAmplitude(AmplitudeEvents.tutorial_completed);
        Singleton<AnalyticsManager>.Instance.SendEventToAppsflyer(AppsFlyerEvents.tutorial_completed, "without");
        tutorial.OnClose -= OnTutorialClose;
    }

    /// <summary>
    /// Dragging is locked during the wait and while the camera zooms; IsTutorial drops only after
    /// the zoom call.
    /// </summary>
    IEnumerator TutorCloseSequence(float delay)
    {
        Playfield.Instance.mainCam.IsDragLocked = true;
        yield return new WaitForSeconds(delay);
        Playfield.Instance.mainCam.TipZoom(Vector3.zero);
        IsTutorial = false;
    }

    [SerializeField]
    private TimerUpdateList timer;

    /// <summary>
    /// Only clears premium: a missing expiry key, or a stored time earlier than the local now,
    /// turns it off, and a later time leaves the flag as it was. The stored string is read by
    /// DateTime.Parse with the current culture.
    /// </summary>
    private void CheckExpiredTimeSub()
    {
        if (PlayerPrefs.HasKey("ExpiredTime"))
        {

            Debug.Log(PlayerPrefs.GetString("ExpiredTime"));
            DateTime expTime = DateTime.Parse(PlayerPrefs.GetString("ExpiredTime"));
            if (expTime < DateTime.Now)
            {
                PlayerData.SetPremium(false);
            }
        }
        else
        {
            PlayerData.SetPremium(false);
        }
    }
}
