/*
 * Toggles a VideoPlayer's sound between full and silent, storing the choice in PlayerPrefs under
 * PlayerPrefabKey as 0 for on and -1 for off. Start applies the stored state, and Pressed flips
 * it, saves it and applies it again, which also swaps the sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class VideoMuteButton : MonoBehaviour {
    public Sprite _OnSprite;
    public Sprite _OffSprite;

    public Image _image;


    [SerializeField]
    private VideoPlayer _videoPlayer;

    [SerializeField]
    private string PlayerPrefabKey = string.Empty; 

    public bool IsOn = true;

    private void Start() {
        CheckState();
    }

    private void CheckState() {
        // A missing key reads as 0, meaning on; any value other than 0 or -1 leaves the sprite and
        // volume unchanged.
        if(PlayerPrefs.GetInt(PlayerPrefabKey) == 0) {
            SetOnState();
        }

        else if(PlayerPrefs.GetInt(PlayerPrefabKey) == -1) {
            SetOffState();
        }
    }

    public void Pressed() {
        if (PlayerPrefs.GetInt(PlayerPrefabKey) == 0) {
            PlayerPrefs.SetInt(PlayerPrefabKey, -1);
        }

        else if (PlayerPrefs.GetInt(PlayerPrefabKey) == -1) {
            PlayerPrefs.SetInt(PlayerPrefabKey, 0);
        }

        PlayerPrefs.Save();
        CheckState();
    }

    private void SetOnState() {
        IsOn = true;
        _image.sprite = _OnSprite;
        _videoPlayer.GetTargetAudioSource(0).volume = 1;
    }

    private void SetOffState() {
        IsOn = false;
        _image.sprite = _OffSprite;
        _videoPlayer.GetTargetAudioSource(0).volume = 0;
    }
}
