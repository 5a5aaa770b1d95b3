// Stands in for the Unity engine (UnityEngine.dll), which can't run here: cameras, renderers, texts,
// textures, lights, particles and audio hold their state; nothing is drawn and nothing is heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Camera : Behaviour {
		public bool orthographic;
		public float orthographicSize = 5, fieldOfView = 60;
		public static Camera main { get { return allCameras.FirstOrDefault(c => c.tag == "MainCamera"); } }
		public static Camera[] allCameras {
			get { return Engine.allObjects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).Where(c => c != null && c.enabled).ToArray(); }
		}
		// The half height of the view at a distance along the camera's forward axis.
		float HalfHeight(float distance) { return orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); }
		Vector3 Offset(Vector3 screen, float distance) {
			float h = HalfHeight(distance);
			return transform.right * ((screen.x - Screen.width / 2f) / (Screen.height / 2f) * h) + transform.up * ((screen.y - Screen.height / 2f) / (Screen.height / 2f) * h);
		}
		public Ray ScreenPointToRay(Vector3 screen) {
			if (orthographic) return new Ray(transform.position + Offset(screen, 1), transform.forward);
			return new Ray(transform.position, transform.forward + Offset(screen, 1));
		}
		public Vector3 ScreenToWorldPoint(Vector3 screen) { return transform.position + transform.forward * screen.z + Offset(screen, screen.z); }
	}

	public class Material : Object {
		public Texture mainTexture;
		public Color color = Color.white;
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material();
		/// <summary>
		/// Bounds come from a collider on the object or from a box the size of its lossy scale, not
		/// from a mesh as in Unity.
		/// </summary>
		public Bounds bounds { get { Collider c = GetComponent<Collider>(); return c != null ? c.bounds : new Bounds(transform.position, transform.lossyScale); } }
	}
	public class MeshRenderer : Renderer { }

	public class Light : Behaviour { }

	public class TrailRenderer : Renderer {
		public float time;
	}

	public class Texture : Object {
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public enum TextureFormat { ARGB32 = 5, RGB24 = 3 }

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		public void Apply() { }
		/// <summary>Takes its size from a PNG's header; true when the data was an image.</summary>
		public bool LoadImage(byte[] data) {
			// Only a PNG header is read: no pixels are kept, and JPG data gives false, unlike
			// Unity.
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
	}

	public class GUIElement : Behaviour { }
	public class GUIText : GUIElement {
		public string text = "";
		public bool richText;
		public Material material = new Material();
	}
	public class GUITexture : GUIElement {
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}
	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component {
		public string text = "";
		public Color color = Color.white;
	}


	public class ParticleSystem : Component {
		public bool enableEmission = true;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AudioClip : Object { }
	public enum AudioRolloffMode { Logarithmic, Linear, Custom }
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop, playOnAwake = true;
		public AudioRolloffMode rolloffMode;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop, even with no clip; in Unity it turns false when a clip
		/// that does not loop ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
