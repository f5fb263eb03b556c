/*
 * One mission button in the selection menu. MissionSelection calls SetMissionDetail with the
 * highest unlocked number, which sets isLocked and the title. OpenMission hands this button to
 * MissionSelection.ShowPopUp, which reads no, isLocked and bgSprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionDetail : MonoBehaviour {
    public int no;
    public Sprite bgSprite;
    public Image iconImage;
    public Text titleText;
    public string title;
    public bool isLocked;

    public MissionSelection missionSelection;
	// Use this for initialization
	void Start () {
        if (iconImage)
        {
            iconImage.sprite = bgSprite;
        }
	}

    public void SetMissionDetail(int unlockedMission)
    {
        // Missions numbered up to and including unlockedMission are open: with unlockedMission 3,
        // missions 1 to 3 unlock and mission 4 stays locked.
        if (no <= unlockedMission)
        {
            if (titleText)
            {
                titleText.text = "Mission :" + no.ToString();
            }
            if (iconImage)
            {
            }
            isLocked = false;
        }
        else
        {
            isLocked = true;
            if (titleText)
            {
                titleText.text = "Locked";
            }
            if (iconImage)
            {
            }
        }
    }

    public void OpenMission()
    {
        if (!missionSelection)
        {
            return;
        }
        missionSelection.ShowPopUp(this);
    }
}
