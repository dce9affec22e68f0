/*
 * Holds a serialized list of dauber sprites on an object kept across scene loads. Inst finds it
 * lazily and returns null when none is in the scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImagePreloader : MonoBehaviour
{
	private static ImagePreloader instance;

	[SerializeField] public List<Sprite> customDauberSprites;

	public static ImagePreloader Inst()
	{
		if (instance == null)
		{
			instance = FindObjectOfType<ImagePreloader>();
		}
		return instance;
	}

	private void Awake()
	{
		DontDestroyOnLoad(this.gameObject);
	}

	// Use this for initialization
	void Start ()
	{
	}
}
