// The game's fixed ids: the house-ad server's advert lists (read from http://ias.jalbebex.net/ad/<id>.json),
// the game's own package name (adverts linking to it are left out) and the store's licence key.
public class StaticBits {
	public const string IASID = "ias_list";
	public const string backScreenID = "backscreen_list";
	public const string bundleID = "com.example.truckstunts";
	// No licence key is made here; it stays empty.
	public const string IABKey = "";
}
