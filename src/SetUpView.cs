/*
 * Handles the profile set-up prompt with two buttons. Set up opens the set-up flow. Skip goes to
 * the permissions check and reports an abandoned profile to analytics.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetUpView : BaseView
{
    [Header("Specific")]
    [SerializeField] Button _setUpBtn;
    [SerializeField] Button _skipBtn;

    /// <summary>
    /// Listeners are added on enable and removed on disable, so re-enabling the view does not stack
    /// duplicate handlers.
    /// </summary>
    void OnEnable()
    {
        _setUpBtn.onClick.AddListener(SetUp);
        _skipBtn.onClick.AddListener(Skip);
    }

    void OnDisable()
    {
        _setUpBtn.onClick.RemoveListener(SetUp);
        _skipBtn.onClick.RemoveListener(Skip);
    }

    void Skip()
    {
        print("Skip");
        AppNavigation.Instance.LoadPermissionsCheck();
        AnalyticsWrapper.ReportAbandonedProfile();
    }

    void SetUp()
    {
        print("Set up");
        AppNavigation.Instance.LoadSetUp();
    }
}
