using UnityEngine;
using System.Linq;
using WeltaVan;

/// <summary>
/// The script of the Loader scene, which Startup swaps to: sets up the platform, loads the
/// resources it and the sound banks name, then goes on to the menus.
/// </summary>
public class LoaderSceneScript : MonoBehaviour {

	void Start () {
		Platforms.Current.Setup();
		foreach (var resource in Platforms.Current.Load())
			Loader.Load(resource.Value, resource.Key);
		foreach (var name in SoundBanks.All().SelectMany(bank => bank.AllNames()))
			Loader.Load<AudioClip>(name);
		Level.Swap(Scenes.Menu);
	}
}
