/*
 * Buffers analytics events until the Traintracks SDK is set up and then forwards them.
 * InitializeCache must run first: it registers an observer that stores each posted Analytic in
 * PostCache under Lock. Initialize creates and configures the SDK, replaces that observer with one
 * that posts events directly, and replays the buffered events. It relies on CacheSubscription,
 * which is set only by InitializeCache.
 */
using Traintracks;
using UnityEngine;
using System.Collections.Generic;
using WeltaVan;

public static class TrainTracks
{
    static ISubscription CacheSubscription;
    static List<Analytic> PostCache = new List<Analytic>();
    static Lock Lock = new Lock();

    public static void InitializeCache()
    {
        // In the editor every event is also logged; this observer is never removed.
        if (Application.isEditor)
        {
            Analytic.Posted.AddObserver(analytic =>
            {
                Logger.Log(analytic);
            });
        }

        CacheSubscription = Analytic.Posted.AddObserver(analytic =>
        {
            lock (Lock)
            {
                PostCache.Add(analytic);
            }
        });
    }
    
    public static void Initialize(string username, string userID)
    {
        var trainPrefab = Resources.Load("Traintracks-SDK");
        Object.Instantiate(trainPrefab);

        TraintracksSDK sdk = TraintracksSDK.Instance;
        sdk.IsDebugModeOn = false;

        sdk.Init("http://api.traintracks.io/v1/events",
            "YOUR_TRAINTRACKS_API_KEY",
            "YOUR_TRAINTRACKS_API_SECRET",
            "1.1.1",
            TraintracksUtil.DeviceInformation.Device,
            userID,
            username,
            TraintracksUtil.GetUniqueIdentifier());

        sdk.AutoStart = true;

        System.Action<Analytic> poster = analytic =>
        {
            // Event names get a "chess2." prefix before the analytic's own type name.
            TraintracksSDK.Instance.PostEvent("chess2." + analytic.TypeName, analytic.Data);
        };

        List<Analytic> oldCache;

        // Holding the same lock the cache observer uses, the buffered list is taken and the live
        // poster replaces the cache subscription. After this, PostCache is null and new events go
        // straight to the SDK.
        lock (Lock)
        {
            oldCache = PostCache;
            Analytic.Posted.AddObserver(poster);
            CacheSubscription.Unsubscribe();
            PostCache = null;
        }

        // Buffered events are sent after the live poster is attached, outside the lock, in the
        // order they were posted.
        foreach (var analytic in oldCache)
        {
            poster(analytic);
        }
    }
}
