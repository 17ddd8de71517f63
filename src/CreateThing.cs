/*
 * Builds one scene object per fetched item under manager: textured quads for images and album
 * frames, a six-quad cube for boxes, a TextMesh for text, and audio and video components. The
 * download methods are coroutines that fetch through UnityWebRequest. Whether the fetch worked or
 * not, each ends in ItemDone, which clears processingJsonUrl on the ParseThings beside this
 * component. Place puts every object at the item's local position, rotation and scale, and
 * MakeQuad gives each quad its own copy of the DefaultMat resource.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using LitJson;

/// <summary>
/// Makes each fetched item by its type under the content object that the tracking handler shows and
/// hides, and opens ParseThings' gate for the next item.
/// </summary>
public class CreateThing : MonoBehaviour
{
    /// <summary>
    /// Parent of everything made here; it must be set before any Create call, since Place reads it.
    /// </summary>
    public GameObject manager;

    public IEnumerator CreateImage(Thing thing)
    {
        UnityWebRequest request = UnityWebRequestTexture.GetTexture(thing._url);
        yield return request.Send();

        if (Downloaded(request))
        {
            MakeQuad("Image", thing, DownloadHandlerTexture.GetContent(request));
        }
        // Dispose and ItemDone run on failure too, so a failed download still clears the flag.
        request.Dispose();
        ItemDone();
    }

    public void CreateText(JsonData textData, Thing thing)
    {
        ParseThings parser = GetComponent<ParseThings>();
        Color colour;
        // The parse result is ignored, so a bad colour string leaves colour as TryParseHtmlString
        // set it; float.Parse throws on a missing or non-numeric size before anything is made.
        ColorUtility.TryParseHtmlString(parser.JsonDataSearchWithKey(textData, "colour"), out colour);
        TextInfo info = new TextInfo(colour, float.Parse(parser.JsonDataSearchWithKey(textData, "size")), parser.JsonDataSearchWithKey(textData, "content"));

        GameObject textObject = Place(new GameObject("Text"), thing);
        TextMesh textMesh = textObject.AddComponent<TextMesh>();
        textMesh.text = info._content;
        textMesh.color = info._colour;
        textMesh.characterSize = info._size;
        ItemDone();
    }

    public IEnumerator CreateAudio(Thing thing)
    {
        UnityWebRequest request = UnityWebRequestMultimedia.GetAudioClip(thing._url, AudioType.WAV);
        yield return request.Send();

        if (Downloaded(request))
        {
            // Built inactive so the clip is set before the source wakes; it plays once the content shows.
            GameObject audioObject = new GameObject("Audio");
            audioObject.SetActive(false);
            Place(audioObject, thing);
            audioObject.AddComponent<AudioSource>().clip = DownloadHandlerAudioClip.GetContent(request);
            audioObject.SetActive(true);
        }
        request.Dispose();
        ItemDone();
    }

    public IEnumerator CreateBox(Thing thing)
    {
        UnityWebRequest request = UnityWebRequestTexture.GetTexture(thing._url);
        yield return request.Send();

        if (Downloaded(request))
        {
            GameObject box = Place(new GameObject("Box"), thing);
            // Six faces half a unit out along each axis make a unit cube, and each turn points a
            // quad's face, which faces -Z unturned, outward: the +Z face turns 180° about Y, the
            // +X face -90°.
            Vector3[] sides = { Vector3.forward, new Vector3(0, 0, -1), new Vector3(1, 0, 0), new Vector3(-1, 0, 0), new Vector3(0, 1, 0), Vector3.down };
            Vector3[] turns = { new Vector3(0, 180, 0), Vector3.zero, new Vector3(0, -90, 0), new Vector3(0, 90, 0), new Vector3(90, 0, 0), new Vector3(-90, 0, 0) };
            for (int i = 0; i < sides.Length; i++)
            {
                GameObject side = GameObject.CreatePrimitive(PrimitiveType.Quad);
                side.transform.SetParent(box.transform);
                side.transform.localPosition = sides[i] * 0.5f;
                side.transform.localEulerAngles = turns[i];
            }
            box.AddComponent<ApplyTexturesToFakeCube>().ApplyTexture(DownloadHandlerTexture.GetContent(request));
        }
        request.Dispose();
        ItemDone();
    }

    public void CreateVideo(Thing thing)
    {
        // The path is set before the component first runs, which is when the content shows.
        GameObject videoObject = new GameObject("Video");
        videoObject.SetActive(false);
        Place(videoObject, thing);
        videoObject.AddComponent<VideoPlayerFunction>().path = thing._url;
        videoObject.SetActive(true);
        ItemDone();
    }

    public IEnumerator CreateAlbum(Thing thing)
    {
        AlbumObject.AnimationInstance album = new AlbumObject.AnimationInstance();
        album.pos = thing._pos;
        album.rot = thing._rot;
        album.scale = thing._scale;
        // A null album gives zero textures: ItemDone runs and nothing is made.
        album.textures = new Texture[thing._album == null ? 0 : thing._album.Length];

        for (int i = 0; i < album.textures.Length; i++)
        {
            // Album entries are paths joined to the server address, while _url in the other
            // methods is used as given.
            UnityWebRequest request = UnityWebRequestTexture.GetTexture(GlobalFunctions.ServerAddress() + thing._album[i]);
            yield return request.Send();

            // One failed frame abandons the whole album; nothing is shown.
            if (!Downloaded(request))
            {
                request.Dispose();
                ItemDone();
                yield break;
            }
            album.textures[i] = DownloadHandlerTexture.GetContent(request);
            request.Dispose();
        }
        // ItemDone comes before the endless slideshow, so later items are not held up by it.
        ItemDone();

        if (album.textures.Length == 0)
            yield break;

        Material material = MakeQuad("Album", thing, album.textures[0]);
        // Each texture shows for one second: three frames cycle every three seconds for as long as
        // this coroutine runs.
        while (true)
        {
            foreach (Texture texture in album.textures)
            {
                material.mainTexture = texture;
                yield return new WaitForSeconds(1f);
            }
        }
    }

    bool Downloaded(UnityWebRequest request)
    {
        // An HTTP error status such as 404 counts as a failure, as does a network error.
        if (request.isNetworkError || request.isHttpError)
        {
            Debug.LogError("Download failed: " + request.url + " " + request.error);
            return false;
        }
        return true;
    }

    Material MakeQuad(string name, Thing thing, Texture texture)
    {
        GameObject quad = Place(GameObject.CreatePrimitive(PrimitiveType.Quad), thing);
        quad.name = name;
        // A copy per quad, so the album's texture changes touch only its own quad and never the
        // loaded resource.
        Material material = new Material(Resources.Load("DefaultMat") as Material);
        material.mainTexture = texture;
        quad.GetComponent<MeshRenderer>().material = material;
        return material;
    }

    GameObject Place(GameObject item, Thing thing)
    {
        item.transform.SetParent(manager.transform);
        item.transform.localPosition = thing._pos;
        item.transform.localEulerAngles = thing._rot;
        item.transform.localScale = thing._scale;
        return item;
    }

    void ItemDone()
    {
        GetComponent<ParseThings>().processingJsonUrl = false;
    }
}
