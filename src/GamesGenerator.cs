/*
 * An OnGUI tool that takes an admin key and bulk-creates App42 games named g_{pack}_{level}. A
 * throttled coroutine issues the requests, and asynchronous callbacks count successes and
 * failures. Generate initializes the SDK, builds the game service, resets the counters and starts
 * the coroutine, and Stop halts it. Create db's only initializes the SDK and builds a storage
 * service.
 */
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.game;
using com.shephertz.app42.paas.sdk.csharp.storage;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GamesGenerator : MonoBehaviour {


    private GameService gs;
    private App42GameCb gameCb;

    string apiKey = "YOUR_APP42_API_KEY";

    string adminApiKey = "";

    string secretKey = "YOUR_APP42_SECRET_KEY";

    float t = 0;

    int createdGames = 0;
    int creationErrors = 0;

    bool runToCreate = false;

    IEnumerator cEnum = null;

    /// <summary>
    /// Number of CreateGame requests issued but not yet answered; the coroutine raises it and
    /// either callback lowers it.
    /// </summary>
    int creationsInProcess = 0;

    


    /// <summary>
    /// 10 packs by 500 levels gives 5000 requested games per run.
    /// </summary>
    int maxPacks = 10;
    int maxLevels = 500;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

    }

    private void OnGUI()
    {

        GUILayout.BeginHorizontal();
        GUILayout.Label("Admin key:");
        adminApiKey = GUILayout.TextField(adminApiKey, GUILayout.MinWidth(300));
        GUILayout.EndHorizontal();

        // The button is evaluated first, so it is always drawn; the flag then blocks a second run
        // while one is active.
        if (GUILayout.Button("Generate") && !runToCreate)
        {
            generateGames();
        }

        if (GUILayout.Button("Stop"))
        {
            runToCreate = false;
            // The creation loop is this script's only coroutine.
            StopAllCoroutines();
            cEnum = null;
        }

        GUILayout.Label("t=" + t);
        GUILayout.Label("running: " + runToCreate);
        GUILayout.Label("created: " + createdGames);
        GUILayout.Label("errors: " + creationErrors);

        if (GUILayout.Button("Create db's"))
        {
            createDBs();
        }
    }

    void generateGames()
    {
        runToCreate = true;
         com.shephertz.app42.paas.sdk.csharp.App42API.Initialize(apiKey, secretKey);
         com.shephertz.app42.paas.sdk.csharp.App42Log.SetDebug(true);
        gs = com.shephertz.app42.paas.sdk.csharp.App42API.BuildGameService();
         gs.SetAdminKey(adminApiKey);




        creationsInProcess = 0;
        // Every request shares one callback object, so these counters are the only per-run
        // bookkeeping.
        gameCb = new App42GameCb(o =>
        {
            creationsInProcess--;
            createdGames++;
        }, e =>
        {
            Debug.LogError("Error creating game:" + e.Message);
            creationsInProcess--;
            creationErrors++;
        });


        createdGames = 0;
        creationErrors = 0;

        cEnum = gameCreationProcessor();
        StartCoroutine(cEnum);


    }

    IEnumerator gameCreationProcessor()
    {
        for (int i = 0; i < maxPacks; i++)
        {
            for (int j = 0; j< maxLevels; j++)
            {
                string gameName = string.Format("g_{0}_{1}",i, j);

                LogLog.Log("Create gamename: " + gameName);

                // Throttle: the coroutine yields while more than 5 requests are pending, so up to
                // 6 can be in flight. At 5 it proceeds and raises the count to 6, then waits for a
                // reply.
                while(creationsInProcess > 5)
                {
                    yield return null;
                }
                creationsInProcess++;
                gs.CreateGame(gameName, "Game config: " + gameName, gameCb);


            }
        }
    }


    void createDBs()
    {
        com.shephertz.app42.paas.sdk.csharp.App42API.Initialize(apiKey, secretKey);
        com.shephertz.app42.paas.sdk.csharp.App42Log.SetDebug(true);
        StorageService ss = com.shephertz.app42.paas.sdk.csharp.App42API.BuildStorageService(); 
    }
}
