/*
 * Builds a grid of pooled FilterImage cells, one per non-transparent, non-white pixel of
 * GameState.grayImage, colours them from the saved progress image, zooms the grid with two
 * fingers, and captures screen areas to share or save. InitPool must run before SetImage: it fills
 * imagesInfo and creates a pool of that many items, and SetColors pairs the two by index.
 * GetColorsInProgress reads a PNG from persistent storage until the item's status is "complete",
 * and after that uses GameState.colorImage. The share and save routines hide closeObj, wait for
 * the end of the frame, and read pixels through GetScreenshotOfArea.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Elronex.ZALVALIN.ScrollView.Lists;
using Elronex.Core.Helpers;
using Elronex.Core.Management;
using Elronex.Core.Utilities;
using EasyMobile;
using CyneMex.LocalizationModule;
using UnityEngine;
using UnityEngine.UI;


public class FilterManager : Singleton<FilterManager>
{
    #region "Parameters"

    #region Pitch Settings
    [Header("Pitch Settings")]
    [SerializeField] private float swipeSens = 0.2f;
    /// <summary>
    /// Upper limit of the content scale; the lower limit is minSize, taken in Start.
    /// </summary>
    [SerializeField] private float maxSize = 4;
    #endregion
    #region Share Settings
    [SerializeField] private string subject = string.Empty;
    #endregion

    #endregion
    public Sprite currentImage;
    public Texture2D currentGrayImage;
    public RenderTexture currentFilter;
    [Header("Settings")]
    [SerializeField] private ScrollRect scrollRect;

    [SerializeField] private FilterImage imagePrefab;
    public FilterListAdapter ListFilters;

    [Header("Share Settings")]
    [SerializeField]private RawImage imagePanelShare;
    [SerializeField]private RectTransform areaScreenshot;
    [SerializeField]private RectTransform areaShare;
    [SerializeField]private RectTransform screenScreenshot;
    [SerializeField]private Panel shareTab;
    /// <summary>
    /// Passed to the localization manager as a key in CallbackSave rather than shown as written.
    /// </summary>
    [SerializeField]private string savedNotificationKey = "☺ Saved in gallery";
    /// <summary>
    /// Screenshot and Shareshot each own one texture; GetScreenshotOfArea destroys the previous one
    /// before it stores a new capture.
    /// </summary>
    private Texture2D screenShot;
    public Texture2D Screenshot {
        get => screenShot;
        set => screenShot = value;
    }
    
    private Texture2D shareShot;
    public Texture2D Shareshot {
        get => shareShot;
        set => shareShot = value;
    }

    [Header("Remove Watermark Settings")]
    [SerializeField]private GameObject closeObj;

    [Header("Message Share")]
    [SerializeField]private string fileName;
    [SerializeField]private string pictureMessageKey;


    /// <summary>
    /// Created by InitPool with one item per entry in imagesInfo; null means the grid has not been
    /// built yet.
    /// </summary>
    private Pool<FilterImage> imagePool;
    /// <summary>
    /// SetImage resets the content to this scale, and the pinch clamp never goes below it.
    /// </summary>
    private float minSize;
    private List<FilterImage> filterImagesList;


    public List<FillerImageInfo> imagesInfo;

    /// <summary>
    /// Content position saved while zooming in; when zooming out, Update derives the position from
    /// these values and the current scale.
    /// </summary>
    private float beginX;
    private float beginY;

    public void Start()
    {
        // Has to run before any pinch, because Update clamps the scale against minSize.
        minSize = scrollRect.content.transform.localScale.x;
    }

    public void SetImage()
    {
        // Zoom and pan are reset before the cells are laid out again.
        scrollRect.content.transform.localScale = new Vector3(minSize, minSize, minSize);
        scrollRect.content.localPosition = Vector3.zero;
        SetColors(scrollRect.content);
    }


    public void InitPool()
    {
        // Returns early once the pool is built, so imagesInfo is not rebuilt; call RemovePool
        // first when the gray image changes.
        if(imagePool!=null)
            return;
        
        imagesInfo = new List<FillerImageInfo>();
        currentGrayImage = GameState.grayImage;
        var _grayImage = GameState.grayImage;
        var _width = _grayImage.width;
        var _heigth = _grayImage.height;

        // Each texture pixel gets one cell; for example, an 800x800 viewport over a 100x100
        // texture gives 8x8 cells.
        var _imageXWidthPixelSize = scrollRect.viewport.rect.width/_width;
        var _imageYHeigthPixelSize = scrollRect.viewport.rect.height/_heigth;
       

        imagePrefab.Image.rectTransform.sizeDelta = new Vector2(_imageXWidthPixelSize,_imageYHeigthPixelSize);
        
        var _newSizeDelta = imagePrefab.Image.rectTransform.sizeDelta;
        
        
        var _pixelSizeX = _newSizeDelta.x;
        var _pixelSizeY = _newSizeDelta.y;

        var imageCount = 0;
        for (var _row = 0; _row < _heigth; _row++)
        {
            for (var _column = 0; _column < _width; _column++)
            {
                // Each info holds the pixel's (column, row), the texture's (x, y).
                var _pixelColor = _grayImage.GetPixel(_column,_row);
                // Fully transparent and pure white pixels get no cell and every other pixel gets
                // one, so imageCount ends equal to imagesInfo.Count.
                if (_pixelColor.a>0 && _pixelColor != Color.white)
                {
                    imageCount++;
                    // In the 8x8 example, the pixel at column 10, row 20 is placed at local
                    // position (80, 160).
                    var newInfo = new FillerImageInfo(_column * _pixelSizeX,_row * _pixelSizeY,_column,_row,_pixelColor);
                    imagesInfo.Add(newInfo);
                }
            }
        }

        imagePool = PoolManager.Instance.CreatePool(imagePrefab,scrollRect.content.transform,imageCount,false);
    }
    
    /// <summary>
    /// Layout data for one cell: its local position inside the content and the texture pixel it
    /// stands for.
    /// </summary>
    public class FillerImageInfo
    {
        public Vector2 position;
        public int pixelPosX;
        public int pixelPosY;
        public Color color;
        
        public FillerImageInfo(float x, float y, int posX, int posY,Color color)
        {
            position = new Vector2(x,y);
            pixelPosX = posX;
            pixelPosY = posY;
            this.color = color;
        }
        
    }
    
    /// <summary>
    /// Drops the pool so that the next InitPool call rebuilds both the pool and imagesInfo.
    /// </summary>
    public void RemovePool()
    {
        if(imagePool != null)
        {
            PoolManager.Instance.RemovePool<FilterImage>();
            imagePool = null;
        }
    }

    /// <summary>
    /// Places one pooled cell per imagesInfo entry and colours it with the progress image's pixel
    /// at the same coordinates.
    /// </summary>
    private void SetColors(RectTransform content)
    {
        filterImagesList = new List<FilterImage>();
        content.pivot = new Vector2(0, 0);
        var _imageFromProgress = GetColorsInProgress();
        for (var _i = 0; _i < imagesInfo.Count; _i++)
        {
            // Indexing by _i relies on the pool holding exactly as many items as imagesInfo, as
            // InitPool sets up.
            var _filterImage = imagePool[_i];
            _filterImage.Setup(imagesInfo[_i].position,_imageFromProgress.GetPixel(imagesInfo[_i].pixelPosX,imagesInfo[_i].pixelPosY));
            _filterImage.SetActive(true);
            filterImagesList.Add(_filterImage);
        }
        // Only the pixels were needed; a texture read from the progress file is not kept.
        if (_imageFromProgress != GameState.colorImage) Destroy(_imageFromProgress);
        content.pivot = new Vector2(0.5f, 0.5f);
    }

    public void StartImage()
    {
        imagePanelShare.texture = GetColorsInProgress();
    }

   
    

    public Texture2D GetColorsInProgress()
    {
        Texture2D _image;
        // Until the item is marked complete, its colours come from a PNG in persistent storage,
        // and File.ReadAllBytes throws if that file is absent.
        if (PlayerPrefs.GetString("item_status_" + GameState.libraryItemName) != "complete")
        {
            var _path = Path.Combine(Application.persistentDataPath, GameState.libraryItemName + ".png");

            var _width = GameState.grayImage.width;

            var _fileData = File.ReadAllBytes(_path);
            // LoadImage replaces this size with the PNG's own dimensions.
            _image = new Texture2D(_width, _width, TextureFormat.RGBA32, false);
            _image.LoadImage(_fileData);

            // Point filtering keeps each pixel a hard-edged block when it is shown enlarged.
            _image.filterMode = FilterMode.Point;
        }
        else
            _image = GameState.colorImage;

        return _image;
    }

    private void Update()
    {
        // Exactly two touches pinch-zoom; any other touch count hands dragging back to the
        // ScrollRect.
        if (Input.touchCount == 2)
        {
            var _touch = Input.GetTouch(0);
            var _touch1 = Input.GetTouch(1);
            var _touch0Prev = _touch.position - _touch.deltaPosition;
            var _touch1Prev = _touch1.position - _touch1.deltaPosition;
            var _prevDistance = (_touch0Prev - _touch1Prev).magnitude;
            var _distance = (_touch.position - _touch1.position).magnitude;
            // Disabling the ScrollRect stops it from panning the content while the fingers pinch.
            scrollRect.enabled = false;
            // Positive when the fingers move closer together, which shrinks the scale.
            var _dist = _prevDistance - _distance;

            var _prevScale = scrollRect.content.transform.localScale.x;

            // The change is proportional to the current scale: with swipeSens 0.2, scale 1,
            // fingers 10 px closer and deltaTime 0.016, the scale falls by 10 * 5 * 0.016 = 0.8 to
            // 0.2 before clamping.
            scrollRect.content.transform.localScale -= _dist * (scrollRect.content.transform.localScale / swipeSens) * Time.deltaTime;
            var _nextScale = scrollRect.content.transform.localScale.x;

            var _content = scrollRect.content;
            // When zooming out, the position comes from the scale's percent between minSize and
            // maxSize and the saved begin position; otherwise the current position is saved.
            if (_prevScale > _nextScale)
            {
                var _currentPercent = Utility.CalculatePercent(_content.transform.localScale.x, maxSize, minSize);
                var _coordX = Utility.GetPercentValue(_currentPercent, beginX, 0);
                var _coordY = Utility.GetPercentValue(_currentPercent, beginY, 0);
                _content.transform.localPosition = new Vector2(_coordX, _coordY);
            }
            else
            {
                beginX = _content.transform.localPosition.x;
                beginY = _content.transform.localPosition.y;
            }

            // Clamps using the x scale and writes the result to all three axes, which keeps the
            // scale uniform.
            scrollRect.content.transform.localScale = Vector3.one * Mathf.Clamp(scrollRect.content.transform.localScale.x, minSize, maxSize);
            return;
        }
        scrollRect.enabled = true;
    }

    

    public void SetImageWithFilterToShare()
    {
        StartCoroutine(SetImageWithFilterToShareRoutine());
    }

    public IEnumerator SetImageWithFilterToShareRoutine()
    {
        // ReadPixels must run after the frame has been rendered, hence the wait for the end of the
        // frame.
        yield return new WaitForEndOfFrame();
        imagePanelShare.texture = GetScreenshotOfArea(areaScreenshot,screenScreenshot,ref screenShot);
        WindowManager.Instance.OpenPanel(shareTab);
    }

    public void Share()
    {
        StartCoroutine(ShareRoutine());
    }
    
    
    
    public IEnumerator ShareRoutine()
    {
        // closeObj is hidden for one frame so it stays out of the capture, then shown again only
        // if it was active before.
        var _returnActiveCloseObj = closeObj.activeInHierarchy;
        closeObj.SetActive(false);
        yield return new WaitForEndOfFrame();
        // Captures areaShare into shareShot, shares it with a localized message, then logs the
        // share with the item id.
        Sharing.ShareTexture2D(GetScreenshotOfArea(areaShare,screenScreenshot,ref shareShot),fileName, LocalizationManager.Instance.GetLocalizedLine(pictureMessageKey),subject);
        var _data = new Dictionary<string, object>();
        _data.Add("id", GameState.libraryItemName);
        AnalyticsManager.Instance.SendEventToAmplitude(AmplitudeEvents.picture_shared, _data);
        if(_returnActiveCloseObj)
            closeObj.SetActive(true);
    }

    public void ShareFacebook()
    {
        StartCoroutine(ShareFacebookRoutine());
    }

    public IEnumerator ShareFacebookRoutine()
    {
        var _returnActiveCloseObj = closeObj.activeInHierarchy;
        closeObj.SetActive(false);
        yield return new WaitForEndOfFrame();
        if(_returnActiveCloseObj)
            closeObj.SetActive(true);
    }

    public void SaveImage()
    {
        StartCoroutine(SaveImageRoutine());
    }

    public IEnumerator SaveImageRoutine()
    {
        var _returnActiveCloseObj = closeObj.activeInHierarchy;
        closeObj.SetActive(false);
        yield return new WaitForEndOfFrame();
        // The second argument is the gallery album and the third a file name pattern; CallbackSave
        // reports the result.
        NativeGallery.SaveImageToGallery(GetScreenshotOfArea(areaShare,screenScreenshot, ref shareShot).EncodeToPNG(), "my",
            "save_image_{0}.png",CallbackSave);
        if(_returnActiveCloseObj)
            closeObj.SetActive(true);
    }
    /// <summary>
    /// The saved toast shows only when saving succeeded; otherwise the toast shows the error.
    /// </summary>
    private void CallbackSave(string error)
    {
        ToastManager.Instance.ShowMessage(string.IsNullOrEmpty(error) ? LocalizationManager.Instance.GetLocalizedLine(savedNotificationKey) : error, 1.5f);
    }

    /// <summary>
    /// Converts a UI rect to screen pixels, treating area.localPosition as measured from the centre
    /// of screen, then reads those pixels into a new RGB24 texture that also goes into
    /// currentTexture.
    /// </summary>
    private Texture2D GetScreenshotOfArea(RectTransform area,RectTransform screen, ref Texture2D currentTexture)
    {
        var _areaWidht = area.rect.width;
        var _screenWidht = screen.rect.width;
        var _areaHeight = area.rect.height;
        var _screenHeight = screen.rect.height;
        
        var _localX = area.localPosition.x;
        var _localY = area.localPosition.y;
        var _offsetWidht = (int)(Screen.width*(_areaWidht / _screenWidht));
        var _offsetHeight = (int)(Screen.height*(_areaHeight / _screenHeight));
        // Bottom-left read corner in pixels: with a 1080x1920 screen rect, a 2160x3840 Screen and
        // an 800x800 area at local (0, 100), the read is 1600x1600 starting at (280, 1320).
        float _offsetSaveWidht = (int)(Screen.width*(_screenWidht/2-_areaWidht/2+_localX) / _screenWidht);
        float _offsetSaveHeight = (int)(Screen.height*(_screenHeight/2-_areaHeight/2+_localY) / _screenHeight);
        // The previous texture in this slot is destroyed, so any texture returned earlier from the
        // same slot stops being valid.
        if(currentTexture!=null)
            Destroy(currentTexture);
        currentTexture = new Texture2D(_offsetWidht, _offsetHeight, TextureFormat.RGB24, false);
        var _readArea = new Rect(_offsetSaveWidht, _offsetSaveHeight,_offsetWidht, _offsetHeight);
        currentTexture.ReadPixels(_readArea, 0, 0);
        currentTexture.Apply();
        return currentTexture;
    }
}
