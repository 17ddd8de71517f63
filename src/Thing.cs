/*
 * Holds one project item's name, URL, position, rotation, scale and album entries. FindCorrectUrl
 * replaces a URL shorter than three characters with the server address plus the name, then marks
 * loading as finished.
 */
using UnityEngine;

public class Thing
{
    public Thing(string thingName, string url, Vector3 pos, Vector3 rot, Vector3 scale, string[] album)
    {
        _finishedLoading = false;

        _name = thingName;
        _url = url;
        _pos = pos;
        _rot = rot;
        _scale = scale;
        _album = album;
    }

    public bool _finishedLoading { get; private set; }
    public string _name { get; private set; }
    public string _url { get; private set; }
    public Vector3 _pos { get; private set; }
    public Vector3 _rot { get; private set; }
    public Vector3 _scale { get; private set; }
    public string[] _album { get; private set; }

    public void FindCorrectUrl()
    {
        // For example, "" or "ab" becomes ServerAddress() + _name; longer URLs are kept as they
        // are.
        if(_url.Length < 3)
        {
            _url = GlobalFunctions.ServerAddress() + _name;
        }

        // The flag is set on both paths, so it turns true once this method has run.
        _finishedLoading = true;
        Debug.Log("Correct URL: " + _url);
    }
}
