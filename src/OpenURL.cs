using UnityEngine;

public class OpenURL : MonoBehaviour
{
    /// <summary>
    /// URL comes from the button's inspector-set argument.
    /// </summary>
    public void OpenTab(string URL) //Button have URL assigned for it
    {
        Application.OpenURL(URL);//Using inbuilt Application.OpenURL method it will open the URL
    }
}
