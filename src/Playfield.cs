using System;
using System.Collections.Generic;
using System.IO;
using Elronex.Core.Helpers;
using Elronex.Core.Management;
using Elronex.Core.Utilities;
using Elronex.ZALVALIN.Core;
using Elronex.ZALVALIN.General;
using Environment2D.Level2;
using UnityEngine;

/// <summary>
/// The painting board. On enable it lays one Tile per paintable pixel of GameState.colorImage
/// (alpha above 0 and not white), numbers the colours from 1 in reading order, restores the
/// tiles painted in the saved progress image and fills the palette. The progress image is the
/// gray picture with the painted tiles in their colours.
/// </summary>
public class Playfield : Singleton<Playfield>
{
    /// <summary>
    /// UIBrushMenu pairs Filler, Splasher and Finder with its buttons in this order.
    /// </summary>
    public enum BrushType
    {
        Default,
        Filler,
        Splasher,
        Finder,
        UltraBrush
    }

    #region Fields
    public MainCamera mainCam;
    public BoardEventHandler eventHandler;
    public BottomButtons bottomButtons;
    public Canvas topCanvas;

    [SerializeField] private SplashCollider splashCollider;
    [SerializeField] private SplashParticle splashPrefab;
    /// <summary>
    /// World width of the longer side of the board.
    /// </summary>
    [SerializeField] private float boardSize = 10f;
    [SerializeField] private float completeDelay = 1f;

    [Header("Filler")]
    [SerializeField] private float fillTime = 1f;
    [SerializeField] private float fillRadius = 10f;
    [SerializeField] private int fillAmount = 15;

    [HideInInspector] public List<Tile> tiles = new List<Tile>();
    [HideInInspector] public int paintedTileCount;
    [HideInInspector] public bool CanPaint = true;

    private Tile[,] grid = new Tile[0, 0];
    private Texture2D progress, builtPicture;
    private float tileSize;
    private Vector3 origin;
    private bool splashing;
    private Pool<SplashParticle> splashPool;
    #endregion

    /// <summary>
    /// Raised with the new count whenever a brush count changes.
    /// </summary>
    public static event Action<BrushType, int> OnBrushAmountChanged;

    public BrushType Brush { get; set; }

    private static string ItemName { get { return GameState.libraryItemName; } }
    private static string ProgressPath { get { return Path.Combine(Application.persistentDataPath, ItemName + ".png"); } }
    private static bool IsComplete { get { return PlayerPrefs.GetString("item_status_" + ItemName, "none") == "complete"; } }

    private void Start()
    {
        splashCollider.OnEnabled += value =>
        {
            splashing = value;
            if (!value) CheckComplete();
        };
    }

    #region Board
    /// <summary>
    /// Builds the board of the current picture; keeps a board already built for it, and does
    /// nothing while no picture is chosen.
    /// </summary>
    public void OnEnable()
    {
        Texture2D picture = GameState.colorImage;
        if (picture == null || (picture == builtPicture && tiles.Count > 0)) return;
        if (tiles.Count > 0) ResetVariables();
        builtPicture = picture;

        int width = picture.width, height = picture.height;
        tileSize = boardSize / Mathf.Max(width, height);
        origin = new Vector3(-width * tileSize / 2, -height * tileSize / 2);
        grid = new Tile[width, height];
        progress = new Texture2D(width, height, TextureFormat.RGBA32, false);
        progress.SetPixels(GameState.grayImage.GetPixels());
        Texture2D saved = null;
        if (File.Exists(ProgressPath))
        {
            saved = new Texture2D(width, height, TextureFormat.RGBA32, false);
            saved.LoadImage(File.ReadAllBytes(ProgressPath));
        }
        if (splashPool == null) splashPool = PoolManager.Instance.CreatePool(splashPrefab, 10, false);

        var colors = new List<Color>();
        for (int y = height - 1; y >= 0; y--)
        {
            for (int x = 0; x < width; x++)
            {
                Color color = picture.GetPixel(x, y);
                if (color.a <= 0 || color == Color.white) continue;
                int number = colors.FindIndex(c => Same(c, color)) + 1;
                if (number == 0)
                {
                    colors.Add(color);
                    number = colors.Count;
                }
                Tile tile = new GameObject("Tile " + x + "_" + y).AddComponent<Tile>();
                tile.transform.SetParent(transform);
                tile.Init(x, y, number, color, origin + new Vector3((x + 0.5f) * tileSize, (y + 0.5f) * tileSize), tileSize);
                tiles.Add(tile);
                grid[x, y] = tile;
            }
        }

        GameController.instance.slider.gameObject.SetActive(true);
        // A tile whose colour is its own gray shows no paint in the image: it restores painted only
        // with the picture complete.
        bool complete = IsComplete;
        foreach (Tile tile in tiles)
        {
            if (complete || saved != null && Same(saved.GetPixel(tile.x, tile.y), tile.color) && !Same(GameState.grayImage.GetPixel(tile.x, tile.y), tile.color)) tile.ForcePaint(false, false);
        }
        ShowProgress();
        bottomButtons.Init(colors);
        topCanvas.gameObject.SetActive(true);
        mainCam.Fit(new Vector2(width, height) * tileSize);
    }

    /// <summary>
    /// Clears the board: tiles, counts, brush and the paint gates.
    /// </summary>
    public void ResetVariables()
    {
        foreach (Tile tile in tiles)
        {
            Destroy(tile.gameObject);
        }
        tiles.Clear();
        grid = new Tile[0, 0];
        paintedTileCount = 0;
        CanPaint = true;
        splashing = false;
        GameState.continuousPaint = false;
        BrushButtonToggle.Deactivate();
    }

    public void BrushModeUltra()
    {
        Brush = BrushType.UltraBrush;
    }
    #endregion

    #region Painting
    /// <summary>
    /// A tap: the brush acts at the point, or the tile there is painted with the selected number.
    /// Each brush use takes one of that brush.
    /// </summary>
    public void PointPaint(Vector3 screenPosition)
    {
        if (!CanPaint || splashing) return;
        Vector3 point = ToWorld(screenPosition);
        Tile tile = TileAt(point);
        switch (Brush)
        {
            case BrushType.Filler:
                if (tile == null) return;
                splashCollider.transform.position = tile.transform.position;
                splashCollider.Init(tile, fillTime, fillRadius, fillAmount);
                break;
            case BrushType.Splasher:
                splashCollider.transform.position = point;
                splashCollider.Init(point);
                break;
            case BrushType.Finder:
                tile = tiles.Find(t => !t.IsPainted && t.number == GameState.selectedNumber);
                if (tile == null) return;
                mainCam.TipZoom(tile.transform.position);
                break;
            default:
                if (tile != null) tile.Paint(true, true, Brush == BrushType.UltraBrush, false);
                return;
        }
        AddBrush(Brush, -1);
        BrushButtonToggle.Deactivate();
    }

    /// <summary>
    /// A held finger moved between the two screen points: paints the tiles on the way.
    /// </summary>
    public void HoldPaint(Vector3 fromScreen, Vector3 toScreen)
    {
        if (!CanPaint || splashing) return;
        Vector3 from = ToWorld(fromScreen), to = ToWorld(toScreen);
        int steps = Mathf.Max(1, Mathf.CeilToInt(Vector3.Distance(from, to) * 2 / tileSize));
        for (int i = 0; i <= steps; i++)
        {
            Tile tile = TileAt(Vector3.Lerp(from, to, (float)i / steps));
            if (tile != null) tile.Paint(true, true, Brush == BrushType.UltraBrush, false);
        }
    }

    /// <summary>
    /// Called by a tile that was just painted.
    /// </summary>
    public void TilePainted(Tile tile, bool effect, bool checkComplete)
    {
        paintedTileCount++;
        progress.SetPixel(tile.x, tile.y, tile.color);
        if (effect)
        {
            SplashParticle particle = splashPool.FetchNext();
            particle.transform.position = tile.transform.position;
            particle.SetColor(tile.color);
            particle.PlayParticle();
        }
        ShowProgress();
        if (checkComplete) CheckComplete();
    }

    /// <summary>
    /// The last tile marks the picture complete, once, and brings the completion.
    /// </summary>
    private void CheckComplete()
    {
        if (tiles.Count == 0 || paintedTileCount < tiles.Count || IsComplete) return;
        SaveProgress();
        GameController.instance.OnComplete(completeDelay, false);
    }

    private void ShowProgress()
    {
        GameController.instance.slider.value = tiles.Count == 0 ? 0 : (float)paintedTileCount / tiles.Count;
    }

    private Vector3 ToWorld(Vector3 screenPosition)
    {
        Vector3 point = mainCam.mainCamera.ScreenToWorldPoint(screenPosition);
        point.z = 0;
        return point;
    }

    private Tile TileAt(Vector3 point)
    {
        int x = Mathf.FloorToInt((point.x - origin.x) / tileSize), y = Mathf.FloorToInt((point.y - origin.y) / tileSize);
        return x >= 0 && y >= 0 && x < grid.GetLength(0) && y < grid.GetLength(1) ? grid[x, y] : null;
    }

    private static bool Same(Color a, Color b)
    {
        return Mathf.Abs(a.r - b.r) + Mathf.Abs(a.g - b.g) + Mathf.Abs(a.b - b.b) + Mathf.Abs(a.a - b.a) < 0.02f;
    }
    #endregion

    #region Brushes and saving
    /// <summary>
    /// Adds to the stored count (a negative amount takes away) and shows the new count.
    /// </summary>
    public void AddBrush(BrushType type, int amount)
    {
        GameController.instance.PlayerData.AddBrush(type, amount);
        if (OnBrushAmountChanged != null) OnBrushAmountChanged(type, GameController.instance.PlayerData.GetBrushAmount(type));
    }

    /// <summary>
    /// Writes the progress image to persistentDataPath/&lt;id&gt;.png.
    /// </summary>
    public void SavePaintingImage()
    {
        if (progress == null) return;
        File.WriteAllBytes(ProgressPath, progress.EncodeToPNG());
    }

    /// <summary>
    /// Saves the image and, once something is painted, the status ("complete" or "progress")
    /// and the id as the most recent of "mywork_items".
    /// </summary>
    public void SaveProgress()
    {
        if (tiles.Count == 0) return;
        SavePaintingImage();
        if (paintedTileCount == 0) return;
        PlayerPrefs.SetString("item_status_" + ItemName, paintedTileCount == tiles.Count ? "complete" : "progress");
        List<string> works = CUtils.BuildListFromString<string>(PlayerPrefs.GetString("mywork_items"), '|');
        if (works.Contains(ItemName))
        {
            GameController.instance.CheckItemInMyWorks(ItemName);
        }
        else
        {
            works.Add(ItemName);
            PlayerPrefs.SetString("mywork_items", CUtils.BuildStringFromCollection(works, '|'));
        }
        PlayerPrefs.Save();
    }
    #endregion
}
