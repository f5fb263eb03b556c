/*
 * Downloads an XML catalogue from URL at startup and selects the Game nodes under the branch that
 * matches StoreName. It fills parallel arrays with each game's title, screenshot, icon and store
 * link. For each game, a coroutine then downloads the screenshot, shows it on the MoreGamesPanel
 * button with the same index and makes that button open the game's link. On quit, the current time
 * is saved to PlayerPrefs as a binary DateTime string.
 */
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Xml.XPath;
using System;
using UnityEngine.Events;
using UnityEngine.UI;

public class ReadData : MonoBehaviour
{

    public Store StoreName;
    string StoreLinklocal = "https://store.example/apps/dev?id=SampleDeveloper";

    public string[] GameIcon;
    public string[] GameScreenshot;
    public string[] GameURL;
    public string[] Title;
    Texture2D[] MoreGameImages;
    public Button[] MoreGamesPanel;
    public GameObject[] LeftPanel, PanelRect;
    public string URL;
    XmlDocument xmlDocLocal;
    XmlNodeList AllGames;
    DateTime currentDate, oldDate;
    double minutes;
    int count = 0;
    public Texture2D tex;

    public enum Store
    {
        Gamebook,
        BestFreeGames,
        ZennetoriOS,
    }


    private void OnApplicationQuit()
    {
        PlayerPrefs.SetString("sysString", System.DateTime.Now.ToBinary().ToString());
    }

    IEnumerator Start()
    {

        WWW www = new WWW(URL);
        yield return www;

        Debug.Log(www.text);

        xmlDocLocal = new XmlDocument();
        // With no resolver, LoadXml does not fetch external resources such as DTDs.
        xmlDocLocal.XmlResolver = null;
        xmlDocLocal.LoadXml(www.text);
        if (StoreName == Store.Gamebook)
            AllGames = xmlDocLocal.SelectNodes("MoreGames/Android/SelnoRel/AllGames/Game");
        else if (StoreName == Store.BestFreeGames)
            AllGames = xmlDocLocal.SelectNodes("MoreGames/Android/BestFreeGames/AllGames/Game");
        else if (StoreName == Store.ZennetoriOS)
            AllGames = xmlDocLocal.SelectNodes("MoreGames/iOS/ZennetoriOS/AllGames/Game");
        // The arrays are sized to the node count before ProcessGames fills them. If no nodes
        // match, the arrays are empty and no downloads start.
        GameIcon = new string[AllGames.Count];

        GameScreenshot = new string[AllGames.Count];
        GameURL = new string[AllGames.Count];
        Title = new string[AllGames.Count];
        MoreGameImages = new Texture2D[AllGames.Count];
        ProcessGames(AllGames, count);
    }

    /// <summary>
    /// The field count serves as the shared slot index for the data and the coroutine. If a Game
    /// node lacks one of the four child elements, the exception ends the loop and leaves the later
    /// slots unfilled.
    /// </summary>
    void ProcessGames(XmlNodeList nodes, int index)
    {
        try
        {
            foreach (XmlNode node in nodes)
            {
                if (count < AllGames.Count)
                {
                    Title[count] = node.SelectSingleNode("Title").InnerText;
                    GameScreenshot[count] = node.SelectSingleNode("GameScreenshot").InnerText;
                    GameIcon[count] = node.SelectSingleNode("GameIcon").InnerText;
                    GameURL[count] = node.SelectSingleNode("PlayStoreLink").InnerText;
                    StartCoroutine(GetGamesLinks(count, 0));
                    count++;
                }
            }
        }
        catch (Exception)
        {

            Debug.Log("Not Found");

        }

    }


    /// <summary>
    /// LoadImageIntoTexture resizes the 1x1 placeholder. The sprite covers the whole image with its
    /// pivot at the bottom-left corner. MoreGamesPanel needs at least one button per game.
    /// </summary>
    IEnumerator GetGamesLinks(int index, int panel)
    {
        var url = GameScreenshot[index];
        Texture2D texture = new Texture2D(1, 1);

        WWW www = new WWW(url);
        yield return www;
        www.LoadImageIntoTexture(texture);
        MoreGameImages[index] = texture;
        MoreGamesPanel[index].GetComponent<Image>().overrideSprite = Sprite.Create(MoreGameImages[index], new Rect(0, 0, MoreGameImages[index].width, MoreGameImages[index].height), new Vector2(0, 0), 100);
        MoreGamesPanel[index].onClick.AddListener(delegate { OpenUrl(GameURL[index]); });
    }

    public void OpenUrl(string URL)
    {

        Application.OpenURL(URL);
    }
}
