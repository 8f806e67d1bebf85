/// <summary>
/// Read-only address strings for app store pages, social pages, a forum and two video-search
/// queries, grouped by service. The two video-search strings are already percent-encoded and
/// contain literal #n# and #txt# tokens inside their filter parameters, so the text must be changed
/// there before a request is made.
/// </summary>
public static class URLPresets
{
	public static readonly string AppStore_ParkingMania = "https://itunes.apple.com/app/parking-mania-free/idYOUR_APPSTORE_ID";
	public static readonly string AppStore_DeadAhead = "https://itunes.apple.com/app/dead-ahead/idYOUR_APPSTORE_ID";
	public static readonly string AppStore_Rate_RoverCraft = "https://itunes.apple.com/app/idYOUR_APPSTORE_ID";

	public static readonly string GooglePlay_ParkingMania = "https://play.google.com/store/apps/details?id=YOUR_PACKAGE_ID";
	public static readonly string GooglePlay_DeadAhead = "https://play.google.com/store/apps/details?id=YOUR_PACKAGE_ID";
	public static readonly string GooglePlay_Rate_RoverCraft = "https://play.google.com/store/apps/details?id=YOUR_PACKAGE_ID";

	public static readonly string Facebook_Page_RoverCraft = "https://facebook.com/rovercraft";
	public static readonly string Facebook_Like_RoverCraft = "https://facebook.com/pages/RoverCraft/YOUR_FACEBOOK_PAGE_ID";
	public static readonly string Forums_Page_RoverCraft = "http://forum.studio.example/forums/8-RoverCraft";

	public static readonly string EveryplayDailyRequest = "https://everyplay.com/search?type=video&game_id=YOUR_EVERYPLAY_GAME_ID&sort=%7B%22metadata.location%22:%22desc%22%7D&flatten=false&filter=%7B%22metadata.location%22:%22Day:%20#n#%22%7D";
	public static readonly string EveryplayLevelRequest = "https://everyplay.com/search?type=video&game_id=YOUR_EVERYPLAY_GAME_ID&sort=%7B%22created_at%22%3A%22desc%22%7D&flatten=false&filter=%7B%22metadata.location%22%3A%22#txt#%22%7D";
}
