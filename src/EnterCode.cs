using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using LitJson;
using System.Text.RegularExpressions;


public class EnterCode : MonoBehaviour
{
    public string code;
    public GameObject loadingPanel;
    public GameObject startPanel, arPanel;
    public Text errorDisplay;

    /// <summary>
    /// Written by PingServer and read by SendCode; checkingConnection is the flag SendCode polls
    /// until the ping finishes.
    /// </summary>
    bool canConnectToServer;
    bool checkingConnection = false;
    bool codeEntered = false;
    bool processingJSON = false;

    private void Start()
    {
        // Prefills the last code that led to a successful project load, stored in Processjson.
        if(PlayerPrefs.HasKey("SavedCode"))
        {
            startPanel.transform.Find("InputField").gameObject.GetComponent<InputField>().text = PlayerPrefs.GetString("SavedCode");            
        }
        // A non-empty instantCode is submitted at once, skipping manual entry.
        if(GlobalFunctions.instantCode != string.Empty)
        {
            code = GlobalFunctions.instantCode;
            startPanel.transform.Find("InputField").gameObject.GetComponent<InputField>().text = code;
            SendTheCode();
        }
        else
        {
            startPanel.SetActive(true);
            loadingPanel.SetActive(false);
        }
    }

    public void ActivateQRReader()
    {
        loadingPanel.SetActive(true);
        // The loading panel stays up until the QRTest scene replaces this one.
        SceneManager.LoadSceneAsync("QRTest");
    }

    public void SendTheCode()
    {
        loadingPanel.SetActive(true);
        startPanel.SetActive(false);

        //MAKE SOUND
        gameObject.GetComponent<AudioSource>().PlayOneShot((AudioClip)Resources.Load("ClickUp"));

        // The code is reread from the input field, so callers that set code must also set the
        // field text, as Start and QRSendData do.
        code = startPanel.transform.Find("InputField").gameObject.GetComponent<InputField>().text;
        StartCoroutine(SendCode());
    }

    IEnumerator SendCode()
    {
        // While a lookup is running, a further call ends here without doing anything.
        if(!codeEntered)
        {
            codeEntered = true;
            errorDisplay.text = string.Empty;

            checkingConnection = true;
            // SendCode yields every frame until PingServer clears checkingConnection, which
            // happens within about ten seconds.
            StartCoroutine(PingServer());
            while (checkingConnection)
            {
                yield return null;
            }

            if(canConnectToServer)
            {
                // Lowercases the code and strips every run of characters other than letters,
                // digits, underscore and dot, so "Ab-12 3x" becomes "ab123x"; the length checks
                // use this cleaned string.
                string jsonUrl = Regex.Replace(code.ToLower(), @"[^a-zA-Z0-9_.]+", string.Empty, RegexOptions.Compiled);

                // The cleaned code must be exactly GlobalFunctions.codeLength characters long.
                if (jsonUrl.Length < GlobalFunctions.codeLength)
                {
                    codeEntered = false;
                    ProduceError("Code is too Short");
                }

                else if (jsonUrl.Length > GlobalFunctions.codeLength)
                {
                    codeEntered = false;
                    ProduceError("Code is too Long");
                }
                else
                {
                    //Do Send
                    jsonUrl = GlobalFunctions.ServerAddress() + GlobalFunctions.getProjectsEndpoint + jsonUrl;
                    // The request URL is the server address, then the projects endpoint, then the
                    // cleaned code.
                    Debug.Log("Send: " + jsonUrl);
                    UnityWebRequest request = UnityWebRequest.Get(jsonUrl);
                    yield return request.Send();

                    bool failure = false;
                    if (request.isNetworkError)
                    {
                        Debug.Log("Network Error");
                        failure = true;
                        GlobalFunctions.protocolPrefix = "http://";
                        jsonUrl = Regex.Replace(code.ToLower(), @"[^a-zA-Z0-9_.]+", string.Empty, RegexOptions.Compiled);
                        jsonUrl = GlobalFunctions.ServerAddress() + GlobalFunctions.getProjectsEndpoint + jsonUrl;
                        Debug.Log("Now Send: " + jsonUrl);
                        request.Dispose();
                        request = UnityWebRequest.Get(jsonUrl);
                        yield return request.Send();

                        if (!request.isNetworkError)
                        {
                            failure = false;
                        }
                        else
                        {
                            GlobalFunctions.protocolPrefix = "https://";
                            codeEntered = false;
                            Debug.LogError("Error: " + request.error);
                            ProduceError("Broken File");
                        }
                    }

                    // The failure guard keeps a failed retry from raising a second error here.
                    if (!failure && request.isHttpError)
                    {
                        failure = true;
                        codeEntered = false;
                        Debug.LogError("Error: " + request.error);
                        ProduceError("Broken File");
                    }

                    if (!failure)
                    {
                        // A body of exactly "[]" counts as an empty project, like a failed parse;
                        // both paths drop the code from the saved list.
                        if (request.downloadHandler.text != "[]")
                        {
                            codeEntered = false;
                            Debug.Log("Process Text: " + request.downloadHandler.text);
                            bool processed = false;
                            // Any exception from parsing or from a missing key is logged and
                            // leaves processed false.
                            try
                            {
                                processed = Processjson(request.downloadHandler.text);
                            }
                            catch (Exception e)
                            {
                                Debug.Log("JSON Error: " + e.Message);
                            }
                            if(!processed)
                            {
                                Debug.Log("JSON Processing Failed");
                                codeEntered = false;

                                RemoveCodeFromList(code);

                                ProduceError("Empty Project");
                            }
                        }
                        else
                        {
                            codeEntered = false;

                            RemoveCodeFromList(code);

                            ProduceError("Empty Project");
                        }
                    }
                    // Every path that sends a request reaches this Dispose, including error paths.
                    request.Dispose();
                }
            }
            else
            {
                ProduceError("Can't Connect to Server");
                codeEntered = false;
                loadingPanel.SetActive(false);
                startPanel.SetActive(true);
            }
        }
    }

    IEnumerator PingServer()
    {
        // The timeout uses time since level load; ten seconds without completion reports the
        // server as unreachable.
        float timer = Time.timeSinceLevelLoad;
        Ping myPing = new Ping(GlobalFunctions.GetServerPingIP());
        while (true)
        {
            if (myPing.isDone)
            {
                // Any finished ping counts as reachable; the ping time is not checked.
                canConnectToServer = true;
                checkingConnection = false;
                yield break;
            }

            if(Time.timeSinceLevelLoad - timer > 10)
            {
                canConnectToServer = false;
                checkingConnection = false;
                yield break;
            }

            // Checks once per frame, at the end of the frame.
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Returns false when "success" is false; any exception thrown here is caught by SendCode and
    /// counts as a failure. On success it plays a sound, copies the project fields into
    /// GlobalFunctions, updates the saved code and list, and starts loading RecoScene before it
    /// returns true.
    /// </summary>
    bool Processjson(string fullJson)
    {
        Debug.Log("Full JSON: " + fullJson);
        processingJSON = true;
        JsonData data = JsonMapper.ToObject(fullJson);
        if (!(bool)data["success"])
            return false;
        else if((bool)data["success"])
        {
            //MAKE SOUND
            gameObject.GetComponent<AudioSource>().PlayOneShot((AudioClip)Resources.Load("GoodCode"));

            // "project" must exist; fields read through JsonDataSearchWithKey fall back to an
            // empty string when absent.
            JsonData project = data["project"];
            // CustomCloudRecoTrackableEventHandler compares trackable names against this value.
            GlobalFunctions.targetNum = JsonDataSearchWithKey(project, "activemarker");

            string id = string.Empty;
            string name = string.Empty;
            string creator = string.Empty;
            string desc = string.Empty;
            string createDate = string.Empty;
            string modifyDate = string.Empty;
            string[] things = new string[0];

            
            id = JsonDataSearchWithKey(project, "_id");
            name = JsonDataSearchWithKey(project, "name");
            desc = JsonDataSearchWithKey(project, "desc");
            createDate = JsonDataSearchWithKey(project, "createdate");
            modifyDate = JsonDataSearchWithKey(project, "modifydate");

            // creator is an object, and only its username is kept; things is optional and stays an
            // empty array when missing.
            if (project.Keys.Contains("creator"))
                creator = JsonDataSearchWithKey(project["creator"], "username");

            if (project.Keys.Contains("things"))
                things = GetThings(project["things"]);

            GlobalFunctions.currentProject = new ProjectObject(id, name, desc, creator, createDate, modifyDate, things);

            // Saved only after success, so Start prefills a code that worked.
            PlayerPrefs.SetString("SavedCode", code);

            // Stored with the project name as a "code/name" entry.
            PutCodeOnList(name);

            Debug.Log("Got Here");

            SceneManager.LoadSceneAsync("RecoScene", LoadSceneMode.Single);
        }
        return true;
    }

    /// <summary>
    /// Returns the text form of the value under key when data is a JSON object that holds the key;
    /// null, arrays and plain values give an empty string.
    /// </summary>
    public string JsonDataSearchWithKey(JsonData data, string key)
    {
        string theString = string.Empty;

        if(data != null)
        {
            if(data.IsObject)
            {
                System.Collections.IDictionary dataObj = data;
                if (dataObj != null)
                {
                    if (dataObj.Contains(key))
                    {
                        theString = dataObj[key].ToString();
                    }
                }
            }
        }

        return theString;
    }

    /// <summary>
    /// Each element is written back out with ToJson, so nested objects keep their JSON text; an
    /// empty array gives an empty result.
    /// </summary>
    string[] GetThings(JsonData dataArr)
    {
        string[] things = new string[dataArr.Count];

        if(dataArr.Count > 0)
        {
            for(int i = 0; i < dataArr.Count; i++)
            {
                things[i] = dataArr[i].ToJson();
            }
        }

        return things;
    }

    /// <summary>
    /// Plays the BadCode sound, shows the message and returns from the loading panel to the start
    /// panel.
    /// </summary>
    void ProduceError(string errorText)
    {
        //MAKE SOUND
        gameObject.GetComponent<AudioSource>().PlayOneShot((AudioClip)Resources.Load("BadCode"));

        errorDisplay.text = errorText;
        startPanel.SetActive(true);
        loadingPanel.SetActive(false);
    }

    /// <summary>
    /// Keeps a comma-separated, newest-first list of up to five "code/name" entries under
    /// "CodeList". An identical existing entry leaves the list unchanged and does not move it to
    /// the front. It compares with the code field, which holds the raw input text rather than the
    /// cleaned code.
    /// </summary>
    void PutCodeOnList(string codeName)
    {
        Debug.Log("Put code on list");
        string savedList = string.Empty;
        if(PlayerPrefs.HasKey("CodeList"))
            savedList = PlayerPrefs.GetString("CodeList");

        if (savedList != string.Empty)
        {
            string[] splitList = savedList.Split(',');
            int count = 0;
            bool putCode = true;
            for(count = 0; count < splitList.Length; count++)
            {
                if (splitList[count] == code + "/" + codeName)
                {
                    putCode = false;
                }          
            }

            if(putCode)
            {
                string[] putList;

                //Has more than 5 things cut off the last thing
                if(splitList.Length >= 5)
                {
                    putList = new string[5];
                    putList[0] = code + "/" + codeName;
                    for (count = 1; count < putList.Length; count++)
                    {
                        putList[count] = splitList[count-1];
                    }
                }
                else
                {
                    putList = new string[splitList.Length + 1];
                    putList[0] = code + "/" + codeName;
                    for (count = 1; count < putList.Length; count++)
                    {
                        putList[count] = splitList[count-1];
                    }
                }

                String putString = putList[0];
                if (putList.Length > 1)
                {
                    for (count = 1; count < putList.Length; count++)
                    {
                        putString = putString + "," + putList[count];
                    }
                }

                PlayerPrefs.SetString("CodeList", putString);
            }
        }
        else
        {
            // An empty or missing list starts with the single new entry.
            PlayerPrefs.SetString("CodeList", code + "/" + codeName);
        }
    }

    /// <summary>
    /// Rebuilds the list without entries whose text before the first '/' equals code; entries with
    /// no '/' are kept. For example, removing "ab" from "ab/X,cd/Y" stores "cd/Y".
    /// </summary>
    public void RemoveCodeFromList(string code)
    {
        if(PlayerPrefs.HasKey("CodeList"))
        {
            string savedList = PlayerPrefs.GetString("CodeList");
            string[] splitList = savedList.Split(',');
            string putString = string.Empty;
            for (int count = 0; count < splitList.Length; count++)
            {
                int sIndex = splitList[count].IndexOf('/');
                if (sIndex < 0 || code != splitList[count].Remove(sIndex, splitList[count].Length - sIndex))
                {
                    if (putString != string.Empty)
                    {
                        putString = putString + "," + splitList[count];
                    }
                    else
                    {
                        putString = splitList[count];
                    }
                }
            }
            // Writes the result even when it is empty.
            PlayerPrefs.SetString("CodeList", putString);
        }
    }
}
