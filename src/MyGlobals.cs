/*
 * Holds shared static settings: the save slot name, score awards for kills and pickups, a fuel
 * time scale, the room player limit, store identifiers and the game version string.
 */
using UnityEngine;

public class MyGlobals
{
	public static string SaveSlot = "BA_E";

	public static string PlayerRegion = string.Empty;

	public static int pointsWhenKillBot = 500;

	public static int pointsWhenKillPlayer = 1250;

	public static int pointsWhenPickUpLivePoints = 200;

	public static int pointsWhenPickUpBigCoin = 1000;

	public static float fuelTimeScale = 1f;

	public static byte MaxPlayerInRoom = 4;

	public static string AndroidPackageName = "https://play.google.com/store/apps/details?id=";

	public static string AppleId = string.Empty;

	public static string GameVersion = "TinyCarIO_V0.6";
}
