/*
 * Runs peer-to-peer matchmaking and the PvP message exchange over Unity's legacy networking and
 * master server. A search resets its state, then a WaitForHost coroutine asks a web service for a
 * waiting opponent. It either connects to that opponent's GUID or starts and registers its own
 * server. Meanwhile WaitForBot falls back to an AI battle if no battle has appeared after a delay.
 * Once peers connect, the AcceptConnection, ProcessBattle and StartBattle RPCs swap decks and
 * start combat, and later RPCs pass card plays, turns and exits to the battle singleton. The
 * static searchForPlayer flag is shared by all these paths and decides whether connections and
 * battles are still accepted.
 */
using System;
using System.Collections;
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class NetworkManager : MonoBehaviour
{
    /// <summary>
    /// Static, so coroutines, RPC handlers and the log callback all read one flag; FindMatch and
    /// StarSearching set it, while WaitForBot, Cancle and StartBattle clear it.
    /// </summary>
    public static bool searchForPlayer = false;

    /// <summary>
    /// Awake copies this and the two ports below into MasterServer and Network, so changing them
    /// after Awake has no effect.
    /// </summary>
    public string MasterServerIp = "192.168.2.147";

    public int MasterServerPort = 23456;

    public int natFacilitatorPort = 50005;

    /// <summary>
    /// When true, StartServer calls Network.InitializeSecurity before the server is initialized.
    /// </summary>
    public bool addNetworkSecurity;

    /// <summary>
    /// StartServer draws its listen port with the integer Random.Range, whose upper bound is
    /// exclusive, so ports run from 25000 to 25999.
    /// </summary>
    public int networkConnectionPortLow = 25000;

    public int networkConnectionPortHigh = 26000;

    /// <summary>
    /// Passed as the connection limit to InitializeServer; 1 allows a single opponent.
    /// </summary>
    public int maxNumConnections = 1;

    public string passwordRequired = string.Empty;

    public string gameName = "GameName";

    bool hostListPending;

    /// <summary>
    /// StartServer overwrites this with the device UDID before it is registered as the host's game
    /// type.
    /// </summary>
    public string gameMode = "GameMode";

    /// <summary>
    /// StartServer overwrites this with the current rank; GetMatchedHost parses host comments back
    /// with int.Parse.
    /// </summary>
    public string comment = string.Empty;

    public NetworkView networkView;

    /// <summary>
    /// Set only when master server registration succeeds and reset by StarSearching; GetMatchedHost
    /// uses it to choose between hosting and polling again.
    /// </summary>
    public bool servercreated;

    /// <summary>
    /// Holds the gameName of each host whose connection failed, appended by OnFailedToConnect.
    /// </summary>
    public List<string> RejectedUsers = new List<string>();

    /// <summary>
    /// Index into GetMatchedHost's filtered list; OnFailedToConnect increments it so the next
    /// attempt can pick a different host.
    /// </summary>
    public int HostCount;

    /// <summary>
    /// Set after ConnectToHost. A failure that follows the GUID connect in WaitForHost leaves it
    /// null, so null is what OnFailedToConnect adds to RejectedUsers.
    /// </summary>
    public string ConnectingPlayer;

    /// <summary>
    /// Seconds StarSearching waits before WaitForBot may switch to an AI battle.
    /// </summary>
    public float botwaittime=30;

    int rank;

    public void Awake()
    {
        MasterServer.updateRate = 5;
        MasterServer.ipAddress = MasterServerIp;
        MasterServer.port = MasterServerPort;
        Network.natFacilitatorIP = MasterServerIp;
        Network.natFacilitatorPort = natFacilitatorPort;

        // Lets LogCallback turn engine NAT punchthrough errors into connection failures during a
        // search.
        Application.RegisterLogCallback(LogCallback); 
    }

    // Start a server
    [ContextMenu("start server")]
    public void StartServer()
    {
        // NAT punchthrough is requested only when the device has no public address.
        bool useNat = !Network.HavePublicAddress();
        Network.incomingPassword = passwordRequired;

        if (addNetworkSecurity)
        {
            Network.InitializeSecurity();
        }

        // The UDID and rank stored here are what OnServerInitialized registers with the master
        // server.
        gameMode = DownloadContentManager.getInstance().getNativeUDID();
        comment = PVP_MainDriver.GetSharedInstance().CurrentRank.ToString();
        Debug.Log("creating server with rank=" + comment);  
        
        // Up to 10 attempts, each on a freshly drawn random port; after 10 failures the loop ends
        // without any further action.
        int tryconnect = 10;

        while (tryconnect > 0)
        {
            // On success Unity later sends OnServerInitialized, which registers the host.
            NetworkConnectionError connectionTestResult = Network.InitializeServer(maxNumConnections, UnityEngine.Random.Range(networkConnectionPortLow, networkConnectionPortHigh), useNat);
            if (connectionTestResult == NetworkConnectionError.NoError)
            {
                break;
            }
            tryconnect--;
        }
    }

    // Start requesting a host list after creating a master server event object
    public void RefreshHostList(bool starbot=true)
    {
        hostListPending = true;
        // The cached list is cleared before the new request so a stale list is not read.
        MasterServer.ClearHostList();
        MasterServer.RequestHostList(gameName);
        // The random float is passed as WaitForHost's waitime argument.
        StartCoroutine("WaitForHost", UnityEngine.Random.Range(0.1f, 2f));
    }

    /// <summary>
    /// Same request as RefreshHostList with a wider random range; used to restart the search after
    /// failed connections and disconnects.
    /// </summary>
    void ResetHostList()
    {
        hostListPending = true;
        MasterServer.ClearHostList();
        MasterServer.RequestHostList(gameName);
        StartCoroutine("WaitForHost", UnityEngine.Random.Range(0.1f, 5f));
    }

    /// <summary>
    /// Does nothing except clear the host list unless a search is active. Matching goes through the
    /// web service: it sends the user ID, this peer's GUID and rank, and gets back whether a
    /// waiting user was found.
    /// </summary>
    public IEnumerator WaitForHost(float waitime=0)
    {
        if (searchForPlayer)
        {

            // A range of "0" or an empty string leaves out the minrankpoints parameter; a range of
            // 500 appends "&minrankpoints=500".
            string matchmakingPointsRange = MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetSharedInstance().CurrentGuild].matchmakingPointsRange.ToString();

            // The peer's own GUID is sent as ipaddress so a later searcher can connect to it by
            // GUID, as this method does below.
            string getOnlineUserUrl = DownloadContentManager.getInstance().getSKServer(true) + "/users/onlineMatchUser.json?username=" + WWW.EscapeURL(DownloadContentManager.getInstance().getSKUserID()) + "&ipaddress=" + Network.player.guid 
                + "&rankpoints=" + SessionManager.SharedInstance().GetRank().ToString() 
                    + ((matchmakingPointsRange != "0" && matchmakingPointsRange != string.Empty) ? "&minrankpoints=" + matchmakingPointsRange : string.Empty);

            Debug.Log("Self GUID : " + Network.player.guid);

            WWW www = new WWW(getOnlineUserUrl);
            yield return www;
            // On a request error this coroutine ends without retrying, leaving WaitForBot as the
            // only fallback.
            if (www.error != null)
            {
                Debug.Log("Error receiving server response");
            }
            else
            {
                JSONNode readNode = JSONResult.Parse(www.text);
				Debug.Log(readNode["list"]["userfound"].Value);
				Utility.Log(" <readUserInfoServer> " + www.text);
				// "0" means nobody is waiting, so this peer becomes the host and waits. Otherwise
				// it connects to the returned GUID through the configured NAT facilitator.
				if (readNode["list"]["userfound"].Value == "0")
				{
					StartServer();
				}
				else
				{
					string opponentGuid = readNode["list"]["ipaddress"].Value;
                    Debug.Log("Opponent Guid : " + opponentGuid);
  
					Network.Connect(opponentGuid);
				}

            }
        }
        // Runs whether or not a search was active.
        MasterServer.ClearHostList();
    }

    /// <summary>
    /// Filters master server hosts by rank and by free slots, then connects to one chosen by
    /// HostCount, hosts its own game, or polls again.
    /// </summary>
    void GetMatchedHost(HostData[] data)
    {
        List<HostData> hosts = new List<HostData>();
        for (int i = 0; i < data.Length; i++)
        {
            // int.Parse throws FormatException if a host's comment is not an integer.
            int testrank = int.Parse(data[i].comment);
            // The window is exclusive: with rank 0, a host at 4499 passes and one at 4500 does
            // not.
            if (testrank < rank + 4500 && testrank > rank - 4500)
            {
                if (data[i].guid != Network.player.guid)
                {
                    if (data[i].playerLimit > 0)
                    {
                        hosts.Add(data[i]);
                    }
                }
                // The label is rewritten on every iteration, so after the loop it reflects only
                // the last host in data.
                PVP_UIController.GetSharedInstance().m_DeckCreationScreen.transform.FindChild("FindMatch/Label").GetComponent<UILabel>().text = "Match Found";
            }
            else
            {
                PVP_UIController.GetSharedInstance().m_DeckCreationScreen.transform.FindChild("FindMatch/Label").GetComponent<UILabel>().text = "No user found";              
            }
        }
        if (hosts.Count > 0)
        {
            // Compares counts only. Once as many users are rejected as there are matching hosts,
            // the search gives up on joining and hosts instead.
            if (RejectedUsers.Count == hosts.Count)
            {
                StartServer();
                return;
            }
            // With 3 matching hosts and HostCount 0, 1, 2 or 3, HostCount becomes 2, so the last
            // host in the list is chosen.
            if (hosts.Count >= HostCount)
            {
                HostCount = hosts.Count - 1;
            }
            
                // A rejected host is not retried; the list is requested again instead.
                if (!(RejectedUsers.Contains(hosts[HostCount].gameName)))
                {
                    ConnectToHost(hosts[HostCount]);
                    ConnectingPlayer = hosts[HostCount].gameName;
                }
                else
                {
                    ResetHostList();
                }
        }
        else
        {
            // With no matching host, the peer hosts once and afterwards keeps polling while its
            // server waits.
            if (searchForPlayer)
            {
                if (!servercreated)
                {
                    StartServer();
                }
                else
                {
                    ResetHostList();
                }

            }
        }

        Debug.Log("Searching for player" + hosts.Count);
    }

    /// <summary>
    /// Loads the combat bundle up front so an AI battle can start after the wait. The fallback runs
    /// only if the search is still on and no BattleRoot exists under the game UI. StarSearching
    /// starts this by name, which is what allows StartBattle and Cancle to stop it with
    /// StopCoroutine("WaitForBot").
    /// </summary>
    IEnumerator WaitForBot(float waittime)
    {
        BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.PVP_SHIPSCOMBAT);
        yield return new WaitForSeconds(waittime);

        if (searchForPlayer && 
            PVP_UIController.GetSharedInstance().m_ptrGameUI.transform.FindChild("BattleRoot")==null)
        {
            // Removes this peer from the web service's waiting list so no searcher is sent to it.
            string removeOnlineUserUrl = DownloadContentManager.getInstance().getSKServer(true) + "/users/deleteOnlineMatchUser.json?username=" + WWW.EscapeURL(DownloadContentManager.getInstance().getSKUserID()) + "&ipaddress=" + Network.player.guid;

            WWW www = new WWW(removeOnlineUserUrl);
            yield return www;
            // The flag is cleared only after the delete request finishes, so OnPlayerConnected can
            // still accept a connection during the request.
            searchForPlayer = false;
            Debug.Log("Connected to bot==" + System.DateTime.Now);
            
            // The radar is hidden and emptied only if the UI is still on one of these two screens.
            if (PVP_UIController.GetSharedInstance().GetState() == PVP_UIController.EUIState.DeckSelectionScreen ||PVP_UIController.GetSharedInstance().GetState() == PVP_UIController.EUIState.BackGroundAnimations)
            {
                PVP_UIController.GetSharedInstance ().Radar.SetActive (false);
                foreach( Transform child in PVP_UIController.GetSharedInstance().Radar.transform){
                    Destroy(child.gameObject);
                }
            }

            AISelectMenuAction.GetSharedInstance().StartCombat();
        }
    }

    /// <summary>
    /// The outcome arrives later through OnConnectedToServer or OnFailedToConnect.
    /// </summary>
    public void ConnectToHost(HostData host)
    {
        PVP_UIController.GetSharedInstance().m_DeckCreationScreen.transform.FindChild("FindMatch/Label").GetComponent<UILabel>().text ="Wating";                
        Network.Connect(host);
        
    }

    /// <summary>
    /// Unity calls this after InitializeServer succeeds. Registration uses the game type and
    /// comment that StartServer set, and OnMasterServerEvent reports the result.
    /// </summary>
    void OnServerInitialized()
    {

        MasterServer.RegisterHost(gameName, gameMode, comment); 
    }

    void OnMasterServerEvent(MasterServerEvent msEvent)
    {
        switch (msEvent)
        {
            // Registration failures are only logged, so servercreated stays false and
            // GetMatchedHost will try StartServer again.
            case MasterServerEvent.RegistrationFailedGameName:
                Debug.Log(msEvent);
                break;

            case MasterServerEvent.RegistrationFailedGameType:
                Debug.Log(msEvent);
                break;
            case MasterServerEvent.RegistrationFailedNoServer:
                Debug.Log(msEvent);
                break;
            case MasterServerEvent.RegistrationSucceeded:
                Debug.Log(msEvent);
                Debug.Log(MasterServer.ipAddress);
                Debug.Log(MasterServer.port);
                PVP_UIController.GetSharedInstance().m_DeckCreationScreen.transform.FindChild("FindMatch/Label").GetComponent<UILabel>().text ="Searching";                
                Debug.Log("server created= " + System.DateTime.Now);
                servercreated=true;
                break;
            case MasterServerEvent.HostListReceived:
                hostListPending = false;
                break;
        }
    }


    /// <summary>
    /// Waits for a first connection for at most 10 seconds of accumulated frame time, then sends
    /// TestRPC to it.
    /// </summary>
    public IEnumerator CallStartBattleCoroutine()
    {
        float timeOut = 0;

        while (Network.connections.Length == 0 && timeOut < 10)
        {
            Debug.Log(":/");
            // deltaTime is scaled by Time.timeScale, so the limit is in game time.
            timeOut += Time.deltaTime;
            yield return null;
        }
        Debug.Log(Network.connections[0].port);
        PVP_MainDriver.m_MultiplayerComponent.networkView.RPC("TestRPC", Network.connections[0]);
    }

    /// <summary>
    /// Client side: setting maxConnections to 0 stops further peers from connecting here, and any
    /// host this peer had registered is withdrawn.
    /// </summary>
    void OnConnectedToServer()
    { 
        Network.maxConnections=0;
        MasterServer.UnregisterHost();       
        
       
    }

    /// <summary>
    /// Server side of the handshake. While searching, the new player gets AcceptConnection with the
    /// server's NetworkPlayer; otherwise it is closed with notification.
    /// </summary>
    void OnPlayerConnected(NetworkPlayer player)
    {
        if (searchForPlayer)
        {
            PVP_MainDriver.m_MultiplayerComponent.networkView.RPC("AcceptConnection", player, Network.player);
        }
        else
        {
            Network.CloseConnection(player, true);
        }
        // Unregistered in both cases so no further clients are sent to this server.
        MasterServer.UnregisterHost();
    }

    /// <summary>
    /// Drops the buffered RPCs from the leaving player. A live PvP battle that is neither over nor
    /// against the AI continues against a bot.
    /// </summary>
    void OnPlayerDisconnected(NetworkPlayer player)
    {

        Network.RemoveRPCs(player);
        Debug.Log("disconnect");

        if (PvPBattle.GetSharedInstance() != null)
        {
            if (!PvPBattle.GetSharedInstance().BattleWithAi && !PvPBattle.GetSharedInstance().m_gameover)
            {
                AISelectMenuAction.GetSharedInstance().StarBot();
            }
        }
    }
    /// <summary>
    /// Also called from LogCallback on NAT punchthrough errors. Advancing HostCount and rejecting
    /// the current player steers the next GetMatchedHost pass away from this host.
    /// </summary>
    void OnFailedToConnect(NetworkConnectionError error)
    {
        Debug.Log("Failed to connect " + error);
        HostCount++;
        ResetHostList();
        RejectedUsers.Add(ConnectingPlayer);
        ConnectingPlayer = null;
    }

    /// <summary>
    /// Client side: restarts the host search and, as on the server, moves an unfinished PvP battle
    /// to a bot.
    /// </summary>
    void OnDisconnectedFromServer(NetworkDisconnection info)
    {
        Debug.Log("Disconnected from server " + info);
        ResetHostList();
        if (PvPBattle.GetSharedInstance() != null)
        {
            if (!PvPBattle.GetSharedInstance().BattleWithAi && !PvPBattle.GetSharedInstance().m_gameover)
            {
                AISelectMenuAction.GetSharedInstance().StarBot();
            }
        }
    }
    /// <summary>
    /// This code is to check for object serialization. 
    /// Helps in sending array and list of objects  
    /// </summary>
    /// <param name="obj">Object.</param>
    public static byte[] ObjectToByteArray(System.Object obj)
    {
        // A null object yields null instead of throwing; the bytes can be read back only through
        // ByteArrayToObject's binder rules.
        if (obj == null)
        {
            return null;
        }

        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();
        bf.Serialize(ms, obj);

        return ms.ToArray();
    }

    public static System.Object ByteArrayToObject(byte[] arrBytes)
    {
        if (arrBytes == null)
        {
            return null;
        }

        // The bytes are written and the stream rewound to 0, because Deserialize reads from the
        // current position.
        MemoryStream memStream = new MemoryStream();
        BinaryFormatter binForm = new BinaryFormatter();
        // Any type the binder refuses throws SerializationException and ends deserialization.
        binForm.Binder = new PeerDataBinder();
        memStream.Write(arrBytes, 0, arrBytes.Length);
        memStream.Seek(0, SeekOrigin.Begin);
        System.Object obj = (System.Object)binForm.Deserialize(memStream);

        return obj;
    }

    // A peer's bytes may hold only what an external call sends: its delegate and plain values.
    private class PeerDataBinder : SerializationBinder
    {
        /// <summary>
        /// Arrays are judged by their element type, so string[] and object[] pass. The delegate and
        /// member holder names are let through so CallExternalFunction can receive a delegate;
        /// every other type throws.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            Type element = (type != null && type.IsArray) ? type.GetElementType() : type;
            if (typeName.StartsWith("System.DelegateSerializationHolder") || typeName == "System.Reflection.MemberInfoSerializationHolder" ||
                (element != null && (element.IsPrimitive || element == typeof(string) || element == typeof(object))))
            {
                return type;
            }
            throw new SerializationException("A peer may not send " + typeName);
        }
    }

    [ContextMenu("Cancle")]
    public void Cancle()
    {
        // While the victory screen is showing, cancelling only clears UI delegates and leaves the
        // network state as it is.
        Transform rewardbarrel=PVP_UIController.GetSharedInstance().m_ptrGameUI.transform.FindChild("VictoryScreen");
        if(rewardbarrel.gameObject.activeInHierarchy)
        {
            UIController.GetSharedInstance().ClearAlldelegates();
            return;
        }

            // Both coroutines were started by name, which is what lets StopCoroutine with a string
            // stop them.
            StopCoroutine("WaitForBot");
            StopCoroutine("WaitForHost");       
            // StartCoroutine runs Removeuser up to its first yield at once, so its URL carries
            // this peer's GUID before Network.Disconnect runs.
            StartCoroutine(Removeuser());
            searchForPlayer = false;
            Network.Disconnect();
            MasterServer.UnregisterHost();
            PVP_UIController.GetSharedInstance().Radar.SetActive(false);
            foreach( Transform child in PVP_UIController.GetSharedInstance().Radar.transform){
                Destroy(child.gameObject);
            }
            PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.DeckSelectionScreen);
            PVP_SoundManger.GetsharedInstance().PlayAudioClip("Misc_CardTap");
            SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1, false, 1);
        
    }
    /// <summary>
    /// Fire and forget; the response is neither read nor checked.
    /// </summary>
    IEnumerator Removeuser()
    {
        string removeOnlineUserUrl = DownloadContentManager.getInstance().getSKServer(true) + "/users/deleteOnlineMatchUser.json?username=" + WWW.EscapeURL(DownloadContentManager.getInstance().getSKUserID()) + "&ipaddress=" + Network.player.guid;

        WWW www = new WWW(removeOnlineUserUrl);
        yield return www;
    }
    public delegate void ExternalFunction(params object[] args);

    [RPC]
    public void CallExternalFunction(byte[] function, byte[] args)
    {
        ExternalFunction remote = (ExternalFunction)ByteArrayToObject(function);
        // a peer may call only the game's own functions
        if (remote.GetInvocationList().Any(call => call.Method.DeclaringType.Assembly != typeof(NetworkManager).Assembly))
        {
            return;
        }
        // The deserialized args value has static type object, so C# wraps it in a one-element
        // params array; the whole value arrives as args[0].
        ExternalFunction func = new ExternalFunction(remote.Invoke);
        func(ByteArrayToObject(args));
    }

    [RPC]
    public void TestRPC()
    {
        PVP_UIController.GetSharedInstance().m_MainMenuPanel.transform.FindChild("Anchor - Top/Panel/HudTopShape_03/Text_PowerNo").GetComponent<UILabel>().text = "SUCCESS";
    }

    /// <summary>
    /// The three numeric strings go through int.Parse, so non-numeric input throws FormatException
    /// before the battle is updated.
    /// </summary>
    [RPC]
    public void SendCardDetails(string card, string attackship, string defenceship, string officerbonus)
    {
        CardsInfo _info = new CardsInfo(HashTableRetrieval.GetHashTableFromStringCode("oc132-" + card));
        
        int defence = int.Parse(defenceship);
        int attack = int.Parse(attackship);
        _info.OfficersBonus = int.Parse(officerbonus);

        PvPBattle.GetSharedInstance().ReadCardDetails(_info, attack, defence);
    }
    
    [RPC]
    public void CreateGhostship(string ship, string card, string oppnentship)
    {
        OfficerAbilites.GetSharedInstance().CreateGhostShip(ship,card,oppnentship,false);
    }

    [RPC]
    public void SendOfficersDetails(string card, string attackship)
    {
        OfficerInfo _info = new OfficerInfo(HashTableRetrieval.GetHashTableFromStringCode("oc110-" + card));

        //through the info pass it into the battle manager and set up the ability
        PvPBattle.GetSharedInstance().ApplyOffierAbilityforenemy(int.Parse(attackship), _info);
    }

    [RPC]
    public void GetCardDetailsFromOpponent()
    {
        PvPBattle.GetSharedInstance().SendCardDetails();
    }

    /// <summary>
    /// RemoveEmptyEntries drops the empty piece left by a trailing comma: "a,b," gives ["a","b"].
    /// </summary>
    [RPC]
    public void ReadOpponnetcardDetails(string cards)
    {
       char[] delimiterChars = { ',' };

        string[] cardcodes = cards.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);

       PvPBattle.GetSharedInstance().ReadOpponnetcardDetails(cardcodes);
    }

    /// <summary>
    /// Runs on the client after the server's OnPlayerConnected. It asks the server to run
    /// ProcessBattle and sends the client's own deck to the server through StartBattle.
    /// </summary>
    [RPC]
    public void AcceptConnection(NetworkPlayer _opponentplayer)
    {

        PVP_MainDriver.m_MultiplayerComponent.networkView.RPC("ProcessBattle", _opponentplayer, Network.player);
        string shipsarray = string.Empty;
        string shipsheath = string.Empty;

        for (int i = 0; i < DeckCreationMenuAction.m_ShipsList.Count; i++)
        {

            // Every entry ends with a comma, and receivers split with RemoveEmptyEntries; two
            // ships give codes "s1,s2," and health "100,80,".
            shipsarray = shipsarray + DeckCreationMenuAction.m_ShipsList[i].code + ",";
            shipsheath = shipsheath + DeckCreationMenuAction.m_ShipsList[i].hitPoints.ToString() + ",";
        }

        PVP_MainDriver.m_MultiplayerComponent.networkView.RPC("StartBattle", RPCMode.Server, shipsarray, shipsheath,
            PVP_MainDriver.GetSharedInstance().Profile_Manger.GetPlayerName(),
            PVP_MainDriver.GetSharedInstance().Profile_Manger.GetPlayerDpName(),
            Network.player);
    }


    /// <summary>
    /// Runs on the server; it builds its own deck strings the same way and sends them to the
    /// client's StartBattle, completing the exchange.
    /// </summary>
    [RPC]
    public void ProcessBattle(NetworkPlayer _opponentplayer)
    {
        string shipsarray = string.Empty;
        string shipsheath = string.Empty;

        for (int i = 0; i < DeckCreationMenuAction.m_ShipsList.Count; i++)
        {

            shipsarray = shipsarray + DeckCreationMenuAction.m_ShipsList[i].code + ",";
            shipsheath = shipsheath + DeckCreationMenuAction.m_ShipsList[i].hitPoints.ToString() + ",";
        }

        PVP_MainDriver.m_MultiplayerComponent.networkView.RPC("StartBattle", _opponentplayer, shipsarray, shipsheath,
            PVP_MainDriver.GetSharedInstance().Profile_Manger.GetPlayerName(),
            PVP_MainDriver.GetSharedInstance().Profile_Manger.GetPlayerDpName(),
            Network.player);
    }

    /// <summary>
    /// Runs on both peers with the other side's deck and is ignored once the search has ended.
    /// Codes and health values are paired by index, so both lists must be in the same order.
    /// </summary>
    [RPC]
    public void StartBattle(string opponentDeck, string OppenentHeath, string OpponentName, string OpponentDP, NetworkPlayer opponent)
    {
        if (searchForPlayer)
        {

            PvPBattle.GetSharedInstance().BattleWithAi = false;
            char[] delimiterChars = { ',' };

            string[] cardcodes = opponentDeck.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
            string[] health = OppenentHeath.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);

            List<ShipsInfo> ships = new List<ShipsInfo>();

            for (int i = 0; i < cardcodes.Length; i++)
            {
                ships.Add(new ShipsInfo(
				     HashTableRetrieval.GetHashTableFromStringCode("oc130-" + cardcodes[i]), false));

                ships[i].hitPoints = int.Parse(health[i]);

            }

            // Both peers derive turn order from Network.isServer, so the server moves first and
            // the client waits.
            if (Network.isServer)
            {
                PvPBattle.GetSharedInstance().IsServer = true;
                PvPBattle.GetSharedInstance().MyTurn = true;
            }
            else
            {
                PvPBattle.GetSharedInstance().IsServer = false;
                PvPBattle.GetSharedInstance().MyTurn = false;
            }
            // Init runs before any ships are created.
            PvPBattle.GetSharedInstance().Init();

            PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.BattleScreen);

            PvPBattle.GetSharedInstance().BattleWithAi = false;
            PvPBattle.GetSharedInstance().m_OpponentPlayer = opponent;

            Debug.Log("client ships=" + DeckCreationMenuAction.m_ShipsList.Count + "server ships="+ships.Count);
            // This peer's own ships are created with false and the opponent's with true.
            PvPBattle.GetSharedInstance().ShipsForBattleCreation(DeckCreationMenuAction.m_ShipsList, false, DeckCreationMenuAction.m_ShipsList.Count);
            PvPBattle.GetSharedInstance().ShipsForBattleCreation(ships, true, ships.Count);
            PvPBattle.GetSharedInstance().StartCombat();

            // Clearing the flag makes later StartBattle calls and new connections be ignored, and
            // stopping WaitForBot prevents the AI fallback.
            searchForPlayer = false;
            MasterServer.UnregisterHost();
            PVP_MainDriver.GetSharedInstance().Profile_Manger.Setprofile(OpponentName, OpponentDP);
            StopCoroutine("WaitForBot");

            Hashtable parameter = new Hashtable();
            parameter.Add("Rankpoints", PVP_MainDriver.GetSharedInstance().CurrentRank.ToString());
            parameter.Add("Current_level", HUDdisplay.g_icurrentLevel.ToString());
            parameter.Add("Guildname", MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetSharedInstance().CurrentGuild].label);
            parameter.Add("Username", PVP_MainDriver.GetSharedInstance().Profile_Manger.GetProfileName());           
			parameter.Add("Deckname", PVP_MainDriver.GetSharedInstance().DeckName);
			
			 string realuser = "0";
			
            if (PvPBattle.GetSharedInstance().BattleWithAi==true)
            {
                realuser = "1";
            }
            else {
                realuser = "0";
            }

			parameter.Add("Realuser", realuser);
			
			parameter.Add("Ships_Per_Battle", DeckCreationMenuAction.m_ShipsList.Count.ToString());
			
			Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Ships_Per_Battle", parameter);

            // The full card list is sent only after the battle is set up on this side.
            SendCards();
        }
    }
    //  Method to shift turn
    [RPC]
    public void ShiftTurn()
    {
        PvPBattle.GetSharedInstance().ShiftTurn();
        // The loop only logs the panel's child count, once for each child.
        for (int i = 0; i < PvPBattle.GetSharedInstance().m_CardsPanelActivePanel.transform.childCount; i++)
        {
            Debug.LogError(" network =" + PvPBattle.GetSharedInstance().m_CardsPanelActivePanel.transform.childCount);
        }
    }
    [RPC]
    public void Exit()
    {
        PvPBattle.GetSharedInstance().ShowVictoryScreen("VICTORY!", "Great victory, Admiral! We’ll hope to see the same impressive battle maneuvers in the imminent war.", true, true, false);
    }
    [RPC]
    public void SendEmoji(string name)
    {
        StartCoroutine( PVP_MainDriver.GetSharedInstance().Profile_Manger.ShowOpponentMessage(name));
    }

    [RPC]
    public void GetallOpponentCards(string cards)
    {
        AISelectMenuAction.GetSharedInstance().GetAllOpponentCards(cards);
    }
    [RPC]
    public void Stealcard()
    {
        // The integer Random.Range excludes its upper bound, so any index from 0 to Count - 1 can
        // be drawn.
        CardsInfo _info = PvPBattle.GetSharedInstance().Abilitycards[UnityEngine.Random.Range(0, PvPBattle.GetSharedInstance().Abilitycards.Count)];
        Debug.LogError("removed card ="+_info.code);
        if (PvPBattle.GetSharedInstance().m_Cards.ContainsValue(_info))
        {
            // Finds the card GameObject mapped to this info; its parent holds the card's UI and is
            // destroyed.
            GameObject _cardkey = PvPBattle.GetSharedInstance().m_Cards.FirstOrDefault(x => x.Value == _info).Key;
            Debug.LogError(_cardkey.name);
            PvPBattle.GetSharedInstance().m_Cards.Remove(_cardkey);
            Destroy(_cardkey.transform.parent.gameObject);
        }
        // The stolen card's code goes to the opponent's Sendcard before the card is removed from
        // this peer's list.
        PVP_MainDriver.m_MultiplayerComponent.networkView.RPC("Sendcard", PvPBattle.GetSharedInstance().m_OpponentPlayer, _info.code);
        PvPBattle.GetSharedInstance().Abilitycards.Remove(_info);
    }
    [RPC]
    public void Sendcard(string code)
    {
        // The receiving side rebuilds the card from its code and assigns it to the ship
        // Getaliveship(false) returns.
        ShipsInfo ship = PvPBattle.GetSharedInstance().Getaliveship(false);
        CardsInfo _card = new CardsInfo(HashTableRetrieval.GetHashTableFromStringCode("oc132-" + code));
        ship.AssignCard(_card);
        PvPBattle.GetSharedInstance().Createcard(_card);
        PvPBattle.GetSharedInstance().Abilitycards.Add(_card);
        Debug.LogError("card  added ="+_card.code+" to ship ="+ship.label);

    }
    [RPC]
    public void AddSecoundaryCardAbilty_Opponent(int Index, int targetindex, bool isenemy, string card)
    {
        CardsInfo _info = new CardsInfo(HashTableRetrieval.GetHashTableFromStringCode("oc132-" + card));
        ShipsInfo _player = null;
        GameObject _target = null;
        // isenemy picks which side's info and ship arrays Index and targetindex refer to.
        if (isenemy)
        {
            _player = PvPBattle.GetSharedInstance().m_pszEnemyShipsInfo[Index];

            // Cards of type All keep a null target, and targetindex is not read.
            if (_info.cardAttacktype == CardsInfo.CardType.All)
            {
            }
            else
            {
                _target = PvPBattle.GetSharedInstance().m_pszShipsArray[targetindex];
            }
        }
        else
        {
            _player = PvPBattle.GetSharedInstance().m_pszPlayerShipsInfo[Index];

            if (_info.cardAttacktype == CardsInfo.CardType.All)
            {
            }
            else
            {
                _target = PvPBattle.GetSharedInstance().m_pszEnemyShipsArray[targetindex];
            }
        }
        _player.TargetShip = _target;
        _player.CardAssignedIncombat = _info;
        _info.currentship = _player;
        PvPBattle.GetSharedInstance().AddSecoundaryCardAbilty(_player);
    }

    /// <summary>
    /// Refuses to start unless the deck qualifies. It then sets the search flag, loads the combat
    /// bundle and switches the UI to the background animations.
    /// </summary>
    public void FindMatch()
    {
        bool b =PVP_MainDriver.GetSharedInstance().Checkdeckqualifiedforbattle();
        if(!b)
        {
            return;
        }
        
        PVP_MainDriver.GetSharedInstance().LoadCombatShipsBundle();

        GameObject ring = Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath + "Prefabs/ring")) as GameObject;
        NGUITools.SetLayer(ring, 0);
        // searchForPlayer is set here, but this method starts neither search coroutine.
        ring.transform.localPosition = new Vector3(6200, 2700, -1331);
        searchForPlayer = true;

        SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization, 1f, false, 1 );

        PVP_UIController.GetSharedInstance().m_DeckCreationScreen.transform.FindChild("FindMatch/Label").GetComponent<UILabel>().text = "Connecting";
        
        PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.BackGroundAnimations);

        PVP_UIController.GetSharedInstance().m_DeckCreationScreen.transform.FindChild ("Anchor-Left").gameObject.SetActive(false);
        PVP_UIController.GetSharedInstance().m_DeckCreationScreen.transform.FindChild ("FindMatch").gameObject.SetActive(false);
        if(PowerhourPVP.GetSharedInstance().powerhourobj!=null)
        {
            PowerhourPVP.GetSharedInstance().powerhourobj.SetActive(false);
        }
        Hashtable parameter = new Hashtable();
        parameter.Add("Rankpoints", PVP_MainDriver.GetSharedInstance().CurrentRank.ToString());
        parameter.Add("Current_level", HUDdisplay.g_icurrentLevel.ToString());
        parameter.Add("Guildname", MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetSharedInstance().CurrentGuild].label);
        parameter.Add("Username", PVP_MainDriver.GetSharedInstance().Profile_Manger.GetProfileName());
        Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Findmatch", parameter);
        PVPTutorialController.GetSharedInstance().DismissTutorialView();
    }

    /// <summary>
    /// Each selected card becomes "code,bonus,shipIndex:". Ship 0 with card c1, bonus 2, and ship 1
    /// with card c2, bonus 0, give "c1,2,0:c2,0,1:".
    /// </summary>
    public void SendCards()
    {
        string cards = string.Empty;
        for (int i = 0; i < DeckCreationMenuAction.m_ShipsList.Count; i++)
        { 
            for (int j = 0; j < DeckCreationMenuAction.m_ShipsList[i].selectedcards.Count; j++)
            {
                cards = cards + DeckCreationMenuAction.m_ShipsList[i].selectedcards[j].code + "," + DeckCreationMenuAction.m_ShipsList[i].selectedcards[j].OfficersBonus.ToString()+ "," + i.ToString()+":";
            }

        }
        Debug.LogError("Cards string="+cards);
        PVP_MainDriver.m_MultiplayerComponent.networkView.RPC("GetallOpponentCards", PvPBattle.GetSharedInstance().m_OpponentPlayer, cards);
    }

    /// <summary>
    /// Engine error messages starting with this text are treated as failed connections while
    /// searching, so HostCount advances and hosts are requested again.
    /// </summary>
    void LogCallback(string condition, string stackTrace, LogType type)
    {
        if(type==LogType.Error)
        {
        if (condition.StartsWith("Receiving NAT punchthrough attempt from target", System.StringComparison.Ordinal) && searchForPlayer)
        {
            OnFailedToConnect(NetworkConnectionError.NATPunchthroughFailed);
        }
        }
    }

    /// <summary>
    /// During the tutorial a bot follows after 1 second and Cancel is hidden. Otherwise the search
    /// state is reset before polling starts and before the timer for the bot fallback begins.
    /// </summary>
    public void StarSearching()
    {
        searchForPlayer = true;

        if (PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
        {
            StartCoroutine("WaitForBot", 1f);
            PVP_UIController.GetSharedInstance().Searching.transform.FindChild("Cancel").gameObject.SetActive(false);
        }
        else
        {
            servercreated = false;
            HostCount = 0;
            ConnectingPlayer = null;
            RejectedUsers.Clear();
            RefreshHostList();
            StartCoroutine("WaitForBot", botwaittime);
        }
    }
}
