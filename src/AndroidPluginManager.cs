/*
 * Forwards game events and option changes to static methods of one Java class through Unity's
 * AndroidJavaClass, each forwarding method passing its arguments to CallStatic unchanged.
 * GetInstance creates a single instance on demand and shares it through a static field.
 */
using UnityEngine;

public class AndroidPluginManager : MonoBehaviour
{
    public static AndroidPluginManager instance;
    private AndroidJavaClass plugin;

    public static AndroidPluginManager GetInstance()
    {
        if (instance == null)
        {
            // AddComponent runs Awake at once on the new active object, so plugin is set before
            // the instance is returned.
            instance = new GameObject("AndroidPluginManager").AddComponent<AndroidPluginManager>();
        }

        return instance;
    }
    void Awake()
    {
        plugin = new AndroidJavaClass("com.ralralin.hammerswingplugin.RalralinPlugin");
    }

    void Update()
    {

    }

    public void LoadedScene()
    {
        plugin.CallStatic("loadedScene");
    }

    public void ButtonClick(int button)
    {
        plugin.CallStatic("buttonClick", button);
    }

    public void GameStart()
    {
        plugin.CallStatic("gameStart");
    }

    public void GameStop()
    {
        plugin.CallStatic("gameStop");
    }

    public void SetEffectSound(bool isOn)
    {
        plugin.CallStatic("setEffectSound", isOn);
    }

    public void SetBackgroundMusic(bool isOn)
    {
        plugin.CallStatic("setBackgroundMusic", isOn);
    }


    public void SetDeviceOn(bool isOn)
    {
        plugin.CallStatic("setDeviceOn", isOn);
    }

    public void OnApplicationQuit()
    {
        plugin.CallStatic("applicationQuit");
    }
}
