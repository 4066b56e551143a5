// What Unity's boot scene held: the kept root "Common" with Main and the managers that SingletonMono<T>
// finds with FindObjectOfType (Net_wwwMng, ResourceMng), "Common/Common_Canvas/Log/Text", and the
// loading screen "Common/Common_Canvas/Loading" with the MC_DrawStyle that MC_Loading draws it with.
// One game per process: the game's own statics (singletons) cannot be reset.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Boot
{
	public static class Game
	{
		public static bool Started { get; private set; }

		/// <summary>Builds the boot scene; Main.Start then changes to the scene named (an E_SCENE name).</summary>
		public static void Start(string scene = "TITLE")
		{
			if (Started) throw new InvalidOperationException("One game per process: the game is already started.");
			if (!Enum.TryParse(scene, true, out MC_GameMain.E_SCENE eScene) || !Enum.IsDefined(eScene))
			{
				// A scene of the prefabs file that is no E_SCENE (ResetData) is a first scene of its own, in place of the boot scene.
				Scenes.LoadNow(scene);
				if (Engine.Roots.Any(r => r.name == scene)) { Started = true; return; }
				throw new ArgumentException($"Unknown scene '{scene}'; one of: {string.Join(", ", Enum.GetNames<MC_GameMain.E_SCENE>())} or a scene of prefabs.txt");
			}
			Started = true;
			var common = new GameObject("Common");
			common.SetActive(false);
			var main = common.AddComponent<Main>();
			main.eBootScene = eScene;
			common.AddComponent<Net_wwwMng>();
			common.AddComponent<ResourceMng>();
			var log = new GameObject("Log");
			var canvas = new GameObject("Common_Canvas");
			canvas.transform.SetParent(common.transform);
			log.transform.SetParent(canvas.transform);
			var text = new GameObject("Text");
			text.transform.SetParent(log.transform);
			text.AddComponent<Text>();
			var loading = new GameObject("Loading");
			loading.transform.SetParent(canvas.transform);
			loading.AddComponent<MC_DrawStyle>();
			common.SetActive(true);
		}
	}
}
