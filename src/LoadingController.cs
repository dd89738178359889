using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes by their build index for doors and other transitions.
/// </summary>
public class LoadingController : MonoBehaviour
{
    public static LoadingController Instance;

    private void Awake()
    {
        Instance = this;
    }

    public void LoadScene(int sceneID)
    {
        SceneManager.LoadScene(sceneID);
    }
}
