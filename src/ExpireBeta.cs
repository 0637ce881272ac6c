using System;
using UnityEngine;



/// <summary>
/// Handles stopping the game from loading after the date of May 13, 2013 due to being a beta build.
/// </summary>
public class ExpireBeta : MonoBehaviour 
{
    /// <summary>
    /// When we start
    /// </summary>
    void Start()
    {
        // DateTime.Now is the device's local clock, so the cutoff moves with the device time
        // setting.
        DateTime expireDate = new DateTime(2013, 5, 13);
        
        // If no object named "logo" exists, nothing is stopped after expiry.
        GameObject go = GameObject.Find("logo") as GameObject;
        
        // Are we past the beta expiration
        if (DateTime.Now > expireDate) 
        {
            // Stop the logo from loading this beta
            if (go) 
            {
                ShowSplashImages splash = go.GetComponent<ShowSplashImages>() as ShowSplashImages;
                if (splash)
                    Destroy( splash );
            }
        }
        else 
        {
            // Before expiry only this object is removed, so the check runs once per scene load.
            Destroy (gameObject);
        }        
    }
}
