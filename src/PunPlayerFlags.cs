/*
 * Stores each player's flag as a string custom property under the key flag, so every client can
 * read it from the player list; GetFlag returns an empty string when a player has none.
 */
using ExitGames.Client.Photon;
using UnityEngine;

public class PunPlayerFlags : MonoBehaviour {
    public const string PlayerFlagProp = "flag";
}

public static class FlagExtensions {
    public static void SetFlag(this PhotonPlayer player, string newFlag) {
        Hashtable playerProperties = new Hashtable();
        playerProperties[PunPlayerFlags.PlayerFlagProp] = newFlag;
        player.SetCustomProperties(playerProperties);
    }

    public static string GetFlag(this PhotonPlayer player) {
        object flagProp;
        if (player.customProperties.TryGetValue(PunPlayerFlags.PlayerFlagProp, out flagProp)) {
            return (string)flagProp;
        }
        return string.Empty;
    }
}
