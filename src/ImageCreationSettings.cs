/// <summary>
/// Holds the output file format for created images, JPEG unless set.
/// </summary>
[System.Serializable]
public class ImageCreationSettings
{
	public enum FileFormat
	{
		JPEG,
		PNG
	}

	public FileFormat fileFormat = FileFormat.JPEG;
}
