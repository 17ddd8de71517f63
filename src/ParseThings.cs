/*
 * On enable, requests each item of GlobalFunctions.currentProject from the server one at a time
 * and hands each parsed item to the CreateThing component on this object. LoadJson builds the
 * request URLs, waits on processingJsonUrl between requests and updates a percentage label;
 * Processjson reads the item under "thing", builds a Thing from its filename, url, transform
 * vectors and album list, and dispatches on its type. The loading panel is hidden once every
 * request has been made.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using LitJson;
using UnityEngine.UI;
public class ParseThings : MonoBehaviour
{
    int _serverAddressIter = 0;

    public GameObject LoadingPanel;
    string[] jsonUrlArray;
    public bool processingJsonUrl = false;
    public Text loadingDisplay;

    private void OnEnable()
    {
        StartCoroutine(LoadJson());
    }

    /// <summary>
    /// processingJsonUrl acts as a one-at-a-time gate; only the error path here clears it,
    /// so whatever consumes a processed item must reset it or the next fetch never starts.
    /// </summary>
    IEnumerator LoadJson()
    {
        Debug.Log("Load JSON");
        jsonUrlArray = CreateJsonUrlArray();

        // Waits for any item still being handled from an earlier run before the first request.
        while (processingJsonUrl)
        {
            yield return null;
        }

        for (int i = 0; i < jsonUrlArray.Length; i++)
        {

            // Shows the share of items already started, truncated: item 2 of 8 shows 25%, so 100%
            // is never displayed before the label resets.
            loadingDisplay.text = (int)(((float)i / jsonUrlArray.Length) * 100) +"%";

            while (processingJsonUrl)
            {
                yield return null;
            }

            processingJsonUrl = true;

            Debug.Log("Loading New: " + jsonUrlArray[i]);

            UnityWebRequest request = UnityWebRequest.Get(jsonUrlArray[i]);

            // Yielding the send lets frames continue while the download runs.
            yield return request.Send();

            // On a network or HTTP error the gate is released and the item is skipped, so the loop
            // moves on to the rest.
            if (request.isNetworkError || request.isHttpError)
            {
                processingJsonUrl = false;
                Debug.LogError("ERROR: " + request.error);
            }
            else
            {
                // The gate stays set on this path; Processjson does not clear it.
                Processjson(request.downloadHandler.text);
            }
            // Disposed on both paths, after the body text has been read.
            request.Dispose();
        }

        // Reached once every item has been requested, not necessarily after the creation
        // coroutines started below have finished.
        LoadingPanel.SetActive(false);
        loadingDisplay.text = "0%";
    }

    void Processjson(string jsonString)
    {
        Debug.Log("Process JSON Sub-STRING:" + jsonString);
        // Every '<' is stripped from the body before parsing, and all fields below come from the
        // object under the top-level "thing" key.
        JsonData itemData = JsonMapper.ToObject(jsonString.Replace("<", string.Empty));
        itemData = itemData["thing"];

        string filename = string.Empty;
        string url = string.Empty;

        Vector3 pos = Vector3.zero;
        Vector3 rot = Vector3.zero;
        Vector3 scale = Vector3.zero;
        string[] album = null;

        // A missing key gives an empty string rather than a failure.
        filename = JsonDataSearchWithKey(itemData, "filename");
        url = JsonDataSearchWithKey(itemData, "url");

        // Without a transform entry all three vectors stay zero, scale included.
        if (itemData.Keys.Contains("transform"))
        {
            pos = CreateVectorFromJson(itemData["transform"], "position");
            rot = CreateVectorFromJson(itemData["transform"], "rotation");
            scale = CreateVectorFromJson(itemData["transform"], "scale");
        }

        // An empty album list gives null.
        album = GetStringArrayFromJson(itemData, "album");

        Debug.Log("CREATE OBJECT ");
        Thing newThing = new Thing(filename, url, pos, rot, scale, album);
        newThing.FindCorrectUrl();

        // The type is looked up again for each branch; a missing or unrecognised type creates
        // nothing, although the Thing has been built.
        if (JsonDataSearchWithKey(itemData, "type") == "image")
        {
            // Image, audio, box and album creation run as coroutines on this component; text and
            // video are called directly, and text also receives the raw "text" JSON.
            StartCoroutine(this.gameObject.GetComponent<CreateThing>().CreateImage(newThing));
        }
        else if (JsonDataSearchWithKey(itemData, "type") == "text")
        {
            this.gameObject.GetComponent<CreateThing>().CreateText(itemData["text"], newThing);
        }
        else if (JsonDataSearchWithKey(itemData, "type") == "audio")
        {
            StartCoroutine(this.gameObject.GetComponent<CreateThing>().CreateAudio(newThing));
        }
        else if (JsonDataSearchWithKey(itemData, "type") == "box")
        {
            StartCoroutine(this.gameObject.GetComponent<CreateThing>().CreateBox(newThing));
        }
        else if (JsonDataSearchWithKey(itemData, "type") == "video")
        {
            this.gameObject.GetComponent<CreateThing>().CreateVideo(newThing);
        }
        else if (JsonDataSearchWithKey(itemData, "type") == "album")
        {
            StartCoroutine(this.gameObject.GetComponent<CreateThing>().CreateAlbum(newThing));
        }

    }

    /// <summary>
    /// Returns the value's ToString form, or an empty string when data is null, is not an object,
    /// or lacks the key.
    /// </summary>
    public string JsonDataSearchWithKey(JsonData data, string key)
    {
        string value = string.Empty;

        if (data != null)
        {
            if (data.IsObject)
            {
                // Going through IDictionary lets Contains test for the key before it is read.
                System.Collections.IDictionary dictionary = data;

                if (dictionary != null)
                {
                    if (dictionary.Contains(key) == true)
                    {
                        value = dictionary[key].ToString();
                    }
                }
            }
        }

        return value;
    }

    /// <summary>
    /// Each raw id loses its first and last characters before being appended to the things
    /// endpoint, e.g. an id stored with quotes as "abc" becomes the endpoint followed by abc; an id
    /// shorter than two characters makes Remove or Substring throw.
    /// </summary>
    string[] CreateJsonUrlArray()
    {
        Debug.Log("Creating JSON Array *************************************************");
        string preAddress = GlobalFunctions.ServerAddress() + GlobalFunctions.getThingsEndpoint;
        // A copy of the project's array, so a second call on the same project strips the same ids.
        string[] serverArray = (string[])GlobalFunctions.currentProject._things.Clone();
        Debug.Log("Split into pieces");
        for (int i = 0; i < serverArray.Length; i++)
        {
            Debug.Log("Vanilla Piece: " + serverArray[i]);
            serverArray[i] = serverArray[i].Remove(0, 1);
            Debug.Log("Remove 1: " + serverArray[i]);
            serverArray[i] = serverArray[i].Substring(0, serverArray[i].Length - 1);
            Debug.Log("Get Substring: " + serverArray[i]);
            serverArray[i] = preAddress + serverArray[i];
            Debug.Log("Final Result: " + serverArray[i]);
            Debug.Log("**********************************");
        }
        return serverArray;
    }

    /// <summary>
    /// A missing named vector gives zero; when present, float.Parse uses the current culture and
    /// throws on an empty or missing component.
    /// </summary>
    Vector3 CreateVectorFromJson(JsonData data, string vectorName)
    {
        Vector3 vect = Vector3.zero;

        if (data.Keys.Contains(vectorName))
        {
            string x = JsonDataSearchWithKey(data[vectorName], "x");
            string y = JsonDataSearchWithKey(data[vectorName], "y");
            string z = JsonDataSearchWithKey(data[vectorName], "z");

            vect = new Vector3(float.Parse(x), float.Parse(y), float.Parse(z));
        }

        return vect;
    }

    /// <summary>
    /// Reads data[key] as a list of strings; an empty list, null data or non-object data gives
    /// null, and the explicit conversion expects every element to be a string.
    /// </summary>
    string[] GetStringArrayFromJson(JsonData data, string key)
    {
        string[] stringArray = null;

        if (data != null)
        {
            if (data.IsObject)
            {
                data = data[key];
                if (data.Count > 0)
                {
                    stringArray = new string[data.Count];
                    for (int i = 0; i < stringArray.Length; i++)
                    {
                        stringArray[i] = (string)data[i];
                    }
                }
                else
                {
                    stringArray = null;
                }

            }
        }
        return stringArray;
    }
}
