/*
 * Manages rewarded video ads through a singleton that counts seconds while an ad is ready, then
 * shows and flashes a HUD video button once 120 seconds have accrued. Clicking it plays the ad,
 * and the result opens a claim panel. The counter is saved to PlayerPrefs on quit and restored in
 * Awake. A finished ad lets the player claim 30 coins, after which the panel closes on a delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;

public class UnityAdManager : MonoBehaviour {

	/// <summary>
	/// Set by the first instance to wake; later instances leave it as it is.
	/// </summary>
	public static UnityAdManager Instance;

	public const float TIME_BETWEEN_ADS = 120;

	private const string KEY_SHOWN_TIME = "shownVideoTime";
	public ButtonHandler hudVideoButton, claimRewardButton;
	/// <summary>
	/// Seconds counted toward TIME_BETWEEN_ADS; it grows in Update only while an ad is ready, can
	/// be raised by ChangeTime, and is reset to 0 after each ad result.
	/// </summary>
	private float lastTime;
	public GameObject claimRewardPanel;
	public tk2dTextMesh claimAmount;

	public bool isButtonEnabled = false;

	private tk2dSprite videoButtonSprite;

	public const string ANDROID_ID = "YOUR_UNITY_ADS_GAME_ID";

	public ParticleSystem coinParticles;

	public tk2dTextMesh cannotClaimRewardLabel;

	private bool blueButton = true;

	public const string GA_CATAGORY_UNITY_AD = "Unity Video Ad";

	private const int coinsRewarded = 30;

	private float flashButtonTime;

	private const float FLASH_BUTTON_INTERVAL = 0.5f;
	void Awake(){
		if (Instance == null)
			Instance = this;

		if (Advertisement.isSupported) {
			// The Platform is supported.
			Advertisement.Initialize (ANDROID_ID, false);
		}else{
			// The Platform is not supported.
			Debug.Log("Platform not supported");
		}

		hudVideoButton.buttonClickEventCustom+=ShowVideoAd;
		claimRewardButton.buttonClickEventCustom += ClaimReward;

		// GetFloat returns 0 when the key was never saved, so a first run waits the full interval.
		lastTime = PlayerPrefs.GetFloat(KEY_SHOWN_TIME);

		claimAmount.text = "x"+coinsRewarded;

		claimRewardPanel.SetActive(false);
		videoButtonSprite = hudVideoButton.gameObject.GetComponent<tk2dSprite>();
		hudVideoButton.gameObject.SetActive(false);
	}

	void OnApplicationQuit(){
		PlayerPrefs.SetFloat(KEY_SHOWN_TIME, lastTime);
	}

	void Update(){
		if (Advertisement.isSupported && Advertisement.isInitialized && Advertisement.IsReady()) {
			// Example: with lastTime at 119.9 and a 0.2 s frame, the else branch brings it to
			// 120.1, and the next ready frame takes this branch and shows the button.
			if (lastTime >= TIME_BETWEEN_ADS) {
				flashButtonTime += Time.deltaTime;
	
				if(flashButtonTime >= FLASH_BUTTON_INTERVAL){
					flashButtonTime = 0;
					// Every FLASH_BUTTON_INTERVAL seconds the sprite swaps between the two named
					// sprites, so the button changes look twice a second.
					if(blueButton){
						videoButtonSprite.SetSprite(videoButtonSprite.GetSpriteIdByName("OrangeBuildMenuButton"));
					}else{
						videoButtonSprite.SetSprite(videoButtonSprite.GetSpriteIdByName("buildMenuButton"));
					}
					
					blueButton=!blueButton;
				}

				// isButtonEnabled keeps this from running every frame; DisablePanel clears it when
				// the claim panel closes.
				if(!isButtonEnabled && !hudVideoButton.gameObject.activeSelf){
					hudVideoButton.gameObject.SetActive(true);
					isButtonEnabled = true;
				}
			}else{
				if(hudVideoButton.gameObject.activeSelf){
					hudVideoButton.gameObject.SetActive(false);
				}
				lastTime += Time.deltaTime;
			}
		}else{
			// Hides the button while ads are unavailable; initialization is only retried while the
			// button is still active, since the whole block is gated on that.
			if(videoButtonSprite.gameObject.activeSelf){

				Debug.Log("Advertisement.isSupported "+Advertisement.isSupported+" Advertisement.isInitialized  "+Advertisement.isInitialized+" Advertisement.IsReady() "+Advertisement.IsReady());
				if(!Advertisement.isInitialized && Advertisement.isSupported){
					Advertisement.Initialize (ANDROID_ID, false);
				}

				videoButtonSprite.gameObject.SetActive(false);
			}
		}
	}

	public void ShowVideoAd(int button)
	{
		if (Advertisement.IsReady()) {
			var options = new ShowOptions { resultCallback = result => { 
				ShowedVideoAdWithResult(result); } 

			};
			// A null placement uses the default placement, and the callback passes the outcome to
			// ShowedVideoAdWithResult.
			Advertisement.Show(null, options); 
		}
	}

	public void ShowedVideoAdWithResult(ShowResult result)
	{
		Debug.Log("Video Ad Result"+result);
		// Resetting here restarts the interval for every outcome, failures and skips included.
		lastTime = 0;
		ForegroundMenus.Instance().HideMenus();
		TileMenus.Instance().HideMenus();
		claimRewardPanel.SetActive(true);

		// The claim panel opens whatever the result, but only a finished ad shows the claim button:
		// a skipped or failed one shows the cannot-claim label, and the panel closes on its own.
		if(result == ShowResult.Failed){
			AnalayticManager.LogEvent(GA_CATAGORY_UNITY_AD, "Failed","Video Ad Failed",0);
		}else if(result == ShowResult.Skipped){
			AnalayticManager.LogEvent(GA_CATAGORY_UNITY_AD, "Skipped","Video Ad Skipped by user",0);
		}else if(result == ShowResult.Finished){
			AnalayticManager.LogEvent(GA_CATAGORY_UNITY_AD, "Finished","Watched Video Ad",0);
		}

		hudVideoButton.gameObject.SetActive(false);
		cannotClaimRewardLabel.gameObject.SetActive(result != ShowResult.Finished);
		claimRewardButton.gameObject.SetActive(result == ShowResult.Finished);
		if(result != ShowResult.Finished){
			// A result other than finished closes the panel after 2 seconds; a finished ad waits
			// for ClaimReward instead.
			StartCoroutine(DisablePanel(2));
		}
	}

	public void ClaimReward(int buttonID){
		// Hiding the button first blocks a second claim during the one second the panel stays
		// open.
		claimRewardButton.gameObject.SetActive(false);
		LevelUpSystem.Instance().addCoin(coinsRewarded);
		coinParticles.Play();
		SoundManager.Instance.PlayOnShotClip(SoundManager.SoundClips.COIN_REWARD_02);
		StartCoroutine(DisablePanel(1));
	}

	IEnumerator DisablePanel(float delay){
		yield return new WaitForSeconds(delay);
		claimRewardPanel.SetActive(false);

		// Reactivated so the next finished ad shows it again, now that the panel is hidden.
		claimRewardButton.gameObject.SetActive(true);

		isButtonEnabled = false;
	}

	/// <summary>
	/// Adds an outside time offset to the counter; for example, lastTime 100 plus 30 gives 130,
	/// past the 120 s interval.
	/// </summary>
	public void ChangeTime(double timeDiff){
		lastTime += (float)timeDiff;
	}
}
