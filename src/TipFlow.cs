/*
 * Plays each tip in _tips in order, once per _playerPrefsKey. After _introDelay, each tip is shown
 * for _viewTime, hidden, and followed by a _timeBetweenTips pause. If the key is already set,
 * enabling the object disables it again. Finishing the loop sets the key and disables the object,
 * the cancel button skips to the next tip, and OnDisable stops the coroutines and resets the
 * position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

public class TipFlow : MonoBehaviour {

    [SerializeField] List<Tip> _tips;
    [SerializeField] string _playerPrefsKey;
    [SerializeField] float _introDelay;
    [SerializeField] float _viewTime;
    [SerializeField] float _timeBetweenTips;

    [SerializeField] Button _cancel;

    int _activeTip = 0;

    private void OnEnable() {
        if (PlayerPrefs.GetInt(_playerPrefsKey) == 0) {
            foreach (var tip in _tips) {
                tip.gameObject.SetActive(false);
            }

            StartShowingTips();
            _cancel.onClick.AddListener(CancelTip);
            // The button starts non-interactive, so it does nothing before the first tip appears
            // after _introDelay.
            _cancel.interactable = false;
        } else {
            Exit();
        }
    }

    private void Exit() {
        gameObject.SetActive(false);
    }

    private void OnDisable() {
        StopAllCoroutines();
        _cancel.onClick.RemoveListener(CancelTip);
        _activeTip = 0;
    }

    void StartShowingTips() {
        StartCoroutine(ShowDelayedTips());
    }

    IEnumerator ShowDelayedTips() {
        yield return new WaitForSeconds(_introDelay);
        yield return ShowTips();
    }

	IEnumerator ShowTips () {
        while (_activeTip < _tips.Count) {
            _tips[_activeTip].gameObject.SetActive(true);
            _tips[_activeTip].Show();
            _cancel.interactable = true;
            yield return new WaitForSeconds(_viewTime);
            _tips[_activeTip].Hide();
            yield return new WaitForSeconds(_timeBetweenTips);
            _activeTip++;
        }

        PlayerPrefs.SetInt(_playerPrefsKey, 1);
        PlayerPrefs.Save();

        Exit();
    }

    void CancelTip() {
        if (_activeTip < _tips.Count) {
            // The running loop is replaced by a fresh one from the next index, so the skipped
            // tip's hide and pause are not waited for; skipping the last tip ends the loop at
            // once, setting the key and exiting.
            StopAllCoroutines();
            _tips[_activeTip].gameObject.SetActive(false);
            _activeTip++;
            StartCoroutine(ShowTips());
        } else {
            Exit();
        }
    }

}
