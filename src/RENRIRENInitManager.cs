/*
 * When the scene starts, initializes attribution tracking, then the Facebook SDK, then requests
 * the remote configuration through RENRIRENGlobalParams.instance.
 */
using Facebook.Unity;
using UnityEngine;

public class RENRIRENInitManager : MonoBehaviour
{
    public static RENRIRENInitManager instance;
    
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    void Start()
    {
        OnAppLaunch();
    }

    private void OnAppLaunch()
    {
        Debug.Log("Init On App Launch");
        AppsFlyerTrackerCallbacks.instance.OnAppLaunch();
        FB.Init();
        RENRIRENGlobalParams.instance.UpdateParams();
    }
}
