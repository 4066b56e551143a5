// Stand-in for Unity's built-in components. Rule 6: Animator/Animation keep the state that was set (an
// Animator given its controller's entry state goes back to it after a state's frame, see Animator);
// no clip defines a length, so a played state reads as finished (normalizedTime 1). AudioSource is the
// device's speaker: a play prints the clip and the source's volume; a clip has no length, so a looping
// source plays until Stop and any other play ends at once. Camera/Physics2D use plain geometry.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
	public class AnimatorControllerParameter
	{
		public string name { get; set; }
		public AnimatorControllerParameterType type { get; set; }
	}
	public struct AnimatorStateInfo
	{
		internal string state;
		public bool IsName(string name) => state != null && (state == name || name.EndsWith("." + state));
		public float normalizedTime => 1f;
	}

	public sealed class Animator : Behaviour
	{
		[NonSerialized] readonly Dictionary<string, (AnimatorControllerParameterType type, object value)> vars = new Dictionary<string, (AnimatorControllerParameterType, object)>();
		[NonSerialized] string state;
		[NonSerialized] float entered;
		// The controller's entry state, which no asset gives: prefabs.txt names it (UnityEngine.Animator(entryState=NAME)).
		// With one, a bool set true leads to the state of its name, and a state, having no length, gives way
		// to the entry state after the frame it was entered in.
		string entryState;
		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public AnimatorControllerParameter[] parameters
		{
			get
			{
				var list = new List<AnimatorControllerParameter>();
				foreach (var kv in vars) list.Add(new AnimatorControllerParameter { name = kv.Key, type = kv.Value.type });
				return list.ToArray();
			}
		}
		T Get<T>(string name) => vars.TryGetValue(name, out var v) && v.value is T t ? t : default;
		public void SetBool(string name, bool value) { vars[name] = (AnimatorControllerParameterType.Bool, value); if (value && entryState != null) Enter(name); }
		void Enter(string name) { state = name; entered = Time.realtimeSinceStartup; }
		string Current => entryState != null && (state == null || Time.realtimeSinceStartup > entered) ? entryState : state;
		public bool GetBool(string name) => Get<bool>(name);
		public void SetInteger(string name, int value) => vars[name] = (AnimatorControllerParameterType.Int, value);
		public void SetFloat(string name, float value) => vars[name] = (AnimatorControllerParameterType.Float, value);
		public void SetTrigger(string name) => vars[name] = (AnimatorControllerParameterType.Trigger, true);
		public void Play(string stateName) => Enter(stateName);
		public void Play(string stateName, int layer) => Enter(stateName);
		public void Play(string stateName, int layer, float normalizedTime) => Enter(stateName);
		public void Play(int stateNameHash) { }
		public void CrossFade(string stateName, float transitionDuration) => Enter(stateName);
		public void CrossFadeInFixedTime(string stateName, float transitionDuration) => Enter(stateName);
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = Current };
		public void Update(float deltaTime) { }
	}

	public sealed class Animation : Behaviour
	{
		public bool isPlaying => false;
		public bool Play() => true;
		public bool Play(string animation) => true;
		public void Stop() { }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		bool playing;
		public bool isPlaying => playing;
		public void Play() { playing = loop && clip != null; Speak(clip, volume); }
		public void Stop() => playing = false;
		public void PlayOneShot(AudioClip clip) => Speak(clip, volume);
		public void PlayOneShot(AudioClip clip, float volumeScale) => Speak(clip, volume * volumeScale);
		static void Speak(AudioClip c, float v) { if (c != null) Engine.Log("[Sound] " + c.name + " at volume " + v.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture)); }
	}

	public sealed class ParticleSystem : Component
	{
		public bool isPlaying => false;
		public void Play() { }
		public void Stop() { }
	}

	public sealed class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		// Orthographic camera looking down +z, centred on its position, the screen height spanning 2*orthographicSize.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float k = 2f * orthographicSize / Screen.height;
			var c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * k, c.y + (p.y - Screen.height / 2f) * k, c.z + p.z);
		}
	}

	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
	public sealed class Canvas : Behaviour
	{
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
		public bool overrideSorting { get; set; }
		public float planeDistance { get; set; } = 100f;
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
	}
	public sealed class CanvasGroup : Component
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
	}

	public class Renderer : Component
	{
		Material mat;
		// As in Unity, a renderer always has a material.
		public Material material { get => mat ??= new Material((Shader)null) { name = "Default-Material" }; set => mat = value; }
		public Material sharedMaterial { get => material; set => material = value; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
	}
	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}
	public sealed class MeshRenderer : Renderer { }

	public abstract class Collider2D : Behaviour { }
	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		public Vector2 offset { get; set; }
	}
	public static class Physics2D
	{
		// The first active box collider whose rectangle (scaled by its object) holds the point.
		public static Collider2D OverlapPoint(Vector2 point)
		{
			foreach (var go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (var c in go.comps)
					if (c is BoxCollider2D b && b.enabled)
					{
						Vector3 s = go.tr.localScale, p = go.tr.position;
						float cx = p.x + b.offset.x * s.x, cy = p.y + b.offset.y * s.y, hw = Math.Abs(b.size.x * s.x) / 2, hh = Math.Abs(b.size.y * s.y) / 2;
						if (Math.Abs(point.x - cx) <= hw && Math.Abs(point.y - cy) <= hh) return b;
					}
			}
			return null;
		}
	}
}
