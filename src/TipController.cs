/*
 * Runs a one-time sequence of three tips from _tipList, gated by the "firstTimeTip" PlayerPrefs
 * flag. StartTips sets the flag and shows tip 0 after two seconds. Each tip is shown for three
 * seconds and hidden, and two seconds later the next appears; tip 1 also forces the
 * MenuOptionsView open and then closed. CancelTip skips ahead one tip and Cancel ends the whole
 * sequence; finishing or cancelling sets FeedController.OpenAvailable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TipController : MonoBehaviour
{
    public static bool Active = false;
    [SerializeField] GameObject _cancelButton;
    [SerializeField] Tip _tipFeed;
    [SerializeField] Tip _tipBrightness;
    [SerializeField] Tip _tipZoom;

    public List<GameObject> _tipList = new List<GameObject>();

    int currentTip;
    bool SkipAvailable;

    void Start()
    {
        _tipFeed.gameObject.SetActive(false);
        _tipBrightness.gameObject.SetActive(false);
        _tipZoom.gameObject.SetActive(false);
        _cancelButton.SetActive(true);
    }

    public bool StartTips()
    {
        // The flag is written before any tip shows, so the sequence runs only once even if it is
        // cut short; on later runs the object destroys itself and returns false.
        if (PlayerPrefs.GetInt("firstTimeTip") == 0)
        {
            currentTip = 0;
            this._cancelButton.SetActive(false);
            StartCoroutine(DelayToStartTips());
            PlayerPrefs.SetInt("firstTimeTip", 1);
            PlayerPrefs.Save();
            return true;
        }

        Destroy(this.gameObject);
        return false;
    }

    public void DestroyObject()
    {
        Destroy(this.gameObject);
    }

    IEnumerator DelayToStartTips()
    {
        yield return new WaitForSeconds(2);
        // CancelTip returns early until this point, so skipping does nothing before the first tip
        // appears.
        SkipAvailable = true;
        currentTip = 0;
        ShowCurrentTip();
    }

    void ShowCurrentTip()
    {
        if (currentTip == 1)
        {
            Object.FindObjectOfType<MenuOptionsView>().ForceOpen();
        }

        _cancelButton.SetActive(true);
        // Only indices 0 to 2 are reached, so _tipList needs at least three entries.
        _tipList[currentTip].SetActive(true);
        _tipList[currentTip].GetComponent<Tip>().Show();
        StartCoroutine(DelayToHide());
    }

    public void CancelTip()
    {
        if (!SkipAvailable) return;

        // Stops the pending hide or next-tip timer so the skipped tip's own schedule cannot
        // advance currentTip a second time.
        StopAllCoroutines();

        if (_tipList[currentTip] != null && _tipList[currentTip].activeSelf)
        {
            _tipList[currentTip].SetActive(true);
            _tipList[currentTip].GetComponent<Tip>().Hide();
        }

        if (currentTip == 1)
        {
            Object.FindObjectOfType<MenuOptionsView>().ForceClose();
        }

        currentTip++;
        // Skipping tip 2 gives currentTip 3, which ends the sequence instead of showing another
        // tip.
        if (currentTip < 3) ShowCurrentTip();
        else if (currentTip >= 3)
        {
            _cancelButton.SetActive(false);
            Object.FindObjectOfType<FeedController>().OpenAvailable = true;
        }
    }

    IEnumerator DelayToHide()
    {
        yield return new WaitForSeconds(3);

        if (currentTip == 1)
        {
            Object.FindObjectOfType<MenuOptionsView>().ForceClose();
        }
        else if (currentTip >= 2)
        {
            // From the third tip on, the cancel button is hidden while the tip fades out.
            this._cancelButton.SetActive(false);
        }

        _tipList[currentTip].GetComponent<Tip>().Hide();
        StartCoroutine(DelayToShowNext());
    }

    IEnumerator DelayToShowNext()
    {
        yield return new WaitForSeconds(2);
        _tipList[currentTip].SetActive(false);

        currentTip++;
        if (currentTip < 3) ShowCurrentTip();
        else Object.FindObjectOfType<FeedController>().OpenAvailable = true;
    }

    public void Cancel()
    {
        StopAllCoroutines();
        Object.FindObjectOfType<MenuOptionsView>().ForceClose();

        if (_tipList[currentTip] != null)
        {
            _tipList[currentTip].GetComponent<Tip>().Hide();
        }

        for (int i = 0; i < _tipList.Count; i++)
        {
            _tipList[i].SetActive(false);
        }

        this._cancelButton.SetActive(false);
        Object.FindObjectOfType<FeedController>().OpenAvailable = true;
    }
}
