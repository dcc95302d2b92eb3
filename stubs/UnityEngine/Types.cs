// Stand-in for the Unity types the downloads, images, sound and popups use: Rect, Shader, Font, SpriteRenderer,
// UnityException and Caching. Nothing is drawn; each keeps the values it is given.
using System;

namespace UnityEngine
{
	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public override string ToString() { return "(x:" + x + ", y:" + y + ", width:" + width + ", height:" + height + ")"; }
	}

	/// <summary>A shader found by name; any name is found, as the renderer is not rebuilt.</summary>
	public class Shader : Object
	{
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}

	public class Font : Object
	{
	}

	public class SpriteRenderer : Renderer
	{
	}

	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}

	/// <summary>The disk cache of WWW.LoadFromCacheOrDownload: nothing is kept between runs here, so cleaning always succeeds.</summary>
	public static class Caching
	{
		public static bool CleanCache()
		{
			return true;
		}
	}
}
