/*
 * Base behaviour for scene controllers. Unity's Awake, Start and OnDestroy forward to virtual
 * Super hooks that subclasses override. Start begins a banner poll every 2 seconds that cancels
 * itself once a banner is shown. Destruction kills all DOTween tweens and stops sound effects.
 */
using Common;
using UnityEngine.SceneManagement;
using UnityEngine;
using DG.Tweening;

public class PBase : MonoBehaviour {
    protected Common.AdsPosition mAdPos = Common.AdsPosition.Bottom;

    private void Awake()
    {
        SuperAwake();
    }

    private void Start()
    {
        SuperStart();
    }

    private void OnDestroy()
    {
		SuperDestroy();
	}

    protected virtual void SuperAwake()
    {
    }

    protected virtual void SuperStart()
    {
        InvokeRepeating("OnBannerShow", 0, 2);
    }

	protected virtual void SuperDestroy(){
		// Passing false kills the tweens without completing them.
		DOTween.KillAll(false);
		WJSound2D.StopAllEffect();
	}

	void LateUpdate(){
		if(Input.GetKeyUp(KeyCode.Escape)){
            WJUtils.CallAction_Void(16, string.Empty);
		}
	}

	protected void OnBannerShow()
    {
        // With no-ads bought, each poll returns early and nothing is shown.
        if (GameData.GetNoAds()) return;
        if (!WJUtils.IsAdsVisible())
        {
            CancelInvoke("OnBannerShow");
            ShowBanner();
        }
    }

    protected void ShowBanner()
    {
        WJUtils.ShowBanner(mAdPos);
    }

    protected void HideAds()
    {
        WJUtils.HideAds();
    }

    protected void RemoveBanner()
    {
        WJUtils.RemoveAds();
    }
}
