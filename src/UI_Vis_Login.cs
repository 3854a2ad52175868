/*
 * Passes the typed username and password to the account manager's login when click runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Vis_Login : MonoBehaviour
{
    public InputField username;
    public InputField password;

    void Start()
    {
    }

    void Update()
    {
    }

    public void click()
    {
        Service_AccountManager.instance.login(username.text, password.text);
    }
}
