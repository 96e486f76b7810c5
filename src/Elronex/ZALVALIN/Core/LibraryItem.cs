using System.Collections;
using System.Collections.Generic;
using System.IO;
using CyneMex.LocalizationModule;
using Elronex.Core.Helpers;
using Elronex.Core.Utilities;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Elronex.ZALVALIN.Core
{
    /// <summary>
    /// A cell of the picture grids: the Create button, a library picture, or a picture of my works
    /// or my creations. Library pictures download their colour and gray images once.
    /// </summary>
    public class LibraryItem : MonoBehaviour
    {
        [SerializeField] private RawImage image;
        [SerializeField] private Button button;
        [SerializeField] private GameObject createView;
        [SerializeField] private GameObject royalView;

        private Coroutine loading;

        public LibraryContainerItemParameters Info { get; private set; }

        private void Awake()
        {
            button.onClick.AddListener(OnClick);
        }

        /// <summary>
        /// Thumbnails are read again each time the cell shows, so painted progress appears.
        /// </summary>
        private void OnEnable()
        {
            if (Info != null)
                SetData(Info);
        }

        private void OnDisable()
        {
            // Deactivation has stopped the load.
            loading = null;
        }

        public void SetData(LibraryContainerItemParameters info)
        {
            // A rebind of the picture still loading lets its download go on (one download a file).
            if (loading != null && info == Info)
                return;
            Info = info;
            createView.SetActive(info.OnCreateButton);
            image.gameObject.SetActive(!info.OnCreateButton);
            image.texture = null;
            SetRoyalView();
            if (loading != null)
                StopCoroutine(loading);
            // An inactive cell (the home canvas hidden) loads in OnEnable.
            if (!info.OnCreateButton && gameObject.activeInHierarchy)
                loading = StartCoroutine(LoadThumbnail(info));
        }

        public void SetRoyalView()
        {
            royalView.SetActive(IsLocked());
        }

        /// <summary>
        /// A royal library picture stays locked without RoyalMode until an ad unlocks it.
        /// </summary>
        private bool IsLocked()
        {
            return Info.royalItem && !GameController.instance.RoyalMode && !IsUnlockedByAds();
        }

        private bool IsUnlockedByAds()
        {
            return CUtils.BuildListFromString<string>(PlayerPrefs.GetString("royal_items_ads"), '|').Contains(Info.ItemName);
        }

        private static string FilePath(string fileName)
        {
            return Path.Combine(Application.persistentDataPath, fileName);
        }

        private IEnumerator LoadThumbnail(LibraryContainerItemParameters info)
        {
            string id = info.ItemName;
            string colorPath = FilePath("colorImage_" + id + ".png");
            string grayPath = FilePath("grayImage_" + id + ".png");
            if (info.ItemInfo != null && !string.IsNullOrEmpty(info.ItemInfo.color))
            {
                yield return Download(info.ItemInfo.color, colorPath);
                yield return Download(info.ItemInfo.bw, grayPath);
            }
            // Completed pictures show in colour, started ones as painted so far, others in gray.
            string path = grayPath;
            ImageType type = ImageType.Gray;
            if (PlayerPrefs.GetString("item_status_" + id, "none") == "complete")
            {
                path = colorPath;
                type = ImageType.Color;
            }
            else if (File.Exists(FilePath(id + ".png")))
            {
                path = FilePath(id + ".png");
                type = ImageType.Progress;
            }
            loading = null;
            if (File.Exists(path))
            {
                LibraryManager.Instance.LoadLocalImage(path, type, (texture, imageType) =>
                {
                    // The cell may show another picture by the time the file is read.
                    if (this != null && Info == info)
                        image.texture = texture;
                });
            }
        }

        private IEnumerator Download(string url, string path)
        {
            if (File.Exists(path))
                yield break;
            using (UnityWebRequest request = UnityWebRequest.Get(url))
            {
                yield return request.SendWebRequest();
                if (request.result == UnityWebRequest.Result.Success)
                    File.WriteAllBytes(path, request.downloadHandler.data);
                else
                    Debug.LogWarning("Image download failed: " + url + " " + request.error);
            }
        }

        private void OnClick()
        {
            if (Info.OnCreateButton)
            {
                GameController.instance.OnCreateButtonClick();
                return;
            }
            Singleton<SoundManager>.Instance.PlayButton();
            if (Info.isItemCreated || Info.ItemInfo == null)
                ShowItemWindow();
            else if (!Info.royalItem || GameController.instance.RoyalMode)
                GameController.instance.OnLibraryItemClicked(Info.ItemName, true, Info.royalItem);
            else if (IsUnlockedByAds())
            {
                // The library check would refuse a royal picture, so the completed gate is kept here.
                if (PlayerPrefs.GetString("item_status_" + Info.ItemName, "none") != "complete")
                    GameController.instance.OnLibraryItemClicked(Info.ItemName, false, true);
            }
            else
                ShowRoyalWindow();
        }

        /// <summary>
        /// My works and my creations: the picture, a button that opens it once the window has closed,
        /// and the window's delete button.
        /// </summary>
        private void ShowItemWindow()
        {
            Texture2D texture = image.texture as Texture2D;
            List<DialogWindowElementContainerInfo> elements = new List<DialogWindowElementContainerInfo>();
            elements.Add(new DialogWindowElementContainerInfo()
            {
                type = TypesWindowElementContainer.Image,
                image = texture != null ? Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)) : null
            });
            string id = Info.ItemName;
            elements.Add(new DialogWindowElementContainerInfo()
            {
                type = TypesWindowElementContainer.Button,
                texts = new List<string>()
                {
                    LocalizationManager.Instance.GetLocalizedLine("Letsgo")
                },
                action = () => GameController.instance.OnLibraryItemClicked(id),
                actionAtEndOfWindowСlosing = true
            });
            Singleton<DialogWindow>.Instance.ShowWindow(elements, TypesWindow.Item, DeleteItem);
        }

        private void DeleteItem()
        {
            GameController.instance.DeleteItemInMyWorks(this);
        }

        /// <summary>
        /// DW_RoyalItem splits on '|' into a title, two lines for the ad button and two for the
        /// subscription button.
        /// </summary>
        private void ShowRoyalWindow()
        {
            string[] lines = LocalizationManager.Instance.GetLocalizedLine("DW_RoyalItem").SplitTrim('|');
            List<DialogWindowElementContainerInfo> elements = new List<DialogWindowElementContainerInfo>();
            elements.Add(new DialogWindowElementContainerInfo()
            {
                type = TypesWindowElementContainer.Image,
                image = Singleton<DialogWindow>.Instance.CrownRoyal
            });
            elements.Add(new DialogWindowElementContainerInfo()
            {
                type = TypesWindowElementContainer.Text,
                texts = new List<string>() { lines[0] },
                template = Singleton<DialogWindow>.Instance.TemplateTextLabel
            });
            elements.Add(new DialogWindowElementContainerInfo()
            {
                type = TypesWindowElementContainer.Button,
                texts = new List<string>() { lines[1], lines[2] },
                image = Singleton<DialogWindow>.Instance.WatchVideo,
                action = WatchVideo,
                loadingCallbacker = Singleton<AdsManager>.Instance,
                actionAtEndOfWindowСlosing = false,
                template = Singleton<DialogWindow>.Instance.TemplateButton1
            });
            elements.Add(new DialogWindowElementContainerInfo()
            {
                type = TypesWindowElementContainer.Button,
                texts = new List<string>() { lines[3], lines[4] },
                image = Singleton<DialogWindow>.Instance.CrownRoyal,
                action = GameController.instance.Subscription,
                actionAtEndOfWindowСlosing = false
            });
            Singleton<DialogWindow>.Instance.ShowWindow(elements);
        }

        private void WatchVideo()
        {
            GameState.itemWatchingAd = this;
            string id = Info.ItemName;
            Singleton<AdsManager>.Instance.showRewardedVideo(() =>
            {
                GameController.instance.AddItemToLibraryUnlockAds(id);
                Singleton<DialogWindow>.Instance.OnCloseWindow();
                if (GameState.itemWatchingAd != null)
                    GameState.itemWatchingAd.SetRoyalView();
                GameState.itemWatchingAd = null;
            });
        }
    }
}
