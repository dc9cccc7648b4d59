/*
 * Writes a PlayFab error to the Unity log: its message, then each ErrorDetails entry as a
 * key/value pair followed by every element of that entry's value list on its own line.
 */
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

public class PlayFabErrorHandler {

    public static void HandlePlayFabError(PlayFabError error)
    {
        Debug.Log(error.ErrorMessage);
        if (error.ErrorDetails != null)
            foreach (var kv in error.ErrorDetails)
            {
                Debug.Log(string.Format("ErrorDetail: {0}", kv));
                var value = kv.Value;
                for (int i = 0 ; i < value.Count; i++)
                    Debug.Log(string.Format("ErrorInfo: {0}", value[i]));
            }
    }
}
