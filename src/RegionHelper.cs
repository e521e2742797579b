/*
 * Moves the Photon connection to a cloud region chosen by code text or enum value, or lets Photon
 * ping the regions and pick the best. Picking the best disconnects, waits two seconds before
 * contacting the name server and two more before pinging. The whole sequence restarts whenever the
 * name-server connect call fails.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.General;
using UnityEngine;

using Settings = Assets.Scripts.Settings;

public class RegionHelper : MonoBehaviour
{
    List<Region> _availableRegions;

    void Update()
    {
    }

    public void SelectRegion(string regionCode)
    {
        CloudRegionCode region = CloudRegionCode.none;
        try
        {
            // The code is lower-cased to match the enum names; an unknown code is logged and
            // leaves region at none, so the connection is left alone.
            region = (CloudRegionCode) Enum.Parse(typeof (CloudRegionCode), regionCode.ToLower());
        }
        catch (Exception)
        {
            Debug.LogError("invalid region code: " + regionCode);
        }

        if (region != CloudRegionCode.none)
        {
            SelectRegion(region);
        }
    }

    public void SelectRegion(CloudRegionCode regionCode)
    {
        PhotonNetwork.Disconnect();
        PhotonNetwork.OverrideBestCloudServer(regionCode);

        // Normally a fresh connect follows the disconnect. While an attempt is still in progress,
        // a new one starts only once the last attempt is older than MaxConnectingDuration.
        if (!PhotonNetwork.connectedAndReady && !PhotonNetwork.connecting)
        {
            if (Singleton<ConnectionHandler>.Instance != null)
            {
                Singleton<ConnectionHandler>.Instance.LastConnectionAttempt = Time.time;
            }

            PhotonNetwork.ConnectToBestCloudServer(Settings.VersionNumber);
        }
        else if (!PhotonNetwork.connectedAndReady && Singleton<ConnectionHandler>.Instance != null &&
                 Singleton<ConnectionHandler>.Instance.LastConnectionAttempt + Settings.MaxConnectingDuration <
                 Time.time)
        {
            PhotonNetwork.ConnectToBestCloudServer(Settings.VersionNumber);
        }
    }

    public void SelectBestRegion()
    {
        PhotonNetwork.Disconnect();
        Invoke("ReConnectToNameServer", 2.0f);
    }

    public void ReConnectToNameServer()
    {
        // A false result goes straight back to SelectBestRegion, which disconnects again and
        // schedules another try two seconds later.
        bool connected = PhotonNetwork.networkingPeer.ConnectToNameServer();
        if (connected)
            Invoke("ReconnectToBest", 2.0f);
        else
            SelectBestRegion();
    }

    public void ReconnectToBest()
    {
        PhotonHandler.PingAvailableRegionsAndConnectToBest();
    }
}
