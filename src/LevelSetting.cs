/*
 * Holds one level button's UI references and starts that level when it is chosen.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class LevelSetting : MonoBehaviour
{

    public Button panel;
    public Text levelNumber;
    public Text bestTime;
    public Image lockImage;
    public StarClass stars;
    public bool locked = true;

    void Start()
    {
    }

    void Update()
    {
    }

    public void currentLevel(int current)
    {
        // Stores the zero-based button index plus one, the level number GameUI reads at start.
        PlayerPrefs.SetInt("CurrentLevelNumber", current + 1);
        MainMenu.Instance.StartGame();
    }


    [System.Serializable]
    public class StarClass
    {
        public Image Star1, Star2, Star3;
    }
}
