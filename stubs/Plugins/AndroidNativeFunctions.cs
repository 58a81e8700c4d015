// Stand-in for the Android Native Functions plugin's AndroidNativeFunctions: the alert list the game
// opens. The list is a device dialog: it answers with the item at the index that the player's user
// chose (UnityEngine.DeviceDialog.NextAnswer), or is cancelled and calls nothing.
using System;
using UnityEngine;

public static class AndroidNativeFunctions
{
    public static void ShowAlertList(string title, string[] list, Action<string> action)
    {
        DeviceDialog.Open("alert list \"" + title + "\"", answer =>
        {
            int index;
            if (answer != null && int.TryParse(answer, out index) && index >= 0 && index < list.Length)
                action(list[index]);
            else
                Debug.Log("AndroidNativeFunctions: alert list \"" + title + "\" cancelled");
        });
    }
}
