// Stand-in for the photo album plugin: saving a wallpaper into the device's album is not here. The
// call is logged with Debug.Log as one line, "WallpaperSaver.PutInAlbum(file)"; nothing is saved.
using UnityEngine;

public static class WallpaperSaver
{
	public static void PutInAlbum(string fileName)
	{
		Debug.Log("WallpaperSaver.PutInAlbum(" + fileName + ")");
	}
}
