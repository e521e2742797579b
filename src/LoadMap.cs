/*
 * Loads a map in two ways. On Start it parses the map text set on the component. When Steam
 * reports an installed workshop item, it reads the images and XML from the folder of the
 * configured workshop ID and parses them with sprites. Start also sends a workshop details query
 * for that ID, and the result is only logged.
 */
using System.IO;
using Newtonsoft.Json;
using Steamworks;
using UnityEngine;
using System.Xml.Serialization;
using MapEditor;

public class LoadMap : MonoBehaviour
{
    public string map;
    public ulong steamworksID;

    /// <summary>
    /// Kept in fields so the Steam registrations outlive Start.
    /// </summary>
    protected Callback<ItemInstalled_t> m_ItemInstalled;
    private CallResult<SteamUGCQueryCompleted_t> m_SteamUGCQueryCompleted;

    void Start()
    {
        m_ItemInstalled = Callback<ItemInstalled_t>.Create(ItemInstalled);
        m_SteamUGCQueryCompleted = CallResult<SteamUGCQueryCompleted_t>.Create(SteamUGCQueryCompleted);
        // Requests details for a single published file ID and binds the returned handle to the
        // call result, so SteamUGCQueryCompleted runs when the query finishes.
        m_SteamUGCQueryCompleted.Set(SteamUGC.SendQueryUGCRequest(SteamUGC.CreateQueryUGCDetailsRequest(new[] { new PublishedFileId_t(steamworksID) }, 1)));
        var parser = new MapParser();
        parser.Parse(map);
    }

    void SteamUGCQueryCompleted(SteamUGCQueryCompleted_t pCallback, bool result)
    {
        Debug.Log("Result Received: " + pCallback.m_unNumResultsReturned + " items, " + pCallback.m_unTotalMatchingResults + " total");
        SteamUGCDetails_t details;
        // Logs each returned title; nothing else uses the query result.
        for (uint i = 0; i < pCallback.m_unNumResultsReturned; i++)
        {
            SteamUGC.GetQueryUGCResult(pCallback.m_handle, i, out details);
            Debug.Log(details.m_rgchTitle);
        }
    }

    /// <summary>
    /// The callback's own data is not read. Install info is fetched for steamworksID, and the files
    /// load only when Steam returns that info.
    /// </summary>
    void ItemInstalled(ItemInstalled_t pCallback)
    {
        ulong sizeOnDisk;
        string folder;
        uint timeStamp;
        if (SteamUGC.GetItemInstallInfo(new PublishedFileId_t(steamworksID), out sizeOnDisk, out folder, 999999, out timeStamp))
        {
            Debug.Log("Item installed : " + folder);
            LoadMapFiles(folder);
        }
    }

    void LoadMapFiles(string path)
    {
        // 16 pixels per unit with a centred pivot. LoadImage replaces the 4096 placeholder size
        // with the PNG's own size, so each sprite is made again with that size.
        var baseSprite = Sprite.Create(new Texture2D(4096, 4096, TextureFormat.RGBA32, false), new Rect(0, 0, 4096, 4096), new Vector2(0.5f, 0.5f), 16);
        var baseBytes = File.ReadAllBytes(path + "/Base.png");
        // Point filtering is set before the image loads, so texels are sampled without smoothing.
        baseSprite.texture.filterMode = FilterMode.Point;
        baseSprite.texture.LoadImage(baseBytes);
        baseSprite = Sprite.Create(baseSprite.texture, new Rect(0, 0, baseSprite.texture.width, baseSprite.texture.height), new Vector2(0.5f, 0.5f), 16);

        var topSprite = Sprite.Create(new Texture2D(4096, 4096, TextureFormat.RGBA32, false), new Rect(0, 0, 4096, 4096), new Vector2(0.5f, 0.5f), 16);
        var topBytes = File.ReadAllBytes(path + "/Top.png");
        topSprite.texture.filterMode = FilterMode.Point;
        topSprite.texture.LoadImage(topBytes);
        topSprite = Sprite.Create(topSprite.texture, new Rect(0, 0, topSprite.texture.width, topSprite.texture.height), new Vector2(0.5f, 0.5f), 16);

        // MapData.xml is parsed together with the two sprites. A missing file makes
        // File.ReadAllText or File.ReadAllBytes throw.
        var mapXml = File.ReadAllText(path + "/MapData.xml");
        var parser = new MapParser();
        parser.Parse(mapXml, baseSprite, topSprite);
    }
}
