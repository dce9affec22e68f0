/*
 * Writes one small sharing HTML page per picture when run from an inspector button. For each level
 * in the global database's levelInfo and each of five picture slots, it builds a page whose
 * preview image is the matching file name from GetFileName. It then saves that page in filePath.
 */
using System.IO;
using UnityEngine;
using AdvancedInspector;

public class SCENE_ExportPictureImages : MonoBehaviour {
	
	[SerializeField] SpriteRenderer spriteRenderer;
	[SerializeField] Camera cam;
	[SerializeField] string filePath;
	[SerializeField] string htmlBaseName;
	[SerializeField] string imageBaseName;

	[SerializeField] ImageCreationSettings imageSettings;

	[Inspect]
	void SaveHtmls() {
		for (int i = 0; i < GlobalDatabase.GetAsset().levelInfo.Count; i++)
		{
			for (int j = 0; j < 5; j++) {
				// For example, htmlBaseName "share" with level 3 and slot 1 gives "share3_1.html",
				// saved as filePath + "/share3_1.html".
				string fileName = htmlBaseName + i + "_" + j + ".html";

				// Passing false leaves out filePath, because the page refers to the image by its
				// name in the share folder, not by its local path.
				string tempFileName = GetFileName(imageSettings, i, j, false);
				Debug.Log(tempFileName);
				
				string imageName = tempFileName;
				
			
				var html = CreateHtml(i, j, fileName, imageName);
			
				
				string fileNameFull = filePath + "/" + fileName;
				// WriteAllText replaces any existing file of that name.
				System.IO.File.WriteAllText(fileNameFull, html);
			}
			
		}
	}
	
	string CreateHtml(int index, int picIndex, string fileName, string imageName) {
		string html = string.Empty;
		string NewLine = "\n";

		string baseURL = "https://share-host.example/";
		string shareFolder = "LinkShares";
		// The page holds Open Graph tags plus a zero-delay refresh to the store page. og:url and
		// og:image join the share folder with fileName and imageName, so both files must be
		// uploaded there under exactly those names.
		string urlUsed = baseURL + shareFolder;

		html += "<html>"+ NewLine;
		html += "\t<head>" + NewLine;
		html +=	"\t\t<meta property='fb:app_id'      content='" + FacebookHelper.GetAppID() + "'/> " + NewLine;
		html += "\t\t<meta property='og:type'        content='website' />" + NewLine;
		html +=	"\t\t<meta property='og:url'         content='" + urlUsed + "/" + fileName +"' />" + NewLine;
		html +=	"\t\t<meta property='og:title'       content='I unlocked a new picture in Rainbow Bingo Adventure' />" + NewLine;
		html +=	"\t\t<meta property='og:description' content='Can you beat my progress?' />" + NewLine;
		html +=	"\t\t<meta property='og:image'       content='" + urlUsed + "/" + imageName + "' />" + NewLine;
		html +=	"\t\t<meta http-equiv='refresh' content=\"0; URL='https://play.google.com/store/apps/details?id=com.example.picturebingo'\" />" + NewLine;
		html += "\t</head>" + NewLine;
		html += "</html>" + NewLine;

		return html;
	}
	
	[Inspect]
	void SaveImages() {
	}
	
		
	void SaveRT(RenderTexture rt, ImageCreationSettings settings, int index, int picIndex) {}
		
	string GetFileName(ImageCreationSettings settings, int index, int picIndex, bool addBasePath = true) {
		string fileName = filePath + "/" + imageBaseName + index.ToString() + "_" + picIndex.ToString();
		if (addBasePath == false) {
			fileName = imageBaseName + index.ToString() + "_" + picIndex.ToString();
		}
		// Formats other than JPEG and PNG get no extension. For example, imageBaseName "pic" with
		// level 3, slot 1, PNG and no base path gives "pic3_1.png".
		if (settings.fileFormat == ImageCreationSettings.FileFormat.JPEG) {
			fileName += ".jpg";
		}
		if (settings.fileFormat == ImageCreationSettings.FileFormat.PNG) {
			fileName += ".png";
		}
		return fileName;
	}
	
	
	void Start () {
	}
	void Update () {
	}
}
