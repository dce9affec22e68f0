/*
 * Loads PNG and JPEG images by name from the streaming assets folder through coroutines and WWW,
 * and hands each result to a callback. Results are cached by file name without extension, so both
 * formats share one key: after LoadJpeg("a"), LoadPNG("a") returns the cached JPEG texture.
 * Textures and sprites have separate caches. A failed load caches null, so later requests for that
 * name get null without retrying. One instance persists across scene loads, and Inst finds it or
 * creates it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ImageLoader : MonoBehaviour
{
	private static ImageLoader instance;

	private Dictionary<string, Texture2D> textureDictionary = new Dictionary<string, Texture2D>();
	private Dictionary<string, Sprite> spriteDictionary = new Dictionary<string, Sprite>();

	private void Awake()
	{
		// FindObjectOfType returns one existing loader, and any other copy destroys itself here,
		// so only that one survives scene loads and keeps the caches.
		ImageLoader existing = FindObjectOfType<ImageLoader>();

		if(existing != this)
		{
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(this.gameObject);
		textureDictionary = new Dictionary<string, Texture2D>();
		spriteDictionary = new Dictionary<string, Sprite>();
	}

	/// <summary>
	/// Resolves the shared loader lazily. The static field is set only here, so the first call
	/// searches the scene and, if no loader is found, creates a new GameObject carrying one.
	/// </summary>
	public static ImageLoader Inst()
	{
		if (instance == null)
		{
			instance = FindObjectOfType<ImageLoader>();

			if (instance == null)
			{
				GameObject go = new GameObject("ImageLoader");
				instance = go.AddComponent<ImageLoader>();
			}
		}
		return instance;
	}

	/// <summary>
	/// On a cache hit the coroutine reaches no yield, so the callback runs before StartCoroutine
	/// returns. Otherwise the callback fires after the download finishes.
	/// </summary>
	public void LoadPNG(string fileName, System.Action<Texture2D> _action)
	{
		StartCoroutine(LoadPNGCR(fileName, _action));
	}

	public void LoadJpeg(string fileName, System.Action<Texture2D> _action)
	{
		StartCoroutine(LoadJpegCR(fileName, _action));
	}

	public void LoadPNGSprite(string fileName, System.Action<Sprite> _action)
	{
		StartCoroutine(LoadPNGSpriteCR(fileName, _action));
	}

	public void LoadJpegSprite(string fileName, System.Action<Sprite> _action)
	{
		StartCoroutine(LoadJpegSpriteCR(fileName, _action));
	}

	public IEnumerator LoadJpegSpriteCR(string fileName, System.Action<Sprite> action)
	{
		if (spriteDictionary.ContainsKey(fileName))
		{
			action(spriteDictionary[fileName]);
		}
		else
		{
			string totalPath = GetFullPath(fileName, ".jpg");
			WWW www = new WWW(totalPath);
			// The cache entry is written only after this yield. A second request for the same name
			// made during the download therefore starts its own download, and the later result
			// overwrites the entry.
			yield return www;

			if (string.IsNullOrEmpty(www.error))
			{
				// Sprite loads use the readable texture, while the texture-only loaders use
				// textureNonReadable.
				Texture2D texture = www.texture;
				texture.wrapMode = TextureWrapMode.Repeat;

				Sprite sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
				spriteDictionary[fileName] = sprite;

				action(sprite);

				www.Dispose();
			}
			else
			{
				spriteDictionary[fileName] = null;
				www.Dispose();

				action(null);
			}
		}
	}


	public IEnumerator LoadJpegCR(string fileName, System.Action<Texture2D> action)
	{
		if (textureDictionary.ContainsKey(fileName))
		{
			action(textureDictionary[fileName]);
		}
		else
		{
			string totalPath = GetFullPath(fileName, ".jpg");
			WWW www = new WWW(totalPath);
			yield return www;

			if (string.IsNullOrEmpty(www.error))
			{
				Texture2D texture = www.textureNonReadable;
				texture.wrapMode = TextureWrapMode.Repeat;
				textureDictionary[fileName] = texture;

				action(texture);

				www.Dispose();
			}
			else
			{
				textureDictionary[fileName] = null;
				www.Dispose();

				action(null);
			}
		}
	}

	public IEnumerator LoadPNGCR(string fileName, System.Action<Texture2D> action)
	{
		if (textureDictionary.ContainsKey(fileName))
		{
			action(textureDictionary[fileName]);
		}
		else
		{
			string totalPath = GetFullPath(fileName, ".png");
			WWW www = new WWW(totalPath);
			yield return www;

			if (string.IsNullOrEmpty(www.error))
			{
				Texture2D texture = www.textureNonReadable;
				texture.wrapMode = TextureWrapMode.Repeat;
				textureDictionary[fileName] = texture;

				action(texture);

				www.Dispose();
			}
			else
			{
				textureDictionary[fileName] = null;
				www.Dispose();

				action(null);
			}
		}
	}

	public IEnumerator LoadPNGSpriteCR(string fileName, System.Action<Sprite> action)
	{
		if (spriteDictionary.ContainsKey(fileName))
		{
			action(spriteDictionary[fileName]);
		}
		else
		{
			string totalPath = GetFullPath(fileName, ".png");
			WWW www = new WWW(totalPath);
			yield return www;

			if (string.IsNullOrEmpty(www.error))
			{
				Texture2D texture = www.texture;
				texture.wrapMode = TextureWrapMode.Repeat;

				Sprite sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
				spriteDictionary[fileName] = sprite;

				action(sprite);

				www.Dispose();
			}
			else
			{
				spriteDictionary[fileName] = null;
				www.Dispose();

				action(null);
			}
		}
	}

	public static string GetFullPath(string fileName, string _extension)
	{
		// For example, fileName "icons/star" with ".png" gives streamingAssetsPath +
		// "/icons/star.png". An extension already present in fileName would end up doubled.
		return Application.streamingAssetsPath + "/" + fileName + _extension;
	}

	void TestLoadCached()
	{
	}
}
