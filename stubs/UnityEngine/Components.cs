// Stand-in for the game engine's (UnityEngine) built-in components: camera, colliders and hits,
// renderers and materials, text and meshes, animation, particles, audio. They hold state; nothing is
// drawn or played aloud.
using System;
using System.Collections.Generic;

namespace UnityEngine {

/// <summary>Orthographic, centred on its transform, looking along +z.</summary>
public class Camera : Component {
	public float orthographicSize = 5;
	public bool orthographic = true;
	public float aspect = 1;

	public static Camera main {
		get {
			foreach (Component c in Engine.components) {
				if (c is Camera && c.gameObject.activeInHierarchy && c.tag == "MainCamera") return (Camera)c;
			}
			return null;
		}
	}

	/// <summary>
	/// Always maps orthographically and ignores the camera's rotation and the orthographic flag,
	/// unlike Unity, which projects by perspective when the camera is not orthographic. With a
	/// screen 800 wide, x = 600, orthographicSize 5 and aspect 2, the point lands (600/800*2-1)*5*2
	/// = 5 units right of the camera.
	/// </summary>
	public Vector3 ScreenToWorldPoint(Vector3 point) {
		Vector3 c = transform.position;
		return new Vector3(c.x + (point.x / Screen.width * 2 - 1) * orthographicSize * aspect,
			c.y + (point.y / Screen.height * 2 - 1) * orthographicSize, c.z + point.z);
	}

	public Vector3 WorldToScreenPoint(Vector3 point) {
		Vector3 c = transform.position;
		return new Vector3(((point.x - c.x) / (orthographicSize * aspect) + 1) / 2 * Screen.width,
			((point.y - c.y) / orthographicSize + 1) / 2 * Screen.height, point.z - c.z);
	}

	public Ray ScreenPointToRay(Vector3 point) {
		return new Ray(ScreenToWorldPoint(point), Vector3.forward);
	}
}

/// <summary>A box of the given size around its object's position, scaled by its object's localScale.</summary>
public class Collider : Component {
	public bool enabled = true;
	public bool isTrigger;
	public Vector3 size = Vector3.one;

	internal bool Holds(Vector3 p) {
		Vector3 c = transform.position, s = transform.localScale;
		return Mathf.Abs(p.x - c.x) < size.x * Mathf.Abs(s.x) / 2 && Mathf.Abs(p.y - c.y) < size.y * Mathf.Abs(s.y) / 2;
	}
}

public class Collider2D : Component {
	public bool enabled = true;
	public bool isTrigger;
	public Vector2 size = new Vector2(1, 1);

	internal bool Holds(Vector3 p) {
		return Overlaps(p, Vector2.zero);
	}

	internal bool Overlaps(Vector3 p, Vector2 otherSize) {
		Vector3 c = transform.position, s = transform.localScale;
		return Mathf.Abs(p.x - c.x) < (size.x * Mathf.Abs(s.x) + otherSize.x) / 2 && Mathf.Abs(p.y - c.y) < (size.y * Mathf.Abs(s.y) + otherSize.y) / 2;
	}

	internal bool Live { get { return enabled && gameObject.activeInHierarchy; } }
}

public struct RaycastHit {
	public Collider collider;
	public float distance;
}

public struct RaycastHit2D {
	public Collider2D collider;
}

public static class Physics {
	public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask) {
		List<RaycastHit> hits = new List<RaycastHit>();
		foreach (Component c in Engine.components) {
			Collider col = c as Collider;
			// The ray's direction and the distance are ignored: a collider is hit when its box
			// holds the origin in x and y, and the distance is only its z offset, unlike Unity,
			// which casts along the direction up to the distance.
			if (col != null && col.enabled && col.gameObject.activeInHierarchy && (layerMask & (1 << col.gameObject.layer)) != 0 && col.Holds(ray.origin)) {
				hits.Add(new RaycastHit { collider = col, distance = col.transform.position.z - ray.origin.z });
			}
		}
		return hits.ToArray();
	}
}

public static class Physics2D {
	internal static HashSet<KeyValuePair<Collider2D, Collider2D>> touching = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

	/// <summary>The colliders whose box holds the origin, nearest the camera (smallest z) first.</summary>
	public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask) {
		List<Collider2D> hits = new List<Collider2D>();
		foreach (Component c in Engine.components) {
			Collider2D col = c as Collider2D;
			// Direction and distance play no part here either, and hits are ordered by z, whereas
			// Unity casts along the direction and orders hits by distance along it.
			if (col != null && col.Live && (layerMask & (1 << col.gameObject.layer)) != 0 && col.Holds(origin)) hits.Add(col);
		}
		hits.Sort((a, b) => a.transform.position.z.CompareTo(b.transform.position.z));
		return hits.ConvertAll(col => new RaycastHit2D { collider = col }).ToArray();
	}

	/// <summary>Sends OnTriggerEnter2D to both objects when a trigger starts to overlap another collider.</summary>
	internal static void Triggers() {
		List<Collider2D> all = new List<Collider2D>();
		foreach (Component c in Engine.components) {
			if (c is Collider2D && ((Collider2D)c).Live) all.Add((Collider2D)c);
		}
		foreach (Collider2D trigger in all) {
			if (!trigger.isTrigger) continue;
			foreach (Collider2D other in all) {
				if (other.gameObject == trigger.gameObject) continue;
				Vector3 s = other.transform.localScale;
				KeyValuePair<Collider2D, Collider2D> pair = new KeyValuePair<Collider2D, Collider2D>(trigger, other);
				if (!trigger.Overlaps(other.transform.position, new Vector2(other.size.x * Mathf.Abs(s.x), other.size.y * Mathf.Abs(s.y)))) {
					touching.Remove(pair);
				} else if (touching.Add(pair) && trigger.Live && other.Live) {
					trigger.SendMessage("OnTriggerEnter2D", other);
					other.SendMessage("OnTriggerEnter2D", trigger);
				}
			}
		}
	}
}

public class Rigidbody : Component {
	public bool isKinematic;
	public Vector3 velocity;
	public Vector3 angularVelocity;
}

public class Shader : Object {
	public static Shader Find(string name) {
		return new Shader { name = name };
	}
}

public class Texture : Object {
	public TextureWrapMode wrapMode;
}

public enum TextureWrapMode { Repeat, Clamp }
public enum TextureFormat { RGB24 }

public class Texture2D : Texture {
	public int width, height;

	public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; }

	public void ReadPixels(Rect source, int destX, int destY) {}
	public void Apply() {}
}

public class Material : Object {
	public Shader shader;
	public Color color = Color.white;
	public Texture mainTexture;
	public Vector2 mainTextureOffset;
	public Vector2 mainTextureScale = new Vector2(1, 1);

	public Material(Shader shader) { this.shader = shader; }

	public Material(Material source) {
		name = source.name;
		shader = source.shader;
		color = source.color;
		mainTexture = source.mainTexture;
		mainTextureOffset = source.mainTextureOffset;
		mainTextureScale = source.mainTextureScale;
	}

	/// <summary>
	/// Answers by the name alone, whatever the shader, unlike Unity, where the answer depends on
	/// the shader's properties.
	/// </summary>
	public bool HasProperty(string property) { return property == "_Color"; }
}

public class MaterialPropertyBlock {
	public Dictionary<string, Color> colors = new Dictionary<string, Color>();

	public void Clear() { colors.Clear(); }
	public void AddColor(string property, Color value) { colors[property] = value; }
}

/// <summary>material(s) are the renderer's own copies of its shared material(s), made on first use.</summary>
public class Renderer : Component {
	public bool enabled = true;
	public Material[] sharedMaterials = new Material[0];
	public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
	public string sortingLayerName = "Default";
	public int sortingOrder;
	public MaterialPropertyBlock propertyBlock;
	Material[] own;

	public Material sharedMaterial {
		get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
		set { sharedMaterials = new Material[] { value }; own = null; }
	}

	public Material[] materials {
		get {
			if (own == null) own = Array.ConvertAll(sharedMaterials, m => m == null ? null : new Material(m));
			return own;
		}
	}

	public Material material { get { return materials.Length > 0 ? materials[0] : null; } }

	public void SetPropertyBlock(MaterialPropertyBlock block) { propertyBlock = block; }
}

public class Font : Object {
	public Material material;
}

public class TextMesh : Component {
	public string text = "";
	public Color color = Color.white;
	public int fontSize;
	public Font font;
}

public class TextAsset : Object {
	public string text;
}

public class Mesh : Object {
	public Vector3[] vertices = new Vector3[0];
	public Vector2[] uv = new Vector2[0];
	public int[] triangles = new int[0];
	public Color32[] colors32 = new Color32[0];

	public void MarkDynamic() {}
	public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; colors32 = new Color32[0]; }
	public void RecalculateNormals() {}
	public void RecalculateBounds() {}
}

public class MeshFilter : Component {
	public Mesh sharedMesh;
}

/// <summary>Editor drawing: nothing here.</summary>
public static class Gizmos {
	public static void DrawWireCube(Vector3 center, Vector3 size) {}
}

public class AnimationClip : Object {
	public float length = 1;
}

public class AnimationState {
	public float time;
	public float length;
}

/// <summary>Plays its one clip in game time; Sample records the time it showed last.</summary>
public class Animation : Component {
	public AnimationClip clip;
	public float sampledTime = -1;
	Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
	bool playing;
	float startTime;

	public AnimationState this[string clipName] {
		get {
			if (!states.ContainsKey(clipName)) states[clipName] = new AnimationState { length = clip.length };
			return states[clipName];
		}
	}

	public bool isPlaying { get { return playing && Time.time - startTime < clip.length; } }

	public bool Play() {
		playing = true;
		startTime = Time.time - this[clip.name].time;
		return true;
	}

	public void Sample() { sampledTime = this[clip.name].time; }
}

/// <summary>Keeps what it was told last: the state played, its bools, the last trigger.</summary>
public class Animator : Component {
	public float speed = 1;
	public string state;
	public float normalizedTime;
	public string trigger;
	Dictionary<string, bool> bools = new Dictionary<string, bool>();

	public void Play(string stateName, int layer, float normalizedTime) { state = stateName; this.normalizedTime = normalizedTime; }
	public void SetBool(string name, bool value) { bools[name] = value; }
	public bool GetBool(string name) { return bools.ContainsKey(name) && bools[name]; }
	public void SetTrigger(string name) { trigger = name; }
}

public class ParticleSystem : Component {
	public float duration = 1;
	public float startLifetime = 1;
	public bool isPlaying { get; private set; }

	public void Simulate(float t) {}
	public void Play() { isPlaying = true; }
	public void Stop() { isPlaying = false; }
}

public class AudioClip : Object {
	public float length = 1;
}

/// <summary>Plays until its clip's length has passed in game time, or for ever when looping.</summary>
public class AudioSource : Component {
	public AudioClip clip;
	public float volume = 1;
	public float pitch = 1;
	public bool loop;
	public bool mute;
	bool playing;
	float startTime;

	/// <summary>
	/// Volume, pitch and mute change nothing in this stub, while in Unity a pitch other than 1
	/// changes how long the clip plays.
	/// </summary>
	public bool isPlaying { get { return playing && clip != null && (loop || Time.time - startTime < clip.length); } }

	public void Play() {
		playing = true;
		startTime = Time.time;
	}
}

}
