// Stand-in for the Unity engine: built-in components and assets. Nothing is drawn or heard: what would be shown or
// played is kept as state (and recorded in Engine.Played) for the host to print.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<System.Collections.IEnumerator> stack = new Stack<System.Collections.IEnumerator>();
		internal bool done;
		internal long resumeFrame;
		internal double resumeTime;
		internal Coroutine waitFor;
	}

	// Assets: blank placeholders named after their resource.
	public class TextAsset : Object
	{
		internal string content;
		public string text { get { return content; } }
	}
	public class Texture : Object
	{
		public int width = 64;
		public int height = 64;
	}
	public class Texture2D : Texture { }
	public class Sprite : Object { }
	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Animator : Behaviour
	{
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		internal override void ResetClone() { bools = new Dictionary<string, bool>(bools); }
		public void SetBool(string name, bool value) { bools[name] = value; }
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		bool playing;
		double endTime;

		public bool isPlaying { get { return playing && Engine.time < endTime; } }
		public void Play()
		{
			playing = true;
			endTime = double.MaxValue;
			Engine.Record("music", clip);
		}
		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip clip) { Engine.Record("sound", clip); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.volume = volume;
			source.playing = true;
			float length = clip ? clip.length : 0f;
			source.endTime = Engine.time + length;
			Engine.Record("sound", clip);
			Object.Destroy(go, length);
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go ? go.GetComponent<Camera>() : null;
			}
		}

		// Orthographic projection of a world point to screen pixels, origin at the bottom left.
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			float aspect = (float)Screen.width / Screen.height;
			Vector3 c = transform.position;
			float x = (p.x - c.x) / (2f * orthographicSize * aspect) * Screen.width + Screen.width / 2f;
			float y = (p.y - c.y) / (2f * orthographicSize) * Screen.height + Screen.height / 2f;
			return new Vector3(x, y, p.z - c.z);
		}
	}

	public class GUILayer : Behaviour
	{
		// The GUI element under a screen point: the nearest (highest z) active element whose screen rect holds it.
		public GUIElement HitTest(Vector3 screenPosition)
		{
			return Engine.ActiveObjects()
				.SelectMany(g => g.GetComponents<GUIElement>())
				.Where(e => e.enabled && e.GetScreenRect().Contains(screenPosition))
				.OrderByDescending(e => e.transform.position.z)
				.FirstOrDefault();
		}
	}

	public abstract class GUIElement : Behaviour
	{
		public abstract Rect GetScreenRect();
	}

	public class GUIText : GUIElement
	{
		public string text = string.Empty;
		public Color color = Color.white;
		public int fontSize;
		public Vector2 pixelOffset;

		// Placed at its viewport position; about half a font size wide per character, one font size high.
		public override Rect GetScreenRect()
		{
			float size = fontSize > 0 ? fontSize : 16;
			Vector3 p = transform.position;
			return new Rect(p.x * Screen.width + pixelOffset.x, p.y * Screen.height + pixelOffset.y - size,
				System.Math.Max(1, (text ?? string.Empty).Length) * size * 0.5f, size);
		}
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;

		// Placed at its viewport position, offset and sized by pixelInset (scaled by the transform when it is empty).
		public override Rect GetScreenRect()
		{
			Vector3 p = transform.position;
			float w = pixelInset.width, h = pixelInset.height;
			if (w == 0 && h == 0)
			{
				w = transform.localScale.x * Screen.width;
				h = transform.localScale.y * Screen.height;
				return new Rect(p.x * Screen.width - w / 2, p.y * Screen.height - h / 2, w, h);
			}
			return new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, w, h);
		}
	}

	public static class GUI
	{
		// True when the host pressed the button with this label in the current frame.
		public static bool Button(Rect position, string text) { return Engine.GuiButton(text); }
		public static bool Button(Rect position, Texture image) { return Engine.GuiButton(image ? image.name : string.Empty); }
	}
}
