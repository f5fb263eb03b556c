/*
 * Runs the mission selection screen. Start registers this screen with MainMenuController and reads
 * the current and unlocked mission numbers from PlayerPrefs, both defaulting to 1. It then labels
 * every mission button and records where the popup rests. ShowPopUp fills the popup from a clicked
 * MissionDetail and animates it growing out of that button. OnPlayButtonClick saves the chosen
 * mission and asks MainMenuController to load the level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MissionSelection : MonoBehaviour {

    public List<MissionDetail> missions;
    public MissionPopUp missionPopUp;

    [System.Serializable]
    public class MissionPopUp
    {
        public GameObject PopUp;
        public Text titleText;
        public Text cashText;
        public Text goldText;
        public Text timeText;
        public Image bgImage;
        public GameObject playButton;
        /// <summary>
        /// These three values are set in code, endPosition in Start and the other two in ShowPopUp,
        /// which is why they are hidden from the inspector.
        /// </summary>
        [HideInInspector] public Vector3 startPosition;
        [HideInInspector] public Vector3 endPosition;
        [HideInInspector] public Vector3 startScale;
        [Range(1, 10)]
        [Header("Animation")]
        public float speed = 1f;
    }

    public int currentMission;
    public int unlockedMission;
    /// <summary>
    /// Shared animation progress from 0 to 1; ShowPopUp resets it before each animation.
    /// </summary>
    float lerpTime;
	
    // Use this for initialization
	void Start () {

        MainMenuController.Instance.missionSelection = this;
        currentMission = PlayerPrefs.GetInt("CurrentMission", 1);
        unlockedMission = PlayerPrefs.GetInt("UnlockedMission", 1);
		for (int i = 0; i < missions.Count; i++)
        {
            if (missions[i])
            {
                missions[i].SetMissionDetail(unlockedMission);
            }
        }
        // This must run before any ShowPopUp, because the animation lerps toward this position,
        // which is where the popup sits in the loaded scene.
        missionPopUp.endPosition = missionPopUp.PopUp.transform.position;
	}

    public void OnPlayButtonClick()
    {
        PlayerPrefs.SetInt("CurrentMission", currentMission);
        MainMenuController.Instance.OnLoadLevel();
    }
    public void ShowPopUp(MissionDetail detail)
    {
        // The number is stored even for a locked mission, but the play button is hidden, so it
        // cannot be saved from this popup.
        currentMission = detail.no;
        if (detail.isLocked)
        {
            missionPopUp.playButton.SetActive(false);
            missionPopUp.titleText.text = "LOCKED";
        }
        else
        {
            missionPopUp.playButton.SetActive(true);
            missionPopUp.titleText.text = "MISSION :" + currentMission.ToString();
        }
        // The rewards are rolled at random each time the popup opens: cash 300 to 999, gold 1 to
        // 19 and time 120 to 299 seconds, because the integer Random.Range excludes its maximum.
        missionPopUp.cashText.text="$ "+ Random.Range(300, 1000).ToString();
        missionPopUp.goldText.text=Random.Range(1, 20).ToString();
        missionPopUp.timeText.text = Random.Range(120, 300).ToString()+" sec";
        missionPopUp.PopUp.SetActive(true);
        missionPopUp.bgImage.sprite = detail.bgSprite;
        missionPopUp.startScale = Vector3.zero;
        missionPopUp.startPosition = detail.transform.position;
        lerpTime = 0f;
        PlayPopUpAnimation();
    } 

    void PlayPopUpAnimation()
    {
        StopCoroutine("_PlayPopUpAnimation");
        StartCoroutine("_PlayPopUpAnimation");
    }

    IEnumerator _PlayPopUpAnimation()
    {
        // With speed 1 at 60 frames per second, lerpTime grows by about 0.0167 per step, so the
        // popup takes about one second; speed 2 halves that.
        lerpTime += Time.deltaTime * missionPopUp.speed;
        missionPopUp.PopUp.transform.position=Vector3.Lerp(missionPopUp.startPosition, missionPopUp.endPosition, lerpTime);
        missionPopUp.PopUp.transform.localScale = Vector3.Lerp(missionPopUp.startScale, Vector3.one, lerpTime);
        yield return null;
        // The coroutine restarts itself each frame until lerpTime reaches 1, where Lerp clamps at
        // endPosition.
        if (lerpTime >= 1)
        {
            StopCoroutine("_PlayPopUpAnimation");
        }
        else
        {
            StopCoroutine("_PlayPopUpAnimation");
            StartCoroutine("_PlayPopUpAnimation");
        }
    }
}
