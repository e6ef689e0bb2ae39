/*
 * Talks to the puzzle server through a scene singleton. URLs are built from the configured root,
 * and GET and POST requests run as coroutines. Responses are parsed with JsonUtility into the
 * serializable classes at the end of the file, and the caller's success or error callback is
 * invoked. A counter of requests in flight backs isMakingNetworkCall.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;
using System;

public class CPBNetwork : Singleton<CPBNetwork>
{
    /// <summary>
    /// Counts requests started but not yet completed. It goes up before sending and down before the
    /// callback runs.
    /// </summary>
    int _networkCallStackCount;

    public int networkCallStackCount
    {
        get
        {
            return _networkCallStackCount;
        }
        set
        {
            Debug.Log("new Call Stack Value  = " + value);
            _networkCallStackCount = value;
        }
    }
    public bool isMakingNetworkCall
    {
        get
        {
            // The setter ignores its value, so this can only be read.
            return (networkCallStackCount > 0);
        }
        set
        {
        }
    }

    protected CPBNetwork() { }

    public void debug()
    {
        StartCoroutine(GetRequest(rootURL + "puzzlesets/?format=json", (UnityWebRequest wr) =>
        {
            // JsonUtility cannot parse a top-level JSON array, so the server's array is wrapped in
            // an object whose key matches CPBPuzzleSetListJSON.puzzlesets.
            string fullJSON = "{\"puzzlesets\":" + wr.downloadHandler.text + "}";
            Debug.Log(fullJSON);
            CPBPuzzleSetListJSON setList = JsonUtility.FromJson<CPBPuzzleSetListJSON>(fullJSON);
        }));
    }

    string rootURL
    {
        get
        {
            return CPBSettings.Instance.serverRootURL;
        }
    }

    public string gameReportURL()
    {
        return rootURL + "game/result/";
    }

    string puzzleSetURL(string id, string size, string dificulty)
    {
        // While the persistent played-game count, raised by CPBGameManager.reportGameEnd, is below
        // numberOfForcedEasyGames, the requested difficulty is replaced with "1".
        if(PlayerPrefs.GetInt("NumberOfGamePlayed")<CPBDefaults.numberOfForcedEasyGames)
        {
            dificulty = "1";
        }
        return rootURL + "puzzleset/" + id + "/" + size + "/" + dificulty + "/?format=json";

    }

    string puzzleURL(string id)
    {

        return rootURL + "puzzle/" + id + "/?format=json";

    }

    public void getPuzzle(string id, Action<CPBPuzzleJSON> successCallback, Action<UnityWebRequest> errorCallBack)
    {
        StartCoroutine(GetRequest(puzzleURL(id), (UnityWebRequest webRequest) =>
       {
           string jsonString = webRequest.downloadHandler.text;
           // Only requests flagged with isNetworkError skip parsing. Any other response body is
           // parsed, and a parse exception is also routed to errorCallBack.
           if (webRequest.isNetworkError)
           {
               errorCallBack(webRequest);
           }
           else
           {
               Debug.Log(jsonString);
               try
               {
                   CPBPuzzleJSON puzzle = JsonUtility.FromJson<CPBPuzzleJSON>(jsonString);
                   successCallback(puzzle);
               }
               catch (Exception e)
               {
                   Debug.Log(e);
                   errorCallBack(webRequest);
               }
           }
       }));
    }

    public void getPuzzleSet(string id, Action<CPBPuzzleSetJSON> successCallback, Action<UnityWebRequest> errorCallBack)
    {
        // Always requests a set of size "10", at the difficulty CPBGameManager.newGame stored on
        // the analytics singleton.
        Debug.Log(puzzleSetURL(id, "10", Singleton<CPBAnalytics>.Instance.matchDificulty));
        StartCoroutine(GetRequest(puzzleSetURL(id, "10", Singleton<CPBAnalytics>.Instance.matchDificulty), (UnityWebRequest webRequest) =>
       {
           string jsonString = webRequest.downloadHandler.text;
           if (webRequest.isNetworkError)
           {
               errorCallBack(webRequest);
           }
           else
           {
               Debug.Log(jsonString);
               try
               {
                   CPBPuzzleSetJSON puzzleSet = JsonUtility.FromJson<CPBPuzzleSetJSON>(jsonString);
                   successCallback(puzzleSet);
               }
               catch (Exception)
               {
                   errorCallBack(webRequest);
               }
           }
       }));
    }

    public void postGameReport(string json, Action<CPBPuzzleSetJSON> successCallback, Action<UnityWebRequest> errorCallBack)
    {
        WWWForm form = new WWWForm();
        // The report JSON travels as a single form field named "data".
        form.AddField("data", json);

        Debug.Log("Sending Game Report");

        StartCoroutine(PostRequest(gameReportURL(), form, (UnityWebRequest webRequest) =>
       {
           string jsonString = webRequest.downloadHandler.text;
           if (webRequest.isNetworkError)
           {
               errorCallBack(webRequest);
           }
           else
           {
               Debug.Log(jsonString);
           }
       }));
    }

    IEnumerator GetRequest(string uri, Action<UnityWebRequest> callback)
    {
        Debug.Log(uri);
        networkCallStackCount++;
        using (UnityWebRequest webRequest = UnityWebRequest.Get(uri))
        {
            // Request and wait for the desired page.
            yield return webRequest.SendWebRequest();
            // The last path segment is used only as a log label, e.g. ".../puzzle/42/?format=json"
            // logs as "?format=json".
            string[] pages = uri.Split('/');
            int page = pages.Length - 1;

            if (webRequest.isNetworkError)
            {
                Debug.Log(pages[page] + ": Error: " + webRequest.error);
            }
            else
            {
                Debug.Log(pages[page] + ":\nReceived: " + webRequest.downloadHandler.text);
            }

            // The counter drops before the callback, so isMakingNetworkCall already reflects
            // completion inside the callback.
            networkCallStackCount--;
            callback(webRequest);
        }
    }

    IEnumerator PostRequest(string uri, WWWForm form, Action<UnityWebRequest> callback)
    {
        Debug.Log(uri);
        networkCallStackCount++;
        using (UnityWebRequest webRequest = UnityWebRequest.Post(uri, form))
        {
            // Request and wait for the desired page.
            yield return webRequest.SendWebRequest();
            string[] pages = uri.Split('/');
            int page = pages.Length - 1;

            if (webRequest.isNetworkError)
            {
                Debug.Log(pages[page] + ": Error: " + webRequest.error);
            }
            else
            {
                Debug.Log(pages[page] + ":\nReceived: " + webRequest.downloadHandler.text);
            }

            networkCallStackCount--;
            callback(webRequest);
        }
    }

}

/// <summary>
/// Field names must match the server's JSON keys exactly for JsonUtility to fill them. plycount is
/// kept as a string, as it arrives.
/// </summary>
[Serializable]
public class CPBPuzzleJSON
{

    public string pgn;
    public string fen;
    public string plycount;
    public string id;
    public string stipulation;
}

[Serializable]
public class CPBPuzzleSetJSON
{
    public string seed;
    public string size;
    public string created_at;
    public List<CPBPuzzleJSON> puzzles;
}

[Serializable]
public class CPBPuzzleSetListJSON
{
    public List<CPBPuzzleSetJSON> puzzlesets;
}
