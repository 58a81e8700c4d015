// Stand-in for the Reign plugin's StreamManager.LoadFileDialog and FolderLocations: the file dialog
// the game opens. It is a device dialog: it answers with the file whose path the player's user chose
// (UnityEngine.DeviceDialog.NextAnswer), read from disk, or is cancelled. The size limits are handed
// on unused: the file is given as it is.
using System;
using System.IO;
using UnityEngine;

namespace Reign
{
    public enum FolderLocations
    {
        Pictures
    }

    public delegate void StreamLoadedCallbackMethod(Stream stream, bool succeeded);

    public static class StreamManager
    {
        /// <summary>Calls back, on a later frame, with the chosen file's bytes and true; with null and
        /// false when the user cancels or the chosen file is not there or not of the given types.</summary>
        public static void LoadFileDialog(FolderLocations folderLocation, int maxWidth, int maxHeight, string[] fileTypes, StreamLoadedCallbackMethod streamLoadedCallback)
        {
            DeviceDialog.Open("file dialog (" + folderLocation + ")", path =>
            {
                if (path != null && File.Exists(path) &&
                    Array.Exists(fileTypes, t => path.EndsWith(t, StringComparison.OrdinalIgnoreCase)))
                {
                    streamLoadedCallback(new MemoryStream(File.ReadAllBytes(path)), true);
                }
                else
                {
                    Debug.Log("StreamManager: file dialog gave no file" + (path != null ? " (\"" + path + "\" is not a file of the given types)" : ""));
                    streamLoadedCallback(null, false);
                }
            });
        }
    }
}
