using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The loading screen; its callers show it, then it loads the scene asked for.
/// </summary>
public class Loading : MonoBehaviour
{
    public void Level(int index)
    {
        SceneManager.LoadScene(index);
    }
}
