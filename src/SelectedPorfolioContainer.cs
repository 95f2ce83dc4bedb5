/*
 * A popup that shows one portfolio entry. Init fills the labels, picks the contest-type icon and
 * loads the image through WWWTextureLoader, keeping the download button hidden until the image
 * arrives. Download fetches the image bytes again via ContestService on the main-thread dispatcher
 * and saves them to the gallery through a service resolved from Mvx. Closing clears the texture
 * and hides the panel, and destroying the component unloads the stored texture path.
 */
using System;
using System.IO;
using Cirrious.CrossCore;
using DG.Tweening;
using EvdaFen.IO;
using EvdaFen.Services.SaveToGallery;
using EvdaFen.Threading;
using SellaZo.Models.DB;
using SellaZo.Services;
using Realtime;
using UnityEngine;
using Object = UnityEngine.Object;

public class SelectedPorfolioContainer : MonoBehaviour
{
    public GameObject Container;
    public GameObject LoadingIcon;
    public UIButton CloseBtn;
    public UIButton DownloadBtn;
    public UILabel TitleLabel;
    public UILabel RankLabel;
    public UILabel ScoreLabel;
    public UISprite ImageContestType;
    public UITexture Texture;

    public Action<SelectedPorfolioContainer> OnDownloadClicked;
    public Action<SelectedPorfolioContainer> OnCloseClicked;

    private string TexturePath;

    private ISaveToGalleryService _galleryService;
    public ISaveToGalleryService GalleryService
    {
        get
        {
            if (_galleryService == null)
            {
                _galleryService = Mvx.Resolve<ISaveToGalleryService>();
            }
            return _galleryService;
        }
    }

	// Use this for initialization
	void Start ()
	{
	    // Start hides the panel, so an Init made before Start has run is hidden again.
	    Container.gameObject.SetActive(false);
        EventDelegate.Add(CloseBtn.onClick,OnClose);
        EventDelegate.Add(DownloadBtn.onClick,OnDownload);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Init(string title, string rank, string score, string texturePath, Contest c)
    {
        Container.gameObject.SetActive(true);
        TitleLabel.text = title;

        // The checks run in order and the first true flag wins; if none is set, the previous
        // sprite stays.
        if (c.IsFashionContest)
        {
            ImageContestType.spriteName = "category_dresses";
        }
        else if (c.IsBoutiqueContest)
        {
            ImageContestType.spriteName = "icon_boutique_contest";
        }
        else if (c.IsMakeupContest)
        {
            ImageContestType.spriteName = "icon_makeup_contest";
        }
        else if (c.IsDailyContest)
        {
            ImageContestType.spriteName = "show";
        }

        RankLabel.text = rank;
        ScoreLabel.text = score;

        LoadingIcon.SetActive(true);
        DownloadBtn.gameObject.SetActive(false);
        // Stores the path for the later download and unload in the same expression that starts the
        // load.
        WWWTextureLoader.Instance.Load(TexturePath = texturePath, OnTextureLoaded);
    }

    private void OnTextureLoaded(Texture2D texture2d)
    {
        // Unity reports a destroyed component as null, so a texture that arrives after destruction
        // is ignored.
        if (this != null)
        {
            Texture.mainTexture = texture2d;
            LoadingIcon.SetActive(false);
            DownloadBtn.gameObject.SetActive(true);
        }
    }

    private void OnClose()
    {
        Texture.mainTexture = null;
        Container.gameObject.SetActive(false);
    }

    private void OnDownload()
    {
        if (Texture != null && Texture.mainTexture != null)
        {
            UIThreadDispatcher.Instance.EnqueueOnMainThread(
                ContestService.LoadImageAsyncEnumerator(0, TexturePath, (rid, success, rawData) =>
            {
                SaveToGallery(rawData);
            }));

            // Fires as soon as the load is queued, before the save has happened.
            if (OnDownloadClicked != null)
            {
                OnDownloadClicked(this);
            }
        }
    }

    /// <summary>
    /// A parameterless method, distinct from UnityEngine.Object.Destroy; it only releases the
    /// loaded texture.
    /// </summary>
    void Destroy()
    {
        WWWTextureLoader.Instance.Unload(TexturePath);
    }

    void OnDestroy()
    {
        Destroy();
    }

    private void SaveToGallery(byte[] rawData)
    {
        // The milliseconds since DateTime.MinValue keep each saved file name distinct, and spaces
        // in the title become underscores.
        var path = StoragePath.Instance.GetTemporaryPath(String.Format("Porfolio_{0}_{1}.jpg", TitleLabel.text.Replace(" ","_"),
            (DateTime.UtcNow.Subtract(DateTime.MinValue).TotalMilliseconds)));
        File.WriteAllBytes(path, rawData);

        GalleryService.SaveImageToPhotoAlbum(path);
    }

    public void Close()
    {
        // Unlike the close button, which runs only OnClose, this also notifies OnCloseClicked.
        OnClose();
        if (OnCloseClicked != null)
        {
            OnCloseClicked(this);
        }
    }
}
