/*
 * Static helpers that translate between the app's types and Photon's: region strings and ServerId
 * values, PlayerInfo and player custom property tables (full or changed keys only), room property
 * tables, message targets and actor numbers, and Photon disconnect or join errors and
 * NetworkConnectionErrorCode. They also read, validate and create templates of two CSV settings
 * files, the app id file and the server settings file, both kept in the folder GetUserDataFolder
 * picks for the platform. The property key strings written here must match the ones read back,
 * since other clients decode them with GetPlayerInfoFromPhotonPlayer.
 */
using Photon.Pun;
using Photon.Realtime;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace CommonComponent
{
  /// <summary>
  /// photon network utility
  /// </summary>
  public static class PhotonNetworkUtility
  {
    /// <summary>
    /// get region string from server id
    /// </summary>
    /// <param name="serverId">server id</param>
    public static string GetRegionFromServerId(ServerId serverId)
    {
      // Inverse of GetServerIdFromRegion for the eight named servers; SERVER_ID_None and any other
      // value give an empty string.
      switch (serverId)
      {
        case ServerId.SERVER_ID_Asia:
          return "asia";
        case ServerId.SERVER_ID_Australia:
          return "au";
        case ServerId.SERVER_ID_Canada:
          return "cae";
        case ServerId.SERVER_ID_Europe:
          return "eu";
        case ServerId.SERVER_ID_Japan:
          return "jp";
        case ServerId.SERVER_ID_South_America:
          return "sa";
        case ServerId.SERVER_ID_USA_East:
          return "us";
        case ServerId.SERVER_ID_USA_West:
          return "usw";
        default:
          return string.Empty;
      }
    }

    /// <summary>
    /// get server id from region
    /// </summary>
    /// <param name="region">region string</param>
    public static ServerId GetServerIdFromRegion(string region)
    {
      if (!string.IsNullOrEmpty(region) && region.Contains("/*"))
      {
        region = region.Substring(0, region.Length - 2);
      }
      switch (region)
      {
        case "asia":
          return ServerId.SERVER_ID_Asia;
        case "au":
          return ServerId.SERVER_ID_Australia;
        case "cae":
          return ServerId.SERVER_ID_Canada;
        case "eu":
          return ServerId.SERVER_ID_Europe;
        case "jp":
          return ServerId.SERVER_ID_Japan;
        case "sa":
          return ServerId.SERVER_ID_South_America;
        case "us":
          return ServerId.SERVER_ID_USA_East;
        case "usw":
          return ServerId.SERVER_ID_USA_West;
        default:
          return ServerId.SERVER_ID_None;
      }
    }

    /// <summary>
    /// get PlayerInfo from photon player (actor)
    /// </summary>
    /// <param name="player">photon player (actor)</param>
    public static PlayerInfo GetPlayerInfoFromPhotonPlayer(Player player)
    {
      // Rebuilds a PlayerInfo from the keys CreatePlayerProperties writes. Returns null when the
      // player has no properties or no playerId yet, which is how players who have not published
      // their info are recognised.
      Hashtable ht = player.CustomProperties;
      if (ht == null)
      {
        Debug.Log("[PhotonNetworkUtility] There is no custom properties!!!");
        return null;
      }
      if (ht["playerId"] == null)
      {
        // 如果playerId為null代表尚未指定人員資料
        Debug.Log("[PhotonNetworkUtility] There is no custom properties!!! Please set player info!!!");
        return null;
      }
      // Only isMute, isAccepted and isRoomOwner have defaults when absent (muted, accepted, not
      // owner); every other key is unboxed directly, so it must be present with exactly the type
      // shown. IsLocal and the actor number come from the Photon player itself, not from the
      // properties.
      bool isMute = true;
      if (ht.ContainsKey("isMute"))
      {
        isMute = (bool)ht["isMute"];
      }
      bool isAccepted = true;
      if (ht.ContainsKey("isAccepted"))
      {
        isAccepted = (bool)ht["isAccepted"];
      }
      bool isRoomOwner = false;
      if (ht.ContainsKey("isRoomOwner"))
      {
        isRoomOwner = (bool)ht["isRoomOwner"];
      }
      return new PlayerInfo((string)ht["playerId"], (string)ht["playerName"], (int)ht["ranking"], (int)ht["wins"], (int)ht["loses"], player.IsLocal, (int)ht["vrPlatform"], (Dictionary<int, object>)ht["customData"], isMute, (byte[])ht["picture"], (int)ht["orderingOnLeaderboard"], player.ActorNumber, (int)ht["avatarId"], isAccepted, isRoomOwner);
    }

    /// <summary>
    /// create player properties
    /// </summary>
    /// <param name="player">player</param>
    public static Hashtable CreatePlayerProperties(PlayerInfo player)
    {
      // Writes every published field under the key names GetPlayerInfoFromPhotonPlayer reads;
      // vrHeadSetDevice goes out under "vrPlatform". A null player gives an empty table, which
      // sets nothing.
      Hashtable ht = new Hashtable();
      if (player != null)
      {
        ht.Add("playerId", player.playerId);
        ht.Add("playerName", player.playerName);
        ht.Add("ranking", player.ranking);
        ht.Add("wins", player.wins);
        ht.Add("loses", player.loses);
        ht.Add("isMute", player.isMute);
        ht.Add("picture", player.picture);
        ht.Add("orderingOnLeaderboard", player.orderingOnLeaderboard);
        ht.Add("avatarId", player.avatarId);
        ht.Add("vrPlatform", player.vrHeadSetDevice);
        ht.Add("isAccepted", player.isAccepted);
        ht.Add("isRoomOwner", player.isRoomOwner);
        ht.Add("customData", player.customData);
      }
      return ht;
    }

    /// <summary>
    /// create player diff properties
    /// </summary>
    /// <param name="oldPlayerInfo">old player info</param>
    /// <param name="newPlayerInfo">new player info</param>
    public static Hashtable CreatePlayerDiffProperties(PlayerInfo oldPlayerInfo, PlayerInfo newPlayerInfo)
    {
      // Builds a table holding only the changed fields, so a property update carries just those
      // keys; with no old info it falls back to the full set. The new info must not be null once
      // old info exists.
      if (oldPlayerInfo == null)
      {
        return CreatePlayerProperties(newPlayerInfo);
      }
      Hashtable ht = new Hashtable();
      if (oldPlayerInfo.playerId != newPlayerInfo.playerId)
      {
        ht.Add("playerId", newPlayerInfo.playerId);
      }
      if (oldPlayerInfo.playerName != newPlayerInfo.playerName)
      {
        ht.Add("playerName", newPlayerInfo.playerName);
      }
      if (oldPlayerInfo.ranking != newPlayerInfo.ranking)
      {
        ht.Add("ranking", newPlayerInfo.ranking);
      }
      if (oldPlayerInfo.wins != newPlayerInfo.wins)
      {
        ht.Add("wins", newPlayerInfo.wins);
      }
      if (oldPlayerInfo.loses != newPlayerInfo.loses)
      {
        ht.Add("loses", newPlayerInfo.loses);
      }
      if (oldPlayerInfo.isMute != newPlayerInfo.isMute)
      {
        ht.Add("isMute", newPlayerInfo.isMute);
      }
      // picture is a byte array compared by reference, so a new array with the same bytes is still
      // sent as a change.
      if (oldPlayerInfo.picture != newPlayerInfo.picture)
      {
        ht.Add("picture", newPlayerInfo.picture);
      }
      if (oldPlayerInfo.orderingOnLeaderboard != newPlayerInfo.orderingOnLeaderboard)
      {
        ht.Add("orderingOnLeaderboard", newPlayerInfo.orderingOnLeaderboard);
      }
      if (oldPlayerInfo.avatarId != newPlayerInfo.avatarId)
      {
        ht.Add("avatarId", newPlayerInfo.avatarId);
      }
      if (oldPlayerInfo.vrHeadSetDevice != newPlayerInfo.vrHeadSetDevice)
      {
        ht.Add("vrPlatform", newPlayerInfo.vrHeadSetDevice);
      }
      if (oldPlayerInfo.isAccepted != newPlayerInfo.isAccepted)
      {
        ht.Add("isAccepted", newPlayerInfo.isAccepted);
      }
      if (oldPlayerInfo.isRoomOwner != newPlayerInfo.isRoomOwner)
      {
        ht.Add("isRoomOwner", newPlayerInfo.isRoomOwner);
      }
      // customData is compared through PlayerInfo.IsCustomDataSame instead of the != used for the
      // other fields.
      if (!PlayerInfo.IsCustomDataSame(oldPlayerInfo.customData, newPlayerInfo.customData))
      {
        ht.Add("customData", newPlayerInfo.customData);
      }
      // An empty table means nothing changed.
      return ht;
    }

    /// <summary>
    /// create room properties
    /// </summary>
    /// <param name="roomProperties">room properties</param>
    public static Hashtable CreateRoomProperties(Dictionary<string, object> roomProperties)
    {
      // Copies a string-keyed dictionary into a Photon Hashtable; null gives an empty table.
      Hashtable ht = new Hashtable();
      if (roomProperties != null)
      {
        foreach (KeyValuePair<string, object> kvp in roomProperties)
        {
          ht.Add(kvp.Key, kvp.Value);
        }
      }
      return ht;
    }

    /// <summary>
    /// get room properties from photon room properties
    /// </summary>
    /// <param name="ht">hash table</param>
    public static Dictionary<string, object> GetRoomPropertyFromPhotonRoomProperty(Hashtable ht)
    {
      // Reverse of CreateRoomProperties; every key must be a string, since each is cast without a
      // check, and a null table gives null rather than an empty dictionary.
      if (ht == null)
      {
        Debug.Log("[PhotonNetworkUtility] There is no room custom properties!!!");
        return null;
      }
      Dictionary<string, object> properties = new Dictionary<string, object>();
      foreach (System.Collections.DictionaryEntry de in ht)
      {
        properties.Add((string)de.Key, de.Value);
      }
      return properties;
    }

    /// <summary>
    /// find target actor id list
    /// </summary>
    /// <param name="messageInfo">Network message information.</param>
    public static List<int> FindTargetActorIdList(MessageInfo messageInfo)
    {
      // Turns a NetworkTargets choice into the actor numbers of the players in the current room;
      // an unknown value logs a warning and gives an empty list.
      List<int> actorIdList = new List<int>();
      switch (messageInfo.targets)
      {
        case NetworkTargets.ALL:
          foreach (Player p in PhotonNetwork.PlayerList)
          {
            actorIdList.Add(p.ActorNumber);
          }
          break;
        // OTHERS is every actor whose number differs from the local player's.
        case NetworkTargets.OTHERS:
          foreach (Player p in PhotonNetwork.PlayerList)
          {
            if (p.ActorNumber != PhotonNetwork.LocalPlayer.ActorNumber)
            {
              actorIdList.Add(p.ActorNumber);
            }
          }
          break;
        // SPECIFIC_PLAYER matches the app-level playerId from each player's custom properties, so
        // players who have not published their info are skipped; the list can hold zero or several
        // actors.
        case NetworkTargets.SPECIFIC_PLAYER:
          foreach (Player p in PhotonNetwork.PlayerList)
          {
            PlayerInfo info = GetPlayerInfoFromPhotonPlayer(p);
            if (info != null && info.playerId == messageInfo.targetPlayerId)
            {
              actorIdList.Add(p.ActorNumber);
            }
          }
          break;
        default:
          UnityEngine.Debug.LogWarning("[PhotonNetworkUtility][FindTargetActorIdList] Invalid targets!!!");
          break;
      }
      return actorIdList;
    }

    /// <summary>
    /// read photon APP ID from file
    /// </summary>
    public static string ReadAppIdFromFile()
    {
      // Returns the first cell of the first row, the Photon app id, or null when the file is
      // missing.
      string filePath = GetUserDataFolder() + photonAppIdFileName;
      if (!File.Exists(filePath))
      {
        Debug.Log("[PhotonNetworkUtility][ReadAppIdFromFile] " + filePath + " does not exist!!!");
        return null;
      }
      string[][] parseCsv = CsvParser2.Parse(File.ReadAllText(filePath));

      // [row][col]
      return parseCsv[0][0]; // first row & first colunm
    }

    /// <summary>
    /// read photon APP ID from file
    /// </summary>
    public static bool ReadAppIdFromFile(out string punAppId, out string punVoiceAppId)
    {
      // Both outputs start empty and stay empty for any missing cell. The result only says whether
      // the file exists: true is returned even when both ids are empty. A file "A,B" gives A and
      // B; "A" alone gives A and an empty voice id.
      string filePath = GetUserDataFolder() + photonAppIdFileName;

      punAppId = string.Empty;
      punVoiceAppId = string.Empty;

      if (!File.Exists(filePath))
      {
        Debug.Log("[PhotonNetworkUtility][ReadAppIdFromFile] " + filePath + " does not exist!!!");
        return false;
      }
      string[][] parseCsv = CsvParser2.Parse(File.ReadAllText(filePath));

      if (parseCsv.Length > 0 && parseCsv[0].Length > 0)
      {
        // [row][col]
        if (parseCsv[0][0] != null)
        {
          punAppId = parseCsv[0][0]; // first row & first colunm
        }
        if (parseCsv[0].Length > 1 && parseCsv[0][1] != null) // first row & second column
        {
          punVoiceAppId = parseCsv[0][1];
        }
      }
      return true;
    }

    /// <summary>
    /// check if app id file is valid
    /// </summary>
    public static bool IsAppIdFileVaild()
    {
      // The file counts as valid only when both the app id and the voice id cells are filled and
      // neither still holds its template placeholder, so the file written by
      // CreateAppIdFileTemplate fails until it is edited.
      string filePath = GetUserDataFolder() + photonAppIdFileName;

      if (!File.Exists(filePath))
      {
        Debug.Log("[PhotonNetworkUtility][IsAppIdFileExist] " + filePath + " does not exist!!!");
        return false;
      }

      string punAppId = string.Empty;
      string punVoiceAppId = string.Empty;
      string[][] parseCsv = CsvParser2.Parse(File.ReadAllText(filePath));

      if (parseCsv.Length > 0 && parseCsv[0].Length > 0)
      {
        // [row][col]
        if (parseCsv[0][0] != null)
        {
          punAppId = parseCsv[0][0]; // first row & first colunm
        }
        if (parseCsv[0].Length > 1 && parseCsv[0][1] != null) // first row & second column
        {
          punVoiceAppId = parseCsv[0][1];
        }
      }
      if (punAppId == "Pun_Id" || punAppId == string.Empty || punVoiceAppId == "Voice_Id" || punVoiceAppId == string.Empty)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// is app id file exist
    /// </summary>
    public static bool IsAppIdFileExist()
    {
      // Checks presence only; IsAppIdFileVaild also checks the contents.
      string filePath = GetUserDataFolder() + photonAppIdFileName;
      return File.Exists(filePath);
    }

    /// <summary>
    /// create app id template file
    /// </summary>
    public static void CreateAppIdFileTemplate()
    {
      // Writes the placeholder line only when no file exists, so a filled-in file is never
      // overwritten. The folder is created first since the FileStream cannot create it; only
      // IOException is caught.
      Directory.CreateDirectory(GetUserDataFolder());
      string filePath = GetUserDataFolder() + photonAppIdFileName;
      try
      {
        if (!File.Exists(filePath))
        {
          StreamWriter sw = new StreamWriter(new FileStream(filePath, FileMode.Create, FileAccess.Write));
          sw.WriteLine("Pun_Id,Voice_Id");
          sw.Close();
        }
      }
      catch (IOException iex)
      {
        UnityEngine.Debug.LogError("[PhotonNetworkUtility][CreateAppIdFileTemplate] Fail to create AppId template file. " + iex.Message);
      }
    }

    /// <summary>
    /// read server setting from file
    /// </summary>
    /// <param name="serverAddress">server address</param>
    /// <param name="port">port</param>
    /// <param name="serverId">server id</param>
    public static bool ReadServerSettingsFromFile(out string serverAddress, out int port, out ServerId serverId)
    {
      // The first cell is either one of the region codes JP, USW, USE or EU, which sets serverId
      // and leaves port at 0, or a server address whose port is read from the second cell with
      // serverId left as SERVER_ID_None. Returns true whenever the file exists, even if no port
      // could be parsed, so callers must check port themselves.
      string filePath = GetUserDataFolder() + serverSettingsFileName;

      serverAddress = "";
      port = 0;
      serverId = ServerId.SERVER_ID_None;

      if (!File.Exists(filePath))
      {
        Debug.Log("[PhotonNetworkUtility][ReadServerSettingsFromFile] " + filePath + " does not exist!!!");
        return false;
      }
      string[][] parseCsv = CsvParser2.Parse(File.ReadAllText(filePath));

      // [row][col]
      serverAddress = parseCsv[0][0]; // first row & first colunm
      if (serverAddress == "JP")
      {
        serverId = ServerId.SERVER_ID_Japan;
      }
      else if (serverAddress == "USW")
      {
        serverId = ServerId.SERVER_ID_USA_West;
      }
      else if (serverAddress == "USE")
      {
        serverId = ServerId.SERVER_ID_USA_East;
      }
      else if (serverAddress == "EU")
      {
        serverId = ServerId.SERVER_ID_Europe;
      }
      else if (parseCsv[0].Length >= 2)
      {
        // A first cell that is not a region code with a second cell "5055" gives port 5055; a
        // second cell that is not a number leaves port at 0.
        if (int.TryParse(parseCsv[0][1], out port))
        {
          Debug.Log("[PhotonNetworkUtility][ReadServerSettingsFromFile] serverAddress: " + serverAddress + "; port: " + port);
        }
        else
        {
          Debug.Log("[PhotonNetworkUtility][ReadServerSettingsFromFile] can not parse port number.");
        }
      }
      else
      {
        Debug.Log("[PhotonNetworkUtility][ReadServerSettingsFromFile] port not found.");
      }
      return true;
    }

    /// <summary>
    /// 檢查伺服器位址設定是否合格
    /// </summary>
    public static bool IsServerSettingsFileValid()
    {
      // Mirrors ReadServerSettingsFromFile: the placeholder "Server_IP" or an empty address fails,
      // a region code passes on its own, and any other address needs a port that parses to a
      // non-zero number. The template "Server_IP,5055" is therefore invalid until edited.
      string filePath = GetUserDataFolder() + serverSettingsFileName;

      if (!File.Exists(filePath))
      {
        Debug.Log("[PhotonNetworkUtility][IsServerSettingsFileValid] " + filePath + " does not exist!!!");
        return false;
      }

      string serverAddress = string.Empty;
      int port = 0;
      string[][] parseCsv = CsvParser2.Parse(File.ReadAllText(filePath));

      if (parseCsv[0].Length >= 1)
      {
        serverAddress = parseCsv[0][0]; // first row & first colunm
      }
      if (parseCsv[0].Length >= 2)
      {
        int.TryParse(parseCsv[0][1], out port);
      }
      if (serverAddress == "Server_IP" || serverAddress == string.Empty)
      {
        return false;
      }
      else if (serverAddress == "JP" || serverAddress == "EU" ||
       serverAddress == "USW" || serverAddress == "USE")
      {
        return true;
      }
      else if (port == 0)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// 檢查伺服器位址設定檔案是否存在
    /// </summary>
    public static bool IsServerSettingsFileExist()
    {
      string filePath = GetUserDataFolder() + serverSettingsFileName;
      return File.Exists(filePath);
    }

    /// <summary>
    /// create server setting file template
    /// </summary>
    public static void CreateServerSettingFileTemplate()
    {
      // Same pattern as the app id template: a placeholder address with port 5055, written only
      // when no file exists, and rejected by IsServerSettingsFileValid until the address is
      // changed.
      Directory.CreateDirectory(GetUserDataFolder());
      string filePath = GetUserDataFolder() + serverSettingsFileName;
      try
      {
        if (!File.Exists(filePath))
        {
          StreamWriter sw = new StreamWriter(new FileStream(filePath, FileMode.Create, FileAccess.Write));
          sw.WriteLine("Server_IP,5055");
          sw.Close();
        }
      }
      catch (IOException iex)
      {
        UnityEngine.Debug.LogError("[PhotonNetworkUtility][CreateServerSettingFileTemplate] Fail to create server setting template file. " + iex.Message);
      }
    }

    /// <summary>
    /// get user data folder
    /// </summary>
    public static string GetUserDataFolder()
    {
      // Every returned path ends in a slash because callers append the file name directly. The
      // Windows editor and player use the folder above the Unity data folder, Android uses the
      // shared Download folder, and any other platform uses the working directory.
      if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsEditor ||
          UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsPlayer)
      {
        return UnityEngine.Application.dataPath + "/../"; // for unity editor on PC
      }
      else if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
      {
        return "/storage/emulated/0/Download/";
      }
      // [Note] This value is only work for Unity editor on Mac. If the app is build as mac app, it's very hard to predict its folder.
      return "./";
    }

    /// <summary>
    /// convert disconnect cause to net connection error code
    /// </summary>
    /// <param name="cause">disconnect cause</param>
    public static NetworkConnectionErrorCode PhotonDisconnectCauseToNetworkConnectionErrorCode(Photon.Realtime.DisconnectCause cause)
    {
      // DisconnectByClientLogic becomes Success because the client itself asked to disconnect;
      // None and any cause not listed fall through to Exception.
      switch (cause)
      {
        case DisconnectCause.ExceptionOnConnect:
          return NetworkConnectionErrorCode.ExceptionOnConnect;
        case DisconnectCause.ServerTimeout:
          return NetworkConnectionErrorCode.DisconnectByServerTimeout;
        case DisconnectCause.DisconnectByServerLogic:
          return NetworkConnectionErrorCode.DisconnectByServerLogic;
        case DisconnectCause.DisconnectByServerReasonUnknown:
          return NetworkConnectionErrorCode.DisconnectByServerReasonUnknown;
        case DisconnectCause.Exception:
          return NetworkConnectionErrorCode.Exception;
        case DisconnectCause.InvalidAuthentication:
          return NetworkConnectionErrorCode.InvalidAuthentication;
        case DisconnectCause.CustomAuthenticationFailed:
          return NetworkConnectionErrorCode.CustomAuthenticationFailed;
        case DisconnectCause.MaxCcuReached:
          return NetworkConnectionErrorCode.MaxCcuReached;
        case DisconnectCause.InvalidRegion:
          return NetworkConnectionErrorCode.InvalidRegion;
        case DisconnectCause.ClientTimeout:
          return NetworkConnectionErrorCode.DisconnectByClientTimeout;
        case DisconnectCause.AuthenticationTicketExpired:
          return NetworkConnectionErrorCode.AuthenticationTicketExpired;
        case DisconnectCause.OperationNotAllowedInCurrentState:
          return NetworkConnectionErrorCode.OperationNotAllowedInCurrentState;
        case DisconnectCause.DisconnectByClientLogic:
          return NetworkConnectionErrorCode.Success;
        default:
        case DisconnectCause.None:
          return NetworkConnectionErrorCode.Exception;
      }
    }

    /// <summary>
    /// convert join room failed error code to net connection error code
    /// </summary>
    /// <param name="errorCode">error code</param>
    public static NetworkConnectionErrorCode PhotonJoinRoomFailedErrorCodeToJoinRoomFailedErrorCode(short errorCode)
    {
      // Only these two join-failure codes are told apart, as GameNotExist and GameFull; every
      // other code becomes Exception.
      switch (errorCode)
      {
        case 32758:
          return NetworkConnectionErrorCode.GameNotExist;
        case 32765:
          return NetworkConnectionErrorCode.GameFull;
        default:
          return NetworkConnectionErrorCode.Exception;
      }
    }

    /// <summary>
    /// file name of photon app id
    /// </summary>
    public static string photonAppIdFileName = "PhotonAppId.csv";

    /// <summary>
    /// file name of server settings
    /// </summary>
    public static string serverSettingsFileName = "LanProfile.csv";
  }
}
