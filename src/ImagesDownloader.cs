/*
 * Downloads a queue of image URLs one at a time, starting each request only after the previous one
 * finishes. AddImageToDownload appends to three parallel lists that share an index. DownloadImages
 * fixes the total and starts the chain, and each successful GetTexture advances currentImageIndex
 * and calls LoadImage again until the index reaches the total. Callbacks report each finished
 * image, each error and completion, and Clear resets the queue and destroys the kept sprites.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ImagesDownloader : MonoBehaviour
{
	public Action<bool> OnAllImagesDownloadCompleted;

	public Action<bool> OnDownloadError;

	public Action<bool> OnImageDownloadFinished;


    // if you want to put every image downloaded in loadedImageTexture list
    public bool SaveImagesOnList;

    public bool TryToDownloadAgainOnError;

    public int currentImageIndex;

    public int totalImageToLoad;


    // link to images list
    public List<string> imagesUrlToLoad = new List<string>();

    // file path list to save them after downloaded
    public List<string> imagesPathToSave = new List<string>();

    public List<Sprite> loadedImageTexture = new List<Sprite>();

    /// <summary>
    /// The three lists grow together, so index i holds one URL, one save path ("none" by default)
    /// and one sprite slot that stays null until loaded.
    /// </summary>
    public void AddImageToDownload(string url, string pathToSave = "none")
    {
        imagesUrlToLoad.Add(url);
        imagesPathToSave.Add(pathToSave);
        loadedImageTexture.Add(null);
    }

    // release memory
    public void Clear()
    {
        currentImageIndex = 0;
        this.OnAllImagesDownloadCompleted = null;
        this.OnDownloadError = null;
        this.OnImageDownloadFinished = null;

        this.imagesUrlToLoad.Clear();
        this.imagesPathToSave.Clear();

        foreach (var sr in loadedImageTexture)
        {
            // Destroys each sprite kept by GetTexture; slots for images never loaded are passed in
            // as null.
            Destroy(sr);
        }
        this.loadedImageTexture.Clear();

        Resources.UnloadUnusedAssets();
    }

    public void DownloadImages()
    {
        // The total is read here, so URLs added later are fetched only by another DownloadImages
        // call; with no URLs nothing runs, not even the completion callback.
        totalImageToLoad = imagesUrlToLoad.Count;
        if (totalImageToLoad == 0) return;
        LoadImage();
    }

    public void LoadImage()
    {
        // currentImageIndex is not reset at the end, so after 3 of 3, adding two URLs and calling
        // DownloadImages fetches indices 3 and 4 only.
        if (currentImageIndex == totalImageToLoad)
        {
            if (OnAllImagesDownloadCompleted != null)
            {
                OnAllImagesDownloadCompleted(true);
            }

            return;
        }

        StartCoroutine(GetTexture());
    }

    IEnumerator GetTexture()
    {
        WWW www = new WWW(imagesUrlToLoad[currentImageIndex]);
        yield return www;

        // On error the index does not advance: the chain stops, or with TryToDownloadAgainOnError
        // set, LoadImage retries the same image.
        if (!string.IsNullOrEmpty(www.error))
        {
            if (this.OnDownloadError != null)
            {
                OnDownloadError(true);
            }
            if (TryToDownloadAgainOnError)
            {
                LoadImage();
            }
        }
        else
        {
            Texture2D texture = www.texture;
            if (SaveImagesOnList)
            {
                // The sprite covers the whole texture with a centred pivot and 100 pixels per
                // unit.
                Sprite spr = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
                loadedImageTexture[currentImageIndex] = spr;
            }
            else
            {
                // With no list slot to keep it, the texture is destroyed at once and only the
                // callbacks learn of the download.
                Destroy(texture);
            }

            if (this.OnImageDownloadFinished != null)
            {
                OnImageDownloadFinished(true);
            }

            // if everything ok, next image
            currentImageIndex++;
            LoadImage();
        }
        www.Dispose();
    }
}
