/*
 * Describes preview screen shapes by an aspect ratio and a fixed height of 1000, and builds PNG
 * file names from their pixel sizes. LoadImagesCR reads each listed file from the project folder
 * into a texture, one file after another.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AdvancedInspector;

[System.Serializable]
public class ScreenSizePreviewItem {
	[SerializeField] public float aspect;
	float baseSize = 1000;
	
	/// <summary>
	/// Width is truncated, not rounded: aspect 0.5625 gives (int)562.5 = 562, so the size is 562 x
	/// 1000.
	/// </summary>
	public int GetWidth() {
		return (int)(baseSize * aspect);
	}
	
	public int GetHeight() {
		return (int)baseSize;
	}
	
	public override string ToString() {
		var str = "" + aspect + "   :   " + GetWidth() + " x " + GetHeight();
		return str;
	}
}

public class ScreenSizePreview : MonoBehaviour {
	[SerializeField] List<ScreenSizePreviewItem> screenSizeItems ;
	
	[SerializeField] string filePath;
	[SerializeField] string imageBaseName;

	[SerializeField] Camera cam;
	List<Texture2D> renderTextures;
	List<string> fileNames;
	

	[Inspect]
	void ClearFiles() {
	}
	
	[Inspect]
	void Test() {
	}
	
	IEnumerator LoadImagesCR() {
		foreach (string fileName in fileNames) {
			Texture2D newTex = new Texture2D(100,100);
		
			string s = Application.dataPath;
			// dataPath ends in "/Assets", so replacing that suffix makes fileNames relative to the
			// project root.
			s = s.Replace("/Assets", "/");
			string name = s + fileName;
			Debug.Log(Application.dataPath);
			Debug.Log(name);
			var www = new WWW("file://" + name);
			yield return www;
			www.LoadImageIntoTexture(newTex);
			www.Dispose();
			renderTextures.Add(newTex);
		}
	}
	void TakeShot(ScreenSizePreviewItem item, int index) {
	}
	
	string GetFileName(ScreenSizePreviewItem settings, int index) {
		// For example, filePath "Shots", imageBaseName "img", index 2 and a 562 x 1000 item give
		// "Shots/img2_2__562x1000.png".
		string fileName = filePath + "/" + imageBaseName + index.ToString() + "_" + index.ToString() + "__" + settings.GetWidth() + "x" + settings.GetHeight();
		fileName += ".png";
		return fileName;
	}
}
