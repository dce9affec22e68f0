// Stand-in for LukeWaffel.AndroidGallery (a device's picture gallery): the picture picked is the image file named by the BINGO_GALLERY_PICTURE setting; with none the user cancels.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace LukeWaffel.AndroidGallery
{
	public class AndroidGallery
	{
		static AndroidGallery instance;

		Texture2D texture;

		public static AndroidGallery Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new AndroidGallery();
				}
				return instance;
			}
		}

		// the callback runs on the player loop once the picture is picked
		public void OpenGallery(Action callback)
		{
			string path = HostSettings.GalleryPicture;
			if (string.IsNullOrEmpty(path) || File.Exists(path) == false)
			{
				return;
			}
			texture = new Texture2D(1, 1);
			texture.LoadImage(File.ReadAllBytes(path));

			Action picked = () =>
			{
				try
				{
					callback();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			};
			if (TaskScheduler.Current == TaskScheduler.Default)
			{
				picked();
				return;
			}
			Task.Factory.StartNew(picked, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Current);
		}

		public Texture GetTexture()
		{
			return texture;
		}
	}
}
