// Stand-in host settings: the environment variables the stand-ins read, in one place.
using System;
using System.IO;

public static class HostSettings
{
	public static string DataFolder = Path.GetFullPath(Environment.GetEnvironmentVariable("BINGO_DATA_DIR") ?? "save");
	public static int? Seed = int.TryParse(Environment.GetEnvironmentVariable("BINGO_SEED"), out int seed) ? seed : (int?)null;
	public static string ShippedDataFolder = Path.Combine(AppContext.BaseDirectory, "Data");
	public static string DataUrl = Environment.GetEnvironmentVariable("BINGO_DATA_URL") ?? new Uri(Path.Combine(ShippedDataFolder, "GlobalDatabase.json")).AbsoluteUri;
	public static string GalleryPicture = Environment.GetEnvironmentVariable("BINGO_GALLERY_PICTURE");
	public static string FacebookUser = Environment.GetEnvironmentVariable("BINGO_FACEBOOK_USER") ?? "Local Player";
}
